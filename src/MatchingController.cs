/*
 * Shows the pre-battle screen with the player's club against an opponent: at once for offline
 * kinds, or after waiting on the server for a match. The public setup calls store the content
 * kind, both clubs and a completion callback. Matching kinds show a waiting label and poll once
 * per second; when a match arrives they play the VS clips, send the formation and poll again until
 * the battle starts. The other kinds play the VS clips after the window opens, then create a room
 * or call the callback directly. One shared PollingRequest carries the parameters and the finish
 * flag for both polls and for cancellation.
 */
using ElveVia;
using System;
using System.Collections;
using Cosmicball;
using UnityEngine;

/// <summary>
/// マッチング画面処理クラス
/// </summary>
public class MatchingController : AppWindowBase
{
	/// <summary>
	/// コンテンツ種別
	/// </summary>
	public enum Conduct
	{
		/// <summary>
		///シングル
		/// </summary>
		Single,
		/// <summary>
		/// シーズンシングル
		/// </summary>
		ScheduledSingle,
		/// <summary>
		/// フリーマッチ
		/// </summary>
		FreeMatching,
		/// <summary>
		/// レートマッチ
		/// </summary>
		RatingMatching,
		/// <summary>
		/// フレンドマッチ
		/// </summary>
		FriendMatching,
		/// <summary>
		/// イベント
		/// </summary>
		EventMatching,
		/// <summary>
		/// プレミアムサブスクマッチ
		/// </summary>
		MoneyMatching,
		/// <summary>
		/// チュートリアル
		/// </summary>
		Tutorial,
		/// <summary>
		/// シャドウマッチ
		/// </summary>
		EventShadowMatching,
	}

	/// <summary>
	/// マッチング是非ポーリング待機
	/// </summary>
	private const float REQUEST_INTERVAL_SEC = 1.0f;

	/// <summary>
	/// Seconds allowed before a successful reply that has not started the battle triggers the
	/// polling error dialog. Measured with Time.time from the moment ready polling begins.
	/// </summary>
	private const float TimeOutWaitReadyPolling = 10f;

	/// <summary>
	/// マッチング
	/// </summary>
	[SerializeField, DisplayName("マッチング")]
	private GameObject m_ObjMatching;

	/// <summary>
	/// UpdateMatchingText rewrites this label on each poll, adding up to three trailing dots.
	/// </summary>
	[DisplayName("マッチング(Label)"), SerializeField]
	private CMNUILabel m_LabelMatching;

	/// <summary>
	/// VS
	/// </summary>
	[SerializeField, DisplayName("VS")]
	private GameObject m_ObjVS;

	/// <summary>
	/// BG
	/// </summary>
	[SerializeField, DisplayName("BG")]
	private GameObject m_ObjBG;

	/// <summary>
	/// 自側
	/// </summary>
	[BeginGroup("自側")]
	[SerializeField]
	private GameObject m_ObjOwn;

	/// <summary>
	/// 自チーム
	/// </summary>
	[SerializeField]
	private ClubGadget m_OwnClub;

	/// <summary>
	/// 自チーム：天地
	/// </summary>
	[EndGroup]
	[SerializeField]
	private TwoSidesGadget m_OwnTwoSides;

	/// <summary>
	/// 対戦相手側
	/// </summary>
	[BeginGroup("相手側")]
	[SerializeField]
	private GameObject m_ObjRival;

	/// <summary>
	/// 対戦相手チーム
	/// </summary>
	[SerializeField]
	private ClubGadget m_RivalClub;

	/// <summary>
	/// 対戦相手チーム：天地
	/// </summary>
	[EndGroup]
	[SerializeField]
	private TwoSidesGadget m_RivalTwoSides;

	/// <summary>
	/// 両チーム情報
	/// </summary>
	[DisplayName("ClubInfo"), SerializeField]
	private GameObject m_ObjClubInfo;

	/// <summary>
	/// イラスト用オブジェクト
	/// </summary>
	[SerializeField, DisplayName("イラスト用オブジェクト")]
	private GameObject m_ObjIllust;

	/// <summary>
	/// エンブレム用エフェクト
	/// </summary>
	[DisplayName("エンブレム用エフェクト"), SerializeField]
	private GameObject[] m_ObjEmblemEffects;

	/// <summary>
	/// 直近結果(オフ対戦)
	/// </summary>
	[DisplayName("最新10戦の結果"), SerializeField]
	private GameObject m_ObjResult;

	/// <summary>
	/// PVP情報
	/// </summary>
	[DisplayName("PVPの情報"), SerializeField]
	private MatchingPvpInfoGadget m_PvpGadget;

	/// <summary>
	/// コンテンツ種別
	/// </summary>
	private MatchingController.Conduct m_Conduct;

	/// <summary>
	/// 自データ：クラブ
	/// </summary>
	private ClubData m_OwnClubData;

	/// <summary>
	/// 対戦相手データ：クラブ
	/// </summary>
	private ClubData m_RivalClubData;

	/// <summary>
	/// 次に行う処理の関数
	/// </summary>
	private Action<EntryData[]> m_FuncNext;

	/// <summary>
	/// ポーリング時の文字付加文字カウント
	/// </summary>
	private int m_PollingCount;

	/// <summary>
	/// エントリーデータ：リスト
	/// </summary>
	private EntryData[] m_EntryArray = null;

