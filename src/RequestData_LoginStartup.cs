using System;

/// <summary>
/// ユーザー作成 リクエスト (login/Startup)
/// </summary>
[Serializable]
public class RequestData_LoginStartup : RequestData_Base
{
	public string device_id;
	public string pass_phrase;
	public string platform;
	public string user_name;
}
