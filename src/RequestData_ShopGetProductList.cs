using System;

/// <summary>
/// ショップ商品一覧 リクエスト (shop/List)
/// </summary>
[Serializable]
public class RequestData_ShopGetProductList : RequestData_Base
{
	public int shop_type;
	public string platform;
}
