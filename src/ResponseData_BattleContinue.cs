using System;
using Cosmicball;

/// <summary>
/// コンティニュー レスポンス (battle/Continue)
/// </summary>
[Serializable]
public class ResponseData_BattleContinue : ResponseData_Base
{
	public ShopVMoneyData vmoney_data;
	public bool invalud_battle;
	public bool vmoney_shortage;
}
