using System;
using Cosmicball;

/// <summary>
/// ショップ商品一覧 レスポンス (shop/List)
/// </summary>
[Serializable]
public class ResponseData_ShopGetProductList : ResponseData_Base
{
	public string maintenance_text;
	public ShopStoreProduct[] itemList;
}
