/*
 * Keeps the two teams' battle panels and their state for the battle stage. Initialize creates the
 * panel objects, cosmo-field overlays, break effects and selection sounds. The other static
 * members reach that data through Instance, so Initialize must run before position, status or path
 * queries. Panel ailments are set by SetStatus, counted down by PanelStatusTurnCountCheck, and
 * handed to a unit standing on the panel by PanelStatusInfectCheck, which then clears the panel.
 * GetShortestPathList runs a level-by-level search over BattleUtil.GetNbdPanel neighbours and
 * treats panels in status 1 as blocked.
 */
using UnityEngine;
using ElveVia;
using System.Collections.Generic;
using System;

//BattleFieldと分割して管理
public class BattleStageManager : CMNBehaviour<BattleStageManager> {

	//--------------------------------
	//メンバ変数
	//--------------------------------
	BattlePanel[,] m_PanelList;
	/// <summary>
	/// Cosmo-field overlay per team, indexed by panel number minus one (0..8); Initialize creates
	/// them hidden.
	/// </summary>
	BattleFieldChangeTexture[,] m_CFList;
	/// <summary>
	/// Parent transform per team, found as child "Team0" or "Team1" under this object's first
	/// child.
	/// </summary>
	Transform[] m_TeamPanelRoots;
	/// <summary>
	/// Three selection sounds filled by Initialize; SetPanelEffect indexes them by the integer
	/// value of the effect type.
	/// </summary>
	SoundObject[] m_PanelSelectSe;
	/// <summary>
	/// Break effect per team, indexed by panel number minus one and parented under that panel;
	/// SetStatus shows it and ClearStatus hides it.
	/// </summary>
	GameObject[,] m_BreakPanelList;

	//--------------------------------
	//静的メンバ変数
	//--------------------------------

	//
	//	Base 
	//
	/// <summary>
	/// パネル異常情報
	/// </summary>
	[System.NonSerialized] Battle.PanelStatusInfo[,] m_PanelAilmentList ;
	/// <summary>
	/// Returns the live array itself, indexed [team, panel number 1..20]; writes through it change
	/// the stored state.
	/// </summary>
	public static Battle.PanelStatusInfo[,] panelAilmentList {
		get { return Instance.m_PanelAilmentList; }
	}
	/// <summary>
	/// Accepts only team 0..1 and inner panels 1..9; anything else is logged and yields null.
	/// </summary>
	public static Transform GetPanelTf(int teamKey, int panelNo) {
		if (!BattleUtil.Included(teamKey, 0, 1) || !BattleUtil.Included(panelNo, 1, 9)) {
			BattleDebug.LogError("Invalid argments. (teamKey,panelNo) = (" + teamKey + "," + panelNo + ")");
			return null;
		}
		return Instance.m_PanelList[teamKey, panelNo].transform;
	}
	/// <summary>
	/// World-space vector from team 0's panel 1 to team 1's panel 1.
	/// </summary>
	public static Vector3 toRightPanelVetor {
		get {
			return Instance.m_PanelList[1, 1].transform.position - Instance.m_PanelList[0, 1].transform.position;
		}
	}
	/// <summary>
	/// Does no range check: team 0 reads the own-team table and any other key reads the opposing
	/// table, with panel 0..9 and kind 0..5.
	/// </summary>
	public static int GetCfParameter(int _teamKey,int _infieldPanelNo,int _paramType){
		return (_teamKey == 0 ? Instance.m_MyCfParameters[_infieldPanelNo,_paramType] : Instance.m_OpCfParameters[_infieldPanelNo,_paramType]);
	}
	
	//	
	//	Field
	//
	[DisplayName("パネルエフェクト用マテリアル(順番はPanelEffectType)")] [SerializeField] Material[] m_PanelMat;
	/// <summary>
	/// Parent of the stage prefab; CreateStagePrefab refuses to add one while it has any child.
	/// </summary>
	[SerializeField] Transform	m_PrefabRoot;
	int	m_StageId;
	/// <summary>
	/// Running ailment effect per [team, panel], kept so it can be stopped when the status changes
	/// or clears.
	/// </summary>
	ParticleEffectManager.EffectData[,]	m_StatusAilmentEffectList;

	TextureScroll			m_TextureScroll;
	BattleSelectMarker		m_PanelMarker;
	Animator				m_AnimatorOuterFrame;
	Animator				m_AnimatorTextureScroll;

	/// <summary>
	/// Cosmo-field energy per [team, panel]; GetCosmoField returns it times the rate in
	/// m_CfParamEffectRate, truncated to int.
	/// </summary>
	int[,]		m_CfParamEffect;
	float[,]	m_CfParamEffectRate;
	/// <summary>
	/// Kind 2 of each row is the one GetCfEffectType reads to choose the effect.
	/// </summary>
	int[,]		m_MyCfParameters;						//(パネル番号,種類番号)
	int[,]		m_OpCfParameters;

	PanelMarkerInfo[]	m_RangeAttackPanelMarkerList;

	protected override void Awake() {
		base.Awake();

		// The rate starts at 1.0, so added energy counts in full until MulCosmoField or
		// ClearCosmoField changes it.
		m_MyCfParameters = new int[10,6];
		m_OpCfParameters = new int[10,6];
		m_CfParamEffect = new int[2,10];
		m_CfParamEffectRate = new float[2,10];
		for(int ii=0; ii<2; ii++) {
			for(int seq=0; seq<10; seq++) {
				m_CfParamEffectRate[ii,seq]	= 1.0f;
			}
		}

	}


