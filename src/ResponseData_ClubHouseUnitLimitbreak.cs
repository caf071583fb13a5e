/*
 * Reply to clubhouse/UnitLimitBreak with the updated unit, game money, and the same item and
 * material arrays as the material query.
 */
using System;
using Cosmicball;

/// <summary>
/// 限界突破 レスポンス (clubhouse/UnitLimitBreak)
/// </summary>
[Serializable]
public class ResponseData_ClubHouseUnitLimitbreak : ResponseData_Base
{
	public UnitData unit;
	public int game_money;
	public LimitBreakItem[] item_list;
	public UnitLimitBreakMaterialInfo[] material_info_list;
}
