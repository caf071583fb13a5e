using System;
using Cosmicball;

/// <summary>
/// シングル戦離脱 レスポンス (home/SingleBattleResign)
/// </summary>
[Serializable]
public class ResponseData_HomeSingleBattleResign : ResponseData_Base
{
	public bool result;
	public UnitConditionUpdateData[] unit_data;
}
