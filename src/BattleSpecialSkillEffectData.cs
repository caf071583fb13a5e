using System;

/// <summary>
/// 必殺技・特殊能力の演出
/// </summary>
[Serializable]
public class BattleSpecialSkillEffectData
{
	/// <summary>
	/// 演出1件分(再生するエフェクトデータ)
	/// </summary>
	[Serializable]
	public class BattleSkillEffectPlayData
	{
		/// <summary>
		/// 再生タイミング
		/// </summary>
		public int effect_timing;

		/// <summary>
		/// エフェクトデータのリソース(Prefabs/Battle/EffectData/以下)
		/// </summary>
		public string resource;
	}

	/// <summary>
	/// 演出ID
	/// </summary>
	public int effect_id;

	/// <summary>
	/// 演出リスト
	/// </summary>
	public BattleSkillEffectPlayData[] effect_data;
}
