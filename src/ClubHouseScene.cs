/*
 * Runs the club house scene, whose screens are windows picked by a MENU_TYPE number. Start takes
 * the menu number and control parameters from the scene parameters; Create then sends home/Init,
 * loads the menu BGM, waits for the request and opens that menu. OpenMenu dispatches each number
 * to an Open method that builds its controller from a prefab on first use, keeps it for later
 * opens, and feeds it the shared server data and control parameters. Controller callbacks write
 * their choice (team, slot, unit) into m_CtrlParam and call OpenMenu, so the next window reads
 * that choice from there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

/// <summary>
/// クラブハウスシーン(部室・人材一覧・合成・限界突破・クラブ情報)
/// </summary>
public class ClubHouseScene : AppScene
{
	/// <summary>
	/// メニュー
	/// </summary>
	public enum MENU_TYPE
	{
		CLUBHOUSE = 0,				// トップ
		TEAM_EDIT,					// 部室(チーム編成)
		TEAM_EDIT_CATALOG,			// チーム編成のユニット選択
		UNIT_DETAIL,				// ユニット詳細
		UNIT_CATALOG,				// 人材一覧
		UNIT_MIX,					// ユニット合成
		LIMIT_BREAK,				// 限界突破
		CLUB_EDIT,					// クラブ情報(GMモード)
		CLUB_EDIT_EMBLEM,			// エンブレム変更
		MIX_BASE_SELECT,			// 合成のベース選択
		MIX_MATERIAL_SELECT,		// 合成の素材選択
		MIX_RESULT,					// 合成結果(ユニット詳細)
		LIMIT_BREAK_BASE_SELECT,	// 限界突破のベース選択
		LIMIT_BREAK_MATERIAL,		// 限界突破の素材一覧
		CLUBINFO_RATING_VIP,		// VIP
	}

	/// <summary>
	/// 合成・限界突破画面から開くメニュー番号
	/// </summary>
	public static class eMenuWindow
	{
		/// <summary>
		/// Two names, SelectUnitDetailWindow and Roturret, give the same number, UNIT_DETAIL.
		/// </summary>
		public const int MixSelectWindow			= (int)MENU_TYPE.MIX_BASE_SELECT;
		public const int MixWithMoneyWindow			= (int)MENU_TYPE.MIX_MATERIAL_SELECT;
		public const int MixResultWindow			= (int)MENU_TYPE.MIX_RESULT;
		public const int SelectUnitDetailWindow		= (int)MENU_TYPE.UNIT_DETAIL;
		public const int LimitBreak_Main			= (int)MENU_TYPE.LIMIT_BREAK;
		public const int LimitBreak_UnitSelect		= (int)MENU_TYPE.LIMIT_BREAK_BASE_SELECT;
		public const int LimitBreak_MaterialSelect	= (int)MENU_TYPE.LIMIT_BREAK_MATERIAL;
		public const int Roturret					= (int)MENU_TYPE.UNIT_DETAIL;
	}

	/// <summary>
	/// サーバーデータ(home/Init と限界突破素材)
	/// </summary>
	public class ClubHouseSeverData
	{
		public Dictionary<int, TeamData>					dictTeam			= null;
		/// <summary>
		/// Starts as an empty dictionary and is replaced by the runtime cache on a successful
		/// home/Init; if the request fails it stays empty.
		/// </summary>
		public Dictionary<int, UnitData>					dictUnit			= new Dictionary<int, UnitData>();
		public Dictionary<SkillDataKey, SkillData>			dictSkill			= null;
		public TeamMenuWidgetPayCost						teamMenuCost		= null;
		public VoiceData[]									voiceArray			= null;
		public int											unitLimit			= 0;
		// 限界突破の素材(未取得なら null)
		public Dictionary<int, LimitBreakItem>				dictLimitBreakItem	= null;
		public Dictionary<int, UnitLimitBreakMaterialInfo>	dictLimitBreakInfo	= null;
		// クラブ情報
		public ClubData										clubData			= null;
		public RatingRankData								ratingRankData		= null;
		public int											allRatingPt			= 0;
		public int											friendNum			= 0;
		public int											friendMaxNum		= 0;
		public UserVipData									user_vip_data		= null;
		public string										friendID			= string.Empty;
		public string										clubID				= string.Empty;
	}

	/// <summary>
	/// 管理パラメータ
	/// </summary>
	public class ClubHouseCtrlParam : AppScene.CtrlParam
	{
		/// <summary>
		/// The object is stored in the scene parameters by Start, so these choices persist with the
		/// scene parameters rather than living only in this scene object.
		/// </summary>
		public TeamData						selTeam			= null;		// 編成中のチーム
		public Dictionary<int, TeamData>	editDictTeam	= null;		// 編成中のチーム一覧
		public int							selSlot			= 0;		// 編成するスロット
		/// <summary>
		/// -1 means no position; OpenTeamEdit passes the value on once and then puts it back to -1.
		/// </summary>
		public int							selPosition		= -1;		// 編成するポジション
		public UnitData						selUnit			= null;		// 詳細を見るユニット
		public UnitData						srcUnit			= null;		// 合成・限界突破のベース
		public UnitDetailWindow.EStatusPickupOutput	unitDetailPickup	= UnitDetailWindow.EStatusPickupOutput.Nothing;	// 合成結果で強調する項目
	}

	private ClubHouseTopController				m_CtrlTop				= null;
	private TeamEditController					m_CtrlTeamEdit			= null;
	private UnitCatalogController				m_CtrlUnitCatalog		= null;
	private UnitDetailView						m_CtrlUnitDetail		= null;
	private UnitMixController					m_CtrlUnitMix			= null;
	private UnitLimitBreakMixController			m_CtrlLimitBreak		= null;
	private LimitBreakItemCatalogController		m_CtrlLimitBreakItem	= null;
	private ClubEditController					m_CtrlClubEdit			= null;
	private ClubEditEmblemController			m_CtrlClubEditEmblem	= null;
	private VipDialogController					m_CtrlVip				= null;

	/// <summary>
	/// Set on opening the top; the next unit catalog or unit detail open passes it on and clears
	/// it, so only the first list or detail after the top starts in the initial character display.
	/// </summary>
	private bool	m_InitCharaDispMode	= false;

	public ClubHouseSeverData	m_ServerData	= new ClubHouseSeverData();
	private ClubHouseCtrlParam	m_CtrlParam		= new ClubHouseCtrlParam();

	protected override void Start()
	{
		base.Start();

		m_MenuId = GetSceneParamMenuId();
		m_CtrlParam = GetSceneParamCtrl() as ClubHouseCtrlParam;
		// The cast gives null on a first entry with no stored parameter or with one of another
		// type; a new one is then stored so later screens share it.
		if (m_CtrlParam == null)
		{
			m_CtrlParam = new ClubHouseCtrlParam();
			SetSceneParamCtrl(m_CtrlParam);
		}

		StartCoroutine(Create(!GetSceneParamBackEnable()));
	}

	protected IEnumerator Create(bool historyEnable = true)
	{
		// The counter raised here is lowered in ResponseInit whether or not the request succeeds.
		RequestInit();

		// The BGM load is awaited first; FinishLoadBGM starts playing it as soon as the data
		// arrives.
		yield return StartCoroutine(SoundManager.yieldGetSoundData("bgm_002_menu", SoundType.BGM, FinishLoadBGM));
		// The menu below is opened only after this wait, so the windows get their data after
		// home/Init has been handled.
		yield return StartCoroutine(RequestWait());

		// チームメニューから来た時は選んだチームを表示する.
		if (m_CtrlParam.selTeam != null)
		{
			TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
			if (widget != null)
			{
				widget.SetSelectTeam(m_CtrlParam.selTeam);
			}
		}

		OpenMenu(m_MenuId, m_CtrlParam, historyEnable);
		StartCoroutine(AfterStart());
	}

	private void FinishLoadBGM(SoundData data)
	{
		CMNDebug.Log("FinishLoadBGM");
		// 1 second is the fade used when there is no AppSystem instance.
		float fadeOutTime = 1.0f;
		if (AppSystem.Instance != null)
		{
			fadeOutTime = AppSystem.Instance.FadeOutTime;
		}
		BGMPlayer.Play(data, true, 1.0f, 1.0f, fadeOutTime);
	}

	public override void OpenMenu(int _menuId, AppScene.CtrlParam ctrlParam, bool _historyEnable = true, bool closeEnable = true)
	{
		// The base class is called before the window for the number is added.
		base.OpenMenu(_menuId, ctrlParam, _historyEnable, closeEnable);

		// トップに戻ったら、次に開く一覧・詳細はキャラ表示の初期状態にする.
		if ((MENU_TYPE)_menuId == MENU_TYPE.CLUBHOUSE)
		{
			m_InitCharaDispMode = true;
		}

		// Five of these numbers share the one unit catalog controller and differ only in the
		// Conduct passed.
		switch ((MENU_TYPE)_menuId)
		{
		case MENU_TYPE.CLUBHOUSE:
			AddMenu(OpenTop());
			break;
		case MENU_TYPE.TEAM_EDIT:
			AddMenu(OpenTeamEdit());
			break;
		case MENU_TYPE.TEAM_EDIT_CATALOG:
			AddMenu(OpenUnitCatalog(UnitCatalogController.Conduct.Edit));
			break;
		case MENU_TYPE.UNIT_CATALOG:
			AddMenu(OpenUnitCatalog(UnitCatalogController.Conduct.Catalog));
			break;
		case MENU_TYPE.MIX_BASE_SELECT:
			AddMenu(OpenUnitCatalog(UnitCatalogController.Conduct.MixBase));
			break;
		case MENU_TYPE.MIX_MATERIAL_SELECT:
			AddMenu(OpenUnitCatalog(UnitCatalogController.Conduct.MixMaterial));
			break;
		case MENU_TYPE.LIMIT_BREAK_BASE_SELECT:
			AddMenu(OpenUnitCatalog(UnitCatalogController.Conduct.LimitBreakBase));
			break;
		case MENU_TYPE.UNIT_DETAIL:
			AddMenu(OpenUnitDetail(UnitDetailWindow.EStatusPickupOutput.Nothing));
			break;
		case MENU_TYPE.MIX_RESULT:
			AddMenu(OpenUnitDetail(m_CtrlParam.unitDetailPickup));
			// The highlight is used for this open only, so a later MIX_RESULT open without a new
			// value highlights nothing.
			m_CtrlParam.unitDetailPickup = UnitDetailWindow.EStatusPickupOutput.Nothing;
			break;
		case MENU_TYPE.UNIT_MIX:
			AddMenu(OpenUnitMix());
			break;
		case MENU_TYPE.LIMIT_BREAK:
			AddMenu(OpenLimitBreak());
			break;
		case MENU_TYPE.LIMIT_BREAK_MATERIAL:
			AddMenu(OpenLimitBreakMaterial());
			break;
		case MENU_TYPE.CLUB_EDIT:
			AddMenu(OpenClubEdit());
			break;
		case MENU_TYPE.CLUB_EDIT_EMBLEM:
			AddMenu(OpenClubEditEmblem());
			break;
		case MENU_TYPE.CLUBINFO_RATING_VIP:
			AddMenu(OpenVip());
			break;
		}
	}

	public override void CloseMenu(AppScene.SceneParam prm)
	{
		base.CloseMenu(prm);
	}

	private WindowBase OpenTop()
	{
		// Each Open method follows this pattern: create the prefab once, then Open and SetData on
		// every call, so a reopened window shows current data.
		if (m_CtrlTop == null)
		{
			GameObject gmo = CreateLinkPrefab("ClubHouseTop");
			m_CtrlTop = gmo.GetComponent<ClubHouseTopController>();
		}
		if (m_CtrlTop != null)
		{
			m_CtrlTop.Open();
			m_CtrlTop.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlTop;
	}

	//-------------------------------------------------------
	// チーム編成
	//-------------------------------------------------------
	private void OnFormationChangeUnit(Dictionary<int, TeamData> editDictTeam, TeamData selTeam, UnitData unit, int position)
	{
		// With no unit (an empty position) the team's blank slot is used; otherwise the slot that
		// unit holds, which the chosen unit will take.
		m_CtrlParam.selSlot = (unit == null) ? selTeam.GetBlankSlot() : selTeam.GetSlot(unit);
		m_CtrlParam.editDictTeam = editDictTeam;
		m_CtrlParam.selTeam = selTeam;
		m_CtrlParam.selUnit = unit;
		m_CtrlParam.selPosition = position;
		OpenMenu((int)MENU_TYPE.TEAM_EDIT_CATALOG);
	}

	private WindowBase OpenTeamEdit()
	{
		if (m_CtrlTeamEdit == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnTeamEdit");
			m_CtrlTeamEdit = gmo.GetComponent<TeamEditController>();
			// Callbacks are set only when the controller is created, since the same controller is
			// reused on later opens.
			m_CtrlTeamEdit.ChangeUnitAction = OnFormationChangeUnit;
			m_CtrlTeamEdit.OpenUnitDetailAction = OpenUnitDetailAction;
		}
		if (m_CtrlTeamEdit != null)
		{
			TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
			// The team picked in the team menu widget wins; the stored selTeam is used only when
			// there is no widget.
			TeamData team = (widget != null) ? widget.CurrentTeam : m_CtrlParam.selTeam;

			m_CtrlTeamEdit.Open();
			m_CtrlTeamEdit.SetData(team, m_ServerData.dictUnit, m_CtrlParam.selPosition);
			// 選んだポジションは1回だけ使う.
			m_CtrlParam.selPosition = -1;
			m_CtrlTeamEdit.SortieAction = null;
			m_CtrlTeamEdit.SetMode(TeamEditController.EMode.ClubHouse, TeamEditController.EStatus.StatusNone);
		}
		return m_CtrlTeamEdit;
	}

	//-------------------------------------------------------
	// ユニットカタログ(人材一覧・ベース/素材選択・編成)
	//-------------------------------------------------------
	private WindowBase OpenUnitCatalog(UnitCatalogController.Conduct conduct)
	{
		if (m_CtrlUnitCatalog == null)
		{
			GameObject gmo = CreateLinkPrefab("[ClubHouse]UnitCatalog");
			m_CtrlUnitCatalog = gmo.GetComponent<UnitCatalogController>();
			m_CtrlUnitCatalog.OpenUnitDetailAction = OpenUnitDetailAction;
			m_CtrlUnitCatalog.OnSelectFusionDestList = OnSelectFusionDestList;
		}
		if (m_CtrlUnitCatalog != null)
		{
			// 素材選択は合成画面で選んでいる素材を選択済みにする.
			List<int> defaultSelect = null;
			// Material selection starts with the units already chosen on the mix screen, when that
			// screen has been created.
			if (conduct == UnitCatalogController.Conduct.MixMaterial && m_CtrlUnitMix != null)
			{
				defaultSelect = m_CtrlUnitMix.GetSelectUnitIdList();
			}
			m_CtrlUnitCatalog.Open();
			// The shared parameter object is passed in, so the catalog's selections reach the
			// other windows through it.
			m_CtrlUnitCatalog.SetData(conduct, m_ServerData.dictUnit, m_ServerData.unitLimit, m_CtrlParam, defaultSelect, m_InitCharaDispMode);
			m_InitCharaDispMode = false;
		}
		return m_CtrlUnitCatalog;
	}

	/// <summary>
	/// 素材が決まったら合成画面に渡す(合成画面が履歴で戻る).
	/// </summary>
	private void OnSelectFusionDestList(List<UnitData> destList)
	{
		if (m_CtrlUnitMix != null)
		{
			// Does nothing when the mix screen was never created.
			m_CtrlUnitMix.OnSelectDestUnitList(destList);
		}
	}

	//-------------------------------------------------------
	// ユニット詳細
	//-------------------------------------------------------
	private WindowBase OpenUnitDetail(UnitDetailWindow.EStatusPickupOutput pickup)
	{
		if (m_CtrlUnitDetail == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnUnitDetail");
			m_CtrlUnitDetail = gmo.GetComponent<UnitDetailView>();
		}
		m_CtrlUnitDetail.Open();
		m_CtrlUnitDetail.SetData(m_CtrlParam.selUnit, UnitDetailWindow.EControllMode.FromEditView, pickup, m_InitCharaDispMode);
		m_InitCharaDispMode = false;
		// The detail view is not itself a window, so its WindowBase is what gets added to the
		// menu.
		return m_CtrlUnitDetail.WindowBase;
	}

	private void OpenUnitDetailAction(UnitData unit)
	{
		m_CtrlParam.selUnit = unit;
		OpenMenu((int)MENU_TYPE.UNIT_DETAIL);
	}

	//-------------------------------------------------------
	// 合成・限界突破
	//-------------------------------------------------------
	private WindowBase OpenUnitMix()
	{
		if (m_CtrlUnitMix == null)
		{
			GameObject gmo = CreateLinkPrefab("[ClubHouse]UnitMix");
			m_CtrlUnitMix = gmo.GetComponent<UnitMixController>();
		}
		if (m_CtrlUnitMix != null)
		{
			m_CtrlUnitMix.Open();
			m_CtrlUnitMix.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlUnitMix;
	}

	private WindowBase OpenLimitBreak()
	{
		if (m_CtrlLimitBreak == null)
		{
			GameObject gmo = CreateLinkPrefab("[ClubHouse]BreakLimitMix");
			m_CtrlLimitBreak = gmo.GetComponent<UnitLimitBreakMixController>();
		}
		if (m_CtrlLimitBreak != null)
		{
			m_CtrlLimitBreak.Open();
			m_CtrlLimitBreak.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlLimitBreak;
	}

	private WindowBase OpenLimitBreakMaterial()
	{
		if (m_CtrlLimitBreakItem == null)
		{
			GameObject gmo = CreateLinkPrefab("[ClubHouse]ItemCatalog");
			m_CtrlLimitBreakItem = gmo.GetComponent<LimitBreakItemCatalogController>();
		}
		if (m_CtrlLimitBreakItem != null)
		{
			m_CtrlLimitBreakItem.Open();
			m_CtrlLimitBreakItem.SetData(m_ServerData.dictLimitBreakItem);
		}
		return m_CtrlLimitBreakItem;
	}

	/// <summary>
	/// 合成: ベースを選び直すところから始める.
	/// </summary>
	public void ToMixUnitBaseSelect()
	{
		StartBaseSelect((int)MENU_TYPE.UNIT_MIX, (int)MENU_TYPE.MIX_BASE_SELECT);
	}

	/// <summary>
	/// 限界突破: ベースを選び直すところから始める.
	/// </summary>
	public void ToLimitBreakBaseSelect()
	{
		StartBaseSelect((int)MENU_TYPE.LIMIT_BREAK, (int)MENU_TYPE.LIMIT_BREAK_BASE_SELECT);
	}

	private void StartBaseSelect(int mainMenu, int selectMenu)
	{
		// Input stays locked from here on, so a second tap cannot start another base selection;
		// DoubleBackHistory is one place that unlocks it.
		if (IsLockInput()) return;
		LockInput();
		// Clearing the base makes the main screen open with no base unit.
		m_CtrlParam.srcUnit = null;
		StartCoroutine(yieldStartBaseSelect(mainMenu, selectMenu));
	}

	/// <summary>
	/// 合成(限界突破)画面を開いてすぐベース選択を重ねる. ベース選択の戻るは空の合成画面を飛ばしてトップへ戻る.
	/// </summary>
	private IEnumerator yieldStartBaseSelect(int mainMenu, int selectMenu)
	{
		// The main screen is opened and awaited first, then emptied, so the selection window opens
		// on top of it.
		yield return StartCoroutine(yieldOpenMenu(mainMenu, m_CtrlParam));

		// 合成画面の戻るはベース選択へ.
		if (mainMenu == (int)MENU_TYPE.UNIT_MIX && m_CtrlUnitMix != null)
		{
			m_CtrlUnitMix.ResetData();
		}
		else if (mainMenu == (int)MENU_TYPE.LIMIT_BREAK && m_CtrlLimitBreak != null)
		{
			m_CtrlLimitBreak.ResetData();
		}

		OpenMenu(selectMenu, m_CtrlParam);
		if (m_CtrlUnitCatalog != null)
		{
			// Called after OpenMenu, so it applies to the catalog that was just set up for base
			// selection.
			m_CtrlUnitCatalog.SetDoubleSkipMode();
		}
	}

	/// <summary>
	/// キャプションの戻るを、ひとつ手前の画面を飛ばして戻るものにする.
	/// </summary>
	public void SetSkipBackToCaption()
	{
		CaptionWidget caption = WidgetEngine.GetWidget<CaptionWidget>();
		if (caption != null)
		{
			// Replaces the caption's back action for as long as the caption keeps it.
			caption.FuncButtonBack = DoubleBackHistory;
		}
	}

	private void DoubleBackHistory()
	{
		// Closes the menu recorded in the current history entry and unlocks input, then steps back
		// in history, so the empty main screen under the selection is passed over.
		HistoryData history = GetHistory();
		if (history.param != null)
		{
			CloseMenu((SceneParam)history.param);
			UnLockInput();
		}
		BackHistory();
		ChangeBackHistory(true);
	}

	//-------------------------------------------------------
	// クラブ情報
	//-------------------------------------------------------
	private WindowBase OpenClubEdit()
	{
		if (m_CtrlClubEdit == null)
		{
			GameObject gmo = CreateLinkPrefab("[ClubHouse]ClubEdit");
			m_CtrlClubEdit = gmo.GetComponent<ClubEditController>();
		}
		if (m_CtrlClubEdit != null)
		{
			m_CtrlClubEdit.Open();
			m_CtrlClubEdit.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlClubEdit;
	}

	private WindowBase OpenClubEditEmblem()
	{
		if (m_CtrlClubEditEmblem == null)
		{
			GameObject gmo = CreateLinkPrefab("[ClubHouse]EmblemEdit");
			m_CtrlClubEditEmblem = gmo.GetComponent<ClubEditEmblemController>();
		}
		if (m_CtrlClubEditEmblem != null)
		{
			m_CtrlClubEditEmblem.Open();
			m_CtrlClubEditEmblem.SetData(m_ServerData.clubData);
		}
		return m_CtrlClubEditEmblem;
	}

	private WindowBase OpenVip()
	{
		if (m_CtrlVip == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnVIPMerit");
			m_CtrlVip = gmo.GetComponent<VipDialogController>();
		}
		if (m_CtrlVip != null)
		{
			// The VIP window is not opened here; the shop VIP data request is started instead.
			m_CtrlVip.RequestShopVipData();
		}
		return m_CtrlVip;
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
				// The init data is stored first; the team, unit and skill dictionaries below then
				// share the runtime caches it fills rather than holding separate copies.
				HomeScene.SetInitData(resData);

				m_ServerData.dictTeam = RuntimeData.dictTeamDataCache;
				m_ServerData.dictUnit = RuntimeData.dictUnitDataCache;
				m_ServerData.dictSkill = RuntimeData.dictSkillDataCache;
				m_ServerData.teamMenuCost = resData.teamMenuCost;
				m_ServerData.voiceArray = resData.voiceArray;
				m_ServerData.unitLimit = resData.unitLimit;

				m_ServerData.clubData = resData.clubData;
				m_ServerData.ratingRankData = resData.ratingRankData;
				m_ServerData.allRatingPt = resData.allRatingPt;
				m_ServerData.friendNum = resData.friendNum;
				m_ServerData.friendMaxNum = resData.friendMaxNum;
				m_ServerData.user_vip_data = resData.user_vip_data;
				m_ServerData.friendID = resData.friendID;
				m_ServerData.clubID = resData.clubID;
			}
		}

		// Lowered on success and on failure alike, so the wait in Create ends either way; on
		// failure the server data keeps its previous values.
		m_requestCheck--;
	}
}