	/// <summary>
	/// Binds the single selection marker from a linked prefab and looks up its "outer_frame" and
	/// "SpringManager" children; SetPanelEffect relies on these references. The marker starts
	/// hidden.
	/// </summary>
	public void CreateLinkPrefabPanelMarker (LinkPrefab.SendParam _param) {
		m_PanelMarker			= _param.gmo.transform.GetComponent<BattleSelectMarker>();
		m_AnimatorOuterFrame	= m_PanelMarker.transform.FindChild("outer_frame").GetComponent<Animator>();
		m_AnimatorTextureScroll	= m_PanelMarker.transform.FindChild ("SpringManager").GetComponent<Animator>();
		m_PanelMarker.gameObject.SetActive(false);
		m_TextureScroll			= m_PanelMarker.gameObject.transform.FindChild ("SpringManager").GetComponent<TextureScroll>();

	}

	/// <summary>
	/// Hides the range markers for panel numbers 1..9; slot 0 is not touched.
	/// </summary>
	public static void AllClearAttackPanelStatus () {
		for(int ii = 1; ii <= 9; ii++) {
			Instance.m_RangeAttackPanelMarkerList[ii].NonActive();
		}
	}


	/// <summary>
	/// NONE hides the marker for the target panel. INVALID uses material 1 with no scrolling.
	/// POP_UP uses material 0 and starts at the panel. Every other type uses material 0 with
	/// scrolling and starts at _initPos. The animator value is min(1, int/2): an integer value of 1
	/// gives 0.5, and 2 or more gives 1.
	/// </summary>
	public static void SetRangeAttackPanelStatus (int _teamKey,UnityEngine.Vector3 _initPos,int _targetPanelNo,Battle.PanelEffectType _type) {
		switch (_type) {
		case Battle.PanelEffectType.NONE:
			Instance.m_RangeAttackPanelMarkerList[_targetPanelNo].NonActive();
			return;
		case Battle.PanelEffectType.INVALID:
			Instance.m_RangeAttackPanelMarkerList[_targetPanelNo].SetVisual(Instance.m_PanelMat[1],false,_initPos,Instance.m_PanelList[_teamKey,_targetPanelNo].transform,Mathf.Min(1f, (int)_type / 2f));
			return;
		case Battle.PanelEffectType.POP_UP:
			Instance.m_RangeAttackPanelMarkerList[_targetPanelNo].PopUp(Instance.m_PanelMat[0],true,_initPos,Instance.m_PanelList[_teamKey,_targetPanelNo].transform,Mathf.Min(1f, (int)_type / 2f));
			return;
		default:
			Instance.m_RangeAttackPanelMarkerList[_targetPanelNo].SetVisual(Instance.m_PanelMat[0],true,_initPos,Instance.m_PanelList[_teamKey,_targetPanelNo].transform,Mathf.Min(1f, (int)_type / 2f));
			return;
		}
	}

	/// <summary>
	/// Returns the position local to the team root. An empty slot is logged with its indices before
	/// the lookup.
	/// </summary>
	public static Vector3 GetBattlePanelPosition(int ii, int seqPanel) {

		if (Instance.m_PanelList[ii, seqPanel] == null)
		{
			BattleDebug.LogError("ii: " + ii + "  seqPanel: " + seqPanel);
		}
		return Instance.m_PanelList[ii, seqPanel].transform.localPosition;
	}
	/// <summary>
	/// Like GetBattlePanelPosition, but panels 10, 11 and 14 are pulled 0.1 back along local z. For
	/// example, a local position of (1, 0, 2) becomes (1, 0, 1.9).
	/// </summary>
	public static Vector3 GetPanelPosForUnit(int ii, int seqPanel) {

		if (Instance.m_PanelList[ii, seqPanel] == null)
		{
			BattleDebug.LogError("ii: " + ii + "  seqPanel: " + seqPanel);
		}
		if (seqPanel == 10 || seqPanel == 11 || seqPanel == 14) {
				/*かぶり回避*/
			return 
				Instance.m_PanelList[ii, seqPanel].transform.localPosition
				-   Vector3.forward  * 0.1f;
			}
		return Instance.m_PanelList[ii, seqPanel].transform.localPosition;
	}

	/// <summary>
	/// Same lookup as GetBattlePanelPosition, but returns the world position.
	/// </summary>
	public static Vector3 GetBattlePanelWorldPosition(int ii, int seqPanel) {

		if (Instance.m_PanelList[ii, seqPanel] == null)
		{
			BattleDebug.LogError("ii: " + ii + "  seqPanel: " + seqPanel);
		}
		return Instance.m_PanelList[ii, seqPanel].transform.position;
	}


