using System;

/// <summary>
/// データ引継ぎ レスポンス (title/Transfer)
/// </summary>
[Serializable]
public class ResponseData_TitleTransfer : ResponseData_Base
{
	public int user_id;
	public string auth_token;
}
