using System;

/// <summary>
/// レートマッチ取消 レスポンス (colosseum/CancelRateMatch)
/// </summary>
[Serializable]
public class ResponseData_ColosseumCancelRateMatch : ResponseData_Base
{
	public bool is_canceld;
}
