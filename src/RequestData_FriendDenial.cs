using System;

/// <summary>
/// フレンド申請拒否 リクエスト (friend/Denial)
/// </summary>
[Serializable]
public class RequestData_FriendDenial : RequestData_Base
{
	public int[] user_ids;
}
