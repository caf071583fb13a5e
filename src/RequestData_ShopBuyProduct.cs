using System;

/// <summary>
/// ショップ商品購入 リクエスト (shop/BuyProduct)
/// </summary>
[Serializable]
public class RequestData_ShopBuyProduct : RequestData_Base
{
	public int shop_schedule_id;
	public int shop_payment_id;
	public int buy_num;
	public int shop_type;
}