	/// <summary>
	/// Read only by the scheduled-single room request. Plain Single sends 0 instead, so a value
	/// left from an earlier setup is not used there.
	/// </summary>
	private int m_SelectAreaID;
	/// <summary>
	/// Sent by every room-creation request except Tutorial. The three SetData* wrappers set it
	/// before calling SetData.
	/// </summary>
	private int m_SelectStageID;
	/// <summary>
	/// Read only when an EventMatching room is created.
	/// </summary>
	private int m_SelectEventID;
	/// <summary>
	/// Stops a second formation-update response from starting another ready poll. It is cleared
	/// when ready polling fails or times out, and when a cancel is confirmed.
	/// </summary>
	private bool m_ReadyWait;
	/// <summary>
	/// Passed unchanged into the single and event room requests.
	/// </summary>
	private int[] m_BoostItemID;
	/// <summary>
	/// Cached in Awake. When it is null, Performance skips every clip; the non-matching kinds wait
	/// three seconds instead.
	/// </summary>
	private Animation m_AnimationVS;
	/// <summary>
	/// Public field that the IsPerformanceEnd property also exposes. It is false while Performance
	/// runs and becomes true after Performance's last frame.
	/// </summary>
	public bool m_IsPerformanceEnd;
	/// <summary>
	/// Shared by matching polling, ready polling and cancellation. The parameter factories write
	/// param, the responses clear isRequest, and the error, cancel and finish paths set isFinish to
	/// stop polling.
	/// </summary>
	private PollingRequest m_PollingRequest = new PollingRequest(null, false);
	/// <summary>
	/// Baseline that ResponseWaitReadyPolling compares against for the timeout.
	/// </summary>
	private float m_FirstRequestWaitReadyPollingTime;

	/// <summary>
	/// マッチングコンテンツなのか？
	/// </summary>
	private bool IsMatching
	{
		get
		{
			// Every Conduct not listed in the cases returns true, so only FreeMatching,
			// RatingMatching and FriendMatching wait on the server for an opponent.
			switch (m_Conduct)
			{
			case MatchingController.Conduct.Single:
			case MatchingController.Conduct.ScheduledSingle:
			case MatchingController.Conduct.EventMatching:
			case MatchingController.Conduct.MoneyMatching:
			case MatchingController.Conduct.Tutorial:
			case MatchingController.Conduct.EventShadowMatching:
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// 演出完了したか？
	/// </summary>
	public bool IsPerformanceEnd { get { return m_IsPerformanceEnd; } }

	/// <summary>
	/// UIWindowConductorから呼ばれるので、明示的に宣言
	/// </summary>
	/// <param name="param"></param>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// Looks for a child named CancelButton in the linked prefab and, if one is found, sets its
		// label from the System text table. Without that child nothing changes.
		CmnButton buttonCancel = null;
		if (param.SetComponentToObjectWithNameCheck(ref buttonCancel, "CancelButton"))
		{
			buttonCancel.SafeText(TextData.GetText("System", 10103));
		}
	}

	/// <summary>
	/// Runs before any setup call. It caches the VS Animation, assigns the BG layer and hides the
	/// waiting view.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		if(m_ObjVS != null){
			m_AnimationVS = m_ObjVS.GetComponent<Animation>();
		}

		if (null != m_ObjBG)
		{
			m_ObjBG.SetLayer(LayerMask.NameToLayer("BG"));
		}
		m_ObjMatching.SafeActive(false);
		if ( m_ObjClubInfo != null ) {
			// Club info and illustration start 1000 units below the origin and stay off-screen
			// until Performance moves them to zero just before their clips.
			m_ObjClubInfo.transform.localPosition =  new Vector3(0f, -1000f, 0f);
		}
		if ( m_ObjIllust != null ) {
			m_ObjIllust.transform.localPosition =  new Vector3(0f, -1000f, 0f);
		}

		// Registering AfterOpen means the non-matching VS sequence starts only once the window has
		// opened, not when the data is set.
		OpenFunction = AfterOpen;
	}

	/// <summary>
	/// シングル用データのセットアップ
	/// </summary>
	/// <param name="own">自チームデータ</param>
	/// <param name="rival">対戦相手チームデータ</param>
	/// <param name="func">終了時処理</param>
	/// <param name="stage_id">ステージID</param>
	/// <param name="boost_ids">ブースト補助アイテムIDリスト</param>
	public void SetDataSingle(ClubData own, ClubData rival, Action<EntryData[]> func, int stage_id, int[] boost_ids)
	{
		// Stage and boost IDs are read later, when RequestCreateRoom runs after the VS clips. They
		// must be set before that point, not before SetData.
		m_SelectStageID = stage_id;
		m_BoostItemID = boost_ids;
		SetData(Conduct.Single, own, rival, func);
	}

	/// <summary>
	/// シーズンシングル用データのセットアップ
	/// </summary>
	/// <param name="own">自チームデータ</param>
	/// <param name="rival">対戦相手チームデータ</param>
	/// <param name="func">終了時処理</param>
	/// <param name="area_id">シーズンシングルエリアID</param>
	/// <param name="stage_id">ステージID</param>
	public void SetDataScheduledSingle(ClubData own, ClubData rival, Action<EntryData[]> func, int area_id, int stage_id, int[] boost_ids)
	{
		// Fields persist on the component, so values a later setup does not write keep what an
		// earlier setup stored.
		m_SelectAreaID = area_id;
		m_SelectStageID = stage_id;
		m_BoostItemID = boost_ids;
		SetData(Conduct.ScheduledSingle, own, rival, func);
	}

