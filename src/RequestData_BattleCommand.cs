using System;

/// <summary>
/// コマンド送信 リクエスト (battle/Command)
/// </summary>
[Serializable]
public class RequestData_BattleCommand : RequestData_Base
{
	public int battle_id;
	public BattleCommand command;
	public int turn_num;
}
