using System;
using Cosmicball;

/// <summary>
/// プレゼント一覧 レスポンス (home/Present)
/// </summary>
[Serializable]
public class ResponseData_HomeGetPresentList : ResponseData_Base
{
	public MailBoxData mailData;
}
