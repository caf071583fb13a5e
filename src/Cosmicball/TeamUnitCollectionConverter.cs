/*
 * Static helpers that turn server arrays into id-keyed dictionaries and link the pieces together:
 * skills and skill params onto units, units into team slots, limit-break items into material info,
 * material info onto units, and money-match records onto teams. Most helpers create a missing
 * dictionary through their ref parameter and keep the first entry for a repeated key. After teams
 * are bound, SetTeamStatusToUnit and SetUnitTeam push each team's training, money-match and
 * membership state onto its UnitData objects, which the unit dictionary and the team slots share
 * by reference.
 */
using System.Collections.Generic;

namespace Cosmicball
{
	public class TeamUnitCollectionConverter
	{
		public TeamUnitCollectionConverter()
		{
		}

		public static void ConvertSkillData(ref Dictionary<SkillDataKey, SkillData> dictSkill, SkillData[] skillArray)
		{
			if (skillArray == null)
			{
				return;
			}
			if (dictSkill == null)
			{
				dictSkill = new Dictionary<SkillDataKey, SkillData>();
			}
			// One key value is reused for the lookups. SkillDataKey is a struct, so each added entry
			// stores its own copy of the key, which later SetData calls leave as it is.
			SkillDataKey skillDataKey = new SkillDataKey();
			SkillData[] array = skillArray;
			foreach (SkillData skillData in array)
			{
				skillDataKey.SetData(skillData);
				if (skillData != null && !dictSkill.ContainsKey(skillDataKey))
				{
					dictSkill.Add(skillDataKey, skillData);
				}
			}
		}

		public static void ConvertSkillParamData(ref Dictionary<int, SkillParamData> dictSkillParam, SkillParamData[] skillParamArray)
		{
			if (skillParamArray == null)
			{
				return;
			}
			if (dictSkillParam == null)
			{
				dictSkillParam = new Dictionary<int, SkillParamData>();
			}
			foreach (SkillParamData skillParamData in skillParamArray)
			{
				// The first entry for a param_id wins; later duplicates and null entries are
				// ignored.
				if (skillParamData != null && !dictSkillParam.ContainsKey(skillParamData.param_id))
				{
					dictSkillParam.Add(skillParamData.param_id, skillParamData);
				}
			}
		}

		/// <summary>
		/// Adds units not yet in dictUnit, with skills attached, until the limit is reached. With
		/// unitLimit set, capacity is unitLimit minus the current count: a limit of 100 with 98
		/// stored admits 2 more. Units past capacity still get skills linked but are not stored,
		/// and the method then returns true.
		/// </summary>
		public static bool ConvertUnitDictionary(ref Dictionary<int, UnitData> dictUnit, UnitData[] unitArray, Dictionary<SkillDataKey, SkillData> dictSkill = null, Dictionary<int, SkillParamData> dictSkillParam = null, int unitLimit = -1)
		{
			bool result = false;
			if (unitArray == null)
			{
				return false;
			}
			if (dictUnit == null)
			{
				dictUnit = new Dictionary<int, UnitData>();
			}
			int num = unitArray.Length;
			if (unitLimit >= 0)
			{
				num = unitLimit - dictUnit.Count;
			}
			int nowTime = CMNUtil.nowTime;
			foreach (UnitData unitData in unitArray)
			{
				// Units already in the dictionary are skipped without using up capacity.
				if (unitData == null || dictUnit.ContainsKey(unitData.unit_id))
				{
					continue;
				}
				if (num <= 0)
				{
					SetSkillToUnit(unitData, dictSkill);
					SetSkillParamToUnit(unitData, dictSkillParam);
					result = true;
					continue;
				}
				num--;
				// Newly stored units start with no team and a condition timestamp of now; team
				// membership is assigned later by ConvertTeamDictionary.
				unitData.condtion_update_time = nowTime;
				unitData.team_id = 0;
				SetSkillToUnit(unitData, dictSkill);
				SetSkillParamToUnit(unitData, dictSkillParam);
				dictUnit.Add(unitData.unit_id, unitData);
			}
			return result;
		}

