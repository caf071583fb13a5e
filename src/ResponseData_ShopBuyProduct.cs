/*
 * Reply to shop/BuyProduct with a maintenance text, refreshed user and currency data, the gift
 * box, the bought product's title and name, the updated product list, friend, hero and team
 * counts, and a condition recovery flag.
 */
using System;
using Cosmicball;

/// <summary>
/// ショップ商品購入 レスポンス (shop/BuyProduct)
/// </summary>
[Serializable]
public class ResponseData_ShopBuyProduct : ResponseData_Base
{
	public string maintenance_text;
	public UserData user_data;
	public ShopVMoneyData vmoney_data;
	public ShopGiftBoxData gift_box;
	public string buy_product_title;
	public string buy_product_name;
	public ShopStoreProduct[] itemList;
	public int friend_num;
	public int hero_num;
	public int team_num;
	public bool condition_recovery;
}
