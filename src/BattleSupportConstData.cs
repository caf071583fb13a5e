using Battle;

/// <summary>
/// バトル補助の定数
/// </summary>
public class BattleSupportConstData
{
	/// <summary>
	/// ハイスコアイベント情報(RuntimeData.BattleHighScoreEventInfo)の添字. 値はBattle.HighScoreEventのもの
	/// </summary>
	public class eHIGH_SCORE_EVENT_INFO
	{
		public const int TURN_NUM = HighScoreEvent.PASSED_TURN;					// 経過ターン数
		public const int DECISION_REMAIN_TIME = HighScoreEvent.PASSED_TIME;		// 入力に使った時間の合計
		public const int REMAIN_UNIT = HighScoreEvent.ENEMY_INFIELD_NUM;		// 決着時に残っている敵の内野ユニット数
	}

	/// <summary>
	/// パネルのチーム
	/// </summary>
	public class ePANEL_TEAM
	{
		public const int ENEMY = BattleConst.OP_TEAM_KEY;
	}

	/// <summary>
	/// パネルの状態(PanelStatusの値)
	/// </summary>
	public class eENABLE_STATUS
	{
		public const int INFECT = PanelStatus.ST_POISON;	// ユニットに感染する毒
	}
}
