using System;

/// <summary>
/// オプション設定 レスポンス (option/SetOption)
/// </summary>
[Serializable]
public class ResponseData_OptionSetOption : ResponseData_Base
{
}
