/// <summary>
/// バトル中のプレイヤー操作イベント
/// </summary>
public class BattlePlayerEvent
{
	/// <summary>
	/// メニューダイアログのボタン
	/// </summary>
	public enum Type
	{
		CLOSE = 0,		// 閉じる
		RETIRE = 1,		// 降参
	}
}
