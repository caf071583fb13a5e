using System;

/// <summary>
/// フレンド削除 リクエスト (friend/Delete)
/// </summary>
[Serializable]
public class RequestData_FriendDelete : RequestData_Base
{
	public int op_user_id;
}