	/// <summary>
	/// イベントNPC戦用データのセットアップ
	/// </summary>
	/// <param name="own">自チームデータ</param>
	/// <param name="rival">対戦相手チームデータ</param>
	/// <param name="func">終了時処理</param>
	/// <param name="event_id">イベントID</param>
	/// <param name="stage_id">ステージID</param>
	public void SetDataEventNpc(ClubData own, ClubData rival, Action<EntryData[]> func, int event_id, int stage_id, int[] boost_ids)
	{
		// Stored as EventMatching, which IsMatching treats as non-matching. The VS layout
		// therefore shows at once, and an NPC room request carrying this event ID follows the
		// animation.
		m_SelectEventID = event_id;
		m_SelectStageID = stage_id;
		m_BoostItemID = boost_ids;
		SetData(Conduct.EventMatching, own, rival, func);
	}

	/// <summary>
	/// 各種データのセットアップ
	/// </summary>
	/// <param name="conduct">コンテンツ種別</param>
	/// <param name="own">自チームデータ</param>
	/// <param name="rival">対戦相手チームデータ</param>
	/// <param name="func">終了時処理</param>
	public void SetData(Conduct conduct, ClubData own, ClubData rival, Action<EntryData[]> func)
	{
		this.SettingWidget(string.Empty, string.Empty);

		// Must be assigned before the private SetData, which reads m_Conduct to choose the gadget
		// mode and whether the results panel shows.
		m_Conduct = conduct;
		m_FuncNext = func;
		this.SetData(own, rival);

		// Matching kinds keep the VS layout hidden and start polling now; the VS sequence starts
		// from the match response. Other kinds show the VS layout and wait for AfterOpen.
		if (IsMatching)
		{
			m_ObjMatching.SafeActive(true);
			m_ObjVS.SafeActive(false);
			RequestWaitMatchingPolling();
		}
		else
		{
			m_ObjMatching.SafeActive(false);
			m_ObjVS.SafeActive(true);
		}
	}

	/// <summary>
	/// Used once the server has paired the players. It fills the club views from each entry's club
	/// data, then the PvP panel if one is assigned.
	/// </summary>
	private void SetData(EntryData own, EntryData rival)
	{
		this.SetData(own.club_data, rival.club_data);

		if (m_PvpGadget != null)
		{
			m_PvpGadget.SetData(own, rival);
		}

		if (m_OwnTwoSides != null)
		{
			// Runs after the ClubData overload forced own to true and rival to false. A group_no
			// of 1 selects the true side; any other value selects the false side.
			m_OwnTwoSides.Switching(1 == own.group_no);
		}
		if (m_RivalTwoSides != null)
		{
			m_RivalTwoSides.Switching(1 == rival.group_no);
		}
	}

	/// <summary>
	/// Stores both clubs for Performance and CreateFormationData. Free and rating matches use the
	/// Matching gadget mode and show the recent-results panel. Every other kind, FriendMatching
	/// included, uses Single mode and hides that panel.
	/// </summary>
	private void SetData(ClubData own, ClubData rival)
	{
		m_OwnClubData = own;
		m_RivalClubData = rival;
		var conduct = ClubGadget.Conduct.Single;
		if (m_Conduct == Conduct.FreeMatching || m_Conduct == Conduct.RatingMatching)
		{
			conduct = ClubGadget.Conduct.Matching;
			m_ObjResult.SafeActive(true);
		}
		else
		{
			m_ObjResult.SafeActive(false);
		}
		if (m_OwnClub != null)
		{
			m_OwnClub.SetData(conduct, own);
		}
		if (m_OwnTwoSides != null)
		{
			m_OwnTwoSides.Switching(true);
		}

		if (m_RivalClub != null)
		{
			m_RivalClub.SetData(conduct, rival);
		}
		if (m_RivalTwoSides != null)
		{
			m_RivalTwoSides.Switching(false);
		}

		var scene = (AppScene)SceneBase.Instance;
		scene.SetSideActive(false);
	}

	/// <summary>
	/// 演出開始待ち
	/// </summary>
	public void StartPerformance(VsScreenData screenData)
	{
		// A separate entry point that rebuilds the screen from a VsScreenData. It prefers entry
		// data, which also sets the PvP panel and sides, over bare club data; if neither pair is
		// complete, the earlier club data stays. It replaces neither m_FuncNext nor starts
		// polling, and for a matching kind AfterOpen does not start the animation.
		if (screenData == null) return;

		if (null != m_ObjBG)
		{
			m_ObjBG.SetLayer(LayerMask.NameToLayer("BG"));
		}

		m_Conduct = screenData.conduct;
		if (screenData.ownEntryData != null && screenData.rivalEntryData != null)
		{
			SetData(screenData.ownEntryData, screenData.rivalEntryData);
		}
		else if (screenData.ownClubData != null && screenData.rivalClubData != null)
		{
			SetData(screenData.ownClubData, screenData.rivalClubData);
		}
		m_IsPerformanceEnd = false;
		Open();
	}

	/// <summary>
	/// 演出開始の処理
	/// </summary>
	public void AfterOpen()
	{
		// Matching kinds are skipped here because ResponseWaitMatchingPolling starts Performance
		// itself once a match is found.
		if (!IsMatching)
		{
			StartCoroutine(Performance());
		}
	}

