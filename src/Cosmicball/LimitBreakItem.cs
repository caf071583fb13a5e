using System;

namespace Cosmicball
{
	/// <summary>
	/// ユニットの限界突破素材アイテム情報.
	/// </summary>
	[Serializable]
	public class LimitBreakItem : ItemData
	{
		/// <summary>
		/// 不明表示かどうか.
		/// </summary>
		public bool isUnknown;
		/// <summary>
		/// 表示順.
		/// </summary>
		public int order_no;
	}
}
