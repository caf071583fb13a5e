using System;

namespace Cosmicball
{
	/// <summary>
	/// マップ内で最後に遊んだエリアとステージ.
	/// </summary>
	[Serializable]
	public class UserLastActionData
	{
		/// <summary>
		/// Area and stage IDs of the last place played on the map.
		/// </summary>
		public int area_id;
		public int stage_id;
	}
}