	/// <summary>
	/// Each clip is played, then the coroutine waits until isPlaying turns false plus one more
	/// frame. Matching kinds add VSMatching for free and rating matches and then send the
	/// formation. The other kinds either create a room or hand the entries to the callback.
	/// </summary>
	private IEnumerator Performance()
	{
		m_IsPerformanceEnd = false;
		// データセット時に対戦相手のデータをセットアップ
		var ownGadgetConduct = ClubGadget.Conduct.Single;
		// マッチングはフォーメーションの演出変えないとダメ！
		if (IsMatching)
		{
			ownGadgetConduct = ClubGadget.Conduct.Matching;
			SoundPlayer.StopBgm(0);
		}
		if (m_OwnClub != null)
		{
			// Both gadgets are refreshed with the mode chosen here, which can differ from the one
			// set at setup. For example, FriendMatching was given Single mode at setup but is
			// given Matching mode here.
			m_OwnClub.SetData(ownGadgetConduct, m_OwnClubData);
		}
		if (m_RivalClub != null)
		{
			m_RivalClub.SetData(ownGadgetConduct, m_RivalClubData);
		}

		// The VS sound plays before either branch, whether or not an Animation is present.
		SEPlayer.PlayOneShot("se_013_battle_vs",1.0f, 1.0f);
		if ( IsMatching ) {
			if(m_AnimationVS != null){
				// VsStart
				m_AnimationVS.Play("VSStart");
				// Checked once per frame. The extra yield after the loop leaves one frame between
				// clips, and the same pattern repeats for every clip.
				while (m_AnimationVS.isPlaying)
				{
					yield return null;
				}
				yield return null;
				// VSEntry
				if ( m_ObjIllust != null ) {
					// Revealed only now, so the illustration is not visible during the start clip.
					m_ObjIllust.transform.localPosition =  Vector3.zero;
				}
				m_AnimationVS.Play("VSEntry");
				while (m_AnimationVS.isPlaying)
				{
					yield return null;
				}
				yield return null;
				// VSInfo
				if ( m_ObjClubInfo != null ) {
					m_ObjClubInfo.transform.localPosition =  Vector3.zero;
				}
				// Emblem effects are switched on just before the info clip plays.
				foreach ( var gmo in m_ObjEmblemEffects ) {
					gmo.SafeActive(true);		
				}
				m_AnimationVS.Play("VSInfo");
				while (m_AnimationVS.isPlaying)
				{
					yield return null;
				}
				yield return null;

				// VSSides
				m_AnimationVS.Play("VSSides");
				while (m_AnimationVS.isPlaying)
				{
					yield return null;
				}
				yield return null;

				// VSComment
				m_AnimationVS.Play("VSComment");
				while (m_AnimationVS.isPlaying)
				{
					yield return null;
				}
				yield return null;

				// VSMatching
				if ( m_Conduct == Conduct.FreeMatching || m_Conduct == Conduct.RatingMatching ) {
					m_AnimationVS.Play("VSMatching");
					while (m_AnimationVS.isPlaying)
					{
						yield return null;
					}
					yield return null;
				}

				// VSWipeOut
				m_AnimationVS.Play("VSWipeOut");
				while (m_AnimationVS.isPlaying)
				{
					yield return null;
				}
				yield return null;
			}

			// Sent even when no Animation exists, with no fixed wait. The formation response is
			// what leads to ready polling.
			RequestUpdateFormation();
		}
		else
		{
			if(m_AnimationVS != null){
				// VsStart
				m_AnimationVS.Play("VSStart");
				while (m_AnimationVS.isPlaying)
				{
					yield return null;
				}
				yield return null;

				// VSEntry
				if ( m_ObjIllust != null ) {
					m_ObjIllust.transform.localPosition =  Vector3.zero;
				}
				m_AnimationVS.Play("VSEntry");
				while (m_AnimationVS.isPlaying)
				{
					yield return null;
				}
				yield return null;

				// VSInfo
				if ( m_ObjClubInfo != null ) {
					m_ObjClubInfo.transform.localPosition =  Vector3.zero;
				}
				foreach ( var gmo in m_ObjEmblemEffects ) {
					gmo.SafeActive(true);		
				}
				m_AnimationVS.Play("VSInfo");
				while (m_AnimationVS.isPlaying)
				{
					yield return null;
				}
				yield return null;

				// VSSides
				m_AnimationVS.Play("VSSides");
				while (m_AnimationVS.isPlaying)
				{
					yield return null;
				}
				yield return null;

				// VSComment
				m_AnimationVS.Play("VSComment");
				while (m_AnimationVS.isPlaying)
				{
					yield return null;
				}
				yield return null;

				// VSWipeOut
				m_AnimationVS.Play("VSWipeOut");
				while (m_AnimationVS.isPlaying)
				{
					yield return null;
				}
				yield return null;
			}
			else
			{
				// Without the Animation component the screen stays up for a fixed three seconds
				// before the room request or callback.
				yield return new WaitForSeconds(3.0f);
			}
			// These modes hand off to m_FuncNext without creating a room here. Single, scheduled
			// single, event NPC and Tutorial fall through to RequestCreateRoom.
			switch (m_Conduct)
			{
			case MatchingController.Conduct.MoneyMatching:
			case MatchingController.Conduct.EventShadowMatching:
				if (m_FuncNext != null)
				{
					m_FuncNext(m_EntryArray);
				}
				break;
			default:
				RequestCreateRoom();
				break;
			}
		}
		yield return null;
		// Set one frame after the request or callback is issued, so a true value does not mean the
		// server has replied.
		m_IsPerformanceEnd = true;
	}
	#region [ UI : ON_CLICK ]

	/// <summary>
	/// ON_CLICK : キャンセルボタンが押されたとき
	/// </summary>
	public void OnClickButtonCancel()
	{
		// Handled by RequestCancelEntry, which chooses the cancel request from the content kind.
		RequestCancelEntry();
	}
	#endregion

