/*
 * Serializable single-mode world: its id, its maps and an event flag, which IsEvent reads
 * unchanged.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// シングルモードのワールド情報.
	/// </summary>
	[Serializable]
	public class WorldData
	{
		/// <summary>ワールドID(1:本番)</summary>
		public int world_id;
		/// <summary>マップ一覧</summary>
		public MapData[] map_list;
		/// <summary>イベントのワールドか</summary>
		public bool is_event;

		public bool IsEvent
		{
			get { return is_event; }
		}
	}
}
