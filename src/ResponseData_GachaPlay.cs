/*
 * Reply to gacha/Play with the prize units and their skill data, refreshed user and currency data,
 * unit count and limit, the updated gacha list, a maintenance flag and a free-play flag.
 */
using System;
using Cosmicball;

/// <summary>
/// ガチャ実行 レスポンス (gacha/Play)
/// </summary>
[Serializable]
public class ResponseData_GachaPlay : ResponseData_Base
{
	public UnitData[] prizeUnitArray;
	public SkillData[] skillArray;
	public SkillParamData[] skillParamArray;
	public UserData userData;
	public ShopVMoneyData vmoney_data;
	public int unit_num;
	public int unit_limit;
	public GachaData[] gachaList;
	public bool maintenance;
	public bool freeGachaPlay;
}
