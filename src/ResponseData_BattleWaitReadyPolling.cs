using System;

/// <summary>
/// 対戦相手の準備待ち レスポンス (battle/WaitReadyPolling)
/// </summary>
[Serializable]
public class ResponseData_BattleWaitReadyPolling : ResponseData_Base
{
	public bool is_start;
}
