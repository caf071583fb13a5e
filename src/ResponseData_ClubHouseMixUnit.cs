using System;
using Cosmicball;

/// <summary>
/// 合成 レスポンス (clubhouse/MixUnit): 合成後のユニットと消費した素材
/// </summary>
[Serializable]
public class ResponseData_ClubHouseMixUnit : ResponseData_Base
{
	public UnitData unit;
	public SkillData[] skillArray;
	public int[] dst_id_array;
	public int game_money;
	public int hp_fusion_add;
}
