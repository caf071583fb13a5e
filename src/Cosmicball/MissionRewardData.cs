using System;

namespace Cosmicball
{
	/// <summary>
	/// ミッション報酬.
	/// </summary>
	[Serializable]
	public class MissionRewardData : MultiItemData
	{
	}
}
