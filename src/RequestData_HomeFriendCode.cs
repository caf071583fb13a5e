using System;

/// <summary>
/// フレンドコード取得 リクエスト (home/FriendCode)
/// </summary>
[Serializable]
public class RequestData_HomeFriendCode : RequestData_Base
{
}
