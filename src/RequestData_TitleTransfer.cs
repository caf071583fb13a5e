using System;

/// <summary>
/// データ引継ぎ リクエスト (title/Transfer)
/// </summary>
[Serializable]
public class RequestData_TitleTransfer : RequestData_Base
{
	public string transfer_code;
	public string pass_phrase;
	public string device_id;
}
