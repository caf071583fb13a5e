using System;

namespace Cosmicball
{
	/// <summary>
	/// シングルモードで開催中のイベントエリア.
	/// </summary>
	[Serializable]
	public class EventData
	{
		/// <summary>曜日限定</summary>
		public AreaData[] weekday_area_array;
		/// <summary>ゲリラ</summary>
		public AreaData[] guerrilla_area_array;
		/// <summary>大規模イベント</summary>
		public AreaDataEvent[] event_area_array;
	}
}
