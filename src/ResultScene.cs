/*
 * Shows the post-battle result screens. Start reads the scene parameters, and Create either sends
 * the battle result to the server or requests a tutorial result, waits, then picks the first
 * screen from the room type, event type and mission flags. ResponseInit copies the server reply
 * into m_ServerDara. Every Open* method reads m_ServerDara to fill its window, which is created on
 * first use. Button callbacks move between the point, rank and experience screens or leave for
 * SingleMode or Colosseum, and the Lobi dialogs offer to post the recorded video. m_requestCheck
 * is raised before each request and lowered in ResponseInit, whatever the outcome.
 */
using UnityEngine;
using System;
using System.Collections;
using ElveVia;
using LitJson;
using ElveVia.Extension;
using Cosmicball;

/** リザルトのプライベートメッセージ */
public partial class ResultScene : AppScene
{
    /// <summary>
    /// Holds the server's result reply; ResponseInit fills it, and Create, the Open* methods and
    /// the button callbacks read it.
    /// </summary>
    public class ResultSeverData
    {
        public bool											m_Win;
        public int											m_RoomType;
        public TeamData                                     m_Team;
        public ResultAfterUnitData[]       					m_NextUnitArray;
        public ResultItemData[]            					m_RewardArray;
        public ResultRankData              					m_RankData;
		public ResultStageMissionData						m_MissionData;
        public int         									m_Exp;
        public int         									m_ExpBonus;
        public int         									m_MoneyBonus;
        public int         									m_TransID;
        public int         									m_StageID;
        public int         									m_LevelLimit;
        public int         									m_ScheduleType;
        /// <summary>
        /// Stays -1 until ResponseInit writes mvp_unit_seq into it.
        /// </summary>
        public int         									m_MvpUnit = -1;
        public string       								m_LobiTitle = string.Empty;
        public string       								m_LobiCategory = string.Empty;
        public string       								m_LobiTag = string.Empty;
		public string												m_ReleaseAreaName = string.Empty;
		public ResultEventData								    m_EventData;
        public TalkStoryData                                story;
        public ResultUserLevelData                          m_UserLevelData;
        public StaminaData                                  m_AfterStaminaData;
        public FriendData                                   m_HelperData;
    }
    /** モード */
    public enum EMenu
    { 
		eTop = 0,
		/// <summary>
		/// eExp shares the value 0 with eTop, so the numbers Create assigns map as 1 ePoint, 3
		/// eMission, 7 eEventScore, 8 eEventSoulPoint and 10 eEventLeaguePoint.
		/// </summary>
		eExp = eTop,			// 経験値
        ePoint,					// ポイント
        eRank,					// ランキング
        eMission,				// ミッション
        eDropItem,				// ドロップアイテムインフォメーション
        eNewUnit,              // キャラクター追加
        eLobi,                  // Lobi確認ダイアログ
		eEventScore,			// イベントスコア
		eEventSoulPoint,		// イベントポイント(ソロ)
		eTutorial,				// チュートリアル
		eEventLeaguePoint,      // イベントポイント(パワーリーグ)
	}

    [DisplayName("デバッグの使用"), SerializeField]
    bool            m_ModeDebug = false;
    [BeginGroup("デバッグ(遷移先シーン)"), DisplayName("シングルエリア"), SerializeField]
    bool            m_TransArea = false;
    [DisplayName("シングルステージ"), SerializeField]
    bool            m_TransStage = false;
    [DisplayName("PVP"), SerializeField]
    bool            m_TransPvP = false;
	[DisplayName("クラブハウス"), SerializeField, EndGroup]
	bool			m_TransClub = false;
	[BeginGroup("デバッグ(ルームタイプ)"), DisplayName("シングル"), SerializeField]
    bool            m_RoomSingle = false;
    [DisplayName("PVP"), SerializeField]
    bool            m_RoomPvP = false;
    [DisplayName("フリー"), SerializeField]
    bool            m_RoomFree = false;
    [DisplayName("マニー"), SerializeField, EndGroup]
    bool            m_RoomMoney = false;
    [DisplayName("ミッション全クリア"), SerializeField]
    bool            m_AllMission = false;
    [BeginGroup("デバッグ(報酬アイテム)"), DisplayName("ドロップアイテム"), SerializeField]
    bool            m_DropItem = false;
    [DisplayName("初回クリア報酬"), SerializeField, EndGroup]
    bool            m_FirstItem = false;
    [BeginGroup("ドロップアイテムレアリティ"), DisplayName("レア"), SerializeField, EndGroup]
    bool            m_RaritySR = false;