	/// <summary>
	/// Allocates every panel array, so any static query that touches them must come after this
	/// call. Ailment slots 1..20 per team get a zero status, and slot 0 stays null.
	/// </summary>
	public static void Initialize() {

		Instance.m_PanelAilmentList = new Battle.PanelStatusInfo[2, 21];
		for(int teamKey=0; teamKey<2; teamKey++) {
			for(int panelNo=1; panelNo<=20; panelNo++) {
				Instance.m_PanelAilmentList[teamKey, panelNo] = new Battle.PanelStatusInfo(0,0,0);
			}
		}
		/*状態異常のエフェクトのリストを初期化*/
		Instance.m_StatusAilmentEffectList = new ParticleEffectManager.EffectData[2,10];

		//パネル選択時セットするサウンド
		Instance.m_PanelSelectSe    = new SoundObject[3];
		//移動できるパネル数が一枚のとき
		Instance.m_PanelSelectSe[0] = ElveVia.SEPlayer.Play("se_056_touch_to_pass_unit", 1.0f, 1.0f, false);  	
		// Each sound is started and stopped at once, so the object exists and SetPanelEffect can
		// replay it later.
		Instance.m_PanelSelectSe[0].Stop();
		//パネル選択無効
		Instance.m_PanelSelectSe[2] = ElveVia.SEPlayer.Play("se_055_battle_touch_to_invalid_panel", 1.0f, 1.0f, false);
		Instance.m_PanelSelectSe[2].Stop();
		Instance.m_PanelSelectSe[1] = ElveVia.SEPlayer.Play("se_054_battle_unit_move", 1.0f, 1.0f, false);
		Instance.m_PanelSelectSe[1].Stop();

		// Size 22 per team, but only panels 1..20 are created; slots 0 and 21 stay null.
		Instance.m_PanelList		 = new BattlePanel[2, 22];
		Instance.m_CFList		 = new BattleFieldChangeTexture[2, 9];

		Instance.m_TeamPanelRoots    = new Transform[2];
		Transform rootBattlePanel    = Instance.transform.GetChild(0);
		// パネルのプレハブ
		GameObject panelPrefabs = CMNResources.Load("Prefabs/Battle/BattlePanelCollider") as GameObject;
		GameObject panelCfPrefabs = CMNResources.Load("Prefabs/Battle/PanelCF") as GameObject;
		GameObject breakPanelPrefabs = CMNResources.Load("Prefabs/Battle/Effect/ef_btl_PanelBreak00_red") as GameObject;
		Instance.m_BreakPanelList = new GameObject[2,9];
		// Panels 1..9 get PanelType 0 and panels 10..20 get PanelType 1.
		int panelTypeNo = 0;
		
		for (int teamIndex = 0; teamIndex < 2; teamIndex++ )
		{

			// チームごとパネルの親オブジェクトの取得
			Instance.m_TeamPanelRoots[teamIndex] =  rootBattlePanel.FindChild("Team" + teamIndex).transform;
			// 右側自軍のパネルパネルの生成
			for( int panelNo = 1; panelNo < 20+1; panelNo++ )
			{
				// パネルの種類の判定 true : 味方 false :  敵
				panelTypeNo = ( panelNo <= 9 ) ? 0 : 1;
				// パネルの生成
				Instance.m_PanelList[teamIndex, panelNo] = (Instantiate(panelPrefabs) as GameObject).GetComponent<BattlePanel>();
				Instance.m_PanelList[teamIndex, panelNo].transform.parent = Instance.m_TeamPanelRoots[teamIndex];
				// パネルの初期化

				Instance.m_PanelList[teamIndex, panelNo].Initialize((Battle.PanelType)panelTypeNo, panelNo,teamIndex);
				
			}
			// Lays the nine overlays out as a 3x3 grid: column panelNo/3, row panelNo%3, mirrored
			// to negative x for team 0. For example, panelNo 5 on team 0 gives x = (1+0.5)*-1 =
			// -1.5 and z = -2+1 = -1.
			for (int panelNo = 0; panelNo < 9; panelNo++) {
				float zScale = teamIndex == 0 ? -1f : 1f;
				GameObject cfPanel = CMNUtil.InstantiatePrefub(panelCfPrefabs,"FieldPanel",Instance.m_TeamPanelRoots[teamIndex]);
				cfPanel.transform.localPosition = new Vector3( (panelNo/3+0.5f)*zScale , 0.0f , -(panelNo%3) + 1 );
				cfPanel.transform.localScale = Vector3.one;
				Instance.m_CFList[teamIndex, panelNo] = cfPanel.GetComponent<BattleFieldChangeTexture>();
				Instance.m_CFList[teamIndex, panelNo].gameObject.SafeActive(false);
				// The break effect goes under panel panelNo+1, which is why m_BreakPanelList is
				// read with panel number minus one.
				GameObject breakPanel = CMNUtil.InstantiatePrefub(breakPanelPrefabs, "BreakPanel", Instance.m_PanelList[teamIndex, (panelNo + 1)].transform);
				breakPanel.transform.localPosition = Vector3.zero;
				breakPanel.transform.localScale    = Vector3.one;
				var particleSystem = breakPanel.GetComponentsInChildren<ParticleSystem>();
				if (particleSystem != null && particleSystem.Length > 0)
				{
					// Start size and speed are multiplied by this object's world x scale, so the
					// particles match the scaled stage; a scale of 0.5 halves both.
					float scaleRate	= Instance.transform.lossyScale.x;
					foreach(ParticleSystem p in particleSystem) {
						p.startSize		*= scaleRate;
						p.startSpeed	*= scaleRate;
					}
				}
				Instance.m_BreakPanelList[teamIndex, panelNo] = breakPanel.transform.gameObject;
				Instance.m_BreakPanelList[teamIndex, panelNo].SafeActive(false);
			}
		}


	}

	//
	//	Cosmo Field
	//

	public static void UpdateCosmoField (int _teamKey) {

	}

	//x番目のパネルが持つエネルギーの値にparamを加算する
	public static void AddCosmoField(int _teamKey,int _panel,int param) {
		// If ClearCosmoField had zeroed the rate, it is reset to 1 so the newly added energy
		// counts.
		Instance.m_CfParamEffect[_teamKey,_panel] += param;
		if(Instance.m_CfParamEffectRate[_teamKey,_panel] == 0f) {
			Instance.m_CfParamEffectRate[_teamKey,_panel] = 1f;
		}
	}

