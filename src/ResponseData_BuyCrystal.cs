/*
 * Reply to shop/BuyStone with the purchased items, billing total, VIP state, virtual money, an
 * optional maintenance text and the store product list.
 */
using System;
using Cosmicball;

/// <summary>
/// クリスタル購入 レスポンス (shop/BuyStone)
/// </summary>
[Serializable]
public class ResponseData_BuyCrystal : ResponseData_Base
{
	public ItemData[] purchase_list;
	public int billing_amount;
	public UserVipData user_vip_data;
	public ShopVMoneyData vmoney_data;
	public string maintenance_text;
	public ShopStoreProduct[] item_list;
}
