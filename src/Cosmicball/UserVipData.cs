/*
 * Serializable VIP status; GetValue turns value and next_value into a 0–1 progress rate.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// ユーザーのVIP状態.
	/// </summary>
	[Serializable]
	public class UserVipData
	{
		/// <summary>現在のVIPレベル</summary>
		public int level;
		/// <summary>現在の累計値</summary>
		public int value;
		/// <summary>次のレベルに必要な累計値</summary>
		public int next_value;

		/// <summary>
		/// 次のレベルまでの進み具合(0～1). 次のレベルが無ければ 1.
		/// </summary>
		public float GetValue()
		{
			// When there is no next level (next_value 0 or less) or the target is reached, the
			// rate is full.
			if (next_value <= 0 || value >= next_value)
			{
				return 1.0f;
			}
			if (value <= 0)
			{
				return 0.0f;
			}
			// For example, value 30 and next_value 120 give 0.25.
			return (float)value / next_value;
		}
	}
}
