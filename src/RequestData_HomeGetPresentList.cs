using System;

/// <summary>
/// プレゼント一覧 リクエスト (home/Present)
/// </summary>
[Serializable]
public class RequestData_HomeGetPresentList : RequestData_Base
{
	public int page;
}
