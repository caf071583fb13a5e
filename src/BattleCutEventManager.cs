/*
 * Gathers each battle unit's property skills whose timing and data-driven condition hold at a
 * given activation timing, applies their effects to HP, statuses, panels and fighting spirit, and
 * drives the special-skill cut-in and cut-scene presentation. CreatePropertyList rebuilds or
 * extends two per-team lists of PropertyData, filtering through CheckCondition, then
 * RunPropertyList asks GetPropertyParam for each unit and effect type; that sums the parameters of
 * entries whose CheckTarget result reaches the unit. Multi-turn debuffs live in separate per-team
 * continue lists that TurnChangePropertyList ages. CutInStart sets up and counts cut-in
 * controllers, each finished cut-in calls EndCutIn, and when all have ended either a cut scene is
 * built, whose callback EndCutScene restores the units, or SetAction resumes play.
 */
using UnityEngine;
using System.Collections.Generic;
using ElveVia;

public class BattleCutEventManager : CMNBehaviour
{
	//===============================================================================================
	// 定数
	//===============================================================================================
	private const string POS_ROOT_NAME  = "root_";
	/// <summary>
	/// Name prefixes of placement nodes in the cut-scene position prefab; CreateCutScene looks up
	/// root_NN by unit count and chara_NN_MM per slot, so three units give root_03 with children
	/// chara_03_01 to chara_03_03.
	/// </summary>
	private const string POS_CHARA_NAME = "chara_";
	/// <summary>
	/// Name given to the background camera object that CreateCutScene creates as a child of the
	/// cut-scene camera.
	/// </summary>
	private const string CAMERA_BG_NAME	= "CutSceneBGCamera";
	/// <summary>
	/// Depth of the cut-scene camera; the background camera gets one less (99), so it renders first
	/// and the unit camera draws on top of it.
	/// </summary>
	private const int CAMERA_DEPTH      = 100;
	/// <summary>
	/// Child looked up under each cut-scene unit in Update so that unit's shadow can be placed
	/// under it every frame.
	/// </summary>
	private const string FOOT_BONE_NAME	= "Biped";

	//===============================================================================================
	// クラス定義
	//===============================================================================================
	//--------------------------------------------------
	public class PropertyData
	{
		/// <summary>
		/// Unit owning the skill. index is the property skill slot: 0 is the special skill and slot
		/// i+1 is entry i of propertySkillIds; -1 marks a continue entry whose skill data must be
		/// read through its parent.
		/// </summary>
		public BattleUnit unit;
		public int index;
		/// <summary>
		/// Set for slot 0 entries; GetPropertyParam then blocks the entry on SEAL instead of
		/// TENSION, and ClearPropertySkillEnable can be limited to these entries.
		/// </summary>
		public bool special;

		/// <summary>
		/// Debuff entries skip the TENSION, SEAL and UNUSABLE_SKILL checks in GetPropertyParam, so
		/// a status on the entry's unit does not stop the effect.
		/// </summary>
		public bool debuf;

		/// <summary>
		/// Leaves every field at its default; ContinuePropertyData's parameterless constructor
		/// builds on it when AddContinuePropertyData restores an entry field by field.
		/// </summary>
		public	PropertyData()
		{

		}

		/// <summary>
		/// Regular entries start with debuf false; ContinuePropertyData switches it on.
		/// </summary>
		public	PropertyData(BattleUnit _u, int _i, bool _s)
		{
			unit = _u;
			index = _i;
			special = _s;
		
			debuf = false;
		}
	}

	/// <summary>
	/// Entry for an effect that stays on a unit across turns: unit is the unit it applies to, and
	/// parentUnit with parentIndex identify the skill that caused it, whose param and target rows
	/// are read through them because index is -1.
	/// </summary>
	public	class ContinuePropertyData : PropertyData
	{
		public	BattleUnit parentUnit;
		public	int parentIndex;
		/// <summary>
		/// Turn changes of the entry's side since it was added; TurnChangePropertyList removes the
		/// entry once count exceeds the parent skill's turn_num, so turn_num 2 survives two changes
		/// and is dropped on the third.
		/// </summary>
		public	int count;

		public	ContinuePropertyData()
		{

		}

		/// <summary>
		/// AddContinuePropertyDataList passes -1 as index; count starts at zero and debuf is set so
		/// status checks do not block the effect.
		/// </summary>
		public	ContinuePropertyData(BattleUnit _u, int _i, bool _s, BattleUnit _pu, int _pi) : base(_u, _i, _s)
		{
			parentUnit = _pu;
			parentIndex = _pi;
			count = 0;
		
			debuf = true;
		}
	}

	//--------------------------------------------------
	public class StatusAfterData
	{ 
		/// <summary>
		/// A status change held back: when effects fire at PRE_SHOT, RunPropertyList stores one of
		/// these instead of calling SetStatus, and RunPropertyList_After replays it at PRE_CATCH or
		/// PRE_HIT with the same three arguments.
		/// </summary>
		public	BattleUnit		unit;
		public	Battle.Status.Type		type;
		public	bool			active;
		/// <summary>
		/// Passed as the third SetStatus argument; RunPropertyList sets it only when neither the
		/// specific AT type nor ST_ERR_AT comes from a property skill of the unit's own team, and
		/// clears always pass false.
		/// </summary>
		public	bool			highScoreCountEnable;

		public	StatusAfterData(BattleUnit _u, Battle.Status.Type _t, bool _a, bool _hsce)
		{
			unit = _u;
			type = _t;
			active = _a;
			highScoreCountEnable = _hsce;
		}
	}


    //--------------------------------------------------
	private	class PreservePanelStatus
	{
		/// <summary>
		/// A panel status change recorded during PRE_SHOT by SetPreservePanelStatus and later
		/// replayed through BattleStageManager.SetStatus by PlayPreservedPanelStatus.
		/// </summary>
		public	int	m_TeamKey; // チームキー
		public	int	m_PanelNo; // パネル番号
		public	int	m_PanelSt; // パネルステータス
		public	int	m_TurnNumPanel; // パネル状態の残りターン数
		/// <summary>
		/// Remaining turns for the unit side of the status, passed as the fifth SetStatus argument
		/// on replay.
		/// </summary>
		public	int	m_TurnNumUnit;
  
		//--------------------------------------------------
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="_teamKey">Team key.</param>
		/// <param name="_panelNo">Panel no.</param>
		/// <param name="_panelSt">Panel st.</param>
		/// <param name="_turnNumPanel">Turn number of the panel.</param>
		/// <param name="_turnNumUnit">Turn number of the unit.</param>
		//--------------------------------------------------
		public	PreservePanelStatus( int _teamKey, int _panelNo, int _panelSt, int _turnNumPanel, int _turnNumUnit )
		{
			// Copies all five values as given; nothing is validated or clamped here.
			this.m_TeamKey = _teamKey;
			this.m_PanelNo = _panelNo;
			this.m_PanelSt = _panelSt;
			this.m_TurnNumPanel = _turnNumPanel;
			this.m_TurnNumUnit = _turnNumUnit;

			return;
		}
	}
    //===============================================================================================

	private	Battle.CutInType		m_Type				= Battle.CutInType.NONE;
	/// <summary>
	/// True from CutInStart until SetAction; CutInStart refuses a new cut-in while it is set, and
	/// isPlaying exposes it.
	/// </summary>
	private	bool					m_Playing			= false;

	/// <summary>
	/// Cut-ins started by CutInStart; EndCutIn raises m_CutInEndCount on each finished one and runs
	/// the follow-up once the end count reaches this number.
	/// </summary>
	private	int						m_CutInCount		= 0;
	private	int						m_CutInEndCount		= 0;
	/// <summary>
	/// Cut-in controllers indexed by team key and by unit-list length minus one, so a single-unit
	/// cut-in for team 1 uses [1,0]; SetCutInController fills the slots.
	/// </summary>
	private	BattleCutInController[,] m_BattleCutIns		= new BattleCutInController[2,6];
	/// <summary>
	/// Animation on the current cut-scene camera; Update only works while it exists and is active
	/// in the hierarchy.
	/// </summary>
	private	DWAnimation				m_CutSceneAnimCtrl  = null;
	private	Camera					m_CutSceneCamera	= null;
	private	Camera					m_CutSceneCameraBG	= null;

	/// <summary>
	/// For each side of the current cut-in (first and second unit list), the special skill data of
	/// each unit; stays null for a side given no units, and EndCutIn and SetAction skip such sides.
	/// </summary>
	private	BattleSpecialSkillData[][]			m_SkillDatas		= new BattleSpecialSkillData[2][];
	/// <summary>
	/// The unit arrays passed to CutInStart, kept so SetAction can act on them and EndCutIn can
	/// pick cut-scene members around the first unit.
	/// </summary>
	private	BattleUnit[][]			m_UnitList			= new BattleUnit[2][];
	private	BattleUnit				m_TargetUnit		= null;
	/// <summary>
	/// Units moved into the cut scene, in the order CreateCutScene placed them; EndCutScene walks
	/// this list with a counter to read the saved parent, position, direction and controller.
	/// </summary>
	private	List<UnitBase>			m_CutSceneUnitList	= new List<UnitBase>();
	/// <summary>
	/// Per-slot state saved by CreateCutScene before a unit is moved into the cut scene, six slots,
	/// read back by EndCutScene.
	/// </summary>
	private	Vector3[]				m_OldUnitPos		= new Vector3[6];
	private	RuntimeAnimatorController[] m_OldUnitMotCtrl = new RuntimeAnimatorController[6];
	private	float[]					m_OldUnitRot		= new float[6];
	private	Transform[]				m_OldParent			= new Transform[6];

	/// <summary>
	/// Active property entries per team key, 0 and 1, built by CreatePropertyList and read by every
	/// GetPropertyParam call.
	/// </summary>
	private	List<PropertyData>[]	m_propertyLists		= { new List<PropertyData>(), new List<PropertyData>() };
	/// <summary>
	/// Persisting debuff entries per team key; ClearPropertyList does not touch them, and they only
	/// leave when TurnChangePropertyList ages them out.
	/// </summary>
	private	List<ContinuePropertyData>[]	m_continuePropertyLists	= { new List<ContinuePropertyData>(), new List<ContinuePropertyData>() };
	/// <summary>
	/// Status changes deferred at PRE_SHOT, applied and cleared by RunPropertyList_After at
	/// PRE_CATCH or PRE_HIT.
	/// </summary>
	private	List<StatusAfterData>	m_StatusAfter		= new List<StatusAfterData>();

	// +++ 2018.01.17 異常状態の事前演出化 +++ //
	private	List<PreservePanelStatus>	m_PreservePanelStatusInfo	= null;

    /// <summary>
    /// Hands out the live array of continue lists, so callers read and change the same lists this
    /// class ages and scans.
    /// </summary>
    public List<ContinuePropertyData>[] continuePropertyLists
	{
		get { return m_continuePropertyLists; }
	}

	//===============================================================================================

	public	bool isPlaying
	{
		get { return m_Playing; }
	}

	//===============================================================================================

	public void SetCutInController(int team_key, int number, BattleCutInController cutin)
	{
		// Slot numbers outside 0 to 5 are ignored; team_key must be 0 or 1 to fit the first
		// dimension of the array.
		if (number >= 0 && number < 6)
		{
			m_BattleCutIns[team_key, number] = cutin;
		}
	}

	// 専用リストを作る
	public bool CreatePropertyList(Battle.FightingSpiritActivateTiming _timing, BattleUnit specialUnit = null, bool reflectEnable = true, bool addEnable = false)
	{
		// ★ps 実行経過結果をバックアップ(BGM再生バグ対応のため)
		BattleUiManager.SaveSkillActivateData();

		// With addEnable false the build starts over: both regular lists and all skill colors are
		// reset and continue entries whose conditions still hold are copied in first. With
		// addEnable true nothing is cleared and later adds check for duplicates.
		if (!addEnable)
		{
			// Clear
			ClearPropertyList();
		
			// 継続状態系リスト生成
			AddContinuePropertyList(_timing, reflectEnable);
		}

		// ユニット格納
		for(int teamKey = 0; teamKey < 2;teamKey++)
		{
			for (int unitNo = 0; unitNo < 6;unitNo++)
			{
				BattleUnit unit = BattleManager.GetUnit(teamKey,unitNo);
				// Every slot 0 to 5 of both teams is visited; removed units add nothing.
				if (unit.removed) continue;
				AddPropertyList(unit, _timing, reflectEnable,addEnable);
			}
		}

		// 特殊スキル格納
		if(specialUnit != null && !specialUnit.removed) AddSpecialList(specialUnit, _timing, reflectEnable,addEnable);

		// awake系実行
		if (reflectEnable) RunPropertyList(_timing);

		// True when either team list holds any entry after the build, which counts continue
		// entries and, with addEnable, entries left from an earlier build.
		return m_propertyLists[0].Count > 0 || m_propertyLists[1].Count > 0;
	}

