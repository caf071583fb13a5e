/*
 * Models one six-slot team. The formations and unitArray arrays are parallel and indexed by slot:
 * one holds each member's placement, the other its UnitData. Editing methods such as SetUnit and
 * SetLeader change both arrays and then run FormatSlotOrder and ResolveTeamLeader, which move a
 * formation and its unit together so each slot index stays paired. Remaining training time is
 * measured from get_time, the moment training_complete_sec was last set or Init ran. A unit_id of
 * -1 marks the helper slot, and 0 or less marks an empty one.
 */
using System;
using UnityEngine;

namespace Cosmicball
{
	[Serializable]
	public class TeamData
	{
		public class FormationData
		{
			public FormationData()
			{
			}

			/// <summary>
			/// Matches HELPER_UNIT_ID; the helper counts as occupying a slot even though its id is
			/// not positive.
			/// </summary>
			public bool isHelper
			{
				get
				{
					return unit_id == -1;
				}
			}

			public int unit_id;

			public int position_no;

			public bool is_leader;
		}

		public const int MAX_SLOT = 6;

		private const int OUTSIDE_BORDER = 10;

		public const int HELPER_UNIT_ID = -1;

		public int item_id;

		public int team_id;

		public FormationData[] formations;

		public bool locked;

		public int training_id;

		public string training_complete_date;

		public int training_complete_sec;

		public UnitData[] unitArray;

		public int limitCost;

		public int get_time;

		[NonSerialized]
		public MoneyMatchTeamInfo moneyMatchInfo;

		private string m_name;

		private int m_name_team_id;

		public TeamData()
		{
			Init();
		}

		/// <summary>
		/// Allocates the two six-entry arrays only when they are null, so existing data survives a
		/// second call. get_time is reset on every call, which restarts the CompleteTime countdown
		/// from now.
		/// </summary>
		public void Init()
		{
			if (formations == null)
			{
				formations = new FormationData[6];
				for (int i = 0; i < 6; i++)
				{
					formations[i] = new FormationData();
				}
			}
			if (unitArray == null)
			{
				unitArray = new UnitData[6];
				for (int j = 0; j < 6; j++)
				{
					unitArray[j] = null;
				}
			}
			get_time = CMNUtil.nowTime;
		}

		public int Cost
		{
			get
			{
				int num = 0;
				if (unitArray != null)
				{
					UnitData[] array = unitArray;
					foreach (UnitData unitData in array)
					{
						if (unitData != null)
						{
							num += unitData.cost;
						}
					}
				}
				return num;
			}
		}

		public int Power
		{
			get
			{
				int num = 0;
				if (unitArray != null)
				{
					UnitData[] array = unitArray;
					foreach (UnitData unitData in array)
					{
						if (unitData != null)
						{
							num += unitData.level;
						}
					}
				}
				return num;
			}
		}

		public int CompleteTime
		{
			get
			{
				// Remaining seconds equal the stored seconds minus the time elapsed since
				// get_time, clamped at 0. For example, 600 stored, get_time 1000 and now 1250 give
				// 600 - 250 = 350.
				int num = training_complete_sec - (CMNUtil.nowTime - get_time);
				return (num <= 0) ? 0 : num;
			}
			set
			{
				// Stamping get_time together with the seconds makes the countdown start at the
				// moment of assignment.
				training_complete_sec = value;
				get_time = CMNUtil.nowTime;
			}
		}

		public bool IsBlank
		{
			get
			{
				FormationData[] array = formations;
				foreach (FormationData formationData in array)
				{
					// An occupied slot is any own unit (positive id) or the helper (-1); any other
					// slot counts as blank.
					if (formationData.unit_id > 0 || formationData.isHelper)
					{
						return false;
					}
				}
				return true;
			}
		}

