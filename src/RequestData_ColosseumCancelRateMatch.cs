using System;

/// <summary>
/// レートマッチ取消 リクエスト (colosseum/CancelRateMatch)
/// </summary>
[Serializable]
public class RequestData_ColosseumCancelRateMatch : RequestData_Base
{
}