	/// <summary>
	/// Empties both regular lists and resets the skill colors of slots 0 to 3 for all six units of
	/// each team to the neutral timing; continue lists are left as they are.
	/// </summary>
	private void ClearPropertyList()
	{
		m_propertyLists[0].Clear();
		m_propertyLists[1].Clear();
	
		// 色クリア
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				BattleUiManager.SetSkillColor(0, i, j, 0, Battle.FightingSpiritActivateTiming.NONE);
			}
			for (int j = 0; j < 4; j++)
			{
				BattleUiManager.SetSkillColor(1, i, j, 0, Battle.FightingSpiritActivateTiming.NONE);
			}
		}
	}

	// 継続状態系リスト生成
	private void AddContinuePropertyList(Battle.FightingSpiritActivateTiming _timing, bool reflectEnable = true)
	{
		// Re-admits continuing entries whose source condition still holds. An entry with a valid
		// parent is tested against the parent's condition row, otherwise against its own unit and
		// index, and its skill color is lit in either case.
		for (int i = 0; i < 2; i++)
		{
		
			foreach (var data in m_continuePropertyLists[i])
			{
				if (data.parentUnit != null && data.parentIndex >= 0)
				{
					// 色変更
					BattleUiManager.SetSkillColor(data.parentUnit.M_TeamKey, data.parentUnit.M_UnitNo,data.parentIndex, 1, _timing);

					BattleSpecialSkillConditionData conditionData = data.parentUnit.GetPropertyConditionDataIndex(data.parentIndex);
					bool reCalcEnable = false;
					// The condition is evaluated for data.unit, the affected unit, while the
					// condition row comes from the parent skill; entries are only added on a real
					// run, so a preview with reflectEnable false only lights colors.
					if (CheckCondition(data.unit, conditionData, _timing, reflectEnable, ref reCalcEnable) && reflectEnable)
					{
						m_propertyLists[i].Add(data);
					}
				}
				else if (data.unit != null && data.index >= 0)
				{
					// 色変更
					BattleUiManager.SetSkillColor(data.unit.M_TeamKey, data.unit.M_UnitNo, data.index, 1, _timing);

					BattleSpecialSkillConditionData conditionData = data.unit.GetPropertyConditionDataIndex(data.index);
					bool reCalcEnable = false;
					if (CheckCondition(data.unit, conditionData, _timing, reflectEnable, ref reCalcEnable) && reflectEnable)
					{
						m_propertyLists[i].Add(data);
					}
				}
			}
		}
	}

	//ターン変更に伴うPropertyList処理
	public void TurnChangePropertyList(bool changeAtk, bool changeDef)
	{
		// Team 0 follows changeAtk and team 1 follows changeDef: a changing side has its turn
		// counters advanced, and every non-removed unit gets ClearTurnPropertySkillEnable with its
		// side's flag.
		for(int teamKey = 0; teamKey < 2;teamKey++)
		{
			for (int unitNo = 0; unitNo < 6;unitNo++)
			{
				BattleUnit unit = BattleManager.GetUnit(teamKey,unitNo);
				if (unit.removed) continue;
				if (teamKey == 0)
				{
					if (changeAtk)
					{
						unit.AddCountTurnPropertySkill();
					}
					unit.ClearTurnPropertySkillEnable(changeAtk,true);
				}
				else
				{
					if (changeDef)
					{
						unit.AddCountTurnPropertySkill();
					}
					unit.ClearTurnPropertySkillEnable(changeDef,true);
				}
			}
		}

		// 攻撃ターン変更の場合は攻撃リストを更新
		if(changeAtk)
		{
			// Walks backwards so RemoveAt does not shift entries not yet visited.
			for (int i = m_continuePropertyLists[0].Count - 1; i >= 0 ; i--)
			{
				var data = m_continuePropertyLists[0][i];

				// 発動後のターン経過でデバフ終了
				data.count++;
				var skillData = data.parentUnit.GetPropertySkillDataIndex(data.parentIndex);
				// With turn_num 1 the entry survives the first change (count 1) and is removed on
				// the second (count 2).
				if (data.count > skillData.turn_num)
				{
					m_continuePropertyLists[0].RemoveAt(i);
				}
			}
		}

		if(changeDef)
		{
			// 守備側のリストを更新
			for (int i = m_continuePropertyLists[1].Count - 1; i >= 0 ; i--)
			{
				// Same ageing for the defending side's continue list, driven by changeDef.
				var data = m_continuePropertyLists[1][i];

				// 発動後のターン経過でデバフ終了
				data.count++;
				var skillData = data.parentUnit.GetPropertySkillDataIndex(data.parentIndex);
				if (data.count > skillData.turn_num)
				{
					m_continuePropertyLists[1].RemoveAt(i);
				}
			}
		}
	}

	private	void AddPropertyList(BattleUnit unit, Battle.FightingSpiritActivateTiming _timing, bool reflectEnable, bool addEnable)
	{
		// Null and removed units, and units whose home panel is 32, contribute no entries at all.
		if (unit == null || unit.removed || unit.M_HomePanel == 32 ) return;

		// Entry i of propertySkillIds is slot i+1, because slot 0 is the special skill handled
		// after the loop.
		int[] propertyList = unit.propertySkillIds;
		if (propertyList == null) return;
	
		for (int i = 0; i < propertyList.Length; i++)
		{
			// A slot already enabled from an earlier pass is listed again at once, without the
			// timing or condition check, so it stays active until its enable flag is cleared.
			if (unit.CheckPropertySkillEnable(0, i + 1))
			{
				// 色変更
				BattleUiManager.SetSkillColor(unit.M_TeamKey, unit.M_UnitNo, i + 1, 1, _timing);

				AddPropertyDataList(unit, i + 1, false,addEnable);
				continue;
			}
			 
			BattleSpecialSkillData skillData = unit.GetPropertySkillDataIndex(i + 1);
			if (skillData == null) continue;

			// Timing filter: a skill only passes at its own timing, except that timing NONE passes
			// at every timing other than BATTLE_START.
			if (skillData.activate_timing != (int)_timing)
			{
				if (skillData.activate_timing == (int)Battle.FightingSpiritActivateTiming.NONE)
				{
					if(_timing == Battle.FightingSpiritActivateTiming.BATTLE_START)
					{	// 戦闘開始時チェックは通過済みであるからここでは弾く
						continue;
					}
				}
				else
				{
					continue;
				}
			}

			// Skills without a positive condition id are not added through this path; only slots
			// already enabled reach the list without one.
			if (skillData.condition_id <= 0) continue;

			// +++ 2018.01.10 戦闘開始時未チェックでOUT状態のユニットが攻守交代でリセットゲッツされた場合やプロパティ等により動きが能力が変動するものは常に計算 +++ //
			bool reCalcEnable = false;
			// CheckCondition sets reCalcEnable for PASS, MY_COSMO and OP_COSMO; the slot is then
			// marked for recalculation below.
			BattleSpecialSkillConditionData conditionData = unit.GetPropertyConditionDataIndex(i + 1);
			
			//--------------------------------------------------
			// 条件処理
			//--------------------------------------------------
			if (!CheckCondition(unit, conditionData, _timing, reflectEnable, ref reCalcEnable))
			{
				continue;
			}

			// Added before the enable flag is set, so a preview run also lists the entry and
			// lights it, while the flag change below happens only on a real run.
			AddPropertyDataList(unit, i + 1, false,addEnable);

			// 色変更
			BattleUiManager.SetSkillColor(unit.M_TeamKey, unit.M_UnitNo, i + 1, 1, _timing);

			// 発動可能フラグ更新
			if (reflectEnable)
			{
				// Only a real run records the slot as enabled, which makes the earlier short-cut
				// pick it up in later builds without re-checking.
				unit.SetPropertySkillEnable(i + 1, true);
				if (reCalcEnable)
				{
					unit.SetPropertySkillReCalc(i + 1);
				}
			}
		}

		//--------------------------------------------------
		// 特殊スキル効果発動者のカットイン演出を追加
		//--------------------------------------------------
		if (unit.GetPropertySkillEnable(0, 0))
		{
			// 色変更
			BattleUiManager.SetSkillColor(unit.M_TeamKey, unit.M_UnitNo, 0, 1, _timing);

			// Slot 0 is listed whenever it is already enabled, independent of timing, and is
			// flagged special.
			AddPropertyDataList(unit, 0, true, addEnable);
		}
	}


	// 二重登録をしないよにする
	private	void AddPropertyDataList(BattleUnit unit, int index, bool specialEnable, bool addEnable)
	{
		// With addEnable false entries are appended directly because the list was just cleared;
		// with true, CheckPropertyList keeps the same unit and index from being listed twice.
		if (addEnable)
		{
			if(!CheckPropertyList(unit, index))
			{
				m_propertyLists[unit.M_TeamKey].Add(new PropertyData(unit, index, specialEnable));
			}
		}
		else
		{
			m_propertyLists[unit.M_TeamKey].Add(new PropertyData(unit, index, specialEnable));
		}
	}
	
	// 二重登録をしないよにする
	private	void AddContinuePropertyDataList(BattleUnit unit, bool specialEnable, bool addEnable, BattleUnit parentUnit, int parentIndex)
	{
		// Continue entries are filed under the affected unit's team, not the parent's, and
		// duplicates are matched on unit, parent unit and parent index. Both callers in this class
		// pass addEnable true.
		if (addEnable)
		{
			if(!CheckContinuePropertyList(unit, parentUnit, parentIndex))
			{
				m_continuePropertyLists[unit.M_TeamKey].Add(new ContinuePropertyData(unit, -1, specialEnable, parentUnit, parentIndex));
			}
		}
		else
		{
			m_continuePropertyLists[unit.M_TeamKey].Add(new ContinuePropertyData(unit, -1, specialEnable, parentUnit, parentIndex));
		}
	}
	/// <summary>
	/// Rebuilds a continue entry from saved turn-start data, resolving both units by team and slot
	/// through BattleManager and keeping the stored count so ageing resumes from it. The entry goes
	/// into the list of the teamKey argument.
	/// </summary>
	public void AddContinuePropertyData(int teamKey, SDBattleInitData.TurnStartSkillData data)
	{
		ContinuePropertyData newData = new ContinuePropertyData();
	
		newData.unit = BattleManager.GetUnit(data.teamKey,data.unitNo);
		newData.index = data.index;
		newData.special = data.special;
		
		newData.debuf = data.debuf;
		
		newData.parentUnit = BattleManager.GetUnit(data.parentTeamKey,data.parentUnitNo);
		newData.parentIndex = data.parentIndex;
		newData.count = data.count;

		m_continuePropertyLists[teamKey].Add(newData);
	}

	private	void AddSpecialList(BattleUnit unit, Battle.FightingSpiritActivateTiming _timing, bool reflectEnable, bool addEnable)
	{
		// Same timing and condition filter as AddPropertyList, but for slot 0 of one unit. A
		// missing skill row, a timing mismatch or a non-positive condition id returns without
		// adding anything.
		BattleSpecialSkillData skillData = unit.GetPropertySkillDataIndex(0);
		if (skillData == null) return;

		if (skillData.activate_timing != (int)_timing)
		{
			if (skillData.activate_timing == (int)Battle.FightingSpiritActivateTiming.NONE)
			{
				if(_timing == Battle.FightingSpiritActivateTiming.BATTLE_START)
				{	// 戦闘開始時チェックは通過済みであるからここでは弾く
					return;
				}
			}
			else
			{
				return;
			}
		}

		if (skillData.condition_id <= 0) return;

		// +++ 2018.01.10 戦闘開始時未チェックでOUT状態のユニットが攻守交代でリセットゲッツされた場合やプロパティ等により動きが能力が変動するものは常に計算 +++ //
		bool reCalcEnable = false;
		// On a preview (reflectEnable false) the condition is not evaluated, so any special skill
		// with a matching timing is listed and lit.
		if(reflectEnable)
		{
			BattleSpecialSkillConditionData conditionData = unit.GetPropertyConditionDataIndex(0);
		
			//--------------------------------------------------
			// 条件処理
			//--------------------------------------------------
			if (! CheckCondition(unit, conditionData, _timing, reflectEnable, ref reCalcEnable) )
			{
				return;
			}
		}

		// 色変更
		BattleUiManager.SetSkillColor(unit.M_TeamKey, unit.M_UnitNo, 0, 1, _timing);
		
		AddPropertyDataList(unit, 0, true, addEnable);
		if (reflectEnable)
		{
			// Only a real run enables slot 0; SetAction uses this at TURN_START after a PRE_ACTION
			// cut-in so the special skill takes part in later builds.
			unit.SetPropertySkillEnable(0, true);
			if (reCalcEnable)
			{
				unit.SetPropertySkillReCalc(0);
			}
		}
	}

	// 条件チェック
	private bool CheckCondition(BattleUnit unit, BattleSpecialSkillConditionData condData, Battle.FightingSpiritActivateTiming _timing, bool reflectEnable, ref bool reCalcEnable,BattleUnit targetUnit = null)
	{
		// Returns whether a condition row holds. Null rows never pass. Many types first apply
		// param4: 1 requires the unit to be the current pitcher and 2 the current catcher, which
		// can only succeed at PRE_SHOT, PRE_HIT or PRE_CATCH; failing that check breaks to false.
		if (condData == null)
		{
			return false;
		}

		// ターゲットチェック
		if (targetUnit!=null && !targetUnit.removed) return false;

		// Condition types without a case fall through to the final false.
		switch ((Battle.SkillConditionType)condData.condition_type)
		{
		case Battle.SkillConditionType.TRUE:		// 常時発動
			return true;

		case Battle.SkillConditionType.MYSELF_OUT:	// 自分のアウト時
			if (unit.outEnable)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.PASS:		// パス成功時
			// Passes only when the pass count equals param1 exactly, not when it exceeds it.
			if (BattleBall.passCount == condData.param1)
			{
				// リバース付き
				reCalcEnable = true;

				return true;
			}
			break;

		case Battle.SkillConditionType.MOVE:		// 移動したとき(ぶんどり後とか拡張ポジとかが移動してるかどうか見る)
			// Compares the unit's entry in BattleInput's home panel list with its current home
			// panel; any difference counts as having moved.
			if (BattleInput.homePanelList(unit.M_TeamKey, unit.M_UnitNo) != unit.M_HomePanel)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.STATE_ERR:	// 異常状態
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}


			// Any one of the listed statuses is enough; the order of the checks does not change
			// the result.
			if (unit.IsStatus(Battle.Status.Type.POISON))
			{
				return true;
			}
			if (unit.IsStatus(Battle.Status.Type.PARALYSIS))
			{
				return true;
			}
			if (unit.IsStatus(Battle.Status.Type.TENSION))
			{
				return true;
			}
			if (unit.IsStatus(Battle.Status.Type.DON_PASS))
			{
				return true;
			}
			if (unit.IsStatus(Battle.Status.Type.SEAL))
			{
				return true;
			}
			if (unit.IsStatus(Battle.Status.Type.DARKNESS) || unit.IsStatus(Battle.Status.Type.UNUSABLE_SKILL))
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.HP_RATE:		// HP率
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			// restHpRate is a fraction, so param1 is a percentage: with 0.3 of HP left, 30 <=
			// param1 passes for any param1 of 30 or more.
			if (unit.restHpRate * 100 <= condData.param1)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.MY_SCORE:	// 自分のアウト数
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			// Passes once the unit's own team has at least param1 out units.
			if (BattleManager.GetOutUnitNum(unit.M_TeamKey) >= condData.param1)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.OP_SCORE:	// 相手のアウト数
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			// Opposing team key for a two-team battle: 0 gives 1 and any other key gives 0.
			int teamKeyOs = unit.M_TeamKey == 0 ? 1 : 0;
			if (BattleManager.GetOutUnitNum(teamKeyOs) >= condData.param1)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.MY_COSMO:	// 自分の闘気
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			// Own team's fighting spirit at or above param1 passes and asks for recalculation.
			if (BattleManager.GetFightingSpiritPoint(unit.M_TeamKey) >= condData.param1)
			{
				// リバース付き
				reCalcEnable = true;

				return true;
			}
			break;

		case Battle.SkillConditionType.OP_COSMO:	// 相手の闘気
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			int teamKeyEc = unit.M_TeamKey == 0 ? 1 : 0;
			// Opponent's fighting spirit at or below param1 passes, also with recalculation.
			if (BattleManager.GetFightingSpiritPoint(teamKeyEc) <= condData.param1)
			{
				// リバース付き
				reCalcEnable = true;

				return true;
			}
			break;

		case Battle.SkillConditionType.PANEL:		// パネル番号
			// Passes when the home panel equals any of param1 to param4.
			if (unit.M_HomePanel == condData.param1)
			{
				return true;
			}
			if (unit.M_HomePanel == condData.param2)
			{
				return true;
			}
			if (unit.M_HomePanel == condData.param3)
			{
				return true;
			}
			if (unit.M_HomePanel == condData.param4)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.PANEL_AT:	// PANEL2 攻撃
			// PANEL_AT needs an infield unit on a panel whose PARAMETER2 value is positive;
			// PANEL_DF below needs a negative one, so a value of zero passes neither.
			if (unit.infield && BattleStageManager.GetCfParameter(unit.M_TeamKey, unit.M_HomePanel, (int)Battle.CfType.PARAMETER2) > 0)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.PANEL_DF:	// PANEL2 防御
			if (unit.infield && BattleStageManager.GetCfParameter(unit.M_TeamKey, unit.M_HomePanel, (int)Battle.CfType.PARAMETER2) < 0)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.OUT_FIELD:	// フィールドにいない状態
			if (!unit.infield)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.IN_FIELD:	// フィールドにいる状態
			if (unit.infield)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.CHARACTER:	// キャラ
			// Searches the unit's own team, the unit included, for any non-removed member whose
			// character id equals one of param1 to param4.
			for (int i = 0; i < 6; i++)
			{
				BattleUnit tmpUnit = BattleManager.GetUnit(unit.M_TeamKey, i);
				if (tmpUnit.removed) continue;

				if (tmpUnit.unitParam.character_id == condData.param1)
				{
					return true;
				}
				if (tmpUnit.unitParam.character_id == condData.param2)
				{
					return true;
				}
				if (tmpUnit.unitParam.character_id == condData.param3)
				{
					return true;
				}
				if (tmpUnit.unitParam.character_id == condData.param4)
				{
					return true;
				}
			}
			break;

		case Battle.SkillConditionType.COND_UP:		// コンディションレベル上昇時
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			// Condition level at or above param1 passes; COND_DOWN below uses at or below.
			if (unit.unitParam.ConditionLevel >= condData.param1)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.COND_DOWN:	// コンディションレベル下落時
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			if (unit.unitParam.ConditionLevel <= condData.param1)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.TURN_UP:		// ターン数が指定以上
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			// turnNum is shifted by one, so param1 3 passes from turnNum 2 onward; TURN_DOWN uses
			// the same shift with at or below.
			if ((BattlePhase.turnNum + 1) >= condData.param1)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.TURN_DOWN:	// ターン数が指定以下
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			if ((BattlePhase.turnNum + 1) <= condData.param1)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.MY_OUT:		// 自分がアウトにした時
			// catcherNo holds team*10+slot, so 13 is team 1 slot 3. MY_OUT passes when that
			// catcher is on the unit's team, is not removed and has a curb type other than NONE.
			int targetNo = BattleBallShot.catcherNo;
			BattleUnit catcherUnit = BattleManager.GetUnit(targetNo / 10,targetNo % 10);
			if (targetNo >= 0 && unit.M_TeamKey == catcherUnit.M_TeamKey && !catcherUnit.removed && catcherUnit.curbType != Battle.CurbType.NONE)
			{
				// ぶんどり役実装
				return true;
			}
			break;

		case Battle.SkillConditionType.OP_OUT:		// 相手がアウトにした時
			targetNo = BattleBallShot.catcherNo;
			catcherUnit = BattleManager.GetUnit(targetNo / 10,targetNo % 10);
			// Same test, but the catcher must be on the other team.
			if (targetNo >= 0 && unit.M_TeamKey != catcherUnit.M_TeamKey && !catcherUnit.removed && catcherUnit.curbType != Battle.CurbType.NONE)
			{
				// ぶんどり役実装
				return true;
			}
			break;

		case Battle.SkillConditionType.OP_HP_RATE:	// HP率
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}

			targetNo = BattleBallShot.catcherNo;
			catcherUnit = BattleManager.GetUnit(targetNo / 10,targetNo % 10);
			// Checks the HP percentage of the opposing catcher, not of the unit itself.
			if (targetNo >= 0 && unit.M_TeamKey != catcherUnit.M_TeamKey && !catcherUnit.removed && catcherUnit.restHpRate * 100 <= condData.param1)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.RACE:		// 種族
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			// param2 picks the teams searched: own team by default, both teams, or the opponent.
			// param3 2 leaves the unit itself out of the search; param1 is the race to find.
			int targetTeamKey = unit.M_TeamKey;
			int targetLoop = 1;
			if (condData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
			{	// 両チーム
				targetTeamKey = 0;
				targetLoop = 2;
			}
			else if (condData.param2 == (int)Battle.SkillRange.OP_TEAM)
			{	// 相手チーム
				targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
				targetLoop = 1;
			}
			// The team key is raised after each pass, so BOTH_TEAM covers team 0 then team 1 while
			// the single-team ranges run once.
			for (int i = 0; i < targetLoop; i++)
			{
				for (int j = 0; j < 6; j++)
				{
					var checkUnit = BattleManager.GetUnit(targetTeamKey, j);
					if (checkUnit.removed) continue;
					if (condData.param3 == 2 && checkUnit.M_TeamKey == unit.M_TeamKey && checkUnit.M_UnitNo == unit.M_UnitNo) continue;
					if (checkUnit.unitParam.race == condData.param1)
					{
						return true;
					}
				}
				targetTeamKey++;
			}
			break;

		case Battle.SkillConditionType.SEX:			// 性別
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			// Same team search as RACE, compared on sex.
			targetTeamKey = unit.M_TeamKey;
			targetLoop = 1;
			if (condData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
			{	// 両チーム
				targetTeamKey = 0;
				targetLoop = 2;
			}
			else if (condData.param2 == (int)Battle.SkillRange.OP_TEAM)
			{	// 相手チーム
				targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
				targetLoop = 1;
			}
			for (int i = 0; i < targetLoop; i++)
			{
				for (int j = 0; j < 6; j++)
				{
					var checkUnit = BattleManager.GetUnit(targetTeamKey, j);
					if (checkUnit.removed) continue;
					if (condData.param3 == 2 && checkUnit.M_TeamKey == unit.M_TeamKey && checkUnit.M_UnitNo == unit.M_UnitNo) continue;
					if (checkUnit.unitParam.sex == condData.param1)
					{
						return true;
					}
				}
				targetTeamKey++;
			}
			break;

		case Battle.SkillConditionType.UNIT_TYPE:	// ユニットタイプ
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			// Same team search again, compared on unit type as an integer.
			targetTeamKey = unit.M_TeamKey;
			targetLoop = 1;
			if (condData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
			{	// 両チーム
				targetTeamKey = 0;
				targetLoop = 2;
			}
			else if (condData.param2 == (int)Battle.SkillRange.OP_TEAM)
			{	// 相手チーム
				targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
				targetLoop = 1;
			}
			for (int i = 0; i < targetLoop; i++)
			{
				for (int j = 0; j < 6; j++)
				{
					var checkUnit = BattleManager.GetUnit(targetTeamKey, j);
					if (checkUnit.removed) continue;
					if (condData.param3 == 2 && checkUnit.M_TeamKey == unit.M_TeamKey && checkUnit.M_UnitNo == unit.M_UnitNo) continue;
					if ((int)checkUnit.unitParam.unitType == condData.param1)
					{
						return true;
					}
				}
				targetTeamKey++;
			}
			break;

		case Battle.SkillConditionType.AT_TURN:		// 攻撃ターン中
			// 全ての影響を受けるタイミング的に判定パスすることはなかった
			if (targetUnit == null) break;
			// During ATK_OPERATION AT_TURN passes for the target's teammates; in any other phase
			// it passes for the target's opponents.
			if(BattlePhase.NowPhase == BattlePhase.Type.ATK_OPERATION)
			{// 攻撃ターン中は攻撃側が適用
				if(unit.M_TeamKey == targetUnit.M_TeamKey)
				{
					return true;
				}
			}
			else
			{
				// 守備ターン中は守備側が適用
				if(unit.M_TeamKey != targetUnit.M_TeamKey)
				{
					return true;
				}
			}
			break;

		case Battle.SkillConditionType.DF_TURN:		// 守備ターン中
			// 全ての影響を受けるタイミング的に判定パスすることはなかった
			if (targetUnit == null) break;
			// DF_TURN is the mirror image: the target's opponents during ATK_OPERATION, its
			// teammates otherwise.
			if(BattlePhase.NowPhase == BattlePhase.Type.ATK_OPERATION)
			{// 攻撃ターン中は攻撃側が適用
				if(unit.M_TeamKey != targetUnit.M_TeamKey)
				{
					return true;
				}
			}
			else
			{
				// 守備ターン中は守備側が適用
				if(unit.M_TeamKey == targetUnit.M_TeamKey)
				{
					return true;
				}
			}
			break;

		case Battle.SkillConditionType.BREAK_P_UP:	// パネル梨花状態が指定値以上
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			// Counts broken panels 1 to 9 over the chosen teams, so with BOTH_TEAM up to 18 panels
			// are counted; two broken on each side gives 4, checked here as at least param1.
			int targetBreakCount = 0;
			int targetTeamKeyPanel = unit.M_TeamKey;
			int targetLoopPanel = 1;
			if (condData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
			{	// 両チーム
				targetTeamKeyPanel = 0;
				targetLoopPanel = 2;
			}
			else if (condData.param2 == (int)Battle.SkillRange.OP_TEAM)
			{	// 相手チーム
				targetTeamKeyPanel = unit.M_TeamKey == 0 ? 1 : 0;
				targetLoopPanel = 1;
			}
			for (int i = 0; i < targetLoopPanel; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					int setpanelid = j + 1;
					if (BattleStageManager.IsStatus(targetTeamKeyPanel, setpanelid, Battle.PanelStatus.ST_BREAK))
					{
						targetBreakCount++;
					}
				}
				targetTeamKeyPanel++;
			}
			if (targetBreakCount >= condData.param1)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.BREAK_P_DOWN:// パネル梨花状態が指定値以下
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			// Same count as BREAK_P_UP, passing when it is at most param1.
			targetBreakCount = 0;
			targetTeamKeyPanel = unit.M_TeamKey;
			targetLoopPanel = 1;
			if (condData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
			{	// 両チーム
				targetTeamKeyPanel = 0;
				targetLoopPanel = 2;
			}
			else if (condData.param2 == (int)Battle.SkillRange.OP_TEAM)
			{	// 相手チーム
				targetTeamKeyPanel = unit.M_TeamKey == 0 ? 1 : 0;
				targetLoopPanel = 1;
			}
			for (int i = 0; i < targetLoopPanel; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					int setpanelid = j + 1;
					if (BattleStageManager.IsStatus(targetTeamKeyPanel, setpanelid, Battle.PanelStatus.ST_BREAK))
					{
						targetBreakCount++;
					}
				}
				targetTeamKeyPanel++;
			}
			if (targetBreakCount <= condData.param1)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.MY_SCORE_DOWN:	// 自分のアウト数が減った時
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			// Passes while the own team's out count is at or below param1.
			if (BattleManager.GetOutUnitNum(unit.M_TeamKey) <= condData.param1)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.OP_SCORE_DOWN:	// 相手のアウト数が減った時
			if (condData.param4 == 1)
			{ // 投手用
				if (!CheckPitcherUnit(unit, _timing, reflectEnable)) break;
			}
			else if (condData.param4 == 2)
			{
				// 捕手用
				if (!CheckCatcherUnit(unit, _timing, reflectEnable)) break;
			}
			int teamKeyEd = unit.M_TeamKey == 0 ? 1 : 0;
			// Passes while the opposing team's out count is at or below param1.
			if (BattleManager.GetOutUnitNum(teamKeyEd) <= condData.param1)
			{
				return true;
			}
			break;

		case Battle.SkillConditionType.MYSELF_SHOT:
			// Only at shot, hit or catch preparation. SELF_ONLY requires the unit itself to be the
			// pitcher; other ranges pass when the pitcher is any non-removed member of the chosen
			// teams.
			if (_timing == Battle.FightingSpiritActivateTiming.PRE_SHOT
			||	_timing == Battle.FightingSpiritActivateTiming.PRE_HIT
			||	_timing == Battle.FightingSpiritActivateTiming.PRE_CATCH)
			{
				if (condData.param1 == (int)Battle.SkillRange.SELF_ONLY)
				{ // 自分のみ
					BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
					if (tmpUnit != null && tmpUnit.M_TeamKey == unit.M_TeamKey && tmpUnit.M_UnitNo == unit.M_UnitNo)
					{
						return true;
					}
				}
				else
				{
					int targetTeamKeyMs = unit.M_TeamKey;
					int targetLoopMs = 1;
					if (condData.param1 == (int)Battle.SkillRange.BOTH_TEAM)
					{	// 両チーム
						targetTeamKeyMs = 0;
						targetLoopMs = 2;
					}
					else if (condData.param1 == (int)Battle.SkillRange.OP_TEAM)
					{	// 相手チーム
						targetTeamKeyMs = unit.M_TeamKey == 0 ? 1 : 0;
						targetLoopMs = 1;
					}
					for (int i = 0; i < targetLoopMs; i++)
					{
						for (int j = 0; j < 6; j++)
						{
							var checkUnit = BattleManager.GetUnit(targetTeamKeyMs, j);
							if (checkUnit.removed) continue;
							// The pitcher does not depend on the loop; the loop only decides
							// whether the pitcher is one of the searched, non-removed members.
							BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
							if (tmpUnit != null && tmpUnit.M_TeamKey == checkUnit.M_TeamKey && tmpUnit.M_UnitNo == checkUnit.M_UnitNo)
							{
								return true;
							}
						}
						targetTeamKeyMs++;
					}
				}
			}
			break;

		case Battle.SkillConditionType.MYSELF_PASS:
			// Pass variant of the same test, only at PRE_PASS, still using the pitcher slot of the
			// reservation.
			if (_timing == Battle.FightingSpiritActivateTiming.PRE_PASS)
			{
				if (condData.param1 == (int)Battle.SkillRange.SELF_ONLY)
				{ // 自分のみ
					BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
					if (tmpUnit != null && tmpUnit.M_TeamKey == unit.M_TeamKey && tmpUnit.M_UnitNo == unit.M_UnitNo)
					{
						return true;
					}
				}
				else
				{
					int targetTeamKeyMp = unit.M_TeamKey;
					int targetLoopMp = 1;
					if (condData.param1 == (int)Battle.SkillRange.BOTH_TEAM)
					{	// 両チーム
						targetTeamKeyMp = 0;
						targetLoopMp = 2;
					}
					else if (condData.param1 == (int)Battle.SkillRange.OP_TEAM)
					{	// 相手チーム
						targetTeamKeyMp = unit.M_TeamKey == 0 ? 1 : 0;
						targetLoopMp = 1;
					}
					for (int i = 0; i < targetLoopMp; i++)
					{
						for (int j = 0; j < 6; j++)
						{
							var checkUnit = BattleManager.GetUnit(targetTeamKeyMp, j);
							if (checkUnit.removed) continue;
							BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
							if (tmpUnit != null && tmpUnit.M_TeamKey == checkUnit.M_TeamKey && tmpUnit.M_UnitNo == checkUnit.M_UnitNo)
							{
								return true;
							}
						}
						targetTeamKeyMp++;
					}
				}
			}
			break;

		case Battle.SkillConditionType.MYSELF_SHOT_OUTFIELD:
			if (_timing == Battle.FightingSpiritActivateTiming.PRE_SHOT
			||	_timing == Battle.FightingSpiritActivateTiming.PRE_HIT
			||	_timing == Battle.FightingSpiritActivateTiming.PRE_CATCH)
			{
				if (condData.param1 == (int)Battle.SkillRange.SELF_ONLY)
				{ // 自分のみ
					BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
					// Outfield variants add an outfield test: on the unit in the SELF_ONLY branch,
					// on the pitcher in the team branch.
					if (tmpUnit != null && tmpUnit.M_TeamKey == unit.M_TeamKey && tmpUnit.M_UnitNo == unit.M_UnitNo && !unit.infield)
					{
						return true;
					}
				}
				else
				{
					int targetTeamKeyMs = unit.M_TeamKey;
					int targetLoopMs = 1;
					if (condData.param1 == (int)Battle.SkillRange.BOTH_TEAM)
					{	// 両チーム
						targetTeamKeyMs = 0;
						targetLoopMs = 2;
					}
					else if (condData.param1 == (int)Battle.SkillRange.OP_TEAM)
					{	// 相手チーム
						targetTeamKeyMs = unit.M_TeamKey == 0 ? 1 : 0;
						targetLoopMs = 1;
					}
					for (int i = 0; i < targetLoopMs; i++)
					{
						for (int j = 0; j < 6; j++)
						{
							var checkUnit = BattleManager.GetUnit(targetTeamKeyMs, j);
							if (checkUnit.removed) continue;
							BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
							if (tmpUnit != null && tmpUnit.M_TeamKey == checkUnit.M_TeamKey && tmpUnit.M_UnitNo == checkUnit.M_UnitNo && !tmpUnit.infield)
							{
								return true;
							}
						}
						targetTeamKeyMs++;
					}
				}
			}
			break;

		case Battle.SkillConditionType.MYSELF_PASS_OUTFIELD:
			if (_timing == Battle.FightingSpiritActivateTiming.PRE_PASS)
			{
				if (condData.param1 == (int)Battle.SkillRange.SELF_ONLY)
				{ // 自分のみ
					BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
					if (tmpUnit != null && tmpUnit.M_TeamKey == unit.M_TeamKey && tmpUnit.M_UnitNo == unit.M_UnitNo && !unit.infield)
					{
						return true;
					}
				}
				else
				{
					int targetTeamKeyMp = unit.M_TeamKey;
					int targetLoopMp = 1;
					if (condData.param1 == (int)Battle.SkillRange.BOTH_TEAM)
					{	// 両チーム
						targetTeamKeyMp = 0;
						targetLoopMp = 2;
					}
					else if (condData.param1 == (int)Battle.SkillRange.OP_TEAM)
					{	// 相手チーム
						targetTeamKeyMp = unit.M_TeamKey == 0 ? 1 : 0;
						targetLoopMp = 1;
					}
					for (int i = 0; i < targetLoopMp; i++)
					{
						for (int j = 0; j < 6; j++)
						{
							var checkUnit = BattleManager.GetUnit(targetTeamKeyMp, j);
							if (checkUnit.removed) continue;
							BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
							if (tmpUnit != null && tmpUnit.M_TeamKey == checkUnit.M_TeamKey && tmpUnit.M_UnitNo == checkUnit.M_UnitNo && !tmpUnit.infield)
							{
								return true;
							}
						}
						targetTeamKeyMp++;
					}
				}
			}
			break;

		case Battle.SkillConditionType.MYSELF_SHOT_INFIELD:
			if (_timing == Battle.FightingSpiritActivateTiming.PRE_SHOT
			||	_timing == Battle.FightingSpiritActivateTiming.PRE_HIT
			||	_timing == Battle.FightingSpiritActivateTiming.PRE_CATCH)
			{
				if (condData.param1 == (int)Battle.SkillRange.SELF_ONLY)
				{ // 自分のみ
					BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
					// Infield variants require infield instead, with the same split between the
					// unit and the pitcher.
					if (tmpUnit != null && tmpUnit.M_TeamKey == unit.M_TeamKey && tmpUnit.M_UnitNo == unit.M_UnitNo && unit.infield)
					{
						return true;
					}
				}
				else
				{
					int targetTeamKeyMs = unit.M_TeamKey;
					int targetLoopMs = 1;
					if (condData.param1 == (int)Battle.SkillRange.BOTH_TEAM)
					{	// 両チーム
						targetTeamKeyMs = 0;
						targetLoopMs = 2;
					}
					else if (condData.param1 == (int)Battle.SkillRange.OP_TEAM)
					{	// 相手チーム
						targetTeamKeyMs = unit.M_TeamKey == 0 ? 1 : 0;
						targetLoopMs = 1;
					}
					for (int i = 0; i < targetLoopMs; i++)
					{
						for (int j = 0; j < 6; j++)
						{
							var checkUnit = BattleManager.GetUnit(targetTeamKeyMs, j);
							if (checkUnit.removed) continue;
							BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
							if (tmpUnit != null && tmpUnit.M_TeamKey == checkUnit.M_TeamKey && tmpUnit.M_UnitNo == checkUnit.M_UnitNo && tmpUnit.infield)
							{
								return true;
							}
						}
						targetTeamKeyMs++;
					}
				}
			}
			break;

		case Battle.SkillConditionType.MYSELF_PASS_INFIELD:
			if (_timing == Battle.FightingSpiritActivateTiming.PRE_PASS)
			{
				if (condData.param1 == (int)Battle.SkillRange.SELF_ONLY)
				{ // 自分のみ
					BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
					if (tmpUnit != null && tmpUnit.M_TeamKey == unit.M_TeamKey && tmpUnit.M_UnitNo == unit.M_UnitNo && unit.infield)
					{
						return true;
					}
				}
				else
				{
					int targetTeamKeyMp = unit.M_TeamKey;
					int targetLoopMp = 1;
					if (condData.param1 == (int)Battle.SkillRange.BOTH_TEAM)
					{	// 両チーム
						targetTeamKeyMp = 0;
						targetLoopMp = 2;
					}
					else if (condData.param1 == (int)Battle.SkillRange.OP_TEAM)
					{	// 相手チーム
						targetTeamKeyMp = unit.M_TeamKey == 0 ? 1 : 0;
						targetLoopMp = 1;
					}
					for (int i = 0; i < targetLoopMp; i++)
					{
						for (int j = 0; j < 6; j++)
						{
							var checkUnit = BattleManager.GetUnit(targetTeamKeyMp, j);
							if (checkUnit.removed) continue;
							BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
							if (tmpUnit != null && tmpUnit.M_TeamKey == checkUnit.M_TeamKey && tmpUnit.M_UnitNo == checkUnit.M_UnitNo && tmpUnit.infield)
							{
								return true;
							}
						}
						targetTeamKeyMp++;
					}
				}
			}
			break;

		case Battle.SkillConditionType.MYSELF_CATCH:
			// Uses the catcher and only at PRE_HIT or PRE_CATCH; the SELF_ONLY branch also needs
			// the unit to be infield, while the team branch has no field test.
			if (_timing == Battle.FightingSpiritActivateTiming.PRE_HIT
			||	_timing == Battle.FightingSpiritActivateTiming.PRE_CATCH)
			{
				if (condData.param1 == (int)Battle.SkillRange.SELF_ONLY)
				{ // 自分のみ
					BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
					if (tmpUnit != null && tmpUnit.M_TeamKey == unit.M_TeamKey && tmpUnit.M_UnitNo == unit.M_UnitNo && unit.infield)
					{
						return true;
					}
				}
				else
				{
					int targetTeamKeyMc = unit.M_TeamKey;
					int targetLoopMc = 1;
					if (condData.param1 == (int)Battle.SkillRange.BOTH_TEAM)
					{	// 両チーム
						targetTeamKeyMc = 0;
						targetLoopMc = 2;
					}
					else if (condData.param1 == (int)Battle.SkillRange.OP_TEAM)
					{	// 相手チーム
						targetTeamKeyMc = unit.M_TeamKey == 0 ? 1 : 0;
						targetLoopMc = 1;
					}
					for (int i = 0; i < targetLoopMc; i++)
					{
						for (int j = 0; j < 6; j++)
						{
							var checkUnit = BattleManager.GetUnit(targetTeamKeyMc, j);
							if (checkUnit.removed) continue;
							BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
							if (tmpUnit != null && tmpUnit.M_TeamKey == checkUnit.M_TeamKey && tmpUnit.M_UnitNo == checkUnit.M_UnitNo)
							{
								return true;
							}
						}
						targetTeamKeyMc++;
					}
				}
			}
			break;
		}

		return false;
	}

	// ターゲット判定
	public List<BattleUnit> CheckTarget(BattleUnit unit, BattleSpecialSkillTargetData targetData, bool reflectEnable, PropertyData propertyData = null)
	{
		// Builds the list of units a target row selects; a null row yields an empty list. For most
		// types param2 is the range: PITCHER or CATCHER test only that unit, otherwise own, both
		// or opposing team members that are infield and not removed are tested.
		List<BattleUnit> targetList = new List<BattleUnit>();

		if (targetData == null)
		{
			return targetList;
		}

		switch ((Battle.SkillTargetType)targetData.target_type)
		{
		case Battle.SkillTargetType.TARGET:			// 対象者
			// The current catcher is the target; in a preview with no catcher, the opposing team's
			// infield unit from GetUnitInfield is used instead.
			BattleUnit targetunit = GetCatcherUnit(reflectEnable);

			if (targetunit != null)
			{
				targetList.Add(targetunit);
			}
			else if(!reflectEnable)
			{
				// +++ 2018.01.10 戦闘開始時未チェック条件で投球順が守備側に回った場合、並び的には攻撃側にいるはずなので +++ //
				targetList.Add(BattleManager.GetUnitInfield((unit.M_TeamKey == 0)?1:0));
			}
			break;

		case Battle.SkillTargetType.DBUF_TARGET:	// デバフ用対象者
			// For a continue entry the row is copied with its type set to TARGET and resolved
			// again. For a regular entry, a real run where this unit is the pitcher registers a
			// continue entry on the catcher and selects nobody now. With no catcher a real run
			// disables the slot.
			if (propertyData != null)
			{
				BattleUnit catcher = GetCatcherUnit(reflectEnable);
				if (catcher != null)
				{
					ContinuePropertyData cData = propertyData as ContinuePropertyData;
					if (cData != null)
					{
						BattleSpecialSkillTargetData newTargetData = CMNUtil.Copy<BattleSpecialSkillTargetData>(targetData);
						newTargetData.target_type = (int)Battle.SkillTargetType.TARGET;
					
						// 発動時対象のデバフ
						return CheckTarget(unit,newTargetData, reflectEnable);
					}
					else if (reflectEnable)
					{
						BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
						if (tmpUnit != null && tmpUnit.M_TeamKey == unit.M_TeamKey && tmpUnit.M_UnitNo == unit.M_UnitNo)
						{
							AddContinuePropertyDataList(catcher, false, true, unit, propertyData.index);
						}
					}
				}
				else if (reflectEnable)
				{
					unit.SetPropertySkillEnable(propertyData.index, false);
				}
				
			}
			break;

		case Battle.SkillTargetType.RACE:			// 種族指定
			// PITCHER and CATCHER ranges test a single unit; the team ranges below add every
			// matching infield member.
			if (targetData.param2 == (int)Battle.SkillRange.PITCHER)
			{ // 投手のみ
				BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.race == targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else if (targetData.param2 == (int)Battle.SkillRange.CATCHER)
			{ // 捕手のみ
				BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.race == targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else
			{
				int targetTeamKey = unit.M_TeamKey;
				int targetLoop = 1;
				if (targetData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
				{	// 両チーム
					targetTeamKey = 0;
					targetLoop = 2;
				}
				else if (targetData.param2 == (int)Battle.SkillRange.OP_TEAM)
				{	// 相手チーム
					targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
					targetLoop = 1;
				}
				for (int i = 0; i < targetLoop; i++)
				{
					for (int j = 0; j < 6; j++)
					{
						var targetUnit = BattleManager.GetUnit(targetTeamKey, j);
						if (targetUnit.removed ) continue;

						if (targetUnit.infield && (targetUnit.unitParam.race == targetData.param1))
						{
							targetList.Add(targetUnit);
						}
					}
					targetTeamKey++;
				}
			}
			break;

		case Battle.SkillTargetType.SEX:			// 性別指定
			if (targetData.param2 == (int)Battle.SkillRange.PITCHER)
			{ // 投手のみ
				BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.sex == targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else if (targetData.param2 == (int)Battle.SkillRange.CATCHER)
			{ // 捕手のみ
				BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.sex == targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else
			{
				int targetTeamKey = unit.M_TeamKey;
				int targetLoop = 1;
				if (targetData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
				{	// 両チーム
					targetTeamKey = 0;
					targetLoop = 2;
				}
				else if (targetData.param2 == (int)Battle.SkillRange.OP_TEAM)
				{	// 相手チーム
					targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
					targetLoop = 1;
				}
				for (int i = 0; i < targetLoop; i++)
				{
					for (int j = 0; j < 6; j++)
					{
						var targetUnit = BattleManager.GetUnit(targetTeamKey, j);
						if (targetUnit.removed) continue;

						if (targetUnit.infield && (targetUnit.unitParam.sex == targetData.param1))
						{
							targetList.Add(targetUnit);
						}
					}
					targetTeamKey++;
				}
			}
			break;

		case Battle.SkillTargetType.UNIT_TYPE:		// ユニットタイプ指定
			if (targetData.param2 == (int)Battle.SkillRange.PITCHER)
			{ // 投手のみ
				BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && ((int)tmpUnit.unitParam.unitType == targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else if (targetData.param2 == (int)Battle.SkillRange.CATCHER)
			{ // 捕手のみ
				BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && ((int)tmpUnit.unitParam.unitType == targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else
			{
				int targetTeamKey = unit.M_TeamKey;
				int targetLoop = 1;
				if (targetData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
				{	// 両チーム
					targetTeamKey = 0;
					targetLoop = 2;
				}
				else if (targetData.param2 == (int)Battle.SkillRange.OP_TEAM)
				{	// 相手チーム
					targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
					targetLoop = 1;
				}
				for (int i = 0; i < targetLoop; i++)
				{
					for (int j = 0; j < 6; j++)
					{
						var targetUnit = BattleManager.GetUnit(targetTeamKey, j);
						if (targetUnit.removed) continue;

						if (targetUnit.infield && ((int)targetUnit.unitParam.unitType == targetData.param1))
						{
							targetList.Add(targetUnit);
						}
					}
					targetTeamKey++;
				}
			}
			break;

		// Panel-addressed types select no units here; CheckTargetPanel and RunPropertyParamPanel
		// handle them.
		case Battle.SkillTargetType.MY_PANEL:		// 自チームのPANEL
			break;

		case Battle.SkillTargetType.OP_PANEL:		// 相手チームのPANEL
			break;

		case Battle.SkillTargetType.PANEL:		// 特殊パネル対象
			if (targetData.param2 == (int)Battle.SkillRange.PITCHER)
			{ // 投手のみ
				BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield)
				{
					int cfCheckVal = BattleStageManager.GetCfParameter(tmpUnit.M_TeamKey, tmpUnit.M_HomePanel, (int)Battle.CfType.PARAMETER2);
					// param1 1 keeps units standing on panels with positive PARAMETER2; any other
					// param1 keeps negative ones; zero is kept by neither.
					if (targetData.param1 == 1)
					{
						//攻撃側
						if (cfCheckVal > 0)
						{
							targetList.Add(tmpUnit);
						}
					}
					else
					{
						//守備側
						if (cfCheckVal < 0)
						{
							targetList.Add(tmpUnit);
						}
					}
				}
			}
			else if (targetData.param2 == (int)Battle.SkillRange.CATCHER)
			{ // 捕手のみ
				BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield)
				{
					int cfCheckVal = BattleStageManager.GetCfParameter(tmpUnit.M_TeamKey, tmpUnit.M_HomePanel, (int)Battle.CfType.PARAMETER2);
					if (targetData.param1 == 1)
					{
						//攻撃側
						if (cfCheckVal > 0)
						{
							targetList.Add(tmpUnit);
						}
					}
					else
					{
						//守備側
						if (cfCheckVal < 0)
						{
							targetList.Add(tmpUnit);
						}
					}
				}
			}
			else
			{
				int targetTeamKey = unit.M_TeamKey;
				int targetLoop = 1;
				if (targetData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
				{	// 両チーム
					targetTeamKey = 0;
					targetLoop = 2;
				}
				else if (targetData.param2 == (int)Battle.SkillRange.OP_TEAM)
				{	// 相手チーム
					targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
					targetLoop = 1;
				}
				for (int i = 0; i < targetLoop; i++)
				{
					for (int j = 0; j < 6; j++)
					{
						var targetUnit = BattleManager.GetUnit(targetTeamKey, j);
						if (targetUnit.removed) continue;

						if (targetUnit.infield)
						{
							int cfCheckVal = BattleStageManager.GetCfParameter(targetUnit.M_TeamKey, targetUnit.M_HomePanel, (int)Battle.CfType.PARAMETER2);
							if (targetData.param1 == 1)
							{
								//攻撃側
								if (cfCheckVal > 0)
								{
									targetList.Add(targetUnit);
								}
							}
							else
							{
								//守備側
								if (cfCheckVal < 0)
								{
									targetList.Add(targetUnit);
								}
							}
						}
					}
					targetTeamKey++;
				}
			}
			break;

		case Battle.SkillTargetType.COST_UP:		// コスト以上
			if (targetData.param2 == (int)Battle.SkillRange.PITCHER)
			{ // 投手のみ
				BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
				// Cost at or above param1; COST_DOWN below uses at or below.
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.cost >= targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else if (targetData.param2 == (int)Battle.SkillRange.CATCHER)
			{ // 捕手のみ
				BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.cost >= targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else
			{
				int targetTeamKey = unit.M_TeamKey;
				int targetLoop = 1;
				if (targetData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
				{	// 両チーム
					targetTeamKey = 0;
					targetLoop = 2;
				}
				else if (targetData.param2 == (int)Battle.SkillRange.OP_TEAM)
				{	// 相手チーム
					targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
					targetLoop = 1;
				}
				for (int i = 0; i < targetLoop; i++)
				{
					for (int j = 0; j < 6; j++)
					{
						var targetUnit = BattleManager.GetUnit(targetTeamKey, j);
						if (targetUnit.removed) continue;

						if (targetUnit.infield && (targetUnit.unitParam.cost >= targetData.param1))
						{
							targetList.Add(targetUnit);
						}
					}
					targetTeamKey++;
				}
			}
			break;

		case Battle.SkillTargetType.COST_DOWN:		// コスト以下
			if (targetData.param2 == (int)Battle.SkillRange.PITCHER)
			{ // 投手のみ
				BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.cost <= targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else if (targetData.param2 == (int)Battle.SkillRange.CATCHER)
			{ // 捕手のみ
				BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.cost <= targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else
			{
				int targetTeamKey = unit.M_TeamKey;
				int targetLoop = 1;
				if (targetData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
				{	// 両チーム
					targetTeamKey = 0;
					targetLoop = 2;
				}
				else if (targetData.param2 == (int)Battle.SkillRange.OP_TEAM)
				{	// 相手チーム
					targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
					targetLoop = 1;
				}
				for (int i = 0; i < targetLoop; i++)
				{
					for (int j = 0; j < 6; j++)
					{
						var targetUnit = BattleManager.GetUnit(targetTeamKey, j);
						if (targetUnit.removed) continue;

						if (targetUnit.infield && (targetUnit.unitParam.cost <= targetData.param1))
						{
							targetList.Add(targetUnit);
						}
					}
					targetTeamKey++;
				}
			}
			break;

		case Battle.SkillTargetType.RARITY:		// レア度
			if (targetData.param2 == (int)Battle.SkillRange.PITCHER)
			{ // 投手のみ
				BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
				// Rarity must equal param1 exactly.
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.rarity == targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else if (targetData.param2 == (int)Battle.SkillRange.CATCHER)
			{ // 捕手のみ
				BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.rarity == targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else
			{
				int targetTeamKey = unit.M_TeamKey;
				int targetLoop = 1;
				if (targetData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
				{	// 両チーム
					targetTeamKey = 0;
					targetLoop = 2;
				}
				else if (targetData.param2 == (int)Battle.SkillRange.OP_TEAM)
				{	// 相手チーム
					targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
					targetLoop = 1;
				}
				for (int i = 0; i < targetLoop; i++)
				{
					for (int j = 0; j < 6; j++)
					{
						var targetUnit = BattleManager.GetUnit(targetTeamKey, j);
						if (targetUnit.removed) continue;

						if (targetUnit.infield && (targetUnit.unitParam.rarity == targetData.param1))
						{
							targetList.Add(targetUnit);
						}
					}
					targetTeamKey++;
				}
			}
			break;

		case Battle.SkillTargetType.COND_UP:		// コンディション以上
			if (targetData.param2 == (int)Battle.SkillRange.PITCHER)
			{ // 投手のみ
				BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
				// Condition level at or above param1; COND_DOWN below uses at or below.
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.ConditionLevel >= targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else if (targetData.param2 == (int)Battle.SkillRange.CATCHER)
			{ // 捕手のみ
				BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.ConditionLevel >= targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else
			{
				int targetTeamKey = unit.M_TeamKey;
				int targetLoop = 1;
				if (targetData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
				{	// 両チーム
					targetTeamKey = 0;
					targetLoop = 2;
				}
				else if (targetData.param2 == (int)Battle.SkillRange.OP_TEAM)
				{	// 相手チーム
					targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
					targetLoop = 1;
				}
				for (int i = 0; i < targetLoop; i++)
				{
					for (int j = 0; j < 6; j++)
					{
						var targetUnit = BattleManager.GetUnit(targetTeamKey, j);
						if (targetUnit.removed) continue;

						if (targetUnit.infield && (targetUnit.unitParam.ConditionLevel >= targetData.param1))
						{
							targetList.Add(targetUnit);
						}
					}
					targetTeamKey++;
				}
			}
			break;

		case Battle.SkillTargetType.COND_DOWN:		// コンディション以下
			if (targetData.param2 == (int)Battle.SkillRange.PITCHER)
			{ // 投手のみ
				BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.ConditionLevel <= targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else if (targetData.param2 == (int)Battle.SkillRange.CATCHER)
			{ // 捕手のみ
				BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.unitParam.ConditionLevel <= targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else
			{
				int targetTeamKey = unit.M_TeamKey;
				int targetLoop = 1;
				if (targetData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
				{	// 両チーム
					targetTeamKey = 0;
					targetLoop = 2;
				}
				else if (targetData.param2 == (int)Battle.SkillRange.OP_TEAM)
				{	// 相手チーム
					targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
					targetLoop = 1;
				}
				for (int i = 0; i < targetLoop; i++)
				{
					for (int j = 0; j < 6; j++)
					{
						var targetUnit = BattleManager.GetUnit(targetTeamKey, j);
						if (targetUnit.removed) continue;

						if (targetUnit.infield && (targetUnit.unitParam.ConditionLevel <= targetData.param1))
						{
							targetList.Add(targetUnit);
						}
					}
					targetTeamKey++;
				}
			}
			break;

		case Battle.SkillTargetType.GROUP:			// グループ指定
			// Ignores param2 and searches both teams for infield members of hero group param1.
			for (int i = 0; i < 2; i++)
			{ // 両チーム
				for (int j = 0; j < 6; j++)
				{
					var targetUnit = BattleManager.GetUnit(i, j);
					if (targetUnit.removed) continue;

					if (targetUnit.infield && (targetUnit.unitParam.hero_group_id == targetData.param1))
					{
						targetList.Add(targetUnit);
					}
				}
			}
			break;

		case Battle.SkillTargetType.MY_TEAM:		// 自チーム全員
			// Maps team 0 to 0 and any other key to 1.
			int teamKeyMt = unit.M_TeamKey == 0 ? 0 : 1;
			for (int i = 0; i < 6; i++)
			{
				var targetUnit = BattleManager.GetUnit(teamKeyMt, i);
				if (targetUnit.removed) continue;

				if (targetUnit.infield)
				{
					targetList.Add(targetUnit);
				}
			}
			break;

		case Battle.SkillTargetType.OP_TEAM:		// 相手チーム全員
			int teamKeyOt = unit.M_TeamKey == 0 ? 1 : 0;
			for (int i = 0; i < 6; i++)
			{
				var targetUnit = BattleManager.GetUnit(teamKeyOt, i);
				if (targetUnit.removed) continue;

				if (targetUnit.infield)
				{
					targetList.Add(targetUnit);
				}
			}
			break;

		case Battle.SkillTargetType.ALL:			// 両チーム全員
			for (int i = 0; i < 2; i++)
			{
				for (int j = 0; j < 6; j++)
				{
					var targetUnit = BattleManager.GetUnit(i, j);
					if (targetUnit.removed) continue;

					if (targetUnit.infield)
					{
						targetList.Add(targetUnit);
					}
				}
			}
			break;

		case Battle.SkillTargetType.OP_HP:			// 相手HP
			// The range in param2 picks the side searched; a unit is kept when its HP percentage
			// is at or below param1.
			if (targetData.param2 == (int)Battle.SkillRange.PITCHER)
			{ // 投手側
				BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.restHpRate * 100 <= targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else if (targetData.param2 == (int)Battle.SkillRange.CATCHER)
			{ // 捕手側
				BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield && (tmpUnit.restHpRate * 100 <= targetData.param1))
				{
					targetList.Add(tmpUnit);
				}
			}
			else
			{
				int targetTeamKey = unit.M_TeamKey;
				int targetLoop = 1;
				if (targetData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
				{	// 両チーム
					targetTeamKey = 0;
					targetLoop = 2;
				}
				else if (targetData.param2 == (int)Battle.SkillRange.OP_TEAM)
				{	// 相手チーム
					targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
					targetLoop = 1;
				}
				for (int i = 0; i < targetLoop; i++)
				{
					for (int j = 0; j < 6; j++)
					{
						var targetUnit = BattleManager.GetUnit(targetTeamKey, j);
						if (targetUnit.removed) continue;

						if (targetUnit.infield && (targetUnit.restHpRate * 100 <= targetData.param1))
						{
							targetList.Add(targetUnit);
						}
					}
					targetTeamKey++;
				}
			}
			break;

		case Battle.SkillTargetType.STATUS:			// 異常状態
			if (targetData.param2 == (int)Battle.SkillRange.PITCHER)
			{ // 投手のみ
				BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield)
				{
					// param1 names one status type, or 9 to accept any of the listed ones; the
					// break leaves the switch at the first match, so the unit is added once and
					// the list returned.
					if (targetData.param1 == (int)Battle.Status.Type.POISON || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.POISON))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
					if (targetData.param1 == (int)Battle.Status.Type.PARALYSIS || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
					if (targetData.param1 == (int)Battle.Status.Type.TENSION || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.TENSION))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
					if (targetData.param1 == (int)Battle.Status.Type.SEAL || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.SEAL))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
					if (targetData.param1 == (int)Battle.Status.Type.DON_PASS || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.DON_PASS))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
					if (targetData.param1 == (int)Battle.Status.Type.DARKNESS || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.DARKNESS))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
					if (targetData.param1 == (int)Battle.Status.Type.UNUSABLE_SKILL || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.UNUSABLE_SKILL))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
				}
			}
			else if (targetData.param2 == (int)Battle.SkillRange.CATCHER)
			{ // 捕手のみ
				BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
				if (tmpUnit != null && !tmpUnit.removed && tmpUnit.infield)
				{
					if (targetData.param1 == (int)Battle.Status.Type.POISON || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.POISON))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
					if (targetData.param1 == (int)Battle.Status.Type.PARALYSIS || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
					if (targetData.param1 == (int)Battle.Status.Type.TENSION || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.TENSION))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
					if (targetData.param1 == (int)Battle.Status.Type.SEAL || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.SEAL))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
					if (targetData.param1 == (int)Battle.Status.Type.DON_PASS || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.DON_PASS))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
					if (targetData.param1 == (int)Battle.Status.Type.DARKNESS || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.DARKNESS))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
					if (targetData.param1 == (int)Battle.Status.Type.UNUSABLE_SKILL || targetData.param1 == 9)
					{
						if (tmpUnit.IsStatus(Battle.Status.Type.UNUSABLE_SKILL))
						{
							targetList.Add(tmpUnit);
							break;
						}
					}
				}
			}
			else
			{
				int targetTeamKey = unit.M_TeamKey;
				int targetLoop = 1;
				if (targetData.param2 == (int)Battle.SkillRange.BOTH_TEAM)
				{	// 両チーム
					targetTeamKey = 0;
					targetLoop = 2;
				}
				else if (targetData.param2 == (int)Battle.SkillRange.OP_TEAM)
				{	// 相手チーム
					targetTeamKey = unit.M_TeamKey == 0 ? 1 : 0;
					targetLoop = 1;
				}
				for (int i = 0; i < targetLoop; i++)
				{
					for (int j = 0; j < 6; j++)
					{
						var targetUnit = BattleManager.GetUnit(targetTeamKey, j);
						if (targetUnit.removed) continue;

						if (targetUnit.infield)
						{
							if (targetData.param1 == (int)Battle.Status.Type.POISON || targetData.param1 == 9)
							{
								if (targetUnit.IsStatus(Battle.Status.Type.POISON))
								{
									targetList.Add(targetUnit);
									// continue moves on to the next member, so a member with
									// several statuses is still added once.
									continue;
								}
							}
							if (targetData.param1 == (int)Battle.Status.Type.PARALYSIS || targetData.param1 == 9)
							{
								if (targetUnit.IsStatus(Battle.Status.Type.PARALYSIS))
								{
									targetList.Add(targetUnit);
									continue;
								}
							}
							if (targetData.param1 == (int)Battle.Status.Type.TENSION || targetData.param1 == 9)
							{
								if (targetUnit.IsStatus(Battle.Status.Type.TENSION))
								{
									targetList.Add(targetUnit);
									continue;
								}
							}
							if (targetData.param1 == (int)Battle.Status.Type.SEAL || targetData.param1 == 9)
							{
								if (targetUnit.IsStatus(Battle.Status.Type.SEAL))
								{
									targetList.Add(targetUnit);
									continue;
								}
							}
							if (targetData.param1 == (int)Battle.Status.Type.DON_PASS || targetData.param1 == 9)
							{
								if (targetUnit.IsStatus(Battle.Status.Type.DON_PASS))
								{
									targetList.Add(targetUnit);
									continue;
								}
							}
							if (targetData.param1 == (int)Battle.Status.Type.DARKNESS || targetData.param1 == 9)
							{
								if (targetUnit.IsStatus(Battle.Status.Type.DARKNESS))
								{
									targetList.Add(targetUnit);
									continue;
								}
							}
							if (targetData.param1 == (int)Battle.Status.Type.UNUSABLE_SKILL || targetData.param1 == 9)
							{
								if (targetUnit.IsStatus(Battle.Status.Type.UNUSABLE_SKILL))
								{
									targetList.Add(targetUnit);
									continue;
								}
							}
						}
					}
					targetTeamKey++;
				}
			}
			break;
		
		case Battle.SkillTargetType.MYSELF:			// 自分
			// Targets the skill owner only.
			targetList.Add(unit);
			break;


		case Battle.SkillTargetType.DBUF_MYSELF:		// デバフ用 自分
			// ここの設計を見直したが難しそうなので特殊処理を入れて逃げます
			if (propertyData != null)
			{
				// Same handling as DBUF_TARGET, but a continue entry is resolved as MYSELF, so the
				// affected unit itself is selected.
				BattleUnit catcher = GetCatcherUnit(reflectEnable);
				if (catcher != null)
				{
					ContinuePropertyData cData = propertyData as ContinuePropertyData;
					if (cData != null)
					{
						BattleSpecialSkillTargetData newTargetData = CMNUtil.Copy<BattleSpecialSkillTargetData>(targetData);
						newTargetData.target_type = (int)Battle.SkillTargetType.MYSELF;
					
						// 発動時対象のデバフ
						return CheckTarget(unit,newTargetData, reflectEnable);
					}
					else if (reflectEnable)
					{
						BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
						if (tmpUnit != null && tmpUnit.M_TeamKey == unit.M_TeamKey && tmpUnit.M_UnitNo == unit.M_UnitNo)
						{
							AddContinuePropertyDataList(catcher, false, true, unit, propertyData.index);
						}
					}
				}
				else if (reflectEnable)
				{
					unit.SetPropertySkillEnable(propertyData.index, false);
				}
			}
			break;
		
			
		// パネル指定
		// ターゲット指定ではなく、ボール後方に別途実装する	
		case Battle.SkillTargetType.RANGE_SHOT_RELATIVE_FRONT:			// 射撃矩形指定(前奥)
		// These range types select no units in this method and return an empty list.
		case Battle.SkillTargetType.RANGE_SHOT_RELATIVE_BACK:			// 射撃矩形指定(前手前)
		case Battle.SkillTargetType.RANGE_SHOT_RELATIVE_RIGHT:			// 射撃矩形指定(前右)
		case Battle.SkillTargetType.RANGE_SHOT_RELATIVE_LEFT:			// 射撃矩形指定(前左)
		case Battle.SkillTargetType.RANGE_SHOT_RELATIVE_HORIZONTAL:		// 射撃矩形指定(横)
		case Battle.SkillTargetType.RANGE_SHOT_RELATIVE_VERTICAL:		// 射撃矩形指定(縦)
		case Battle.SkillTargetType.RANGE_SHOT_ABSOLUTE_HORIZONTAL:		// 射撃矩形指定(横)
		case Battle.SkillTargetType.RANGE_SHOT_ABSOLUTE_VERTICAL:		// 射撃矩形指定(縦)
		case Battle.SkillTargetType.RANGE_SHOT_ABSOLUTE_CROSS:			// 射撃矩形指定(十字)
		case Battle.SkillTargetType.RANGE_SHOT_ABSOLUTE_SALTIRE:		// 射撃矩形指定(斜め十字)
		case Battle.SkillTargetType.RANGE_SHOT_ABSOLUTE_OP_ALL:			// 相手側全て
			break;	

		default:
			// Any other target type selects the skill owner.
			targetList.Add(unit);
			break;
		}

		return targetList;
	}

	// 捕手の情報を返す reflectEnable falseの場合は履歴の最後の値を返してあげる 通常falseはUI動作中のみ
	private BattleUnit GetCatcherUnit(bool reflectEnable = true)
	{
		// On a preview the last unit touched on the opposing side is returned. On a real run the
		// catcher is the last entry of the attacking side's reserved throw list, read as
		// team*10+slot; with an empty list but an assigned throw panel, the unit on that panel of
		// the other team is looked up. No reservation gives null.
		BattleUnit unit = null;
		
		if (!reflectEnable)
		{
			return BattleInput.lastTouchOpUnit;
		}

		int teamKey = BattlePhase.GetAssignedPhaseTeamKey(BattlePhase.Type.ATK_OPERATION);
		var reservationData = BattleManager.GetReservationCommand(teamKey);
		if (reservationData != null)
		{
			if (reservationData.throw_unit_no != null && reservationData.throw_unit_no.Length > 0)
			{
				// キャッチャー特殊スキル対応
				int targetNo = reservationData.throw_unit_no[reservationData.throw_unit_no.Length - 1];
				unit = BattleManager.GetUnit( targetNo/10,targetNo%10);
			}
			else if (reservationData.last_throw_assgin_panel > 0)
			{
				// パスはユニット情報を持っていない
				int assignedOpMasterPanel = ((teamKey == 0) ? 1 : 0) * 100 + reservationData.last_throw_assgin_panel;
				int targetClogsNo = BattleManager.GetAssignedPanelUnitClogsNo(assignedOpMasterPanel);
				// In C# -1 % 10 is -1, so a lookup result of -1 is rejected here.
				if (targetClogsNo%10 >= 0)
				{
					unit = BattleManager.GetUnit(targetClogsNo / 10, targetClogsNo % 10);
				}
			}
		}

		return unit;
	}

	// 投手の情報を返す reflectEnable falseの場合は履歴の最後の値を返してあげる 通常falseはUI動作中のみ
	private BattleUnit GetPitcherUnit(bool reflectEnable = true)
	{
		// On a preview the last own-side unit touched is returned. On a real run the pitcher is
		// the second-to-last throw entry, so at least two entries are needed; [2, 13] gives team 0
		// slot 2 as pitcher and team 1 slot 3 as catcher.
		BattleUnit unit = null;
		
		if (!reflectEnable)
		{
			return BattleInput.lastTouchMyUnit;
		}

		int teamKey = BattlePhase.GetAssignedPhaseTeamKey(BattlePhase.Type.ATK_OPERATION);
		var reservationData = BattleManager.GetReservationCommand(teamKey);
		if (reservationData != null && reservationData.throw_unit_no != null && reservationData.throw_unit_no.Length > 1)
		{
			// 投手
			int targetNo = reservationData.throw_unit_no[reservationData.throw_unit_no.Length - 2];
			unit = BattleManager.GetUnit(targetNo/10,targetNo%10);
		}

		return unit;
	}


	// 投手かどうかを判定する reflectEnable falseの場合は履歴の最後の値で判定 通常falseはUI動作中のみ
	private bool CheckPitcherUnit(BattleUnit unit, Battle.FightingSpiritActivateTiming _timing, bool reflectEnable)
	{
		// Outside shot, hit and catch preparation no unit counts as pitcher, so param4 1
		// conditions fail at every other timing.
		if (_timing == Battle.FightingSpiritActivateTiming.PRE_SHOT
		||	_timing == Battle.FightingSpiritActivateTiming.PRE_HIT
		||	_timing == Battle.FightingSpiritActivateTiming.PRE_CATCH)
		{
			BattleUnit tmpUnit = GetPitcherUnit(reflectEnable);
			if (tmpUnit != null && tmpUnit.M_TeamKey == unit.M_TeamKey && tmpUnit.M_UnitNo == unit.M_UnitNo)
			{
				return true;
			}
		}

		return false;
	}

	
	// 捕手かどうかを判定する reflectEnable falseの場合は履歴の最後の値で判定 通常falseはUI動作中のみ
	private	bool CheckCatcherUnit(BattleUnit unit, Battle.FightingSpiritActivateTiming _timing, bool reflectEnable)
	{
		// Same timing gate for the catcher; param4 2 conditions fail outside these timings too.
		if (_timing == Battle.FightingSpiritActivateTiming.PRE_SHOT
		||	_timing == Battle.FightingSpiritActivateTiming.PRE_HIT
		||	_timing == Battle.FightingSpiritActivateTiming.PRE_CATCH)
		{
			BattleUnit tmpUnit = GetCatcherUnit(reflectEnable);
			if (tmpUnit != null && tmpUnit.M_TeamKey == unit.M_TeamKey && tmpUnit.M_UnitNo == unit.M_UnitNo)
			{
				return true;
			}
		}

		return false;
	}

	// 対象パネル判定
	public bool CheckTargetPanel(BattleSpecialSkillTargetData targetData, int teamKey)
	{
		// Team 0 receives MY_PANEL rows and team 1 OP_PANEL rows; a null row or any other type
		// matches neither.
		if (targetData == null)
		{
			return false;
		}

		switch ((Battle.SkillTargetType)targetData.target_type)
		{
		case Battle.SkillTargetType.MY_PANEL:		// 自チームのPANEL
			if (teamKey == 0)
			{
				return true;
			}
			break;
		case Battle.SkillTargetType.OP_PANEL:		// 相手チームのPANEL
			if (teamKey == 1)
			{
				return true;
			}
			break;
		}

		return false;
	}


	// カットイン対象のデータ取得
	private bool GetParam(Battle.SkillParamType _type, Cosmicball.SkillParamData skillParam, ref Cosmicball.ParamData retData, PropertyData propertyData = null)
	{
		// Adds every parameter row of the given type into retData and reports whether any row was
		// found. retData is not reset, so GetPropertyParam passes one running total shared across
		// all contributing skills.
		bool ret = false;

		foreach (var data in skillParam.param_data)
		{
			if (data.param_type == (int)_type)
			{
				ret = true;

				switch (_type)
				{
				case Battle.SkillParamType.PANEL_BACK:
					// PANEL_BACK sums the chance in param1 but keeps the largest distance in
					// param2: rows (30,2) and (20,5) give (50,5).
					retData.param1 += data.param1;
					if (retData.param2 < data.param2) { retData.param2 = data.param2; }
					break;

				case Battle.SkillParamType.STATUS_CLEAR:		// 状態異常を治す
				case Battle.SkillParamType.PANEL_ZERO:		// 特殊パネル無効
					// Set to 1 rather than summed, so several sources count the same as one.
					retData.param1 = 1;
					break;

				case Battle.SkillParamType.PANEL_ST_BREAK:				//   1:破壊 ---- 破壊
				case Battle.SkillParamType.PANEL_ST_POISON:				//  11:毒 ------ 毒
				case Battle.SkillParamType.PANEL_ST_PARALYSIS:			//  12:麻痺 ---- 麻痺
				case Battle.SkillParamType.PANEL_ST_DON_PASS:			//  13:敵前逃亡 -- 敵前逃亡
				case Battle.SkillParamType.PANEL_ST_UNUSABLE_SKILL:		//  14:特殊封印 -- 特殊封印
				case Battle.SkillParamType.PANEL_ST_DARKNESS:			//  15:暗闇 ------ --- 暗闇
				case Battle.SkillParamType.PANEL_ST_BARRIR:				//  91:バリア ---- バリア
				case Battle.SkillParamType.PANEL_ST_DEATH_WARRANT:		//	92:罪状		   罪状
					// Panel status rows leave param1 alone; CheckPanelStatus compares the summed
					// param2 with a random value and passes param3 and param4 on as turn counts.
					retData.param2 += data.param2;		//発動対象
					retData.param3 += data.param3;		//基礎発動確率
					retData.param4 += data.param4;		//持続ターン
					break;

				default:
					// Every other type sums all four parameters.
					retData.param1 += data.param1;
					retData.param2 += data.param2;
					retData.param3 += data.param3;
					retData.param4 += data.param4;
					break;
				}
			}
		}

		return ret;
	}

	// 発射成功演出
	private void ActivateSkill(Cosmicball.ParamData paramData)
	{
	}

	// スキルパラムデータの取得
	public Cosmicball.SkillParamData GetPropertySkillParamDataIndex(PropertyData data)
	{
		// A non-negative index reads the unit's own slot; otherwise the entry is read as a
		// continue entry and its parent skill's param rows are used.
		if (data.index >= 0)
		{
			return data.unit.GetPropertySkillParamDataIndex(data.index);
		}

		ContinuePropertyData pData = data as ContinuePropertyData;
		if (pData.parentUnit != null && pData.parentIndex >= 0)
		{
			return pData.parentUnit.GetPropertySkillParamDataIndex(pData.parentIndex);
		}
		return null;
	}

	// ターゲットデータの取得
	public BattleSpecialSkillTargetData GetPropertyTargetDataIndex(PropertyData data)
	{
		// Same resolution as the method above, for target rows.
		if (data.index >= 0)
		{
			return data.unit.GetPropertyTargetDataIndex(data.index);
		}
		
		ContinuePropertyData pData = data as ContinuePropertyData;
		if (pData.parentUnit != null && pData.parentIndex >= 0)
		{
			return pData.parentUnit.GetPropertyTargetDataIndex(pData.parentIndex);
		}
		return null;
	}

	// プロパティスキル取得
	public Cosmicball.ParamData GetPropertyParam(Battle.SkillParamType _type, BattleUnit targetUnit, bool reflectEnable = true)
	{
		// Sums one effect type over all entries of both teams that reach targetUnit. An entry must
		// be enabled for the type; non-debuff entries are dropped while their unit has TENSION
		// (regular), SEAL (special) or UNUSABLE_SKILL.
		Cosmicball.ParamData ret = new Cosmicball.ParamData();

		for(int teamKey = 0;teamKey < 2;teamKey++)
		{
			foreach (var data in m_propertyLists[teamKey])
			{
				if (data.unit.removed) continue;

				if (!data.unit.CheckSkillEnable(_type, data.index))
				{
					continue;
				}

				Cosmicball.SkillParamData skillParam = GetPropertySkillParamDataIndex(data);
				if (skillParam == null)
				{
					continue;
				}

				if (!data.debuf)
				{
					if (!data.special)
					{
						if (data.unit.IsStatus(Battle.Status.Type.TENSION))
						{
							continue;
						}
					}
					else
					{
						if (data.unit.IsStatus(Battle.Status.Type.SEAL))
						{
							continue;
						}
					}

					if (data.unit.IsStatus(Battle.Status.Type.UNUSABLE_SKILL))
					{
						continue;
					}
				}

				BattleSpecialSkillTargetData targetData = GetPropertyTargetDataIndex(data);

				// CheckTarget runs for every surviving entry before the branch below, so its DBUF
				// side effects, registering continue entries or disabling slots, happen for every
				// queried type.
				List<BattleUnit> targetList = CheckTarget(data.unit, targetData, reflectEnable, data);
				// Types that BattleUtil.Included places between PANEL_ST_BREAK and PANEL_ST_BARRIR
				// are summed whatever the targets; HOMING counts only skills owned by targetUnit.
				if (BattleUtil.Included((int)_type, (int)Battle.SkillParamType.PANEL_ST_BREAK, (int)Battle.SkillParamType.PANEL_ST_BARRIR))		// パネルステータスを割り当てる特殊スキル効果類
				{
					// PANEL_ST_*は効果発動範囲に出てこないパネルも指定できるので常に取得して放り投げる
					GetParam(_type, skillParam, ref ret, data);
				}
				else if(_type == Battle.SkillParamType.HOMING && targetUnit == data.unit)
				{
					GetParam(_type, skillParam, ref ret, data);
				}
				else
				{
					// Every other type counts only when targetUnit is among the selected targets.
					if (!SearchTarget(targetList, targetUnit))
					{
						continue;
					}
					bool stat = GetParam(_type, skillParam, ref ret, data);
				}
			}
		}

		return ret;
	}

	// プロパティスキル対象チーム判定
	public bool CheckPropertyMyTeam(Battle.SkillParamType _type, BattleUnit targetUnit)
	{
		// Reports whether any entry owned by targetUnit's team has a row of the type, ignoring
		// enable flags, statuses and targets; RunPropertyList uses it to decide the third
		// SetStatus argument.
		for(int teamKey = 0;teamKey < 2;teamKey++)
		{
			foreach (var data in m_propertyLists[teamKey])
			{
				if (data.unit.removed) continue;
				if (data.unit.M_TeamKey != targetUnit.M_TeamKey)
				{
					continue;
				}
	
				Cosmicball.SkillParamData skillParam = GetPropertySkillParamDataIndex(data);
				if (skillParam == null)
				{
					continue;
				}
	
				foreach (Cosmicball.ParamData paramData in skillParam.param_data)
				{
					if(paramData.param_type == (int)_type)
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	// パネルを指定するカウンタスキルの反映
	public void RunPropertyParamPanel(Battle.SkillParamType _type)
	{
		// Applies panel-addressed effects: each enabled entry with a MY_PANEL row changes team 0's
		// panels and with an OP_PANEL row team 1's, using that one skill's summed param1; zero or
		// negative sums change nothing.
		for(int teamKey = 0;teamKey < 2;teamKey++)
		{
			foreach (PropertyData data in m_propertyLists[teamKey])
			{
				Cosmicball.SkillParamData skillParam = GetPropertySkillParamDataIndex(data);
				if (skillParam == null)
				{
					continue;
				}

				if (!data.unit.CheckSkillEnable(_type, data.index))
				{
					continue;
				}

				BattleSpecialSkillTargetData targetData = GetPropertyTargetDataIndex(data);
			
				if (CheckTargetPanel(targetData, 0))
				{
					Cosmicball.ParamData paramData = new Cosmicball.ParamData();
					GetParam(_type, skillParam, ref paramData, data);
					if (paramData.param1 > 0)
					{
						SetTargetParamPanel(_type, targetData, 0, paramData.param1);
					}
				}
				else if (CheckTargetPanel(targetData, 1))
				{
					Cosmicball.ParamData paramData = new Cosmicball.ParamData();
					GetParam(_type, skillParam, ref paramData,data);
					if (paramData.param1 > 0)
					{
						SetTargetParamPanel(_type, targetData, 1, paramData.param1);
					}
				}
			}
		}
	}

	// ゼロスキル中は発動無効化
	public void ClearPropertySkillEnable(Battle.SkillParamType _type, bool enable, bool specialOnlyEnable)
	{
		// Sets the enable flag for this type on every entry that has a matching row;
		// specialOnlyEnable limits it to special entries. The inner break stops after the first
		// matching row of a skill.
		for(int teamKey = 0;teamKey < 2;teamKey++)
		{
			foreach (PropertyData data in m_propertyLists[teamKey])
			{
				if (specialOnlyEnable && ! data.special)
				{
					continue;
				}

				Cosmicball.SkillParamData skillParam = GetPropertySkillParamDataIndex(data);
				if (skillParam == null)
				{
					continue;
				}

				foreach (Cosmicball.ParamData paramData in skillParam.param_data)
				{
					if (paramData.param_type == (int)_type)
					{
						data.unit.SetPropertySkillEnable(_type, data.index, enable);
						break;
					}
				}
			}
		}
	}

	private void SetTargetParamPanel(Battle.SkillParamType _type, BattleSpecialSkillTargetData targetData, int teamKey, int param)
	{
		// The target row's param1 to param4 hold up to four panel numbers; non-positive ones are
		// skipped. PANEL_MUL divides param by 100, so 150 multiplies each listed panel by 1.5.
		if (_type == Battle.SkillParamType.PANEL_PLUS)
		{
			if (targetData.param1 > 0)
			{
				BattleStageManager.AddCosmoField(teamKey, targetData.param1, param);
			}
			if (targetData.param2 > 0)
			{
				BattleStageManager.AddCosmoField(teamKey, targetData.param2, param);
			}
			if (targetData.param3 > 0)
			{
				BattleStageManager.AddCosmoField(teamKey, targetData.param3, param);
			}
			if (targetData.param4 > 0)
			{
				BattleStageManager.AddCosmoField(teamKey, targetData.param4, param);
			}
		}
		else if (_type == Battle.SkillParamType.PANEL_MINUS)
		{
			if (targetData.param1 > 0)
			{
				BattleStageManager.AddCosmoField(teamKey, targetData.param1, -param);
			}
			if (targetData.param2 > 0)
			{
				BattleStageManager.AddCosmoField(teamKey, targetData.param2, -param);
			}
			if (targetData.param3 > 0)
			{
				BattleStageManager.AddCosmoField(teamKey, targetData.param3, -param);
			}
			if (targetData.param4 > 0)
			{
				BattleStageManager.AddCosmoField(teamKey, targetData.param4, -param);
			}
		}
		else if (_type == Battle.SkillParamType.PANEL_MUL)
		{
			if (targetData.param1 > 0)
			{
				BattleStageManager.MulCosmoField(teamKey, targetData.param1, param / 100.0f);
			}
			if (targetData.param2 > 0)
			{
				BattleStageManager.MulCosmoField(teamKey, targetData.param2, param / 100.0f);
			}
			if (targetData.param3 > 0)
			{
				BattleStageManager.MulCosmoField(teamKey, targetData.param3, param / 100.0f);
			}
			if (targetData.param4 > 0)
			{
				BattleStageManager.MulCosmoField(teamKey, targetData.param4, param / 100.0f);
			}
		}
		else if (_type == Battle.SkillParamType.PANEL_ZERO)
		{
			if (targetData.param1 > 0)
			{
				BattleStageManager.ClearCosmoField(teamKey, targetData.param1);
			}
			if (targetData.param2 > 0)
			{
				BattleStageManager.ClearCosmoField(teamKey, targetData.param2);
			}
			if (targetData.param3 > 0)
			{
				BattleStageManager.ClearCosmoField(teamKey, targetData.param3);
			}
			if (targetData.param4 > 0)
			{
				BattleStageManager.ClearCosmoField(teamKey, targetData.param4);
			}
		}
	}

	// 対象ユニットが含まれるか調べる.
	private bool SearchTarget(List<BattleUnit> list, BattleUnit targetUnit)
	{
		foreach (var data in list)
		{
			// Matches by team and slot rather than by reference; a removed targetUnit never
			// matches.
			if (data.M_TeamKey == targetUnit.M_TeamKey && !targetUnit.removed && data.M_UnitNo == targetUnit.M_UnitNo)
			{
				return true;
			}
		}

		return false;
	}

	// 最大HP特殊効果のみ。NetwarTurnFirstHPのときに呼ばれる
	public void RunPropertyMaxHp()
	{
		// Returns at once when no entries are listed; otherwise each unit's MAX_HP sum is added to
		// its property HP bonus.
		if (m_propertyLists[0].Count == 0 && m_propertyLists[1].Count == 0)
		{
			return;
		}
	
		BattleUnit unit = null;
		Cosmicball.ParamData paramData = null;
		for(int teamKey = 0;teamKey < 2;teamKey++)
		{
			for(int unitNo = 0;unitNo < 6;unitNo++)
			{
				unit = BattleManager.GetUnit(teamKey,unitNo);
				
				paramData = GetPropertyParam(Battle.SkillParamType.MAX_HP, unit, true);
				if (paramData.param1 == 0)
				{
					continue;
				}
	
				// The bonus accumulates, so each call adds the sum again; current HP is then set
				// to the maximum.
				unit.addPropertyHpValue += paramData.param1;
				
				// 体力ゲージ描画も反映
				unit.hpNow = unit.hpMax;
			}
		}
	}

	// 関係するものだけ抜き出しているが、r12までのものだともっと簡潔に書けていた(hoge)
	public void RunPropertyList(Battle.FightingSpiritActivateTiming _timing)
	{
		// Returns at once with no entries. Otherwise the last attacking team is processed first,
		// then the last defending team; for each unit HP, statuses, clearing, panel back, fighting
		// spirit and panels are applied, panel change effects shown, and finally the enable flags
		// of each effect type are updated.
		if (m_propertyLists[0].Count == 0 && m_propertyLists[1].Count == 0)
		{
			return ;
		}
	
		//--------------------------------------------------
		bool bHpChange = false;
		bool bChangeSt_PoisonAt = false;
		bool bChangeSt_ParalysisAt = false;
		bool bChangeSt_TensionAt = false;
		bool bChangeSt_DonPassAt = false;
		bool bChangeSt_SealAt = false;
		bool bChangeCosmo = false;
		bool bChangePanelBack = false;
		bool bChangeCfBack = false;
		bool bChangePanelPlus = false;
		bool bChangePanelMinus = false;	// マイナスは一部ハイスコアが改善されたら消す
		//--------------------------------------------------

		Cosmicball.ParamData paramDataTmp;

		//--------------------------------------------------
		int actTeamKey = 0;
		//--------------------------------------------------
		for (int i = 0; i < 2; i++)
		{
			//--------------------------------------------------
			actTeamKey = (i == 0) ? BattlePhase.lastAtkTeamKey : BattlePhase.lastDefTeamKey;
			//--------------------------------------------------

			//--------------------------------------------------
			// 変更前のパネル値を保持
			//--------------------------------------------------
			int[] cosmoFieldList = new int[10];
			// Snapshots panels 1 to 9 into slots 0 to 8 so that this team's panel changes can be
			// shown afterwards.
			for (int j = 1; j <= 9; j++) cosmoFieldList[j - 1] = BattleStageManager.GetCosmoField(actTeamKey,j);

			for (int unitNo = 0; unitNo < 6; unitNo++)
			{
				BattleUnit unit = BattleManager.GetUnit(actTeamKey,unitNo);
				if (unit.removed) continue;

				// HP反映
				paramDataTmp = GetPropertyParam(Battle.SkillParamType.HP, unit, true);
				if (paramDataTmp.param1 != 0)
				{
					ActivateSkill(paramDataTmp);
					int befHpTmp = unit.hpNow;
					// param1 may be negative, which lowers HP instead of raising it.
					unit.hpNow += paramDataTmp.param1;
					int hpDiff = unit.hpNow - befHpTmp;
					BattleManager.Instance.PlayEffect("ef_btl_heel01", unit.transform, Vector3.zero, Quaternion.identity, 0);	// 暫定episode2以降修正予定.
					BattleBallShot.Instance.PopUpRecovery(unit, paramDataTmp.param1);
					BattleUiManager.ChangeTotalDamage(unit);
					bHpChange = true;
				}

				Cosmicball.ParamData paramDataErrTmp = GetPropertyParam(Battle.SkillParamType.ST_ERR_AT, unit, true);
				Cosmicball.ParamData paramDataErrTmp2 = GetPropertyParam(Battle.SkillParamType.ST_ERR_DF, unit, true);

				// 毒
				Cosmicball.ParamData paramDataTmp2 = GetPropertyParam(Battle.SkillParamType.ST_POISON_AT, unit, true);
				Cosmicball.ParamData paramDataTmp3 = GetPropertyParam(Battle.SkillParamType.ST_POISON_DF, unit, true);
				// Chance is attack minus defense: the specific AT sum plus ST_ERR_AT, minus the
				// specific DF sum plus ST_ERR_DF. With 60, 10, 20 and 0 the diff is 50, which
				// succeeds when the drawn value is below 50.
				int diff = paramDataTmp2.param1 + paramDataErrTmp.param1 - (paramDataTmp3.param1 + paramDataErrTmp2.param1);

				// The roll only happens when the specific AT sum is positive; a ST_ERR_AT sum
				// alone never triggers it.
				if (paramDataTmp2.param1 > 0)
				{
					if (diff > BattleUtil.GetRandomValue(0, 100))
					{
						//発射成功演出
						ActivateSkill(paramDataTmp2);
						// At PRE_SHOT the status is queued in m_StatusAfter and applied later by
						// RunPropertyList_After; at other timings it is set at once.
						if (_timing == Battle.FightingSpiritActivateTiming.PRE_SHOT)
						{
							m_StatusAfter.Add(new StatusAfterData(unit, Battle.Status.Type.POISON, true, (!CheckPropertyMyTeam(Battle.SkillParamType.ST_POISON_AT, unit) && !CheckPropertyMyTeam(Battle.SkillParamType.ST_ERR_AT, unit))));
						}
						else
						{
							unit.SetStatus(Battle.Status.Type.POISON, true, (!CheckPropertyMyTeam(Battle.SkillParamType.ST_POISON_AT, unit) && !CheckPropertyMyTeam(Battle.SkillParamType.ST_ERR_AT, unit)));
						}
					}
					// Set even when the roll fails, so the enable flags for this type are cleared
					// on all entries at the end.
					bChangeSt_PoisonAt = true;
				}

				// 麻痺
				paramDataTmp2 = GetPropertyParam(Battle.SkillParamType.ST_PARALYSIS_AT, unit, true);
				paramDataTmp3 = GetPropertyParam(Battle.SkillParamType.ST_PARALYSIS_DF, unit, true);
				diff = paramDataTmp2.param1 + paramDataErrTmp.param1 - (paramDataTmp3.param1 + paramDataErrTmp2.param1);

				if (paramDataTmp2.param1 > 0)
				{
					if (diff > BattleUtil.GetRandomValue(0, 100))
					{
						//発射成功演出
						ActivateSkill(paramDataTmp2);
						if (_timing == Battle.FightingSpiritActivateTiming.PRE_SHOT)
						{
							m_StatusAfter.Add(new StatusAfterData(unit, Battle.Status.Type.PARALYSIS, true, (!CheckPropertyMyTeam(Battle.SkillParamType.ST_PARALYSIS_AT, unit) && !CheckPropertyMyTeam(Battle.SkillParamType.ST_ERR_AT, unit))));
						}
						else
						{
							unit.SetStatus(Battle.Status.Type.PARALYSIS, true, (!CheckPropertyMyTeam(Battle.SkillParamType.ST_PARALYSIS_AT, unit) && !CheckPropertyMyTeam(Battle.SkillParamType.ST_ERR_AT, unit)));
						}
					}
					bChangeSt_ParalysisAt = true;
				}

				// テンパラ
				paramDataTmp2 = GetPropertyParam(Battle.SkillParamType.ST_TENSION_AT, unit, true);
				paramDataTmp3 = GetPropertyParam(Battle.SkillParamType.ST_TENSION_DF, unit, true);
				diff = paramDataTmp2.param1 + paramDataErrTmp.param1 - (paramDataTmp3.param1 + paramDataErrTmp2.param1);

				if (paramDataTmp2.param1 > 0)
				{
					if (diff > BattleUtil.GetRandomValue(0, 100))
					{
						//発射成功演出
						ActivateSkill(paramDataTmp2);
						if (_timing == Battle.FightingSpiritActivateTiming.PRE_SHOT)
						{
							m_StatusAfter.Add(new StatusAfterData(unit, Battle.Status.Type.TENSION, true, (!CheckPropertyMyTeam(Battle.SkillParamType.ST_TENSION_AT, unit) && !CheckPropertyMyTeam(Battle.SkillParamType.ST_ERR_AT, unit))));
						}
						else
						{
							unit.SetStatus(Battle.Status.Type.TENSION, true, (!CheckPropertyMyTeam(Battle.SkillParamType.ST_TENSION_AT, unit) && !CheckPropertyMyTeam(Battle.SkillParamType.ST_ERR_AT, unit)));
						}
					}
					bChangeSt_TensionAt = true;
				}

				// 封
				paramDataTmp2 = GetPropertyParam(Battle.SkillParamType.ST_SEAL_AT, unit, true);
				paramDataTmp3 = GetPropertyParam(Battle.SkillParamType.ST_SEAL_DF, unit, true);
				diff = paramDataTmp2.param1 + paramDataErrTmp.param1 - (paramDataTmp3.param1 + paramDataErrTmp2.param1);

				if (paramDataTmp2.param1 > 0)
				{
					if (diff > BattleUtil.GetRandomValue(0, 100))
					{
						//発射成功演出
						ActivateSkill(paramDataTmp2);
						if (_timing == Battle.FightingSpiritActivateTiming.PRE_SHOT)
						{
							m_StatusAfter.Add(new StatusAfterData(unit, Battle.Status.Type.SEAL, true, (!CheckPropertyMyTeam(Battle.SkillParamType.ST_SEAL_AT, unit) && !CheckPropertyMyTeam(Battle.SkillParamType.ST_ERR_AT, unit))));
						}
						else
						{
							unit.SetStatus(Battle.Status.Type.SEAL, true, (!CheckPropertyMyTeam(Battle.SkillParamType.ST_SEAL_AT, unit) && !CheckPropertyMyTeam(Battle.SkillParamType.ST_ERR_AT, unit)));
						}
					}
					bChangeSt_SealAt = true;
				}

				// 敵前逃亡
				if (_timing == Battle.FightingSpiritActivateTiming.PRE_SHOT)
				{
					// DON_PASS is only rolled at PRE_SHOT and is set at once rather than queued.
					paramDataTmp2 = GetPropertyParam(Battle.SkillParamType.ST_DON_PASS_AT, unit, true);
					paramDataTmp3 = GetPropertyParam(Battle.SkillParamType.ST_DON_PASS_DF, unit, true);
					if (paramDataTmp2.param1 > 0)
					{
						diff = paramDataTmp2.param1 + paramDataErrTmp.param1 - (paramDataTmp3.param1 + paramDataErrTmp2.param1);

						if (diff > BattleUtil.GetRandomValue(0, 100))
						{
							//発射成功演出
							ActivateSkill(paramDataTmp2);
							unit.SetStatus(Battle.Status.Type.DON_PASS, true, (!CheckPropertyMyTeam(Battle.SkillParamType.ST_DON_PASS_AT, unit) && !CheckPropertyMyTeam(Battle.SkillParamType.ST_ERR_AT, unit)));
						}
						bChangeSt_DonPassAt = true;
					}
				}

				//--------------------------------------------------
				// 状態異常解除処理
				//--------------------------------------------------
				paramDataTmp = GetPropertyParam(Battle.SkillParamType.STATUS_CLEAR, unit, true);
				// At PRE_SHOT the clears are queued after any statuses already queued for this
				// unit, so RunPropertyList_After applies them later and they take effect over
				// those.
				if (paramDataTmp.param1 > 0)
				{
					ActivateSkill(paramDataTmp);
					if (_timing == Battle.FightingSpiritActivateTiming.PRE_SHOT)
					{
						m_StatusAfter.Add(new StatusAfterData(unit, Battle.Status.Type.POISON, false, false));
						m_StatusAfter.Add(new StatusAfterData(unit, Battle.Status.Type.PARALYSIS, false, false));
						m_StatusAfter.Add(new StatusAfterData(unit, Battle.Status.Type.TENSION, false, false));
						m_StatusAfter.Add(new StatusAfterData(unit, Battle.Status.Type.SEAL, false, false));
						m_StatusAfter.Add(new StatusAfterData(unit, Battle.Status.Type.DARKNESS, false, false));
						m_StatusAfter.Add(new StatusAfterData(unit, Battle.Status.Type.UNUSABLE_SKILL, false, false));
					}
					else
					{
						unit.SetStatus(Battle.Status.Type.POISON, false, true);
						unit.SetStatus(Battle.Status.Type.PARALYSIS, false, true);
						unit.SetStatus(Battle.Status.Type.TENSION, false, true);
						unit.SetStatus(Battle.Status.Type.SEAL, false, true);
						unit.SetStatus(Battle.Status.Type.DARKNESS, false, true);
						unit.SetStatus(Battle.Status.Type.UNUSABLE_SKILL, false, true);
					}
					// 敵前逃亡は常に即時解除
					unit.SetStatus(Battle.Status.Type.DON_PASS, false, true);
				}

				//--------------------------------------------------
				// パネル反映
				//--------------------------------------------------

				// パネル・パネル後方
				paramDataTmp = GetPropertyParam(Battle.SkillParamType.PANEL_BACK, unit, true);
				if (paramDataTmp.param1 > 0)
				{
					// param1 is the chance and param2 the distance: with 70 the distance is set
					// when the drawn value is below 70.
					if (paramDataTmp.param1 > BattleUtil.GetRandomValue(0, 100))
					{
						ActivateSkill(paramDataTmp);
						BattleBallShot.panelBackDist = paramDataTmp.param2;
					}
					bChangePanelBack = true;
				}
				paramDataTmp = GetPropertyParam(Battle.SkillParamType.PANEL_BACK_OFF, unit, true);
				if (paramDataTmp.param1 > 0)
				{
					if (paramDataTmp.param1 > BattleUtil.GetRandomValue(0, 100))
					{
						ActivateSkill(paramDataTmp);
						// PANEL_BACK_OFF resets the distance; bChangeCfBack only turns true when a
						// PANEL_BACK sum was seen earlier in this run.
						BattleBallShot.panelBackDist = 0;
					}
					if (bChangePanelBack) bChangeCfBack = true;
				}

				//--------------------------------------------------
				// コスモ反映
				//--------------------------------------------------
				if (!bChangeCosmo)
				{
					// Only the first unit with a non-zero COSMO_UP sum has it queued in a run;
					// later units are skipped because bChangeCosmo stays set.
					paramDataTmp = GetPropertyParam(Battle.SkillParamType.COSMO_UP, unit, true);
					if (paramDataTmp.param1 != 0)
					{
						ActivateSkill(paramDataTmp);

						// +++ 2017.01.17 CI.51 闘気反映の事前演出化 +++ //
						BattleUiManager.PreserveChangeFightingSpirit(unit.M_TeamKey,paramDataTmp.param1,0.0f, Battle.CosmoChangeType.NORMAL_ADD);
						// ---------------------------------------------------- //

						bChangeCosmo = true;
					}
				}

				// パネル強化
				paramDataTmp = GetPropertyParam(Battle.SkillParamType.PANEL_PLUS, unit, true);
				if (paramDataTmp.param1 > 0)
				{
					// Raises the unit's own home panel by the summed value.
					BattleStageManager.AddCosmoField(unit.M_TeamKey, unit.M_HomePanel, paramDataTmp.param1);
				}
				if (!bChangePanelPlus)
				{
					// 対象パネルの計算
					RunPropertyParamPanel(Battle.SkillParamType.PANEL_PLUS);

					// The flag is never reset within the run, so the panel-addressed pass runs
					// once, during the first unit processed; RunPropertyParamPanel covers both
					// teams itself.
					bChangePanelPlus = true;
				}

				// パネル弱化
				// マイナスはr18からハイスコアは出ない方針になったのでハイスコア無し
				paramDataTmp = GetPropertyParam(Battle.SkillParamType.PANEL_MINUS, unit, true);
				if (paramDataTmp.param1 > 0)
				{
					// Lowers the unit's own home panel; the panel-addressed pass below is also
					// limited to one run per call by its flag.
					BattleStageManager.AddCosmoField(unit.M_TeamKey, unit.M_HomePanel, -paramDataTmp.param1);
				}
				if (!bChangePanelMinus)
				{
					// 対象パネルの計算
					RunPropertyParamPanel(Battle.SkillParamType.PANEL_MINUS);

					bChangePanelMinus = true;
				}


				// パネル無効
				paramDataTmp = GetPropertyParam(Battle.SkillParamType.PANEL_ZERO, unit, true);
				// Clears the unit's home panel; the panel-addressed PANEL_ZERO pass that follows
				// runs for every unit because no flag guards it.
				if (paramDataTmp.param1 > 0)
				{
					BattleStageManager.ClearCosmoField(unit.M_TeamKey, unit.M_HomePanel);
				}
				// パネルを直接指定するカウンタ
				RunPropertyParamPanel(Battle.SkillParamType.PANEL_ZERO);
				// ---------------------------------------------------- //

				//--------------------------------------------------
				// パネル判定
				//--------------------------------------------------
				CheckPanelStatus(unit, _timing);
			}

			//--------------------------------------------------
			// パネル値の変化演出
			//--------------------------------------------------
			for (int j = 1; j <= 9; j++)
			{
				// The difference is computed as before minus after. A negative value means the
				// panel rose, so RED (plus) is played. For example, 10 then 15 gives -5, which plays RED.
				int cfDiff = cosmoFieldList[j - 1] - BattleStageManager.GetCosmoField(actTeamKey, j);
				if (cfDiff != 0)
				{
					BattleStageManager.PlayCfEffect(actTeamKey, j, (cfDiff < 0) ? Battle.CfEffectType.RED : Battle.CfEffectType.BLUE);
				}
			}
			// Both teams' fields are refreshed when either panel flag is set, which after the
			// first unit is true for every team pass.
			if (bChangePanelPlus || bChangePanelMinus)
			{
				BattleStageManager.UpdateCosmoField(0);
				BattleStageManager.UpdateCosmoField(1);
				BattleStageManager.ViewFieldEffect(true);
			}
		}

		// HP反映.
		if (bHpChange)
		{
			// After a run each type's enable flags are cleared: on all entries when the effect was
			// processed, otherwise only on special entries, so unused regular skills keep their
			// flag for a later timing.
			ClearPropertySkillEnable(Battle.SkillParamType.HP,false, false);
		}
		else
		{
			ClearPropertySkillEnable(Battle.SkillParamType.HP, false, true);
		}
		// 毒.
		if (bChangeSt_PoisonAt)
		{
			ClearPropertySkillEnable(Battle.SkillParamType.ST_POISON_AT, false, false);
		}
		else
		{
			ClearPropertySkillEnable(Battle.SkillParamType.ST_POISON_AT, false, true);
		}
		// 麻痺.
		if (bChangeSt_ParalysisAt)
		{
			ClearPropertySkillEnable(Battle.SkillParamType.ST_PARALYSIS_AT, false, false);
		}
		else
		{
			ClearPropertySkillEnable(Battle.SkillParamType.ST_PARALYSIS_AT, false, true);
		}
		// テンパラ.
		if (bChangeSt_TensionAt)
		{
			ClearPropertySkillEnable(Battle.SkillParamType.ST_TENSION_AT, false, false);
		}
		else
		{
			ClearPropertySkillEnable(Battle.SkillParamType.ST_TENSION_AT, false, true);
		}
		// 敵前逃亡.
		if (bChangeSt_DonPassAt)
		{
			ClearPropertySkillEnable(Battle.SkillParamType.ST_DON_PASS_AT, false, false);
		}
		else
		{
			ClearPropertySkillEnable(Battle.SkillParamType.ST_DON_PASS_AT, false, true);
		}
		// 封.
		if (bChangeSt_SealAt)
		{
			ClearPropertySkillEnable(Battle.SkillParamType.ST_SEAL_AT, false, false);
		}
		else
		{
			ClearPropertySkillEnable(Battle.SkillParamType.ST_SEAL_AT, false, true);
		}
		// コスモ.
		if (bChangeCosmo)
		{
			ClearPropertySkillEnable(Battle.SkillParamType.COSMO_UP, false, false);
		}
		else
		{
			ClearPropertySkillEnable(Battle.SkillParamType.COSMO_UP, false, true);
		}
		// パネル・パネル後方.
		if (bChangePanelBack)
		{
			ClearPropertySkillEnable(Battle.SkillParamType.PANEL_BACK, false, false);
		}
		else
		{
			ClearPropertySkillEnable(Battle.SkillParamType.PANEL_BACK, false, true);
		}
		// パネル・パネル後方 (解除).
		if (bChangeCfBack)
		{
			ClearPropertySkillEnable(Battle.SkillParamType.PANEL_BACK_OFF, false, false);
		}
		else
		{
			ClearPropertySkillEnable(Battle.SkillParamType.PANEL_BACK_OFF, false, true);
		} 

		// キャッチ参照用
		RunPropertyList_After(_timing);
	}

	//パネル判定
	private	void CheckPanelStatus(BattleUnit tmpUnit, Battle.FightingSpiritActivateTiming _timing)
	{
		// 2018.01.17 異常状態変化演出の事前演出化
		// ・パネル異常・投手時にのみ使用

		// 異常はパネルが変化するので、打者/狙撃側に適応されない.
		if (_timing == Battle.FightingSpiritActivateTiming.PRE_SHOT && BattlePhase.lastAtkTeamKey == tmpUnit.M_TeamKey)
		{
			// Only at PRE_SHOT, for a unit of the last attacking team that is the reserved pitcher
			// (second-to-last throw entry equal to its clogsNo) and not isSpecial, each panel
			// status type is rolled and a success recorded against the defending team's assigned
			// throw panel.
			BattleCommand nowRes = BattleManager.GetReservationCommand(BattlePhase.lastAtkTeamKey);
			if (nowRes != null && nowRes.throw_unit_no != null && nowRes.throw_unit_no.Length >= 2 && nowRes.throw_unit_no[nowRes.throw_unit_no.Length-2] == tmpUnit.clogsNo && !tmpUnit.isSpecial)
			{
				// The loop walks every integer value from the first to the last of these two enum
				// members, inclusive.
				int FIRST_PARAMTYPE_MINE  = (int)Battle.SkillParamType.PANEL_ST_BREAK;
				int LAST_PARAMTYPE_MINE   = (int)Battle.SkillParamType.PANEL_ST_BARRIR;

				Cosmicball.ParamData paramData = null;

				// Battle.SkillParamType.PANEL_ST_BREAK <--> Battle.SkillParamType.PAHEL_ST_BARRIR
				for (int _paramType = FIRST_PARAMTYPE_MINE; _paramType <= LAST_PARAMTYPE_MINE; _paramType++)
				{
					// 射手のみに限定しない(トレイルブレイザー対応)
					paramData = GetPropertyParam((Battle.SkillParamType) _paramType, tmpUnit, true);

					if ((0 < paramData.param2) && 0 < BattleManager.lastThrowAssginPanel)
					{
						int _randVal = BattleUtil.GetRandomValue(0, 100); 
						// Succeeds when the summed param2 is at least the drawn value: 40 against
						// 35 gives 5 and records the status; a zero param2 or no assigned panel
						// skips the roll.
						int _diffVal = paramData.param2 - _randVal; 

						if(0 <= _diffVal)
						{
							// PANEL_ST_BREAK～PANEL_ST_BARRIRを0～20に置き換え
							int panel_physical_key = 0;
							panel_physical_key = BattleUtil.TransformPanelStatusKey((Battle.SkillParamType)_paramType);

							// +++ 2017.01.17 CI.52 パネル異常の事前演出化 +++ //
							SetPreservePanelStatus(BattlePhase.lastDefTeamKey,
							                       BattleManager.lastThrowAssginPanel,
							                       panel_physical_key,
							                       paramData.param3,
							                       paramData.param4);
							// ---------------------------------------------------- //
						}
					}
				}
			}
		}
	}

	// +++ 2017.01.17 CI.52 パネル異常の事前演出化 +++ //
	// 設定関数
	private void SetPreservePanelStatus(int _teamKey,      // チームキー
	                                    int _panelNo,      // パネル番号
	                                    int _panelSt,      // パネルステータス
	                                    int _turnNumPanel, // パネル状態の残りターン数
	                                    int _turnNumUnit   // ユニットが受けたパネル状態の残りターン数
	                                    )
	{
		// The list is created on first use; PlayPreservedPanelStatus reads null as nothing
		// recorded.
		if(m_PreservePanelStatusInfo == null)
		{
			m_PreservePanelStatusInfo = new List<PreservePanelStatus>();
		}

		// メンバー追加する.
		m_PreservePanelStatusInfo.Add(new PreservePanelStatus(_teamKey,
		                                                      _panelNo,
		                                                      _panelSt,
		                                                      _turnNumPanel,
		                                                      _turnNumUnit));
		return;
	}

	// 演出再生関数
	public void PlayPreservedPanelStatus()
	{
		// 変更がなければ止める
		if(m_PreservePanelStatusInfo == null) return;

		// 前回格納した状態を再現する.
		int num = m_PreservePanelStatusInfo.Count;
		PreservePanelStatus _status = null;
		// Replays in recording order, so a later record for the same panel is applied after an
		// earlier one.
		for(int i = 0; i < num; i++)
		{
			_status = m_PreservePanelStatusInfo[i];
			BattleStageManager.SetStatus(_status.m_TeamKey,
			                             _status.m_PanelNo,
			                             _status.m_PanelSt,
			                             _status.m_TurnNumPanel,
			                             _status.m_TurnNumUnit,
			                             true);
		}
		// A new empty list replaces the played one, so each record is played once.
		m_PreservePanelStatusInfo = new List<PreservePanelStatus>();
	}
	// ---------------------------------------------------- //

	// キャッチ参照用
	private	void RunPropertyList_After(Battle.FightingSpiritActivateTiming _timing)
	{
		// Applies queued status changes in the order queued, only at PRE_CATCH or PRE_HIT; at any
		// other timing the queue is kept for later.
		switch (_timing)
		{
		case Battle.FightingSpiritActivateTiming.PRE_CATCH:
		case Battle.FightingSpiritActivateTiming.PRE_HIT:
			// 解除は遅延処理
			foreach (var data in m_StatusAfter)
			{
				if (data.unit != null)
				{
					data.unit.SetStatus(data.type, data.active,data.highScoreCountEnable);
				}
			}
			m_StatusAfter.Clear();
			break;
		}
	}

	// 再確認用チェック
	public bool CheckPropertyList(BattleUnit unit, int index)
	{
		// Compares unit by reference and index exactly, within the unit's own team list.
		foreach (var data in m_propertyLists[unit.M_TeamKey])
		{
			if (data.unit == unit && data.index == index)
			{
				return true;
			}
		}

		return false;
	}

	// 再確認用チェック
	public bool CheckContinuePropertyList(BattleUnit unit,BattleUnit parentUnit,int parentIndex)
	{
		// Duplicate test for continue entries, within the affected unit's team list.
		foreach (var data in m_continuePropertyLists[unit.M_TeamKey])
		{
			if (data.parentUnit == parentUnit && data.parentIndex == parentIndex && data.unit == unit)
			{
				return true;
			}
		}

		return false;
	}
	//===============================================================================================

	// カットイン開始
	public bool CutInStart(Battle.CutInType _type, BattleUnit unit, BattleUnit targetUnit = null)
	{
		// Wraps one unit as the first list with no second list.
		return CutInStart(_type, new BattleUnit[] { unit }, null, targetUnit);
	}
	public bool CutInStart(Battle.CutInType _type, BattleUnit[] unitList1, BattleUnit[] unitList2, BattleUnit targetUnit = null)
	{
		bool ret = true;

		// A call while a cut-in is playing is logged and refused without changing any state.
		if (isPlaying)
		{
			BattleDebug.LogError("カットイン中にカットインを呼び出しました");
			return false;
		}

		m_Type = _type;
		m_Playing = true;

		m_UnitList[0] = unitList1;
		m_UnitList[1] = unitList2;

		m_SkillDatas[0] = null;
		m_SkillDatas[1] = null;

		// Both counts restart at zero; EndCutIn raises the end count as each cut-in finishes.
		m_CutInCount = 0;
		m_CutInEndCount = 0;
		m_TargetUnit = targetUnit;

		//--------------------------------------------------
		// Cosmicball 対応
		//--------------------------------------------------
		if (unitList1 != null)
		{
			foreach (BattleUnit unit in unitList1) {
				BattleUiManager.ClearFightingSpirit(unit);
			}
		}
		if (unitList2 != null)
		{
			foreach (BattleUnit unit in unitList2) {
				BattleUiManager.ClearFightingSpirit(unit);
			}
		}
		//--------------------------------------------------

		BattleUnit cameraTargetUnit = null;

		for (int i = 0; i < 2; i++)
		{
			BattleUnit[] tgtUnitList;

			if (i == 0)
			{
				tgtUnitList = unitList1;
			}
			else
			{
				tgtUnitList = unitList2;
			}

			// Each side's team key is taken from its first unit and the controller slot from the
			// list length minus one.
			if (tgtUnitList != null && tgtUnitList.Length > 0)
			{
				int teamKey = tgtUnitList[0].M_TeamKey;
				int index = tgtUnitList.Length - 1;

				m_SkillDatas[i] = new BattleSpecialSkillData[tgtUnitList.Length];
				for (int j = 0; j < tgtUnitList.Length; j++)
				{
					// Each unit's special skill is read at the first entry of its level array.
					m_SkillDatas[i][j] = 
						BattleSpecialSkill.GetSkillData(tgtUnitList[j].specialSkillId, tgtUnitList[j].specialSkillLevel[0]);
				}

				//--------------------------------------------------
				// 仕様調整対応
				// カットイン再生直前に、カットイン化の設定が無い特殊スキルは
				// 発動値は返却
				//--------------------------------------------------
				if (m_SkillDatas[i][0].cut_in_type == 0)
				{
					// When the lead skill has no cut-in (cut_in_type 0) the injected fighting
					// spirit is taken back: only team 1 with a positive amount gets a negative
					// change queued, other cases log the pair.
					int injectCosmo = tgtUnitList[0].GetAndResetInjectFightingSpirit();
					if ((teamKey != 1) || (injectCosmo<=0))
					{
						BattleDebug.LogError("(teamKey,injectedCosmo) = ( " + teamKey +","+ injectCosmo +")");
					}
					else
					{
						//--------------------------------------------------
						// 発動後闘気のロールバック
						//--------------------------------------------------
						BattleUiManager.PreserveChangeFightingSpirit( 1, -injectCosmo,0.0f,Battle.CosmoChangeType.NORMAL_ADD);

					}
					
				}

				//--------------------------------------------------
				// カットインが実装されている場合のみカットイン全体の再生
				//--------------------------------------------------
				if (m_SkillDatas[i][0].cut_in_type != 0)
				{
					// A missing controller makes the method return false, but processing goes on
					// and the cut-in count is not raised.
					if (m_BattleCutIns[teamKey, index] != null)
					{
						m_BattleCutIns[teamKey, index].SetData(tgtUnitList, m_SkillDatas[i], EndCutIn);
						m_CutInCount++;

						cameraTargetUnit = tgtUnitList[0];
						if (tgtUnitList[0].injectFightingSpirit < 1)
						{
							BattleDebug.LogError("injecCosmo = 0");
						}
						// Team 0's injected spirit is reset and a cut-in battle record added; team
						// 1's is subtracted from its displayed spirit as it is reset.
						if (0 == teamKey) // 攻撃側
						{
							//--------------------------------------------------
							// 特殊弾協力者の記録
							//--------------------------------------------------
							Cosmicball.RuntimeData.AddBattleRecord(Cosmicball.RuntimeData.BattleRecordId.CUTIN);
							//--------------------------------------------------

							tgtUnitList[0].GetAndResetInjectFightingSpirit();
						}
						else // 守備側
						{
							//--------------------------------------------------
							// 発動後の闘気を画面上に反映
							//--------------------------------------------------
							BattleUiManager.PreserveChangeFightingSpirit(1,
							                                             -tgtUnitList[0].GetAndResetInjectFightingSpirit(),
							                                             0.0f,
							                                             Battle.CosmoChangeType.NORMAL_ADD);

						}
						//-------------------------------
					}
					else
					{
						BattleDebug.Log("カットインプレハブが見つかりません。:[" + teamKey + "," + index + "]");
						ret = false;
					}
				}

				//--------------------------------------------------
				// ボイス再生
				//--------------------------------------------------
				switch (m_Type) {
					// PRE_ACTION plays the buff voice when the skill targets only the user itself,
					// otherwise the recovery voice; PRE_SHOT plays the shot voice.
					case Battle.CutInType.PRE_ACTION:
						BattleSpecialSkillTargetData targetData = tgtUnitList[0].GetPropertyTargetDataIndex(0);
						// No property entry is passed, so DBUF target types select nobody here.
						List<BattleUnit> targetList = CheckTarget(tgtUnitList[0], targetData, true);
						if ((targetList != null) && (targetList.Count == 1) && (targetList[0] == tgtUnitList[0])) {
							tgtUnitList[0].VoicePlay(CharaVoiceList.EVoiceType.eSBuff);
						} else {
							tgtUnitList[0].VoicePlay(CharaVoiceList.EVoiceType.eSRecovery);//@r29 2/21
						}
						break;
					case Battle.CutInType.PRE_SHOT:
						tgtUnitList[0].VoicePlay(CharaVoiceList.EVoiceType.eSShot);
						break;
				}

				// Each unit's effect data is rebuilt from the lead skill, a cut-in effect started
				// and its skill color reset.
				foreach (BattleUnit data in tgtUnitList)
				{
					data.ClearEffectData();
					SetEffectData(m_SkillDatas[i][0], data);
					
					// と、一時的にダミー入れとく。
					data.PlayEffect(BattleEffectData.TYPE.CUTIN, data, Vector3.zero, Quaternion.identity, true);

					// 色クリア
					BattleUiManager.SetSkillColor(data.M_TeamKey, data.M_UnitNo, 0, 1, Battle.FightingSpiritActivateTiming.NONE);
				}
			}
		}

		//--------------------------------------------------
		// とりあえず動かしてみる.
		BattlePhase.ChangePhase(BattlePhase.Type.ACTION_SKILL_RUN);
		// Game speed 0 holds the battle while the cut-in plays; SetAction sets it back to 1.
		BattleManager.SetGameSpeed(0.0f);
		BattleDebug.Log("カットイン開始");

		if (m_CutInCount > 0)
		{
			// The camera follows the lead unit of the last side that started a cut-in.
			BattleCameraManager.PlayCamera(cameraTargetUnit.M_TeamKey, cameraTargetUnit.transform.localPosition);
		}

		// With no cut-in started, EndCutIn is called at once and its count check (1 >= 0) runs the
		// follow-up immediately.
		if (m_CutInCount <= 0)
		{
			EndCutIn();
		}

		// とりあえず.
		ElveVia.SEPlayer.PlayOneShot("se_033_battle_skillrun");
		return ret;
	}

	// カットイン終了イベント
	public bool EndCutIn()
	{
		// Each finished cut-in reports here; the follow-up runs once the end count reaches the
		// start count, so two cut-ins trigger it on the second call.
		m_CutInEndCount++;

		if (m_CutInEndCount >= m_CutInCount)
		{
			bool actionSet = false;
			for (int i = 0; i < 2; i++)
			{
				// Sides given no units were left null by CutInStart and are skipped.
				if (m_SkillDatas[i] == null ||  m_SkillDatas[i][0] == null)
				{
					continue;
				}

				// cut_in_type 2 plays a cut scene, which calls SetAction when it ends. Other types
				// call SetAction here, once for both teams, as it serves both.
				if (m_SkillDatas[i][0].cut_in_type == 2)
				{// カットイン後にカットシーン再生
					
					// Cut-scene members are chosen from the scene's unit group around the side's
					// first unit; EndCutScene is passed as the callback and calls SetAction when
					// the scene ends.
					BattleSpecialSkillSceneData tmpSceneData = BattleSpecialSkill.GetScenes( m_SkillDatas[i][0].cut_scene_id );
					BattleUnit[] tmpUnits = BattleSpecialSkill.GetCutSceneMember(tmpSceneData.unit_group_id, m_UnitList[i][0] );
					BattleDebug.Log("カットシーンの再生開始");
					CreateCutScene( tmpSceneData.scene_resource , tmpSceneData.scene_resource_map , tmpUnits, EndCutScene);
				}
				else
				{// カットインアクションの表示
					// SetAction is called at most once here, even when both sides reach this
					// branch.
					if (!actionSet)
					{
						actionSet = true;
						SetAction();
					}
				}
			}
		}

		return true;
	}

	//===============================================================================================

	// カットシーンのカメラパス取得
	private string GetCutSceneCameraPath(string cutSceneName, int num)
	{
		// A scene name x with two units gives CutScene/x/cs_cam_x02; the count picks the camera
		// variant.
		return "CutScene/" + cutSceneName + "/cs_cam_" + cutSceneName + num.ToString("00");
	}

	// 配置データパス取得
	private string GetCutScenePosPath(string cutSceneName)
	{
		return "CutScene/" + cutSceneName + "/cs_pos_" + cutSceneName;
	}

	// モーションコントローラパス取得
	private string GetCutSceneMotPath(string cutSceneName)
	{
		return "CutScene/" + cutSceneName + "/cs_animator_" + cutSceneName;
	}

	// マップパス取得
	private string GetCutSceneMapPath(string cutSceneName)
	{
		return "CutScene/Map/cs_map_" + cutSceneName;
	}

	// モーションのセット
	private void SetMotion(Battle.BoneType boneType, int num, int no, UnitBase unit)
	{
		// Each bone type sets its own pair of animator integers, named by prefix, to the unit
		// count and slot; unlisted bone types set nothing.
		Animator animator = unit.GetAnimator();
		switch (boneType)
		{
		case Battle.BoneType.HUMAN:
			animator.SetInteger("hm_motion_num", num);
			animator.SetInteger("hm_motion_no", no);
			break;
		case Battle.BoneType.BEAST_MAN:
			animator.SetInteger("bm_motion_num", num);
			animator.SetInteger("bm_motion_no", no);
			break;
		case Battle.BoneType.HEAVY_WEGHIT:
			animator.SetInteger("hw_motion_num", num);
			animator.SetInteger("hw_motion_no", no);
			break;
		case Battle.BoneType.FLOATING:
			animator.SetInteger("fl_motion_num", num);
			animator.SetInteger("fl_motion_no", no);
			break;
		case Battle.BoneType.MULTI_LEG:
			animator.SetInteger("ml_motion_num", num);
			animator.SetInteger("ml_motion_no", no);
			break;
		case Battle.BoneType.SNAKE_MAN:
			animator.SetInteger("sm_motion_num", num);
			animator.SetInteger("sm_motion_no", no);
			break;
		case Battle.BoneType.HORSE_HUMAN:
			animator.SetInteger("hh_motion_num", num);
			animator.SetInteger("hh_motion_no", no);
			break;
		case Battle.BoneType.BOUND_MOTION:
			animator.SetInteger("bo_motion_num", num);
			animator.SetInteger("bo_motion_no", no);
			break;
		}
	}

	// カットシーンの演出作成
	public void CreateCutScene(string cutSceneName, string cutMapName, UnitBase[] unitList, System.Func<bool> func)
	{
		// Instantiates camera, map and placement prefabs, returning early when one is missing,
		// then moves each unit onto its placement node while saving parent, position, direction
		// and controller for EndCutScene, hides the ball marker and starts the camera animation
		// with func as its end callback.
		int num = unitList.Length;

		//--------------------------------------------------
		// カメラ
		//--------------------------------------------------
		GameObject cutSceneCameraObj = CMNUtil.InstantiatePrefub(GetCutSceneCameraPath(cutSceneName,num), "cs_cam_" + cutMapName);
		if (cutSceneCameraObj == null)
		{
			BattleDebug.Log("カメラファイルがありません。:" + GetCutSceneCameraPath(cutSceneName, num));
			return;
		}

		// カットイン実行に必要な情報を取得
		m_CutSceneAnimCtrl = cutSceneCameraObj.GetComponent<DWAnimation>();
		m_CutSceneCamera = cutSceneCameraObj.GetComponent<Camera>();
		// バトルメインカメラと兼用
		m_CutSceneCamera.clearFlags = CameraClearFlags.Nothing;
		m_CutSceneCamera.cullingMask = 1 << gameObject.layer;
		// BGのカメラはその一つ手前
		m_CutSceneCamera.depth = CAMERA_DEPTH;

		cutSceneCameraObj.transform.parent = transform;

		//--------------------------------------------------
		// 背景カメラ
		//--------------------------------------------------
		GameObject cutSceneCameraBG = new GameObject(CAMERA_BG_NAME);
		cutSceneCameraBG.transform.parent = cutSceneCameraObj.transform;
		cutSceneCameraBG.SetLayer(gameObject.layer);
		m_CutSceneCameraBG = cutSceneCameraBG.AddComponent<Camera>();
		// Addition binds tighter than the shift, so this is 1 << (layer + 1), the layer the map is
		// put on.
		m_CutSceneCameraBG.cullingMask = 1 << gameObject.layer + 1;
		m_CutSceneCameraBG.depth = CAMERA_DEPTH - 1;

		//--------------------------------------------------
		// マップ
		//--------------------------------------------------
		GameObject cutSceneMapObj = CMNUtil.InstantiatePrefub(GetCutSceneMapPath(cutSceneName), "cs_map_" + cutMapName);
		if (cutSceneMapObj == null)
		{
			BattleDebug.Log("マップファイルがありません。:" + GetCutSceneMapPath(cutSceneName));
			return;
		}
		cutSceneMapObj.transform.parent = transform;
		cutSceneMapObj.transform.localPosition = Vector3.zero;
		cutSceneMapObj.transform.localScale = Vector3.one;
		cutSceneMapObj.SetLayer(gameObject.layer + 1);

		//--------------------------------------------------
		// ユニット配置
		//--------------------------------------------------
		GameObject cutSceneObj = CMNUtil.InstantiatePrefub(GetCutScenePosPath(cutSceneName), "cs_pos_" + cutSceneName);
		if (cutSceneObj == null)
		{
			BattleDebug.Log("配置ファイルがありません。:" + GetCutScenePosPath(cutSceneName));
			return;
		}
		cutSceneObj.transform.parent = transform;
		cutSceneObj.transform.localPosition = Vector3.zero;
		cutSceneObj.transform.localScale = Vector3.one;
		cutSceneObj.SetLayer(gameObject.layer);

		// Placement nodes are looked up under the root for this unit count.
		GameObject rootObj = CMNUtil.SearchGroupChild(POS_ROOT_NAME + num.ToString("00"), cutSceneObj.transform);

		for (int i = 0; i < num; i++)
		{
			GameObject charaObj = CMNUtil.SearchGroupChild(POS_CHARA_NAME + num.ToString("00") + "_" + (i + 1).ToString("00"), rootObj.transform);

			// A slot without a matching node keeps its unit in place and out of the cut-scene
			// list.
			if (charaObj != null)
			{
				UnitBase unit = unitList[i];
				m_OldParent[i] = unit.transform.parent;
				m_OldUnitPos[i] = unit.transform.localPosition;
				m_OldUnitRot[i] = unit.GetDirection();
				unit.transform.parent = charaObj.transform;
				unit.transform.localPosition = Vector3.zero;
				// Units face direction 90 and the component is disabled, so Unity stops calling
				// its Update while the scene plays.
				unit.SetDirection(90);
				unit.enabled = false;

				// レイヤー修正
				unit.gameObject.SetLayer(gameObject.layer);

				// ChangeController returns the controller it replaced, which EndCutScene puts
				// back.
				m_OldUnitMotCtrl[i] = unit.ChangeController(GetCutSceneMotPath(cutSceneName));

				// 暫定でスピードを元に戻す
				unit.SetMotionSpeed(1.0f);

				// モーションのセット
				SetMotion((Battle.BoneType)unit.boneType, num, (i + 1), unit);

				m_CutSceneUnitList.Add(unit);
			}
		}

		// ボール隠す
		if ((BattleBall.ballOwnerMark) != null)
		{
			(BattleBall.ballOwnerMark).gameObject.SetActive(false);
		}

		// カメラアニメーションにあわせて、遅延処理で戻るように
		m_CutSceneAnimCtrl.PlayAnimationExpire(cutSceneCameraObj.animation.clip.name, false, func);

		SetActiveAll(false);
	}

	/// <summary>
	/// While a cut scene is active, keeps the background camera's field of view equal to the
	/// animated camera's and moves each unit's shadow under its foot bone, keeping the shadow's own
	/// height.
	/// </summary>
	public void Update()
	{
		if (m_CutSceneAnimCtrl)
		{
			if (m_CutSceneAnimCtrl.gameObject.activeInHierarchy)
			{
				if (m_CutSceneCameraBG && m_CutSceneCamera)
				{
					m_CutSceneCameraBG.fieldOfView = m_CutSceneCamera.fieldOfView;
					
					foreach (var unit in m_CutSceneUnitList)
					{
						var footTransform = CMNUtil.SearchGroupChild(FOOT_BONE_NAME, unit.transform).transform;
						unit.shadow.transform.position = new Vector3(footTransform.position.x, unit.shadow.transform.position.y, footTransform.position.z); 
					}
				}
			}
		}
	}

	// カットシーンの演出終了
	public bool EndCutScene()
	{
		// Restores units in the order they were added, reading the saved arrays with the same
		// counter, and resets each layer to Unit.
		BattleDebug.Log("カットシーンの再生終了");

		// 復元
		int count = 0;

		foreach (var unit in m_CutSceneUnitList)
		{
			unit.transform.parent = m_OldParent[count];
			unit.transform.localPosition = m_OldUnitPos[count];
			unit.SetDirection(m_OldUnitRot[count]);

			// レイヤー修正
			unit.gameObject.SetLayer(LayerMask.NameToLayer("Unit"));

			unit.ChangeController(m_OldUnitMotCtrl[count]);

			// 影の回復
			unit.shadow.transform.position = Vector3.zero;

			unit.enabled = true;
			count++;
		}
		
		m_CutSceneUnitList.Clear();

		// ボール表示
		if ((BattleBall.ballOwnerMark) != null)
		{
			(BattleBall.ballOwnerMark).gameObject.SetActive(true);
		}

		// カットシーン用のリソース開放
		// 開始時に生成したオブジェクトは削除します
		foreach (Transform child in transform)
		{
			// Children holding BattleEffectData, created by SetEffectData, are kept; the camera,
			// map and placement objects created for the scene are destroyed.
			if (child.GetComponent<BattleEffectData>() != null) continue;
			Destroy(child.gameObject);
		}

		// いろいろ復活
		SetActiveAll(true);

		//--------------------------------------------------
		// カットインカットシーンシーケンス再生後のシーケンス状態 (シーケンス再組み込み関連対応 r16)
		//--------------------------------------------------
		SetAction();
		//--------------------------------------------------

		return true;
	}

	//===============================================================================================

	// 各アクティブの設定
	public void SetActiveAll(bool enable)
	{
	}

	// 本番の-------------------------------------------------------------------
	public void SetAction()
	{
        // The type is read before m_Type is reset, because the switch below needs it after the
        // manager is marked idle.
        Battle.CutInType tmpType = m_Type;	// @r18 Bug-fix (Event GreatCosmicBlast targetUnit -> null-object referensce exception)
		BattleManager.SetGameSpeed(1.0f);	// @NU


		m_Type = Battle.CutInType.NONE;
		m_Playing = false;

		//--------------------------------------------------
		// ターゲットの方向を向いて演出
		//--------------------------------------------------

		for(int teamKey = 0; teamKey < 2; teamKey++)
		{
			if (m_SkillDatas[teamKey] == null || m_SkillDatas[teamKey][0] == null)
			{
				continue;
			}

			// With a target unit, each side's units play a motion effect rotated to face it.
			if (m_TargetUnit != null)
			{
				foreach (var unit in m_UnitList[teamKey])
				{
					unit.PlayEffect(BattleEffectData.TYPE.MOTION, unit, Vector3.zero, Quaternion.LookRotation((m_TargetUnit.unitPosition - unit.unitPosition)), true);
				}
			}


		}

		switch (tmpType)
		{
		case Battle.CutInType.PRE_ACTION:
			if (m_UnitList != null)
			{
				for (int teamKey = 0; teamKey < 2; teamKey++)
				{
					if (m_SkillDatas[teamKey] == null || m_SkillDatas[teamKey][0] == null) continue;
					
					foreach (var unit in m_UnitList[teamKey])
					{
						// PRE_ACTION puts each unit into the CutIn state and registers its special
						// skill for TURN_START.
						unit.LimitedChangeState(Battle.UnitState.CutIn);

						//--------------------------------------------------
						// カットインの開始後ターンプロアパティ登録
						//--------------------------------------------------
						AddSpecialList(unit, Battle.FightingSpiritActivateTiming.TURN_START, true, false);
					}
				}
			}
			break;
		case Battle.CutInType.PRE_PASS:
		case Battle.CutInType.PRE_SHOT:
			// Shots and passes give the first unit of the first list its skill's special power,
			// hide the ball when the effect data asks for it, then start the throw motion and move
			// to ACTION_BALL.
			m_UnitList[0][0].SetSpecial( m_SkillDatas[0][0].special_power );
			BattleEffectData data = m_UnitList[0][0].GetEffectData();
			// A ballViewType of OFF_MOTION hides the ball from the start of the throw motion.
			if ( null != data && (int)BattleEffectData.BALL_VIEW_TYPE.OFF_MOTION == (int)data.ballViewType )
			{
				BattleBall.RendererEnable(false);
			}
			BattleManager.ThrowBallMotion(0, Battle.UnitState.CutIn);
			BattlePhase.ChangePhase(BattlePhase.Type.ACTION_BALL);	// @r18
			break;
		default:
			// Other types still move the phase on, but log an error and return before the closing
			// log.
			BattlePhase.ChangePhase(BattlePhase.Type.ACTION_BALL);	// @r18
			BattleDebug.LogError("不適切なCutInTypeです : " + tmpType);
			return;
		}

		BattleDebug.Log("カットイン終了");
	}

	// エフェクトデータのセット
	public void SetEffectData(BattleSpecialSkillData skillData, BattleUnit unit)
	{
		// Instantiates every effect resource listed for the skill under this object and attaches
		// each to the unit; missing resources are logged and skipped, and a missing effect row
		// adds nothing.
		BattleSpecialSkillEffectData effectData = BattleSpecialSkill.GetEffectData(skillData.effect_id);
		if (effectData != null)
		{
			foreach (BattleSpecialSkillEffectData.BattleSkillEffectPlayData data in effectData.effect_data)
			{
				GameObject tmpEffectData = CMNUtil.InstantiatePrefub("Prefabs/Battle/EffectData/" + data.resource, data.resource, transform);
				if(tmpEffectData == null)
				{
					BattleDebug.LogError("エフェクトが存在しません. リソース名: "+data.resource);
				}
				else
				{
					tmpEffectData.transform.localScale = Vector3.one;
					BattleEffectData tmpBattleEffectData = tmpEffectData.GetComponent<BattleEffectData>();
				
					// 出力元ユニットのセット(登録順が特殊なので、エフェクトデータの番号が無い)
					unit.AddEffectData(tmpBattleEffectData);
					// 座標とベクトルは演出時にセットする(めんどくさい)
				}
			}
		}
	}

}
