/*
 * Drives the colosseum screen. On start it loads the arena BGM and, unless the first menu is the
 * money match result, fetches colosseum, team and unit data; it then opens the menu id passed in
 * the scene params. OpenMenu maps each EMenu value to a controller prefab that is created on first
 * use. Some windows open at once, others only after a coroutine fetches mode data over HTTP.
 * ColosseumSeverData holds server results and ColosseumCtrlParam holds the current selection; both
 * are handed to child controllers, which call back into this scene to open team edit, helper
 * lists, matching and battle. Most request methods raise m_requestCheck and their response
 * handlers lower it before RequestWait is yielded on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

public class ColosseumScene : AppScene
{
	/// <summary>
	/// Menu ids handled by OpenMenu. The trailing aliases reuse earlier values, so a return to
	/// eMvp, for example, opens the same menu as eFreeMatchSelect.
	/// </summary>
	public enum EMenu
	{
		eTop,
		eFreeMatchSelect,
		eMoneyMatchSelect,
		eRatingMatchSelect,
		eMatching,
		eBattleLog,
		eBattleLogDetail,
		eEventTop,
		eSoulEventSelect,
		eSoulEventTicket,
		eLeagueEventSelect,
		eMoneyMatchResult,

		eTeamEdit,
		eTeamSelectFreeMatch,
		eTeamSelectMoneyMatchChallenge,
		eTeamSelectMoneyMatchOwner,
		eTeamSelectRatingMatch,
		eTeamSelectSoulEvent,
		eTeamSelectLeagueEvent,
		eTeamSelectFriendMatch,
		eTeamEditCatalog,
		eUnitDetail,

		eFriendMatchSelect,

		eVsHelperFreeMatch,
		eVsHelperMoneyMatchEntry,
		eVsHelperMoneyMatchOpen,
		eVsHelperRatingMatch,
		eVsHelperSoulEvent,
		eVsHelperLeagueEvent,
		eVsHelperFriend,

		// リザルトから戻る先
		eMvp		= eFreeMatchSelect,
		eRanking	= eMoneyMatchSelect,
		ePvp		= eRatingMatchSelect,
		eTower		= eTop,
		eEvent		= eEventTop,
	};
	// マッチングから戻る先
	public enum SceneMode
	{
		/// <summary>
		/// Each value is an EMenu id cast to int, so casting a SceneMode to int yields a menu id
		/// that OpenMenu handles. EventMatch and EventShadow both resolve to eEventTop.
		/// </summary>
		FreeMatch				= (int)EMenu.eFreeMatchSelect,
		MoneyMatch				= (int)EMenu.eMoneyMatchSelect,
		RateMatch				= (int)EMenu.eRatingMatchSelect,
		FriendMatch				= (int)EMenu.eFriendMatchSelect,
		FriendsBattleSelect		= (int)EMenu.eVsHelperFriend,
		FriendsBattleConfirm	= (int)EMenu.eTeamSelectFriendMatch,
		FriendsBattleRecruiting	= (int)EMenu.eMatching,
		EventMatch				= (int)EMenu.eEventTop,
		EventShadow				= (int)EMenu.eEventTop,
	};
	// レーティングマッチから開くメニュー
	public enum MenuID
	{
		/// <summary>
		/// Like SceneMode, each value is an EMenu id, so it can be opened as a menu after a cast to
		/// int.
		/// </summary>
		COLOSSEUM_MENU			= (int)EMenu.eTop,
		PROGRESS_PARTY_LIST		= (int)EMenu.eVsHelperRatingMatch,
		COLOSSEUM_BATTLE_LOG	= (int)EMenu.eBattleLog,
		COLOSSEUM_DICISION_ROOM	= (int)EMenu.eMatching,
	};
	// マネーマッチの編成(助っ人選択から)
	public enum ePartyEditType
	{
		/// <summary>
		/// Item and Hold are the two money match helper-list menus, for challenging and hosting.
		/// OpenHelperList maps them to the challenger and owner team-select menus.
		/// </summary>
		Item	= (int)EMenu.eVsHelperMoneyMatchEntry,	// 挑戦
		Hold	= (int)EMenu.eVsHelperMoneyMatchOpen,	// 開催
	};
	// マネーマッチから開くメニュー
	public enum eColosseumType
	{
		Project		= (int)EMenu.eTop,
		Matching	= (int)EMenu.eMatching,
	};
	/// <summary>
	/// Controllers below are created on first use from a linked prefab and reused afterwards, so
	/// each Open method must reset any callback or mode that differs between uses.
	/// </summary>
	private TeamEditController		m_CtrlTeamEdit			= null;
	private UnitCatalogController	m_CtrlUnitCatalog		= null;
	private UnitDetailView			m_CtrlUnitDetail		= null;
	/// <summary>
	/// Mode for the next unit detail window. OpenBattleLogDetail and OpenFirendUnitDetailAction
	/// change it, and OpenUnitDetail consumes it and restores FromEditView.
	/// </summary>
	private UnitDetailWindow.EControllMode m_DetailMode
														= UnitDetailWindow.EControllMode.FromEditView;
	/// <summary>
	/// Selection shared between team edit and the unit catalog. OnFormationChangeUnit fills it,
	/// OpenUnitCatalog passes it on, and OpenTeamEdit reads selPosition and then resets it to -1.
	/// </summary>
	private ClubHouseScene.ClubHouseCtrlParam
									m_UnitCatalogCtrlParam	= null;

	private ColosseumTopController			m_CtrlTop			= null;
	private ColosseumFreeMatchController	m_CtrlFreeMatch		= null;
	private ColosseumMoneyMatchController	m_CtrlMoneyMatch	= null;
	private ColosseumRatingMatchContoroller m_CtrlRatingMatch	= null;
	private FriendListController			m_CtrlFriendMatch	= null;

	private ColosseumMoneyMatchResult		m_MoneyMatchResult	= null;

	private ColosseumSoulEventController	m_CtrlSoulEvent			= null;
	private ColosseumSoulEventRivalSelectController
											m_CtrlSoulEventSelect	= null;
	private ColosseumSoulEventTicketListController
											m_CtrlSoulEventTicket	= null;

	private ColosseumLeagueEventController	m_CtrlLeagueEvent		= null;
	private ColosseumLeagueEventRivalSelectController
											m_CtrlLeagueEventSelect	= null;

	private MatchingController			m_CtrlMatching		= null;

	private BattleLogController			m_CtrlBattleLog		= null;
	private BattleLogDetail				m_CtrlBattleLogDetail	= null;
	/// <summary>
	/// Set by OpenMenu when one of the four top-level colosseum menus opens. The next unit catalog,
	/// unit detail or battle log detail window passes it on and clears it, so only the first such
	/// window after a top menu sees true.
	/// </summary>
	private bool						m_InitCharaDispMode	= false;

	/// <summary>
	/// Set by the HelperChangeClose handlers and by ResetMoneyHelper before a helper list is
	/// reopened. OpenHelperList passes it to the list and clears it.
	/// </summary>
	private bool						m_InitHelper		= false;
	private HelperListController		m_HelperList		= null;

	/// <summary>
	/// Team-select menu the helper list leads to. OpenHelperList chooses it from the helper menu
	/// id, and it is read when a helper is selected.
	/// </summary>
	private int							m_NextMenuId		= (int)EMenu.eTeamSelectFreeMatch;

	/// <summary>
	/// Replaced with a new object by each successful ResponseInitFriendMatch and passed to the
	/// friend list controller.
	/// </summary>
	private FriendScene.FriendSeverData	m_FriendServData	= null;

	/// <summary>
	/// Used only when matching starts a money or event match, to fade out the BGM. FinishLoadBGM
	/// takes its fade time from AppSystem instead.
	/// </summary>
	[SerializeField]
	[DisplayName( "フェードアウトにかかる時間(秒)" )]
	private float 						m_FadeOutTime		= 1.0f;

	/// <summary>
	/// Server results, shared by reference with the child controllers through SetData.
	/// dictFreeMatch, dictRatingMatch and dictUnit start empty; the other fields stay null or zero
	/// until a response fills them.
	/// </summary>
	public class ColosseumSeverData
	{
		public Dictionary<int, ColosseumData>	dictFreeMatch	= new Dictionary<int, ColosseumData>();
		public Dictionary<int, ColosseumData>	dictRatingMatch	= new Dictionary<int, ColosseumData>();
		public Dictionary<int, TeamData> 		dictTeam		= null;
		public Dictionary<int, UnitData> 		dictUnit		= new Dictionary<int, UnitData>();
		public Dictionary<SkillDataKey, SkillData>	dictSkill	= null;
		public List<MoneyMatchData>				moneyMatchList	= null;
		public int								moneyMatchGetTime
																= 0;
		public BattleLogData[] 					battleLog		= null;
		public BattleLogData					selectBattleLog = null;
		public int								teamLimitCost	= 0;
		public VoiceData[]						voiceArray		= null;
		public int								unitLimit		= 0;
		public TeamMenuWidgetPayCost			teamMenuCost	= null;	//チームメニューpayモード用

		public ShadowEventInitData					eventData	= null;

		public Dictionary<int, ColosseumBannerData>	dictBanner	= null;

		/// <summary>
		/// A refetch is needed when no list has been loaded, or when more than 30 units of
		/// CMNUtil.nowTime have passed since SetMoneyMatchListToServData stamped moneyMatchGetTime.
		/// With a stamp of 1000, a time of 1030 reuses the list and 1031 refetches.
		/// </summary>
		public bool ShouldRequestMoneyMatch()
		{
			if (moneyMatchList == null) return true;
			return CMNUtil.nowTime - moneyMatchGetTime > 30;
		}
	}
	/// <summary>
	/// Current selection carried between menus. Start stores one instance in the scene params, and
	/// child controllers receive and modify that same object.
	/// </summary>
	public class ColosseumCtrlParam : AppScene.CtrlParam
	{
		public ColosseumData	selColosseum			= null;
		public UnitData			selUnit					= null;
		public EntryData[]		entryArray				= null;
		public MatchingController.Conduct selConduct	= MatchingController.Conduct.FreeMatching;
		public MoneyMatchResult	moneyMatchResult		= null;
		public bool				fromTeamDrawer			= false;
		public int				eventId					= 0;
		public bool				isOpenRatingRank		= false;
		/// <summary>
		/// Stays -1 until ResponseInit copies the server's default selection into it.
		/// </summary>
		public int				selectBanner			= -1;
	}

	private ColosseumSeverData	m_ServerData	= new ColosseumSeverData();
	private ColosseumCtrlParam	m_CtrlParam		= new ColosseumCtrlParam();
	//=============================================
	// Scene クラス
	//=============================================
	protected override void Start()
	{
		// The menu id and control param come from the scene params. A missing param is replaced
		// with a new one and written back, so later reads of the scene params return the instance
		// this scene uses. History is recorded for the first menu only when the scene was not
		// entered by going back.
		base.Start();
		m_MenuId = GetSceneParamMenuId();

		m_CtrlParam = GetSceneParamCtrl() as ColosseumCtrlParam;
		if( m_CtrlParam == null ) {
			m_CtrlParam = new ColosseumCtrlParam();
			SetSceneParamCtrl( m_CtrlParam );
		}

		StartCoroutine( Create( !GetSceneParamBackEnable() ) );
	}
	//---------------------------------------------
	protected IEnumerator Create( bool historyEnable = true )
	{
		// When the first menu is the money match result, the initial colosseum fetch is skipped
		// and only the BGM load is awaited.
		if ( (EMenu)m_MenuId != EMenu.eMoneyMatchResult )
		{
			RequestInit();
		}
		yield return StartCoroutine( SoundManager.yieldGetSoundData( "bgm_003_arena", SoundType.BGM, FinishLoadBGM ) );
		yield return StartCoroutine( RequestWait() );

		// The first menu opens only after both the BGM load and the RequestWait coroutine have
		// finished.
		OpenMenu( m_MenuId, m_CtrlParam, historyEnable );
		StartCoroutine( AfterStart() );
	}
	private void FinishLoadBGM( SoundData data )
	{
		CMNDebug.Log( "FinishLoadBGM" );

		// Falls back to a fade time of 1.0 when no AppSystem instance exists.
		float fadeOutTime = 1.0f;
		if( AppSystem.Instance != null ) {
			fadeOutTime = AppSystem.Instance.FadeOutTime;
		}
		BGMPlayer.Play( data, true, 1.0f, 1.0f, fadeOutTime );
	}

	//-------------------------------------------------------
	// チーム選択
	//-------------------------------------------------------
	public void OnClickTeamMenu( TeamMenuWidget widget, TeamData team )
	{
		// The chosen team is marked on the widget before team edit opens, because OpenTeamEdit
		// reads the widget's CurrentTeam to decide which team to load.
		widget.SetSelectTeam( team );
		widget.CloseDrawer();
		OpenMenu( (int)EMenu.eTeamEdit );
	}

	/// <summary>
	/// Returns the first team, in the dictionary's enumeration order, whose money match info
	/// reports completion. It returns null when no team data has been loaded or no team is
	/// complete. yieldOpenMoneyMatch uses it to settle a finished match before showing the list.
	/// </summary>
	public TeamData GetMoneyMatchCompleteTeam()
	{
		if( m_ServerData == null || m_ServerData.dictTeam == null ) {
			return null;
		}
		foreach( TeamData team in m_ServerData.dictTeam.Values ) {
			if( team == null || team.moneyMatchInfo == null ) continue;
			if( team.moneyMatchInfo.isComplete ) {
				return team;
			}
		}
		return null;
	}

	//-------------------------------------------------------
	// チーム編集
	//-------------------------------------------------------
	private void OnFormationChangeUnit(
		Dictionary<int, TeamData> editDictTeam, TeamData selTeam, UnitData unit, int position )
	{
		// Called by team edit when a formation slot is tapped. A null unit targets the team's
		// blank slot; otherwise the slot holding that unit is used. The whole selection is stored
		// for OpenUnitCatalog before the catalog opens.
		if( m_UnitCatalogCtrlParam == null ) {
			m_UnitCatalogCtrlParam = new ClubHouseScene.ClubHouseCtrlParam();
		}
		if( unit == null ) {
			m_UnitCatalogCtrlParam.selSlot = selTeam.GetBlankSlot();
		} else {
			m_UnitCatalogCtrlParam.selSlot = selTeam.GetSlot( unit );
		}
		m_UnitCatalogCtrlParam.editDictTeam = editDictTeam;
		m_UnitCatalogCtrlParam.selTeam = selTeam;
		m_UnitCatalogCtrlParam.selUnit = unit;
		m_UnitCatalogCtrlParam.selPosition = position;
		OpenMenu( (int)EMenu.eTeamEditCatalog );
	}

	/// <summary>
	/// Opens the shared team edit window for any team-edit or team-select menu id. The switch
	/// decides which controller's handler runs when the sortie button is pressed, which regulation
	/// text is shown and which edit mode is used.
	/// </summary>
	private WindowBase OpenTeamEdit( int menuId )
	{
		// The handlers for opening the catalog and unit detail are wired only once, when the
		// prefab is created, because they are the same for every mode.
		if( m_CtrlTeamEdit == null ) {
			GameObject objPrefab = CreateLinkPrefab( "CmnTeamEdit" );
			m_CtrlTeamEdit = objPrefab.GetComponent<TeamEditController>();
			m_CtrlTeamEdit.ChangeUnitAction = OnFormationChangeUnit;
			m_CtrlTeamEdit.OpenUnitDetailAction = OpenUnitDetailAction;
		}
		if( m_CtrlTeamEdit != null ) {
			TeamData team = null;
			TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();

			//マネーマッチだったらウィジェットいじっておく
			if( menuId == (int)EMenu.eTeamSelectMoneyMatchOwner ) {
				widget.SetMoneyMatchOpenDefaultTeam();
			}
			if( widget != null ) {
				team = widget.CurrentTeam;
			}

			if( m_UnitCatalogCtrlParam == null ) {
				m_UnitCatalogCtrlParam = new ClubHouseScene.ClubHouseCtrlParam();
			}

			m_CtrlTeamEdit.Open();
			// selPosition carries the slot position picked during a catalog trip back into team
			// edit. It is reset right after, so a later open without a catalog pick starts with no
			// position.
			m_CtrlTeamEdit.SetData( team, m_ServerData.dictUnit, m_UnitCatalogCtrlParam.selPosition );

			//選択ポジションを消す
			m_UnitCatalogCtrlParam.selPosition = -1;

			// 出撃ボタンを押した時のコールバック設定
			switch( menuId ) {
			case (int)EMenu.eTeamSelectFreeMatch:
				if( m_CtrlFreeMatch != null ) {
					m_CtrlTeamEdit.SortieAction = m_CtrlFreeMatch.DecideTeam;
					m_CtrlTeamEdit.SetRuleData( m_CtrlFreeMatch.RegulationText );
				}
				m_CtrlTeamEdit.SetMode( TeamEditController.EMode.SingleMode, TeamEditController.EStatus.StatusNone );

				break;
			case (int)EMenu.eTeamSelectMoneyMatchChallenge:
				if( m_CtrlMoneyMatch != null ) {
					m_CtrlTeamEdit.SortieAction = m_CtrlMoneyMatch.EntryMoneyMatch;
					m_CtrlTeamEdit.SetRuleData( m_CtrlMoneyMatch.RegulationText );
				}
				m_CtrlTeamEdit.SetMode( TeamEditController.EMode.SingleMode, TeamEditController.EStatus.StatusNone );

				break;
			case (int)EMenu.eTeamSelectMoneyMatchOwner:
				if( m_CtrlMoneyMatch != null ) {
					m_CtrlTeamEdit.SortieAction = m_CtrlMoneyMatch.OpenMoneyMatch;
					m_CtrlTeamEdit.SetRuleData( m_CtrlMoneyMatch.RegulationText );
				}
				m_CtrlTeamEdit.SetMode( TeamEditController.EMode.OpenMoneyMatch, TeamEditController.EStatus.StatusNone );

				break;
			case (int)EMenu.eTeamSelectRatingMatch:
				if( m_CtrlRatingMatch != null ) {
					m_CtrlTeamEdit.SortieAction = m_CtrlRatingMatch.DecideTeam;
					m_CtrlTeamEdit.SetRuleData( m_CtrlRatingMatch.RegulationText );
				}
				m_CtrlTeamEdit.SetMode( TeamEditController.EMode.SingleMode, TeamEditController.EStatus.StatusNone );

				break;
			case (int)EMenu.eTeamSelectSoulEvent:
				if( m_CtrlSoulEvent != null ) {
					m_CtrlTeamEdit.SortieAction = m_CtrlSoulEvent.DecideTeam;
				}
				if( m_ServerData != null && m_ServerData.eventData != null ) {
					m_CtrlTeamEdit.SetRuleData( m_ServerData.eventData.Regulation );
				}
				m_CtrlTeamEdit.SetMode( TeamEditController.EMode.SoulEvent, TeamEditController.EStatus.StatusNone );

				break;
			case (int)EMenu.eTeamSelectLeagueEvent:
				if( m_CtrlLeagueEvent != null ) {
					m_CtrlTeamEdit.SortieAction = m_CtrlLeagueEvent.DecideTeam;
				}
				if( m_ServerData != null && m_ServerData.eventData != null ) {
					m_CtrlTeamEdit.SetRuleData( m_ServerData.eventData.Regulation );
				}
				m_CtrlTeamEdit.SetMode( TeamEditController.EMode.SingleMode, TeamEditController.EStatus.StatusNone );

				break;

			case (int)EMenu.eTeamSelectFriendMatch:

				if( m_CtrlFriendMatch != null ) {
					m_CtrlTeamEdit.SortieAction = m_CtrlFriendMatch.DecideTeam;
				}
				m_CtrlTeamEdit.SetRuleData( RegulationData.GetText( null ) );
				m_CtrlTeamEdit.SetMode( TeamEditController.EMode.SingleMode, TeamEditController.EStatus.StatusNone );

				break;

			// Plain team editing and any unlisted id clear SortieAction. The controller is reused,
			// so it would otherwise keep the sortie handler of the previous mode.
			case (int)EMenu.eTeamEdit:
				m_CtrlTeamEdit.SortieAction = null;
				m_CtrlTeamEdit.SetMode( TeamEditController.EMode.ClubHouse, TeamEditController.EStatus.StatusNone );
				break;
			default:
				m_CtrlTeamEdit.SortieAction = null;
				m_CtrlTeamEdit.SetMode( TeamEditController.EMode.ClubHouse, TeamEditController.EStatus.StatusNone );
				break;
			}
		}
		return m_CtrlTeamEdit;
	}

	//-------------------------------------------------------
	// ユニットカタログ
	//-------------------------------------------------------
	private WindowBase OpenUnitCatalog()
	{
		// Opens the catalog in edit conduct with the owned units, the unit limit and the slot
		// selection stored by OnFormationChangeUnit; the display-mode flag is consumed here.
		if( m_CtrlUnitCatalog == null ) {
			GameObject objPrefab = CreateLinkPrefab( "[ClubHouse]UnitCatalog" );
			m_CtrlUnitCatalog = objPrefab.GetComponent<UnitCatalogController>();
			m_CtrlUnitCatalog.OpenUnitDetailAction = OpenUnitDetailAction;
		}
		if( m_CtrlUnitCatalog != null ) {
			m_CtrlUnitCatalog.Open();
			m_CtrlUnitCatalog.SetData( UnitCatalogController.Conduct.Edit,
									   m_ServerData.dictUnit,
									   m_ServerData.unitLimit, m_UnitCatalogCtrlParam,
									   null, m_InitCharaDispMode );
			m_InitCharaDispMode = false;
		}
		return m_CtrlUnitCatalog;
	}
	//-------------------------------------------------------
	// ユニット詳細
	//-------------------------------------------------------
	private WindowBase OpenUnitDetail()
	{
		// Shows m_CtrlParam.selUnit in the mode left in m_DetailMode. Afterwards both one-shot
		// settings are restored, so the next detail opened from team edit uses the defaults.
		if( m_CtrlUnitDetail == null ) {
			GameObject objPrefab = CreateLinkPrefab( "CmnUnitDetail" );
			m_CtrlUnitDetail = objPrefab.GetComponent<UnitDetailView>();
		}
		if( m_CtrlUnitDetail != null ) {
			m_CtrlUnitDetail.Open();
			m_CtrlUnitDetail.SetData( m_CtrlParam.selUnit, m_DetailMode,
									  UnitDetailWindow.EStatusPickupOutput.Nothing,
									  m_InitCharaDispMode );
			m_InitCharaDispMode = false;
			m_DetailMode = UnitDetailWindow.EControllMode.FromEditView;
		}
		return m_CtrlUnitDetail.WindowBase;
	}

	/// <summary>
	/// Shared by team edit, the unit catalog and battle log detail. The unit goes into the control
	/// param, which OpenUnitDetail reads when eUnitDetail opens.
	/// </summary>
	private void OpenUnitDetailAction(UnitData unit)
	{
		m_CtrlParam.selUnit = unit;
		AppScene sceneInstance = SceneBase.Instance as AppScene;
		sceneInstance.OpenMenu( (int)EMenu.eUnitDetail );
	}

	//=============================================
	// マネーマッチでリザルト開く
	//=============================================
	public void ToMoneyMatchResult( ColosseumCtrlParam ctrlParam )
	{
		// Only the result is copied into this scene's own control param. OpenMoneyMatchResult
		// hands it to the window and then clears it.
		m_CtrlParam.moneyMatchResult = ctrlParam.moneyMatchResult;
		OpenMenu( (int)EMenu.eMoneyMatchResult );
	}
	public void ToMoneyMatchBattle()
	{
		//引数には自分を先に
		ClubData myClubData = null;
		ClubData otherClubData = null;
		// Entries are split by user id. The local user's club becomes the first side, and every
		// other entry overwrites the second side, so with several other entries the last one wins.
		// A side with no matching entry stays null.
		foreach( EntryData entry in m_CtrlParam.entryArray ) {
			if( entry == null ) continue;
			if( entry.user_id == RuntimeData.UserId ) {
				myClubData = entry.club_data;
			} else {
				otherClubData = entry.club_data;
			}
		}
		RuntimeData.VsData = new VsScreenData( m_CtrlParam.selConduct, myClubData, otherClubData );
		ChangeScene( "Battle" );
	}

	//プレイヤーユニットがit_flagを消されないようにリセット
	public void ResetTeamEditDictData()
	{
		// Does nothing until team edit has been opened at least once in this scene.
		if( m_CtrlTeamEdit != null ) {
			m_CtrlTeamEdit.ResetTeamDictData();
		}
	}
	//Matchingシーン戻る後の前に戻った時の対応
	//	ひとつ戻ってきたのに写らない
	public void DoubleBackHistory()
	{
		// Closes the menu recorded in the current history entry when that entry carries a param
		// and releases input, then steps back through the history.
		HistoryData history = GetHistory();
		if( history.param != null ) {
			CloseMenu( (SceneParam)history.param );
			UnLockInput();
		}
		BackHistory();
		ChangeBackHistory(true);
	}

	//=============================================
	// メニュー制御
	//=============================================
	//---------------------------------------------
	public override void OpenMenu( int _menuId, CtrlParam ctrlParam, bool _historyEnable = true, bool closeEnable = true )
	{
		// The base call runs first. Next, the display-mode flag is raised for the four top-level
		// menus, and then the menu id picks the window. Alias values such as eMvp land in the same
		// cases as the ids they equal.
		base.OpenMenu( _menuId, ctrlParam, _historyEnable, closeEnable );

		switch( (EMenu)_menuId ) {
		case EMenu.eTop:
		case EMenu.eFreeMatchSelect:
		case EMenu.eMoneyMatchSelect:
		case EMenu.eRatingMatchSelect:
			m_InitCharaDispMode = true;
			break;
		}

		switch( (EMenu)_menuId ) {
		case EMenu.eTop:
			AddMenu( OpenTop() );
			break;
		case EMenu.eFreeMatchSelect:
			AddMenu( OpenFreeMatch() );
			break;
		case EMenu.eRatingMatchSelect:
			AddMenu( OpenRatingMatch() );
			break;
		// Money match, friend match, battle log and event top fetch data first. Their windows are
		// added by a coroutine after the response, not within this call.
		case EMenu.eMoneyMatchSelect:
			StartCoroutine( yieldOpenMoneyMatch() );
			break;
		case EMenu.eFriendMatchSelect:

			StartCoroutine( yieldOpenFriendMatch() );

			break;
		case EMenu.eBattleLog:
			StartCoroutine( yieldOpenBattleLog() );
			break;
		case EMenu.eBattleLogDetail:
			AddMenu( OpenBattleLogDetail() );
			break;
		case EMenu.eMatching:
			AddMenu( OpenMatching() );
			break;
		case EMenu.eTeamEditCatalog:
			AddMenu( OpenUnitCatalog() );
			break;
		case EMenu.eUnitDetail:
			AddMenu( OpenUnitDetail() );
			break;
		//------------------------
		case EMenu.eMoneyMatchResult:
			AddMenu( OpenMoneyMatchResult() );
			break;
		case EMenu.eEventTop:
			StartCoroutine( yieldOpenEventTop() );
			break;
		case EMenu.eSoulEventSelect:
			AddMenu( OpenSoulEventSelect() );
			break;
		case EMenu.eSoulEventTicket:
			AddMenu( OpenSoulEventTicket() );
			break;
		case EMenu.eLeagueEventSelect:
			AddMenu( OpenLeagueEventSelect() );
			break;
		//------------------------
		case EMenu.eTeamEdit:
		case EMenu.eTeamSelectFreeMatch:
		case EMenu.eTeamSelectMoneyMatchChallenge:
		case EMenu.eTeamSelectMoneyMatchOwner:
		case EMenu.eTeamSelectRatingMatch:
		case EMenu.eTeamSelectSoulEvent:
		case EMenu.eTeamSelectLeagueEvent:
		case EMenu.eTeamSelectFriendMatch:
			AddMenu( OpenTeamEdit( _menuId ) );
			break;
		case EMenu.eVsHelperFreeMatch:
		case EMenu.eVsHelperMoneyMatchEntry:
		case EMenu.eVsHelperMoneyMatchOpen:
		case EMenu.eVsHelperRatingMatch:
		case EMenu.eVsHelperSoulEvent:
		case EMenu.eVsHelperLeagueEvent:
		case EMenu.eVsHelperFriend:
			AddMenu( OpenHelperList( _menuId ) );
			break;
		}
	}
	public override void CloseMenu( SceneParam prm )
	{
		base.CloseMenu( prm );
	}
	//---------------------------------------------
	// TOP
	//---------------------------------------------
	private WindowBase OpenTop()
	{
		// The top window receives the shared server data and control param every time it opens,
		// not only when it is created.
		if( m_CtrlTop == null ) {
			GameObject objPrefab = CreateLinkPrefab( "ColosseumTop" );
			m_CtrlTop = objPrefab.GetComponent<ColosseumTopController>();
		}
		if( m_CtrlTop != null ) {
			m_CtrlTop.Open();
			m_CtrlTop.SetData( m_ServerData, m_CtrlParam );
		}
		return m_CtrlTop;
	}
	//---------------------------------------------
	// フリーマッチ
	//---------------------------------------------
	private WindowBase OpenFreeMatch()
	{
		if( m_CtrlFreeMatch == null ) {
			GameObject objPrefab = CreateLinkPrefab( "ColosseumFreeMatch" );
			m_CtrlFreeMatch = objPrefab.GetComponent<ColosseumFreeMatchController>();
		}
		if( m_CtrlFreeMatch != null ) {
			m_CtrlFreeMatch.Open();
			m_CtrlFreeMatch.SetData( m_ServerData, m_CtrlParam, m_ServerData.dictFreeMatch, true );
			// Reopening the helper list resets it through m_InitHelper. Its old history entry is
			// removed first, so only one remains. The team-select entry is removed afterwards
			// because the OpenHelperList run inside OpenMenu has just set m_NextMenuId.
			m_CtrlFreeMatch.HelperChangeClose = () =>
			{
				m_InitHelper = true;
				AppScene sceneInstance = SceneBase.Instance as AppScene;
				sceneInstance.DeleteHistory( "Colosseum", (int)EMenu.eVsHelperFreeMatch );
				sceneInstance.OpenMenu( (int)EMenu.eVsHelperFreeMatch );
				sceneInstance.DeleteHistory( "Colosseum", m_NextMenuId );
			};
		}
		return m_CtrlFreeMatch;
	}

	private WindowBase OpenRatingMatch()
	{
		if( m_CtrlRatingMatch == null ) {
			GameObject objPrefab = CreateLinkPrefab( "RatingMatch" );
			m_CtrlRatingMatch = objPrefab.GetComponent<ColosseumRatingMatchContoroller>();
		}
		if( m_CtrlRatingMatch != null ) {
			m_CtrlRatingMatch.Open();
			m_CtrlRatingMatch.SetData( m_ServerData, m_CtrlParam, m_ServerData.dictRatingMatch );
			// Same reopen sequence as for free match, applied to the rating match helper list.
			m_CtrlRatingMatch.HelperChangeClose = () =>
			{
				m_InitHelper = true;
				AppScene sceneInstance = SceneBase.Instance as AppScene;
				sceneInstance.DeleteHistory( "Colosseum", (int)EMenu.eVsHelperRatingMatch );
				sceneInstance.OpenMenu( (int)EMenu.eVsHelperRatingMatch );
				sceneInstance.DeleteHistory( "Colosseum", m_NextMenuId );
			};
		}
		return m_CtrlRatingMatch;
	}

	//---------------------------------------------
	// マネーマッチ
	//---------------------------------------------
	private WindowBase OpenMoneyMatch()
	{
		if( m_CtrlMoneyMatch == null ) {
			GameObject objPrefab = CreateLinkPrefab( "MoneyMatch" );
			m_CtrlMoneyMatch = objPrefab.GetComponent<ColosseumMoneyMatchController>();
		}
		if( m_CtrlMoneyMatch != null ) {
			m_CtrlMoneyMatch.Open();
			m_CtrlMoneyMatch.SetData( m_ServerData, m_CtrlParam );
			// The money match controller chooses between the challenge and host helper lists
			// itself, so it passes the menu id to ResetMoneyHelper instead of relying on a fixed
			// one.
			m_CtrlMoneyMatch.HelperChangeClose = ResetMoneyHelper;
		}
		return m_CtrlMoneyMatch;
	}

	//---------------------------------------------
	// フレンド対戦
	//---------------------------------------------
	private WindowBase OpenFriendMatch()
	{
		if( m_CtrlFriendMatch == null ) {
			GameObject objPrefab = CreateLinkPrefab( "FriendTop" );
			m_CtrlFriendMatch = objPrefab.GetComponent<FriendListController>();
		}
		if( m_CtrlFriendMatch != null ) {
			m_CtrlFriendMatch.Open();
			// m_FriendServData is filled by ResponseInitFriendMatch before yieldOpenFriendMatch
			// calls this; no friend control param is passed.
			m_CtrlFriendMatch.SetData( m_FriendServData, (FriendScene.FriendCtrlParam)null, AppDefine.EFriendMode.VsMatching );
			m_CtrlFriendMatch.ClickBattleLog = OnClickBattleLog;
			m_CtrlFriendMatch.ClickVsFriend = OnClickVsFriend;
			m_CtrlFriendMatch.ToFriendMatch = ToFriendMatch;
			m_CtrlFriendMatch.HelperChangeClose = () =>
			{
				m_InitHelper = true;
				AppScene sceneInstance = SceneBase.Instance as AppScene;
				sceneInstance.DeleteHistory( "Colosseum", (int)EMenu.eVsHelperFriend );
				sceneInstance.OpenMenu( (int)EMenu.eVsHelperFriend );
				sceneInstance.DeleteHistory( "Colosseum", m_NextMenuId );
			};
		}
		return m_CtrlFriendMatch;
	}
	private void OnClickVsFriend( FriendData data )
	{
		AppScene sceneInstance = SceneBase.Instance as AppScene;
		sceneInstance.OpenMenu( (int)EMenu.eVsHelperFriend );
	}
	private void OnClickBattleLog()
	{
		AppScene sceneInstance = SceneBase.Instance as AppScene;
		sceneInstance.OpenMenu( (int)EMenu.eBattleLog );
	}
	private void ToFriendMatch( ResponseData_ColosseumEntryFriendMatch data )
	{
		// Stores the entries and the friend conduct, so OpenMatching can split the two clubs and
		// the matching window knows the kind of match.
		m_CtrlParam.entryArray = data.entry_users;
		m_CtrlParam.selConduct = MatchingController.Conduct.FriendMatching;
		AppScene sceneInstance = SceneBase.Instance as AppScene;
		sceneInstance.OpenMenuAnimWait( (int)EMenu.eMatching );
	}

	IEnumerator yieldOpenFriendMatch()
	{
		// Input is locked for the fetch and released before the window is added.
		LockInput();
		RequestInitFriendMatch();

		yield return StartCoroutine( RequestWait() );

		UnLockInput();

		AddMenu( OpenFriendMatch() );
	}

	//---------------------------------------------
	IEnumerator yieldOpenMoneyMatch()
	{
		// A list fetched within the refetch window is reused without a request.
		if( !m_ServerData.ShouldRequestMoneyMatch() ) {
			AddMenu( OpenMoneyMatch() );
			yield break;
		}

		LockInput();
		RequestInitMoneyMatch();
		yield return StartCoroutine( RequestWait() );
		UnLockInput();

		// After the fetch, a team whose money match has completed is settled first, and
		// RequestCloseMoneyMatch's response opens the result menu. The match list is shown only
		// when no team is complete.
		TeamData team = GetMoneyMatchCompleteTeam();
		if( team != null && team.moneyMatchInfo != null ) {
			RequestCloseMoneyMatch( team.moneyMatchInfo.stage_id, team.team_id );
		} else {
			AddMenu( OpenMoneyMatch() );
		}
	}
	//---------------------------------------------
	// バトルログ
	//---------------------------------------------
	private WindowBase OpenBattleLog()
	{
		if( m_CtrlBattleLog == null ) {
			GameObject objPrefab = CreateLinkPrefab( "BattleLog" );
			m_CtrlBattleLog = objPrefab.GetComponent<BattleLogController>();
		}
		if( m_CtrlBattleLog != null ) {
			// Data is set before Open here, using the log array fetched by yieldOpenBattleLog.
			// Choosing an entry calls SelectBattleLog.
			m_CtrlBattleLog.SetData( m_ServerData.battleLog, SelectBattleLog );
			m_CtrlBattleLog.Open(); 
		}
		return m_CtrlBattleLog;
	}
	//---------------------------------------------
	IEnumerator yieldOpenBattleLog()
	{
		// The battle log is fetched every time this menu opens, with no cache check and without
		// locking input.
		RequestBattleLog();
		yield return StartCoroutine( RequestWait() );
		AddMenu( OpenBattleLog() );
	}
	//---------------------------------------------
	// リプレイ詳細
	//---------------------------------------------
	private WindowBase OpenBattleLogDetail()
	{
		// The detail mode is set first, so a unit opened from this window's unit list shows in
		// battle log mode.
		m_DetailMode = UnitDetailWindow.EControllMode.BattleLog;
		if( m_CtrlBattleLogDetail == null ) {
			GameObject objPrefab = CreateLinkPrefab( "BattleLogDetail" );
			m_CtrlBattleLogDetail = objPrefab.GetComponent<BattleLogDetail>();
		}
		if( m_CtrlBattleLogDetail != null ) {
			m_CtrlBattleLogDetail.SetData( m_ServerData.selectBattleLog, OpenUnitDetailAction, m_InitCharaDispMode );
			m_InitCharaDispMode = false;
			m_CtrlBattleLogDetail.Open();
		}
		return m_CtrlBattleLogDetail;
	}

	//---------------------------------------------
	// マッチング
	//---------------------------------------------
	private WindowBase OpenMatching()
	{
		// Same split as in ToMoneyMatchBattle: the local user's club first, and the last other
		// entry second.
		ClubData myClubData = null;
		ClubData otherClubData = null;
		foreach( EntryData entry in m_CtrlParam.entryArray ) {
			if( entry == null ) continue;
			if( entry.user_id == RuntimeData.UserId ) {
				myClubData = entry.club_data;
			} else {
				otherClubData = entry.club_data;
			}
		}

		if( m_CtrlMatching == null ) {
			GameObject objPrefab = CreateLinkPrefab( "CmnMatching" );
			m_CtrlMatching = objPrefab.GetComponent<MatchingController>();
		}
		if( m_CtrlMatching != null ) {
			// The success sound always plays. Only money and event matches stop the BGM, fading
			// over m_FadeOutTime, and NextMatching is passed as the handler that moves on to the
			// battle scene.
			MatchingController.Conduct conduct = m_CtrlParam.selConduct;

			// SE 再生
			SEPlayer.PlayOneShot( "se_012_matching_success" );

			// BGM フェードアウト
			if( conduct == MatchingController.Conduct.MoneyMatching
				|| conduct == MatchingController.Conduct.EventMatching )
			{
				SoundPlayer.StopBgm( m_FadeOutTime );
			}


			m_CtrlMatching.SetData( conduct, myClubData, otherClubData, NextMatching );
			m_CtrlMatching.Open();
		}
		return m_CtrlMatching;
	}

	//---------------------------------------------
	// マネーマッチリザルト
	//---------------------------------------------
	private WindowBase OpenMoneyMatchResult()
	{
		if( m_MoneyMatchResult == null ) {
			GameObject objPrefab = CreateLinkPrefab( "ResultMoneyMatch" );
			m_MoneyMatchResult = objPrefab.GetComponent<ColosseumMoneyMatchResult>();
		}
		if( m_MoneyMatchResult != null ) {
			m_MoneyMatchResult.Open();
			// The result is cleared once it has been handed to the window, so reopening this menu
			// later shows nothing stale unless a new result is stored first.
			m_MoneyMatchResult.SetData( m_CtrlParam.moneyMatchResult );
			//リセット
			m_CtrlParam.moneyMatchResult = null;
		}
		return m_MoneyMatchResult;
	}

	//---------------------------------------------
	// ソウルイベントトップ
	//---------------------------------------------
	IEnumerator yieldOpenEventTop()
	{
		// Event type 4 opens the soul event and type 3 the league event. A failed fetch leaves
		// eventData null, and that case, like any other type, falls back to the colosseum top.
		LockInput();
		RequestInitEvent();

		yield return StartCoroutine( RequestWait() );

		UnLockInput();

		if( m_ServerData.eventData != null ) {
			switch( m_ServerData.eventData.event_type ) {
			case 4:
				AddMenu( OpenSoulEvent() );
				yield break;
			case 3:
				AddMenu( OpenLeagueEvent() );
				yield break;
			}
		}
		AddMenu( OpenTop() );
	}

	private WindowBase OpenSoulEvent()
	{
		if( m_CtrlSoulEvent == null ) {
			GameObject objPrefab = CreateLinkPrefab( "SoulEvent" );
			m_CtrlSoulEvent = objPrefab.GetComponent<ColosseumSoulEventController>();
		}
		if( m_CtrlSoulEvent != null ) {
			m_CtrlSoulEvent.SetData( m_ServerData, m_CtrlParam );
			m_CtrlSoulEvent.Open();
		}

		return m_CtrlSoulEvent;
	}

	//---------------------------------------------
	// ソウルイベント難易度選択
	//---------------------------------------------
	private WindowBase OpenSoulEventSelect()
	{
		if( m_CtrlSoulEventSelect == null ) {
			GameObject objPrefab = CreateLinkPrefab( "SoulEventDifficultySelect" );
			m_CtrlSoulEventSelect = objPrefab.GetComponent<ColosseumSoulEventRivalSelectController>();
		}
		if( m_CtrlSoulEventSelect != null ) {
			m_CtrlSoulEventSelect.SetData( m_ServerData, m_CtrlParam );
			// Rival selection made here is forwarded to the soul event controller created by
			// OpenSoulEvent.
			m_CtrlSoulEventSelect.OnSelectRivalTeam = m_CtrlSoulEvent.OnSelectRivalTeam;
			m_CtrlSoulEventSelect.Open();
		}

		return m_CtrlSoulEventSelect;
	}

	//---------------------------------------------
	// ソウルイベント実績参照
	//---------------------------------------------
	private WindowBase OpenSoulEventTicket()
	{
		if( m_CtrlSoulEventTicket == null ) {
			GameObject objPrefab = CreateLinkPrefab( "TicketList" );
			m_CtrlSoulEventTicket = objPrefab.GetComponent<ColosseumSoulEventTicketListController>();
		}
		if( m_CtrlSoulEventTicket != null ) {
			m_CtrlSoulEventTicket.SetData( m_ServerData, m_CtrlParam );
			m_CtrlSoulEventTicket.Open();
		}

		return m_CtrlSoulEventTicket;
	}

	//---------------------------------------------
	// （王座）リーグイベント
	//---------------------------------------------
	private WindowBase OpenLeagueEvent()
	{
		if( m_CtrlLeagueEvent == null ) {
			GameObject objPrefab = CreateLinkPrefab( "League" );
			m_CtrlLeagueEvent = objPrefab.GetComponent<ColosseumLeagueEventController>();
		}
		if( m_CtrlLeagueEvent != null ) {
			m_CtrlLeagueEvent.SetData( m_ServerData, m_CtrlParam );
			m_CtrlLeagueEvent.Open();
		}

		return m_CtrlLeagueEvent;
	}

	//---------------------------------------------
	// （王座）リーグ対戦相手選択
	//---------------------------------------------
	private WindowBase OpenLeagueEventSelect()
	{
		if( m_CtrlLeagueEventSelect == null ) {
			GameObject objPrefab = CreateLinkPrefab( "LeagueEnemySelect" );
			m_CtrlLeagueEventSelect = objPrefab.GetComponent<ColosseumLeagueEventRivalSelectController>();
		}
		if( m_CtrlLeagueEventSelect != null ) {
			// The team picked in the league event screen is passed along, or null when that screen
			// has not been created.
			TeamData team = ( m_CtrlLeagueEvent != null ) ? m_CtrlLeagueEvent.SelectTeam : null;
			m_CtrlLeagueEventSelect.SetData( m_ServerData, m_CtrlParam, team );
			m_CtrlLeagueEventSelect.OnSelectRivalTeam = m_CtrlLeagueEvent.OnSelectRivalTeam;
			m_CtrlLeagueEventSelect.Open();
		}

		return m_CtrlLeagueEventSelect;
	}




	/// <summary>
	/// Sets how many friends the helper list shows and which team-select menu follows: 3 for free
	/// match, 6 for money match, 2 for rating match, 5 for the soul and league events and 4 for
	/// friend match. Any other id keeps 3 and the free match team select.
	/// </summary>
	private WindowBase OpenHelperList( int menuId )
	{
		//フレンド数
		int friendNum = 3;
		m_NextMenuId = (int)EMenu.eTeamSelectFreeMatch;
		int sortieTeamMaxNum = 0;
		int selectFriendID = 0;

		switch( menuId ) {
		case (int)EMenu.eVsHelperFreeMatch:
			friendNum = 3;
			m_NextMenuId = (int)EMenu.eTeamSelectFreeMatch;
			break;
		case (int)EMenu.eVsHelperMoneyMatchEntry:
			friendNum = 6;
			m_NextMenuId = (int)EMenu.eTeamSelectMoneyMatchChallenge;
			break;
		case (int)EMenu.eVsHelperMoneyMatchOpen:
			friendNum = 6;
			m_NextMenuId = (int)EMenu.eTeamSelectMoneyMatchOwner;
			break;
		case (int)EMenu.eVsHelperRatingMatch:
			friendNum = 2;
			m_NextMenuId = (int)EMenu.eTeamSelectRatingMatch;
			break;
		case (int)EMenu.eVsHelperSoulEvent:
			friendNum = 5;
			m_NextMenuId = (int)EMenu.eTeamSelectSoulEvent;
			break;
		case (int)EMenu.eVsHelperLeagueEvent:
			friendNum = 5;
			m_NextMenuId = (int)EMenu.eTeamSelectLeagueEvent;
			break;
		case (int)EMenu.eVsHelperFriend:
			friendNum = 4;
			// Only friend match preselects a friend, using the opponent held by the friend list
			// controller; otherwise the id stays 0.
			if( m_CtrlFriendMatch != null && m_CtrlFriendMatch.VsFriendData != null ) {
				selectFriendID = m_CtrlFriendMatch.VsFriendData.friend_user_id;
			}
			m_NextMenuId = (int)EMenu.eTeamSelectFriendMatch;
			break;
		}
		if( m_HelperList == null ) {
			GameObject objPrefab = CreateLinkPrefab( "HelperList" );
			m_HelperList = objPrefab.GetComponent<HelperListController>();
		}
		if( m_HelperList != null ) {
			// The handler reads m_NextMenuId when a helper is selected, not when it is assigned,
			// so it follows the most recent OpenHelperList call.
			m_HelperList.OnSelectHelper = () => {
				AppScene sceneInstance = SceneBase.Instance as AppScene;
				sceneInstance.OpenMenu( m_NextMenuId );
			};
			m_HelperList.Open();
			m_HelperList.SetData( friendNum, sortieTeamMaxNum, selectFriendID, m_InitHelper );
			m_HelperList.OnViewHelper = OpenFirendUnitDetailAction;
			m_InitHelper = false;
		}
		return m_HelperList;
	}

	//=============================================
	//	試合
	//=============================================
	private void NextMatching( EntryData[] entryArray )
	{
		// The entry array is not used; the cached team data is cleared before leaving for the
		// battle scene.
		RuntimeData.ClearCacheTeamData();
		ChangeScene( "Battle" );
	}
	private void NextFormationEdit()
	{
		ChangeScene( "Battle" );
	}
	//=============================================
	// バトルログ選択
	//=============================================
	private void SelectBattleLog( BattleLogData _data )
	{
		// Stores the chosen log in the server data, where OpenBattleLogDetail reads it.
		m_ServerData.selectBattleLog = _data;
		OpenMenu( (int)EMenu.eBattleLogDetail );
	}
	//=============================================
	// アラートダイアログ
	//=============================================
	private void OpenErrorDialog( string message )
	{
		// The dialog is parented to the 2D panel when one exists; otherwise it is given a null
		// parent.
		GameObject obj2D = SceneBase.Instance.Panel2D();
		AppDialog dialog = AppDialog.GetDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose,
										 "ColosseumError", ( obj2D != null ? obj2D.transform : null ) );
		dialog.SetData( TextData.GetText( "System", 10000 ), message, null );
		dialog.SetAlignmentMessage1( NGUIText.Alignment.Left );
		dialog.Open();
		SEPlayer.PlayOneShot( "se_062_warning" );
	}

	//=============================================
	// マネーマッチリストセット
	//=============================================
	private void SetMoneyMatchListToServData( MoneyMatchData[] matchArray )
	{
		// The list is rebuilt, the match data is attached to the cached teams, and the fetch time
		// is stamped for ShouldRequestMoneyMatch. A null array leaves the list unchanged but still
		// stamps the time.
		ConvertMoneyMatchArrayToList( ref m_ServerData.moneyMatchList, matchArray );
		TeamUnitCollectionConverter.AttacheMoneyMatchArrayToTeam( RuntimeData.dictTeamDataCache, matchArray );
		m_ServerData.moneyMatchGetTime = CMNUtil.nowTime;
	}

	//フレンド対戦相手詳細
	private void OpenFirendUnitDetailAction(UnitData unit)
	{
		// Friend units viewed from the helper list open in friend-unit mode, and OpenUnitDetail
		// restores the default mode afterwards.
		m_DetailMode = UnitDetailWindow.EControllMode.FriendUnit;

		m_CtrlParam.selUnit = unit;
		AppScene sceneInstance = SceneBase.Instance as AppScene;
		sceneInstance.OpenMenu( (int)EMenu.eUnitDetail );
	}


	private void ResetMoneyHelper( int _next ) 
	{
		// Same reopen sequence as the free match handler, with the helper menu chosen by the money
		// match controller.
		m_InitHelper = true;
		AppScene sceneInstance = SceneBase.Instance as AppScene;
		sceneInstance.DeleteHistory( "Colosseum", _next );
		sceneInstance.OpenMenu( _next );
		sceneInstance.DeleteHistory( "Colosseum", m_NextMenuId );
	}


	#region Http
	//---------------------------------------------
	// 初期情報取得
	//---------------------------------------------
	private void RequestInit()
	{
		// Each counted request raises m_requestCheck here and lowers it in its response handler on
		// every return path. This keeps the count balanced for the RequestWait that follows.
		m_requestCheck++;

		//true:キャッシュ使う false:キャッシュ使わない
		RequestData_ColosseumInit reqData = new RequestData_ColosseumInit();
		// The request tells the server whether cached teams exist, which units need new condition
		// data, and whether a training team is present.
		reqData.useTeamCache = RuntimeData.IsExistsCacheTeamData;
		reqData.conditionRequestUnitIds = TeamUnitCollectionConverter.CollectNewConditionRequireIds( RuntimeData.dictUnitDataCache );
		reqData.isTrainingTeam = TeamUnitCollectionConverter.IsExistsTrainingTeam( RuntimeData.dictTeamDataCache );
		HttpRequestManager.Request( HttpRequestDefine.COLOSSEUM_INIT, reqData, ResponseInit );
	}
	private void ResponseInit( HttpMsgPackRequest response )
	{
		if( response.isSuccess ) {
			ResponseData_ColosseumInit resData = response.GetResponseData<ResponseData_ColosseumInit>();
			if( resData != null && resData.isSuccess ) {
				m_ServerData.voiceArray = resData.voiceArray;

				// Colosseums are split by mode, 0 into free match and 1 into rating match, and a
				// repeated id keeps its first entry. These dictionaries are never cleared here, so
				// entries from earlier responses remain.
				foreach( ColosseumData data in resData.colosseumArray ) {
					if( data == null || data.mode != 0 ) continue;
					if( !m_ServerData.dictFreeMatch.ContainsKey( data.colosseum_id ) ) {
						m_ServerData.dictFreeMatch.Add( data.colosseum_id, data );
					}
				}
				foreach( ColosseumData data in resData.colosseumArray ) {
					if( data == null || data.mode != 1 ) continue;
					if( !m_ServerData.dictRatingMatch.ContainsKey( data.colosseum_id ) ) {
						m_ServerData.dictRatingMatch.Add( data.colosseum_id, data );
					}
				}

				// The cached dictionaries are reused only when a cache exists and the server sent
				// no teams. Otherwise skills, units and teams are rebuilt from the response and
				// written back to the cache, together with a fresh skill-param dictionary.
				if( RuntimeData.IsExistsCacheTeamData && resData.teamArray == null ) {
					//チームキャッシュを使用してかつデータなし
					m_ServerData.dictTeam = RuntimeData.dictTeamDataCache;
					m_ServerData.dictUnit = RuntimeData.dictUnitDataCache;
					m_ServerData.dictSkill = RuntimeData.dictSkillDataCache;
				} else {
					//チームデータ更新
					//バトルパラメータ
					Dictionary<int, SkillParamData> dictSkillParam = new Dictionary<int, SkillParamData>();

					TeamUnitCollectionConverter.ConvertSkillData( ref m_ServerData.dictSkill, resData.skillArray );
					TeamUnitCollectionConverter.ConvertSkillParamData( ref dictSkillParam, resData.skillParamArray );

					TeamUnitCollectionConverter.ConvertUnitDictionary(	ref m_ServerData.dictUnit, resData.unitArray,
																		m_ServerData.dictSkill,
																		dictSkillParam,
																		-1 );
					TeamUnitCollectionConverter.ConvertTeamDictionary( ref m_ServerData.dictTeam, resData.teamArray, m_ServerData.dictUnit, resData.teamLimitCost );

					RuntimeData.dictTeamDataCache = m_ServerData.dictTeam;
					RuntimeData.dictUnitDataCache = m_ServerData.dictUnit;
					RuntimeData.dictSkillDataCache = m_ServerData.dictSkill;
					RuntimeData.dictSkillParamDataCache = dictSkillParam;

					//アバター選択中ユニット有効
					TeamUnitCollectionConverter.SetClubAvatarFlag( m_ServerData.dictUnit, resData.avatar_unit_id );
				}
				//常にサーバーの値で上書き
				TeamUnitCollectionConverter.AttachMoneyMatchInfoToTeam( m_ServerData.dictTeam, resData.teamMoneyMatch );
				TeamUnitCollectionConverter.UpdateTeamTrainingData( m_ServerData.dictTeam, resData.teamTraining );
				TeamUnitCollectionConverter.UpdateUnitConditionData( m_ServerData.dictUnit, resData.unitCondition );

				// The limits are copied whether or not the cache was used.
				m_ServerData.teamLimitCost = resData.teamLimitCost;
				m_ServerData.unitLimit = resData.unitLimit;


				//状態リセット
				if( resData.teamMenuCost != null ) {
					// InitTime runs on the new cost object before it replaces the stored one; a
					// response without a cost clears the stored one.
					resData.teamMenuCost.InitTime();
				}
				m_ServerData.teamMenuCost = resData.teamMenuCost;

				//バナー情報
				if( resData.bannerInfo != null ) {
					// Banners are keyed by type, and the first banner of a repeated type wins.
					// Each kept banner is stamped with one shared fetch time, and a response
					// without banners clears the dictionary.
					int now = CMNUtil.nowTime;
					m_ServerData.dictBanner = new Dictionary<int, ColosseumBannerData>();
					foreach( ColosseumBannerData banner in resData.bannerInfo ) {
						if( banner == null ) continue;
						if( m_ServerData.dictBanner.ContainsKey( banner.type ) ) continue;
						banner.get_time = now;
						m_ServerData.dictBanner.Add( banner.type, banner );
					}
				} else {
					m_ServerData.dictBanner = null;
				}

				//TOPバナーID,カルーセルID
				m_CtrlParam.selectBanner = resData.defaultSelect;

			}
		}

		// Runs whether or not the response succeeded, so the counter drops on failure too.
		m_requestCheck--;
	}

	//---------------------------------------------
	// マネーマッチ初期情報取得
	//---------------------------------------------
	private void RequestInitMoneyMatch()
	{
		m_requestCheck++;

		RequestData_ColosseumInitMoneyMatch reqData = new RequestData_ColosseumInitMoneyMatch();
		HttpRequestManager.Request( HttpRequestDefine.COLOSSEUM_INIT_MONEY_MATCH, reqData, ResponseInitMoneyMatch );
	}
	private void ResponseInitMoneyMatch( HttpMsgPackRequest response )
	{
		// Failures return early but still lower the counter. The existing list and its time stamp
		// stay as they were, so whether the next open refetches depends only on
		// ShouldRequestMoneyMatch.
		if( !response.isSuccess ) {
			m_requestCheck--;
			return;
		}

		ResponseData_ColosseumInitMoneyMatch resData = response.GetResponseData<ResponseData_ColosseumInitMoneyMatch>();
		if( resData == null || !resData.isSuccess ) {
			m_requestCheck--;
			return;
		}
		SetMoneyMatchListToServData( resData.moneyMatchArray );
		m_requestCheck--;
	}
	//---------------------------------------------
	// ソウルイベント初期情報取得
	//---------------------------------------------
	private void RequestInitEvent()
	{
		m_requestCheck++;

		RequestData_ColosseumInitEvent reqData = new RequestData_ColosseumInitEvent();
		// The event id from the control param selects which event is fetched.
		reqData.event_id = m_CtrlParam.eventId;
		HttpRequestManager.Request( HttpRequestDefine.COLOSSEUM_INIT_EVENT, reqData, ResponseInitEvent );
	}
	private void ResponseInitEvent( HttpMsgPackRequest response )
	{
		m_requestCheck--;
		// eventData is cleared before the checks, so any failure leaves it null and
		// yieldOpenEventTop falls back to the top menu.
		m_ServerData.eventData = null;
		if( !response.isSuccess ) {
			return;
		}

		ResponseData_ColosseumInitEvent resData = response.GetResponseData<ResponseData_ColosseumInitEvent>();
		if( resData == null || !resData.isSuccess ) {
			return;
		}

		m_ServerData.eventData = resData.event_data;
	}
	//---------------------------------------------
	// リプレイ情報取得
	//---------------------------------------------
	private void RequestBattleLog()
	{
		m_requestCheck++;

		RequestData_ColosseumBattleLog reqData = new RequestData_ColosseumBattleLog();
		HttpRequestManager.Request( HttpRequestDefine.COLOSSEUM_BATTLE_LOG, reqData, ResponseBattleLog );
	}
	private void ResponseBattleLog( HttpMsgPackRequest response )
	{
		if( !response.isSuccess ) {
			m_requestCheck--;
			return;
		}

		ResponseData_ColosseumBattleLog resData = response.GetResponseData<ResponseData_ColosseumBattleLog>();
		if( resData == null || !resData.isSuccess ) {
			m_requestCheck--;
			return;
		}

		// Each unit on both sides of every log gets skills and skill parameters built from the
		// response's shared skill arrays.
		m_ServerData.battleLog = resData.battleLog;

		//ユニットにスキルを設定していく
		//バトルパラメータ
		for( int i = 0; i < m_ServerData.battleLog.Length; i++ ) {
			for( int j = 0; j < m_ServerData.battleLog[i].my_unit_array.Length; j++ ) {
				Dictionary<int, SkillParamData> dictSkillParam = new Dictionary<int, SkillParamData>();
				Dictionary<SkillDataKey, SkillData> dictSkill = new Dictionary<SkillDataKey,SkillData>();
				TeamUnitCollectionConverter.ConvertSkillData( ref dictSkill, resData.skillArray );
				TeamUnitCollectionConverter.ConvertSkillParamData( ref dictSkillParam, resData.skillParamArray );

				TeamUnitCollectionConverter.SetSkillToUnit( m_ServerData.battleLog[i].my_unit_array[j], dictSkill );
				TeamUnitCollectionConverter.SetSkillParamToUnit( m_ServerData.battleLog[i].my_unit_array[j], dictSkillParam );
			}
			for( int j = 0; j < m_ServerData.battleLog[i].op_unit_array.Length; j++ ) {
				Dictionary<int, SkillParamData> dictSkillParam = new Dictionary<int, SkillParamData>();
				Dictionary<SkillDataKey, SkillData> dictSkill = new Dictionary<SkillDataKey,SkillData>();
				TeamUnitCollectionConverter.ConvertSkillData( ref dictSkill, resData.skillArray );
				TeamUnitCollectionConverter.ConvertSkillParamData( ref dictSkillParam, resData.skillParamArray );

				TeamUnitCollectionConverter.SetSkillToUnit( m_ServerData.battleLog[i].op_unit_array[j], dictSkill );
				TeamUnitCollectionConverter.SetSkillParamToUnit( m_ServerData.battleLog[i].op_unit_array[j], dictSkillParam );
			}
		}

		m_requestCheck--;
	}
	//---------------------------------------------
	// マネーマッチ終了
	//---------------------------------------------
	public void RequestCloseMoneyMatch( int stage, int team )
	{
		// This request is not counted in m_requestCheck. Input stays locked until
		// ResponseCloseMoneyMatch runs, and that handler unlocks it before any check.
		LockInput();
		RequestData_ColosseumCloseMoneyMatch reqData = new RequestData_ColosseumCloseMoneyMatch( stage, team );
		HttpRequestManager.Request( HttpRequestDefine.COLOSSEUM_CLOSE_MONEY_MATCH, reqData, ResponseCloseMoneyMatch );
	}
	private void ResponseCloseMoneyMatch( HttpMsgPackRequest response )
	{
		UnLockInput();
		if( !response.isSuccess ) {
			return;
		}

		ResponseData_ColosseumCloseMoneyMatch resData = response.GetResponseData<ResponseData_ColosseumCloseMoneyMatch>();
		if( resData == null || !resData.isSuccess ) {
			return;
		}

		// On success, the refreshed list, the money balance and the match result are stored and
		// the result menu opens. On failure nothing opens, so yieldOpenMoneyMatch shows neither
		// the list nor the result.
		SetMoneyMatchListToServData( resData.moneyMatchArray );
		RuntimeData.GameMoney = resData.game_money;
		m_CtrlParam.moneyMatchResult = resData.matchResult;
		OpenMenu( (int)EMenu.eMoneyMatchResult );
	}

	//static
	public static void ConvertMoneyMatchArrayToList( ref List<MoneyMatchData> matchList, MoneyMatchData[] matchArray )
	{
		// A null array leaves the list untouched. Otherwise the list is refilled with the non-null
		// entries, and every entry gets enable_open true only if none of them has a team_id above
		// 0. For team ids 0, 0 and 5, all three entries get false.
		if( matchArray == null ) {
			return;
		}
		if( matchList == null ) {
			matchList = new List<MoneyMatchData>();
		} else {
			matchList.Clear();
		}
		bool enableOpen = true;
		if( matchArray != null ) {
			foreach( MoneyMatchData data in matchArray ) {
				if( data == null ) continue;
				//データ詰め直し
				matchList.Add( data );

				enableOpen &= ( data.team_id <= 0 );
			}
			//全て開放フラグ設定
			foreach( MoneyMatchData data in matchList ) {
				data.enable_open = enableOpen;
			}
		}
	}


	//---------------------------------------------
	// フレンド管理情報取得
	//---------------------------------------------
	private void RequestInitFriendMatch()
	{
		m_requestCheck++;

		RequestData_ColosseumInitFriendMatch reqData = new RequestData_ColosseumInitFriendMatch();
		HttpRequestManager.Request( HttpRequestDefine.COLOSSEUM_INIT_FRIEND_MATCH, reqData, ResponseInitFriendMatch );
	}
	private void ResponseInitFriendMatch( HttpMsgPackRequest response )
	{
		if( !response.isSuccess ) {
			m_requestCheck--;
			return;
		}

		ResponseData_ColosseumInitFriendMatch resData = response.GetResponseData<ResponseData_ColosseumInitFriendMatch>();

		if( resData == null || !resData.isSuccess ) {
			m_requestCheck--;
			return;
		}
		// A new friend data object replaces the previous one on each successful fetch.
		m_FriendServData = new FriendScene.FriendSeverData();

		m_FriendServData.friendData = resData.friendData;
		m_FriendServData.requestData = resData.requestData;
		m_FriendServData.friendNum = resData.friendNum;
		m_FriendServData.friendMaxNum = resData.friendMaxNum;
		m_FriendServData.friendID = resData.friendID;
		m_FriendServData.friendLimitMax = resData.friendLimitMax;
		m_FriendServData.friendMatchFlag = true;

		Dictionary<SkillDataKey, SkillData> dictSkill = new Dictionary<SkillDataKey, SkillData>();
		TeamUnitCollectionConverter.ConvertSkillData( ref dictSkill, resData.friendSkillArray );
		// Captains of friends are marked as friend units and captains from requests are not. Both
		// get skills from the response and the buff flag from support_has_been, and entries
		// without a captain are skipped.
		for( int i = 0; i < m_FriendServData.friendData.Length; i++ ) {
			if( m_FriendServData.friendData[i].captain_unit == null ) continue;
			TeamUnitCollectionConverter.SetSkillToUnit( m_FriendServData.friendData[i].captain_unit, dictSkill );
			m_FriendServData.friendData[i].captain_unit.is_friend_unit = true;
			m_FriendServData.friendData[i].captain_unit.is_buff_unit = m_FriendServData.friendData[i].support_has_been;
		}
		for( int i = 0; i < m_FriendServData.requestData.Length; i++ ) {
			if( m_FriendServData.requestData[i].captain_unit == null ) continue;
			TeamUnitCollectionConverter.SetSkillToUnit( m_FriendServData.requestData[i].captain_unit, dictSkill );
			m_FriendServData.requestData[i].captain_unit.is_friend_unit = false;
			m_FriendServData.requestData[i].captain_unit.is_buff_unit = m_FriendServData.requestData[i].support_has_been;
		
		}
		// The team, unit and skill dictionaries are taken from the cache only when it exists;
		// otherwise they are not assigned here.
		if( RuntimeData.IsExistsCacheTeamData ) {
			//チームキャッシュを使用
			m_FriendServData.dictTeam = RuntimeData.dictTeamDataCache;
			m_FriendServData.dictUnit = RuntimeData.dictUnitDataCache;
			m_FriendServData.dictSkill = RuntimeData.dictSkillDataCache;
		}
		
		m_requestCheck--;
	}
	#endregion
}
