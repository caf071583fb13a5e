/*
 * Club level after gaining experience, with per-level animation ranges and any change in friend
 * slots.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// 経験値取得後のクラブレベル情報.
	/// </summary>
	[Serializable]
	public class ResultUserLevelData : LevelData
	{
		/// <summary>レベルごとの経験値演出の開始値</summary>
		public int[] process_exp_from;
		/// <summary>レベルごとの経験値演出の終了値</summary>
		public int[] process_exp_to;
		/// <summary>フレンド枠が増えたか</summary>
		public bool is_friend_frame;
		/// <summary>
		/// Friend slot counts before and after; is_friend_frame marks an increase.
		/// </summary>
		public int before_friend_num;
		public int after_friend_num;
	}
}
