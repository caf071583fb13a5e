using System;

/// <summary>
/// オプション取得 レスポンス (option/GetOption)
/// </summary>
[Serializable]
public class ResponseData_OptionGetOption : ResponseData_Base
{
	public bool pn_suspend;
}
