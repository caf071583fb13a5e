/*
 * One single-mode map with its areas, plus the last played area and stage and the last chosen
 * area.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// シングルモードのマップ情報.
	/// </summary>
	[Serializable]
	public class MapData
	{
		public int map_id;
		public string name;
		/// <summary>エリア一覧</summary>
		public AreaData[] area_list;
		/// <summary>最後に遊んだエリアとステージ</summary>
		public UserLastActionData user_last_action_data;
		/// <summary>最後に選んだエリア</summary>
		public int last_area_id;
	}
}
