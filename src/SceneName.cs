/*
 * Scene names as string constants, each value equal to its constant name. A scene renamed in the
 * project needs its string changed here, and the PrefabName constants with the same string are
 * changed separately.
 */
using UnityEngine;

/// <summary>
/// Scene完全名
/// scene名を変更時、各プロジェクトのSceneName、PrefabNameは、こいつを元に更新してください
/// この定義は共有
/// </summary>
public static class SceneName
{
	/// <summary>
	/// Title is the only scene name here with no PrefabName constant holding the same string.
	/// </summary>
	public const string Title = "Title";
	public const string Startup = "Startup";
	public const string Home = "Home";
	public const string SingleMode = "SingleMode";
	public const string Battle = "Battle";
	public const string ClubHouse = "ClubHouse";
	public const string Colosseum = "Colosseum";
	public const string Gacha = "Gacha";
	public const string GachaMovie = "GachaMovie";
	public const string Shop = "Shop";
	public const string Result = "Result";
	public const string Friend = "Friend";
	public const string Training = "Training";
	public const string EtcMenu = "EtcMenu";
}
