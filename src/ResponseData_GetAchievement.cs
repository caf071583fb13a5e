using System;
using Cosmicball;

/// <summary>
/// ミッション達成状況 レスポンス (home/GetAchievement)
/// </summary>
[Serializable]
public class ResponseData_GetAchievement : ResponseData_Base
{
	public MissionListData achievement_list;
}
