using System;
using Cosmicball;

/// <summary>
/// メール削除 レスポンス (home/MailDelete)
/// </summary>
[Serializable]
public class ResponseData_HomeMailDelete : ResponseData_Base
{
	public MailBoxData mailData;
}
