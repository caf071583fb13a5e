using System;

/// <summary>
/// バトルユニットのパラメータ(ユニットデータにバトル用の情報を加えたもの)
/// </summary>
[Serializable]
public class BattleUnitParamData : Cosmicball.UnitData
{
	/// <summary>
	/// ユニット名
	/// </summary>
	public string unit_name;

	/// <summary>
	/// 休み(出場しない枠)か
	/// </summary>
	public bool is_absent;

	/// <summary>
	/// 初期位置のパネル
	/// </summary>
	public int home_panel;

	/// <summary>
	/// 現在のHP(継続中のバトルで使う)
	/// </summary>
	public int current_hp;

	/// <summary>
	/// ユニットタイプ(相性)
	/// </summary>
	public Battle.UnitType unitType;

	/// <summary>
	/// 同じカットシーンに登場するユニットのグループID
	/// </summary>
	public int unit_group_id;

	/// <summary>
	/// 必殺技ID
	/// </summary>
	public int special_skill_id;

	/// <summary>
	/// スキルレベル([0]:必殺技、[n]:特殊能力n-1)
	/// </summary>
	public int[] special_skill_level;

	/// <summary>
	/// 特殊能力IDリスト
	/// </summary>
	public int[] property_skill_ids;

	/// <summary>
	/// 特殊能力が固有のものか(property_skill_idsと同じ並び)
	/// </summary>
	public bool[] unique_flag_list;
}
