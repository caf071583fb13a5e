/*
 * Builds an automatic team of up to six units from the units not yet in a team, then places them
 * on panels. AutoFormation clears the team, collects the candidates and records the cheapest costs
 * among distinct characters. It orders the candidates by one of four patterns, chosen by a call
 * counter, so repeated calls cycle through different line-ups. Each of the six slots takes the
 * first candidate that fits the budget left after reserving costs for the later slots.
 * PositioningUnit then shuffles members onto panels.
 */
namespace Cosmicball
{
	public class TeamAutoEditFormationCalculator
	{
		private struct RandomArrayIndex
		{
			public int idx;
			public int param;
		}

		/// <summary>
		/// Counts finished AutoFormation calls; its remainder modulo 4 picks the sort pattern, so
		/// the pattern advances by one each call.
		/// </summary>
		private int m_auto_cnt;

		/// <summary>
		/// チームの自動編成.
		/// </summary>
		/// <param name="team">対象のパーティ.</param>
		/// <param name="dictUnit">ユニットの辞書.</param>
		public void AutoFormation(TeamData team, System.Collections.Generic.Dictionary<int, UnitData> dictUnit)
		{
			if (team != null) {
				team.ReleaseAllUnit();
			}

			System.Collections.Generic.List<UnitData> members = new System.Collections.Generic.List<UnitData>();
			System.Collections.Generic.List<UnitData> unitList = GetAvailableUnitList(dictUnit);
			int[] costs = GetMinimumCost(unitList);

			// Pattern 0 puts the highest cost first and pattern 1 the highest rarity first.
			// Pattern 2 puts units at or above the per-slot average cost first, cheapest first,
			// then the rest. Pattern 3 puts the highest unit_id first.
			switch (m_auto_cnt % 4) {
				case 0:
					unitList.Sort(CompareUnitSortPatternCost);
					break;
				case 1:
					unitList.Sort(CompareUnitSortPatternRarity);
					break;
				case 2:
					unitList = SortUnitForAverageCostTeam(unitList, team);
					break;
				case 3:
					unitList.Sort(CompareUnitSortPatternNew);
					break;
			}

			// Each chosen unit's cost is subtracted, so later slots see only the budget that
			// remains; a slot with no fitting candidate stays empty.
			int realLimitCost = team.limitCost;
			for (int i = 0; i < 6; i++) {
				int cost = GetMaxCostInTeam(realLimitCost, i, costs);
				UnitData unitData = GetUnitDataUnderCost(unitList, members, cost);
				if (unitData != null) {
					members.Add(unitData);
					realLimitCost -= unitData.cost;
				}
			}

			PositioningUnit(team, members);
			team.FormatSlotOrder();
			m_auto_cnt++;
		}

		//メンバーの残りコストとスロット数から、現スロットに配置できる最大コストを算出する
		private int GetMaxCostInTeam(int leftCost, int teamIdx, int[] minArray)
		{
			// Reserves the cheapest costs for the slots after this one. With minArray
			// {2,3,4,5,6,7} and 30 left, slot 0 reserves 2+3+4+5+6=20 and may spend 10, while slot
			// 5 reserves nothing.
			int usedCost = 0;
			for (int i = 0; i < (6 - (teamIdx + 1)); i++) {
				usedCost += minArray [i];
			}
			return leftCost - usedCost;
		}

		//指定したコストに収まる最初のユニットを取得
		private UnitData GetUnitDataUnderCost(System.Collections.Generic.List<UnitData> availableList, System.Collections.Generic.List<UnitData> teamMember, int cost)
		{
			// Returns the earliest fitting unit in the list's current order, so the sort pattern
			// decides which unit wins; returns null when none fits.
			foreach (UnitData unitData in availableList) {
				if (unitData.cost > cost) {
					continue;
				}
				if (IsContainUnit(teamMember, unitData)) {
					continue;
				}
				return unitData;
			}
			return null;
		}

		private bool IsContainUnit(System.Collections.Generic.List<UnitData> list, UnitData src)
		{
			foreach (UnitData unitData in list) {
				if (unitData == src) {
					return true;
				}
				// Distinct instances of the same character count as a match, so the team never
				// holds one character twice.
				if (unitData != null && src != null && unitData.character_id == src.character_id) {
					return true;
				}
			}
			return false;
		}

		//ユーザーのユニットから、ユニットの最小AVE編成コストを獲得する
		private int[] GetMinimumCost(System.Collections.Generic.List<UnitData> availableList)
		{
			// Entries beyond the number of distinct characters stay 0, so missing slots reserve no
			// cost.
			int[] retCosts = new int[6];
			System.Collections.Generic.List<UnitData> tempUnitList = new System.Collections.Generic.List<UnitData>(availableList);
			// Sorts a copy ascending by cost, which leaves the caller's list untouched; the first
			// unit met for each character supplies that character's cheapest cost.
			tempUnitList.Sort(
				(UnitData u1, UnitData u2) => {
					return (u1.cost - u2.cost);
				}
			);
			System.Collections.Generic.List<UnitData> tempMember = new System.Collections.Generic.List<UnitData>();
			int memberCount = 0;
			for (int i = 0; i < tempUnitList.Count; i++) {
				if (IsContainUnit(tempMember, tempUnitList [i])) {
					continue;
				}
				retCosts [memberCount] = tempUnitList [i].cost;
				tempMember.Add(tempUnitList [i]);
				memberCount++;
				if (memberCount >= 6) {
					break;
				}
			}
			return retCosts;
		}

