using System;

/// <summary>
/// コマンド待ち レスポンス (battle/WaitCommandPolling): get_data のとき commands に両者のコマンド
/// </summary>
[Serializable]
public class ResponseData_BattleWaitCommandPolling : ResponseData_Base
{
	public bool op_exited;
	public int op_result;
	public bool get_data;
	public BattleCommand[] commands;
}
