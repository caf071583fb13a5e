using System;

namespace Cosmicball
{
	/// <summary>
	/// イベントステージのランキング情報.
	/// </summary>
	[Serializable]
	public class RankingData
	{
		/// <summary>ステージID(0ならイベント全体)</summary>
		public int stage_id;
		/// <summary>順位(0以下は圏外)</summary>
		public int position;
		/// <summary>ポイント</summary>
		public int point;
	}
}
