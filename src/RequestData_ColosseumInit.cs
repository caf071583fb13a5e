using System;

/// <summary>
/// コロシアム初期化 リクエスト (colosseum/Init)
/// </summary>
[Serializable]
public class RequestData_ColosseumInit : RequestData_Base
{
	public bool useTeamCache;
	public int[] conditionRequestUnitIds;
	public bool isTrainingTeam;
}
