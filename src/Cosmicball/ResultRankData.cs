/*
 * Rank and point changes from one battle, season totals before and after, and the rewards reached
 * along the way.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// バトル結果のランクとポイントの変化.
	/// </summary>
	[Serializable]
	public class ResultRankData
	{
		/// <summary>
		/// Rank before and after; equal values mean no change.
		/// </summary>
		public int before_rank;
		public int current_rank;
		public int before_point;
		public int current_point;
		/// <summary>シーズン累計ポイント(前)</summary>
		public int before_point_total;
		/// <summary>シーズン累計ポイント(後)</summary>
		public int current_point_total;
		/// <summary>到達報酬</summary>
		public ItemData[] reward_list;
	}
}
