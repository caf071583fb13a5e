/// <summary>
/// バトルハイスコアイベント
/// </summary>
public static class BattleHighScoreEventUtil
{
	/// <summary>
	/// ハイスコアイベント情報(RuntimeData.BattleHighScoreEventInfo)の添字. 値はBattle.HighScoreEventのもの.
	/// </summary>
	public enum VarType
	{
		TURN_NUM = Battle.HighScoreEvent.PASSED_TURN,	// 経過ターン数
		WIN_LOSE = Battle.HighScoreEvent.WIN,			// 勝ったら1
	}
}