	/// <summary>
	/// Replaces the rate; it does not multiply with the previous one.
	/// </summary>
	public static void MulCosmoField (int _teamKey,int _panel,float rate) {
		Instance.m_CfParamEffectRate[_teamKey,_panel] = rate;
	}


	//x番目のパネルが持つエネルギーの値を0にする
	public static void ClearCosmoField(int _teamKey,int _panel) {
		// With the rate at 0, GetCosmoField returns 0 until AddCosmoField or MulCosmoField sets a
		// rate again.
		Instance.m_CfParamEffect[_teamKey,_panel] = 0;
		Instance.m_CfParamEffectRate[_teamKey,_panel] = 0;
	}
	
	//x番目のパネルが持つエネルギーの値を返します
	public static int GetCosmoField(int _teamKey,int _panel) {
		// The cast truncates toward zero: energy 7 at rate 1.5 gives 10.5, which becomes 10, and
		// -10.5 becomes -10.
		return (int)(Instance.m_CfParamEffect[_teamKey,_panel] * Instance.m_CfParamEffectRate[_teamKey,_panel]);
	}


	//
	//コスモフィールドのエフェクトを再生する
	//
	public static void PlayCosmoFieldEffect(int _teamKey) {
		// Only inner panels 1..9 are visited, and each gets the type GetCfEffectType derives.
		for (int ii = 1; ii <= 9; ii++) {
			BattleStageManager.PlayCfEffect(_teamKey,ii,GetCfEffectType(_teamKey,ii));
		}
	}

	/// <summary>
	/// Panels above 9 have no effect. Otherwise the sign of kind 2 decides: 0 gives NONE, a
	/// positive value casts 2 and a negative value casts 1. Team 0 reads the own table and any
	/// other key reads the opposing one.
	/// </summary>
	public static Battle.CfEffectType GetCfEffectType(int teamKey,int panelNo){
		if(panelNo > 9) {
			return Battle.CfEffectType.NONE;
		}
		if(teamKey == 0) {
			if(Instance.m_MyCfParameters[panelNo,2] == 0) {
				return Battle.CfEffectType.NONE;
			} else {
				return (Battle.CfEffectType)(Instance.m_MyCfParameters[panelNo,2] > 0 ? 2 : 1);
			}
		}else{
			if(Instance.m_OpCfParameters[panelNo,2] == 0) {
				return Battle.CfEffectType.NONE;
			} else {

				return (Battle.CfEffectType)(Instance.m_OpCfParameters[panelNo,2] > 0 ? 2 : 1);
			}
		}
	}

	public static void PlayCfEffect(int teamKey,int panelNo,Battle.CfEffectType type){

	}
	
	/// <summary>
	/// フィーヒード・トラップを表示する・・・(全フィールド対象)
	/// </summary>
	public static void ViewFieldEffect(bool viewEnable){
		
	}
	
	/// <summary>
	/// 引数に与えられた座標が障害となる一またはそれ以上の距離の場合trueを返す
	/// パネル中心あたりがフィールドを移動できる限界とした
	/// </summary>
	public static bool IsCurb(Vector3 _pos){
		// Boundaries count as inside: (4, 0, 3) returns false, while (4.01, 0, 0) returns true.
		if(4.0f < Mathf.Abs(_pos.x) || 3.0f < Mathf.Abs(_pos.z))
		{
			return true;
		}
		return false;
	}

	//
	//	Map Object
	//
	/// <summary>
	/// ステージのプレハブ生成
	/// </summary>
	public static bool CreateStagePrefab(GameObject _stagePrefab){
		// Only one stage prefab is allowed; a root that already has children makes this return
		// false.
		if(Instance.m_PrefabRoot.childCount != 0){
			return false;
		}

		// Only the local parameter is reassigned, so the caller's reference still points at the
		// source prefab.
		_stagePrefab = Instantiate(_stagePrefab) as GameObject;
		_stagePrefab.transform.parent = Instance.m_PrefabRoot;
		//	平面図上で左右パネルの中心
		_stagePrefab.transform.localPosition = Vector3.zero;
		//	正面から見てパネルが締められて見えるのを直す為
		_stagePrefab.transform.localEulerAngles	= new Vector3(0f,180f,0f);
		_stagePrefab.transform.localScale = Vector3.one;
		return true;
	}

	/// <summary>
	/// パネルの光を設定し表示する
	/// </summary>
	public static void SetPanelEffect(int _teamKey,int _panelNum,Battle.PanelEffectType _type){
		// Scrolling is off only for INVALID, and the animator value is min(1, int/2) as in
		// SetRangeAttackPanelStatus. The integer value of the type also picks the sound slot, and
		// empty slots are skipped.
		if(_type == Battle.PanelEffectType.NONE){
			Instance.m_PanelMarker.NonActive();
		}else{
			Instance.m_TextureScroll.SetScroll(_type == Battle.PanelEffectType.INVALID ? false : true);
			Instance.m_PanelMarker.SetTarget(Instance.m_PanelList[_teamKey, _panelNum].transform,true);
			float type = Mathf.Min(1f, (int)_type / 2f);
			Instance.m_AnimatorOuterFrame.SetFloat("Type",type);
			Instance.m_AnimatorTextureScroll.SetFloat("Type",type);
			if(Instance.m_PanelSelectSe[(int)_type] != null) {
				Instance.m_PanelSelectSe[(int)_type].Play();
			}
		}

	}