	//! 獲得報酬理由
	public enum EReasonType
	{
		eFirstClear,		// 初回報酬
		eSingleNpcDrop,		// NPCドロップアイテム
		eMissionReward,		// ミッション報酬
	}

    /// <summary>
    /// Each reason ID equals the matching EReasonType value plus one, e.g. eMissionReward (2) pairs
    /// with 3.
    /// </summary>
    public const int REASON_ID_FIRSTCLEAR_REWARD = 1;
    public const int REASON_ID_SINGLE_NPC_DROP = 2;
    public const int REASON_ID_STAGE_MISSION_REWARD = 3;

    /// <summary>
    /// Created up front; ResponseInit overwrites its fields in place when the reply succeeds.
    /// </summary>
    public ResultSeverData m_ServerDara = new ResultSeverData();
    /// <summary>
    /// Replaced in Start by the control parameter stored in the scene parameters, when one exists.
    /// </summary>
    public ResultCtrlParam m_CtrlParam = new ResultCtrlParam();
    /// <summary>
    /// Each window controller below is created by its Open* method on first use and reused
    /// afterwards.
    /// </summary>
    private ResultExpController                 m_CtrlExp;
    private ResultRewardController				m_CtrlReward;
    private ResultPointController				m_CtrlPoint;
	private ResultRankController				m_CtrlRank;
	private ResultMissionContoroller			m_CtrlMission;
    private ResultDropRewardContoroller         m_CtrlDrop;
	private GachaNewUnitContoroller				m_NewUnit;
    private AppDialog                           m_Dialog;
    private AppDialog                           m_DialogClose;
    private ResultEventScoreController          m_CtrlEventScore;
    private ResultEventSoulPointController      m_CtrlSoulEventPoint;
    private ResultEventLeaguePointController    m_CtrlLeagueEventPoint;
}

/** リザルトの制御パラメータ */
public partial class ResultScene
{
    /// <summary>
    /// Start stores this object in the scene parameters, and OpenDropItem and OpenNewUnit read and
    /// write it.
    /// </summary>
    public class ResultCtrlParam : AppScene.CtrlParam
    {
        public UnitData ctrlUnit;
        public UnitData selectUnit;
        /// <summary>
        /// Set to true by NewAnimEndFlag when the new-unit production ends.
        /// </summary>
        public bool     newUnitAnim;
        public bool     finishDrop;
    }
}

/** リザルトのプロテクト関数 */
public partial class ResultScene
{
	/// <summary>
	/// Reuses a control parameter left in the scene parameters; otherwise it creates one and stores
	/// it back, so later reads find the same object.
	/// </summary>
	protected override void Start ()
	{
		base.Start ();

		m_MenuId = GetSceneParamMenuId();         //メニューID
		m_CtrlParam = GetSceneParamCtrl() as ResultCtrlParam;

		if(m_CtrlParam == null) {
			m_CtrlParam = new ResultCtrlParam();

			SetSceneParamCtrl(m_CtrlParam);
		}

		// Passes this object's name and the callback's method name to LobiManager, so the
		// post-view result can come back as a message.
		LobiManager.StartSet(gameObject.name, "DismissingPostVideoViewCallback");
		// History is recorded only when the scene was not entered by going back.
		StartCoroutine(Create(!GetSceneParamBackEnable()));
	}

	/// <summary>
	/// Parses the message as JSON; any try_post value other than 1, e.g. {"try_post":0}, reopens
	/// the posting dialog.
	/// </summary>
	void DismissingPostVideoViewCallback(string _message)
	{
		LobiManager.SetMessage(_message);

		JsonData dataRoot = JsonMapper.ToObject(_message);
		JsonData dataInfo = null;

		if(dataRoot != null){
			dataInfo = dataRoot["try_post"];
		}

		// 投稿できなかった場合
		if(dataInfo.GetInt() != 1){
			CreateLobiPosting();
		}
	}

