using System;

/// <summary>
/// バトル準備 リクエスト (battle/Ready)
/// </summary>
[Serializable]
public class RequestData_BattleReady : RequestData_Base
{
	public int battle_id;
}
