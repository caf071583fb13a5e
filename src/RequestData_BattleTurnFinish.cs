using System;

/// <summary>
/// ターン終了 リクエスト (battle/TurnFinish)
/// </summary>
[Serializable]
public class RequestData_BattleTurnFinish : RequestData_Base
{
	public int battle_id;
	public int turn_num;
}