    /// <summary>
    /// Order: send the request, load the BGM, wait for the reply, choose the first menu from
    /// m_ServerDara, apply deferred stamina, start AfterStart, play the victory story if any, open
    /// the menu, then drop the helper and cached team data.
    /// </summary>
    protected IEnumerator Create(bool historyEnable = true)
    {
        switch ((EMenu)m_MenuId)
        {
            case EMenu.eTutorial:					//チュートリアルの場合
                // The tutorial result goes through the same ResponseInit; the menu ID is reset to
                // 0 because OpenMenu has no window for eTutorial.
                RequestCreateTutorialResult();
                m_MenuId = 0;
                break;
            default:
                RequestInit();
                break;
        }

        // The BGM load is awaited before the request wait, so both have finished before the menu
        // is chosen.
        yield return StartCoroutine(SoundManager.yieldGetSoundData("bgm_010_result", SoundType.BGM, FinishLoadBGM));
        yield return StartCoroutine(RequestWait());

        // Room types: 1 single, 2 PVP and 5 event adjust the menu, 4 leaves at once, and any other
        // keeps the menu ID from the scene parameters.
        switch (m_ServerDara.m_RoomType)
        {
            case 1:                                        //シングル
				// 最終区の最後に遷移
				if(m_ServerDara.m_Win && m_ServerDara.m_TransID == 4){				// エンディングの設定
					m_MenuId = 0;
					TutorialManager.UpdateSaveDataTutorialNo(4);
				} else if(m_ServerDara.m_Win && (m_ServerDara.m_MissionData.clear_mission_flg_1
						* m_ServerDara.m_MissionData.clear_mission_flg_2
						* m_ServerDara.m_MissionData.clear_mission_flg_3) != 1){
					// The three mission flags are multiplied: flags 1,1,0 give 0, which differs
					// from 1, so the mission screen (3) opens; flags 1,1,1 give 1 and leave the
					// menu unchanged.
					m_MenuId = 3;
				}
                break;
            case 2:                                        //PVP
				if(m_ServerDara.m_RankData != null){
                    // PVP opens the point screen (1) only when rank data came back.
                    m_MenuId = 1;
				}
                break;
			case 5:											// イベント
				if(m_ServerDara.m_EventData != null){
					switch(m_ServerDara.m_EventData.event_type){
						case 1:
							// Event type 1 opens the score screen (7), Soul and League open their
							// point screens (8 and 10), and other types fall back to the same
							// mission check as single play.
							m_MenuId = 7;
							break;
                        case (int)AppDefine.EEventType.Soul:
                            m_MenuId = 8;
                            break;
                        case (int)AppDefine.EEventType.League:
                            m_MenuId = 10;
                            break;
                        default:
							if(m_ServerDara.m_Win && (m_ServerDara.m_MissionData.clear_mission_flg_1
													* m_ServerDara.m_MissionData.clear_mission_flg_2
													* m_ServerDara.m_MissionData.clear_mission_flg_3) != 1){
								m_MenuId = 3;
							}
							break;
					}
				}
				break;
            case 4:
                ClearHistory();                  // 履歴をクリアする
                // Leaves straight for the Colosseum MVP menu; nothing below runs, so there is no
                // stamina update and no menu opens.
                ChangeScene("Colosseum", new SceneParam((int)ColosseumScene.EMenu.eMvp), true, true);
                yield break;
        }

        // スタミナの値を遅延処理が入るので、ここでmsgpackで受けた遅延させた、スタミナの値を入れとく
        if(m_ServerDara.m_AfterStaminaData != null){
            // リザルトで裏でレベルアップするので、レベルアップはレベルアップ後の画面で終わってからにしたい
            if(m_ServerDara.m_UserLevelData != null){
                // Stamina is applied only when the reply's level is not above the local one; for
                // example, a reply of 12 against a local 11 leaves stamina unchanged here.
                LevelData level_data = RuntimeData.Level;
                if( m_ServerDara.m_UserLevelData.level <= level_data.level){
                    RuntimeData.Stamina = m_ServerDara.m_AfterStaminaData;
                }
            }else{
                // Without level data, the stamina from the reply is applied directly.
                RuntimeData.Stamina = m_ServerDara.m_AfterStaminaData;
            }
        }

        // AfterStart runs as its own coroutine, alongside the story playback below.
        StartCoroutine(AfterStart());

        // 勝てた時かつtransIDが4以外はストーリースクリプトを再生
        if (m_ServerDara.m_Win && m_ServerDara.m_TransID != 4 && m_ServerDara.story != null && m_ServerDara.story.commands != null && 0 < m_ServerDara.story.commands.Length)
        {
            // The story manager is loaded under the 2D panel, played to its end, then deactivated
            // before the menu opens.
            var StoryManage = CMNBehaviour<StoryManager>.LoadInstance("StoryManager", "Prefabs/Common/Story/StoryManager", Panel2D().transform);
            yield return StartCoroutine(StoryManage.Play((TalkStoryData)m_ServerDara.story));
            StoryManage.gameObject.SafeActive(false);
        }
        OpenMenu(m_MenuId, m_CtrlParam, historyEnable);
        // The helper unit and cached team data are cleared only after the menu has been opened, at
        // the end of the coroutine.
        RuntimeData.HelperUnit = null;
        RuntimeData.ClearCacheTeamData();
    }

