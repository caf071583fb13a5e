using System;

/// <summary>
/// スタミナ取得 リクエスト (shop/GetStamina)
/// </summary>
[Serializable]
public class RequestData_GetStamina : RequestData_Base
{
}