		public static void SetSkillToUnit(UnitData unit, Dictionary<SkillDataKey, SkillData> dictSkill)
		{
			if (unit == null || dictSkill == null || unit.slotArray == null)
			{
				return;
			}
			SkillDataKey skillDataKey = new SkillDataKey();
			SkillSlotData[] array = unit.slotArray;
			foreach (SkillSlotData skillSlotData in array)
			{
				if (skillSlotData != null)
				{
					// Skills are looked up by the pair of id and level; a slot with no match keeps
					// whatever skill it had.
					skillDataKey.SetData(skillSlotData.skill_id, skillSlotData.skill_level);
					if (dictSkill.ContainsKey(skillDataKey))
					{
						skillSlotData.skill = dictSkill[skillDataKey];
					}
				}
			}
		}

		public static void SetSkillParamToUnit(UnitData unit, Dictionary<int, SkillParamData> dictSkillParam)
		{
			if (unit == null || dictSkillParam == null)
			{
				return;
			}
			// Nine panel entries are filled by position from panel_param_ids; an id with no match
			// leaves that entry unchanged.
			if (unit.panelArray == null)
			{
				unit.panelArray = new SkillParamData[9];
			}
			for (int i = 0; i < 9; i++)
			{
				int num = unit.panel_param_ids[i];
				if (dictSkillParam.ContainsKey(num))
				{
					unit.panelArray[i] = dictSkillParam[num];
				}
			}
		}

		/// <summary>
		/// Binds each team's formation ids to shared units from dictUnit, or to a fresh helper for
		/// -1, then sets unit statuses, stores the team and sorts its slots. A repeated team_id
		/// makes Dictionary.Add throw. The target dictionary is created even when the inputs are
		/// null.
		/// </summary>
		public static void ConvertTeamDictionary(ref Dictionary<int, TeamData> dictTeam, TeamData[] teamArray, Dictionary<int, UnitData> dictUnit, int teamLimitCost = 0)
		{
			if (dictTeam == null)
			{
				dictTeam = new Dictionary<int, TeamData>();
			}
			if (teamArray == null || dictUnit == null)
			{
				return;
			}
			foreach (TeamData teamData in teamArray)
			{
				// Init resets get_time to now, so the loaded training countdown starts at
				// conversion time.
				teamData.Init();
				for (int j = 0; j < 6; j++)
				{
					int unit_id = teamData.formations[j].unit_id;
					if (dictUnit.ContainsKey(unit_id))
					{
						teamData.unitArray[j] = dictUnit[unit_id];
						teamData.unitArray[j].team_id = teamData.team_id;
						// Slot 0 is marked leader before sorting; FormatSlotOrder then keeps the
						// first flagged unit in the new order and clears the rest.
						teamData.unitArray[j].is_team_leader = j == 0;
					}
					else if (unit_id == -1)
					{
						teamData.unitArray[j] = UnitData.CreateHelperData();
					}
					teamData.limitCost = teamLimitCost;
				}
				SetTeamStatusToUnit(teamData);
				dictTeam.Add(teamData.team_id, teamData);
				teamData.FormatSlotOrder();
			}
		}

		/// <summary>
		/// Rebinds every team slot, not only helper slots: known ids get the dictionary unit, and
		/// -1 gets the given helper. The helper is forced to id -1 and stored in
		/// RuntimeData.HelperUnit.
		/// </summary>
		public static void ReplaceHelperUnit(Dictionary<int, TeamData> dictTeam, Dictionary<int, UnitData> dictUnit, UnitData helper)
		{
			if (dictTeam == null)
			{
				return;
			}
			if (helper == null)
			{
				helper = UnitData.CreateHelperData();
			}
			helper.unit_id = -1;
			foreach (TeamData value in dictTeam.Values)
			{
				for (int i = 0; i < 6; i++)
				{
					int unit_id = value.formations[i].unit_id;
					if (dictUnit.ContainsKey(unit_id))
					{
						value.unitArray[i] = dictUnit[unit_id];
					}
					else if (unit_id == -1)
					{
						value.unitArray[i] = helper;
					}
				}
			}
			RuntimeData.HelperUnit = helper;
		}

