using System;

/// <summary>
/// ホーム初期化 リクエスト (home/Init)
/// </summary>
[Serializable]
public class RequestData_HomeInit : RequestData_Base
{
	public bool useTeamCache;
	public int[] conditionRequestUnitIds;
	public bool isTrainingTeam;
}
