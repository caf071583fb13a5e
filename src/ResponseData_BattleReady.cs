/*
 * Reply to battle/Ready with game money, virtual money, stamina and a continue count.
 */
using System;
using Cosmicball;

/// <summary>
/// バトル準備 レスポンス (battle/Ready)
/// </summary>
[Serializable]
public class ResponseData_BattleReady : ResponseData_Base
{
	public int game_money;
	public ShopVMoneyData vmoney_data;
	public StaminaData stamina_data;
	public int continue_num;
}
