/*
 * Shows the home screen's mission list in four tabs and turns a tap on a list item into either a
 * detail dialog or a reward claim to the server. Tabs arrive one by one through ReceiveLinkPrefab.
 * SetData then picks the starting tab, stores the mission data and hands off to OnClickButtonTab,
 * which records the tab in m_NowTabNum and rebuilds the list through CreateList. Each list item
 * calls back into OnClickNowPlayButton, which finds the mission by id in the current tab's array.
 * A claim locks input and sends the request. Its response replaces the mission data, refreshes the
 * list and tab counts, opens the dialog and then chains a present-list request whose answer
 * updates the home scene's mail data.
 */
using System;
using System.Collections.Generic;
using Cosmicball;
using ElveVia;
using UnityEngine;

/// <summary>
/// ホーム画面でミッションを制御するクラス.
/// </summary>
public class HomeMissionController : AppWindowBase
{
	/// <summary>
	/// タブの選択モード.
	/// </summary>
	private enum SelectMode
	{
		/// <summary>
		/// Values start at 1 and are compared directly with the number each tab button carries, so
		/// a tab number and a mode are the same value.
		/// </summary>
		Daily = 1,
		NowPlaying,
		Receipt,
		Finish
	}


	/// <summary>
	/// ミッションアイテムリスト.
	/// </summary>
	[SerializeField, DisplayName("ミッションアイテムリスト")]
	private ListItemAdapter m_MissionAdapter;

	/// <summary>
	/// Empty.
	/// </summary>
	[SerializeField, DisplayName("Empty")]
	private GameObject m_ObjEmpty;

	/// <summary>
	/// サーバーデータ.
	/// </summary>
	private HomeScene.HomeSeverData m_ServerData;
	/// <summary>
	/// ミッションリストデータ.
	/// </summary>
	private MissionListData m_MissionData;

	/// <summary>
	/// ミッションダイアログ.
	/// </summary>
	private HomeMissionDialogController m_MissionDialog;
	private AppDialog m_Dialog;

	/// <summary>
	/// デイリアイテムオブジェクト.
	/// </summary>
	private GameObject m_Daily;
	/// <summary>
	/// 実績アイテムオブジェクト.
	/// </summary>
	private GameObject m_Achievement;

	/// <summary>
	/// タブのリスト.
	/// </summary>
	private List<TabButton> m_ListTabButton = new List<TabButton>();
	
	/// <summary>
	/// 現在のタブの番号.
	/// </summary>
	private int m_NowTabNum = (int)SelectMode.Daily;
	
