using System;

/// <summary>
/// フレンドマッチ取消 レスポンス (colosseum/CancelFriendMatch)
/// </summary>
[Serializable]
public class ResponseData_ColosseumCancelFriendMatch : ResponseData_Base
{
	public bool is_canceld;
}
