/*
 * Reply to colosseum/OpenMoneyMatch with regulation check results, a replacement helper unit, the
 * updated money match list and game money.
 */
using System;
using Cosmicball;

/// <summary>
/// マネーマッチ開催 レスポンス (colosseum/OpenMoneyMatch)
/// </summary>
[Serializable]
public class ResponseData_ColosseumOpenMoneyMatch : ResponseData_Base
{
	public bool regulation_check;
	public int[] regulation_ids;
	public UnitData helper_change_unit;
	public MoneyMatchData[] moneyMatchArray;
	public int game_money;
}
