using System;

namespace Cosmicball
{
	/// <summary>
	/// 対戦にエントリーしたクラブの情報(PVP戦績つき).
	/// </summary>
	[Serializable]
	public class EntryData
	{
		public uint user_id;
		/// <summary>陣営(1 か 2)</summary>
		public int group_no;
		public ClubData club_data;
		public int win_count;
		public int lose_count;
		/// <summary>レーティングのランク</summary>
		public int rating_id;
		/// <summary>レーティングポイント</summary>
		public int rating_pt;
	}
}
