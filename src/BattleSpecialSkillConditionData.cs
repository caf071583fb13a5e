using System;

/// <summary>
/// 必殺技・特殊能力の発動条件
/// </summary>
[Serializable]
public class BattleSpecialSkillConditionData
{
	/// <summary>
	/// 条件ID
	/// </summary>
	public int condition_id;

	/// <summary>
	/// 条件タイプ(Battle.SkillConditionType)
	/// </summary>
	public int condition_type;

	/// <summary>
	/// 条件パラメータ1～4(意味は条件タイプ毎)
	/// </summary>
	public int param1;
	public int param2;
	public int param3;
	public int param4;
}
