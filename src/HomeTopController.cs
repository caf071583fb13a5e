/*
 * Runs the home screen: SetData takes the server data and drives everything else, filling the
 * widgets, badges and marquee, playing the notice sound, building the auto-scrolling banner list
 * and loading the 3D character and its voice. Update scrolls the banners each frame unless
 * m_IsScroll pauses it, and ticks the character's idle and win-pose timers and the BGM-volume
 * restore timer. The scroll pause is shared state: SetData and banner presses set it, and only the
 * newest ReleaseScrollWait coroutine clears it. After SetData, either the stamp dialog or the
 * battle-return check runs, and each of these leads on to resuming the scroll. Most methods read
 * m_ServerData, so SetData must run before them.
 */
using ElveVia;
using Cosmicball;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomeTopController : AppWindowBase
{
	/// <summary>
	/// Auto-scroll runs only when the adapter holds at least this many items. A banner count
	/// exactly equal to it is doubled in CreateBannerList, and a count below it hides the bottom
	/// object.
	/// </summary>
	const int MIN_BANNER_NUM = 5;

	[DisplayName("スクロールスピード")]
	[SerializeField]
	private float m_ScrollSpeed = 0.1f;
	[DisplayName("ガジェット")]
	[SerializeField]
	HomeGadget m_Gadget = null;

	[DisplayName("ListItemAdapter")]
	[SerializeField]
	ListItemAdapter m_Adapter = null;

	[SerializeField]
	[DisplayName("バナー下部オブジェクト")]
	GameObject m_ObjTopicBottom = null;

	[SerializeField]
	[DisplayName("スクロール待機時間")]
	float m_ScrollWaitTime = 1.5f;

	[SerializeField]
	[DisplayName("ページャー")]
	Pager m_Pager = null;

	[DisplayName("シングルツアーボタン")]
	[SerializeField]
	HomeSingleButton	m_SingleButton = null;

	/// <summary>
	/// Position passed to the adapter each scrolling frame. It is re-read from the adapter after
	/// the list is built and when scrolling resumes, so it continues from where the user left the
	/// list.
	/// </summary>
	Vector3 m_PosBanner = Vector3.zero;

	/// <summary>
	/// Assigned by SetData and replaced by ResetMissionBadge and ResetMailBadge. Several methods
	/// read it without a null check.
	/// </summary>
	HomeScene.HomeSeverData m_ServerData;
	HomeScene.HomeCtrlParam m_CtrlParam;

	/// <summary>
	/// Created on the first PvP warning and reused on later calls.
	/// </summary>
	private AppDialog		m_Dialog = null;
	WebViewDialog			m_DialogWebView = null;
	WebViewDialog			m_InfoWebView = null;

	// オプションダイアログ
	OptionMenuDialogController	m_Option = null;
	// スプラッシュスタンプダイアログ
	HomeStampController			m_Stamp = null;

	// 3Dキャラクター用UnitBase.
	private UnitBase			m_UnitBase = null;
	/// <summary>
	/// While true, Update does not auto-scroll. PressScroll and SetData set it; ReleaseScrollWait
	/// clears it.
	/// </summary>
	private bool				m_IsScroll = false;
	// Incremented each time a resume timer starts; only the newest timer resumes scrolling.
	private int					m_ReleaseScrollSerial = 0;

	/// <summary>
	/// Each flag holds the state from the previous PlaySeNotice call, so the notice sound plays
	/// only when a condition turns from false to true.
	/// </summary>
	private bool m_IsTrainingFinish = false;
	private bool m_IsMoneyMatchFinish = false;
	private bool m_IsCompleteMissionExists = false;
	private bool m_IsNewMailExists = false;
	private bool m_IsFreeGacha = false;
	private bool m_IsRequestFriend = false;

	public override void Awake()
	{
		// Looks for the UnitBase under the home scene's 3D camera. If the scene is not a HomeScene
		// or has no camera, m_UnitBase stays null and yieldLoad3DChara returns at once.
		base.Awake();

		HomeScene	scene = SceneBase.Instance as HomeScene;
		if (scene != null) {
			Camera	camera = scene.Camera3D();
			if (camera != null) {
				m_UnitBase = camera.GetComponentInChildren<UnitBase>();
			}
		}
		// With no previous unit recorded, the first character load always runs, even for a
		// resource loaded before.
		m_Prev3DUnit = null;
		m_LastMotion = ECharaMotionType.None;
		m_LastMotionCnt = 0;
	}

	private void Update()
	{
		if (m_Adapter != null) {
			// With 4 banners nothing moves. With 5 banners, CreateBannerList doubles them to 10
			// items, so the list scrolls.
			if (m_Adapter.ItemCount >= MIN_BANNER_NUM && m_IsScroll == false) {
				m_PosBanner.y -= m_ScrollSpeed;
				m_Adapter.Scroll(m_PosBanner);
			}
		}

		// These run every frame, whether or not an adapter is assigned.
		UpdateCharacter();
		UpdateBgmVolume();
	}

	private void OnDisable()
	{
		// If a home voice has lowered the BGM and its restore timer has not run out, the original
		// volume is put back now, because UpdateBgmVolume stops running while disabled.
		if (m_BgmVolumeRevertSec > 0.0f) {
			m_BgmVolumeRevertSec = 0.0f;
			SoundPlayer.BgmVolume = m_OriginBgmVolume;
		}
	}

	/// <summary>
	/// データのセット.
	/// </summary>
	/// <param name="data">サーバーから受け取ったデータ.</param>
	/// <param name="param">シーン変更用に保持するパラメータ.</param>
	public void SetData(HomeScene.HomeSeverData data, HomeScene.HomeCtrlParam param)
	{
		// Order matters: m_ServerData is stored before PlaySeNotice, StampConfirmation and the
		// banner, marquee and character setup, all of which read it.
		HomeScene	scene = SceneBase.Instance as HomeScene;
		SettingWidget(TextData.GetText("Caption", 400000), TextData.GetText("Marquee", 500000));

		CaptionWidget		caption = WidgetEngine.GetWidget<CaptionWidget>();

		TeamMenuWidget		teamMenu = WidgetEngine.GetWidget<TeamMenuWidget>();
		teamMenu.SetData(data.dictTeam, null, data.teamMenuCost);

		if (scene != null) {
			teamMenu.OnClickTeamAction = scene.OnClickTeamMenu;
		}

		m_ServerData = data;
		m_CtrlParam = param;
		// Scrolling stays paused from here on. It resumes only through ReleaseScrollWait, which
		// the PvP branch, BattleReturnCheck and the battle-return dialog start. When the stamp
		// dialog opens, the resume waits for its callback.
		m_IsScroll = true;

		//ボイス
		if(AppSystem.Instance != null) {
			AppSystem.Instance.PlayVoiceArray(m_ServerData.voiceArray);
		}

		PlaySeNotice();

		//どちらも表示されているの時はガジェットのマーカー
		MailBoxData mailData = m_ServerData.mailData;
		if(m_Gadget != null) {
			// Badge count is mail_num, or 0 when there is no mail data.
			m_Gadget.SetBoxBadge((mailData != null) ? mailData.mail_num : 0, OnPressMailBoxButton);
		}

		//どちらも表示されているの時はガジェットのマーカー
		if(m_Gadget != null) {
			// Loads the save data here; OnPressInfoButton later reads and saves the same data. The
			// badge shows 1 with "!" only when the server's news time is newer than the saved one.
			SaveDataAccessor<SDPlayData>.Load();
			SDPlayData	savePlay = SaveDataAccessor<SDPlayData>.Data;
			m_Gadget.SetInfoBadge(
				(savePlay.latest_news_time < m_ServerData.latest_news_time) ? 1 : 0,
				OnPressInfoButton, "!");
		}
		if (m_Gadget != null) {
			// Counts receipts with status 0. For example, statuses {0, 1, 0, 2} give a badge of 2.
			int	numNotComplete = 0;
			if (m_ServerData.missionData != null) {
				foreach (MissionData missionData in m_ServerData.missionData.receipt) {
					if (missionData.mission_status_id == 0) // 0:未達成、1:達成済み、2:報酬受け取り済み
					{
						++numNotComplete;
					}
				}
			}
			m_Gadget.SetMissionBadge(numNotComplete, OnClickButtonMissionList);
		}

		// When an unseen stamp opens the stamp dialog, the notice, PvP warning and battle-return
		// check are skipped here. The stamp callback runs the battle check later.
		if (StampConfirmation() == false) {
			SetNotice();

			if (m_ServerData.pvp_warning == true) {
				if (m_Dialog == null) {
					GameObject	panel = SceneBase.Instance.Panel2D();
					m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "NotSupportDialog",
					                                  (panel != null) ? panel.transform : null);
				}
				if(m_Dialog != null) {
					string	title = string.Empty;
					string	counts = TextData.GetText("Home", 61200);
					m_Dialog.SetData(title, counts);
					m_Dialog.SetButtonText(TextData.GetText("System", 10105));
					m_Dialog.Open();
					// The flag is cleared only after the dialog opens, on this data object only.
					m_ServerData.pvp_warning = false;
				}
				// Resume is scheduled whether or not the dialog could be created.
				StartCoroutine(ReleaseScrollWait());
            } else {
				// 戦闘中に戻るかチェックする.
				BattleReturnCheck();
			}
		}

		// These run in every branch above, including when the stamp dialog opened.
		CreateBannerList();

		SetHomeMarquee();

		Setup3DCharacter();

		if (m_SingleButton != null) {
			m_SingleButton.SetData(data);
		}

		// The volume at this moment becomes the level that home voices restore to. The restore
		// timer is reset so no earlier pending restore fires.
		m_OriginBgmVolume = SoundPlayer.BgmVolume;
		m_BgmVolumeRevertSec = 0.0f;
	}

	/// <summary>
	/// 3Dキャラのセットアップ.
	/// </summary>
	public void Setup3DCharacter()
	{
		// Without server data there is no unit to show, so the camera is left unchanged.
		if (m_ServerData == null) {
			return;
		}

		AppScene		scene = SceneBase.Instance as AppScene;
		UnitData		unit = null;

		// 3Dキャラの設定.
		Camera	camera = scene.Camera3D();
		// Applies the home camera settings and places the unit root facing Vector3.back at the
		// configured base position.
		CmnMenuCamera3D.Param	param = CmnMenuCamera3D.HomeParam;
		if (param != null) {
			camera.fieldOfView = param.fov;
			camera.rect = param.rect;
			if (m_UnitBase != null) {
				m_UnitBase.gameObject.SafeActive(true);
				m_UnitBase.transform.localRotation = Quaternion.LookRotation(Vector3.back);
				m_UnitBase.transform.localPosition = param.basePos;
			}
		}

		// クラブキャラまたは最初のデッキキャラをデフォルトとする.
		unit = TeamUnitCollectionConverter.GetClubAvatar(m_ServerData.dictUnit);
		if (unit == null) {
			if (m_ServerData.dictTeam != null) {
				if (m_ServerData.dictTeam.ContainsKey(1)) {
					TeamData	team = m_ServerData.dictTeam[1];
					if (team != null) {
						if (team.unitArray != null && team.unitArray.Length > 0) {
							unit = team.unitArray[0];
						}
					}
				}
			}
		}

		// 3Dキャラの読み込み.
		StartCoroutine(yieldLoad3DChara(unit));

		StartCoroutine(yieldLoadCharaVoice(unit));
	}

	/// <summary>
	/// バナーリストの作成.
	/// </summary>
	public void CreateBannerList()
	{
		if (m_Adapter != null) {
			// The list is rebuilt from scratch on every call.
			m_Adapter.Clear();

			// データの設定
			HomeBannerData[]	bannerData = m_ServerData.bannerData;
			int					bannerNum = (bannerData != null) ? bannerData.Length : 0;

			if (m_Pager != null) {
				// The pager gets the original count before any doubling, so 5 banners show 5 pages
				// over 10 list items.
				m_Pager.Create(bannerNum);
			}

			// バナーが5個の場合は下部がはみ出るため複製する.
			if (bannerNum == MIN_BANNER_NUM) {
				// Example: banners A–E become A–E followed by A–E again, 10 entries, with the same
				// objects repeated.
				List<HomeBannerData> bannerDataList = new List<HomeBannerData>(bannerData);
				List<HomeBannerData> bannerDataOverList = new List<HomeBannerData>(bannerData);
				bannerDataList.AddRange(bannerDataOverList);

				bannerData = bannerDataList.ToArray();
				bannerNum = bannerData.Length;
			}

			// After doubling, this branch hides the bottom object only for 0 to 4 banners.
			if(bannerNum < MIN_BANNER_NUM) {
				m_ObjTopicBottom.SafeActive(false);
			} else {
				m_ObjTopicBottom.SafeActive(true);
			}

			if (bannerNum > 0) {
				// リスト要素の作成.
				CmnBannerListItem.Data[] items = new CmnBannerListItem.Data[bannerNum];

				// selectNumber is the index in the expanded list (0–9 for doubled lists). Pressing
				// an item pauses auto-scroll and releasing it schedules the resume.
				for (int i = 0; i < bannerNum; ++i) {
					items[i].data = null;
					items[i].selected = false;
					items[i].selectNumber = i;
					items[i].bannerResource = bannerData[i].resource;
					items[i].sceneName = bannerData[i].scene_name;
					items[i].menuID = bannerData[i].menu_id;
					items[i].eventID = bannerData[i].event_id;
					items[i].funcOperation = PressScroll;
					items[i].funcEndOperation = ReleaseScroll;
				}
				m_Adapter.Create<CmnBannerListItem.Data>(items);
				// Starts auto-scroll from the adapter's own position after the rebuild.
				m_PosBanner = m_Adapter.ScrollPos;
			}
		}
	}

	public bool StampConfirmation()
	{
		// When RuntimeData.StampLook is set, stamps are not checked and false is returned.
		if(RuntimeData.StampLook) {
			return false;
		}

		StampData m_DeliveryStamp = m_ServerData.stampData;
		// Stops at the first attachment with status NoWatchStamp, so the stamp dialog opens at
		// most once per call.
		int stampCount = m_DeliveryStamp != null ? m_DeliveryStamp.ItemCount : 0;
		for(int i = 0; i < stampCount; i++) {
			if(m_DeliveryStamp.attachment[i] != null && m_DeliveryStamp.attachment[i].status == StampData.SendStatus.NoWatchStamp) {
				OpenStamp();
				return true;
			}
		}

		return false;
	}

	public void ResetMissionBadge(HomeScene.HomeSeverData _sever)
	{
		// Replaces the whole stored server data, so later reads of news time, stamps and banners
		// also use this object. The count matches SetData's: receipts with status 0.
		m_ServerData = _sever;
		if (m_Gadget != null) {
			// ミッションボタンにバッジ設定
			int	numNotComplete = 0;
			if (m_ServerData.missionData != null) {
				foreach (MissionData missionData in m_ServerData.missionData.receipt) {
					if (missionData.mission_status_id == 0) // 0:未達成、1:達成済み、2:報酬受け取り済み
					{
						++numNotComplete;
					}
				}
			}
			m_Gadget.SetMissionBadge(numNotComplete, OnClickButtonMissionList);
		}
	}
	public void ResetMailBadge(HomeScene.HomeSeverData _sever)
	{
		// Also replaces the stored server data before updating the mail badge.
		m_ServerData = _sever;
		// 郵便物ボタンにバッジ設定
		if (m_Gadget != null) {
			MailBoxData mailBox = m_ServerData.mailData;
			m_Gadget.SetBoxBadge((mailBox != null) ? mailBox.mail_num : 0, OnPressMailBoxButton);
		}
	}

	void VoicePlay()
	{
	}

	/// <summary>
	/// キャラの表示・非表示.
	/// </summary>
	/// <param name="flag">表示設定</param>
	public void SetCharaActive(bool flag)
	{
		// Acts only on the model instance held now. yieldLoad3DChara replaces that instance when a
		// different resource loads.
		m_Character.SafeActive(flag);
	}

	#region ==== 3D キャラクター ====

	//3Dキャラクターのモデルリソース
	private GameObject m_Character;
	// 前回3Dで読み込んだキャラクター用のユニット情報
	private UnitData m_Prev3DUnit;
	// ３Ｄキャラクター用アニメーター.
	private Animator	m_CharacterAnimator;

	// キャラクターのボイス
	private CharaVoiceList m_CharaVoice = null;
	private UnitData m_PrevVoiceUnit = null;

	// ホームでのアイドリング時間
	float				m_CharaIdleTime;
	// 勝利アニメーションが終わる時間
	float				m_WinLoopOutTime;

	/// <summary>
	/// ３Ｄキャラクターの読み込み.
	/// </summary>
	/// <returns>The load3 d chara.</returns>
	/// <param name="unit">Unit.</param>
	IEnumerator yieldLoad3DChara(UnitData unit)
	{
		if (unit == null || m_UnitBase == null) {
			yield break;
		}

		// The comparison uses resource, while the load path uses model_resource.
		if (m_Prev3DUnit != null && m_Prev3DUnit.resource == unit.resource) {
			yield break;
		}

		// 生成されているキャラクターを削除する.
		if (m_Character != null) {
			Destroy(m_Character);
			m_Character = null;
		}

		AppScene	scene = SceneBase.Instance as AppScene;
		string   resource = unit.model_resource;

		// Input stays locked for the whole asynchronous load and is unlocked even when no prefab
		// is found.
		scene.LockInput();

		m_UnitBase.gameObject.SetActive(true);

		GameObject prefab = null;
		yield return StartCoroutine(CMNResources.yieldLoad(
			this,
			AppUtil.GetPathBattleUnit(resource),
			typeof(GameObject),
			rd => {
				prefab = rd.obj as GameObject;
			}));

		if (prefab != null) {
			// Scale is the unit's ModelSize divided by CmnMenuCamera3D.SCALE_FACTOR.
			m_Character = m_UnitBase.CreateUnitPrefab(prefab, m_UnitBase.transform, Color.white, 0, unit.ModelSize / CmnMenuCamera3D.SCALE_FACTOR);
			m_CharacterAnimator = m_Character.GetComponent<Animator>();

			// Starts the idle countdown for the new model.
			SetupHomeIdleTime();
		}

		scene.UnLockInput();

		// 前回ロードしたユニットを更新する.
		m_Prev3DUnit = unit;
	}

	/// <summary>
	/// キャラクターのボイスを読み込む.
	/// </summary>
	/// <param name="unit">Unit.</param>
	IEnumerator yieldLoadCharaVoice(UnitData unit)
	{
		AppScene	scene = SceneBase.Instance as AppScene;
		if (unit == null) {
			yield break;
		}

		// Skips reloading when the voice resource matches the last compared unit.
		if (m_PrevVoiceUnit != null && m_PrevVoiceUnit.voice_resource == unit.voice_resource) {
			yield break;
		}

		// プレファブから取得したデータの名前が「voice_」から始まっていなかったらvoice_を先頭につける
		string voice_name = unit.voice_resource;
		// Example: "abc" becomes "voice_abc", while "voice_abc" stays as it is.
		if (!voice_name.StartsWith("voice_")) {
			voice_name = "voice_" + voice_name;
		}

		if (m_CharaVoice != null) {
			Destroy(m_CharaVoice.gameObject);
		}

		GameObject charaVoiceRes = null;
		yield return StartCoroutine(CMNResources.yieldLoad(
			this,
			"Sounds/VOICE/Character/" + voice_name,
			typeof(GameObject),
			rd => {
				charaVoiceRes = rd.obj as GameObject;
			}));

		// The instance is named with the unprefixed voice_resource and is parented to this
		// controller.
		GameObject charaVoiceObj = CMNUtil.InstantiatePrefub(charaVoiceRes, unit.voice_resource, this.transform);
		if (charaVoiceObj != null) {
			m_CharaVoice = charaVoiceObj.GetComponent<CharaVoiceList>();
		}

		if (m_CharaVoice != null) {
			// Applies the unit's voice type to the loaded voice list.
			m_CharaVoice.SetEffect(unit.voice_type);
		}

		yield return 0;
	}

	public void WebViewEnable()
	{
		// The info web view takes priority; at most one of the two views is toggled per call.
		if(m_InfoWebView != null && m_InfoWebView.IsOpen) {
			m_InfoWebView.Enable();
		} else if(m_DialogWebView != null && m_DialogWebView.IsOpen) {
			m_DialogWebView.Enable();
		}
	}

	public void WebViewDisable()
	{
		if(m_InfoWebView != null && m_InfoWebView.IsOpen) {
			m_InfoWebView.Disable();
		} else if(m_DialogWebView != null && m_DialogWebView.IsOpen) {
			m_DialogWebView.Disable();
		}
	}
	
	#endregion	// ==== 3D キャラクター ====

	#region ==== イベント ====

	public void OnBtn(GameObject value)
	{
		AppScene		scene = SceneBase.Instance as AppScene;
		// Example: an object named "[Button]Shop" becomes "Shop" and changes to the Shop scene.
		// Names that match no case do nothing.
		string			btn = value.name.Replace("[Button]", string.Empty);

		switch (btn) {
		case "SingleMode":
			scene.ChangeScene("SingleMode");
			break;
		case "Shop":
			scene.ChangeScene("Shop");
			break;
		case "ClubHouse":
			scene.ChangeScene("ClubHouse");
			break;
		case "Colosseum":
			scene.ChangeScene("Colosseum");
			break;
		case "Gacha":
			scene.ChangeScene("Gacha");
			break;
		case "Training":
			scene.ChangeScene("Training");
			break;
		}
	}

	/// <summary>
	/// シングルモードボタン押下.
	/// </summary>
	public void OnClickSingleMode()
	{
		AppScene		scene = SceneBase.Instance as AppScene;
		scene.ChangeScene("SingleMode");
	}

	/// <summary>
	/// ミッションボタン押下.
	/// </summary>
	public void OnClickButtonMissionList()
	{
		AppScene		scene = SceneBase.Instance as AppScene;
		// The menu enum is cast to int for the scene's menu opener.
		scene.OpenMenuAnimWait((int)HomeScene.EMenu.eMission);
	}

	/// <summary>
	/// 郵便ボックスボタン押下.
	/// </summary>
	public void OnPressMailBoxButton()
	{
		AppScene		scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait((int)HomeScene.EMenu.eMailBox);
	}

	/// <summary>
	/// 主将編集メニュー.
	/// </summary>
	public void OnClickChangeCaptain()
	{
		AppScene		scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait((int)HomeScene.EMenu.eCaptain);
	}

	/// <summary>
	/// お知らせボタン押下.
	/// </summary>
	/// <param name="url">遷移URL.</param>
	public void OnPressInfoButton(string url)
	{
		// The dialog is built on the first press from a prefab placed under this object's parent
		// and on its layer, then reused.
		if(m_InfoWebView == null) {
			string	path = "Prefabs/Common/WebViewDialog";
			GameObject	prefab = CMNResources.Load(path) as GameObject;
			if(prefab != null) {
				GameObject	gmo = CMNUtil.InstantiatePrefub(prefab, "WebViewDialog", transform.parent);
				gmo.transform.localScale = Vector3.one;
				if(gmo != null) {
					gmo.SetLayer(transform.gameObject.layer);
					m_InfoWebView = gmo.GetComponent<WebViewDialog>();
				}
			}
		}

		if(m_InfoWebView != null) {
			m_InfoWebView.SetData(url, TextData.GetText("WebView", 600000), null);
			m_InfoWebView.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
			m_InfoWebView.Open();

			SDPlayData	savePlay = SaveDataAccessor<SDPlayData>.Data;
			// Opening the news marks it read by saving the server's news time and clearing the
			// badge. This relies on the save data loaded in SetData.
			if(savePlay.latest_news_time < m_ServerData.latest_news_time) {
				savePlay.latest_news_time = m_ServerData.latest_news_time;
				SaveDataAccessor.Save(typeof(SDPlayData));

				m_Gadget.SetInfoBadge(0, OnPressInfoButton, null);
			}
		}
	}

	/// <summary>
	/// Prefab読み込み後の送られてきたパラメーターを受け取る.
	/// </summary>
	/// <param name="param">送信パラメーター.</param>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// Handles only a linked prefab named "ChangeCaptain", setting its label text.
		if(param.gmo.name == "ChangeCaptain") {
			CMNUILabel	label = param.gmo.GetComponentInChildren<CMNUILabel>();
			label.SafeText(TextData.GetText("Home", 61400));
		}
	}

	#region ==== 操作 ====

	// ホーム待機のモーション種別.
	private enum ECharaMotionType {
		/// <summary>
		/// None is the starting value of m_LastMotion, so the first tap always sets the repeat
		/// count to 1.
		/// </summary>
		None,		// 指定なし.
		TapAction,	// タッチ別モーション.
		WinLoop,	// 勝利ポーズ.
	}

	/// <summary>
	/// Set in SetData. UpdateBgmVolume and OnDisable restore the BGM to it.
	/// </summary>
	float m_OriginBgmVolume;
	/// <summary>
	/// Seconds until the BGM returns to m_OriginBgmVolume. A value above zero means the volume is
	/// currently lowered.
	/// </summary>
	private float m_BgmVolumeRevertSec;
	ECharaMotionType m_LastMotion;
	/// <summary>
	/// Number of taps in a row that ended on m_LastMotion.
	/// </summary>
	int m_LastMotionCnt;

	/// <summary>
	/// キャラクターのタップイベント.
	/// </summary>
	public void OnTapCharacter()
	{
		if (m_CharacterAnimator == null) {
			return;
		}

		// 待機中で無いと行動出来ません.
		AnimatorStateInfo	info = m_CharacterAnimator.GetCurrentAnimatorStateInfo(0);
		// Taps count only while layer 0 is in IdleLoop or HomeIdle, so a motion in progress is not
		// interrupted.
		if (!info.IsName("IdleLoop") && !info.IsName("HomeIdle")) {
			return;
		}

		// モーションリストから乱数で指定する.
		ECharaMotionType	setMotion = ECharaMotionType.None;
		if (Random.value < 0.5f) {
			setMotion = ECharaMotionType.TapAction;
		} else {
			setMotion = ECharaMotionType.WinLoop;
		}

		// Example: a fourth TapAction in a row raises the count to 4, so it becomes WinLoop. The
		// count is not reset by this swap. While it stays above 3, every pick that matches the
		// last motion is swapped, until a pick differs and the count returns to 1.
		if (m_LastMotion == setMotion) {
			++m_LastMotionCnt;
			if (m_LastMotionCnt > 3) {
				switch (setMotion) {
				case ECharaMotionType.TapAction:
					setMotion = ECharaMotionType.WinLoop;
					break;
				case ECharaMotionType.WinLoop:
					setMotion = ECharaMotionType.TapAction;
					break;
				}
			}
		} else {
			m_LastMotionCnt = 1;
		}

		switch (setMotion) {
		case ECharaMotionType.TapAction:
			m_CharacterAnimator.SetTrigger("TapAction");
			break;
		case ECharaMotionType.WinLoop:
			m_CharacterAnimator.SetBool("WinLoop", true);
			// The win pose is held for 2 seconds, then UpdateCharacter turns it off.
			m_WinLoopOutTime = 2.0f;
			break;
		default:
			break;
		}

		if (m_CharaVoice != null && m_CharaVoice.HasHomeVoice) {
			//ボイス再生中にBGMの音量を下げる
			SoundPlayer.BgmVolume = m_OriginBgmVolume * 0.3f;
			m_CharaVoice.Play(CharaVoiceList.EVoiceType.eHome);
			//戻す時間をセットする
			m_BgmVolumeRevertSec = m_CharaVoice.currentLength + 0.2f;
		} else {
			// ボイスが無い場合はSEを鳴らす.
			ElveVia.SEPlayer.PlayOneShot("se_007_ok_heavy");
		}

		m_LastMotion = setMotion;
		// Every accepted tap restarts the 5–10 second idle countdown.
		SetupHomeIdleTime();
	}

	private void UpdateCharacter()
	{
		if (m_CharacterAnimator == null) {
			return;
		}

		// 待機状態に戻る.
		m_CharaIdleTime -= Time.deltaTime;
		if (m_CharaIdleTime <= 0.0f) {
			m_CharacterAnimator.SetTrigger("HomeIdle");
			SetupHomeIdleTime();
		}

		// 勝利を終了する.
		float backupWinTime = m_WinLoopOutTime;
		m_WinLoopOutTime -= Time.deltaTime;
		if (m_WinLoopOutTime < 0f && 0.0f <= backupWinTime) {
			m_CharacterAnimator.SetBool("WinLoop", false);
			SetupHomeIdleTime();
		}
	}

	private void UpdateBgmVolume()
	{
		// Uses the same crossing test as the win pose, so the volume is restored once. The restore
		// also needs a loaded voice list.
		float backupBgmVolumeRevertSec = m_BgmVolumeRevertSec;
		m_BgmVolumeRevertSec -= Time.deltaTime;
		if (m_CharaVoice != null &&
			m_BgmVolumeRevertSec <= 0.0f &&
			0.0f < backupBgmVolumeRevertSec) {
			SoundPlayer.BgmVolume = m_OriginBgmVolume;
		}
	}

	/// <summary>
	/// ホームでの待機時間をセットする.
	/// </summary>
	private void SetupHomeIdleTime()
	{
		// Float range, so the idle wait is anywhere from 5 to 10 seconds.
		m_CharaIdleTime = Random.Range(5f, 10f);
	}

	#endregion	// ==== 操作 ====

	/// <summary>
	/// スタンプボタン押下.
	/// </summary>
	public void OpenStamp()
	{
		AppScene		scene = SceneBase.Instance as AppScene;
		if(m_Stamp == null) {
			// The stamp dialog is built once through the scene's linked prefab and reused.
			GameObject go = scene.CreateLinkPrefab("HomeStamp");
			m_Stamp = go.GetComponent<HomeStampController>();
		}
		if (m_Stamp != null) {
			m_Stamp.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
			m_Stamp.Open();
			// The completion callback runs the battle-return check, which also schedules the
			// scroll resume.
			m_Stamp.SetData(m_ServerData.stampData, BattleReturnCheckAfterStamp);
		}
	}

	/// <summary>
	/// WebViewの生成.
	/// </summary>
	/// <param name="url">URL</param>
	private void CreateDialogWebView(string url)
	{
		// Same lazy build as the info view, but from the home prefab and with an empty title.
		if(m_DialogWebView == null) {
			string path = "Prefabs/Home/WebViewDialog";
			GameObject prefab = CMNResources.Load(path) as GameObject;
			if (prefab != null) {
				GameObject gmo = CMNUtil.InstantiatePrefub(prefab, "WebViewDialog", transform.parent);
				gmo.transform.localScale = Vector3.one;
				if (gmo != null) {
					gmo.SetLayer(transform.gameObject.layer);
					m_DialogWebView = gmo.GetComponent<WebViewDialog>();
				}
			}
		}

		if(m_DialogWebView != null) {
			m_DialogWebView.SetData(url, string.Empty, null);
			m_DialogWebView.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
			m_DialogWebView.Open();
		}
	}

	/// <summary>
	/// オプション画面の生成.
	/// </summary>
	private void CreateOption()
	{
		// Built once and reused; each call reopens it in app-menu mode.
		if(m_Option == null) {
			AppScene		scene = SceneBase.Instance as AppScene;
			GameObject go = scene.CreateLinkPrefab("CmnOptionMenu");
			m_Option = go.GetComponent<OptionMenuDialogController>();
		}
		if (m_Option != null) {
			m_Option.Open();
			m_Option.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
			m_Option.SetData(OptionMenuDialogController.eOptionType.eAppMenu);
		}
	}

	/// <summary>
	/// お知らせの処理を行う.
	/// </summary>
	public void SetNotice()
	{
	}

	/// <summary>
	/// ホーム画面のお知らせを設定.
	/// </summary>
	private void SetHomeMarquee()
	{
		MarqueeWidget marquee = WidgetEngine.GetWidget<MarqueeWidget>();

		if (marquee == null || m_ServerData == null) {
			return;
		}

		// データの取得条件を確認する.
		bool			isCompleteTraining = false;
		bool			isCompleteMoneyMatch = false;
		bool			isCompleteMissionExists = false;
		bool			isNewMailExists = false;

		// A single team that has finished training or a money match is enough to set each flag.
		if (RuntimeData.dictTeamDataCache != null) {
			foreach (TeamData data in RuntimeData.dictTeamDataCache.Values) {
				if (data == null) {
					continue;
				}
				isCompleteTraining |= data.IsCompleted;
				isCompleteMoneyMatch |= (data.moneyMatchInfo != null && data.moneyMatchInfo.isComplete);
			}
		}

		if (m_ServerData.missionData != null &&
			m_ServerData.missionData.receipt != null) {
			foreach (MissionData data in m_ServerData.missionData.receipt) {
				if (data.mission_status_id == 0) {
					isCompleteMissionExists = true;
				}
			}
		}

		isNewMailExists = (m_ServerData.mailData != null) && (m_ServerData.mailData.mail_num > 0);

		// Texts are added in a fixed order: missions, training, money match, mail, then the
		// default text, which is always added. With only new mail, the marquee holds two entries.
		marquee.Clear();

		// 条件により表示テキストを設定.
		if (isCompleteMissionExists) {
			marquee.AddText(TextData.GetText("Marquee", 500004));
		}

		//ロードボタン表示
		if (isCompleteTraining) {
			marquee.AddText(TextData.GetText("Marquee", 500003));
		}

		//買収ボタン表示
		if (isCompleteMoneyMatch) {
			marquee.AddText(TextData.GetText("Marquee", 500002));
		}

		//メール表示
		if (isNewMailExists) {
			marquee.AddText(TextData.GetText("Marquee", 500001));
		}

		marquee.AddText(TextData.GetText("Marquee", 500000));
	}

	private void PlaySeNotice()
	{
		// データの取得条件を確認する.
		bool			isCompleteTraining = false;
		bool			isCompleteMoneyMatch = false;
		bool			isCompleteMissionExists = false;
		bool			isNewMailExists = false;
		bool			shouldPlaySe = false;

		// Uses the same checks as SetHomeMarquee, plus friend requests and free gacha.
		if (RuntimeData.dictTeamDataCache != null) {
			foreach (TeamData data in RuntimeData.dictTeamDataCache.Values) {
				if (data == null) {
					continue;
				}
				isCompleteTraining |= data.IsCompleted;
				isCompleteMoneyMatch |= (data.moneyMatchInfo != null && data.moneyMatchInfo.isComplete);
			}
		}

		if (m_ServerData.missionData != null &&
			m_ServerData.missionData.receipt != null) {
			foreach (MissionData data in m_ServerData.missionData.receipt) {
				if (data.mission_status_id == 0) {
					isCompleteMissionExists = true;
				}
			}
		}

		isNewMailExists = (m_ServerData.mailData != null) && (m_ServerData.mailData.mail_num > 0);

		// Each condition counts only when it becomes true. Example: mail present on two SetData
		// calls in a row plays the sound the first time only.
		if (isCompleteMissionExists && (m_IsCompleteMissionExists == false)) {
			shouldPlaySe = true;
		}
		m_IsCompleteMissionExists = isCompleteMissionExists;

		if (isCompleteTraining && (m_IsTrainingFinish == false)) {
			shouldPlaySe = true;
		}
		m_IsTrainingFinish = isCompleteTraining;

		if (isCompleteMoneyMatch && (m_IsMoneyMatchFinish == false)) {
			shouldPlaySe = true;
		}
		m_IsMoneyMatchFinish = isCompleteMoneyMatch;

		if (isNewMailExists && (m_IsNewMailExists == false)) {
			shouldPlaySe = true;
		}
		m_IsNewMailExists = isNewMailExists;


		if (RuntimeData.RequestFriendNum > 0 && m_IsRequestFriend == false) {
			shouldPlaySe = true;
		}
		m_IsRequestFriend = RuntimeData.RequestFriendNum > 0;


		if (RuntimeData.FreeGacha && m_IsFreeGacha == false) {
			shouldPlaySe = true;
		}
		m_IsFreeGacha = RuntimeData.FreeGacha;

		// At most one sound plays per call, however many conditions became true.
		if (shouldPlaySe) {
			ElveVia.SEPlayer.PlayOneShot("se_001_notice");
		}
	}

	/// <summary>
	/// スクロールの停止.
	/// </summary>
	public void PressScroll()
	{
		// Called when a banner item is pressed.
		m_IsScroll = true;
	}

	/// <summary>
	/// スクロールの再開.
	/// </summary>
	public void ReleaseScroll()
	{
		// Starting a new resume timer supersedes any earlier one, so that only one resume timer
		// takes effect.
		StartCoroutine(ReleaseScrollWait());
	}

	/// <summary>
	/// スクロールの再開.
	/// </summary>
	System.Collections.IEnumerator ReleaseScrollWait()
	{
		// Example with a 1.5 s wait: releases at 0 s and 1 s take serials 1 and 2. The first wakes
		// at 1.5 s and exits; the second resumes scrolling at 2.5 s.
		int serial = ++m_ReleaseScrollSerial;
		yield return new WaitForSeconds(m_ScrollWaitTime);

		if (serial != m_ReleaseScrollSerial) {
			yield break;
		}

		m_IsScroll = false;
		// The negated adapter ScrollValue keeps auto-scroll going from where the user dragged.
		m_PosBanner.y = -m_Adapter.ScrollValue;
	}

	/// <summary>
	/// お知らせの要求を行う.
	/// </summary>
	private void RequestNotice()
	{
		// home/Notice
		HttpRequestManager.Request(HttpRequestDefine.HOME_NOTICE, null, ResponseNotice);
	}

	/// <summary>
	/// お知らせの受け取りを行う.
	/// </summary>
	/// <param name="response">受け取るデータ.</param>
	private void ResponseNotice(HttpMsgPackRequest response)
	{
		// The notice widget is filled and enabled only on a successful response with data.
		if (response.isSuccess) {
			CMNDebug.Log("成功 home/Notice");

			var	reponseData = response.GetResponseData<ResponseData_Notice>();
			if (reponseData != null) {
				var	noticeWidget = WidgetEngine.GetWidget<NoticeWidget>();
				if (noticeWidget != null) {
					noticeWidget.SetData(reponseData.info);
					noticeWidget.Enable();
				}
			}
		}
	}

	/// <summary>
	/// INデータ取得が完了したらOpenが呼ばれるので、その前に戦闘中かどうかを確認する.
	/// </summary>
	private void BattleReturnCheckAfterStamp()
	{
		// Runs when the stamp dialog finishes.
		BattleReturnCheck();
	}

	/// <summary>
	/// 戦闘中かどうかを確認して必要なら戦闘シーンに移動する.
	/// </summary>
	public bool BattleReturnCheck()
	{
		// The battle init save is loaded once and cached.
		if(!SaveDataAccessor<SDBattleInitData>.IsLoaded) {
			SaveDataAccessor<SDBattleInitData>.Load();
		}
		SDBattleInitData	sdBattle = SaveDataAccessor<SDBattleInitData>.Data;
		// Example: a saved battle_id of 12 while CurrentBattleId is 0 counts as not in battle. The
		// saved data is then deleted and scrolling resumes.
		if(sdBattle.initData == null || sdBattle.initData.battle_id < 1 || sdBattle.initData.battle_id != RuntimeData.CurrentBattleId) {
			// 戦闘中でなかった＝セーブデータをクリアしておく.
			StartCoroutine(ReleaseScrollWait());
			RuntimeData.CurrentBattleId = 0;
			SaveDataAccessor<SDBattleInitData>.Delete();
			return false;
		}

		CMNDebug.Log("event_type:" + sdBattle.initData.event_type + "  text_id:" + sdBattle.initData.event_close_comeback_text_id);
		CMNDebug.Log("集計終了:" + sdBattle.initData.event_sum_up_close_time + "  現在時刻:" + CMNUtil.nowTime);
		CMNDebug.Log("差分:" + (CMNUtil.nowTime - sdBattle.initData.event_sum_up_close_time));	// 32400

		// どんなイベントでも集計終了時刻が現在時刻＋９時間よりも小さく、追加テキストが0以上だったら追加テキストを出す.
		string	addText = string.Empty;
		// Example: now 1000 and close time 30000 gives 30000 < 33400. The extra text is added if
		// the event type and text id are also above 0.
		if(sdBattle.initData.event_type > 0 && sdBattle.initData.event_sum_up_close_time < CMNUtil.nowTime + 32400 && sdBattle.initData.event_close_comeback_text_id > 0) {
			addText = TextData.GetText("Home", sdBattle.initData.event_close_comeback_text_id);
		}

		// 戦闘中だった
		StartCoroutine(BattleReturnDialog(sdBattle.initData.battle_id, addText));
		return true;
	}

	/// <summary>
	/// 戻るじゃなく再度やるのでないか確認のダイアログ.
	/// </summary>
	/// <returns>The return dialog.</returns>
	/// <param name="_battleId">Battle identifier.</param>
	/// <param name="_addText">Additional text.</param>
	IEnumerator BattleReturnDialog(int _battleId, string _addText)
	{
		// Setting the id here makes a later BattleReturnCheck match the saved battle.
		RuntimeData.CurrentBattleId = _battleId;	// チームデータ更新による再度IN.
		GameObject	panel = SceneBase.Instance.Panel2D();
		AppDialog	dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "battle_return_dialog",
			(panel != null) ? panel.transform : null);
		dialog.ButtonFunction = BattleReturnDialogAnswer;
		// Picks the SetData overload that includes the extra line only when there is one.
		if(_addText == string.Empty) {
			dialog.SetData(TextData.GetText("Home", 61201), TextData.GetText("Home", 61202), null);
		} else {
			dialog.SetData(TextData.GetText("Home", 61201), TextData.GetText("Home", 61202), _addText, null);
		}
		dialog.SetButtonText(TextData.GetText("System", 10135), TextData.GetText("System", 10134));
		dialog.Open();
		// Waits each frame until the dialog has fully closed before resuming the scroll.
		while(dialog.IsOpen || dialog.IsClosing) {
			yield return null;
		}

		StartCoroutine(ReleaseScrollWait());
	}

	/// <summary>
	/// ダイアログの判定.
	/// </summary>
	/// <param name="result">はい：1、キャンセル：2.</param>
	private void BattleReturnDialogAnswer(int result)
	{
		// Only 1 re-enters the battle; any other result resigns the current battle.
		if(result == 1) {
			// はい（選択したルームで戻ります.）
			RuntimeData.ClearCacheTeamData();	// キャッシュデータクリア＝INで最新に.
			SceneBase.Instance.ChangeScene("Battle");
		} else {
			// キャンセル（曲を再度選択できます） 通信して戦闘を破棄しておく.
			RequestSingleBattleResign(RuntimeData.CurrentBattleId);
		}
	}

	/// <summary>
	/// シングル戦離脱を要求する.
	/// </summary>
	/// <param name="battle_id">Battle identifier.</param>
	private void RequestSingleBattleResign(int battle_id)
	{
		RequestData_HomeSingleBattleResign	requestData = new RequestData_HomeSingleBattleResign();
		// The request carries the current user id and the given battle id.
		requestData.user_id = RuntimeData.UserId;
		requestData.battle_id = battle_id;
		HttpRequestManager.Request(HttpRequestDefine.HOME_SINGLE_BATTLE_RESIGN, requestData, ResponseSingleBattleResign);
	}

	/// <summary>
	/// シングル戦離脱の応答を受け取る.
	/// </summary>
	/// <param name="response">受け取るデータ.</param>
	private void ResponseSingleBattleResign(HttpMsgPackRequest response)
	{
		// Local battle state is cleared on any successful HTTP response, even if the body then
		// reports a failed result.
		if(response.isSuccess) {
			// ローカルのINデータをクリアしておく.
			SaveDataAccessor<SDBattleInitData>.Delete();
			RuntimeData.CurrentBattleId = 0;

			ResponseData_HomeSingleBattleResign	responseData = response.GetResponseData<ResponseData_HomeSingleBattleResign>();
			// ユニットのコンディションを変更しておく.
			if(responseData == null || !responseData.isSuccess || !responseData.result || responseData.unit_data == null) {
				return;
			}

			// Each returned unit gets condition_next_sec set to 1 before being merged into the
			// unit cache. The team menu is then refreshed to show it.
			foreach(UnitConditionUpdateData unitData in responseData.unit_data) {
				if(unitData != null) {
					unitData.condition_next_sec = 1;
				}
			}
			TeamUnitCollectionConverter.UpdateUnitConditionData(RuntimeData.dictUnitDataCache, responseData.unit_data);
			TeamMenuWidget	teamMenu = WidgetEngine.GetWidget<TeamMenuWidget>();
			if(teamMenu != null) {
				teamMenu.Refresh();
			}
		}
	}
	#endregion	// ==== イベント ====
}