		private System.Collections.Generic.List<UnitData> SortUnitForAverageCostTeam(System.Collections.Generic.List<UnitData> availableUnitList, TeamData team)
		{
			availableUnitList.Sort (CompareUnitSortPatternCost);
			if (team == null) {
				return availableUnitList;
			}
			// Per-slot average budget; for example, a limit of 60 gives 10, and integer division
			// drops any remainder.
			int averageCost = team.limitCost / 6;
			System.Collections.Generic.List<UnitData> unitList = new System.Collections.Generic.List<UnitData> (availableUnitList.Count);
			foreach (UnitData unit in availableUnitList) {
				if (unit.cost >= averageCost) {
					unitList.Add (unit);
				}
			}
			unitList.Sort (CompareUnitSortForAverageCost);
			// Units below the average follow the others, still in the highest-cost-first order
			// from the first sort.
			foreach (UnitData unit in availableUnitList) {
				if (unit.cost < averageCost) {
					unitList.Add (unit);
				}
			}
			return unitList;
		}

		/// <summary>
		/// ユニットのポジション設定.
		/// </summary>
		/// <param name="team">Team.</param>
		/// <param name="members">Members.</param>
		private void PositioningUnit(TeamData team, System.Collections.Generic.List<UnitData> members)
		{
			// The first three entries are replaced below by three distinct random values from 1 to
			// 9; the last three stay 11, 12 and 13.
			int[] panelIdx = new int[]{ 1, 2, 3, 11, 12, 13 };
			int[] panelIdxRandom = GetRandomIntArray (9);
			for (int i = 0; i < 3; i++) {
				panelIdx [i] = panelIdxRandom [i] + 1;
			}

			// A random permutation of 0..5 maps each slot to a member; a slot whose index falls
			// past the member count is left unset.
			int[] unitIdxRandom = GetRandomIntArray (6);
			for (int i = 0; i < 6; i++) {
				int idx = unitIdxRandom [i];
				if (members.Count > idx) {
					team.SetUnit (members [idx], i, panelIdx [i]);
				}
			}
		}

		private System.Collections.Generic.List<UnitData> GetAvailableUnitList(System.Collections.Generic.Dictionary<int, UnitData> dictUnit)
		{
			System.Collections.Generic.List<UnitData> unitList = new System.Collections.Generic.List<UnitData> ();
			foreach (UnitData unit in dictUnit.Values) {
				if (unit == null) {
					continue;
				}
				// Skips units with a positive team_id, which IsTeam treats as being in a team.
				if (unit.team_id > 0) {
					continue;
				}
				unitList.Add(unit);
			}
			return unitList;
		}

		private static int CompareUnitSortPatternCost(UnitData u1, UnitData u2)
		{
			int ret = 0;
			
			ret = CompareUnitCost(u1, u2);
			if (ret != 0)
				return ret;

			ret = CompareUnitRarity(u1, u2);
			if (ret != 0)
				return ret;

			ret = CompareUnitLevel(u1, u2);
			if (ret != 0)
				return ret;

			ret = CompareUnitHpAdd(u1, u2);
			return ret;
		}

		private static int CompareUnitSortPatternRarity(UnitData u1, UnitData u2)
		{
			int ret = 0;

			ret = CompareUnitRarity(u1, u2);
			if (ret != 0)
				return ret;

			ret = CompareUnitCost(u1, u2);
			if (ret != 0)
				return ret;

			ret = CompareUnitLevel(u1, u2);
			if (ret != 0)
				return ret;

			ret = CompareUnitHpAdd(u1, u2);
			return ret;
		}

		private static int CompareUnitSortPatternNew(UnitData u1, UnitData u2)
		{
			return u2.unit_id - u1.unit_id;
		}

		private static int CompareUnitSortForAverageCost(UnitData u1, UnitData u2)
		{
			int ret = 0;
			
			ret = CompareUnitCost(u1, u2);
			// The cost result is negated, so cheaper units come first while rarity, level and HP
			// still rank highest first.
			if (ret != 0)
				return -ret;
			
			ret = CompareUnitRarity(u1, u2);
			if (ret != 0)
				return ret;
			
			ret = CompareUnitLevel(u1, u2);
			if (ret != 0)
				return ret;
			
			ret = CompareUnitHpAdd(u1, u2);
			return ret;
		}

		private static int CompareUnitRarity(UnitData u1, UnitData u2)
		{
			// These helpers subtract u1 from u2, so larger values sort first.
			return (u2.rarity - u1.rarity);
		}

		private static int CompareUnitLevel(UnitData u1, UnitData u2)
		{
			return (u2.level - u1.level);
		}

		private static int CompareUnitCost(UnitData u1, UnitData u2)
		{
			return (u2.cost - u1.cost);
		}
		
		private static int CompareUnitHpAdd(UnitData u1, UnitData u2)
		{
			return (u2.hp_fusion_add - u1.hp_fusion_add);
		}

		/// <summary>
		/// 乱数を配列に入れて返す
		/// </summary>
		/// <returns>The random int array.</returns>
		/// <param name="numberOfArray">配列の数.</param>
		private static int[] GetRandomIntArray(int numberOfArray)
		{
			// Pairs each index with a random key and sorts by that key, which gives a shuffled
			// permutation of 0 to numberOfArray-1.
			int[] ret = new int[numberOfArray];
			System.Collections.Generic.List<RandomArrayIndex> retList = new System.Collections.Generic.List<RandomArrayIndex>(numberOfArray);

			for(int i = 0; i < numberOfArray; i++){
				RandomArrayIndex rand;
				rand.idx = i;
				rand.param = UnityEngine.Random.Range(0,999999);
				retList.Add( rand );
			}
			retList.Sort(
				(RandomArrayIndex p1, RandomArrayIndex p2) => {
					return (p1.param - p2.param);
				}
			);

			for( int i = 0; i < numberOfArray; i++ ){
				ret[i] = retList[i].idx;
			}

			return ret;
		}
	}
}
