using System;

/// <summary>
/// フレンドコード取得 レスポンス (home/FriendCode)
/// </summary>
[Serializable]
public class ResponseData_HomeFriendCode : ResponseData_Base
{
	public string friend_code;
	public string user_name;
}
