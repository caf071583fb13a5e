using System;

/// <summary>
/// ログイン認証 レスポンス (login/Auth)
/// </summary>
[Serializable]
public class ResponseData_LoginAuth : ResponseData_Base
{
	public string auth_token;
}
