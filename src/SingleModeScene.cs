/*
 * Runs the solo mode scene. It fetches home and world data, opens the world map as the bottom
 * menu, and sends each menu id to a controller that is built from a prefab on first use and reused
 * after that. Create starts both requests and waits for the BGM and for the requests. It then
 * opens the world and, when asked to start at stage select, stacks that on top once the world
 * reports ready. m_ServerData holds the responses. m_CtrlParam carries the player's selections
 * between menus and across scene changes. Team edit, unit catalog and unit detail hand control to
 * one another through callbacks that store a selection and then call OpenMenu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

/// <summary>
/// シングルモード(ソロ)シーン
/// </summary>
public class SingleModeScene : AppScene
{
	/// <summary>
	/// メニュー
	/// </summary>
	public enum EMenu
	{
		eTop				= 0,	// ワールド(エリア選択)
		eStage				= 1,	// ステージ選択
		eStory				= 2,	// 対戦前の物語
		eStoryReplay		= 3,	// クリア済みステージの物語
		eUnitDetail			= 4,	// ユニット詳細
		eMatching			= 5,	// 対戦開始
		eTeamEditCatalog	= 6,	// 編成のユニット選択
		eTeamEdit			= 7,	// チーム編成(チームメニューから)
		/// <summary>
		/// OpenMenu sends this id to the same editor as eTeamEdit, and OpenTeamEdit uses the id to
		/// choose sortie mode or plain editing.
		/// </summary>
		eTeamSelect			= 11,	// 出撃チームの選択
	}

	/// <summary>
	/// 外から開くときの画面
	/// </summary>
	public enum SceneMode
	{
		/// <summary>
		/// The only screen that can be asked for from outside, and it shares its id with
		/// EMenu.eTop.
		/// </summary>
		Title = (int)EMenu.eTop,
	}

	/// <summary>
	/// 期間限定の種類(リザルトから整数で受け取る)
	/// </summary>
	public enum EScheduleType
	{
		/// <summary>
		/// ResolveStageParam uses eWeek and eGuerrilla to take the first area of the matching list
		/// in the event data.
		/// </summary>
		eNon		= 0,	// なし
		eWeek		= 1,	// 曜日限定
		eGuerrilla	= 2,	// ゲリラ
	}

	/// <summary>
	/// サーバーデータ(home/Init と singlemode/GetWorld)
	/// </summary>
	public class SingleModeSeverData
	{
		/// <summary>
		/// Null until home/Init succeeds. After that it refers to the runtime team cache itself,
		/// not a copy.
		/// </summary>
		public Dictionary<int, TeamData>	dictTeam		= null;
		/// <summary>
		/// Starts as an empty dictionary, so readers get a dictionary even if home/Init fails. On
		/// success it is replaced by the runtime unit cache.
		/// </summary>
		public Dictionary<int, UnitData>	dictUnit		= new Dictionary<int, UnitData>();
		public TeamMenuWidgetPayCost		teamMenuCost	= null;
		public VoiceData[]					voiceArray		= null;
		public int							unitLimit		= 0;
		public ClubData						club			= null;
		public WorldData					world			= null;		// 本番のワールド
		/// <summary>
		/// yieldOpenTop shows this world instead of the main one when the selected map is an
		/// element of this world's map list.
		/// </summary>
		public WorldData					worldTec		= null;		// 過去(テクニカル)のワールド
		public EventData					eventData		= null;
		public EventRankingData[]			eventRanking	= null;
	}

	/// <summary>
	/// 管理パラメータ
	/// </summary>
	public class SingleModeCtrlParam : AppScene.CtrlParam
	{
		public AppDefine.Difficulty	selDifficulty	= AppDefine.Difficulty.Normal;
		public MapData				selMap			= null;
		public AreaData				selArea			= null;
		public StageData			selStage		= null;
		public EScheduleType		scheduleType	= EScheduleType.eNon;
		public int					eventId			= 0;
		/// <summary>
		/// ResolveStageParam looks this id up inside the resolved area. If nothing matches, the
		/// area's first stage is used.
		/// </summary>
		public int					eventStageId	= 0;		// リザルトから戻る時のステージ
		public int					selTeamNo		= 0;
		public TalkStoryData		talkStoryData	= null;
		public bool					allStory		= false;
		public UnitData				selUnit			= null;
	}

	/// <summary>
	/// Each controller is built from its prefab by its Open method on first use, and is kept and
	/// reused for later opens.
	/// </summary>
	private SingleModeAreaController			m_CtrlArea			= null;
	private SingleModeStageSelectController		m_CtrlStage			= null;
	private StoryController						m_CtrlStory			= null;
	private MatchingController					m_CtrlMatching		= null;
	private TeamEditController					m_CtrlTeamEdit		= null;
	private UnitCatalogController				m_CtrlUnitCatalog	= null;
	private UnitDetailView						m_CtrlUnitDetail	= null;

	private ClubHouseScene.ClubHouseCtrlParam	m_UnitCatalogCtrlParam	= new ClubHouseScene.ClubHouseCtrlParam();
	/// <summary>
	/// The map the 3D world was last built for. yieldOpenTop rebuilds only when the target map
	/// differs, and OnWorldChange clears this field to force a rebuild.
	/// </summary>
	private MapData								m_CreatedMap		= null;
	/// <summary>
	/// Set by yieldOpenTop once the world menu is registered. Create polls it before stacking stage
	/// select on top.
	/// </summary>
	private bool								m_TopReady			= false;

	private SingleModeSeverData	m_ServerData	= new SingleModeSeverData();
	private SingleModeCtrlParam	m_CtrlParam		= new SingleModeCtrlParam();

	protected override void Start()
	{
		base.Start();

		// Menu id and selections come from the scene parameters, so a return from another scene
		// resumes with the same choices.
		m_MenuId = GetSceneParamMenuId();
		m_CtrlParam = GetSceneParamCtrl() as SingleModeCtrlParam;
		if (m_CtrlParam == null)
		{
			// A fresh parameter object is registered with the scene, so later menus and scene
			// changes share this one instance.
			m_CtrlParam = new SingleModeCtrlParam();
			SetSceneParamCtrl(m_CtrlParam);
		}

		// When the scene is entered by going back, the world menu opens without adding a history
		// entry.
		StartCoroutine(Create(!GetSceneParamBackEnable()));
	}

	protected IEnumerator Create(bool historyEnable = true)
	{
		// Each request raises m_requestCheck before sending. Each handler lowers it whether or not
		// the call succeeded, so the counter gets back to zero even on failure.
		RequestInit();
		RequestGetWorld();

		yield return StartCoroutine(SoundManager.yieldGetSoundData("bgm_002_menu", SoundType.BGM, FinishLoadBGM));
		// Menus read m_ServerData, so no menu is opened until the requests have finished.
		yield return StartCoroutine(RequestWait());

		// ステージ選択から始める時は、選ぶエリアが決まらなければワールドから.
		bool toStage = ((EMenu)m_MenuId == EMenu.eStage);
		if (toStage)
		{
			ResolveStageParam();
			// If no area could be found, toStage falls back to false and only the world is shown.
			toStage = (m_CtrlParam.selArea != null);
		}

		// ワールドはいつも一番下に置く.
		OpenMenu((int)EMenu.eTop, m_CtrlParam, historyEnable);
		// For eTop, OpenMenu only starts a coroutine and returns at once, so stage select must
		// wait until the world has actually been built and registered.
		while (!m_TopReady)
		{
			yield return null;
		}

		// m_CtrlArea stays null if the prefab had no area component, and stage select is then
		// skipped.
		if (toStage && m_CtrlArea != null)
		{
			// エリアにカメラを寄せてステージ選択を開く.
			m_CtrlArea.MomentNextMenu(m_ServerData, m_CtrlParam);
			OpenMenu((int)EMenu.eStage, m_CtrlParam);
		}
		StartCoroutine(AfterStart());
	}

	/// <summary>
	/// イベント・期間限定のエリアとステージを探す(リザルトから戻った時など).
	/// </summary>
	private void ResolveStageParam()
	{
		// An area that is already selected wins over any event or schedule lookup.
		if (m_CtrlParam.selArea != null)
		{
			return;
		}

		EventData eventData = m_ServerData.eventData;
		AreaData area = null;
		if (eventData != null)
		{
			// An event id with an event area list wins over the schedule type. If the id matches
			// no area, area stays null and the selection is left unchanged.
			if (m_CtrlParam.eventId > 0 && eventData.event_area_array != null)
			{
				foreach (AreaDataEvent data in eventData.event_area_array)
				{
					if (data != null && data.event_id == m_CtrlParam.eventId)
					{
						area = data;
						break;
					}
				}
			}
			else if (m_CtrlParam.scheduleType == EScheduleType.eWeek && eventData.weekday_area_array != null && eventData.weekday_area_array.Length > 0)
			{
				area = eventData.weekday_area_array[0];
			}
			else if (m_CtrlParam.scheduleType == EScheduleType.eGuerrilla && eventData.guerrilla_area_array != null && eventData.guerrilla_area_array.Length > 0)
			{
				area = eventData.guerrilla_area_array[0];
			}
		}
		// An area with no stages cannot open at stage select, so it is treated as no area at all.
		if (area == null || area.stage_list == null || area.stage_list.Length <= 0)
		{
			return;
		}

		// selMap is cleared so that yieldOpenTop falls back to the default map of the main world.
		m_CtrlParam.selMap = null;
		m_CtrlParam.selArea = area;
		// The first stage is the default, so an eventStageId of 0, or an id no longer listed,
		// keeps stage_list[0].
		m_CtrlParam.selStage = area.stage_list[0];
		foreach (StageData stage in area.stage_list)
		{
			if (stage != null && stage.stage_id == m_CtrlParam.eventStageId)
			{
				m_CtrlParam.selStage = stage;
				break;
			}
		}
	}

	private void FinishLoadBGM(SoundData data)
	{
		CMNDebug.Log("FinishLoadBGM");
		// Used as the fade time when no AppSystem instance exists.
		float fadeOutTime = 1.0f;
		if (AppSystem.Instance != null)
		{
			fadeOutTime = AppSystem.Instance.FadeOutTime;
		}
		BGMPlayer.Play(data, true, 1.0f, 1.0f, fadeOutTime);
	}

	public override void OpenMenu(int _menuId, AppScene.CtrlParam ctrlParam, bool _historyEnable = true, bool closeEnable = true)
	{
		// The base class runs first. Each case then builds or reuses its controller and registers
		// it with AddMenu.
		base.OpenMenu(_menuId, ctrlParam, _historyEnable, closeEnable);

		switch ((EMenu)_menuId)
		{
		case EMenu.eTop:
			// The world is opened by a coroutine, which calls AddMenu itself once the 3D world is
			// ready, unlike the other cases.
			StartCoroutine(yieldOpenTop());
			break;
		case EMenu.eStage:
			AddMenu(OpenStage());
			break;
		case EMenu.eStory:
			AddMenu(OpenStory(false));
			break;
		case EMenu.eStoryReplay:
			AddMenu(OpenStory(true));
			break;
		case EMenu.eUnitDetail:
			AddMenu(OpenUnitDetail());
			break;
		case EMenu.eMatching:
			AddMenu(OpenMatching());
			break;
		case EMenu.eTeamEditCatalog:
			AddMenu(OpenUnitCatalog());
			break;
		case EMenu.eTeamEdit:
		case EMenu.eTeamSelect:
			// Both ids share one editor, and the id passed in decides between sortie mode and club
			// house mode.
			AddMenu(OpenTeamEdit(_menuId));
			break;
		}
	}

	public override void CloseMenu(AppScene.SceneParam prm)
	{
		base.CloseMenu(prm);
	}

	//-------------------------------------------------------
	// ワールド
	//-------------------------------------------------------
	private IEnumerator yieldOpenTop()
	{
		// Cleared at entry, so a waiter cannot mistake an earlier completion for this one.
		m_TopReady = false;
		if (m_CtrlArea == null)
		{
			GameObject gmo = CreateLinkPrefab("SingleModeAreaTop");
			m_CtrlArea = gmo.GetComponent<SingleModeAreaController>();
		}
		if (m_CtrlArea == null)
		{
			// Marked ready even when the controller is missing, so the wait loop in Create cannot
			// spin forever.
			m_TopReady = true;
			yield break;
		}

		// 表示するマップ: 選んでいたマップ(そのマップのワールド)、なければ本番ワールドの最後(最新)のマップ.
		WorldData world = m_ServerData.world;
		MapData map = m_CtrlParam.selMap;
		// This is a reference search. A selected map that is an element of the past world's list
		// means the past world is shown.
		if (map != null && m_ServerData.worldTec != null && m_ServerData.worldTec.map_list != null
			&& System.Array.IndexOf(m_ServerData.worldTec.map_list, map) >= 0)
		{
			world = m_ServerData.worldTec;
		}
		if (map == null && world != null && world.map_list != null && world.map_list.Length > 0)
		{
			// With no selection, the newest map is the last element. For a list of 5 maps this is
			// index 4.
			map = world.map_list[world.map_list.Length - 1];
		}

		// 3D のワールドはマップが変わった時だけ作り直す.
		if (map != null && map != m_CreatedMap)
		{
			Camera camera = Camera3D();
			DWAimCamera aimCamera = (camera != null) ? camera.GetComponent<DWAimCamera>() : null;
			// Input stays locked for the whole time the 3D world is being built.
			LockInput();
			yield return StartCoroutine(m_CtrlArea.yieldCreateWorld(aimCamera, map, world));
			UnLockInput();
			// Recorded only after the build has finished, so an interrupted build is attempted
			// again on the next open.
			m_CreatedMap = map;
		}

		m_CtrlArea.Open();
		m_CtrlArea.SetData(m_ServerData, m_CtrlParam, OnWorldChange);
		AddMenu(m_CtrlArea);
		m_TopReady = true;
	}

	/// <summary>
	/// 本番と過去のワールドを切り替えた.
	/// </summary>
	private void OnWorldChange(WorldData world)
	{
		// Clearing both makes the next world open pick the default map and rebuild the 3D scene.
		m_CtrlParam.selMap = null;
		m_CreatedMap = null;
	}

	//-------------------------------------------------------
	// ステージ選択
	//-------------------------------------------------------
	private WindowBase OpenStage()
	{
		if (m_CtrlStage == null)
		{
			GameObject gmo = CreateLinkPrefab("SingleModeStageTop");
			m_CtrlStage = gmo.GetComponent<SingleModeStageSelectController>();
			// 助っ人が差し替えられて断ったら、出撃チームの選択からやり直す.
			m_CtrlStage.HelperChangeClose = () =>
			{
				DeleteHistory("SingleMode", (int)EMenu.eTeamSelect);
				OpenMenu((int)EMenu.eTeamSelect);
			};
		}
		if (m_CtrlStage != null)
		{
			m_CtrlStage.Open();
			m_CtrlStage.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlStage;
	}

	//-------------------------------------------------------
	// 物語
	//-------------------------------------------------------
	private WindowBase OpenStory(bool replay)
	{
		if (m_CtrlStory == null)
		{
			GameObject gmo = CreateLinkPrefab("SingleModeStory");
			m_CtrlStory = gmo.GetComponent<StoryController>();
		}
		if (m_CtrlStory != null)
		{
			m_CtrlStory.Open();
			if (replay)
			{
				// クリア済みの物語を取得して見る.
				m_CtrlStory.SetData(m_CtrlParam.selStage);
			}
			else
			{
				// 対戦前の物語を見て、終われば対戦へ.
				m_CtrlStory.SetData(m_CtrlParam.talkStoryData);
			}
		}
		return m_CtrlStory;
	}

	//-------------------------------------------------------
	// 出撃チームの選択・チーム編成
	//-------------------------------------------------------
	private void OnFormationChangeUnit(Dictionary<int, TeamData> editDictTeam, TeamData selTeam, UnitData unit, int position)
	{
		// A null unit means an empty position was chosen, so the team's blank slot is used.
		// Otherwise the slot that holds the unit is used.
		m_UnitCatalogCtrlParam.selSlot = (unit == null) ? selTeam.GetBlankSlot() : selTeam.GetSlot(unit);
		m_UnitCatalogCtrlParam.editDictTeam = editDictTeam;
		m_UnitCatalogCtrlParam.selTeam = selTeam;
		m_UnitCatalogCtrlParam.selUnit = unit;
		m_UnitCatalogCtrlParam.selPosition = position;
		// The catalog reads the selection from m_UnitCatalogCtrlParam, so these fields must be
		// filled before it opens.
		OpenMenu((int)EMenu.eTeamEditCatalog);
	}

	private WindowBase OpenTeamEdit(int menuId)
	{
		if (m_CtrlTeamEdit == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnTeamEdit");
			m_CtrlTeamEdit = gmo.GetComponent<TeamEditController>();
			m_CtrlTeamEdit.ChangeUnitAction = OnFormationChangeUnit;
			m_CtrlTeamEdit.OpenUnitDetailAction = OpenUnitDetailAction;
		}
		if (m_CtrlTeamEdit != null)
		{
			TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
			// If there is no team menu widget, the editor receives a null team.
			TeamData team = (widget != null) ? widget.CurrentTeam : null;

			m_CtrlTeamEdit.Open();
			m_CtrlTeamEdit.SetData(team, m_ServerData.dictUnit, m_UnitCatalogCtrlParam.selPosition);
			// The position is used once. It is reset to -1 after being passed, so a later open
			// does not reuse a stale position.
			m_UnitCatalogCtrlParam.selPosition = -1;

			// Sortie mode needs the stage controller to receive the chosen team. Without it, the
			// editor opens in club house mode.
			if (menuId == (int)EMenu.eTeamSelect && m_CtrlStage != null)
			{
				// 出撃ボタンでステージ選択にチームを渡す.
				m_CtrlTeamEdit.SortieAction = m_CtrlStage.ChangeTeam;
				if (m_CtrlParam.selStage != null)
				{
					m_CtrlTeamEdit.SetRuleData(RegulationData.GetText(m_CtrlParam.selStage.regulation_data));
				}
				m_CtrlTeamEdit.SetMode(TeamEditController.EMode.SingleMode, TeamEditController.EStatus.StatusNone);
			}
			else
			{
				// Cleared so that a sortie callback set by an earlier team select does not carry
				// over into plain editing.
				m_CtrlTeamEdit.SortieAction = null;
				m_CtrlTeamEdit.SetMode(TeamEditController.EMode.ClubHouse, TeamEditController.EStatus.StatusNone);
			}
		}
		return m_CtrlTeamEdit;
	}

	private WindowBase OpenUnitCatalog()
	{
		if (m_CtrlUnitCatalog == null)
		{
			GameObject gmo = CreateLinkPrefab("[ClubHouse]UnitCatalog");
			m_CtrlUnitCatalog = gmo.GetComponent<UnitCatalogController>();
			m_CtrlUnitCatalog.OpenUnitDetailAction = OpenUnitDetailAction;
		}
		if (m_CtrlUnitCatalog != null)
		{
			m_CtrlUnitCatalog.Open();
			// The catalog shares m_UnitCatalogCtrlParam with OnFormationChangeUnit, which is how
			// it knows the team, slot and unit being edited.
			m_CtrlUnitCatalog.SetData(UnitCatalogController.Conduct.Edit, m_ServerData.dictUnit, m_ServerData.unitLimit, m_UnitCatalogCtrlParam, null, false);
		}
		return m_CtrlUnitCatalog;
	}

	private WindowBase OpenUnitDetail()
	{
		if (m_CtrlUnitDetail == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnUnitDetail");
			m_CtrlUnitDetail = gmo.GetComponent<UnitDetailView>();
		}
		m_CtrlUnitDetail.Open();
		m_CtrlUnitDetail.SetData(m_CtrlParam.selUnit, UnitDetailWindow.EControllMode.FromEditView, UnitDetailWindow.EStatusPickupOutput.Nothing, true);
		return m_CtrlUnitDetail.WindowBase;
	}

	private void OpenUnitDetailAction(UnitData unit)
	{
		m_CtrlParam.selUnit = unit;
		OpenMenu((int)EMenu.eUnitDetail);
	}

	/// <summary>
	/// チームメニューのチーム選択: そのチームの編成を開く.
	/// </summary>
	public void OnClickTeamMenu(TeamMenuWidget widget, TeamData team)
	{
		widget.SetSelectTeam(team);
		widget.CloseDrawer();
		OpenMenu((int)EMenu.eTeamEdit);
	}

	//-------------------------------------------------------
	// 対戦開始
	//-------------------------------------------------------
	private WindowBase OpenMatching()
	{
		if (m_CtrlMatching == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnMatching");
			m_CtrlMatching = gmo.GetComponent<MatchingController>();
		}
		if (m_CtrlMatching != null)
		{
			ClubData own = m_ServerData.club;
			// With no stage selected, the rival is null and the stage id is 0.
			ClubData rival = (m_CtrlParam.selStage != null) ? m_CtrlParam.selStage.npc_team_data : null;
			int stageId = (m_CtrlParam.selStage != null) ? m_CtrlParam.selStage.stage_id : 0;

			SEPlayer.PlayOneShot("se_012_matching_success");

			// The order of checks is event id first, then a scheduled area, then a normal stage.
			// This decides which matching setup the server receives.
			if (m_CtrlParam.eventId > 0)
			{
				m_CtrlMatching.SetDataEventNpc(own, rival, NextMatching, m_CtrlParam.eventId, stageId, new int[0]);
			}
			else if (m_CtrlParam.scheduleType != EScheduleType.eNon && m_CtrlParam.selArea != null)
			{
				m_CtrlMatching.SetDataScheduledSingle(own, rival, NextMatching, m_CtrlParam.selArea.area_id, stageId, new int[0]);
			}
			else
			{
				m_CtrlMatching.SetDataSingle(own, rival, NextMatching, stageId, new int[0]);
			}
			m_CtrlMatching.Open();
		}
		return m_CtrlMatching;
	}

	private void NextMatching(EntryData[] entryArray)
	{
		// バトル後は新しいチーム情報を取り直す.
		RuntimeData.ClearCacheTeamData();
		ChangeScene("Battle");
	}

	//==================================================================================================
	// HTTPリクエスト
	//==================================================================================================
	private void RequestInit()
	{
		m_requestCheck++;
		HttpRequestManager.Request(HttpRequestDefine.HOME_INIT, HomeScene.CreateInitRequest(), ResponseInit);
	}

	private void ResponseInit(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_HomeInit resData = response.GetResponseData<ResponseData_HomeInit>();
			if (resData != null && resData.isSuccess)
			{
				CMNDebug.Log("成功 home/Init");
				// The team and unit dictionaries are taken from the runtime caches after
				// SetInitData, not from resData directly.
				HomeScene.SetInitData(resData);

				m_ServerData.dictTeam = RuntimeData.dictTeamDataCache;
				m_ServerData.dictUnit = RuntimeData.dictUnitDataCache;
				m_ServerData.teamMenuCost = resData.teamMenuCost;
				m_ServerData.voiceArray = resData.voiceArray;
				m_ServerData.unitLimit = resData.unitLimit;
				m_ServerData.club = resData.clubData;
			}
		}

		// Lowered on every path, success or not, so the counter always returns to its starting
		// value.
		m_requestCheck--;
	}

	private void RequestGetWorld()
	{
		m_requestCheck++;
		RequestData_SingleModeGetWorld request = new RequestData_SingleModeGetWorld(1);
		HttpRequestManager.Request(HttpRequestDefine.SINGLEMODE_GET_WORLD, request, ResponseGetWorld);
	}

	private void ResponseGetWorld(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_SingleModeGetWorld resData = response.GetResponseData<ResponseData_SingleModeGetWorld>();
			if (resData != null && resData.isSuccess)
			{
				CMNDebug.Log("成功 singlemode/GetWorld");
				m_ServerData.world = resData.world;
				m_ServerData.worldTec = resData.worldTec;
				m_ServerData.eventData = resData.eventData;
				m_ServerData.eventRanking = resData.eventRanking;
			}
		}

		// Lowered even when the world data is missing, which leaves the world fields null for the
		// menus to handle.
		m_requestCheck--;
	}
}
