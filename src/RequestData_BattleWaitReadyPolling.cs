using System;

/// <summary>
/// 対戦相手の準備待ち リクエスト (battle/WaitReadyPolling)
/// </summary>
[Serializable]
public class RequestData_BattleWaitReadyPolling : RequestData_Base
{
	public int battle_id;
}
