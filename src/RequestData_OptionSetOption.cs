using System;

/// <summary>
/// オプション設定 リクエスト (option/SetOption): pn_suspend=true でプッシュ通知停止
/// </summary>
[Serializable]
public class RequestData_OptionSetOption : RequestData_Base
{
	public bool pn_suspend;
}
