using System;

/// <summary>
/// フレンド応援 リクエスト (friend/Cheer)
/// </summary>
[Serializable]
public class RequestData_FriendCheer : RequestData_Base
{
	public int[] user_ids;
}
