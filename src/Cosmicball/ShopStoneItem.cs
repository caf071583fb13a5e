using System;

namespace Cosmicball
{
	/// <summary>
	/// 価格一覧の内容物.
	/// </summary>
	[Serializable]
	public class ShopStoneItem
	{
		/// <summary>手に入る魂の数</summary>
		public int price;
	}
}
