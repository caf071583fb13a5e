using System;

/// <summary>
/// ターン終了待ち リクエスト (battle/WaitTurnFinishPolling)
/// </summary>
[Serializable]
public class RequestData_BattleWaitTurnFinishPolling : RequestData_Base
{
	public int battle_id;
	public int turn_num;
}
