/*
 * Drives the formation edit screen, where the player orders up to six own units before a match
 * against a displayed rival team. LinkPrefab callbacks fill the unit lists and buttons, Awake
 * finds the club and two-sides gadgets and hooks the countdown, and then SetData or SetDataSingle
 * must be called to fill them. Each tap on an own unit takes the next selection number, and
 * Decide, or the timer running out, numbers the rest and sends the order. Single play creates a
 * room and proceeds, while matching reports the formation and polls until the server reports the
 * start, after which m_FuncNext runs.
 */
using UnityEngine;
using ElveVia;

/// <summary>
/// 編成編集画面の制御
/// </summary>
public class FormationEditController : AppWindowBase
{
    //========================================
    // define
    //========================================
    private const int TIME_LIMIT = 30;                  // 制限時間

    // ポーリングの間隔
    private const float REQUEST_INTERVAL_SEC = 10.0f;

    //========================================
    // SerializeField
    //========================================
    // 時間
    [SerializeField]
    [DisplayName("時間")]
    private CountDownTimer m_CountTimer = null;

    // 待機中
    [SerializeField]
    [DisplayName("待機中")]
    private GameObject m_ObjWait = null;

    // 自側
    [SerializeField]
    [DisplayName("自側")]
    private GameObject m_ObjOwn = null;

    // 相手側
    [SerializeField]
    [DisplayName("相手側")]
    private GameObject m_ObjRival = null;

    // 投稿方法
    public enum Conduct
    {
        Single,     // シングルプレイ
        Matching,   // マッチング
    }
    /// <summary>
    /// Set in SetData. OnClickButtonDecide branches on it, reporting a formation for Matching and
    /// creating a single-play room for any other value.
    /// </summary>
    private Conduct m_Conduct;

    //========================================
    // メンバ変数
    //========================================
    // 決定ボタン
    private GameObject m_ObjBtnDecide = null;

    // リセットボタン
    private GameObject m_ObjBtnReset = null;

    // 自分チーム情報
    private Cosmicball.ClubData m_OwnClubData;

    // 自クラブ
    private ClubGadget m_OwnClub = null;

    // 自TwoSides
    private TwoSidesGadget m_OwnTwoSides = null;

    // 相手クラブ
    private ClubGadget m_RivalClub = null;

    // 相手TwoSides
    private TwoSidesGadget m_RivalTwoSides = null;

    // リストユニット
    private System.Collections.Generic.List<FormationEditUnit> m_ListOwnUnit = new System.Collections.Generic.List<FormationEditUnit>();

    // リストユニット
    private System.Collections.Generic.List<FormationEditUnit> m_ListRivalUnit = new System.Collections.Generic.List<FormationEditUnit>();

    // 次の処理
    private System.Action m_FuncNext;

    // 選択番号
    private int m_SelectCount = 0;

    // 情報ウィンドウ
    private FormationEditInfoController m_CtrlInfo;

    // ポーリング情報
    private PollingRequest m_PollingRequest = new PollingRequest(null, false);

    // 準備作業待ち
    private bool m_ReadyWait = false;

    // シングルプレイで選んだステージID
    private int m_SelectStageID = 0;

    // シングルプレイで選んだブーストID
    private int[] m_BoostItemID = null;


    /// <summary>
    /// LinkPrefabで紐付けられたGameObjectからの取得
    /// </summary>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        FormationEditUnit cTwoSides = null;

        // 名前の違いで使い分け
        string strObjName = param.gmo.name;

