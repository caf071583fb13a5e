/*
 * Stage mission results in three fixed slots. The flags are ints where 1 means cleared, unlike the
 * bool flags of StageMissionData.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// バトル結果のステージミッション達成状況.
	/// </summary>
	[Serializable]
	public class ResultStageMissionData
	{
		/// <summary>
		/// Mission texts for slots 1 to 3.
		/// </summary>
		public string mission_txt_1;
		public string mission_txt_2;
		public string mission_txt_3;
		/// <summary>達成フラグ(1:達成)</summary>
		public int clear_mission_flg_1;
		public int clear_mission_flg_2;
		public int clear_mission_flg_3;
		/// <summary>結果の表示文</summary>
		public string clear_mission_result_1;
		public string clear_mission_result_2;
		public string clear_mission_result_3;
	}
}
