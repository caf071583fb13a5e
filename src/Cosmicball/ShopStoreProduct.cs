/*
 * Describes one shop product as a plain record: what the player receives (item, count, bonus
 * counts), what it costs and how much of the payment they hold, and texts for confirmation, limits
 * and sale end. It has no logic. Here valid_to is already display text, not a time value as in
 * TrainingData.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// ショップの商品情報.
	/// </summary>
	[Serializable]
	public class ShopStoreProduct
	{
		/// <summary>
		/// Schedule, payment option and product entry IDs of this offer, distinct from product_id,
		/// which is the store's product ID.
		/// </summary>
		public int shop_schedule_id;
		public int shop_payment_id;
		public int shop_product_id;
		/// <summary>ストアの商品ID</summary>
		public string product_id;
		public string title;
		/// <summary>商品のアイテムID</summary>
		public int item_id;
		/// <summary>商品のアイテムカテゴリ</summary>
		public int item_category;
		/// <summary>商品のレアリティ</summary>
		public int rarity;
		/// <summary>商品の数</summary>
		public int num;
		/// <summary>おまけの数</summary>
		public int bonus_num;
		/// <summary>VIPボーナスの数</summary>
		public int bonus_vip;
		/// <summary>おまけの表示文</summary>
		public string bonus_text;
		/// <summary>商品アイテムの所持上限</summary>
		public int item_num_max;
		/// <summary>価格</summary>
		public int price;
		/// <summary>支払いに使うものの名前</summary>
		public string cost_name;
		/// <summary>支払いに使うものの所持数</summary>
		public int has_num;
		/// <summary>支払いに使うもののアイコン</summary>
		public string resource_cost;
		/// <summary>商品のテクスチャ</summary>
		public string resource_goods;
		/// <summary>購入確認に出す商品名</summary>
		public string confirm_text;
		/// <summary>購入制限の表示文</summary>
		public string limit_text;
		/// <summary>販売期限の表示文</summary>
		public string valid_to;
	}
}
