/*
 * One mission with its status, progress values and rewards; the tab lists in MissionListData hold
 * these.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// ミッション(掲示物)情報.
	/// </summary>
	[Serializable]
	public class MissionData
	{
		/// <summary>
		/// Identifies the mission; external_id links it to an OS achievement when present.
		/// </summary>
		public int mission_id;
		/// <summary>OSの実績ID(無ければ空)</summary>
		public string external_id;
		public string mission_title;
		public string mission_text;
		/// <summary>状態(0:未達成 1:達成済み 2:報酬受け取り済み)</summary>
		public int mission_status_id;
		/// <summary>進み具合</summary>
		public MissionStatusData mission_status_data;
		/// <summary>報酬</summary>
		public MissionRewardData[] reward_data;
	}
}
