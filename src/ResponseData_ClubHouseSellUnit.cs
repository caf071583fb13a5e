using System;

/// <summary>
/// ユニット売却 レスポンス (clubhouse/SellUnit)
/// </summary>
[Serializable]
public class ResponseData_ClubHouseSellUnit : ResponseData_Base
{
	public int game_money;
	public int exchange_money;
}