	//--------------------------------
	//static メソッド
	//--------------------------------

	/// <summary>
	/// 引数チームの全ユニットの最短経路を返します
	/// </summary>
	public static int[,,] GetShortestPathList(int teamKey, bool checkUnreachablePanel = true) {

		// Layout: [unit, panel, 0] holds the distance (0 for unvisited or home, -1 for blocked, -2
		// for unreachable). Slots 1..distance+1 hold the panel numbers from home to that panel.
		// Panels 1..13 in status 1 are marked blocked for every unit.
		int panelMax = 13;
		int[,,] PathList = new int[6, 24, panelMax+1];
		BattleUnit[] unitList = BattleManager.GetUnitList(teamKey);
		for (int i = 1; i <= 13; i++) {
			if (checkUnreachablePanel && IsStatus(teamKey, i, 1)) {
				for (int unitNo = 0; unitNo < 6; unitNo++) {
					PathList[unitNo, i, 0] = -1;
				}
			}
		}

		//芋づる式検索法
		List<int> kakuninSakiList     = new List<int>();
		List<int> nextKakuninSakiList = new List<int>();
		//全ユニットを検索
		for (int unitNo = 0; unitNo < 6; unitNo++) {
			// Null and removed units are not searched, so their rows keep only the blocked marks.
			if (unitList[unitNo] == null || unitList[unitNo].removed) { continue; }
			//自ユニットの最初の検索先
			nextKakuninSakiList = new List<int>();
			nextKakuninSakiList.Add(unitList[unitNo].M_HomePanel);
			//スタート位置（ユニットが存在するパネル）を登録
			PathList[unitNo, unitList[unitNo].M_HomePanel, 1] = unitList[unitNo].M_HomePanel;
			// nextKakuninSakiList is the current level and kakuninSakiList collects panels first
			// reached from it. Each panel is marked when first reached, at the lowest level, so
			// distances are shortest. The loop ends when a level reaches nothing new.
			while (true) {

				for (int i = 0; i < nextKakuninSakiList.Count; i++) {
					Instance.ShortestPathSearchProcess(unitNo, unitList[unitNo].M_HomePanel, nextKakuninSakiList[i], ref PathList, ref kakuninSakiList);
				}
				if (kakuninSakiList.Count == 0) break;


				nextKakuninSakiList = new List<int>(kakuninSakiList.Count);
				for (int i = 0; i < kakuninSakiList.Count; i++) {
					nextKakuninSakiList.Add(kakuninSakiList[i]);
				}
				kakuninSakiList = new List<int>();
			}
		}

		// After the search, any inner panel (1..9) still at distance 0 that is not the unit's own
		// panel was never reached and is marked -2; panels 10..13 keep 0. Removed units also
		// reach this loop; null entries are skipped.
		for (int panelNo = 1; panelNo <= 9; panelNo++) {
			for (int unitNo = 0; unitNo < 6; unitNo++) {
				if (unitList[unitNo] == null) { continue; }
				if (PathList[unitNo, panelNo, 0] == 0 && panelNo != unitList[unitNo].M_HomePanel) {
					PathList[unitNo, panelNo, 0] = -2;
				}
			}
		}
		return PathList;
	}

	/// <summary>
	/// Expands one panel in four directions. A neighbour is skipped if it is the home panel, 0 or
	/// already non-zero, which covers both visited and blocked (-1). Otherwise it gets the parent
	/// distance + 1, is queued, and inherits the parent's path with itself appended. For example,
	/// from home 5 (path 5), neighbour 2 gets distance 1 and path 5,2, and 2's neighbour 1 gets
	/// distance 2 and path 5,2,1.
	/// </summary>
	void ShortestPathSearchProcess(int unitNo, int startPanelNo, int searchPanelNo, ref int[,,] pathList, ref List<int> nowSearhedPanelNoList) {

		int nextPanelNo = 0;
		//左右上下に存在するパネルを検索
		for (int i = 0; i <= 3; i++) {
			nextPanelNo = BattleUtil.GetNbdPanel(searchPanelNo, i);
			//探す方向が開始地点か壁、または検索済みだったらスキップ
			if (nextPanelNo == startPanelNo ||　nextPanelNo == 0 || pathList[unitNo, nextPanelNo, 0] == -1 || pathList[unitNo, nextPanelNo, 0] != 0) continue;

			pathList[unitNo, nextPanelNo, 0] = pathList[unitNo, searchPanelNo, 0] + 1;
			nowSearhedPanelNoList.Add(nextPanelNo);

			for (int m = 1; m <= 1 + pathList[unitNo, searchPanelNo, 0]; m++) {
				pathList[unitNo, nextPanelNo, m] = pathList[unitNo, searchPanelNo, m];
			}
			pathList[unitNo, nextPanelNo, pathList[unitNo, searchPanelNo, 0] + 2] = nextPanelNo;

		}
	}

	/// <summary>
	/// パネルの状態をセット・・状態以上を設定する場合　上書きする
	/// </summary>
	public static bool SetPanelStatus(int teamKey, int panelNo, int panelStatus, bool updateEffect) {
		//0でActive
		if (panelStatus == 0) {
			// Zero clears with the release effect. Any non-zero value sets status 1 with zero
			// panel and unit turns, whatever number was passed.
			return ClearStatus(teamKey, panelNo, true);
		}
		return SetStatus(teamKey, panelNo, 1, 0, 0, updateEffect);
	}