		public static void SetAllTeamStatusToUnit(Dictionary<int, TeamData> dictTeam)
		{
			if (dictTeam == null)
			{
				return;
			}
			foreach (TeamData value in dictTeam.Values)
			{
				if (value != null)
				{
					SetTeamStatusToUnit(value);
				}
			}
		}

		public static void SetUnlockTeamNumber(Dictionary<int, TeamData> dictTeam, int num)
		{
			if (dictTeam == null)
			{
				return;
			}
			// Unlocks teams with ids 1 through num; teams above num keep their current lock state
			// and are not relocked.
			for (int i = 1; i <= num; i++)
			{
				if (!dictTeam.ContainsKey(i))
				{
					continue;
				}
				TeamData teamData = dictTeam[i];
				if (teamData != null)
				{
					teamData.locked = false;
				}
			}
		}

		public static int GetUnlockTeamNumber(Dictionary<int, TeamData> dictTeam)
		{
			if (dictTeam == null)
			{
				return 0;
			}
			int num = 0;
			foreach (TeamData value in dictTeam.Values)
			{
				if (value != null && !value.locked)
				{
					num++;
				}
			}
			return num;
		}

		public static void SetTeamStatusToUnit(TeamData team)
		{
			if (team == null)
			{
				return;
			}
			for (int i = 0; i < 6; i++)
			{
				if (team.unitArray[i] == null)
				{
					continue;
				}
				// Training takes priority over a money match, and a team with neither marks its
				// units Normal.
				if (team.IsTraining)
				{
					if (team.IsCompleted)
					{
						team.unitArray[i].team_status = UnitData.EUnitTeamStatus.TrainingEnd;
					}
					else
					{
						team.unitArray[i].team_status = UnitData.EUnitTeamStatus.TrainingNow;
					}
				}
				else if (team.moneyMatchInfo != null)
				{
					if (team.moneyMatchInfo.isComplete)
					{
						team.unitArray[i].team_status = UnitData.EUnitTeamStatus.MoenyMatchEnd;
					}
					else
					{
						team.unitArray[i].team_status = UnitData.EUnitTeamStatus.MoenyMatchNow;
					}
				}
				else
				{
					team.unitArray[i].team_status = UnitData.EUnitTeamStatus.Normal;
				}
			}
		}

		/// <summary>
		/// Returns the distinct material ids in no particular order, or null when there are no
		/// units.
		/// </summary>
		public static int[] CollectUserLimitBreakMaterialIds(Dictionary<int, UnitData> dictUnit)
		{
			if (dictUnit == null)
			{
				return null;
			}
			HashSet<int> hashSet = new HashSet<int>();
			foreach (UnitData value in dictUnit.Values)
			{
				int limitbreak_material_id = value.limitbreak_material_id;
				if (!hashSet.Contains(limitbreak_material_id))
				{
					hashSet.Add(limitbreak_material_id);
				}
			}
			if (hashSet.Count <= 0)
			{
				return null;
			}
			int[] array = new int[hashSet.Count];
			hashSet.CopyTo(array);
			return array;
		}

		public static bool IsExistsTrainingTeam(Dictionary<int, TeamData> dictTeam)
		{
			if (dictTeam == null)
			{
				return false;
			}
			foreach (TeamData value in dictTeam.Values)
			{
				if (value != null && !value.locked && value.IsTraining)
				{
					return true;
				}
			}
			return false;
		}

