using System;

namespace Cosmicball
{
	/// <summary>
	/// ミッションの進み具合.
	/// </summary>
	[Serializable]
	public class MissionStatusData
	{
		/// <summary>現在値</summary>
		public int mission_value;
		/// <summary>目標値</summary>
		public int mission_target_value;
	}
}