	#region [ REQUEST ]

	/// <summary>
	/// Arg数6固定のフォーメーション生成
	/// </summary>
	/// <returns>生成フォーメーション</returns>
	public int[] CreateFormationData()
	{
		// Always returns exactly six slots. Units past the sixth are ignored, and null units or
		// missing slots stay 0. For example, units with IDs 7, null, 9 and 12 give [7, 0, 9, 12,
		// 0, 0].
		var arr = new int[6];
		if (m_OwnClubData != null && m_OwnClubData.team != null && m_OwnClubData.team.unitArray != null)
		{
			for (int cnt = 0, l = m_OwnClubData.team.unitArray.Length; (cnt < 6 && cnt < l); ++cnt)
			{
				arr[cnt] = m_OwnClubData.team.unitArray[cnt] != null ? m_OwnClubData.team.unitArray[cnt].unit_id : default(int);
			}
		}
		return arr;
	}

	/// <summary>
	/// ルーム生成要求
	/// </summary>
	private void RequestCreateRoom()
	{
		// Input stays locked until ResponseCreateRoom unlocks it.
		SceneBase.Instance.LockInput();
		var req = new HttpRequest();
		object reqData = null;
		int[] formation = CreateFormationData();
		// Helper IDs are read from RuntimeData and sent unchanged with the single and event room
		// requests.
		int helpUserID = RuntimeData.HelperUserId;
		int helpUnitID = RuntimeData.HelperUnitId;

		switch (m_Conduct)
		{
		case MatchingController.Conduct.ScheduledSingle:
			// Scheduled single carries the area ID; plain Single reuses the same data type with
			// area 0.
			reqData = new RequestData_SingleModeCreateRoom(m_SelectAreaID, m_SelectStageID, m_OwnClubData.TeamId, formation, m_BoostItemID, helpUserID, helpUnitID);
			req = HttpRequestDefine.SINGLEMODE_CREATE_SCHEDULED_ROOM;
			break;

		case MatchingController.Conduct.EventMatching:
			reqData = new RequestData_EventCreateNpcRoom()
			{
				event_id = m_SelectEventID,
				select_stage_id = m_SelectStageID,
				select_team_no = m_OwnClubData.TeamId,
				unit_formation = formation,
				boost_ids = m_BoostItemID,
				help_user_id = helpUserID,
				help_unit_id = helpUnitID
			};
			req = HttpRequestDefine.EVENT_CREATE_NPC_ROOM;
			break;

		case MatchingController.Conduct.Tutorial:
			// Tutorial sends no request data, so reqData stays null.
			req = HttpRequestDefine.SINGLEMODE_CREATE_TUTORIAL_ROOM;
			break;

		case MatchingController.Conduct.Single:
		default:
			// Single and every kind not listed above use the plain single-room request.
			reqData = new RequestData_SingleModeCreateRoom(0, m_SelectStageID, m_OwnClubData.TeamId, formation, m_BoostItemID, helpUserID, helpUnitID);
			req = HttpRequestDefine.SINGLEMODE_CREATE_ROOM;
			break;
		}
		HttpRequestManager.Request(req, reqData, ResponseCreateRoom);
	}

	/// <summary>
	/// 新規ルーム生成応答
	/// </summary>
	/// <param name="response">応答パケット</param>
	/// <returns>なし</returns>
	private void ResponseCreateRoom(HttpMsgPackRequest response)
	{
		// Input is unlocked first, on either outcome. On success the battle ID is stored globally
		// before the callback runs. A transport failure returns to the SingleMode scene. A
		// delivered reply without isSuccess does nothing further.
		SceneBase.Instance.UnLockInput();
		if (response.isSuccess)
		{
			var recieveData = response.GetResponseData<ResponseData_SingleModeCreateRoom>();
			if (recieveData != null && recieveData.isSuccess)
			{
				RuntimeData.CurrentBattleId = recieveData.battle_id;
				if (m_FuncNext != null)
				{
					m_FuncNext(m_EntryArray);
				}
			}
		}
		else
		{
			var scene = (AppScene)SceneBase.Instance;
			scene.ChangeScene("SingleMode", null, true, true);
		}
	}

	/// <summary>
	/// Builds the label from the base text plus m_PollingCount dots, then advances the counter 0,
	/// 1, 2, 3 and back to 0. Over five calls the dots read none, one, two, three, then none again.
	/// </summary>
	private void UpdateMatchingText()
	{
		string check = string.Empty;
		if ( m_Conduct != Conduct.FriendMatching ) {
			check = TextData.GetText("Colosseum", 40050);
		} else {
			check = TextData.GetText("Colosseum", 40051);
		}

		for (int cnt = 0; cnt < m_PollingCount; ++cnt)
		{
			check += ".";
		}
		m_LabelMatching.SafeText(check);

		m_PollingCount = (2 < m_PollingCount) ? 0 : m_PollingCount + 1;
	}

	/// <summary>
	/// Reached when a match is reported with a battle ID of 0 or less. It stops polling, hides the
	/// connecting indicator and shows a close dialog whose button goes back in scene history.
	/// Friend matches use their own message pair.
	/// </summary>
	private void OnErrorBattleId()
	{
		// 処理中断
		m_PollingRequest.isFinish = true;
		HttpRequestManager.HideConnecting();

		// ダイアログ
		var objRoot = SceneBase.Instance.Panel2D();
		var dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "EntryNoMatchBattle", objRoot != null ? objRoot.transform : null);