    /// <summary>
    /// Starts the result BGM looping, using AppSystem's fade-out time as the begin time when
    /// AppSystem exists, else 1 second.
    /// </summary>
    private void FinishLoadBGM(SoundData data)
    {
        var beginTime = 1.0f;
        if(CMNBehaviour<AppSystem>.Instance != null){
            beginTime = CMNBehaviour<AppSystem>.Instance.FadeOutTime;
        }

        BGMPlayer.Play(data, true, 1.0f, 1.0f, beginTime);
    }

	/// <summary>
	/// Maps each menu ID to its window after the base bookkeeping; eLobi shows a dialog without
	/// adding a menu, and eTutorial has no case, so nothing opens for it.
	/// </summary>
	public override void OpenMenu(int _menuId, CtrlParam ctrlParam = null, bool _historyEnable = true,bool closeEnable = true)
    {
		base.OpenMenu(_menuId, ctrlParam, _historyEnable,closeEnable);

        switch ((EMenu)_menuId)
        {
            case EMenu.eTop:
                AddMenu(OpenExp());
                break;
		    case EMenu.ePoint:
                AddMenu(OpenPoint());
                break;
		    case EMenu.eRank:
                AddMenu(OpenRank());
                break;
		    case EMenu.eMission:
				AddMenu(OpenMission());
                break;
            case EMenu.eDropItem:
                AddMenu(OpenDropItem());
                break;
            case EMenu.eNewUnit:
                AddMenu(OpenNewUnit());
                break;
            case EMenu.eLobi:
                LobiDialogCreate();
                break;
			case EMenu.eEventScore:
				AddMenu(OpenEventScore());
				break;
			case EMenu.eEventSoulPoint:
				AddMenu(OpenSoulEventPoint());
				break;
            case EMenu.eEventLeaguePoint:
                AddMenu(OpenLeagueEventPoint());
                break;
        }
	}
	public override void CloseMenu( AppScene.SceneParam prm )
	{
		base.CloseMenu( prm );
	}
}

/** リザルトのプライベート関数 */
public partial class ResultScene
{
    /// <summary>
    /// Each Open* method creates its prefab once and caches the controller; if the prefab lacks the
    /// component, the field stays null and null is returned.
    /// </summary>
    private WindowBase OpenExp()
    {
        if (m_CtrlExp == null)
        {
            var objWindow = CreateLinkPrefab("ResultExp");
            m_CtrlExp = objWindow.GetComponent<ResultExpController>();
        }

        if (m_CtrlExp != null)
        {
            m_CtrlExp.Open();
            // The exp screen gets the whole server data plus the exp button callback and the Lobi
            // dialog callback.
            m_CtrlExp.SetData(m_ServerDara, OnClickButtonResultExp, LobiDialogCreate);
        }

        return m_CtrlExp;
    }

    private WindowBase OpenPoint()
    {
        if (m_CtrlPoint == null)
        {
            var objWindow = CreateLinkPrefab("ResultPoint");
            m_CtrlPoint = objWindow.GetComponent<ResultPointController>();
        }

        if (m_CtrlPoint != null)
        {
            m_CtrlPoint.Open();
            // The point and rank screens both receive only the rank data.
            m_CtrlPoint.SetData(m_ServerDara.m_RankData, OnClickButtonResultPoint);
        }

        return m_CtrlPoint;
    }
    
    private WindowBase OpenRank()
    {
        if (m_CtrlRank == null)
        {
            var objWindow = CreateLinkPrefab("ResultRank");
            m_CtrlRank = objWindow.GetComponent<ResultRankController>();
        }

        if (m_CtrlRank != null)
        {
            m_CtrlRank.Open();
            m_CtrlRank.SetData(m_ServerDara.m_RankData, OnClickButtonResultRank);
        }

        return m_CtrlRank;
    }