	//複数のパネルがBreakPanelの時→　BreakPanelスキルでランダム選択
	public static List<int> GetBreakPanelNoList(int teamKey) {
		// An invalid team returns null; a team with no break panels returns an empty list.
		if (!BattleUtil.Included(teamKey, 0, 1)) {
			BattleDebug.LogError("teamKey:" + teamKey);
			return null;
		}
		List<int> panelNoList = new List<int>();

		for (int i = 1; i <= 9; i++) {
			if (IsStatus(teamKey, i, 1)) {
				panelNoList.Add(i);
			}
		}
		return panelNoList;
	}
	/// <summary>
	/// ブレイクパネルを戻す
	/// </summary>
	/// <param name="_unit"></param>
	/// <param name="_type"></param>
	public static void BreakPanelClear(BattleUnit _unit, Battle.BreakPanelClearType _type) {
		// CURB picks one break panel of the unit's team, at random when there are several, and
		// restores it with the release effect. Any other type is only logged.
		switch (_type) {
		case Battle.BreakPanelClearType.CURB:
			List<int> panelNoList = GetBreakPanelNoList(_unit.M_TeamKey);
			if (panelNoList == null || panelNoList.Count == 0) { return; }
			int panelNo = 1;
			if (panelNoList.Count == 1) {
				panelNo = panelNoList[0];
			} else {
				panelNo = panelNoList[BattleUtil.GetRandomValue(0, panelNoList.Count - 1)];
			}

			BattleStageManager.SetPanelStatus(_unit.M_TeamKey, panelNo, 0, true);
			break;

		default:
			BattleDebug.LogError("Invalid BreakPanelClearType: " + _type);
			break;
		}

	}

	/// <summary>
	/// 指定パネルの状態をセットします
	/// </summary>
	/// <returns><c>true</c>, if status was set, <c>false</c> otherwise.</returns>
	/// <param name="_teamKey">Team key.</param>
	/// <param name="_panelNo">Panel number.</param>
	/// <param name="_panelSt">Panel st.</param>
	/// <param name="_turnNumPanel">Turn number panel.</param>
	/// <param name="_turnNumUnit">Turn number unit.</param>
	/// <param name="_playEffect">If set to <c>true</c> play effect.</param>
	public static bool SetStatus(int _teamKey, int _panelNo, int _panelSt, int _turnNumPanel, int _turnNumUnit, bool _playEffect) {
		// Accepts team 0..1, panel 1..20 and status 0..8, and status 0 is treated as a clear. A
		// different active status is first cleared without the release effect. The same status is
		// overwritten in place, and its running effect is stopped further down.
		if (!Instance.PanelStatusArgumentCheck(_teamKey, _panelNo, _panelSt)) {
			return false;
		}
		//上書きする場合・・・以前の状態異常を解除
		if(_panelSt == 0){
			 return ClearStatus(_teamKey,_panelNo,true);
		}
		//現在設定されているパネルステータスの状態と上書きしたい状態が違かったら解除する
		Battle.PanelStatusInfo currentPanelSt = Instance.m_PanelAilmentList[_teamKey, _panelNo];
		if (currentPanelSt.panelStatus != 0 && currentPanelSt.panelStatus!=_panelSt) {
			ClearStatus(_teamKey, _panelNo, false);
		}

		//設定
		_turnNumPanel                                    = Mathf.Clamp(_turnNumPanel, 0, 99);
		_turnNumUnit                                     = Mathf.Clamp(_turnNumUnit, 0, 99);
		Instance.m_PanelAilmentList[_teamKey, _panelNo].Set(_panelSt, _turnNumPanel, _turnNumUnit);
		BattleUiManager.SetPanelStatusRestTurnNum(_teamKey,_panelNo,_turnNumPanel,Battle.PstTurnDisplayType.SET);

		//パネルの状態に応じたエフェクトの再生
		//ブレイクの場合・・・すでに用意されたブレイクパネル用のオブジェクトを有効化させるのみ
		if ( _panelSt == 1 ) {
			// Break only shows the prebuilt effect for this panel and plays no particle.
			Instance.m_BreakPanelList[_teamKey, _panelNo-1].SafeActive(true);
			return true; 
		}
		else if(Instance.m_StatusAilmentEffectList[_teamKey, _panelNo] != null)
		{
			// 他の状態の場合、再生中のエフェクトを止める
			Instance.m_StatusAilmentEffectList[_teamKey, _panelNo].Stop();
			Instance.m_StatusAilmentEffectList[_teamKey, _panelNo] = null;
		}

		//該当する状態異常のエフェクトを再生
		string nameEffect = BattleUtil.GetPanelStEffectName(_panelSt, _turnNumUnit);
		// The effect name comes from both the status and the unit turn count. Its handle is stored
		// so ClearStatus or a later SetStatus can stop it.
		Instance.m_StatusAilmentEffectList[_teamKey, _panelNo] = BattleManager.Instance.PlayEffect(
			nameEffect,
			Instance.m_PanelList[_teamKey, _panelNo].transform,
			Vector3.zero,
			Quaternion.identity
		);
		return true;
	}

