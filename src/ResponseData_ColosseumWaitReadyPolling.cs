using System;

/// <summary>
/// 対戦開始待ち レスポンス (colosseum/WaitReadyPolling)
/// </summary>
[Serializable]
public class ResponseData_ColosseumWaitReadyPolling : ResponseData_Base
{
	public bool is_start;
}
