/*
 * Holds the special-skill master tables on a shared Instance and answers static lookups into them.
 * Initialize must run first, and it replaces a table only when given a non-null, non-empty array,
 * so passing null or an empty array keeps whatever was loaded before. Each Get method scans its
 * table linearly and returns the first entry whose ID matches. On a miss it returns null, and it
 * logs a warning only for IDs above zero. GetCutSceneMember builds the list of units shown in a
 * skill's cut scene.
 */
using UnityEngine;
using System.Collections.Generic;
using ElveVia;

/// <summary>
/// バトルスペシャル必殺技
/// </summary>
public class BattleSpecialSkill : CMNBehaviour<BattleSpecialSkill>
{
	/// <summary>
	/// Master rows for each skill, matched by special_skill_id and special_skill_level in
	/// GetSkillData.
	/// </summary>
	BattleSpecialSkillData[] 			m_SpecialSkillData;
	BattleSpecialSkillSceneData[] 		m_Scenes;	// カットシーンデータ
	BattleSpecialSkillConditionData[] 	m_Conditions; 	// 条件
	BattleSpecialSkillTargetData[] 		m_Targets;	// 対象
	BattleSpecialSkillEffectData[] 		m_Effects;  // 演出
	Cosmicball.SkillParamData[]			m_Params;	// パラメータ

	/// <summary>
	/// バトルスペシャルの初期化
	/// </summary>
	public static void Initialize( 
		BattleSpecialSkillData[] 		_specialSkillData
		, BattleSpecialSkillSceneData[]			_special_skill_scenes
		, BattleSpecialSkillConditionData[]		_special_skill_conditions
		, BattleSpecialSkillTargetData[]		_special_skill_targets
		, BattleSpecialSkillEffectData[]		_special_skill_effects
		, Cosmicball.SkillParamData[]			_special_skill_params
		)
	{
		// 必殺技データの初期化
		if (_specialSkillData != null && _specialSkillData.Length > 0) {
			Instance.m_SpecialSkillData = new BattleSpecialSkillData[_specialSkillData.Length];
			Instance.m_SpecialSkillData = _specialSkillData;
		}

		// シーンデータの初期化
		if (_special_skill_scenes != null && _special_skill_scenes.Length > 0) {
			Instance.m_Scenes = new BattleSpecialSkillSceneData[_special_skill_scenes.Length];
			Instance.m_Scenes = _special_skill_scenes;
		}

		// 条件データの初期化
		if (_special_skill_conditions != null && _special_skill_conditions.Length > 0) {
			Instance.m_Conditions = new BattleSpecialSkillConditionData[_special_skill_conditions.Length];
			Instance.m_Conditions = _special_skill_conditions;
		}

		// ターゲットデータの初期化
		if (_special_skill_targets != null && _special_skill_targets.Length > 0) {
			Instance.m_Targets = new BattleSpecialSkillTargetData[_special_skill_targets.Length];
			Instance.m_Targets = _special_skill_targets;
		}

		// 演出データの初期化
		if (_special_skill_effects != null && _special_skill_effects.Length > 0) {
			Instance.m_Effects = new BattleSpecialSkillEffectData[_special_skill_effects.Length];
			Instance.m_Effects = _special_skill_effects;
		}

		// パラメータデータの初期化
		if (_special_skill_params != null && _special_skill_params.Length > 0) {
			Instance.m_Params = new Cosmicball.SkillParamData[_special_skill_params.Length];
			Instance.m_Params = _special_skill_params;
		}
	}

	/// <summary>
	/// 引数のIDに対応するスキルのデータを取得する
	/// </summary>
	public static BattleSpecialSkillData GetSkillData(int _specialSkillId, int _specialSkillLevel)
	{
		// Only this lookup warns when its table was never loaded; the other lookups treat a null
		// table as empty and fall through to the miss path.
		if (Instance.m_SpecialSkillData == null) {
			BattleDebug.LogWarning("スキルデータ自体がありません。." + _specialSkillId);
			return null;
		}
		for (int i = 0, count = Instance.m_SpecialSkillData.Length; i < count; i++) {
			// A skill is identified by the pair of ID and level, so the same ID at another level
			// is a separate row, and the first matching row wins if a pair repeats.
			if (Instance.m_SpecialSkillData[i].special_skill_id == _specialSkillId &&
				Instance.m_SpecialSkillData[i].special_skill_level == _specialSkillLevel)
			{
				return Instance.m_SpecialSkillData[i];
			}
		}
		// A miss on an ID of zero or below returns null without a warning.
		if (_specialSkillId > 0) {
			BattleDebug.LogWarning("スキルデータにIDが存在しません.  (skill_id,skill_level) = (" + _specialSkillId + "," + _specialSkillLevel +")");
		}
		return null;
	}

