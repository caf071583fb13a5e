using System;

/// <summary>
/// フレンド申請 リクエスト (friend/Request)
/// </summary>
[Serializable]
public class RequestData_FriendRequest : RequestData_Base
{
	public int op_user_id;
}
