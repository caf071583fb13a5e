using System;

/// <summary>
/// 課金商品ID一覧 レスポンス (login/ShopProduct)
/// </summary>
[Serializable]
public class ResponseData_LoginShopProductList : ResponseData_Base
{
	public string[] productIds;
}