	/// <summary>
	/// 指定パネルの状態をクリアします
	/// </summary>
	public static bool ClearStatus(int _teamKey, int _panelNo, bool _playEffect) {
		// An already-clear panel returns false and triggers no effects or UI update.
		if (Instance.m_PanelAilmentList[_teamKey, _panelNo].panelStatus == 0) {
			return false;
		}
		int panelStatus = Instance.m_PanelAilmentList[_teamKey, _panelNo].panelStatus;

		//読込済みのプレハブを非表示にするだけ…プールがないので^^;
		if(panelStatus == (int)Battle.PanelStatusType.BREAK)
		{
			Instance.m_BreakPanelList[_teamKey, _panelNo-1].SafeActive(false);
		}
		//状態異常を起こしているエフェクトを止める
		if (Instance.m_StatusAilmentEffectList[_teamKey, _panelNo] != null) {
			Instance.m_StatusAilmentEffectList[_teamKey, _panelNo].Stop();
			Instance.m_StatusAilmentEffectList[_teamKey, _panelNo] = null;
		}

		//状態異常解除パーティクル再生
		if (_playEffect) {
			BattleManager.Instance.PlayEffect(
			"ef_btl_PanelBreak10",
			Instance.m_PanelList[_teamKey, _panelNo].transform,
			Vector3.zero,
			Quaternion.identity
			);
		}

		//情報の初期化
		Instance.m_PanelAilmentList[_teamKey, _panelNo].Set(0, 0, 0);
		// Resets the stored status to (0, 0, 0) and tells the UI to remove the turn display.
		BattleUiManager.SetPanelStatusRestTurnNum(_teamKey,_panelNo,0,Battle.PstTurnDisplayType.CLEAR);
		return true;
	}


	/// <summary>
	/// パネルにかかっている状態を返します
	/// なかったら panelStus == 0が入ったデフォルト構造体を返します
	/// </summary>
	public static Battle.PanelStatusInfo GetStatus(int _teamKey, int _panelNo) {

		if (!Instance.PanelStatusArgumentCheck(_teamKey, _panelNo, 0)) {
			// Invalid arguments return a new info with status 1 and zero turns, so callers see the
			// panel like a break panel.
			return new Battle.PanelStatusInfo(1, 0, 0);
		}

		return Instance.m_PanelAilmentList[_teamKey, _panelNo];
	}


	/// <summary>
	/// panelStatus で指定した状態がパネルにあればtrueを返します
	/// </summary>
	public static bool IsStatus(int _teamKey, int _panelNo, int _panelStatus) {

		// The status being asked about is range-checked too; values outside 0..8 give false after
		// a log.
		if (!Instance.PanelStatusArgumentCheck(_teamKey, _panelNo, _panelStatus)) {
			return false;
		}

		return Instance.m_PanelAilmentList[_teamKey, _panelNo].panelStatus == _panelStatus ? true : false;
	}



	//人が立ってるパネルの状態を感染させます

	//****************************************************************************/
	/*******************************************************************************
		全ユニットの状態確認・・・
	*******************************************************************************/
	public static void PanelStatusInfectCheckAllUnit() {
		// Checks every present, non-removed unit of both teams against the panel it stands on.
		BattleUnit[] unitList = new BattleUnit[6];
		for (int teamKey = 0; teamKey < 2;teamKey++ ) {
			unitList = BattleManager.GetUnitList(teamKey);
			for (int i = 0; i < 6; i++) {
				if (unitList[i] != null && unitList[i].removed == false)
					PanelStatusInfectCheck(unitList[i], unitList[i].M_HomePanel);
			}
		}
	}


	//****************************************************************************/
	/*******************************************************************************
		パネル上の状態の残ターン数を制御
	*******************************************************************************/
	public static void PanelStatusTurnCountCheck() {
		//i==0 i==1 teamidx
		for (int i = 0; i < 2; i++) {
			// Only inner panels 1..9 are counted down. A status with zero panel turns never
			// expires here.
			for (int panelNo = 1; panelNo <= 9; panelNo++) {
				Battle.PanelStatusInfo ps = Instance.m_PanelAilmentList[i, panelNo];
				if (ps.panelStatus == 0 || ps.turnNumPanel == 0) { continue; }
				switch (ps.panelStatus) {
				case (int)Battle.PanelStatusType.BREAK:
				case (int)Battle.PanelStatusType.POISON:
				case (int)Battle.PanelStatusType.MUMMY:
				case (int)Battle.PanelStatusType.SLOW:
				case (int)Battle.PanelStatusType.DOWN_ATTACK:
				case (int)Battle.PanelStatusType.DOWN_SPEED:
				case (int)Battle.PanelStatusType.RECOVERY:
				case (int)Battle.PanelStatusType.EVIL_REMOVE:

					//カウントダウンが尽きたら状態を解除
					if (ps.CountDownTurnNum()) {
						// Expiry uses the release effect; otherwise the UI shows the remaining
						// count.
						ClearStatus(i, panelNo, true);
					} else {
						//残ターン数の表示を更新
						BattleUiManager.SetPanelStatusRestTurnNum(i, panelNo, ps.turnNumPanel, Battle.PstTurnDisplayType.COUNT_DOWN);
					}
					break;
				default:
					// Statuses outside the listed cases are only logged and keep their turns.
					BattleDebug.LogError("(panelStatus,turnNumPanel,turnNumUnit) = (" + ps.panelStatus + "," + ps.turnNumPanel + "," + ps.turnNumUnit + ")");			
					break;
				}
			}
		}
	}


