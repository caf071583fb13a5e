/// <summary>
/// テキストID(カテゴリ"Battle"). バトルのダイアログで使う
/// </summary>
public class TextId
{
	/// <summary>
	/// 共通
	/// </summary>
	public enum Common
	{
		Close = 22202,				// 閉じる
	}

	/// <summary>
	/// 降参ダイアログ
	/// </summary>
	public enum Retire
	{
		Title = 22300,
		Message = 22301,
		Notice = 22302,
	}

	/// <summary>
	/// 降参できるターン前の制限ダイアログ
	/// </summary>
	public enum Restruct
	{
		Title = 22310,
		MessageModoki = 22311,		// "ターン目から降参できます"の部分
		Notice1 = 22312,			// 現在のターン数の前
		Notice2 = 22313,			// 現在のターン数の後
	}

	/// <summary>
	/// レイドバトルの離脱ダイアログ
	/// </summary>
	public enum RAID
	{
		EscapeRaidBossTitle = 22320,
		EscapeRaidBossMessage = 22321,
		EscapeRaidBossNotify = 22322,
		EscapeRaidBossButton = 22323,
	}

	/// <summary>
	/// NPCとの再戦ダイアログ
	/// </summary>
	public enum NpcBattleRematch
	{
		Title = 22330,
		Message1 = 22331,
		Message2 = 22332,
		OkButton = 22333,
		CancelButton = 22334,
	}
}
