/*
 * Reply to colosseum/CloseMoneyMatch with the updated money match list, game money and the match
 * result.
 */
using System;
using Cosmicball;

/// <summary>
/// マネーマッチ開催終了 レスポンス (colosseum/CloseMoneyMatch)
/// </summary>
[Serializable]
public class ResponseData_ColosseumCloseMoneyMatch : ResponseData_Base
{
	public MoneyMatchData[] moneyMatchArray;
	public int game_money;
	public MoneyMatchResult matchResult;
}