	//****************************************************************************/
	/*******************************************************************************
		対象ユニットに状態異常を感染させます
	*******************************************************************************/
	public static void PanelStatusInfectCheck (BattleUnit _unit,int panelNo) {
		// Needs a unit that is still in the field, a valid panel, and a status with at least one
		// unit turn.
		if (_unit.removed || _unit.infield == false) return;

		if (!Instance.PanelStatusArgumentCheck(_unit.M_TeamKey, panelNo, 0)) {
			return;
		}

		Battle.PanelStatusInfo ps = GetStatus(_unit.M_TeamKey, panelNo);
		
		if (ps.panelStatus <= 0 || ps.turnNumUnit < 1) {return;}

		switch (ps.panelStatus) {
		case (int)Battle.PanelStatusType.POISON:
		case (int)Battle.PanelStatusType.MUMMY:
		case (int)Battle.PanelStatusType.SLOW:
		case (int)Battle.PanelStatusType.DOWN_ATTACK:
		case (int)Battle.PanelStatusType.DOWN_SPEED:
		case (int)Battle.PanelStatusType.EVIL_REMOVE:
			Battle.Status.Type statusType = BattleUtil.ConvertPanelStToUnitSt(ps.panelStatus);
			// A status with no unit equivalent leaves the switch and reaches the error log below.
			// BREAK and RECOVERY also end there.
			if (statusType == Battle.Status.Type.LENGTH) { break; }

			// The unit gets the status for the panel's unit turn count. The panel status is then
			// cleared without the release effect, so one unit uses it up.
			_unit.SetTurnStatus(statusType, ps.turnNumUnit);

			//付与エフェクトの再生
			Battle.PanelStShiftEffectInfo effectInfo = BattleUtil.GetPanelStatusShiftEffectName(ps.panelStatus);
			BattleManager.Instance.PlayEffect(effectInfo.effectName, null,
			Instance.m_PanelList[_unit.M_TeamKey, panelNo].transform.localPosition + UnityEngine.Vector3.up * effectInfo.offset,
			UnityEngine.Quaternion.identity);
			ElveVia.SEPlayer.PlayOneShot(effectInfo.soundName, 1.0f, 1.0f);

			//消滅
			ClearStatus(_unit.M_TeamKey, panelNo, false);
			return;
		}
		string text = "(panelStatus,turnNumPanel,turnNumUnit) = ("
			+ ps.panelStatus + "," + ps.turnNumPanel + "," + ps.turnNumUnit + ")";
		BattleDebug.LogError(text);
	}


	//--------------------------------
	//内部クラス
	//--------------------------------

	//---------------------------------------------
	//private メソッド
	//---------------------------------------------
	/// <summary>
	/// PanelStatusメソッドの引数が間違えた場合はfalseを返します
	/// </summary>
	bool PanelStatusArgumentCheck(int _teamKey, int _panelNo, int _type) {
		// Valid ranges are team 0..1, panel 1..20 and status 0..8; anything else is logged.
		if (!BattleUtil.Included(_teamKey, 0, 1) || !BattleUtil.Included(_panelNo, 1, 20) || !BattleUtil.Included(_type, 0, 8)) {
			BattleDebug.LogError("(teamKey,panelNo,type) = (" + _teamKey + "," + _panelNo + "," + _type + ")");
			return false;
		}
		return true;
	}


	/// <summary>
	/// Wraps one marker instance with its frame animator, texture animator and scroller, resolved
	/// from the same child names as CreateLinkPrefabPanelMarker.
	/// </summary>
	class PanelMarkerInfo {
		public BattleSelectMarker m_Marker;
		public Animator m_OuterFrameAnim;
		public Animator m_TextureAnim;
		public	TextureScroll m_TextureScroll;
		
		public PanelMarkerInfo() {
		}
		
		public void Set (GameObject obj) {
			m_Marker			= obj.transform.GetComponent<BattleSelectMarker>();
			m_OuterFrameAnim	= m_Marker.transform.FindChild("outer_frame").GetComponent<Animator>();
			m_TextureAnim		= m_Marker.transform.FindChild ("SpringManager").GetComponent<Animator>();
			m_TextureScroll		= m_Marker.transform.FindChild ("SpringManager").GetComponent<TextureScroll>();
			// Switching on and then off leaves the marker hidden after Set.
			m_Marker.gameObject.SafeActive(true);
			m_Marker.gameObject.SafeActive(false);
		}
		
		public void NonActive () {
			m_Marker.NonActive();
		}
		
		/// <summary>
		/// Swaps the texture material, places the marker at _initPos, then targets the panel and
		/// sets both animators' Type.
		/// </summary>
		public void SetVisual (Material _setMat,bool _doScroll,Vector3 _initPos,Transform _targetTf,float _animType) {
			m_TextureAnim.renderer.material = _setMat;
			
			m_TextureScroll.SetScroll(_doScroll);
			m_Marker.transform.position = _initPos;
			m_Marker.gameObject.SafeActive(true);
			m_Marker.SetTarget(_targetTf,true);
			m_OuterFrameAnim.SetFloat("Type",_animType);
			m_TextureAnim.SetFloat("Type",_animType);
		}
		
		/// <summary>
		/// Same as SetVisual, but the marker starts at the target panel and PopUp is triggered on
		/// it.
		/// </summary>
		public void PopUp (Material _setMat,bool _doScroll,Vector3 _initPos,Transform _targetTf,float _animType) {
			m_TextureAnim.renderer.material = _setMat;
			
			m_TextureScroll.SetScroll(_doScroll);
			m_Marker.transform.position = _targetTf.position;
			m_Marker.gameObject.SafeActive(true);
			m_Marker.SetTarget(_targetTf,true);
			m_OuterFrameAnim.SetFloat("Type",_animType);
			m_TextureAnim.SetFloat("Type",_animType);
			m_Marker.PopUp();
		}
	}
}
