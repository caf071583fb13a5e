using System;

/// <summary>
/// ギフトボックス取得 リクエスト (shop/GetGiftBox)
/// </summary>
[Serializable]
public class RequestData_GetGiftBox : RequestData_Base
{
}
