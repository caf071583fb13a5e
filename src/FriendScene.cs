/*
 * Runs the friend screen. On start it sends the home/Init and colosseum/InitFriendMatch requests
 * together, counting them in m_requestCheck, and loads the menu BGM while they run. After waiting,
 * it takes the team, unit and skill dictionaries from RuntimeData's caches and opens the menu from
 * the scene parameters. Each menu's controller is built from a linked prefab on first use, then
 * reused and fed the shared m_ServerData and m_CtrlParam. Controller callbacks move the flow from
 * friend list to helper choice, team edit, matching and the Battle scene, with unit detail and
 * catalog as side menus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

/// <summary>
/// フレンドシーン(フレンド一覧・申請・検索・フレンド対戦)
/// </summary>
public class FriendScene : AppScene
{
	/// <summary>
	/// メニュー
	/// </summary>
	public enum SceneMode
	{
		/// <summary>
		/// These values are used as int menu ids (Friend is 0, each next one adds 1), so their
		/// order matters to anything that stores the ids, such as the menu history.
		/// </summary>
		Friend = 0,				// フレンド一覧
		FriendRequest,			// フレンド申請
		FriendPvP,				// フレンド対戦の相手選択
		FriendPvPHubBefore,		// フレンド対戦の助っ人選択
		FriendPvPHub,			// フレンド対戦の出撃チーム選択
		Matching,				// マッチング
		UnitDetail,				// ユニット詳細
		TeamEditCatalog,		// 編成のユニット選択
	}

	/// <summary>
	/// サーバーデータ(colosseum/InitFriendMatch)
	/// </summary>
	public class FriendSeverData
	{
		/// <summary>
		/// ResponseInitFriendMatch fills the friend fields; Create sets the three dictionaries
		/// after the requests have been waited for.
		/// </summary>
		public FriendData[]							friendData		= null;
		public FriendData[]							requestData		= null;
		public int									friendNum		= 0;
		public int									friendMaxNum	= 0;
		public int									friendLimitMax	= 0;
		public string								friendID		= string.Empty;
		/// <summary>
		/// Set to true only by a successful InitFriendMatch response.
		/// </summary>
		public bool									friendMatchFlag	= false;
		public Dictionary<int, TeamData>			dictTeam		= null;
		public Dictionary<int, UnitData>			dictUnit		= null;
		public Dictionary<SkillDataKey, SkillData>	dictSkill		= null;
	}

	/// <summary>
	/// 管理パラメータ
	/// </summary>
	public class FriendCtrlParam : AppScene.CtrlParam
	{
		/// <summary>
		/// Written by ToFriendMatch and read by OpenMatching to split the two clubs.
		/// </summary>
		public EntryData[]	entryArray	= null;		// フレンド対戦の参加者
		public UnitData		selUnit		= null;		// 詳細を見るユニット
	}

	private FriendListController		m_CtrlFriend		= null;
	private HelperListController		m_HelperList		= null;
	private TeamEditController			m_CtrlTeamEdit		= null;
	private UnitCatalogController		m_CtrlUnitCatalog	= null;
	private UnitDetailView				m_CtrlUnitDetail	= null;
	private MatchingController			m_CtrlMatching		= null;

	/// <summary>
	/// Shared by team edit and catalog: OnFormationChangeUnit fills it before the catalog opens,
	/// and OpenTeamEdit consumes selPosition.
	/// </summary>
	private ClubHouseScene.ClubHouseCtrlParam	m_UnitCatalogCtrlParam	= new ClubHouseScene.ClubHouseCtrlParam();
	/// <summary>
	/// One-shot mode: OpenFriendUnitDetailAction sets FriendUnit, and OpenUnitDetail puts it back
	/// to FromEditView once used.
	/// </summary>
	private UnitDetailWindow.EControllMode		m_DetailMode		= UnitDetailWindow.EControllMode.FromEditView;
	/// <summary>
	/// True on first use and after HelperChangeClose; OpenHelperList passes it on and then clears
	/// it, so only the first open after a reset passes true.
	/// </summary>
	private bool								m_InitHelper		= true;

	private FriendSeverData	m_ServerData	= new FriendSeverData();
	private FriendCtrlParam	m_CtrlParam		= new FriendCtrlParam();

	protected override void Start()
	{
		base.Start();

		m_MenuId = GetSceneParamMenuId();
		// Reuses the control parameters stored in the scene parameters; when there are none, or
		// they are of another type, a new set is made and stored so that later menus share it.
		m_CtrlParam = GetSceneParamCtrl() as FriendCtrlParam;
		if (m_CtrlParam == null)
		{
			m_CtrlParam = new FriendCtrlParam();
			SetSceneParamCtrl(m_CtrlParam);
		}

		// History is recorded only when the scene was not entered by going back.
		StartCoroutine(Create(!GetSceneParamBackEnable()));
	}

	protected IEnumerator Create(bool historyEnable = true)
	{
		// Both requests start before any wait; each one raises m_requestCheck and its response
		// lowers it, success or not.
		RequestInit();
		RequestInitFriendMatch();

		// The BGM loads while the requests are still running.
		yield return StartCoroutine(SoundManager.yieldGetSoundData("bgm_002_menu", SoundType.BGM, FinishLoadBGM));
		yield return StartCoroutine(RequestWait());

		// チームは home/Init で反映したキャッシュを使う.
		m_ServerData.dictTeam = RuntimeData.dictTeamDataCache;
		// Read after RequestWait, so the home/Init response has already gone through SetInitData.
		m_ServerData.dictUnit = RuntimeData.dictUnitDataCache;
		m_ServerData.dictSkill = RuntimeData.dictSkillDataCache;

		// The first menu opens only once the server data and caches are in place.
		OpenMenu(m_MenuId, m_CtrlParam, historyEnable);
		StartCoroutine(AfterStart());
	}

	private void FinishLoadBGM(SoundData data)
	{
		CMNDebug.Log("FinishLoadBGM");
		// Fallback fade-out time when there is no AppSystem.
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

		// Each case adds its window as a menu; an id without a case gets only the base handling.
		switch ((SceneMode)_menuId)
		{
		case SceneMode.Friend:
			AddMenu(OpenFriendList(AppDefine.EFriendMode.None));
			break;
		case SceneMode.FriendRequest:
			AddMenu(OpenFriendList(AppDefine.EFriendMode.Request));
			break;
		case SceneMode.FriendPvP:
			AddMenu(OpenFriendList(AppDefine.EFriendMode.VsMatching));
			break;
		case SceneMode.FriendPvPHubBefore:
			AddMenu(OpenHelperList());
			break;
		case SceneMode.FriendPvPHub:
			AddMenu(OpenTeamEdit());
			break;
		case SceneMode.Matching:
			AddMenu(OpenMatching());
			break;
		case SceneMode.UnitDetail:
			AddMenu(OpenUnitDetail());
			break;
		case SceneMode.TeamEditCatalog:
			AddMenu(OpenUnitCatalog());
			break;
		}
	}

	public override void CloseMenu(AppScene.SceneParam prm)
	{
		base.CloseMenu(prm);
	}

	//-------------------------------------------------------
	// フレンド一覧
	//-------------------------------------------------------
	private WindowBase OpenFriendList(AppDefine.EFriendMode mode)
	{
		// Created once from the prefab, then reused for all three list modes.
		if (m_CtrlFriend == null)
		{
			GameObject gmo = CreateLinkPrefab("FriendTop");
			m_CtrlFriend = gmo.GetComponent<FriendListController>();
		}
		if (m_CtrlFriend != null)
		{
			m_CtrlFriend.Open();
			// SetData runs on every open, so the same controller switches between list, request
			// and versus modes.
			m_CtrlFriend.SetData(m_ServerData, m_CtrlParam, mode);
			// 戦績はコロシアムのバトルログで見る.
			m_CtrlFriend.ClickBattleLog = () => { ChangeScene("Colosseum", new SceneParam((int)ColosseumScene.EMenu.eBattleLog, null)); };
			// The data argument is ignored; the chosen opponent is read later from
			// m_CtrlFriend.VsFriendData.
			m_CtrlFriend.ClickVsFriend = (FriendData data) => { OpenMenu((int)SceneMode.FriendPvPHubBefore); };
			m_CtrlFriend.ToFriendMatch = ToFriendMatch;
			m_CtrlFriend.ClickFriendUnitDetail = OpenFriendUnitDetailAction;
			// 助っ人が差し替えられて断ったら、助っ人選択からやり直す.
			m_CtrlFriend.HelperChangeClose = () =>
			{
				// The flag is set before OpenMenu, so the reopened helper list starts fresh; the
				// old helper and team-edit history entries are removed around the reopening.
				m_InitHelper = true;
				DeleteHistory("Friend", (int)SceneMode.FriendPvPHubBefore);
				OpenMenu((int)SceneMode.FriendPvPHubBefore);
				DeleteHistory("Friend", (int)SceneMode.FriendPvPHub);
			};
		}
		return m_CtrlFriend;
	}

	private void ToFriendMatch(ResponseData_ColosseumEntryFriendMatch data)
	{
		// Keeps the entrants for OpenMatching, then opens matching after the window animation.
		m_CtrlParam.entryArray = data.entry_users;
		OpenMenuAnimWait((int)SceneMode.Matching);
	}

	//-------------------------------------------------------
	// 助っ人選択
	//-------------------------------------------------------
	private WindowBase OpenHelperList()
	{
		if (m_HelperList == null)
		{
			GameObject gmo = CreateLinkPrefab("HelperList");
			m_HelperList = gmo.GetComponent<HelperListController>();
		}
		if (m_HelperList != null)
		{
			// 対戦相手は助っ人に出さない.
			int selectFriendID = 0;
			// Stays 0 when no opponent has been chosen yet, so no helper is excluded.
			if (m_CtrlFriend != null && m_CtrlFriend.VsFriendData != null)
			{
				selectFriendID = m_CtrlFriend.VsFriendData.friend_user_id;
			}
			m_HelperList.OnSelectHelper = () => { OpenMenu((int)SceneMode.FriendPvPHub); };
			m_HelperList.OnViewHelper = OpenFriendUnitDetailAction;
			m_HelperList.Open();
			m_HelperList.SetData(4, 0, selectFriendID, m_InitHelper);
			// Later opens, such as coming back from team edit, pass false.
			m_InitHelper = false;
		}
		return m_HelperList;
	}

	//-------------------------------------------------------
	// 出撃チーム選択
	//-------------------------------------------------------
	private void OnFormationChangeUnit(Dictionary<int, TeamData> editDictTeam, TeamData selTeam, UnitData unit, int position)
	{
		// With no unit, the team's blank slot is chosen (adding); otherwise the unit's own slot
		// (replacing).
		m_UnitCatalogCtrlParam.selSlot = (unit == null) ? selTeam.GetBlankSlot() : selTeam.GetSlot(unit);
		m_UnitCatalogCtrlParam.editDictTeam = editDictTeam;
		m_UnitCatalogCtrlParam.selTeam = selTeam;
		m_UnitCatalogCtrlParam.selUnit = unit;
		m_UnitCatalogCtrlParam.selPosition = position;
		OpenMenu((int)SceneMode.TeamEditCatalog);
	}

	private WindowBase OpenTeamEdit()
	{
		if (m_CtrlTeamEdit == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnTeamEdit");
			m_CtrlTeamEdit = gmo.GetComponent<TeamEditController>();
			// Callbacks are set only at creation because they never change.
			m_CtrlTeamEdit.ChangeUnitAction = OnFormationChangeUnit;
			m_CtrlTeamEdit.OpenUnitDetailAction = OpenUnitDetailAction;
		}
		if (m_CtrlTeamEdit != null)
		{
			TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
			// The team comes from the TeamMenuWidget; without the widget, null is passed.
			TeamData team = (widget != null) ? widget.CurrentTeam : null;

			m_CtrlTeamEdit.Open();
			m_CtrlTeamEdit.SetData(team, m_ServerData.dictUnit, m_UnitCatalogCtrlParam.selPosition);
			// Reset to -1 so that the position chosen in the catalog is applied to one open only.
			m_UnitCatalogCtrlParam.selPosition = -1;
			// The sortie goes to the friend list's DecideTeam; it is null if the friend list was
			// never opened.
			m_CtrlTeamEdit.SortieAction = (m_CtrlFriend != null) ? m_CtrlFriend.DecideTeam : null;
			// Passing null to RegulationData.GetText picks the rule text shown in team edit.
			m_CtrlTeamEdit.SetRuleData(RegulationData.GetText(null));
			m_CtrlTeamEdit.SetMode(TeamEditController.EMode.SingleMode, TeamEditController.EStatus.StatusNone);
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
			m_CtrlUnitCatalog.SetData(UnitCatalogController.Conduct.Edit, m_ServerData.dictUnit, 0, m_UnitCatalogCtrlParam, null, false);
		}
		return m_CtrlUnitCatalog;
	}

	//-------------------------------------------------------
	// ユニット詳細
	//-------------------------------------------------------
	private WindowBase OpenUnitDetail()
	{
		if (m_CtrlUnitDetail == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnUnitDetail");
			m_CtrlUnitDetail = gmo.GetComponent<UnitDetailView>();
		}
		m_CtrlUnitDetail.Open();
		// Shows m_CtrlParam.selUnit, which OpenUnitDetailAction sets before opening this menu.
		m_CtrlUnitDetail.SetData(m_CtrlParam.selUnit, m_DetailMode, UnitDetailWindow.EStatusPickupOutput.Nothing, true);
		m_DetailMode = UnitDetailWindow.EControllMode.FromEditView;
		// The view is not a WindowBase itself, so its WindowBase is returned for the menu stack.
		return m_CtrlUnitDetail.WindowBase;
	}

	private void OpenUnitDetailAction(UnitData unit)
	{
		m_CtrlParam.selUnit = unit;
		OpenMenu((int)SceneMode.UnitDetail);
	}

	private void OpenFriendUnitDetailAction(UnitData unit)
	{
		m_DetailMode = UnitDetailWindow.EControllMode.FriendUnit;
		OpenUnitDetailAction(unit);
	}

	//-------------------------------------------------------
	// マッチング
	//-------------------------------------------------------
	private WindowBase OpenMatching()
	{
		ClubData myClubData = null;
		ClubData otherClubData = null;
		if (m_CtrlParam.entryArray != null)
		{
			// Null entries are skipped. The entry with the player's own user id gives myClubData
			// and any other gives otherClubData; with more than one other entry, the last one
			// wins. With no entries, both stay null.
			foreach (EntryData entry in m_CtrlParam.entryArray)
			{
				if (entry == null) continue;
				if (entry.user_id == RuntimeData.UserId)
				{
					myClubData = entry.club_data;
				}
				else
				{
					otherClubData = entry.club_data;
				}
			}
		}

		if (m_CtrlMatching == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnMatching");
			m_CtrlMatching = gmo.GetComponent<MatchingController>();
		}
		if (m_CtrlMatching != null)
		{
			SEPlayer.PlayOneShot("se_012_matching_success");
			// NextMatching is handed over as the callback for when matching is done.
			m_CtrlMatching.SetData(MatchingController.Conduct.FriendMatching, myClubData, otherClubData, NextMatching);
			m_CtrlMatching.Open();
		}
		return m_CtrlMatching;
	}

	private void NextMatching(EntryData[] entryArray)
	{
		// バトル後は新しいチーム情報を取り直す.
		RuntimeData.ClearCacheTeamData();
		// Leaves for the Battle scene only after the team cache has been cleared.
		ChangeScene("Battle");
	}

	//==================================================================================================
	// HTTPリクエスト
	//==================================================================================================
	private void RequestInit()
	{
		m_requestCheck++;
		// Uses the same request body as the home scene, and its response goes through
		// HomeScene.SetInitData.
		HttpRequestManager.Request(HttpRequestDefine.HOME_INIT, HomeScene.CreateInitRequest(), ResponseInit);
	}

	private void ResponseInit(HttpMsgPackRequest response)
	{
		// Data is taken only when both the transport and the server's result report success.
		if (response.isSuccess)
		{
			ResponseData_HomeInit resData = response.GetResponseData<ResponseData_HomeInit>();
			if (resData != null && resData.isSuccess)
			{
				CMNDebug.Log("成功 home/Init");
				HomeScene.SetInitData(resData);
			}
		}

		// Lowered on every path, so a failed request still lets the wait end.
		m_requestCheck--;
	}

	private void RequestInitFriendMatch()
	{
		m_requestCheck++;
		RequestData_ColosseumInitFriendMatch reqData = new RequestData_ColosseumInitFriendMatch();
		HttpRequestManager.Request(HttpRequestDefine.COLOSSEUM_INIT_FRIEND_MATCH, reqData, ResponseInitFriendMatch);
	}

	private void ResponseInitFriendMatch(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_ColosseumInitFriendMatch resData = response.GetResponseData<ResponseData_ColosseumInitFriendMatch>();
			if (resData != null && resData.isSuccess)
			{
				m_ServerData.friendData = resData.friendData;
				m_ServerData.requestData = resData.requestData;
				m_ServerData.friendNum = resData.friendNum;
				m_ServerData.friendMaxNum = resData.friendMaxNum;
				m_ServerData.friendID = resData.friendID;
				m_ServerData.friendLimitMax = resData.friendLimitMax;
				m_ServerData.friendMatchFlag = true;
				// The number of pending friend requests, 0 when the list is null.
				RuntimeData.RequestFriendNum = (resData.requestData != null) ? resData.requestData.Length : 0;

				// キャプテンにフレンドのスキルを付ける. 申請中はフレンドではない.
				Dictionary<SkillDataKey, SkillData> dictSkill = new Dictionary<SkillDataKey, SkillData>();
				// Builds the skill dictionary from the response's friend skills and attaches it to
				// each captain unit.
				TeamUnitCollectionConverter.ConvertSkillData(ref dictSkill, resData.friendSkillArray);
				// Captains of friends are marked as friend units; captains of pending requests are
				// not.
				SetFriendUnit(m_ServerData.friendData, dictSkill, true);
				SetFriendUnit(m_ServerData.requestData, dictSkill, false);
			}
		}

		m_requestCheck--;
	}

	private static void SetFriendUnit(FriendData[] friends, Dictionary<SkillDataKey, SkillData> dictSkill, bool isFriend)
	{
		if (friends == null)
		{
			return;
		}
		foreach (FriendData friend in friends)
		{
			// Entries that are null or have no captain unit are skipped.
			if (friend == null || friend.captain_unit == null) continue;
			TeamUnitCollectionConverter.SetSkillToUnit(friend.captain_unit, dictSkill);
			friend.captain_unit.is_friend_unit = isFriend;
			// The buff flag is copied from support_has_been.
			friend.captain_unit.is_buff_unit = friend.support_has_been;
		}
	}
}
