/*
 * One gift box offer: its price and the payment's name, category, icon and owned count, the
 * purchase count, the effective period and the contents. effect_dates is a day count, while
 * effect_days is text that is empty when nothing is effective.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// ギフトボックス(期間中に毎日アイテムが届く商品)情報.
	/// </summary>
	[Serializable]
	public class ShopGiftBoxData
	{
		/// <summary>
		/// Schedule and payment option IDs of the offer, the same pair ShopStoreProduct carries.
		/// </summary>
		public int shop_schedule_id;
		public int shop_payment_id;
		/// <summary>価格</summary>
		public int price;
		/// <summary>支払いに使うものの名前</summary>
		public string cost_name;
		/// <summary>支払いに使うもののカテゴリ</summary>
		public int cost_item_category;
		/// <summary>支払いに使うもののアイコン</summary>
		public string resource_cost;
		/// <summary>支払いに使うものの所持数</summary>
		public int has_num;
		/// <summary>購入回数</summary>
		public int buy_num;
		/// <summary>有効日数</summary>
		public int effect_dates;
		/// <summary>有効期限(有効なものが無ければ空)</summary>
		public string effect_days;
		/// <summary>内容物</summary>
		public ShopGiftBoxItemData[] items;
	}
}
