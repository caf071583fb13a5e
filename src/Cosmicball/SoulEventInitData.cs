using System;

namespace Cosmicball
{
	/// <summary>
	/// 魂の資料館イベントの情報.
	/// </summary>
	[Serializable]
	public class SoulEventInitData
	{
		/// <summary>所持チケット数</summary>
		public int have_ticket_num;
		/// <summary>選べる使用チケット数</summary>
		public int[] ticket_num_list;
		/// <summary>チケットのアイテムID</summary>
		public int ticket_item_id;
		/// <summary>ショップ商品</summary>
		public ShopStoreProduct[] shop_item_list;
		/// <summary>ステージ一覧</summary>
		public SoulEventStageData[] stage_list;
	}
}
