using System;

/// <summary>
/// フレンド申請承認 リクエスト (friend/Approval)
/// </summary>
[Serializable]
public class RequestData_FriendApproval : RequestData_Base
{
	public int op_user_id;
}
