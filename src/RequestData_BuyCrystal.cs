/*
 * A request body with only string fields, all assigned directly by the caller.
 */
using System;

/// <summary>
/// クリスタル購入 リクエスト (shop/BuyStone)
/// </summary>
[Serializable]
public class RequestData_BuyCrystal : RequestData_Base
{
	public string productId;
	public string orderId;
	public string receipt;
	public string signature;
	public string platform;
	public string familyShareCode;
}
