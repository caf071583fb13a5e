using System;

/// <summary>
/// ユーザー作成 レスポンス (login/Startup)
/// </summary>
[Serializable]
public class ResponseData_LoginStartup : ResponseData_Base
{
	public uint user_id;
	public string auth_token;
}