    private WindowBase OpenMission()
	{
		if(m_CtrlMission == null)
		{
			var objWindow = CreateLinkPrefab("ResultStageMission");
			m_CtrlMission = objWindow.GetComponent<ResultMissionContoroller>();
		}

		if(m_CtrlMission != null){
			m_CtrlMission.Open();
			// The mission screen receives the mission flags together with the reward list.
			m_CtrlMission.SetData( m_ServerDara.m_MissionData
								 , m_ServerDara.m_RewardArray );
		}
		return m_CtrlMission;
    }

    private WindowBase OpenDropItem()
    {
        if (m_CtrlDrop == null)
        {
            var objWindow = CreateLinkPrefab("ResultDropItem");
            m_CtrlDrop = objWindow.GetComponent<ResultDropRewardContoroller>();
        }

        if (m_CtrlDrop != null)
        {
            m_CtrlDrop.Open();
            // The drop screen also gets the control parameter and NewAnimEnd, which closes the
            // new-unit window.
            m_CtrlDrop.SetData(m_ServerDara, m_CtrlParam, OnClickButtonResultExp, LobiDialogCreate, NewAnimEnd, false);
        }

        return m_CtrlDrop;
    }

    private WindowBase OpenNewUnit()
    {
		if(m_NewUnit == null)
		{
			var objWindow = CreateLinkPrefab("NewUnitProduction");
			m_NewUnit = objWindow.GetComponent<GachaNewUnitContoroller>();
		}

		if(m_NewUnit != null){
			m_NewUnit.Open();
			// The unit shown comes from m_CtrlParam.ctrlUnit, and NewAnimEndFlag is called back
			// when its production ends.
			m_NewUnit.SetData( m_CtrlParam.ctrlUnit, NewAnimEndFlag);
		}
		return m_NewUnit;
    }

    /// <summary>
    /// Does nothing unless Lobi recording is enabled; when RuntimeData.LobiBreak is set, it shows
    /// the failure dialog instead of the posting prompt.
    /// </summary>
    private void LobiDialogCreate()
    {
        if(!LobiManager.GetRecEnable()) {
            return;
        }

        if(RuntimeData.LobiBreak == true) {
            CreateLobiFailure();
        } else {
            CreateLobiPosting();
        }
    }

    private WindowBase OpenEventScore()
    {
		if(m_CtrlEventScore == null)
		{
			var objWindow = CreateLinkPrefab("ResultScore");
			m_CtrlEventScore = objWindow.GetComponent<ResultEventScoreController>();
		}

		if(m_CtrlEventScore != null){
			// The event windows are filled with SetData before Open, unlike the other screens.
			m_CtrlEventScore.SetData( m_ServerDara );
			m_CtrlEventScore.Open();
		}
		return m_CtrlEventScore;
    }

    private WindowBase OpenSoulEventPoint()
    {
		if(m_CtrlSoulEventPoint == null)
		{
			var objWindow = CreateLinkPrefab("ResultEventPoint");
			m_CtrlSoulEventPoint = objWindow.GetComponent<ResultEventSoulPointController>();
		}

		if(m_CtrlSoulEventPoint != null){
			m_CtrlSoulEventPoint.SetData( m_ServerDara.m_EventData );
			m_CtrlSoulEventPoint.Open();
		}
		return m_CtrlSoulEventPoint;
    }

    private WindowBase OpenLeagueEventPoint()
    {
        if(m_CtrlLeagueEventPoint == null) {
            var objWindow = CreateLinkPrefab("ResultSoul");
            m_CtrlLeagueEventPoint = objWindow.GetComponent<ResultEventLeaguePointController>();
        }

        if(m_CtrlLeagueEventPoint != null) {
            m_CtrlLeagueEventPoint.SetData(m_ServerDara.m_EventData);
            m_CtrlLeagueEventPoint.Open();
        }
        return m_CtrlLeagueEventPoint;
    }

    private void NewAnimEndFlag()
    {
        m_CtrlParam.newUnitAnim = true;
    }

    private void NewAnimEnd()
    {
		if(m_NewUnit != null)
		{
			m_NewUnit.Close(false);
		}
    }

