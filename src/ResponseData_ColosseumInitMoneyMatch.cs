using System;
using Cosmicball;

/// <summary>
/// マネーマッチ初期化 レスポンス (colosseum/InitMoneyMatch)
/// </summary>
[Serializable]
public class ResponseData_ColosseumInitMoneyMatch : ResponseData_Base
{
	public MoneyMatchData[] moneyMatchArray;
}
