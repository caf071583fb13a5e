using System;

/// <summary>
/// ユニット売却 リクエスト (clubhouse/SellUnit)
/// </summary>
[Serializable]
public class RequestData_ClubHouseSellUnit : RequestData_Base
{
	public int[] unitIDArray;
}
