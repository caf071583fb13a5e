using System;

namespace Cosmicball
{
	/// <summary>
	/// 大規模イベントのエリア情報.
	/// </summary>
	[Serializable]
	public class AreaDataEvent : AreaData
	{
		/// <summary>EventTableのID</summary>
		public int event_id;
		/// <summary>ポイント報酬があるか</summary>
		public bool is_reward_point;
		/// <summary>ランキング報酬があるか</summary>
		public bool is_reward_ranking;
	}
}