		public static int[] CollectNewConditionRequireIds(Dictionary<int, UnitData> dictUnit)
		{
			if (dictUnit == null)
			{
				return null;
			}
			int nowTime = CMNUtil.nowTime;
			List<int> list = new List<int>();
			foreach (UnitData value in dictUnit.Values)
			{
				// Unlike the material id collector, this returns an empty array rather than null
				// when no unit matches.
				if (value != null && value.ShouldRequireNewCondition(nowTime))
				{
					list.Add(value.unit_id);
				}
			}
			int[] array = new int[list.Count];
			list.CopyTo(array);
			return array;
		}

		public static void ConvertLimitBreakItemInfoDictionary(ref Dictionary<int, LimitBreakItem> dictLimitBreakItem, LimitBreakItem[] limitBreakItemArray)
		{
			if (limitBreakItemArray == null)
			{
				return;
			}
			if (dictLimitBreakItem == null)
			{
				dictLimitBreakItem = new Dictionary<int, LimitBreakItem>();
			}
			foreach (LimitBreakItem limitBreakItem in limitBreakItemArray)
			{
				if (limitBreakItem != null)
				{
					if (!dictLimitBreakItem.ContainsKey(limitBreakItem.item_id))
					{
						dictLimitBreakItem.Add(limitBreakItem.item_id, limitBreakItem);
					}
					else
					{
						// A repeated item_id updates only the count on the stored object, so
						// references already linked elsewhere see the new num.
						dictLimitBreakItem[limitBreakItem.item_id].num = limitBreakItem.num;
					}
				}
			}
		}

		public static void ConvertLimitBreakMaterialInfoDictionary(ref Dictionary<int, UnitLimitBreakMaterialInfo> dictLimitBreakInfo, UnitLimitBreakMaterialInfo[] limitBreakInfoArray, Dictionary<int, LimitBreakItem> dictLimitBreakItem)
		{
			if (dictLimitBreakInfo == null)
			{
				dictLimitBreakInfo = new Dictionary<int, UnitLimitBreakMaterialInfo>();
			}
			if (limitBreakInfoArray == null || dictLimitBreakItem == null)
			{
				return;
			}
			foreach (UnitLimitBreakMaterialInfo unitLimitBreakMaterialInfo in limitBreakInfoArray)
			{
				if (unitLimitBreakMaterialInfo != null && !dictLimitBreakInfo.ContainsKey(unitLimitBreakMaterialInfo.limitbreak_material_id))
				{
					// Item references are linked before the info is stored; an info whose id is
					// already present is skipped entirely.
					SetLimitBreakMaterialItem(unitLimitBreakMaterialInfo, dictLimitBreakItem);
					dictLimitBreakInfo.Add(unitLimitBreakMaterialInfo.limitbreak_material_id, unitLimitBreakMaterialInfo);
				}
			}
		}

		private static void SetLimitBreakMaterialItem(UnitLimitBreakMaterialInfo info, Dictionary<int, LimitBreakItem> dictLimitBreakItem)
		{
			if (info == null || dictLimitBreakItem == null)
			{
				return;
			}
			if (info.items == null)
			{
				return;
			}
			UnitLimitBreakMaterialInfo.ItemCost[] items = info.items;
			foreach (UnitLimitBreakMaterialInfo.ItemCost itemCost in items)
			{
				if (dictLimitBreakItem.ContainsKey(itemCost.item_id))
				{
					itemCost.itemData = dictLimitBreakItem[itemCost.item_id];
				}
			}
		}

		public static void AttachMaterialInfoToUnit(Dictionary<int, UnitData> dictUnit, Dictionary<int, UnitLimitBreakMaterialInfo> dictLimitBreakInfo)
		{
			if (dictUnit == null || dictLimitBreakInfo == null)
			{
				return;
			}
			foreach (UnitData value in dictUnit.Values)
			{
				if (value != null && dictLimitBreakInfo.ContainsKey(value.limitbreak_material_id))
				{
					value.limit_break_info = dictLimitBreakInfo[value.limitbreak_material_id];
				}
			}
		}

