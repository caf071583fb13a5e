/*
 * Tracks how much a fusion source unit can still gain (extra HP, filled passive skill slots and
 * unique skill levels) and how much a chosen set of material units would supply, capped at those
 * limits. SetSrc must run first, because it sets the limits and the source whose item_id each
 * material is compared with. Each SetDest call recomputes the totals from zero and then clamps
 * them.
 */
namespace Cosmicball
{
	/// <summary>
	/// ユニット合成の上限情報.
	/// </summary>
	public class UnitMixInformation
	{
		private UnitData m_SrcUnit;

		public UnitMixInformation(UnitData src)
		{
			SetSrc(src);
		}

		/// <summary>
		/// 残りの追加可能スキルスロット数.
		/// </summary>
		public int LeftSkillSlot { get; private set; }
		/// <summary>
		/// 残りのユニークスキルレベルアップ可能数.
		/// </summary>
		public int LeftUniqueSkillLevelUp { get; private set; }
		/// <summary>
		/// 残りの追加可能HP.
		/// </summary>
		public int LeftHpAdd { get; private set; }
		/// <summary>
		/// 現在の追加HP.
		/// </summary>
		public int CurrentHpAdd { get; private set; }
		/// <summary>
		/// 現在の追加スキルスロット数.
		/// </summary>
		public int CurrentSkillSlotAdd { get; private set; }
		/// <summary>
		/// 現在のスキルレベルアップ数.
		/// </summary>
		public int CurrentSkillLevelUp { get; private set; }

		/// <summary>
		/// 合成元ユニットの設定.
		/// </summary>
		/// <param name="src">Source.</param>
		public void SetSrc(UnitData src)
		{
			m_SrcUnit = src;
			CurrentHpAdd = 0;
			CurrentSkillSlotAdd = 0;
			CurrentSkillLevelUp = 0;
			if (src == null) {
				LeftSkillSlot = 0;
				LeftUniqueSkillLevelUp = 0;
				LeftHpAdd = 0;
				return;
			}

			// Room left for HP; for example, hp_fusion_max 500 with add_hp 350 leaves 150.
			LeftHpAdd = src.hp_fusion_max - src.add_hp;
			SkillSlotData uniqueSlot = src.GetUniquePassiveSkillSlot();
			SkillData uniqueSkill = (uniqueSlot != null) ? uniqueSlot.skill : null;
			if (uniqueSlot != null && uniqueSkill != null) {
				// Counted only when the unique slot actually holds a skill object.
				LeftUniqueSkillLevelUp = uniqueSkill.level_max - uniqueSlot.skill_level;
			} else {
				LeftUniqueSkillLevelUp = 0;
			}
			// Passive slots that hold a skill, normal or unique, count against the three-slot
			// maximum.
			LeftSkillSlot = UnitData.MAX_PASSIVE_SKILL - src.GetPassiveSkillSlotList().Count;
		}

		/// <summary>
		/// 合成素材ユニットの設定(ID指定).
		/// </summary>
		/// <param name="unitIdList">Unit identifier list.</param>
		/// <param name="dictUnit">Dict unit.</param>
		public void SetDest(System.Collections.Generic.List<int> unitIdList, System.Collections.Generic.Dictionary<int, UnitData> dictUnit)
		{
			CurrentHpAdd = 0;
			CurrentSkillSlotAdd = 0;
			CurrentSkillLevelUp = 0;
			if (unitIdList != null && dictUnit != null) {
				foreach (int unitId in unitIdList) {
					// IDs missing from the dictionary are skipped; an ID listed twice is added
					// twice.
					if (!dictUnit.ContainsKey(unitId)) {
						continue;
					}
					AddDestUnit(dictUnit[unitId]);
				}
			}
			ClampCurrentData();
		}

		/// <summary>
		/// 合成素材ユニットの設定.
		/// </summary>
		/// <param name="unitList">Unit list.</param>
		public void SetDest(System.Collections.Generic.List<UnitData> unitList)
		{
			CurrentHpAdd = 0;
			CurrentSkillSlotAdd = 0;
			CurrentSkillLevelUp = 0;
			if (unitList != null) {
				foreach (UnitData unit in unitList) {
					AddDestUnit(unit);
				}
			}
			ClampCurrentData();
		}

		/// <summary>
		/// 合成素材として効果があるかどうか.
		/// </summary>
		/// <returns><c>true</c> if this instance is enable dest unit the specified unit; otherwise, <c>false</c>.</returns>
		/// <param name="unit">Unit.</param>
		public bool IsEnableDestUnit(UnitData unit)
		{
			// Any remaining HP room makes the unit useful, whatever that unit itself contributes.
			if (CurrentHpAdd < LeftHpAdd) {
				return true;
			}
			if (unit.GetNormalPassiveSkillSlotNum() > 0 && CurrentSkillSlotAdd < LeftSkillSlot) {
				return true;
			}
			// A material that shares the source's item_id can raise the unique skill level.
			if (m_SrcUnit != null && m_SrcUnit.item_id == unit.item_id && CurrentSkillLevelUp < LeftUniqueSkillLevelUp) {
				return true;
			}
			return false;
		}

		private void AddDestUnit(UnitData dest)
		{
			if (dest == null) {
				return;
			}
			CurrentHpAdd += dest.hp_fusion_add;
			CurrentSkillSlotAdd += dest.GetNormalPassiveSkillSlotNum();
			// Each material with the source's item_id adds exactly one unique skill level-up.
			if (m_SrcUnit != null && m_SrcUnit.item_id == dest.item_id) {
				CurrentSkillLevelUp++;
			}
		}

		private void ClampCurrentData()
		{
			// Keeps each total at or below its limit; for example, two materials adding 100 HP
			// each against 150 room give CurrentHpAdd 150.
			if (CurrentHpAdd > LeftHpAdd) {
				CurrentHpAdd = LeftHpAdd;
			}
			if (CurrentSkillSlotAdd > LeftSkillSlot) {
				CurrentSkillSlotAdd = LeftSkillSlot;
			}
			if (CurrentSkillLevelUp > LeftUniqueSkillLevelUp) {
				CurrentSkillLevelUp = LeftUniqueSkillLevelUp;
			}
		}
	}
}