        // Routing is by substring of the linked object's name, tested in this order, so a name
        // containing both "OwnUnit" and "RivalUnit" lands in the own list.
        if (strObjName.Contains("OwnUnit"))
        {
            cTwoSides = param.gmo.GetComponentInChildren<FormationEditUnit>();

            if (cTwoSides != null)
            {
                // リストに登録
                cTwoSides.Number = param.number;

                // Units are appended in the order the links arrive, and that order becomes the
                // slot index SetData uses for team unitArray entries.
                m_ListOwnUnit.Add(cTwoSides);
            }
        }
        else if (strObjName.Contains("RivalUnit"))
        {
            cTwoSides = param.gmo.GetComponentInChildren<FormationEditUnit>();

            if (cTwoSides != null)
            {
                // リストに登録
                cTwoSides.Number = param.number;

                m_ListRivalUnit.Add(cTwoSides);
            }
        }
        else if (strObjName.Contains("ButtonDecide"))
        {
            m_ObjBtnDecide = param.gmo;

            // ボタン文言設定
            CMNUILabel cLabel = m_ObjBtnDecide.GetComponentInChildren<CMNUILabel>();

            cLabel.SafeText(TextData.GetText("System", 10100));
        }
        else if (strObjName.Contains("ButtonReset"))
        {
            m_ObjBtnReset = param.gmo;

            // ボタン文言設定
            CMNUILabel cLabel = m_ObjBtnReset.GetComponentInChildren<CMNUILabel>();

            cLabel.SafeText(TextData.GetText("System", 10109));
        }
    }

    //----------------------------------------
    // 各種設定
    //----------------------------------------
    /// <summary>
    /// 初期化
    /// </summary>
    public override void Awake()
    {
        // Base initialisation runs first, then the child gadgets are looked up. If m_ObjOwn or
        // m_ObjRival is unassigned, their gadgets stay null and SetData skips them.
        base.Awake();

        // オブジェクト取得
        if (m_ObjOwn != null)
        {
            m_OwnClub = m_ObjOwn.GetComponentInChildren<ClubGadget>();

            m_OwnTwoSides = m_ObjOwn.GetComponentInChildren<TwoSidesGadget>();
        }

        if (m_ObjRival != null)
        {
            m_RivalClub = m_ObjRival.GetComponentInChildren<ClubGadget>();

            m_RivalTwoSides = m_ObjRival.GetComponentInChildren<TwoSidesGadget>();
        }

        // Expiry of the countdown runs OnEndCount, which presses Decide on the player's behalf.
        if (m_CountTimer != null)
        {
            // 終了時のイベント登録
            m_CountTimer.m_EndEvent += OnEndCount;
        }
    }

    /// <summary>
    /// データの設定（シングルプレイ用）
    /// </summary>
    public void SetDataSingle(Cosmicball.ClubData own, Cosmicball.ClubData rival, System.Action func, int stage_id, int[] boost_ids)
    {
        // Stage and boost ids are kept only for RequestCreateRoom. The matching path through
        // SetData leaves them as they were.
        m_SelectStageID = stage_id;
        m_BoostItemID = boost_ids;

        SetData(Conduct.Single, own, rival, func);
    }

    /// <summary>
    /// データの設定
    /// </summary>
    public void SetData(Conduct conduct, Cosmicball.ClubData own, Cosmicball.ClubData rival, System.Action func)
    {
        m_Conduct = conduct;

        // 次の処理
        m_FuncNext = func;

        // チームを保持しておく
        m_OwnClubData = own;

        // 自クラブ
        if (m_OwnClub != null)
        {
            m_OwnClub.SetData(own);
        }

        // 自TwoSides
        if (m_OwnTwoSides != null)
        {
            // The own two-sides gadget is switched with true and the rival one with false.
            m_OwnTwoSides.Switching(true);
        }

        // 自TwoSides
        if (own != null &&
            own.team != null &&
            own.team.unitArray != null)
        {
            int len = own.team.unitArray.Length;

            // At most six slots are filled, and fewer if the team has fewer units. m_ListOwnUnit
            // must already hold at least that many entries from ReceiveLinkPrefab, or the list
            // indexer throws.
            for (int i = 0; i < 6 && i < len; i++)
            {
                // Own units receive OnClickButtonUnit as their handler, which also enables their
                // colliders in FormationEditUnit.SetData.
                m_ListOwnUnit[i].SetData(own.team.unitArray[i], OnClickButtonUnit);
            }
        }

        // 相手クラブ
        if (m_RivalClub != null)
        {
            m_RivalClub.SetData(rival);
        }

        // 相手TwoSides
        if (m_RivalTwoSides != null)
        {
            m_RivalTwoSides.Switching(false);
        }

        // 相手TwoSides
        if (rival != null &&
            rival.team != null &&
            rival.team.unitArray != null)
        {
            int len = rival.team.unitArray.Length;

            for (int i = 0; i < 6 && i < len; i++)
            {
                // Rival units receive a null handler, which disables their colliders so they
                // cannot be tapped.
                m_ListRivalUnit[i].SetData(rival.team.unitArray[i], null);
            }
        }

        // 残り時間
        if (m_CountTimer != null)
        {
            // Restarts the countdown from TIME_LIMIT each time data is set.
            m_CountTimer.SetCount(TIME_LIMIT);
        }

        // The wait indicator is hidden so the screen opens editable, and Decide shows it again.
        m_ObjWait.SafeActive(false);
    }


    //----------------------------------------
    // ボタン類
    //----------------------------------------
    /// <summary>
    /// 選択ボタン
    /// </summary>
    private void OnClickButtonUnit(FormationEditUnit unit)
    {
        // The counter keeps rising with each tap. A unit that already has a number ignores taps in
        // FormationEditUnit.OnClickButton, so each own unit normally gets one distinct number
        // until Reset.
        m_SelectCount++;

        if (unit != null)
        {
            unit.Select = m_SelectCount;
        }
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
    public void OnClickButtonDecide()
    {
        // まだ選択してない人を自動で選択
        foreach (FormationEditUnit  unit in m_ListOwnUnit)
        {
            // Unselected units are numbered in list order after the tapped ones. For example, taps
            // on slots 3 and 1 give them 1 and 2, and then slots 0, 2, 4 and 5 get 3 to 6.
            if (unit.Select == 0)
            {
                m_SelectCount++;

                unit.Select = m_SelectCount;
            }
        }


        // Both buttons are hidden and the wait indicator shown while the request is outstanding.
        // The timer path also arrives here.
        m_ObjBtnDecide.SafeActive(false);
        m_ObjBtnReset.SafeActive(false);

        m_ObjWait.SafeActive(true);

        if (m_Conduct == Conduct.Matching)
        {
            // ここで編成報告
            RequestUpdateFormation();
        }
        else
        {
            // ルーム作成操作
            RequestCreateRoom();
        }
    }

    /// <summary>
    /// リセットボタン
    /// </summary>
    public void OnClickButtonReset()
    {
        // Clearing the counter together with every own unit's number makes the next tap start
        // again at 1.
        m_SelectCount = 0;

        foreach(FormationEditUnit unit in m_ListOwnUnit)
        {
            unit.Select = 0;
        }
    }

    /// <summary>
    /// 時間切れ
    /// </summary>
    private void OnEndCount()
    {
        OnClickButtonDecide();
    }

    //----------------------------------------
    // 通信
    //----------------------------------------
    /// <summary>
    /// ルーム作成操作
    /// </summary>
    private void RequestCreateRoom()
    {
        // Input stays locked until ResponseCreateRoom unlocks it.
        SceneBase.Instance.LockInput();

        // Slot i receives the unit whose selection number is i+1. A slot with no matching unit
        // keeps 0, and a matched unit without data gives -1. After Decide has numbered six units 1
        // to 6, every slot is filled.
        int[] unit_ids = new int[6];

        // 選択番号に応じて並べ変え
        for (int i = 0; i < 6; i++)
        {
            foreach(FormationEditUnit unit in m_ListOwnUnit)
            {
                if (unit != null &&
                    unit.Select == i + 1)
                {
                    unit_ids[i] = (unit.UnitData != null) ? unit.UnitData.unit_id : -1;

                    break;
                }
            }
        }

        // colosseumType fills both the arena-type argument and the reserved-quest arena-type
        // argument below.
        int colosseumType = 0;
        int colosseumId = 0;

        // ルーム作成
        RequestData_SingleModeCreateRoom request = new RequestData_SingleModeCreateRoom(
            colosseumType,             // 闘技場タイプ（通常闘技場）
            m_SelectStageID,             // 難易度
            m_OwnClubData.TeamId,      // 使用チーム
            unit_ids,                  // 紐づくユニットの id 配列
            m_BoostItemID,                 // ブーストNo.の配列（最大3個）
            colosseumType,             // 予約したクエストの闘技場のタイプ（事前に予約したクエストを開始するか選択したクエストを開始するかの判定に使用）
            colosseumId                // 予約したクエストの闘技場の id
            );

        HttpRequestManager.Request(HttpRequestDefine.SINGLEMODE_CREATE_ROOM, request, ResponseCreateRoom);
    }
    private void ResponseCreateRoom(HttpMsgPackRequest response)
    {
        // Input is unlocked on every response, success or failure. Only a successful server result
        // stores the battle id and moves on, and otherwise nothing else changes here.
        SceneBase.Instance.UnLockInput();

        // レスポンス成功
        if (response.isSuccess)
        {
            // レスポンスデータの取得
            ResponseData_SingleModeCreateRoom responseData = response.GetResponseData<ResponseData_SingleModeCreateRoom>();

            // The battle id is stored in RuntimeData before m_FuncNext runs, so the next step can
            // read it.
            if (responseData != null &&
                responseData.isSuccess == true)
            {
                // 戦闘IDの保存
                Cosmicball.RuntimeData.CurrentBattleId = responseData.battle_id;

                // 次の処理
                if (m_FuncNext != null)
                {
                    m_FuncNext();
                }
            }
        }
    }


    /// <summary>
    /// 編成報告
    /// </summary>
    private void RequestUpdateFormation()
    {
        // The matching path sends the battle id already held in RuntimeData instead of creating a
        // room.
        SceneBase.Instance.LockInput();

        // Builds the same ordering as RequestCreateRoom: slot i gets the unit numbered i+1, an
        // empty slot keeps 0, and a unit without data gives -1.
        int[] unit_ids = new int[6];

        // 選択番号に応じて並べ変え
        for (int i = 0; i < 6; i++)
        {
            foreach (FormationEditUnit unit in m_ListOwnUnit)
            {
                if (unit != null &&
                    unit.Select == i + 1)
                {
                    unit_ids[i] = (unit.UnitData != null) ? unit.UnitData.unit_id : -1;
                    break;
                }
            }
        }

        RequestData_ColosseumUpdateBattleFormation request = new RequestData_ColosseumUpdateBattleFormation(Cosmicball.RuntimeData.CurrentBattleId, unit_ids);

        HttpRequestManager.Request(HttpRequestDefine.COLOSSEUM_UPDATE_BATTLE_FORMATION, request, ResponseUpdateFormation);
    }
    private void ResponseUpdateFormation(HttpMsgPackRequest response)
    {
        // Input is unlocked for every response, and polling starts only when both the transport
        // and the server result succeed.
        SceneBase.Instance.UnLockInput();

        // レスポンス成功
        if (response.isSuccess)
        {
            ResponseData_ColosseumUpdateBattleFormation responseData = response.GetResponseData<ResponseData_ColosseumUpdateBattleFormation>();

            // m_ReadyWait keeps a repeated formation report from starting a second poll loop. It
            // is cleared only when a poll response fails.
            if (responseData != null &&
                responseData.isSuccess == true)
            {
                // ポーリング開始
                if (m_ReadyWait == false)
                {
                    RequestWaitReadyPolling();

                    m_ReadyWait = true;
                }
            }
        }
    }


    /// <summary>
    /// マッチング待ちポーリング
    /// </summary>
    private object RequestParamWaitReadyPolling()
    {
        // The poll manager gets its parameters through this builder, which attaches a fresh
        // request built from the current battle id. The same PollingRequest holder is returned
        // each time, and its flags are updated by the response handler.
        m_PollingRequest.param = new RequestData_ColosseumWaitReadyPolling(Cosmicball.RuntimeData.CurrentBattleId);

        return m_PollingRequest;
    }
    private void RequestWaitReadyPolling()
    {
        // Polls every REQUEST_INTERVAL_SEC. The builder above supplies the parameters and the
        // handler below processes each reply.
        HttpRequestManager.PollingRequest(HttpRequestDefine.COLOSSEUM_WAIT_READY_POLLING, REQUEST_INTERVAL_SEC, RequestParamWaitReadyPolling, ResponseWaitReadyPolling);
    }
    private void ResponseWaitReadyPolling(HttpMsgPackRequest response)
    {
        m_PollingRequest.isRequest = false;

        // レスポンス成功
        if (response.isSuccess == true)
        {
            // レスポンスデータの取得
            ResponseData_ColosseumWaitReadyPolling responseData = response.GetResponseData<ResponseData_ColosseumWaitReadyPolling>();

            // Only a reply with is_start true runs m_FuncNext and sets isFinish. A successful
            // reply without it changes nothing else here.
            if (responseData != null &&
                responseData.isSuccess == true)
            {
                // 試合開始
                if (responseData.is_start == true)
                {
                    // 次の処理
                    if (m_FuncNext != null)
                    {
                        m_FuncNext();
                    }

                    m_PollingRequest.isFinish = true;
                }
            }
        }
        // レスポンス失敗
        else
        {
            // A failed transport response sets isFinish and clears m_ReadyWait, so a later
            // formation report can start polling again.
            m_PollingRequest.isFinish = true;

            m_ReadyWait = false;
        }
    }
}
