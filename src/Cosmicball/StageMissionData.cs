/*
 * The three stage missions with bool clear flags, and the reward for clearing all of them.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// ステージミッション(3つ)の内容と達成状況.
	/// </summary>
	[Serializable]
	public class StageMissionData
	{
		public string mission_txt_1;
		public string mission_txt_2;
		public string mission_txt_3;
		/// <summary>
		/// Flag n belongs to mission_txt_n.
		/// </summary>
		public bool clear_mission_flg_1;
		public bool clear_mission_flg_2;
		public bool clear_mission_flg_3;
		/// <summary>全達成報酬</summary>
		public ItemData[] reward_data;
	}
}
