using System;

/// <summary>
/// バトルステージ情報
/// </summary>
[Serializable]
public class BattleStageData
{
	/// <summary>
	/// ステージのリソース
	/// </summary>
	public string resource;

	/// <summary>
	/// BGM名
	/// </summary>
	public string bgm;
}
