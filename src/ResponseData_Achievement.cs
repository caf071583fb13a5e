using System;
using Cosmicball;

/// <summary>
/// ミッション報酬受取 レスポンス (home/AchievementReward)
/// </summary>
[Serializable]
public class ResponseData_Achievement : ResponseData_Base
{
	public MissionListData achievement_list;
	public MissionData achievement_data;
}
