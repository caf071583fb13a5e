/*
 * Event score and points before and after an event battle, for the event the result screen returns
 * to.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// イベントバトルの結果で戻る先のイベント.
	/// </summary>
	[Serializable]
	public class ResultEventData
	{
		/// <summary>
		/// Identifies that event.
		/// </summary>
		public int event_id;
		/// <summary>イベント種別</summary>
		public int event_type;
		/// <summary>今回のスコア</summary>
		public int score;
		/// <summary>最高スコア</summary>
		public int high_score;
		/// <summary>バトル前のポイント</summary>
		public int before_point;
		/// <summary>バトル後のポイント</summary>
		public int current_point;
	}
}