		/// <summary>
		/// Clears money-match info from every team, then attaches matchInfo to its team only when
		/// stage_id is positive and the team exists. Unit statuses are refreshed only for that
		/// team, so units of teams that lost their info keep their earlier status until
		/// SetAllTeamStatusToUnit runs.
		/// </summary>
		public static void AttachMoneyMatchInfoToTeam(Dictionary<int, TeamData> dictTeam, MoneyMatchTeamInfo matchInfo)
		{
			if (dictTeam == null)
			{
				return;
			}
			foreach (TeamData value in dictTeam.Values)
			{
				if (value != null)
				{
					value.moneyMatchInfo = null;
				}
			}
			if (matchInfo == null || matchInfo.stage_id <= 0 || !dictTeam.ContainsKey(matchInfo.team_id))
			{
				return;
			}
			TeamData teamData = dictTeam[matchInfo.team_id];
			if (teamData != null)
			{
				teamData.moneyMatchInfo = matchInfo;
				SetTeamStatusToUnit(teamData);
			}
		}

		/// <summary>
		/// A null array returns before anything is cleared. Otherwise each valid record is wrapped
		/// in a new MoneyMatchTeamInfo, a later record for the same team replaces an earlier one,
		/// and all teams' unit statuses are refreshed at the end.
		/// </summary>
		public static void AttacheMoneyMatchArrayToTeam(Dictionary<int, TeamData> dictTeam, MoneyMatchData[] moneyMatchArray)
		{
			if (dictTeam == null || moneyMatchArray == null)
			{
				return;
			}
			foreach (TeamData value in dictTeam.Values)
			{
				if (value != null)
				{
					value.moneyMatchInfo = null;
				}
			}
			foreach (MoneyMatchData moneyMatchData in moneyMatchArray)
			{
				if (moneyMatchData == null || moneyMatchData.stage_id <= 0 || !dictTeam.ContainsKey(moneyMatchData.team_id))
				{
					continue;
				}
				TeamData teamData = dictTeam[moneyMatchData.team_id];
				if (teamData != null)
				{
					teamData.moneyMatchInfo = new MoneyMatchTeamInfo(moneyMatchData);
				}
			}
			SetAllTeamStatusToUnit(dictTeam);
		}

		public static void UpdateTrainingAfterUnitArray(ResultAfterUnitData[] afterArray, Dictionary<SkillDataKey, SkillData> dictSkill)
		{
			if (afterArray == null)
			{
				return;
			}
			int nowTime = CMNUtil.nowTime;
			foreach (ResultAfterUnitData resultAfterUnitData in afterArray)
			{
				if (resultAfterUnitData != null)
				{
					resultAfterUnitData.condtion_update_time = nowTime;
					// ResultAfterUnitData is passed as a UnitData here, so only its skill slots
					// are relinked and its condition time is restamped.
					SetSkillToUnit(resultAfterUnitData, dictSkill);
				}
			}
		}