    /// <summary>
    /// The yes/no dialog is created once under the 2D camera's Panel child, with no parent if there
    /// is no camera. Its texts are refilled on each call, and its answer goes to
    /// OnClickButtonResultLobi.
    /// </summary>
    private void CreateLobiPosting()
    {
        if(m_Dialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "LobiDialog", camera != null ? camera.transform.Find("Panel") : null);
        }

        if(m_Dialog != null)
        {
            var title = TextData.GetText("Result", 72000);
            var body  = TextData.GetText("Result", 72001);
            var notes = TextData.GetText("Result", 72002);

            m_Dialog.SetDataNotice(title, body, notes);
            m_Dialog.SetButtonText(TextData.GetText("Result", 72003), TextData.GetText("System", 10103));
            m_Dialog.ButtonFunction = OnClickButtonResultLobi;

            m_Dialog.Open();
        }
    }
    
    /// <summary>
    /// A close-only dialog, also created once and reused, shown when RuntimeData.LobiBreak is set.
    /// </summary>
    private void CreateLobiFailure()
    {
        if(m_DialogClose == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_DialogClose = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "LobiFailureDialog", camera != null ? camera.transform.Find("Panel") : null);
        }

        if(m_DialogClose != null)
        {
            var title = TextData.GetText("Result", 72004);
            var body  = TextData.GetText("Result", 72005);

            m_DialogClose.SetData(title, body);
            m_DialogClose.SetButtonText(TextData.GetText("System", 10105));

            m_DialogClose.Open();
        }
    }
}

/** コールバック */
public partial class ResultScene
{
    /** コールバック(ポイント) */
    private void OnClickButtonResultPoint()
    {
        // A changed rank leads to the rank screen first; otherwise it goes straight to the top
        // (exp) screen.
        if(m_ServerDara.m_RankData.before_rank != m_ServerDara.m_RankData.current_rank) {
            OpenMenuAnimWait((int)EMenu.eRank, true);
        } else {
            OpenMenuAnimWait((int)EMenu.eTop, true);
        }
    }

    /** コールバック(ランキング) */
    private void OnClickButtonResultRank()
    {
        OpenMenuAnimWait((int)EMenu.eTop, true);
    }

    /** コールバック(経験値) */
    private void OnClickButtonResultExp()
    {
        ClearHistory();    // 履歴をクリアする
        // TransID picks the destination: 0 goes to the SingleMode top, 1 to the SingleMode stage
        // menu, and 3 to a Colosseum menu chosen by room type.
        switch (m_ServerDara.m_TransID)
        {
        case 0:
            ChangeScene("SingleMode", new SceneParam(0), true, true);
            break;
        case 1:
            {
                SingleModeScene.SingleModeCtrlParam param = null;
				// イベント経由で遷移するならイベントIDをeventシーン当て設定
				if(m_ServerDara.m_RoomType == 5){
					if(m_ServerDara.m_EventData != null){
						param = new SingleModeScene.SingleModeCtrlParam();
						param.eventId = m_ServerDara.m_EventData.event_id;
						param.eventStageId = m_ServerDara.m_StageID;
					}
				} else if(m_ServerDara.m_ScheduleType != 0){		// 遷移予定を入れる(設定がない時はなし)
                    param = new SingleModeScene.SingleModeCtrlParam();
					param.scheduleType = (SingleModeScene.EScheduleType)(m_ServerDara.m_ScheduleType);
					param.eventStageId = m_ServerDara.m_StageID;
				}
                ChangeScene("SingleMode", new SceneParam((int)SingleModeScene.EMenu.eStage, param), true, true);
            }
            break;
        case 3:                                                     // PVP
            switch (m_ServerDara.m_RoomType)
            {
            // Each room type opens its own Colosseum menu; the event room reads the event ID from
            // m_EventData.
            case (int)RequestData_BattleInit.RoomType.MONEY:        // マッチング
                ChangeScene("Colosseum", new SceneParam((int)ColosseumScene.EMenu.eRanking), true, true);
                break;
            case (int)RequestData_BattleInit.RoomType.FREE: 				// フリー
                ChangeScene("Colosseum", new SceneParam((int)ColosseumScene.EMenu.eMvp), true, true);
                break;
            case (int)RequestData_BattleInit.RoomType.PVP:          // PVP
                ChangeScene("Colosseum", new SceneParam((int)ColosseumScene.EMenu.ePvp), true, true);
                break;
            case (int)RequestData_BattleInit.RoomType.TOWER:        // 塔
                ChangeScene("Colosseum", new SceneParam((int)ColosseumScene.EMenu.eTower), true, true);
                break;
            case (int)RequestData_BattleInit.RoomType.EVENT:        // イベント
                var colosseum = new ColosseumScene.ColosseumCtrlParam();
                colosseum.eventId = m_ServerDara.m_EventData.event_id;
                ChangeScene("Colosseum", new SceneParam((int)ColosseumScene.EMenu.eEvent, colosseum), true, true);
                break;
            default:
                ChangeScene("Colosseum", null, true, true);
                break;
            }
            break;
        }
    }

