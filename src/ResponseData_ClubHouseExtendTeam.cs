using System;

/// <summary>
/// チーム枠解放 レスポンス (clubhouse/ExtendTeam)
/// </summary>
[Serializable]
public class ResponseData_ClubHouseExtendTeam : ResponseData_Base
{
	public int real_money;
	public TeamMenuWidgetPayCost teamMenuCost;
}