		string text1 = string.Empty;
		string text2 = string.Empty;
		if ( m_Conduct != Conduct.FriendMatching ) {
			text1 = TextData.GetText("Colosseum", 41000);
			text2 = TextData.GetText("Colosseum", 41001);
		} else {
			text1 = TextData.GetText("Colosseum", 41002);
			text2 = TextData.GetText("Colosseum", 41003);
		}
		dialog.SetData(text1, text2, null);
		dialog.ButtonFunction = (result) =>
		{
			var scene = (AppScene)SceneBase.Instance;
			scene.ChangeBackHistory(true);
		};

		SEPlayer.PlayOneShot("se_062_warning", 1.0f, 1.0f);

		dialog.Open();
	}

	/// <summary>
	/// ポーリングエラー
	/// </summary>
	private void OnPollingError()
	{
		// 処理中断
		m_PollingRequest.isFinish = true;
		// Called on the ready-polling timeout. Unlike OnErrorBattleId, its dialog button leads
		// through ChangeSceneByConduct to the menu for the current content.
		HttpRequestManager.HideConnecting();

		// ダイアログ
		var objRoot = SceneBase.Instance.Panel2D();
		var dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "EntryNoMatchBattle", objRoot != null ? objRoot.transform : null);

		var text1 = TextData.GetText("Colosseum", 41004);
		var text2 = TextData.GetText("Colosseum", 41005);

		dialog.SetData(text1, text2, null);
		dialog.ButtonFunction = ChangeSceneByConduct;

		SEPlayer.PlayOneShot("se_062_warning", 1.0f, 1.0f);

		dialog.Open();
	}

	/// <summary>
	/// 画面遷移
	/// </summary>
	/// <param name="result">結果</param>
	private void ChangeSceneByConduct(int result)
	{
		var scene = (AppScene)SceneBase.Instance;
		var ccParam = new ColosseumScene.ColosseumCtrlParam();
		string sceneName = "Home";
		int initialSceneID = 0;
		// Defaults to Home with mode 0, which Tutorial also reaches. A friend match goes back to
		// whichever of Friend or Colosseum is active, first deleting the friend-battle steps from
		// history. If neither is active it also ends at Home.
		switch (m_Conduct)
		{
		case Conduct.Single:
		case Conduct.ScheduledSingle:
			sceneName = "SingleMode";
			initialSceneID = (int)SingleModeScene.SceneMode.Title;
			break;
		case Conduct.FreeMatching:
			sceneName = "Colosseum";
			initialSceneID = (int)ColosseumScene.SceneMode.FreeMatch;
			break;
		case Conduct.MoneyMatching:
			sceneName = "Colosseum";
			initialSceneID = (int)ColosseumScene.SceneMode.MoneyMatch;
			break;
		case Conduct.RatingMatching:
			sceneName = "Colosseum";
			initialSceneID = (int)ColosseumScene.SceneMode.RateMatch;
			break;
		case Conduct.FriendMatching:
			if (AppScene.ActiveSceneName == "Friend")
			{
				sceneName = "Friend";
				initialSceneID = (int)FriendScene.SceneMode.FriendPvP;
				scene.DeleteHistory("Friend", (int)FriendScene.SceneMode.FriendPvPHubBefore);
				scene.DeleteHistory("Friend", (int)FriendScene.SceneMode.FriendRequest);
				scene.DeleteHistory("Friend", (int)FriendScene.SceneMode.Friend);
				scene.DeleteHistory("Friend", (int)FriendScene.SceneMode.FriendPvPHub);
			}
			else if (AppScene.ActiveSceneName == "Colosseum")
			{
				sceneName = "Colosseum";
				initialSceneID = (int)ColosseumScene.SceneMode.FriendMatch;
				scene.DeleteHistory("Colosseum", (int)ColosseumScene.SceneMode.FriendsBattleSelect);
				scene.DeleteHistory("Colosseum", (int)ColosseumScene.SceneMode.FriendsBattleConfirm);
				scene.DeleteHistory("Colosseum", (int)ColosseumScene.SceneMode.FriendsBattleRecruiting);
				scene.DeleteHistory("Colosseum", (int)ColosseumScene.SceneMode.FriendMatch);
			}
			break;
		case Conduct.EventMatching:
			sceneName = "Colosseum";
			initialSceneID = (int)ColosseumScene.SceneMode.EventMatch;
			break;
		case Conduct.EventShadowMatching:
			sceneName = "Colosseum";
			initialSceneID = (int)ColosseumScene.SceneMode.EventShadow;
			break;
		default: break;
		}

		// 参照状態を解消
		RuntimeData.HelperUnit = null;
		// The helper reference is removed from RuntimeData and from both caches before the scene
		// changes.
		TeamUnitCollectionConverter.ReplaceHelperUnit(RuntimeData.dictTeamDataCache, RuntimeData.dictUnitDataCache, null);

		var param = new AppScene.SceneParam(initialSceneID, ccParam);
		scene.ChangeScene(sceneName, param, true, false);
	}

	/// <summary>
	/// The polling manager calls this on each request, so the battle ID is read fresh every time.
	/// Rating sends 2, friend 4, and free or any other kind 3. It returns the shared PollingRequest
	/// itself.
	/// </summary>
	private object RequestParamWaitMatchingPolling()
	{
		switch (m_Conduct)
		{
		case MatchingController.Conduct.RatingMatching:
			m_PollingRequest.param = new RequestData_ColosseumWaitMatchingPolling(2, RuntimeData.CurrentBattleId);
			break;
		case MatchingController.Conduct.FriendMatching:
			m_PollingRequest.param = new RequestData_ColosseumWaitMatchingPolling(4, RuntimeData.CurrentBattleId);
			break;
		case MatchingController.Conduct.FreeMatching:
		default:
			m_PollingRequest.param = new RequestData_ColosseumWaitMatchingPolling(3, RuntimeData.CurrentBattleId);
			break;
		}
		return m_PollingRequest;
	}

	/// <summary>
	/// The counter is reset and the label drawn once before the first reply. Clearing isFinish lets
	/// polling run again after a refused free-match cancel.
	/// </summary>
	private void RequestWaitMatchingPolling()
	{
		m_PollingCount = 0;
		UpdateMatchingText();
		if (m_PollingRequest != null)
		{
			m_PollingRequest.isFinish = false;
		}

		HttpRequestManager.PollingRequest(HttpRequestDefine.COLOSSEUM_WAIT_MATCHING_POLLING,
			REQUEST_INTERVAL_SEC,
			RequestParamWaitMatchingPolling,
			ResponseWaitMatchingPolling);
	}

	private void ResponseWaitMatchingPolling(HttpMsgPackRequest response)
	{
		// Cleared before any early return, so the in-flight state is reset even for ignored
		// replies.
		m_PollingRequest.isRequest = false;

		// A reply that arrives after a cancel or error is dropped, so it cannot start the VS
		// sequence.
		if (m_PollingRequest.isFinish)
		{
			CMNDebug.Log("Finish ResponseWaitMatchingPolling");
			return;
		}

		UpdateMatchingText();

		// A transport failure stops polling silently and leaves the waiting view shown. A reply
		// with is_matching false only advances the dots.
		if (response.isSuccess)
		{
			var recieveData = response.GetResponseData<ResponseData_ColosseumWaitMatchingPolling>();
			if (recieveData != null && recieveData.isSuccess)
			{
				if ( recieveData.is_matching ) {
					RuntimeData.CurrentBattleId = recieveData.battle_id;
					if ( recieveData.battle_id <= 0 ) {
						OnErrorBattleId();
						return;
					}

					m_EntryArray = recieveData.entry_users;
					EntryData ownEntryData = null;
					EntryData rivalEntryData = null;
					// Entries are split by comparing user_id with the local user. Any other
					// non-null entry becomes the rival; if there are several, the last one wins.
					foreach ( var entryData in m_EntryArray ) {
						if ( entryData != null ) {
							if ( entryData.user_id == RuntimeData.UserId ) {
								ownEntryData = entryData;
							} else {
								rivalEntryData = entryData;
							}
						}
					}

					m_ObjMatching.SafeActive(false);
					m_ObjVS.SafeActive(true);
					SetData(ownEntryData, rivalEntryData);

					if (null != m_ObjBG)
					{
						m_ObjBG.SetLayer(LayerMask.NameToLayer("BG"));
					}
					StartCoroutine(Performance());

					// Polling is stopped only after Performance has been started. Performance then
					// sends the formation, which leads on to the ready poll.
					m_PollingRequest.isFinish = true;
				} else {
					CMNDebug.Log("Wait ResponseWaitMatchingPolling");
				}
			}
		}
		else
		{
			m_PollingRequest.isFinish = true;
		}
	}

	/// <summary>
	/// Input stays locked until ResponseUpdateFormation unlocks it.
	/// </summary>
	private void RequestUpdateFormation()
	{
		SceneBase.Instance.LockInput();

		var formation = CreateFormationData();
		var reqData = new RequestData_ColosseumUpdateBattleFormation(RuntimeData.CurrentBattleId, formation);

		/// 要求送信
		HttpRequestManager.Request(HttpRequestDefine.COLOSSEUM_UPDATE_BATTLE_FORMATION,
			reqData, ResponseUpdateFormation);
	}

	private void ResponseUpdateFormation(HttpMsgPackRequest response)
	{
		SceneBase.Instance.UnLockInput();

		if (response.isSuccess)
		{
			var recieveData = response.GetResponseData<ResponseData_ColosseumUpdateBattleFormation>();
			if (recieveData != null && recieveData.isSuccess)
			{
				// Only the first successful update starts ready polling. A failed update just
				// unlocks input.
				if ( !m_ReadyWait ) {
					RequestWaitReadyPolling();
					m_ReadyWait = true;
				}
			}
		}
	}

	private object RequestParamWaitReadyPolling()
	{
		// Unlike the matching factory, this one also clears isFinish each time it builds a
		// request.
		m_PollingRequest.param = new RequestData_ColosseumWaitReadyPolling(RuntimeData.CurrentBattleId);
		m_PollingRequest.isFinish = false;
		return m_PollingRequest;
	}

	private void RequestWaitReadyPolling()
	{
		// Starting point for the timeout checked in ResponseWaitReadyPolling.
		m_FirstRequestWaitReadyPollingTime = Time.time;
		HttpRequestManager.PollingRequest(HttpRequestDefine.COLOSSEUM_WAIT_READY_POLLING,
			REQUEST_INTERVAL_SEC,
			RequestParamWaitReadyPolling,
			ResponseWaitReadyPolling);
	}

	private void ResponseWaitReadyPolling(HttpMsgPackRequest response)
	{
		m_PollingRequest.isRequest = false;

		if (response.isSuccess)
		{
			var recieveData = response.GetResponseData<ResponseData_ColosseumWaitReadyPolling>();
			if (recieveData != null && recieveData.isSuccess)
			{
				// 開始
				if (recieveData.is_start)
				{
					if (m_FuncNext != null)
					{
						// The callback receives the entries saved from the match response, not
						// data from this reply.
						m_FuncNext(m_EntryArray);
					}
					m_PollingRequest.isFinish = true;
					return;
				}
			}

			// Runs only after a successful response, so the timeout is checked on each reply, not
			// by a timer. With a 1 s interval and a 10 s limit, roughly ten replies pass before
			// the error dialog. A reply with is_start has already started the battle and returned.
			if ( TimeOutWaitReadyPolling < ( Time.time - m_FirstRequestWaitReadyPollingTime ) ) {
				m_PollingRequest.isFinish = true;
				m_ReadyWait = false;
				OnPollingError();
			}
		}
		else
		{
			// A transport failure stops polling without a dialog and clears m_ReadyWait, so a
			// later formation response could start ready polling again.
			m_PollingRequest.isFinish = true;
			m_ReadyWait = false;
		}
	}

	private void RequestCancelEntry()
	{
		// Polling is stopped before the cancel is sent, so a match reply arriving in between is
		// ignored.
		m_PollingRequest.isFinish = true;
		HttpRequestManager.HideConnecting();
		SceneBase.Instance.LockInput();
		switch (m_Conduct)
		{
		// The rating cancel carries no battle ID; the friend and free cancels send the current
		// one. Input stays locked until the cancel response.
		case MatchingController.Conduct.RatingMatching:
			/// 要求データ生成
			var reqData2 = new RequestData_ColosseumCancelRateMatch();
			/// 要求送信
			HttpRequestManager.Request(HttpRequestDefine.COLOSSEUM_CANCEL_RATE_MATCH, reqData2, ResponseCancelRateMatchEntry);
			break;
		case MatchingController.Conduct.FriendMatching:
			/// 要求データ生成
			var reqData3 = new RequestData_ColosseumCancelFriendMatch(RuntimeData.CurrentBattleId);
			/// 要求送信
			HttpRequestManager.Request(HttpRequestDefine.COLOSSEUM_CANCEL_FRIEND_MATCH, reqData3, ResponseCancelFriendMatchEntry);
			break;
		case MatchingController.Conduct.FreeMatching:
		default:
			/// 要求データ生成
			var reqData = new RequestData_ColosseumCancelFreeMatch(RuntimeData.CurrentBattleId);
			/// 要求送信
			HttpRequestManager.Request(HttpRequestDefine.COLOSSEUM_CANCEL_FREE_MATCH, reqData, ResponseCancelFreeMatchEntry);
			break;
		}
	}

	/// <summary>
	/// On a confirmed cancel it stops polling and goes back in scene history. If the server
	/// refuses, free matching alone resumes matching polling and shows the connecting indicator
	/// again.
	/// </summary>
	private void ResponseCancelFreeMatchEntry(HttpMsgPackRequest response)
	{
		SceneBase.Instance.UnLockInput();

		if (response.isSuccess)
		{
			var recieveData = response.GetResponseData<ResponseData_ColosseumCancelFreeMatch>();
			if (recieveData != null && recieveData.isSuccess)
			{
				if ( recieveData.is_canceld ) {
					CMNDebug.Log("Cancel Free Match");
					m_ReadyWait = false;
					if (m_PollingRequest != null)
					{
						m_PollingRequest.isFinish = true;
					}
					HttpRequestManager.HideConnecting();
					var scene = (AppScene)SceneBase.Instance;
					scene.ChangeBackHistory(true);
				} else {
					CMNDebug.Log("Error Cancel Free Match");
					m_PollingRequest.isFinish = false;
					RequestWaitMatchingPolling();
					HttpRequestManager.ShowConnecting();
				}
			}
		}
	}

	/// <summary>
	/// Same flow as the free-match handler, except that a refused cancel only logs and leaves
	/// polling stopped.
	/// </summary>
	private void ResponseCancelFriendMatchEntry(HttpMsgPackRequest response)
	{
		SceneBase.Instance.UnLockInput();

		if (response.isSuccess)
		{
			var recieveData = response.GetResponseData<ResponseData_ColosseumCancelFriendMatch>();
			if (recieveData != null && recieveData.isSuccess)
			{
				if ( recieveData.is_canceld ) {
					CMNDebug.Log("Cancel Friend Match");
					m_ReadyWait = false;
					if (m_PollingRequest != null)
					{
						m_PollingRequest.isFinish = true;
					}
					HttpRequestManager.HideConnecting();
					var scene = (AppScene)SceneBase.Instance;
					scene.ChangeBackHistory(true);
				} else {
					CMNDebug.Log("Error Cancel Friend Match");
				}
			}
		}
	}

	/// <summary>
	/// Same flow as the friend handler. A refused cancel or a failed transport leaves polling
	/// stopped and the waiting view shown.
	/// </summary>
	private void ResponseCancelRateMatchEntry(HttpMsgPackRequest response)
	{
		SceneBase.Instance.UnLockInput();

		if (response.isSuccess)
		{
			var recieveData = response.GetResponseData<ResponseData_ColosseumCancelRateMatch>();
			if (recieveData != null && recieveData.isSuccess)
			{
				if ( recieveData.is_canceld ) {
					CMNDebug.Log("Cancel Rate Match");
					m_ReadyWait = false;
					if (m_PollingRequest != null)
					{
						m_PollingRequest.isFinish = true;
					}
					HttpRequestManager.HideConnecting();
					var scene = (AppScene)SceneBase.Instance;
					scene.ChangeBackHistory(true);
				} else {
					CMNDebug.Log("Error Cancel Rate Match");
				}
			}
		}
	}

	#endregion
}