	/// <summary>
	/// 引数のIDに対応するスキルシーンのデータを取得する
	/// </summary>
	public static BattleSpecialSkillSceneData GetScenes(int _cutSceneId)
	{
		// count is 0 when the table is null, so the loop is skipped and the miss path below runs.
		for (int i = 0, count = Instance.m_Scenes != null ? Instance.m_Scenes.Length : 0; i < count; i++) {
			if (Instance.m_Scenes[i].cut_scene_id == _cutSceneId) {
				return Instance.m_Scenes[i];
			}
		}
		if (_cutSceneId > 0) {
			BattleDebug.LogWarning("スキルシーンデータにIDが存在しません." + _cutSceneId);
		}
		return null;
	}

	/// <summary>
	/// 引数のIDに対応する演出のデータを取得する
	/// </summary>
	public static BattleSpecialSkillEffectData GetEffectData(int _effectId)
	{
		for (int i = 0, count = Instance.m_Effects != null ? Instance.m_Effects.Length : 0; i < count; i++) {
			if (Instance.m_Effects[i].effect_id == _effectId) {
				return Instance.m_Effects[i];
			}
		}
		if (_effectId > 0) {
			BattleDebug.LogWarning("エフェクトデータにIDが存在しません." + _effectId);
		}
		return null;
	}

	/// <summary>
	/// 引数のIDに対応する条件データを取得する
	/// </summary>
	public static BattleSpecialSkillConditionData GetConditionData(int _conditionId)
	{
		for (int i = 0, count = Instance.m_Conditions != null ? Instance.m_Conditions.Length : 0; i < count; i++) {
			if (Instance.m_Conditions[i].condition_id == _conditionId) {
				return Instance.m_Conditions[i];
			}
		}
		if (_conditionId > 0) {
			BattleDebug.LogWarning("条件データにIDが存在しません." + _conditionId);
		}
		return null;
	}

	/// <summary>
	/// 引数のIDに対応する対象データを取得する
	/// </summary>
	public static BattleSpecialSkillTargetData GetTargetData(int _targetId)
	{
		for (int i = 0, count = Instance.m_Targets != null ? Instance.m_Targets.Length : 0; i < count; i++) {
			if (Instance.m_Targets[i].target_id == _targetId) {
				return Instance.m_Targets[i];
			}
		}
		if (_targetId > 0) {
			BattleDebug.LogWarning("対象データにIDが存在しません." + _targetId);
		}
		return null;
	}

	/// <summary>
	/// 引数のIDに対応するパラメータを取得する
	/// </summary>
	public static Cosmicball.SkillParamData GetSkillParamData(int _id)
	{
		for (int i = 0, count = Instance.m_Params != null ? Instance.m_Params.Length : 0; i < count; i++) {
			if (Instance.m_Params[i].param_id == _id) {
				return Instance.m_Params[i];
			}
		}
		if (_id > 0) {
			BattleDebug.LogWarning("スキルパラメータデータにIDが存在しません." + _id);
		}
		return null;
	}

	/// <summary>
	/// 引数の情報のスキルの、戦闘力消費量を取得する
	/// </summary>
	public static int GetNeedFightingSpiritValue(int _specialSkillId, int _specialSkillLevel)
	{
		// A positive ID that is missing logs twice, once inside GetSkillData and once below, and
		// the caller gets 0 as the cost.
		BattleSpecialSkillData data = GetSkillData(_specialSkillId, _specialSkillLevel);
		if (data != null) {
			return data.need_fs_value;
		}
		if (_specialSkillId > 0) {
			BattleDebug.LogWarning("IDが存在しません." + _specialSkillId);
		}
		return 0;
	}

	/// <summary>
	/// 引数のスキルに入るユニットを引っ張ってきて返す
	/// </summary>
	public static BattleUnit[] GetCutSceneMember(int id, BattleUnit unitMaster)
	{
		//-----------------
		// パーティの取得
		//-----------------
		List<BattleUnit> unitList = new List<BattleUnit>();

		// 表示対象: 発動者
		unitList.Add(unitMaster);

		// 引用元: パーティの同グループキャラ
		unitList = Instance.GetUnitGroupMember(id, unitMaster, unitList);
		
		// The caster always comes first in the returned array, followed by the matching teammates
		// in slot order.
		return unitList.ToArray();
	}

	/// <summary>
	/// 自分以外の同グループのユニットをリストに入れて返す
	/// </summary>
	List<BattleUnit> GetUnitGroupMember(int id, BattleUnit unitMaster, List<BattleUnit> unitList)
	{
		// Checks slots 0 to 5 of the caster's team through BattleManager.GetUnit.
		for (int i = 0; i < 6; ++i) {
			BattleUnit pObject = BattleManager.GetUnit(unitMaster.M_TeamKey, i);
			// Units match when unit_group_id equals the id argument, not the caster's own group,
			// and the reference check stops the caster, already first in the list, from being
			// added again. For example, id 7 with slots 0 and 4 in group 7 and the caster in slot
			// 2 yields [caster, slot 0, slot 4].
			if (pObject.unitParam.unit_group_id == id && unitMaster != pObject) {//グループIDが自分の物
				unitList.Add(pObject);
			}
		}

		// The list passed in is the one filled and returned, so the caller's list is the one that
		// grows.
		return unitList;
	}
}
