using System;

/// <summary>
/// ログイン認証 リクエスト (login/Auth)
/// </summary>
[Serializable]
public class RequestData_LoginAuth : RequestData_Base
{
	public string pass_phrase;
}