		public bool HasOwnUnit
		{
			get
			{
				FormationData[] array = formations;
				foreach (FormationData formationData in array)
				{
					// Unlike IsBlank, the helper does not count here; only a positive unit_id
					// does.
					if (formationData.unit_id > 0)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsBlankSlot
		{
			get
			{
				FormationData[] array = formations;
				foreach (FormationData formationData in array)
				{
					if (formationData.unit_id <= 0 && !formationData.isHelper)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsTeamA
		{
			get
			{
				return team_id == 1;
			}
		}

		public bool IsRecovery
		{
			get
			{
				bool result = false;
				UnitData[] array = unitArray;
				foreach (UnitData unitData in array)
				{
					// Any member whose ConditionLevel differs from 5 makes this true; an array of
					// only null slots gives false.
					if (unitData != null && unitData.ConditionLevel != 5)
					{
						result = true;
						break;
					}
				}
				return result;
			}
		}

		public bool IsExistsBadCondition
		{
			get
			{
				UnitData[] array = unitArray;
				foreach (UnitData unitData in array)
				{
					if (unitData != null && (unitData.ConditionLevel == 2 || unitData.ConditionLevel == 1))
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsTraining
		{
			get
			{
				return training_id > 0;
			}
		}

		public bool IsCompleted
		{
			get
			{
				// Needs an active training_id as well, so a team with no training never reports
				// completion even though its CompleteTime is 0.
				return IsTraining && CompleteTime <= 0;
			}
		}

		public string name
		{
			get
			{
				// The name is joined from a shared prefix text and a per-team text, then cached
				// until team_id changes.
				if (m_name == null || m_name_team_id != team_id)
				{
					m_name = ElveVia.TextData.GetText("Param", 301000) + ElveVia.TextData.GetText("Param", 301000 + team_id);
				}
				m_name_team_id = team_id;
				return m_name;
			}
		}

		public bool IsLocked
		{
			get
			{
				return locked;
			}
		}

		public int GetBlankSlot()
		{
			for (int i = 0; i < 6; i++)
			{
				// Returns the lowest blank index in current slot order, or -1 when all six hold a
				// unit or the helper.
				if (formations[i].unit_id <= 0 && !formations[i].isHelper)
				{
					return i;
				}
			}
			return -1;
		}

		public int GetSlot(UnitData unit)
		{
			if (unit != null)
			{
				for (int i = 0; i < 6; i++)
				{
					// Matches on formations rather than unitArray, so the result is the slot
					// recorded for that unit_id; a unit not in the team gives -1.
					if (formations[i].unit_id == unit.unit_id)
					{
						return i;
					}
				}
			}
			return -1;
		}

		public UnitData GetUnit(int slot)
		{
			if (unitArray == null || slot < 0 || slot >= unitArray.Length)
			{
				return null;
			}
			return unitArray[slot];
		}

		/// <summary>
		/// True when unit is changeUnit itself, or when another non-helper member shares unit's
		/// character_id. Members with the same character as changeUnit are skipped because
		/// changeUnit is the one being replaced. For example, if slot A holds character 5 and
		/// changeUnit is that unit, placing another character 5 unit returns false.
		/// </summary>
		public bool IsSameUnit(UnitData unit, UnitData changeUnit)
		{
			if (unit != null)
			{
				if (changeUnit != null && unit.unit_id == changeUnit.unit_id)
				{
					return true;
				}
				UnitData[] array = unitArray;
				foreach (UnitData unitData in array)
				{
					if (unitData == null || unitData.IsHelper)
					{
						continue;
					}
					if (changeUnit != null && changeUnit.character_id == unitData.character_id)
					{
						continue;
					}
					if (unit.character_id == unitData.character_id)
					{
						return true;
					}
				}
			}
			return false;
		}

		public int GetCosmicFieldEffect(int idx)
		{
			if (unitArray == null || formations == null)
			{
				return 0;
			}
			int num = 0;
			for (int i = 0; i < 6; i++)
			{
				// Slots with position_no at or above OUTSIDE_BORDER (10) contribute nothing, and
				// neither do empty slots.
				if (formations[i].position_no >= OUTSIDE_BORDER || unitArray[i] == null)
				{
					continue;
				}
				num += unitArray[i].GetCosmicFieldEffect(idx);
			}
			return num;
		}

		public void FullRecoverAllUnit()
		{
			for (int i = 0; i < 6; i++)
			{
				if (unitArray[i] != null)
				{
					unitArray[i].FullCondition();
				}
			}
		}

		/// <summary>
		/// Detaches every member by clearing its team_id and leader flag, then empties both arrays
		/// slot by slot.
		/// </summary>
		public void ReleaseAllUnit()
		{
			for (int i = 0; i < 6; i++)
			{
				if (unitArray[i] != null)
				{
					unitArray[i].team_id = 0;
					unitArray[i].is_team_leader = false;
				}
				unitArray[i] = null;
				formations[i].unit_id = 0;
				formations[i].position_no = 0;
				formations[i].is_leader = false;
			}
		}

		public void SetUnit(UnitData unit, int slot, int position)
		{
			// The previous occupant is detached before the slot is overwritten, so it no longer
			// reports this team.
			if (unitArray[slot] != null)
			{
				unitArray[slot].team_id = 0;
				unitArray[slot].is_team_leader = false;
			}
			if (unit != null)
			{
				unit.team_id = team_id;
				formations[slot].unit_id = unit.unit_id;
				formations[slot].position_no = position;
			}
			else
			{
				formations[slot].unit_id = 0;
				formations[slot].position_no = 0;
			}
			unitArray[slot] = unit;
			// Reordering can move the unit to a different index, so slot is not where it ends up;
			// use GetSlot afterwards.
			FormatSlotOrder();
		}

		/// <summary>
		/// Sums every other member's cost, adds the candidate, and compares the total with
		/// limitCost. The slot's current occupant is left out because it would be replaced. For
		/// example, costs 5 and 7 in slots 0 and 1 with limit 15: putting a cost-6 unit in slot 1
		/// gives 5 + 6 = 11, which is not over.
		/// </summary>
		public bool CheckCostOver(int slot, UnitData unit)
		{
			int num = 0;
			for (int i = 0; i < 6; i++)
			{
				if (unitArray[i] != null && i != slot)
				{
					num += unitArray[i].cost;
				}
			}
			num += ((unit != null) ? unit.cost : 0);
			return num > limitCost;
		}

		public bool IsHelperAlready()
		{
			for (int i = 0; i < 6; i++)
			{
				if (unitArray[i] != null && unitArray[i].IsHelper)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Copies the values into this instance's existing formation objects, but assigns the same
		/// UnitData and MoneyMatchTeamInfo references, so both teams share those objects. Both
		/// teams need six-entry arrays.
		/// </summary>
		public void CopyData(TeamData src)
		{
			if (src == null)
			{
				return;
			}
			item_id = src.item_id;
			team_id = src.team_id;
			locked = src.locked;
			training_id = src.training_id;
			training_complete_date = src.training_complete_date;
			training_complete_sec = src.training_complete_sec;
			limitCost = src.limitCost;
			get_time = src.get_time;
			moneyMatchInfo = src.moneyMatchInfo;
			if (src.formations != null)
			{
				for (int i = 0; i < 6; i++)
				{
					if (formations[i] != null && src.formations[i] != null)
					{
						formations[i].unit_id = src.formations[i].unit_id;
						formations[i].position_no = src.formations[i].position_no;
						formations[i].is_leader = src.formations[i].is_leader;
					}
				}
			}
			if (src.unitArray != null)
			{
				for (int j = 0; j < 6; j++)
				{
					unitArray[j] = src.unitArray[j];
				}
			}
		}

		/// <summary>
		/// Bubble sort over slots: slots with position 0 sink to the end, and the others are
		/// ordered by ascending position_no. For example, positions [0,3,1,0,0,0] become
		/// [3,0,1,...], then [3,1,0,...], and finally [1,3,0,0,0,0]. The leader is resolved first;
		/// its flags travel with the swapped entries.
		/// </summary>
		public void FormatSlotOrder()
		{
			if (formations == null)
			{
				return;
			}
			ResolveTeamLeader();
			bool flag = true;
			while (flag)
			{
				flag = false;
				for (int i = 0; i < 5; i++)
				{
					// A filled slot followed by an empty one is already in order and must not be
					// compared by value, or the 0 would be moved ahead of it.
					if (formations[i + 1].position_no == 0 && formations[i].position_no != 0)
					{
						continue;
					}
					if (formations[i].position_no == 0 && formations[i + 1].position_no != 0)
					{
						flag = true;
						SwapSlot(i, i + 1);
					}
					else if (formations[i].position_no > formations[i + 1].position_no)
					{
						flag = true;
						SwapSlot(i, i + 1);
					}
				}
			}
		}

		/// <summary>
		/// Finds the first slot whose formation is flagged as leader, or -1 when the arrays are
		/// short or nothing is flagged.
		/// </summary>
		public int GetLeaderIndex()
		{
			if (formations == null || formations.Length < 6)
			{
				return -1;
			}
			for (int i = 0; i < 6; i++)
			{
				if (formations[i] == null)
				{
					continue;
				}
				if (formations[i].is_leader)
				{
					return i;
				}
			}
			return -1;
		}

		public void SetLeader(UnitData unit)
		{
			// Both indices are read before any flag changes. If the unit is not in the team, slot
			// is -1 and ResolveTeamLeader then picks a fallback leader.
			int leaderIndex = GetLeaderIndex();
			int slot = GetSlot(unit);
			if (formations != null && 0 <= leaderIndex && leaderIndex < formations.Length && formations[leaderIndex] != null)
			{
				formations[leaderIndex].is_leader = false;
			}
			if (unitArray != null && 0 <= leaderIndex && leaderIndex < unitArray.Length && unitArray[leaderIndex] != null)
			{
				unitArray[leaderIndex].is_team_leader = false;
			}
			if (formations != null && 0 <= slot && slot < formations.Length && formations[slot] != null)
			{
				formations[slot].is_leader = true;
			}
			if (unitArray != null && 0 <= slot && slot < unitArray.Length && unitArray[slot] != null)
			{
				unitArray[slot].is_team_leader = true;
			}
			ResolveTeamLeader();
		}

		/// <summary>
		/// Keeps only the first unit flagged is_team_leader, clears the flag on later units, and
		/// mirrors the choice onto formations. When no unit is flagged, the first non-null slot
		/// becomes leader, so any team with a member ends with exactly one leader.
		/// </summary>
		private void ResolveTeamLeader()
		{
			if (formations == null || formations.Length < 6)
			{
				return;
			}
			int num = -1;
			for (int i = 0; i < 6; i++)
			{
				// Runs before the check below, so the unit that sets num is not cleared; only
				// units after it are.
				if (num >= 0 && unitArray[i] != null)
				{
					unitArray[i].is_team_leader = false;
				}
				if (unitArray[i] != null && unitArray[i].is_team_leader && num < 0)
				{
					num = i;
				}
			}
			for (int j = 0; j < 6; j++)
			{
				if (formations[j] != null)
				{
					formations[j].is_leader = j == num;
				}
			}
			if (num >= 0)
			{
				return;
			}
			for (int k = 0; k < 6; k++)
			{
				if (unitArray[k] != null && formations[k] != null)
				{
					formations[k].is_leader = true;
					unitArray[k].is_team_leader = true;
					break;
				}
			}
		}

		/// <summary>
		/// Swaps formations and units at the same indices so each placement stays with its
		/// UnitData; out-of-range indices do nothing.
		/// </summary>
		private void SwapSlot(int s1, int s2)
		{
			if (s1 < 0 || s1 >= 6 || s2 < 0 || s2 >= 6)
			{
				return;
			}
			if (formations != null)
			{
				FormationData formationData = formations[s1];
				formations[s1] = formations[s2];
				formations[s2] = formationData;
			}
			if (unitArray != null)
			{
				UnitData num = unitArray[s1];
				unitArray[s1] = unitArray[s2];
				unitArray[s2] = num;
			}
		}
	}
}
