using System;

/// <summary>
/// フリーマッチ取消 レスポンス (colosseum/CancelFreeMatch)
/// </summary>
[Serializable]
public class ResponseData_ColosseumCancelFreeMatch : ResponseData_Base
{
	public bool is_canceld;
}
