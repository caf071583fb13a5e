/*
 * Runs the home scene. Start reads the menu id and control parameters from the scene parameters.
 * It then sends home/Init, loads the menu BGM and waits for both before opening the requested
 * menu. Each menu window is built from a linked prefab on first use, kept in a field and refreshed
 * with SetData on every later opening. m_ServerData holds the latest home/Init results shared by
 * those windows, and ResetMissionData and ResetMailData replace parts of it and refresh the top
 * screen's badges. CreateInitRequest and SetInitData are static and public, so they depend only on
 * RuntimeData and the response passed in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

/// <summary>
/// ホームシーン
/// </summary>
public class HomeScene : AppScene
{
	/// <summary>
	/// メニュー
	/// </summary>
	public enum EMenu
	{
		/// <summary>
		/// These values are the int menu ids OpenMenu receives; OpenMenu opens a window only for
		/// these five.
		/// </summary>
		eTop = 0,		// ホームトップ
		eMission,		// ミッション
		eMailBox,		// 受信箱
		eCaptain,		// 主将(クラブアバター)の変更
		eUnitDetail,	// ユニット詳細
	}

	/// <summary>
	/// サーバーデータ(home/Init)
	/// </summary>
	public class HomeSeverData
	{
		/// <summary>
		/// Set to the very dictionaries held in RuntimeData's caches, so a change made through
		/// either reference shows in both.
		/// </summary>
		public Dictionary<int, TeamData>			dictTeam		= null;
		public Dictionary<int, UnitData>			dictUnit		= null;
		public TeamMenuWidgetPayCost				teamMenuCost	= null;
		public VoiceData[]							voiceArray		= null;
		public int									unitLimit		= 0;
		public MailBoxData							mailData		= null;
		public MissionListData						missionData		= null;
		public StampData							stampData		= null;
		public HomeBannerData[]						bannerData		= null;
		public int									latest_news_time	= 0;
		public bool									pvp_warning		= false;
		// ゲリラ開始までの秒数と、それを受け取った時刻
		public int									guerrilla_sec	= 0;
		public int									get_time		= 0;

		/// <summary>
		/// ゲリラ開始までの残り秒数(受け取ってからの経過分を引く).
		/// </summary>
		public int GetGuerrillaLeftTime()
		{
			// Example: 600 seconds received at time 1000 and read at 1120 gives 600 - 120 = 480.
			// There is no clamp, so once the start has passed the result goes negative.
			return guerrilla_sec - (CMNUtil.nowTime - get_time);
		}
	}

	/// <summary>
	/// 管理パラメータ
	/// </summary>
	public class HomeCtrlParam : AppScene.CtrlParam
	{
		public UnitData selUnit = null;		// 詳細を見るユニット
	}

	/// <summary>
	/// Each window is created from its linked prefab on first open and then reused.
	/// </summary>
	private HomeTopController			m_CtrlTop			= null;
	private HomeMissionController		m_CtrlMission		= null;
	private MailBoxController			m_CtrlMailBox		= null;
	private UnitCatalogController		m_CtrlUnitCatalog	= null;
	private UnitDetailView				m_CtrlUnitDetail	= null;

	private HomeSeverData	m_ServerData	= new HomeSeverData();
	private HomeCtrlParam	m_CtrlParam		= new HomeCtrlParam();

	protected override void Start()
	{
		base.Start();

		m_MenuId = GetSceneParamMenuId();
		// Reusing the instance stored in the scene parameters keeps selUnit across returns. A
		// missing or differently typed one is replaced and stored back, so later menus share it.
		m_CtrlParam = GetSceneParamCtrl() as HomeCtrlParam;
		if (m_CtrlParam == null)
		{
			m_CtrlParam = new HomeCtrlParam();
			SetSceneParamCtrl(m_CtrlParam);
		}

		// Together with OnCkickErrorDialogCloseButton, this hides the top screen's web view while
		// a request error dialog is up and shows it again when the dialog closes.
		ErrorRequestFunc = ErrorRequestDialogCreateFunc;
		// 戻ってきた時は履歴を積まない.
		StartCoroutine(Create(!GetSceneParamBackEnable()));
	}

	protected IEnumerator Create(bool historyEnable = true)
	{
		// Sent before the BGM load starts, so the request and the sound load run at the same time.
		RequestInit();

		yield return StartCoroutine(SoundManager.yieldGetSoundData("bgm_002_menu", SoundType.BGM, FinishLoadBGM));
		// The menu opens only after both the BGM load and RequestWait have finished.
		yield return StartCoroutine(RequestWait());

		OpenMenu(m_MenuId, m_CtrlParam, historyEnable);
		// Started without waiting for it to end.
		StartCoroutine(AfterStart());
	}

	private void FinishLoadBGM(SoundData data)
	{
		CMNDebug.Log("FinishLoadBGM");
		// Falls back to one second when no AppSystem instance exists.
		float fadeOutTime = 1.0f;
		if (AppSystem.Instance != null)
		{
			fadeOutTime = AppSystem.Instance.FadeOutTime;
		}
		BGMPlayer.Play(data, true, 1.0f, 1.0f, fadeOutTime);
	}

	public override void OpenMenu(int _menuId, AppScene.CtrlParam ctrlParam, bool _historyEnable = true, bool closeEnable = true)
	{
		base.OpenMenu(_menuId, ctrlParam, _historyEnable, closeEnable);

		// Ids outside EMenu add no window.
		switch ((EMenu)_menuId)
		{
		case EMenu.eTop:
			AddMenu(OpenTop());
			break;
		case EMenu.eMission:
			AddMenu(OpenMission());
			break;
		case EMenu.eMailBox:
			AddMenu(OpenMailBox());
			break;
		case EMenu.eCaptain:
			AddMenu(OpenCaptain());
			break;
		case EMenu.eUnitDetail:
			AddMenu(OpenUnitDetail());
			break;
		}
	}

	public override void CloseMenu(AppScene.SceneParam prm)
	{
		base.CloseMenu(prm);
	}

	private WindowBase OpenTop()
	{
		if (m_CtrlTop == null)
		{
			GameObject gmo = CreateLinkPrefab("HomeTop");
			m_CtrlTop = gmo.GetComponent<HomeTopController>();
		}
		if (m_CtrlTop != null)
		{
			m_CtrlTop.Open();
			// Open is followed by SetData on every opening, so a reopened window shows the current
			// m_ServerData.
			m_CtrlTop.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlTop;
	}

	private WindowBase OpenMission()
	{
		if (m_CtrlMission == null)
		{
			GameObject gmo = CreateLinkPrefab("HomeMissionList");
			m_CtrlMission = gmo.GetComponent<HomeMissionController>();
		}
		if (m_CtrlMission != null)
		{
			m_CtrlMission.Open();
			m_CtrlMission.SetData(m_ServerData);
		}
		return m_CtrlMission;
	}

	private WindowBase OpenMailBox()
	{
		if (m_CtrlMailBox == null)
		{
			GameObject gmo = CreateLinkPrefab("MailBox");
			m_CtrlMailBox = gmo.GetComponent<MailBoxController>();
		}
		if (m_CtrlMailBox != null)
		{
			m_CtrlMailBox.Open();
			// バッジはホームトップのガジェットに付いている.
			HomeGadget gadget = (m_CtrlTop != null) ? m_CtrlTop.GetComponentInChildren<HomeGadget>(true) : null;
			m_CtrlMailBox.SetData(m_ServerData, m_CtrlParam, gadget);
		}
		return m_CtrlMailBox;
	}

	private WindowBase OpenCaptain()
	{
		if (m_CtrlUnitCatalog == null)
		{
			GameObject gmo = CreateLinkPrefab("[ClubHouse]UnitCatalog");
			m_CtrlUnitCatalog = gmo.GetComponent<UnitCatalogController>();
			// Wired only when the catalog is first created, since the same instance is kept
			// afterwards.
			m_CtrlUnitCatalog.OpenUnitDetailAction = OpenUnitDetailAction;
		}
		if (m_CtrlUnitCatalog != null)
		{
			m_CtrlUnitCatalog.Open();
			// A new ClubHouseCtrlParam is made on each opening, so nothing carries over between
			// catalog visits.
			m_CtrlUnitCatalog.SetData(UnitCatalogController.Conduct.Captain, m_ServerData.dictUnit, m_ServerData.unitLimit,
									  new ClubHouseScene.ClubHouseCtrlParam(), null, true);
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
		// Shows the unit that OpenUnitDetailAction stored in m_CtrlParam.selUnit.
		m_CtrlUnitDetail.SetData(m_CtrlParam.selUnit, UnitDetailWindow.EControllMode.FromEditView, UnitDetailWindow.EStatusPickupOutput.Nothing, true);
		return m_CtrlUnitDetail.WindowBase;
	}

	private void OpenUnitDetailAction(UnitData unit)
	{
		// Stored before OpenMenu because OpenUnitDetail reads the unit from m_CtrlParam.
		m_CtrlParam.selUnit = unit;
		OpenMenu((int)EMenu.eUnitDetail);
	}

	/// <summary>
	/// チームメニューのチーム選択: クラブハウスのチーム編成へ.
	/// </summary>
	public void OnClickTeamMenu(TeamMenuWidget widget, TeamData team)
	{
		widget.ToTeamEditWindow(widget, team);
	}

	/// <summary>
	/// ミッション情報を差し替えてバッジを更新する.
	/// </summary>
	public void ResetMissionData(MissionListData missionData)
	{
		m_ServerData.missionData = missionData;
		if (m_CtrlTop != null)
		{
			m_CtrlTop.ResetMissionBadge(m_ServerData);
		}
	}

	/// <summary>
	/// 受信箱の情報を差し替えてバッジを更新する.
	/// </summary>
	public void ResetMailData(MailBoxData mailData)
	{
		m_ServerData.mailData = mailData;
		if (m_CtrlTop != null)
		{
			m_CtrlTop.ResetMailBadge(m_ServerData);
		}
	}

	protected override void OnCkickErrorDialogCloseButton()
	{
		base.OnCkickErrorDialogCloseButton();
		if (m_CtrlTop != null) m_CtrlTop.WebViewEnable();
	}

	private void ErrorRequestDialogCreateFunc()
	{
		if (m_CtrlTop != null) m_CtrlTop.WebViewDisable();
	}

	//==================================================================================================
	// HTTPリクエスト
	//==================================================================================================

	/// <summary>
	/// home/Init の要求. チームのキャッシュがあれば使い、状態だけを取り直す.
	/// </summary>
	public static RequestData_HomeInit CreateInitRequest()
	{
		RequestData_HomeInit requestData = new RequestData_HomeInit();
		// All three values come from RuntimeData's caches, so the request reflects the team and
		// unit data this client already holds.
		requestData.useTeamCache = RuntimeData.IsExistsCacheTeamData;
		requestData.conditionRequestUnitIds = TeamUnitCollectionConverter.CollectNewConditionRequireIds(RuntimeData.dictUnitDataCache);
		requestData.isTrainingTeam = TeamUnitCollectionConverter.IsExistsTrainingTeam(RuntimeData.dictTeamDataCache);
		return requestData;
	}

	/// <summary>
	/// home/Init の所持金・スタミナとチーム・ユニットを RuntimeData に反映する.
	/// チームが送られてこずキャッシュがある時はキャッシュを使い、送られてきた時は作り直す.
	/// </summary>
	public static void SetInitData(ResponseData_HomeInit resData)
	{
		// 送られてきたものだけ反映する.
		if (resData.userData != null)
		{
			RuntimeData.GameMoney = resData.userData.game_money;
			RuntimeData.ExchangeMoney = resData.userData.exchange_money;
			RuntimeData.Stamina = resData.userData.stamina_data;
			RuntimeData.Level = resData.userData.level_data;
			RuntimeData.UserName = resData.userData.name;
		}
		if (resData.vmoney_data != null)
		{
			RuntimeData.RealMoney = resData.vmoney_data.vmoney_total;
		}
		// Overwritten on every response, unlike the user and money fields above, which change only
		// when sent.
		RuntimeData.SubTutorialFlag = resData.sub_tutorial_flag;

		// The caches are rebuilt when none exist or when teams were sent. With a cache present and
		// teamArray null, the cached dictionaries stay. With no cache, they are rebuilt even if
		// teamArray is null.
		if (!RuntimeData.IsExistsCacheTeamData || resData.teamArray != null)
		{
			Dictionary<SkillDataKey, SkillData> dictSkill = null;
			Dictionary<int, SkillParamData> dictSkillParam = new Dictionary<int, SkillParamData>();
			Dictionary<int, UnitData> dictUnit = new Dictionary<int, UnitData>();
			Dictionary<int, TeamData> dictTeam = null;

			// The order matters: units need the skill and skill-param dictionaries, and teams need
			// the units. The caches are replaced only after all four are built.
			TeamUnitCollectionConverter.ConvertSkillData(ref dictSkill, resData.skillArray);
			TeamUnitCollectionConverter.ConvertSkillParamData(ref dictSkillParam, resData.skillParamArray);
			TeamUnitCollectionConverter.ConvertUnitDictionary(ref dictUnit, resData.unitArray, dictSkill, dictSkillParam, -1);
			TeamUnitCollectionConverter.ConvertTeamDictionary(ref dictTeam, resData.teamArray, dictUnit, resData.teamLimitCost);

			RuntimeData.dictTeamDataCache = dictTeam;
			RuntimeData.dictUnitDataCache = dictUnit;
			RuntimeData.dictSkillDataCache = dictSkill;
			RuntimeData.dictSkillParamDataCache = dictSkillParam;

			// Runs on the finished unit dictionary.
			TeamUnitCollectionConverter.SetClubAvatarFlag(dictUnit, resData.avatar_unit_id);
		}

		// 状態は常にサーバーの値で上書き
		TeamUnitCollectionConverter.AttachMoneyMatchInfoToTeam(RuntimeData.dictTeamDataCache, resData.teamMoneyMatch);
		// These updates apply to whichever dictionaries are now cached, whether freshly built or
		// kept.
		TeamUnitCollectionConverter.UpdateTeamTrainingData(RuntimeData.dictTeamDataCache, resData.teamTraining);
		TeamUnitCollectionConverter.UpdateUnitConditionData(RuntimeData.dictUnitDataCache, resData.unitCondition);

		if (resData.teamMenuCost != null)
		{
			resData.teamMenuCost.InitTime();
		}
	}

	private void RequestInit()
	{
		// Raised before sending; ResponseInit lowers it exactly once, whatever the outcome.
		m_requestCheck++;
		HttpRequestManager.Request(HttpRequestDefine.HOME_INIT, CreateInitRequest(), ResponseInit);
	}

	private void ResponseInit(HttpMsgPackRequest response)
	{
		// On a failed request or response, m_ServerData and RuntimeData keep their previous
		// values.
		if (response.isSuccess)
		{
			ResponseData_HomeInit resData = response.GetResponseData<ResponseData_HomeInit>();
			if (resData != null && resData.isSuccess)
			{
				CMNDebug.Log("成功 home/Init");
				SetInitData(resData);

				m_ServerData.dictTeam = RuntimeData.dictTeamDataCache;
				m_ServerData.dictUnit = RuntimeData.dictUnitDataCache;
				m_ServerData.teamMenuCost = resData.teamMenuCost;
				m_ServerData.voiceArray = resData.voiceArray;
				m_ServerData.unitLimit = resData.unitLimit;
				m_ServerData.mailData = resData.mailData;
				m_ServerData.missionData = resData.missionData;
				m_ServerData.stampData = resData.stampData;
				m_ServerData.bannerData = resData.bannerData;
				m_ServerData.latest_news_time = resData.latest_news_time;
				m_ServerData.pvp_warning = resData.pvp_warning;
				m_ServerData.guerrilla_sec = resData.guerrilla_sec;
				// The local receive time that GetGuerrillaLeftTime subtracts from the current
				// time.
				m_ServerData.get_time = CMNUtil.nowTime;

				// メニューのバッジ・バナー
				RuntimeData.RequestFriendNum = resData.request_friend_num;
				RuntimeData.FreeGacha = resData.free_gacha;
				RuntimeData.MenuBannerData = resData.menuBannerData;
			}
		}

		// 成否にかかわらず1回だけ減らす.
		m_requestCheck--;
	}
}
