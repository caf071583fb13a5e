using System;

namespace Cosmicball
{
	/// <summary>
	/// スキルのスロット情報.
	/// </summary>
	[Serializable]
	public class SkillSlotData
	{
		/// <summary>
		/// スロットのタイプ.
		/// </summary>
		public int slot_type;
		/// <summary>
		/// スロットの番号.
		/// </summary>
		public int number;
		/// <summary>
		/// スキルID.
		/// </summary>
		public int skill_id;
		/// <summary>
		/// スキルレベル.
		/// </summary>
		public int skill_level;
		/// <summary>
		/// スロットに設定されているスキル.
		/// </summary>
		public SkillData skill;

		public SkillSlotData()
		{
			this.slot_type = 0;
			this.number = 0;
			this.skill_id = 0;
			this.skill = null;
			this.skill_level = 0;
		}

		/// <summary>
		/// スロットのタイプ取得.
		/// </summary>
		/// <value>The type of the skill slot.</value>
		public AppDefine.ESkillSlotType SkillSlotType {
			get {
				// Undefined slot_type values fall back to None.
				if (Enum.IsDefined(typeof(AppDefine.ESkillSlotType), this.slot_type)) {
					return (AppDefine.ESkillSlotType)this.slot_type;
				}
				return AppDefine.ESkillSlotType.None;
			}
		}

		/// <summary>
		/// スキルが設定されているかどうか.
		/// </summary>
		/// <value><c>true</c> if this instance is skill; otherwise, <c>false</c>.</value>
		public bool IsSkill {
			get {
				// Both an id above 0 and a linked SkillData are required. An id whose skill has
				// not been resolved counts as empty.
				return (skill_id > 0 && skill != null);
			}
		}

		/// <summary>
		/// ソート用評価関数.
		/// </summary>
		/// <returns>The by type.</returns>
		/// <param name="p1">P1.</param>
		/// <param name="p2">P2.</param>
		public static int SortByType(SkillSlotData p1, SkillSlotData p2)
		{
			if (p1 == null) {
				return 1;
			} else if (p2 == null) {
				return -1;
			} else if (p1.slot_type < p2.slot_type) {
				return -1;
			} else if (p1.slot_type > p2.slot_type) {
				return 1;
			} else {
				return (p1.number - p2.number);
			}
		}
	}
}
