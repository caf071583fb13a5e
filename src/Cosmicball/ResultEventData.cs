using System;

namespace Cosmicball
{
	/// <summary>
	/// イベントバトルの結果で戻る先のイベント.
	/// </summary>
	[Serializable]
	public class ResultEventData
	{
		public int event_id;
		/// <summary>イベント種別</summary>
		public int event_type;
	}
}
