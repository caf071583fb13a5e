using System;
using Cosmicball;

/// <summary>
/// ギフトボックス取得 レスポンス (shop/GetGiftBox)
/// </summary>
[Serializable]
public class ResponseData_GetGiftBox : ResponseData_Base
{
	public string maintenance_text;
	public ShopGiftBoxData gift_box;
}
