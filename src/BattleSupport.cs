/*
 * Keeps a list of units that want support from a teammate and checks it every frame while it is
 * non-empty. EntrySupport and DeleteEntryedUnit add and remove units by team key and unit number,
 * and each change calls CheckSupportPossibility so the flag that gates Update matches the list.
 * Update expects all entries to belong to one team and to carry one of two force-move types, and
 * it walks that team's other units that are on the field.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElveVia;
using Battle;

public class BattleSupport : CMNBehaviour<BattleSupport>
{
	private List<BattleUnit> m_LikelyToSupportedUnitList;
	private bool m_PossibilityIsNonZero;
	private BattleUnit tmpUnit = null;
	private int tmpTeamKey = -1;

	private void Start()
	{
		// The list is created here, so registrations are only possible after Start has run.
		m_LikelyToSupportedUnitList = new List<BattleUnit>();
	}

	private void Update()
	{
		// This flag is true only while the list has entries, which keeps the [0] access below in
		// range.
		if(m_PossibilityIsNonZero == false){
			return;
		}

		int i_max = m_LikelyToSupportedUnitList.Count;

		// The first entry's team is the reference, and any later entry from another team is
		// logged.
		tmpTeamKey = m_LikelyToSupportedUnitList[0].M_TeamKey;

		for(int i=0; i<i_max; i++){
			if(tmpTeamKey != m_LikelyToSupportedUnitList[i].M_TeamKey){
				BattleDebug.LogError("異なるチームに属するユニットが同時にサポートされたいようです.");
			}

			if(m_LikelyToSupportedUnitList[i].forceMoveType!=ForceMoveType.HIT_AERIAL_TORNADO_OFF && m_LikelyToSupportedUnitList[i].forceMoveType!=ForceMoveType.CATCH_BACK){
				BattleDebug.LogError("サポートして欲しいユニットのforceMoveTypeが不適切です : "+m_LikelyToSupportedUnitList[i].forceMoveType);
				continue;
			}

			for(int j=0; j<BattleConst.UNIT_NUM_IN_TEAM; j++){
				// Skips the unit that asked for support, then skips teammates not on the field.
				if(m_LikelyToSupportedUnitList[i].M_UnitNo == j)continue;
				tmpUnit = BattleManager.GetUnit(tmpTeamKey, j);
				if(tmpUnit.infield == false)continue;

			}
		}
	}

	public bool EntrySupport(int _teamKey, int _unitNo, Battle.SupportedType _type)
	{
		BattleUnit targetUnit = BattleManager.GetUnit(_teamKey, _unitNo);

		if(targetUnit == null){
			BattleDebug.LogError("ユニット情報が取れませんでした. Team: "+_teamKey+"  UnitNo: "+_unitNo);
			return false;
		}

		// Registering the same unit twice is refused with false, so each unit appears in the list
		// at most once.
		if(m_LikelyToSupportedUnitList.Contains(targetUnit)){
			BattleDebug.LogError("このユニットは既に登録されていました. Team: "+_teamKey+"  UnitNo: "+_unitNo);
			return false;
		}

		m_LikelyToSupportedUnitList.Add(targetUnit);

		CheckSupportPossibility();

		return true;
	}

	public bool DeleteEntryedUnit(int _teamKey, int _unitNo, bool _outputError)
	{
		int i_max = m_LikelyToSupportedUnitList.Count;

		for(int i=0; i< i_max; i++){
			if(
				m_LikelyToSupportedUnitList[i].M_TeamKey == _teamKey
				&& m_LikelyToSupportedUnitList[i].M_UnitNo == _unitNo
			){
				// Returning right after RemoveAt keeps the loop from reading shifted indices, and
				// only the first match is removed.
				m_LikelyToSupportedUnitList.RemoveAt(i);
				CheckSupportPossibility();
				return true;
			}
		}
		if(_outputError){
			BattleDebug.LogError("削除しようとしたユニットが登録されていませんでした. Team: "+_teamKey+"  UnitNo: "+_unitNo);
		}
		return false;
	}



	// サポートして欲しいユニットが 1体でもいれば、サポートの可能性はあると判定する
	private void CheckSupportPossibility()
	{
		if(m_LikelyToSupportedUnitList.Count == 0){
			m_PossibilityIsNonZero = false;
		}
		else {
			m_PossibilityIsNonZero = true;
		}
	}


}
