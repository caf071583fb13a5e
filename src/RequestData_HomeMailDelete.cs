using System;

/// <summary>
/// メール削除 リクエスト (home/MailDelete)
/// </summary>
[Serializable]
public class RequestData_HomeMailDelete : RequestData_Base
{
	public int[] mail_ids;
}
