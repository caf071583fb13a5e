using System;

/// <summary>
/// プッシュ通知デバイス登録 リクエスト (login/RegisterDevice)
/// </summary>
[Serializable]
public class RequestData_LoginRegisterDevice : RequestData_Base
{
	public string token;
	public string platform;
}