    /** コールバック(報酬) */
    private void OnClickButtonResultReward()
    {
        // Offers the Lobi dialog when recording is enabled; otherwise it returns to Home.
        if(LobiManager.GetRecEnable()) {
            OpenMenuAnimWait((int)EMenu.eLobi, true);
        } else {
            ChangeScene("Home", null, true, true);
        }
    }

    /** コールバック(Lobiボタン) */
    private void OnClickButtonResultLobi(int _result)
    {
        // A result of 1 posts the recording, with the server's tag inserted into text 72008 as the
        // tag string.
        if (_result == 1)
        {
            var tagDate = CMNUtil.StrFormat(TextData.GetText("Result", 72008), new string[] { m_ServerDara.m_LobiTag });

            LobiManager.RecPresentLobiPost(m_ServerDara.m_LobiTitle, string.Empty, 0, m_ServerDara.m_LobiCategory, tagDate);
        }
    }
}

/** 通信 */
public partial class ResultScene
{
    // リザルト情報取得
    private void RequestInit()
    {
        // An unexpected result value is only logged; the request is still sent with it.
        switch (RuntimeData.CurrentBattleResult)
        {
            case RequestData_ResultInit.BATTLE_RESULT_WIN:
            case RequestData_ResultInit.BATTLE_RESULT_LOSE:
            case RequestData_ResultInit.BATTLE_RESULT_DRAW:
                break;
            default:
				CMNDebug.LogError("RuntimeDataのResult: " + RuntimeData.CurrentBattleResult);
                break;
        }

        // これからリクエストします
        m_requestCheck++;
        // m_requestCheck was raised just before this; ResponseInit lowers it on any outcome.
        var request = new RequestData_ResultInit();
                
        // バトル情報
        request.battle_id = RuntimeData.CurrentBattleId;
        // ヘルパー情報
        request.helper_id = RuntimeData.HelperUserId;
        // 結果
        request.result = RuntimeData.CurrentBattleResult;
        // 制限時間切れ
        request.is_time_out = RuntimeData.CurrentBattleIsTimeOut;
        // ターン数
        request.turn_num = RuntimeData.BattleTurnNum;
        // のこぎりのドロップアイテム
        request.drop_item_unit_list = ((request.result == RequestData_ResultInit.BATTLE_RESULT_WIN && BattleData.multiPlay == false) ? RuntimeData.BattleDropItemUnitList.ToArray() : new int[0]);
        // バトルレコード
        request.battle_record = new int[(int)BattleData.EVar.MAX];
        // ステージミッション達成状況
        request.stage_mission_info = new int[(int)Cosmicball.RequestData_Mission.BattleItemKind.MAX];

        // Arrays are sized from enum counts or from the runtime list, then filled element by
        // element below.
        request.curb_op_item_id = new int[RuntimeData.BattleCurbOpUnitId.Count];
        request.activity_point = new int[(int)Party.TeamNum.MAX];
        request.activate_ss_count = new int[(int)Party.TeamNum.MAX];
        request.curb_count_list = new int[(int)Party.TeamNum.MAX];

        // The high-score info records 1 for a win and 0 otherwise, plus the turn count, before it
        // is attached to the request.
        RuntimeData.BattleHighScoreEventInfo[(int)BattleHighScoreEventUtil.VarType.WIN_LOSE] = (RuntimeData.CurrentBattleResult == RequestData_ResultInit.BATTLE_RESULT_WIN) ? 1 : 0;
        RuntimeData.BattleHighScoreEventInfo[(int)BattleHighScoreEventUtil.VarType.TURN_NUM] = RuntimeData.BattleTurnNum;
        request.high_score_event_info = RuntimeData.BattleHighScoreEventInfo;

        for (var i = 0; i < (int)BattleData.EVar.MAX; i++)
            request.battle_record[i] = RuntimeData.BattleRecord[i];

        for (var i = 0; i < (int)Cosmicball.RequestData_Mission.BattleItemKind.MAX; i++)
            request.stage_mission_info[i] = RuntimeData.BattleStageMissionInfo[i];

        // RuntimeData 保持するキュリブ敵NPC 
        for (var i = 0; i < RuntimeData.BattleCurbOpUnitId.Count; i++)
            request.curb_op_item_id[i] = RuntimeData.BattleCurbOpUnitId[i];

        for (var i = 0; i < (int)Party.TeamNum.MAX; i++)
        {
            request.activity_point[i] = RuntimeData.ActivityPointList[i];
            request.activate_ss_count[i] = RuntimeData.BattleActivateSsCount[i];
            request.curb_count_list[i] = RuntimeData.BattleCurbCountList[i];
        }

        // RuntimeDataのbattleIdと結果を初期化
        RuntimeData.CurrentBattleId = 0;
        // Runtime battle data is reset only after every value has been copied into the request.
        RuntimeData.ResetBattleRuntimeData();

        HttpRequestManager.Request(HttpRequestDefine.RESULT_INIT, request, ResponseInit);
    }
    /// <summary>
    /// On success, it deletes the saved battle-init data and destroys the battle object, then
    /// copies the money and all result fields. Stamina is replaced only when the reply carries it,
    /// so an earlier value stays otherwise.
    /// </summary>
    private void ResponseInit(HttpMsgPackRequest response)
    {
        if (response.isSuccess == true)
        {
            CMNDebug.Log ("成功 result/Init");
            SaveDataAccessor<SDBattleInitData>.Delete();
            if (BattleData.Instance != null && BattleData.Instance.gameObject != null)
            {
                UnityEngine.Object.Destroy(BattleData.Instance.gameObject);
            }
            var responseData = response.GetResponseData<ResponseData_ResultInit>();
            if (responseData != null)
            {
                RuntimeData.GameMoney = responseData.userData.game_money;
                RuntimeData.RealMoney = responseData.vmoney_data.vmoney_total;
                RuntimeData.ExchangeMoney = responseData.userData.exchange_money;
                m_ServerDara.m_Win           = responseData.win;
                m_ServerDara.m_RoomType      = responseData.roomType;
                m_ServerDara.m_Team          = responseData.team;
                m_ServerDara.m_NextUnitArray = responseData.nextUnitArray;
                m_ServerDara.m_RewardArray   = responseData.rewardArray;
                m_ServerDara.m_RankData      = responseData.rankData;
                m_ServerDara.m_MissionData   = responseData.stage_mission;
                m_ServerDara.m_Exp           = responseData.exp;
                m_ServerDara.m_ExpBonus      = responseData.expBonus;
                m_ServerDara.m_MoneyBonus    = responseData.moneyBonus;
                m_ServerDara.m_TransID       = responseData.transID;
                m_ServerDara.m_StageID       = responseData.stageID;
                m_ServerDara.m_LevelLimit    = responseData.levelLimit;
                m_ServerDara.m_ScheduleType  = responseData.scheduleType;
                m_ServerDara.m_MvpUnit       = responseData.mvp_unit_seq;
                m_ServerDara.m_EventData     = responseData.event_data;
                m_ServerDara.m_LobiTitle     = responseData.lobi_title;
                m_ServerDara.m_LobiCategory  = responseData.lobi_category;
                m_ServerDara.m_LobiTag       = responseData.lobi_tag;
                m_ServerDara.m_ReleaseAreaName = responseData.release_area_name;
                m_ServerDara.story = responseData.story;
                m_ServerDara.m_UserLevelData = responseData.after_level_data;
                if(responseData.userData.stamina_data != null){
                    m_ServerDara.m_AfterStaminaData = responseData.userData.stamina_data;
                }
                m_ServerDara.m_HelperData    = responseData.helperInfo;
            }
        }
        // リクエスト終わり
        m_requestCheck--;
    }

    private void RequestCreateTutorialResult()
    {
        m_requestCheck++;
        // Sends no request body; the reply is handled by ResponseInit like a normal result.
        HttpRequestManager.Request(HttpRequestDefine.RESULT_CREATE_TUTORIAL_RESULT, null, ResponseInit);
    }
}