		public static void UpdateTeamTrainingData(Dictionary<int, TeamData> dictTeam, TeamTrainingUpdateData[] updateArray)
		{
			if (dictTeam == null || updateArray == null)
			{
				return;
			}
			int nowTime = CMNUtil.nowTime;
			foreach (TeamTrainingUpdateData teamTrainingUpdateData in updateArray)
			{
				if (teamTrainingUpdateData != null && dictTeam.ContainsKey(teamTrainingUpdateData.team_id))
				{
					TeamData teamData = dictTeam[teamTrainingUpdateData.team_id];
					// An update for a different training_id than the team's current one is
					// ignored. A match restarts the countdown from now.
					if (teamData != null && teamData.training_id == teamTrainingUpdateData.training_id)
					{
						teamData.get_time = nowTime;
						teamData.training_complete_sec = teamTrainingUpdateData.training_complete_sec;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds team membership in three passes: every unit is reset to no team, then units of
		/// unlocked teams other than editTeam get their team id and leader flag, and finally
		/// editTeam's units get its id. editTeam goes last so its membership wins for a unit held
		/// by two teams; its leader flags are left untouched.
		/// </summary>
		public static void SetUnitTeam(Dictionary<int, UnitData> dictUnit, Dictionary<int, TeamData> dictTeam, TeamData editTeam = null)
		{
			foreach (UnitData value in dictUnit.Values)
			{
				if (value != null)
				{
					value.team_id = 0;
				}
			}
			foreach (TeamData value2 in dictTeam.Values)
			{
				if (value2 == null || value2.locked || (editTeam != null && value2.team_id == editTeam.team_id) || value2.unitArray == null)
				{
					continue;
				}
				for (int i = 0; i < value2.unitArray.Length; i++)
				{
					if (value2.unitArray[i] != null)
					{
						value2.unitArray[i].team_id = value2.team_id;
						value2.unitArray[i].is_team_leader = value2.formations[i].is_leader;
					}
				}
			}
			if (editTeam == null)
			{
				return;
			}
			for (int j = 0; j < editTeam.unitArray.Length; j++)
			{
				if (editTeam.unitArray[j] != null)
				{
					editTeam.unitArray[j].team_id = editTeam.team_id;
				}
			}
		}

		public static void UpdateUnitConditionData(Dictionary<int, UnitData> dictUnit, UnitConditionUpdateData[] updateArray)
		{
			if (dictUnit == null || updateArray == null)
			{
				return;
			}
			int nowTime = CMNUtil.nowTime;
			foreach (UnitConditionUpdateData unitConditionUpdateData in updateArray)
			{
				if (unitConditionUpdateData != null && dictUnit.ContainsKey(unitConditionUpdateData.unit_id))
				{
					UnitData unitData = dictUnit[unitConditionUpdateData.unit_id];
					if (unitData != null && unitData.unit_id == unitConditionUpdateData.unit_id)
					{
						// The condition timestamp is set to now so later checks measure
						// condition_next_sec from this update.
						unitData.condition = unitConditionUpdateData.condition;
						unitData.condition_next_sec = unitConditionUpdateData.condition_next_sec;
						unitData.condtion_update_time = nowTime;
					}
				}
			}
		}

		/// <summary>
		/// Clears the avatar flag on every unit and sets it on avatarUnitId's unit if present, so
		/// at most one unit carries it. Returns that unit, or null when the id is absent.
		/// </summary>
		public static UnitData SetClubAvatarFlag(Dictionary<int, UnitData> dictUnit, int avatarUnitId)
		{
			if (dictUnit == null)
			{
				return null;
			}
			foreach (UnitData value in dictUnit.Values)
			{
				if (value != null)
				{
					value.is_club_avatar = false;
				}
			}
			if (dictUnit.ContainsKey(avatarUnitId))
			{
				UnitData unitData = dictUnit[avatarUnitId];
				if (unitData != null)
				{
					unitData.is_club_avatar = true;
				}
				return unitData;
			}
			return null;
		}

		public static UnitData GetClubAvatar(Dictionary<int, UnitData> dictUnit)
		{
			if (dictUnit == null)
			{
				return null;
			}
			foreach (UnitData value in dictUnit.Values)
			{
				if (value != null && value.is_club_avatar)
				{
					return value;
				}
			}
			return null;
		}

		public static bool IsNonTeamUnitExists(Dictionary<int, UnitData> dictUnit)
		{
			if (dictUnit == null)
			{
				return false;
			}
			foreach (UnitData value in dictUnit.Values)
			{
				// A team_id of 0 or less means the unit belongs to no team, which is how
				// SetUnitTeam and the conversion mark free units.
				if (value != null && value.team_id <= 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
