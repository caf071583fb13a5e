using System;

/// <summary>
/// フレンド検索 リクエスト (friend/Search)
/// </summary>
[Serializable]
public class RequestData_FriendSearch : RequestData_Base
{
	public string friend_code;
}
