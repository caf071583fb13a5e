using System;

/// <summary>
/// 必殺技・特殊能力の定義情報(スキルIDとレベルの組で1件)
/// </summary>
[Serializable]
public class BattleSpecialSkillData
{
	/// <summary>
	/// スキルID
	/// </summary>
	public int special_skill_id;

	/// <summary>
	/// スキルレベル
	/// </summary>
	public int special_skill_level;

	/// <summary>
	/// スキル名
	/// </summary>
	public string skill_name;

	/// <summary>
	/// 短い説明文
	/// </summary>
	public string short_description;

	/// <summary>
	/// 説明文
	/// </summary>
	public string long_description;

	/// <summary>
	/// 発動タイミング(Battle.FightingSpiritActivateTiming)
	/// </summary>
	public int activate_timing;

	/// <summary>
	/// 条件ID(0以下は条件なし)
	/// </summary>
	public int condition_id;

	/// <summary>
	/// 条件パラメータID(SkillParamData.param_id)
	/// </summary>
	public int condition_param_id;

	/// <summary>
	/// 対象ID
	/// </summary>
	public int target_id;

	/// <summary>
	/// 演出ID
	/// </summary>
	public int effect_id;

	/// <summary>
	/// カットインタイプ(0:カットインなし、2:カットイン後にカットシーン)
	/// </summary>
	public int cut_in_type;

	/// <summary>
	/// カットシーンID
	/// </summary>
	public int cut_scene_id;

	/// <summary>
	/// 必殺技の威力
	/// </summary>
	public int special_power;

	/// <summary>
	/// 発動に必要な闘魂値
	/// </summary>
	public int need_fs_value;

	/// <summary>
	/// 効果の持続ターン数
	/// </summary>
	public int turn_num;

	/// <summary>
	/// 必殺技のモーションリソース
	/// </summary>
	public string motion_resource;
}
