using System;

/// <summary>
/// ターン終了待ち レスポンス (battle/WaitTurnFinishPolling)
/// </summary>
[Serializable]
public class ResponseData_BattleWaitTurnFinishPolling : ResponseData_Base
{
	public bool op_exited;
	public int op_result;
	public bool turn_finished;
}
