using System;

/// <summary>
/// 必殺技・特殊能力の対象
/// </summary>
[Serializable]
public class BattleSpecialSkillTargetData
{
	/// <summary>
	/// 対象ID
	/// </summary>
	public int target_id;

	/// <summary>
	/// 対象タイプ(Battle.SkillTargetType)
	/// </summary>
	public int target_type;

	/// <summary>
	/// 対象パラメータ1～4(意味は対象タイプ毎)
	/// </summary>
	public int param1;
	public int param2;
	public int param3;
	public int param4;
}
