/*
 * Groups the ranking entries of one event under its event_id.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// イベントごとのランキング情報.
	/// </summary>
	[Serializable]
	public class EventRankingData
	{
		public int event_id;
		public RankingData[] ranking;
	}
}
