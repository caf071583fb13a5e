using System;

/// <summary>
/// プレゼント受取 リクエスト (home/ReceivePresent)
/// </summary>
[Serializable]
public class RequestData_HomeReceivePresent : RequestData_Base
{
	public int[] mail_id_list;
}
