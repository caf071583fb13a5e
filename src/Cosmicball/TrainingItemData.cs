using System;

namespace Cosmicball
{
	/// <summary>
	/// 修行で手に入る持ち物(マップアイテム)情報.
	/// </summary>
	[Serializable]
	public class TrainingItemData : ItemData
	{
		/// <summary>取得した時間</summary>
		public int get_time;
	}
}
