using System;

/// <summary>
/// 課金商品ID一覧 リクエスト (login/ShopProduct)
/// </summary>
[Serializable]
public class RequestData_LoginShopProductList : RequestData_Base
{
	public string platform;
}
