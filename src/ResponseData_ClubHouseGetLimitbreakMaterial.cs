/*
 * Reply to clubhouse/GetLimitBreakMaterial pairing limit-break item entries with the units'
 * material information arrays.
 */
using System;
using Cosmicball;

/// <summary>
/// 限界突破素材情報取得 レスポンス (clubhouse/GetLimitBreakMaterial)
/// </summary>
[Serializable]
public class ResponseData_ClubHouseGetLimitbreakMaterial : ResponseData_Base
{
	public LimitBreakItem[] item_list;
	public UnitLimitBreakMaterialInfo[] material_info_list;
}