	/// <summary>
	/// リンクプレハブ作成時に呼ばれます.
	/// </summary>
	/// <param name="param">送られて来たリンクプレハブの生成パラメータ.</param>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// Only link prefabs that carry a TabButton are treated as tabs; any other prefab is
		// ignored here.
		TabButton tabButton = param.gmo.GetComponent<TabButton>();
		if (tabButton != null) {

			// The tab keeps the link prefab's number and registers OnClickButtonTab as its click
			// handler, so a press passes that number back.
			tabButton.SetData(param.number, OnClickButtonTab, true);
			string title = string.Empty;

			switch (param.number) {
			case (int)SelectMode.Daily:
				title = TextData.GetText("Home", 61111);
				tabButton.SetTitle(title, title);
				break;
			case (int)SelectMode.NowPlaying:
				title = TextData.GetText("Home", 61105);
				tabButton.SetTitle(title, title);
				break;
			case (int)SelectMode.Receipt:
				title = TextData.GetText("Home", 61106);
				tabButton.SetTitle(title, title);
				break;
			case (int)SelectMode.Finish:
				title = TextData.GetText("Home", 61107);
				tabButton.SetTitle(title, title);
				break;
			default:
				break;
			}

			// Tabs are appended in arrival order, and SetMissionNum relies on that order being
			// Daily, NowPlaying, Receipt, Finish.
			m_ListTabButton.Add(tabButton);	
		}
	}
	
	/// <summary>
	/// データをセットします.
	/// </summary>
	/// <param name="_sever">ホーム画面のサーバーデータ.</param>
	public void SetData(HomeScene.HomeSeverData _sever)
	{
		// Daily is the default start tab; it moves to NowPlaying when there are no daily missions,
		// including when missionData itself is null.
		int select = (int)SelectMode.Daily;

		if (_sever.missionData == null || _sever.missionData.daily == null || _sever.missionData.daily.Length <= 0) {
			// デイリーがないとき
			select = (int)SelectMode.NowPlaying;
			// Only in the no-daily case is the sub tutorial cleared, and this happens before
			// SettingWidget runs below.
			m_WidgetConfig.subTutorialType = SubTutorialManager.EType.None;
		}

		SettingWidget(TextData.GetText("Caption", 400001), string.Empty);
		CaptionWidget widget = WidgetEngine.GetWidget<CaptionWidget>();
		if (widget != null) {
			widget.HomeDisable();
		}

		// Without mission data the method stops once the caption is set up, so the stored data,
		// the list and the tab states stay as they were.
		if (_sever.missionData == null) {
			return;
		}
		
		m_ServerData = _sever;
		m_MissionData = _sever.missionData;

		// Default empty-list text; OnClickButtonTab replaces it depending on the chosen tab.
		CMNUILabel label = m_ObjEmpty.GetComponentInChildren<CMNUILabel>();
		label.SafeText(TextData.GetText("Home", 61108));

		// リストを作成.
		CreateList(m_MissionData, true);
		
		// Tab counters are set from the array lengths before any tab is selected.
		SetMissionNum(m_MissionData);

		// Only the start tab's toggle is set on; every other tab is set off.
		foreach (TabButton button in m_ListTabButton) {
			button.value = (button.number == select);
		}
		
		// Selecting the start tab sets m_NowTabNum and rebuilds the list; the build above used
		// whichever tab was already current, which is Daily on the first call.
		OnClickButtonTab(select);
	}
	
	/// <summary>
	/// リストを作成.
	/// </summary>
	/// <param name="_mission">掲示物データ.</param>
	private void CreateList(MissionListData _mission, bool clear = false)
	{
		// With no adapter assigned nothing is built, and the empty marker is left as it was.
		if(m_MissionAdapter != null) {

			if (clear) {
				m_MissionAdapter.Clear();
			}
		
			MissionData[] listMission = null;
			// A number outside the four modes leaves listMission null and gives an empty list.
			switch (m_NowTabNum) {
			case (int)SelectMode.Daily:
				listMission = _mission.daily;
				break;
			case (int)SelectMode.NowPlaying:
				listMission = _mission.nowPlay;
				break;
			case (int)SelectMode.Receipt:
				listMission = _mission.receipt;
				break;
			case (int)SelectMode.Finish:
				listMission = _mission.finish;
				break;
			default:
				break;
			}

			int missionCount = (listMission != null) ? listMission.Length : 0;
			m_ObjEmpty.SafeActive(missionCount == 0);

			// Data is a struct, so each slot's fields are set in place in the array; with zero
			// missions an empty array is still passed to Create.
			HomeMissionListItem.Data[] items = new HomeMissionListItem.Data[missionCount];
			for (int index = 0; index < missionCount; index++) {
				items[index].mission = listMission[index];
				items[index].onClickFunction = OnClickNowPlayButton;
			}

			m_MissionAdapter.Create(items);
		}
	}

	/// <summary>
	/// ダイアログを作成します.
	/// </summary>
	public void CreateDialog()
	{
		// The dialog is built only on the first call. When the 2D camera exists, the dialog is
		// parented under its child named Panel; otherwise no parent is given.
		if (m_Dialog == null) {
			Camera camera = SceneBase.Instance.Camera2D();
			m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "SelectDialog", camera != null ? camera.transform.Find("Panel") : null);
		}

		if (m_Dialog != null) {
			string title = TextData.GetText("System", 11000);
			string message = TextData.GetText("System", 11001);

			m_Dialog.SetData(title, message);
			m_Dialog.Open();
		}
	}
	
	/// <summary>
	/// リンクプレハブを作成します.
	/// </summary>
	public void CreateLinkPrefab(LinkPrefab.SendParam param)
	{
		CMNUILabel btnLabel = param.gmo.GetComponentInChildren<CMNUILabel>();
		btnLabel.text = TextData.GetText("System", 10105);
	}
	
	/// <summary>
	/// 達成アイテムリンクプレハブを生成します.
	/// </summary>
	public void CreateAchievementLinkPrefab(LinkPrefab.SendParam param)
	{
		// The prefab must have a direct child named Select, or reading gameObject throws. This
		// highlight starts hidden while the daily one starts shown, matching Daily as the default
		// tab.
		m_Achievement = param.gmo.transform.Find("Select").gameObject;
		m_Achievement.SafeActive(false);
	}
	
	/// <summary>
	/// ミッションの達成状況を数を変えます.
	/// </summary>
	/// <param name="_mission">掲示物.</param>
	private void SetMissionNum(MissionListData _mission)
	{
		// Each tab's counter is its mode's array length, passed as both values; a null array
		// leaves that counter unchanged.
		foreach (TabButton tab in m_ListTabButton) {
		
			switch (tab.number) {
			case (int)SelectMode.Daily:
				if (_mission.daily != null) {
					// The counter is written by list position, not to the tab being looped over;
					// for example, three daily missions give SetVolume(3, 3) on position 0.
					m_ListTabButton[0].SetVolume(_mission.daily.Length, _mission.daily.Length);
				}
				break;
			
			case (int)SelectMode.NowPlaying:
				if (_mission.nowPlay != null) {
					m_ListTabButton[1].SetVolume(_mission.nowPlay.Length, _mission.nowPlay.Length);
				}
				break;
			case (int)SelectMode.Receipt:
				if (_mission.receipt != null) {
					m_ListTabButton[2].SetVolume(_mission.receipt.Length, _mission.receipt.Length);
				}
				break;
			case (int)SelectMode.Finish:
				if (_mission.finish != null) {
					m_ListTabButton[3].SetVolume(_mission.finish.Length, _mission.finish.Length);
				}
				break;
			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// デイリーアイテムリンクプレハブを生成します.
	/// </summary>
	public void CreateDailyLinkPrefab(LinkPrefab.SendParam param)
	{
		m_Daily = param.gmo.transform.Find("Select").gameObject;
		m_Daily.SafeActive(true);
	}
	
	/// <summary>
	/// 実行中・受け取り待ち・終了.
	/// </summary>
	/// <param name="_id">ミッションID.</param>
	/// <param name="_action">更新する処理.</param>
	public void OnClickNowPlayButton(int _id, Action _action)
	{
		// The Finish tab has no case here, so a tap on one of its items reaches the null return
		// and does nothing.
		MissionData[] listMission = null;
		switch (m_NowTabNum) {
		case (int)SelectMode.Daily:
			listMission = m_MissionData.daily;
			break;
		case (int)SelectMode.NowPlaying:
			listMission = m_MissionData.nowPlay;
			break;
		case (int)SelectMode.Receipt:
			listMission = m_MissionData.receipt;
			break;
		default:
			break;
		}

		if (listMission == null) {
			return;
		}

		// The first mission with a matching id decides the action: status 0 claims the reward from
		// the server, status 1 opens the detail dialog, and any other status does nothing.
		foreach (MissionData mission in listMission) {
			// IDが同じかどうか.
			if (mission.mission_id == _id) {

				if (mission.mission_status_id == 0) {
					// 受け取り待ちのときまだデータを抜いていないので更新通信.
					RequestAchievementReward(_id);
				} else if (mission.mission_status_id == 1) {
					// 実行中.
					OpenDialogMission(mission);
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	///デイリーをクリックした時に呼ばれます.
	/// </summary>
	public void OnClickDailyButton()
	{
		m_Daily.SafeActive(true);
		m_Achievement.SafeActive(false);
	}
	
	/// <summary>
	/// 実績をクリックした時.
	/// </summary>
	public void OnClickAchievementButton()
	{
		m_Daily.SafeActive(false);
		m_Achievement.SafeActive(true);
	}
	
	/// <summary>
	/// タブが押された時に呼ばれます.
	/// </summary>
	public void OnClickButtonTab(int number)
	{
		// Only the pressed tab is turned on and every other tab is turned off.
		foreach (TabButton item in m_ListTabButton) {
			item.OnOffActiveChange(item.number == number, false);
		}

		// The empty marker is shown first and then re-evaluated by CreateList, which hides it
		// again when the tab has items and an adapter is assigned.
		m_ObjEmpty.SafeActive(true);
		
		CMNUILabel label = m_ObjEmpty.GetComponentInChildren<CMNUILabel>();
		if (number == (int)SelectMode.Daily) {
			label.SafeText(TextData.GetText("Home", 61112));
		} else {
			label.SafeText(TextData.GetText("Home", 61108));
		}
		
		// タブを切り替えた番号を変更.
		m_NowTabNum = number;
		// リストを作る.
		CreateList(m_MissionData, true);
	}
	
	/// <summary>
	/// ミッション内容表示ダイアログを開く.
	/// </summary>
	/// <param name="_missionData">ミッションデータ.</param>
	private void OpenDialogMission(MissionData _missionData)
	{
		// The dialog prefab is instantiated once and reused; later calls only refresh its data.
		if (m_MissionDialog == null) {
			AppScene scene = SceneBase.Instance as AppScene;
			GameObject obj = scene.CreateLinkPrefab("[Dialog]MissionAchievementCondition");
			m_MissionDialog = obj.GetComponent<HomeMissionDialogController>();	
		}

		if (m_MissionDialog != null) {
			m_MissionDialog.SetData(_missionData);
			// Each call creates a new half-transparent black background and hands it to the
			// dialog.
			m_MissionDialog.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), null);
			m_MissionDialog.Open();
		}
	}
	
	/// <summary>
	/// ミッション達成状況を確認して受け取れる物があれば受け取る処理.
	/// </summary>
	/// <param name="_achievementId">受け取るミッションのID.</param>
	public void RequestAchievementReward(int _achievementId)
	{
		// Input stays locked until ResponseAchievement runs, which unlocks it whether or not the
		// request succeeded.
		SceneBase.Instance.LockInput();

		// サーバーに投げる処理.
		RequestData_AchievementReward reqData = new RequestData_AchievementReward(_achievementId);
		HttpRequestManager.Request(HttpRequestDefine.HOME_ACHIEVEMENT_REWARD, reqData, ResponseAchievement);
	}
	
	/// <summary>
	/// 受け取れるミッションがあった時のレスポンス.
	/// </summary>
	/// <param name="response">ミッションのデータ.</param>
	private void ResponseAchievement(HttpMsgPackRequest response)
	{
		SceneBase.Instance.UnLockInput();

		// Data is replaced only when both the transport result and the response's own success flag
		// are true.
		if (response.isSuccess) {
			ResponseData_Achievement responseData = response.GetResponseData<ResponseData_Achievement>();
			
			if (responseData != null && responseData.isSuccess) {

				// The server sends the whole updated mission list, which replaces the local copy
				// instead of patching the one mission.
				m_MissionData = responseData.achievement_list;
				// ホーム情報のデータも更新.
				m_ServerData.missionData = responseData.achievement_list;

				// 成功したのでリストを更新.
				CreateList(responseData.achievement_list, true);
				
				// ミッションの達成状況を正しく.
				SetMissionNum(responseData.achievement_list);
				
				// The dialog shows the mission returned with the claim, not the list entry that
				// was tapped.
				OpenDialogMission(responseData.achievement_data);
				// A returned mission is reported to the social platform, with progress 100, only
				// when its status is 0 and its external id is not empty.
				if (responseData.achievement_data.mission_status_id == 0 && !string.IsNullOrEmpty(responseData.achievement_data.external_id)) {

					SocialPlatformManager.SendAchievement(responseData.achievement_data.external_id, 100);
					CMNDebug.Log("Complete OS Achievment " + responseData.achievement_data.external_id);
				}
			}
		}

		// This runs after every reward response, successful or not.
		RequestPresentList();
	}

	/// <summary>
	/// プレゼント受取リストを取得する
	/// </summary>
	private void RequestPresentList()
	{
		// Input is locked again for this second request and released in ResponsePresentList.
		AppScene scene = SceneBase.Instance as AppScene;
		scene.LockInput();
		RequestData_HomeGetPresentList req = new RequestData_HomeGetPresentList();
		req.page = 0;
 		HttpRequestManager.Request(HttpRequestDefine.HOME_GET_PRESENT_LIST, req, ResponsePresentList);
	}

	/// <summary>
	/// プレゼント受取リストを取得したときのレスポンス.
	/// </summary>
	/// <param name="response"></param>
	private void ResponsePresentList(HttpMsgPackRequest response)
	{
		// Input is unlocked before the success check, so a failed response does not leave it
		// locked.
		AppScene scene = SceneBase.Instance as AppScene;
		scene.UnLockInput();
		if (response.isSuccess) {
			CMNDebug.Log("成功 home/Present");
			ResponseData_HomeGetPresentList presentData = response.GetResponseData<ResponseData_HomeGetPresentList>();
			// The mail data is kept in the stored server data and also passed to the home scene,
			// which needs the current scene to be a HomeScene.
			m_ServerData.mailData = presentData.mailData;
			HomeScene homeScene = scene as HomeScene;
			homeScene.ResetMailData(m_ServerData.mailData);
		}
	}
}
