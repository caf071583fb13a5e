using System;

namespace Cosmicball
{
	[Serializable]
	public class SkillData
	{
		//======================================================================
		// パブリック変数
		//======================================================================
		/// <summary>
		/// スキルID.
		/// </summary>
		public int skill_id;
		/// <summary>
		/// スキルレベル.
		/// </summary>
		public int level;
		/// <summary>
		/// スキルタイプ.
		/// </summary>
		public int skill_type;
		/// <summary>
		/// スキル名.
		/// </summary>
		public string name;
		/// <summary>
		/// スキル説明文.
		/// </summary>
		public string description;
		/// <summary>
		/// 発動コスト.
		/// </summary>
		public int cost;
		/// <summary>
		/// 発動タイミング.
		/// </summary>
		public int activate_timing;
		/// <summary>
		/// スキルレベルの最大値.
		/// </summary>
		public int level_max;
		/// <summary>
		/// カットインの種類.
		/// </summary>
		public int cut_in_type;
		/// <summary>
		/// モーションタイプ.
		/// </summary>
		public string motion_resource;
		/// <summary>
		/// 効果の種類.
		/// </summary>
		public int group_kind;
		/// <summary>
		/// エフェクトID.
		/// </summary>
		public int effect_id;
		/// <summary>
		/// スキルパラメータID.
		/// </summary>
		public int skill_param_id;
		/// <summary>
		/// 条件ID.
		/// </summary>
		public int condition_id;
		/// <summary>
		/// 条件パラメータID.
		/// </summary>
		public int condition_param_id;
		/// <summary>
		/// 目標ID.
		/// </summary>
		public int target_id;
		/// <summary>
		/// スキルエディットのゲージの増減量.
		/// </summary>
		public int special_power;

		//======================================================================
		// コンストラクタ/デストラクタ
		//======================================================================
		public SkillData()
		{
			this.skill_id			= 0;
			this.skill_type			= 0;
			this.cost				= 0;
			this.activate_timing	= 0;
			this.name				= string.Empty;
			this.description		= string.Empty;
			this.cut_in_type		= 0;
			this.effect_id			= 0;
			this.level_max			= 0;
		}

		/// <summary>
		/// Builds a placeholder skill with only a type and a name. Numeric fields stay 0, and level
		/// and other fields use their defaults.
		/// </summary>
		public SkillData(int type, string _name)
		{
			this.skill_id			= 0;
			this.skill_type			= type;
			this.cost				= 0;
			this.activate_timing	= 0;
			this.name				= _name;
			this.description		= string.Empty;
			this.cut_in_type		= 0;
			this.effect_id			= 0;
			this.level_max			= 0;
		}

		//======================================================================
		// パブリック関数
		//======================================================================
		/// <summary>
		/// スペシャルスキルかどうか.
		/// </summary>
		/// <value><c>true</c> if this instance is special; otherwise, <c>false</c>.</value>
		public bool IsSpecial {
			get {
				// Compares the raw int, so an undefined skill_type is never special.
				return (this.skill_type == (int)AppDefine.ESkillType.Special);
			}
		}

		/// <summary>
		/// スキルタイプ.
		/// </summary>
		/// <value>The type of the skill.</value>
		public AppDefine.ESkillType SkillType {
			get {
				// Values not defined in ESkillType map to None, so a bad server value cannot
				// produce an undefined enum member.
				if (Enum.IsDefined(typeof(AppDefine.ESkillType), skill_type)) {
					return (AppDefine.ESkillType)skill_type;
				}
				return AppDefine.ESkillType.None;
			}
		}

		/// <summary>
		/// スキルコスト.
		/// </summary>
		/// <value>The cost.</value>
		public int Cost {
			get {
				// cost is stored scaled by 100. Integer division truncates: 250 gives 2, and 99
				// gives 0.
				return (cost / 100);
			}
		}
	}
}
