/*
 * Shows a message window whose text and buttons come from a server response code or from explicit
 * strings, sized to fit the printed text. CreateDialog instantiates the prefab, keeps the prefab
 * asset's own component in m_Resources and returns the dialog inactive; Awake binds the active
 * child buttons to OnLeftButton and OnRightButton by method name. Each public SetData funnels into
 * the private one, which stores request, callbacks and type, fills the labels, arranges the
 * buttons and then runs CalcSize. CalcSize begins with Reset, so label, window and button
 * positions start from the prefab values each time. The button handlers branch on the stored type
 * to run callbacks, resend the request or go to the start scene.
 */
using ElveVia;
using System;
using UnityEngine;

/// <summary>
/// アプリ内で共通のダイアログ
/// </summary>
public class AppSystemDialog : WindowBase
{
    /// <summary>
    /// ダイアログの種類
    /// </summary>
    public enum EDialogType
    {
        /// <summary>
        /// とじるボタンだけ出る(エラーなど)
        /// </summary>
        eClose,
        /// <summary>
        /// リトライボタンとクローズボタンが出る
        /// </summary>
        eRetry,
        /// <summary>
        /// リトライボタンとタイトルボタンが出る
        /// </summary>
        eRetryTitle,
        /// <summary>
        /// メンテナンス(未使用)
        /// </summary>
        eMainte,
        /// <summary>
        /// バージョンアップ(リセットなど)
        /// </summary>
        eVersionUp,
        /// <summary>
        /// タイトルボタンだけ出る
        /// </summary>
        eTitle,
        /// <summary>
        /// アリーナ系(退出しますか？)
        /// </summary>
        eArena,
        /// <summary>
        /// 退場したくないならボタンを押してくれ
        /// </summary>
        eUnitOver,
        /// <summary>
        /// コスト振り分け時
        /// </summary>
        eDeckCostOver,
        /// <summary>
        /// 確定？
        /// </summary>
        eRealMoney,
    }

    /// <summary>
    /// ダイアログの情報
    /// </summary>
    public struct DialogData
    {
        /// <summary>
        /// タイトル
        /// </summary>
        public string title;

        /// <summary>
        /// メッセージ
        /// </summary>
        public string message;

        /// <summary>
        /// 注意事項
        /// </summary>
        public string notice;

        /// <summary>
        /// タイプ
        /// </summary>
        public EDialogType type;

        /// <summary>
        /// Copies the four arguments into the fields as given. Whatever lands in message is shown
        /// by the private SetData in m_LabelMessage2, the label inside the scroll view, while
        /// m_LabelMessage1 is emptied there on every call; title goes to m_LabelTitle and notice to
        /// m_LabelMessageNotice.
        /// </summary>
        public DialogData(string _title, string _message, string _notice, EDialogType _type)
        {
            title = _title;
            message = _message;
            notice = _notice;
            type = _type;
        }
    }

    #region 参照UI

    /// <summary>
    /// タイトルラベル
    /// </summary>
    [SerializeField, DisplayName("タイトル")]
    private CMNUILabel m_LabelTitle;

    /// <summary>
    /// メッセージ1ラベル
    /// </summary>
    [SerializeField, DisplayName("メッセージ1")]
    private CMNUILabel m_LabelMessage1;

    /// <summary>
    /// メッセージ2ラベル
    /// </summary>
    [SerializeField, DisplayName("メッセージ2")]
    private CMNUILabel m_LabelMessage2;

    /// <summary>
    /// 注意文ラベル
    /// </summary>
    [SerializeField, DisplayName("注意文ラベル")]
    private CMNUILabel m_LabelMessageNotice;

    /// <summary>
    /// ボタン親ラベル
    /// </summary>
    [SerializeField, DisplayName("ボタン親")]
    private GameObject m_ButtonParent;

    /// <summary>
    /// 閉じるボタン親ラベル
    /// </summary>
    [SerializeField, DisplayName("閉じるボタン親")]
    private GameObject m_CloseButtonParent;

    /// <summary>
    /// mess1 or mess2がない時のオフセット幅
    /// </summary>
    [SerializeField, DisplayName("mess1 or mess2がない時のオフセット幅")]
    private int m_MessOffset = 4;

    /// <summary>
    /// 警告文がない時のオフセット幅
    /// </summary>
    [SerializeField, DisplayName("警告文がない時のオフセット幅")]
    private int m_NoticeOffset = 8;

    /// <summary>
    /// ウィンドウ
    /// </summary>
    [SerializeField, DisplayName("背景")]
    private UISprite m_BG;

    /// <summary>
    /// フレーム
    /// </summary>
    [SerializeField, DisplayName("フレーム")]
    private UISprite m_Frame;

    /// <summary>
    /// 最大ウィンドウサイズ
    /// </summary>
    [SerializeField, DisplayName("最大ウィンドウサイズ")]
    private int m_MaxWindowSize = 600;
    /// <summary>
    /// Local positions of the two buttons as found on the prefab, recorded in Awake or
    /// ReceiveLinkPrefab. The single-button layouts (eClose, eTitle) move the left button to x = 0,
    /// so the two-button layouts restore from these values; without them a dialog reused after an
    /// eClose call would keep its left button at x = 0.
    /// </summary>
    private Vector3 m_DefaultLeftButtonPosition = new Vector3(0, 0, 0);
    private Vector3 m_DefaultRightButtonPosition = new Vector3(0, 0, 0);

    /// <summary>
    /// メッセージ2ラベルの親(スクロールビュー)
    /// </summary>
    [SerializeField, DisplayName("スクロールビュー[必ずメッセージ2の親]")]
    private CMNUIScrollView m_ScrollView;
    #endregion

    #region 使用ボタン
    /// <summary>
    /// Button objects driven by SetData. Awake assigns the first active UIButton found to
    /// m_LeftButton and every later one to m_RightButton, so with more than two buttons the last
    /// one found is kept as the right button; ReceiveLinkPrefab can replace either one by index.
    /// </summary>
    GameObject m_LeftButton;
    GameObject m_RightButton;
    #endregion

    #region ボタンのラベル
    /// <summary>
    /// Caption labels found with GetComponentInChildren under each button at the moment the button
    /// is recorded; SetData writes the button texts through them.
    /// </summary>
    CMNUILabel m_LeftButtonLabel;
    CMNUILabel m_RightButtonLabel;
    #endregion

    #region プロパティ
    /// <summary>
    /// The getter returns an empty string when the label reference is missing. The setter only
    /// changes the text: nothing here re-runs CalcSize, so the window keeps its old height until
    /// CalcSize is called again, which can be repeated because it begins with Reset.
    /// </summary>
    public string Title
    {
        get { return null != m_LabelTitle ? m_LabelTitle.text : string.Empty; }
        set { m_LabelTitle.SafeText(value); }
    }
    /// <summary>
    /// Backed by m_LabelMessage1, which the private SetData empties on every call, so a value set
    /// here before SetData is lost; set it afterwards and call CalcSize so the window makes room
    /// for it.
    /// </summary>
    public string Message
    {
        get { return null != m_LabelMessage1 ? m_LabelMessage1.text : string.Empty; }
        set { m_LabelMessage1.SafeText(value); }
    }
    /// <summary>
    /// Backed by m_LabelMessage2, the label inside m_ScrollView that receives DialogData.message;
    /// it is the one text that scrolls when CalcSize caps the window at m_MaxWindowSize.
    /// </summary>
    public string Message2
    {
        get { return null != m_LabelMessage2 ? m_LabelMessage2.text : string.Empty; }
        set { m_LabelMessage2.SafeText(value); }
    }

    /// <summary>
    /// Backed by the notice label; when its text is empty CalcSize removes its line height plus
    /// m_NoticeOffset from the window.
    /// </summary>
    public string MessageNotice
    {
        get { return null != m_LabelMessageNotice ? m_LabelMessageNotice.text : string.Empty; }
        set { m_LabelMessageNotice.SafeText(value); }
    }
    #endregion

    /// <summary>
    /// タイプ
    /// </summary>
    private EDialogType m_DialogType = EDialogType.eClose;
    /// <summary>
    /// リクエスト
    /// </summary>
    private HttpMsgPackRequest m_Request;
    /// <summary>
    /// リクエスト時のパラメータ
    /// </summary>
    private object m_RequestParams;
    /// <summary>
    /// リクエスト時のコールバック
    /// </summary>
    private Action<HttpMsgPackRequest> m_RequestFunction;
    /// <summary>
    /// リトライ許可
    /// </summary>
    private bool m_RequestRetry;

    /// <summary>
    /// ボタンを押して閉じる場合に呼ばれるコールバック
    /// </summary>
    protected System.Func<bool> m_PreCloseFunction;

    /// <summary>
    /// 閉じるボタンを押したときに呼ばれるコールバック(m_PreCloseFunctionより先に呼ばれる)
    /// </summary>
    private Action m_ClickCloseButtonFunction;

    /// <summary>
    /// 引数
    /// </summary>
    private string[] m_TextArgs;

    /// <summary>
    /// リセット時に値を戻す用
    /// </summary>
    private AppSystemDialog m_Resources;

    /// <summary>
    /// リクエストのアクション名
    /// </summary>
    string m_ActionName = string.Empty;

    /// <summary>
    /// Scene name passed to SceneBase.ChangeScene when a title button is pressed in OnLeftButton.
    /// </summary>
    string m_StartSceneName = string.Empty;

    /// <summary>
    /// Loads the dialog prefab, instantiates it under trans (the scene root when trans is null) and
    /// attaches a separate background instance as its child. Returns null if the prefab cannot be
    /// loaded, cannot be instantiated or carries no AppSystemDialog; otherwise returns the
    /// component with its legacy animation set not to autoplay and both the dialog and its
    /// background deactivated, so the caller decides when it appears.
    /// </summary>
    public static AppSystemDialog CreateDialog(Transform trans = null)
    {
        CMNDebug.Log("CreateDialog");

        AppSystemDialog ret = null;

        string path = "Prefabs/Dialog/[Dialog]AppSystem";
        // The loaded asset stays in obj after instantiation because its own AppSystemDialog
        // component becomes m_Resources, the untouched layout that Reset copies back from.
        GameObject obj = CMNResources.Load(path) as GameObject;
        if (null != obj)
        {
            GameObject res = GameObject.Instantiate(obj) as GameObject;
            if (null != res)
            {
                res.transform.parent = trans;
                // Renaming drops the "(Clone)" suffix Unity adds to instantiated objects, so the
                // instance has a fixed, predictable name.
                res.name = "[Dialog]AppSystem";
                // The layer is copied only when a parent exists; with trans null the instance
                // keeps the prefab's layer.
                if (null != trans)
                {
                    res.SetLayer(trans.gameObject.layer);
                }
                ret = res.GetComponent<AppSystemDialog>();
                if (null != ret)
                {
                    // The background comes from its own prefab and is parented under the dialog,
                    // so it moves and is destroyed along with it; it gets the same layer copy as
                    // the dialog.
                    GameObject ob = CMNUtil.InstantiatePrefub("Prefabs/Dialog/BackGround", "BackGround[Dialog]");
                    ob.transform.parent = res.transform;
                    if (null != trans)
                    {
                        ob.SetLayer(trans.gameObject.layer);
                    }
                    // BackGround is the field inherited from WindowBase; the end of this method
                    // deactivates it together with the dialog.
                    ret.BackGround = ob;
                    ret.m_PopupEnable = false;
                    // Taken from the prefab asset obj, not from the instance res, so it keeps the
                    // prefab's original positions and sizes even after CalcSize has moved the
                    // instance's elements. Reset reads every layout value from it; a prefab
                    // without the component is only marked by the log line below.
                    ret.m_Resources = obj.GetComponent<AppSystemDialog>();
                    if (null == ret.m_Resources)
                    {
                        CMNDebug.Log("None Resources");
                    }
                    else
                    {
                        CMNDebug.Log("OK Resources");
                    }
                }
            }
        }

        if (null != ret)
        {
            // ret.animation is the legacy Animation component; turning off playAutomatically stops
            // its default clip from starting when the object is later activated.
            ret.animation.playAutomatically = false;
            ret.gameObject.SetActive(false);
            // The background is hidden together with the dialog so neither shows until the caller
            // activates them.
            ret.BackGround.SetActive(false);
        }

        return ret;
    }

    /// <summary>
    /// 起床＆寝る前
    /// </summary>
    #region 起床＆寝る前
    public override void Awake()
    {
        base.Awake();

        //ボタンを見つけ次第EventListerに登録しちゃう
        int i = 0;
        // This overload of GetComponentsInChildren skips inactive objects and lists buttons in
        // hierarchy order, so the first active UIButton under the dialog becomes the left button;
        // reordering the prefab's children swaps which handler each button calls.
        UIButton[] btns = base.gameObject.GetComponentsInChildren<UIButton>();
        foreach (UIButton b in btns)
        {
            // NGUI resolves methodName on target by its string name, so renaming OnLeftButton or
            // OnRightButton without changing these strings breaks the click binding.
            EventDelegate ev = new EventDelegate();
            ev.target = this;
            // Index 0 gets the left handler and every later index the right one; i counts all
            // buttons found, not only two.
            if (0 == i)
            {
                ev.methodName = "OnLeftButton";
            }
            else
            {
                ev.methodName = "OnRightButton";
            }

            // The chosen method name doubles as the key for recording the button, its caption
            // label and its starting local position for SetData.
            if ("OnLeftButton" == ev.methodName)
            {
                m_LeftButton = b.gameObject;
                m_LeftButtonLabel = b.gameObject.GetComponentInChildren<CMNUILabel>();
                m_DefaultLeftButtonPosition = b.transform.localPosition;
            }
            if ("OnRightButton" == ev.methodName)
            {
                m_RightButton = b.gameObject;
                m_RightButtonLabel = b.gameObject.GetComponentInChildren<CMNUILabel>();
                m_DefaultRightButtonPosition = b.transform.localPosition;
            }

            i++;
            // EventDelegate.Add appends to the button's onClick list, so handlers already set on
            // the prefab stay in place alongside this one.
            EventDelegate.Add(b.onClick, ev);
        }

        // Assigned here in Awake; before Awake runs the field holds its empty initial value.
        m_StartSceneName = "Title";
    }

    /// <summary>
    /// Replaces the left (number 0) or right (number 1) button with param.gmo and re-reads its
    /// caption label and default position; other numbers are ignored. Click handlers are attached
    /// only in Awake, so an object supplied here is positioned and captioned by SetData but gets no
    /// OnLeftButton or OnRightButton listener from this method.
    /// </summary>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        if (0 == param.number)
        {
            m_LeftButton = param.gmo;
            m_LeftButtonLabel = m_LeftButton.GetComponentInChildren<CMNUILabel>();
            m_DefaultLeftButtonPosition = m_LeftButton.transform.localPosition;
        }
        else if (1 == param.number)
        {
            m_RightButton = param.gmo;
            m_RightButtonLabel = m_RightButton.GetComponentInChildren<CMNUILabel>();
            m_DefaultRightButtonPosition = m_RightButton.transform.localPosition;
        }
    }
    #endregion

    #region ダイアログの種類決定
    /// <summary>
    /// Builds the dialog from a response: GetDialogData maps response.ResponseCode and
    /// response.RequestRetry to title, message and type (and plays the warning sound), then the
    /// private SetData stores response so the retry button can resend it. response must not be null
    /// because its fields are read here.
    /// </summary>
    public void SetData(
        HttpMsgPackRequest response,
        Action<HttpMsgPackRequest> callback = null,
        Func<bool> preFunction = null,
        Func<bool> function = null,
        Action clickclose = null)
    {
        //受け取ったリクエストから表示すべきダイアログの情報を取得する
        AppSystemDialog.DialogData data = GetDialogData((int)response.ResponseCode, response.RequestRetry);
        SetData(response, data, callback, preFunction, function, clickclose);
    }

    /// <summary>
    /// Same lookup as the response-only overload, so type, title and buttons still follow the
    /// response code, but the looked-up message is replaced by text; for example code 102001 keeps
    /// eClose and its single close button while showing the caller's text.
    /// </summary>
    public void SetData(
        HttpMsgPackRequest response,
        string text,
        Action<HttpMsgPackRequest> callback = null,
        Func<bool> preFunction = null,
        Func<bool> function = null,
        Action clickclose = null)
    {
        AppSystemDialog.DialogData data = GetDialogData((int)response.ResponseCode, response.RequestRetry);
        data.message = text;

        SetData(response, data, callback, preFunction, function, clickclose);
    }


    /// <summary>
    /// Builds a dialog without a response: title, msg1, notice and type go straight into DialogData
    /// and the private SetData receives null, so the action name is empty, parameters null, retry
    /// false and no request callback is stored. msg1 ends up in m_LabelMessage2, only clickclose is
    /// kept for the buttons, and no warning sound plays because GetDialogData is not called.
    /// </summary>
    public void SetData(
        string title,
        string msg1,
        string msg2,
        string notice,
        EDialogType type,
        Action clickclose)
    {
        AppSystemDialog.DialogData data = new DialogData(title, msg1, notice, type);
        SetData(null, data, null, null, null, clickclose);
    }

    /// <summary>
    /// ダイアログにデータをつっこむ
    /// SetTextArgsを実行するタイミングに注意してください
    /// </summary>
    /// <param name="response">HTTPからのレスポンス</param>
    /// <param name="data">ダイアログのデータ</param>
    /// <param name="preFunction">閉じる前にやりたい関数</param>
    /// <param name="function">閉じる時にやりたい関数</param>
    /// <param name="clickclose">アリーナボタンも兼ねたクローズボタンを押したときに処理したい関数(preFunctionの前に呼ばれる)</param>
    private void SetData(
        HttpMsgPackRequest response,
        AppSystemDialog.DialogData data,
        Action<HttpMsgPackRequest> callback,
        Func<bool> preFunction,
        Func<bool> function,
        Action clickclose)
    {
        // A null response means there is no request to resend: action name, parameters and retry
        // flag fall back to empty, null and false, and these stored values are what OnRightButton
        // passes to HttpRequestManager.Request for the retry types.
        m_ActionName = response != null ? response.ActionName : string.Empty;
        m_Request = response;
        m_RequestParams = response != null ? response.RequestParams : null;
        // callback serves two roles: the close paths call it with m_Request, and the retry paths
        // hand it to HttpRequestManager.Request as the new request's callback.
        m_RequestFunction = callback;
        m_RequestRetry = response != null ? response.RequestRetry : false;

        // Labels are filled before CalcSize, which measures their printedSize; DialogData.message
        // goes into the scrolling second label.
        m_LabelTitle.SafeText(data.title);
        // Message1 is emptied on every call, so CalcSize takes its empty branch and removes its
        // line height plus m_MessOffset from the window.
        m_LabelMessage1.SafeText(string.Empty);
        m_LabelMessage2.SafeText(data.message);
        m_LabelMessageNotice.SafeText(data.notice);

        // Stored for the button handlers, which branch on it when a button is pressed.
        m_DialogType = data.type;

        // Only eClose, eRetry, eRetryTitle and eTitle change the buttons; eMainte, eVersionUp,
        // eArena, eUnitOver, eDeckCostOver and eRealMoney match no case and leave both buttons as
        // the previous call left them.
        switch (m_DialogType)
        {
            //閉じるボタンだけ
            case EDialogType.eClose:
                // Single-button layout: the right button is hidden and the left one shown at x = 0
                // within its parent, captioned from the System text table; OnLeftButton then
                // treats it as the close button.
                m_RightButton.SafeActive(false);
                if (null != m_LeftButton)
                {
                    m_LeftButton.SetActive(true);
                    // Only x changes; y and z keep the values the button already had.
                    m_LeftButton.transform.SetLocalPositionX(0);
                    m_LeftButtonLabel.SafeText(TextData.GetText("System", 10105));

                }
                break;
            //リトライボタンと閉じるボタン
            case EDialogType.eRetry:
                // Two-button layout: both buttons return to the positions captured in Awake or
                // ReceiveLinkPrefab, undoing an earlier single-button call. The right button
                // resends the request and the left one closes.
                if (null != m_RightButton)
                {
                    m_RightButton.SetActive(true);
                    m_RightButton.transform.localPosition = m_DefaultRightButtonPosition;
                    m_RightButtonLabel.SafeText(TextData.GetText("System", 10106));
                }
                if (null != m_LeftButton)
                {
                    m_LeftButton.SetActive(true);
                    m_LeftButton.transform.localPosition = m_DefaultLeftButtonPosition;
                    m_LeftButtonLabel.SafeText(TextData.GetText("System", 10105));
                }
                break;
            //リトライボタンとタイトルボタン
            case EDialogType.eRetryTitle:
                // Same positions as eRetry, but the left caption comes from another text id and
                // OnLeftButton sends the player to the start scene instead of closing.
                if (null != m_RightButton)
                {
                    m_RightButton.SetActive(true);
                    m_RightButton.transform.localPosition = m_DefaultRightButtonPosition;
                    m_RightButtonLabel.SafeText(TextData.GetText("System", 10106));
                }
                if (null != m_LeftButton)
                {
                    m_LeftButton.SetActive(true);
                    m_LeftButton.transform.localPosition = m_DefaultLeftButtonPosition;
                    m_LeftButtonLabel.SafeText(TextData.GetText("System", 10107));
                }
                break;
            //タイトルボタンだけ
            case EDialogType.eTitle:
                // Title-only layout: placed like eClose, with the left caption taken from the same
                // text id as the eRetryTitle left button, and OnLeftButton leaving for the start
                // scene.
                m_RightButton.SafeActive(false);
                if (null != m_LeftButton)
                {
                    m_LeftButton.SetActive(true);
                    m_LeftButton.transform.SetLocalPositionX(0);
                    m_LeftButtonLabel.SafeText(TextData.GetText("System", 10107));
                }
                break;
        }

        // Callbacks are replaced on every call, including with null, so handlers from an earlier
        // dialog do not carry over. function is stored in m_CloseFunction, a field of WindowBase.
        m_PreCloseFunction = preFunction;
        m_CloseFunction = function;
        m_ClickCloseButtonFunction = clickclose;

        // Layout runs last, once the labels hold their final text; CalcSize resets to the prefab
        // layout before measuring.
        CalcSize();
    }

    /// <summary>
    /// Keeps the array reference as passed; called with no arguments, params supplies an empty
    /// array rather than null.
    /// </summary>
    public void SetTextArgs(params string[] args)
    {                                
        m_TextArgs = args;
    }
    #endregion

    /// <summary>
    /// 左ボタン処理
    /// </summary>
    public void OnLeftButton()
    {
        // Ignores presses unless the window is open and not already closing, so a second tap
        // during the closing phase cannot run the callbacks or the scene change twice.
        if (!IsOpen
            || IsClosing)
        {
            return;
        }
        CMNDebug.Log("OnLeftButton: " + m_DialogType);
        //タイトルボタン
        switch (m_DialogType)
        {
            // For eClose and eRetry the left button closes: clickclose runs first, then the
            // request callback receives the stored request, which is null for dialogs set up
            // without a response; each is skipped when null. Control then reaches
            // m_PreCloseFunction and Close below.
            case EDialogType.eClose:
            case EDialogType.eRetry:
                if (null != m_ClickCloseButtonFunction)
                {
                    m_ClickCloseButtonFunction();
                }
                if (null != m_RequestFunction)
                {
                    m_RequestFunction(m_Request);
                }
                break;
            // Title buttons close the dialog, reset the pending request state in AppSystem and
            // change to m_StartSceneName. The early return skips m_PreCloseFunction, and neither
            // clickclose nor the request callback is called on this path.
            case EDialogType.eRetryTitle:
            case EDialogType.eTitle:
                Close();
                AppSystem.Instance.ResetRequest();
                SceneBase.Instance.ChangeScene(m_StartSceneName);
                return;
            // Types without a case fall through to the shared pre-close call and Close.
            default: break;
        }
        // The bool returned by m_PreCloseFunction is discarded; Close runs whatever it returns.
        if (null != m_PreCloseFunction)
        {
            m_PreCloseFunction();
        }
        Close();
    }

    /// <summary>
    /// 右ボタン処理
    /// </summary>
    public void OnRightButton()
    {
        // Same open-and-not-closing guard as OnLeftButton.
        if (!IsOpen
            || IsClosing)
        {
            return;
        }
        CMNDebug.Log("OnRightButton: " + m_DialogType);
        //クローズボタン
        switch (m_DialogType)
        {
            //閉じるボタン
            case EDialogType.eClose:
                // eClose uses the same close sequence as the left button: clickclose, then the
                // request callback with the stored request.
                if (null != m_ClickCloseButtonFunction)
                {
                    m_ClickCloseButtonFunction();
                }
                if (null != m_RequestFunction)
                {
                    m_RequestFunction(m_Request);
                }
                break;
            //リトライボタン (エラー時リトライ対策： リクエストフラグを付ける）
            case EDialogType.eRetry:
                // Resends the stored request with its action name, parameters, callback and retry
                // flag; clickclose is not called for eRetry. The dialog then still runs
                // m_PreCloseFunction and closes while the new request is under way.
                HttpRequestManager.Request(m_ActionName, m_RequestParams, m_RequestFunction, IndicatorType.Normal, m_RequestRetry, true);
                break;
            //リトライボタン (エラー時リトライ対策： リクエストフラグを付ける）
            case EDialogType.eRetryTitle:
                // Unlike eRetry, eRetryTitle runs clickclose before resending the same stored
                // request.
                if (null != m_ClickCloseButtonFunction)
                {
                    m_ClickCloseButtonFunction();
                }
                HttpRequestManager.Request(m_ActionName, m_RequestParams, m_RequestFunction, IndicatorType.Normal, m_RequestRetry, true);
                break;
            // SetData hides the right button for eTitle; if it is pressed, this branch follows the
            // eClose sequence.
            case EDialogType.eTitle:
                if (null != m_ClickCloseButtonFunction)
                {
                    m_ClickCloseButtonFunction();
                }
                if (null != m_RequestFunction)
                {
                    m_RequestFunction(m_Request);
                }
                break;
            default: break;
        }
        // Every path that did not return ends here: the pre-close callback, its result ignored,
        // then Close.
        if (null != m_PreCloseFunction)
        {
            m_PreCloseFunction();
        }
        Close();
    }

    /// <summary>
    /// レスポンスコードに応じてダイアログの情報を切り替える
    /// </summary>
    /// <param name="response_code">レスポンスコード</param>
    /// <param name="retry">ダイアログを出すレスポンスを受け取った時のリクエスト時にリトライを許可されているか</param>
    /// <returns></returns>
    private AppSystemDialog.DialogData GetDialogData(int response_code, bool retry)
    {
        //効果音
        SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);

        // Starting values kept when no case overrides them: a System title, a default System
        // message, no notice and the eTitle type; the title id is the POPUP_DEPTH constant from
        // the base class. The warning sound above plays on every lookup, so both response-based
        // SetData overloads sound it even when the caller replaces the message.
        AppSystemDialog.DialogData data = new AppSystemDialog.DialogData(
            TextData.GetText("System", POPUP_DEPTH),
            TextData.GetText("System", 10010),
            string.Empty, AppSystemDialog.EDialogType.eTitle);

        // retry only changes the starting type. Every case except 100 assigns its own type, so the
        // flag decides the outcome for code 100 alone: with retry true it yields eRetryTitle,
        // otherwise eTitle, both with the default message.
        if (retry)
        {
            data.type = AppSystemDialog.EDialogType.eRetryTitle;
        }

        // Each code maps to a fixed System text id and type. Case order has no effect, which is
        // why 123020 and 123021 can sit ahead of 123001, and C# rejects a duplicate label, so a
        // code can appear only once. A new code needs a case here setting both fields, or it falls
        // to default.
        switch (response_code)
        {
            //通信エラー
            case 10:
                data.message = TextData.GetText("System", 10011);
                // Codes 10 and 401 and the default branch decide the type at run time: eRetryTitle
                // only when an AppSystem instance exists and its IsErrorRetry flag is set, eTitle
                // otherwise. IsExist is checked first so Instance is read only when one is
                // present.
                if (AppSystem.IsExist
                    && AppSystem.Instance.IsErrorRetry)
                {
                    data.type = AppSystemDialog.EDialogType.eRetryTitle;
                }
                else
                {
                    data.type = AppSystemDialog.EDialogType.eTitle;
                }
                break;
            // Leaves the starting values untouched, so this code shows the default title and
            // message with the retry-dependent type chosen above.
            case 100://場合によってはリトライあり
                break;
            case 401:
                data.message = TextData.GetText("System", 10012);
                if (AppSystem.IsExist
                    && AppSystem.Instance.IsErrorRetry)
                {
                    data.type = AppSystemDialog.EDialogType.eRetryTitle;
                }
                else
                {
                    data.type = AppSystemDialog.EDialogType.eTitle;
                }
                break;
            // eTitle codes produce the one-button layout whose left button closes, resets
            // AppSystem's request state and changes to the start scene; the left button never
            // calls the request callback.
            case 100001:
                data.message = TextData.GetText("System", 11002);
                data.type = AppSystemDialog.EDialogType.eTitle;
                break;
            case 100002:
                data.message = TextData.GetText("System", 11003);
                data.type = AppSystemDialog.EDialogType.eTitle;
                break;
            case 100003:
                data.message = TextData.GetText("System", 11004);
                data.type = AppSystemDialog.EDialogType.eTitle;
                break;
            case 100004:
                data.message = TextData.GetText("System", 11005);
                data.type = AppSystemDialog.EDialogType.eTitle;
                break;
            case 100005:
                data.message = TextData.GetText("System", 11006);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            // 100006 shares its text id with 100001 but allows a retry, so the wording is the same
            // while the buttons differ.
            case 100006:
                data.message = TextData.GetText("System", 11002);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 101001:
                data.message = TextData.GetText("System", 11289);
                data.type = AppSystemDialog.EDialogType.eTitle;
                break;
            // 101002 uses the same text id as the default branch but always yields eTitle, without
            // the IsErrorRetry check.
            case 101002:
                data.message = TextData.GetText("System", 11000);
                data.type = AppSystemDialog.EDialogType.eTitle;
                break;
            // eClose codes keep the player on the current screen: the single left button runs
            // clickclose, then the request callback with the stored response, then
            // m_PreCloseFunction, then closes, so callers react to these codes inside those
            // callbacks.
            case 102001:
                data.message = TextData.GetText("System", 11007);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 102002:
                data.message = TextData.GetText("System", 11008);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 102003:
                data.message = TextData.GetText("System", 11009);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            // eRetryTitle codes get two buttons: the right one runs clickclose and resends the
            // stored request through HttpRequestManager, the left one abandons it for the start
            // scene. The resend uses the action name, parameters and retry flag stored from this
            // response.
            case 102004:
                data.message = TextData.GetText("System", 11010);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 102005:
                data.message = TextData.GetText("System", 11011);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 102006:
                data.message = TextData.GetText("System", 11012);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 102007:
                data.message = TextData.GetText("System", 11013);
                data.type = AppSystemDialog.EDialogType.eTitle;
                break;
            case 102008:
                data.message = TextData.GetText("System", 11014);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 102009:
                data.message = TextData.GetText("System", 11015);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 102010:
                data.message = TextData.GetText("System", 11016);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 102101:
                data.message = TextData.GetText("System", 11017);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 102102:
                data.message = TextData.GetText("System", 11018);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 102103:
                data.message = TextData.GetText("System", 11019);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 102104:
                data.message = TextData.GetText("System", 11020);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 102105:
                data.message = TextData.GetText("System", 11021);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 103001:
                data.message = TextData.GetText("System", 11022);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 103002:
                data.message = TextData.GetText("System", 11023);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 103003:
                data.message = TextData.GetText("System", 11024);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 103004:
                data.message = TextData.GetText("System", 11025);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            // Text ids do not follow the codes: 103005 uses 11296 while its neighbours sit near
            // 11024, so an id must be read from its case, never worked out from the code.
            case 103005:
                data.message = TextData.GetText("System", 11296);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 103101:
                data.message = TextData.GetText("System", 11026);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 103102:
                data.message = TextData.GetText("System", 11027);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 103103:
                data.message = TextData.GetText("System", 11028);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 103104:
                data.message = TextData.GetText("System", 11029);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 103105:
                data.message = TextData.GetText("System", 11030);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 103106:
                data.message = TextData.GetText("System", 11031);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 103107:
                data.message = TextData.GetText("System", 11032);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 103108:
                data.message = TextData.GetText("System", 11033);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 103901:
                data.message = TextData.GetText("System", 11034);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 104001:
                data.message = TextData.GetText("System", 11035);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 104002:
                data.message = TextData.GetText("System", 11036);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 104003:
                data.message = TextData.GetText("System", 11037);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 104004:
                data.message = TextData.GetText("System", 11038);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 104005:
                data.message = TextData.GetText("System", 11039);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 104006:
                data.message = TextData.GetText("System", 11040);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 104007:
                data.message = TextData.GetText("System", 11041);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 104008:
                data.message = TextData.GetText("System", 11042);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 104101:
                data.message = TextData.GetText("System", 11043);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 104102:
                data.message = TextData.GetText("System", 11044);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 105001:
                data.message = TextData.GetText("System", 11045);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 105002:
                data.message = TextData.GetText("System", 11046);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 105003:
                data.message = TextData.GetText("System", 11047);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 105004:
                data.message = TextData.GetText("System", 11048);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 105005:
                data.message = TextData.GetText("System", 11049);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 105006:
                data.message = TextData.GetText("System", 11050);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 105007:
                data.message = TextData.GetText("System", 11051);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 105008:
                data.message = TextData.GetText("System", 11052);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 105009:
                data.message = TextData.GetText("System", 11053);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 105010:
                data.message = TextData.GetText("System", 11054);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 105011:
                data.message = TextData.GetText("System", 11290);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 105012:
                data.message = TextData.GetText("System", 11291);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 105013:
                data.message = TextData.GetText("System", 11297);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 105014:
                data.message = TextData.GetText("System", 11298);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 105015:
                data.message = TextData.GetText("System", 11299);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 105101:
                data.message = TextData.GetText("System", 11055);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 105102:
                data.message = TextData.GetText("System", 11056);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 105103:
                data.message = TextData.GetText("System", 11300);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 106001:
                data.message = TextData.GetText("System", 11057);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 106101:
                data.message = TextData.GetText("System", 11058);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107001:
                data.message = TextData.GetText("System", 11059);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107002:
                data.message = TextData.GetText("System", 11060);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107003:
                data.message = TextData.GetText("System", 11061);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107004:
                data.message = TextData.GetText("System", 11062);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107005:
                data.message = TextData.GetText("System", 11063);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107006:
                data.message = TextData.GetText("System", 11064);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107007:
                data.message = TextData.GetText("System", 11065);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107008:
                data.message = TextData.GetText("System", 11066);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107009:
                data.message = TextData.GetText("System", 11067);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107010:
                data.message = TextData.GetText("System", 11068);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107101:
                data.message = TextData.GetText("System", 11069);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107102:
                data.message = TextData.GetText("System", 11070);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107103:
                data.message = TextData.GetText("System", 11071);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107104:
                data.message = TextData.GetText("System", 11072);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107105:
                data.message = TextData.GetText("System", 11073);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107106:
                data.message = TextData.GetText("System", 11074);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107107:
                data.message = TextData.GetText("System", 11075);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107108:
                data.message = TextData.GetText("System", 11076);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107109:
                data.message = TextData.GetText("System", 11077);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107110:
                data.message = TextData.GetText("System", 11078);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107111:
                data.message = TextData.GetText("System", 11079);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107112:
                data.message = TextData.GetText("System", 11080);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107113:
                data.message = TextData.GetText("System", 11081);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107201:
                data.message = TextData.GetText("System", 11082);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107202:
                data.message = TextData.GetText("System", 11083);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107203:
                data.message = TextData.GetText("System", 11084);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107204:
                data.message = TextData.GetText("System", 11085);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107205:
                data.message = TextData.GetText("System", 11086);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107206:
                data.message = TextData.GetText("System", 11087);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107207:
                data.message = TextData.GetText("System", 11088);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107208:
                data.message = TextData.GetText("System", 11089);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107209:
                data.message = TextData.GetText("System", 11090);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107210:
                data.message = TextData.GetText("System", 11091);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107211:
                data.message = TextData.GetText("System", 11092);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107212:
                data.message = TextData.GetText("System", 11093);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107213:
                data.message = TextData.GetText("System", 11094);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107214:
                data.message = TextData.GetText("System", 11095);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107215:
                data.message = TextData.GetText("System", 11096);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107216:
                data.message = TextData.GetText("System", 11097);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107217:
                data.message = TextData.GetText("System", 11098);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107218:
                data.message = TextData.GetText("System", 11099);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107301:
                data.message = TextData.GetText("System", 11100);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107302:
                data.message = TextData.GetText("System", 11101);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107303:
                data.message = TextData.GetText("System", 11102);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107304:
                data.message = TextData.GetText("System", 11103);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107305:
                data.message = TextData.GetText("System", 11104);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107306:
                data.message = TextData.GetText("System", 11105);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107307:
                data.message = TextData.GetText("System", 11106);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107401:
                data.message = TextData.GetText("System", 11107);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107402:
                data.message = TextData.GetText("System", 11108);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107403:
                data.message = TextData.GetText("System", 11109);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107404:
                data.message = TextData.GetText("System", 11110);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107405:
                data.message = TextData.GetText("System", 11111);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107501:
                data.message = TextData.GetText("System", 11112);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107502:
                data.message = TextData.GetText("System", 11113);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107503:
                data.message = TextData.GetText("System", 11114);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107504:
                data.message = TextData.GetText("System", 11115);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107505:
                data.message = TextData.GetText("System", 11116);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107506:
                data.message = TextData.GetText("System", 11117);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107507:
                data.message = TextData.GetText("System", 11118);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 107508:
                data.message = TextData.GetText("System", 11119);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107509:
                data.message = TextData.GetText("System", 11120);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 107510:
                data.message = TextData.GetText("System", 11121);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 109001:
                data.message = TextData.GetText("System", 11122);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109002:
                data.message = TextData.GetText("System", 11123);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109003:
                data.message = TextData.GetText("System", 11124);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109011:
                data.message = TextData.GetText("System", 11125);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109012:
                data.message = TextData.GetText("System", 11126);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109013:
                data.message = TextData.GetText("System", 11127);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109103:
                data.message = TextData.GetText("System", 11128);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 109104:
                data.message = TextData.GetText("System", 11129);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 109105:
                data.message = TextData.GetText("System", 11130);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109106:
                data.message = TextData.GetText("System", 11131);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109107:
                data.message = TextData.GetText("System", 11132);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109108:
                data.message = TextData.GetText("System", 11133);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109109:
                data.message = TextData.GetText("System", 11134);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 109110:
                data.message = TextData.GetText("System", 11135);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109201:
                data.message = TextData.GetText("System", 11136);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 109301:
                data.message = TextData.GetText("System", 11137);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109302:
                data.message = TextData.GetText("System", 11138);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109303:
                data.message = TextData.GetText("System", 11139);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109304:
                data.message = TextData.GetText("System", 11140);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109305:
                data.message = TextData.GetText("System", 11141);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 109306:
                data.message = TextData.GetText("System", 11142);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110001:
                data.message = TextData.GetText("System", 11143);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110002:
                data.message = TextData.GetText("System", 11144);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110003:
                data.message = TextData.GetText("System", 11145);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110004:
                data.message = TextData.GetText("System", 11146);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110005:
                data.message = TextData.GetText("System", 11147);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110006:
                data.message = TextData.GetText("System", 11148);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110007:
                data.message = TextData.GetText("System", 11149);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110008:
                data.message = TextData.GetText("System", 11150);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 110009:
                data.message = TextData.GetText("System", 11151);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 110010:
                data.message = TextData.GetText("System", 11152);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 110011:
                data.message = TextData.GetText("System", 11153);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 110012:
                data.message = TextData.GetText("System", 11154);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110013:
                data.message = TextData.GetText("System", 11155);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110014:
                data.message = TextData.GetText("System", 11156);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110015:
                data.message = TextData.GetText("System", 11157);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110016:
                data.message = TextData.GetText("System", 11158);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110017:
                data.message = TextData.GetText("System", 11159);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110018:
                data.message = TextData.GetText("System", 11160);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 110019:
                data.message = TextData.GetText("System", 11161);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 111001:
                data.message = TextData.GetText("System", 11162);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 111002:
                data.message = TextData.GetText("System", 11163);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 111003:
                data.message = TextData.GetText("System", 11164);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 111101:
                data.message = TextData.GetText("System", 11165);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 111102:
                data.message = TextData.GetText("System", 11166);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 111103:
                data.message = TextData.GetText("System", 11167);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 111104:
                data.message = TextData.GetText("System", 11168);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 112001:
                data.message = TextData.GetText("System", 11169);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 112002:
                data.message = TextData.GetText("System", 11170);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 112003:
                data.message = TextData.GetText("System", 11171);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 112004:
                data.message = TextData.GetText("System", 11172);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 112005:
                data.message = TextData.GetText("System", 11173);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 114001:
                data.message = TextData.GetText("System", 11174);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 114002:
                data.message = TextData.GetText("System", 11175);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 114003:
                data.message = TextData.GetText("System", 11176);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 114004:
                data.message = TextData.GetText("System", 11177);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 114005:
                data.message = TextData.GetText("System", 11178);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 114101:
                data.message = TextData.GetText("System", 11179);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            // 114102 and 114103 are the only codes that also replace the title, with text from the
            // FriendList table instead of the System one; every other case keeps the starting
            // title.
            case 114102:
                data.title = TextData.GetText("FriendList", 700440);
                data.message = TextData.GetText("System", 11180);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 114103:
                data.title = TextData.GetText("FriendList", 700440);
                data.message = TextData.GetText("System", 11181);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 114104:
                data.message = TextData.GetText("System", 11182);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 114105:
                data.message = TextData.GetText("System", 11183);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 114201:
                data.message = TextData.GetText("System", 11184);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 114202:
                data.message = TextData.GetText("System", 11185);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 114203:
                data.message = TextData.GetText("System", 11186);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 114301:
                data.message = TextData.GetText("System", 11187);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 114401:
                data.message = TextData.GetText("System", 11188);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 114402:
                data.message = TextData.GetText("System", 11189);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 114403:
                data.message = TextData.GetText("System", 11190);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 114404:
                data.message = TextData.GetText("System", 11191);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 115001:
                data.message = TextData.GetText("System", 11192);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 115002:
                data.message = TextData.GetText("System", 11193);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 115003:
                data.message = TextData.GetText("System", 11194);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 116001:
                data.message = TextData.GetText("System", 11195);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 116002:
                data.message = TextData.GetText("System", 11196);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 116003:
                data.message = TextData.GetText("System", 11197);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 116004:
                data.message = TextData.GetText("System", 11198);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 116005:
                data.message = TextData.GetText("System", 11199);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 116006:
                data.message = TextData.GetText("System", 11200);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 116007:
                data.message = TextData.GetText("System", 11201);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 116008:
                data.message = TextData.GetText("System", 11202);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 118001:
                data.message = TextData.GetText("System", 11203);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 118002:
                data.message = TextData.GetText("System", 11204);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 119001:
                data.message = TextData.GetText("System", 11205);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 119002:
                data.message = TextData.GetText("System", 11206);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 119003:
                data.message = TextData.GetText("System", 11207);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 119101:
                data.message = TextData.GetText("System", 11208);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 119102:
                data.message = TextData.GetText("System", 11209);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 119103:
                data.message = TextData.GetText("System", 11210);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 120001:
                data.message = TextData.GetText("System", 11211);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 120002:
                data.message = TextData.GetText("System", 11212);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 120003:
                data.message = TextData.GetText("System", 11213);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 121001:
                data.message = TextData.GetText("System", 11214);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 121002:
                data.message = TextData.GetText("System", 11215);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 121003:
                data.message = TextData.GetText("System", 11216);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 121004:
                data.message = TextData.GetText("System", 11217);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 121005:
                data.message = TextData.GetText("System", 11218);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 121006:
                data.message = TextData.GetText("System", 11219);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 121007:
                data.message = TextData.GetText("System", 11220);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 121008:
                data.message = TextData.GetText("System", 11221);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 121009:
                data.message = TextData.GetText("System", 11222);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 121010:
                data.message = TextData.GetText("System", 11223);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 121011:
                data.message = TextData.GetText("System", 11224);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 121012:
                data.message = TextData.GetText("System", 11225);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 121013:
                data.message = TextData.GetText("System", 11226);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 122001:
                data.message = TextData.GetText("System", 11227);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 122002:
                data.message = TextData.GetText("System", 11228);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 122003:
                data.message = TextData.GetText("System", 11229);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 122004:
                data.message = TextData.GetText("System", 11230);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 122005:
                data.message = TextData.GetText("System", 11231);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 122006:
                data.message = TextData.GetText("System", 11232);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 122007:
                data.message = TextData.GetText("System", 11233);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 122008:
                data.message = TextData.GetText("System", 11234);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 122009:
                data.message = TextData.GetText("System", 11235);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 122010:
                data.message = TextData.GetText("System", 11236);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123020:
                data.message = TextData.GetText("System", 11237);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123021:
                data.message = TextData.GetText("System", 11292);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 123001:
                data.message = TextData.GetText("System", 11238);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123002:
                data.message = TextData.GetText("System", 11239);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123003:
                data.message = TextData.GetText("System", 11240);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123004:
                data.message = TextData.GetText("System", 11241);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 123005:
                data.message = TextData.GetText("System", 11242);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 123006:
                data.message = TextData.GetText("System", 11243);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 123007:
                data.message = TextData.GetText("System", 11244);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123008:
                data.message = TextData.GetText("System", 11245);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123009:
                data.message = TextData.GetText("System", 11246);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123010:
                data.message = TextData.GetText("System", 11247);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123011:
                data.message = TextData.GetText("System", 11248);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123012:
                data.message = TextData.GetText("System", 11249);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123013:
                data.message = TextData.GetText("System", 11250);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123014:
                data.message = TextData.GetText("System", 11251);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123015:
                data.message = TextData.GetText("System", 11252);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 123016:
                data.message = TextData.GetText("System", 11253);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123017:
                data.message = TextData.GetText("System", 11254);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123018:
                data.message = TextData.GetText("System", 11255);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 123101:
                data.message = TextData.GetText("System", 11256);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 123102:
                data.message = TextData.GetText("System", 11257);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 123201:
                data.message = TextData.GetText("System", 11258);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124001:
                data.message = TextData.GetText("System", 11259);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124002:
                data.message = TextData.GetText("System", 11260);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124003:
                data.message = TextData.GetText("System", 11261);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124004:
                data.message = TextData.GetText("System", 11262);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124005:
                data.message = TextData.GetText("System", 11263);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124006:
                data.message = TextData.GetText("System", 11264);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124007:
                data.message = TextData.GetText("System", 11265);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124008:
                data.message = TextData.GetText("System", 11266);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124009:
                data.message = TextData.GetText("System", 11267);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124010:
                data.message = TextData.GetText("System", 11268);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124011:
                data.message = TextData.GetText("System", 11269);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124012:
                data.message = TextData.GetText("System", 11270);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124013:
                data.message = TextData.GetText("System", 11271);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124101:
                data.message = TextData.GetText("System", 11272);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124102:
                data.message = TextData.GetText("System", 11273);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124103:
                data.message = TextData.GetText("System", 11274);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124104:
                data.message = TextData.GetText("System", 11275);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124201:
                data.message = TextData.GetText("System", 11276);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124202:
                data.message = TextData.GetText("System", 11277);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 124203:
                data.message = TextData.GetText("System", 11278);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 125001:
                data.message = TextData.GetText("System", 11279);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 125002:
                data.message = TextData.GetText("System", 11280);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 125003:
                data.message = TextData.GetText("System", 11281);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 125004:
                data.message = TextData.GetText("System", 11282);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 125005:
                data.message = TextData.GetText("System", 11283);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 125006:
                data.message = TextData.GetText("System", 11284);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 126001:
                data.message = TextData.GetText("System", 11285);
                data.type = AppSystemDialog.EDialogType.eRetryTitle;
                break;
            case 126002:
                data.message = TextData.GetText("System", 11286);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 126003:
                data.message = TextData.GetText("System", 11287);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 126004:
                data.message = TextData.GetText("System", 11288);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 126005:
                data.message = TextData.GetText("System", 11293);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 127001:
                data.message = TextData.GetText("System", 11294);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            case 127202:
                data.message = TextData.GetText("System", 11295);
                data.type = AppSystemDialog.EDialogType.eClose;
                break;
            // Any code without a case, including 0 or a negative value, shows the same message id
            // as 101002 and picks its type from AppSystem.IsErrorRetry as codes 10 and 401 do.
            // Example: 999999 with IsErrorRetry set gives eRetryTitle; with no AppSystem instance
            // it gives eTitle.
            default:
                data.message = TextData.GetText("System", 11000);
                if (AppSystem.IsExist
                    && AppSystem.Instance.IsErrorRetry)
                {
                    data.type = AppSystemDialog.EDialogType.eRetryTitle;
                }
                else
                {
                    data.type = AppSystemDialog.EDialogType.eTitle;
                }
                break;
        }
        // Logs the final code and type, the two values SetData turns into text and buttons.
        CMNDebug.Log("ResponseCode: " + response_code + " DialogType: " + data.type);
        return data;
    }

    /// <summary>
    /// 各要素を初期位置に戻す！
    /// </summary>
    public void Reset()
    {
        // Restores each element from the matching element of m_Resources, the prefab asset's
        // component. CalcSize only adds offsets to current positions and sizes, so without this
        // step a second SetData would stack its growth on the first: a 30-unit title growth moves
        // the title up 15, and applied twice it would move it 30.
        if (null != m_LabelTitle)
        {
            m_LabelTitle.transform.localPosition = m_Resources.m_LabelTitle.transform.localPosition;
        }
        if (null != m_LabelMessage1)
        {
            m_LabelMessage1.transform.localPosition = m_Resources.m_LabelMessage1.transform.localPosition;
        }
        if (null != m_LabelMessage2)
        {
            m_LabelMessage2.transform.localPosition = m_Resources.m_LabelMessage2.transform.localPosition;
        }
        if (null != m_LabelMessageNotice)
        {
            m_LabelMessageNotice.transform.localPosition = m_Resources.m_LabelMessageNotice.transform.localPosition;
        }
        // Width and height both come from the prefab, undoing the height change CalcSize made
        // through SetDimensions; the position is restored separately.
        if (null != m_BG)
        {
            m_BG.SetDimensions(m_Resources.m_BG.width, m_Resources.m_BG.height);
            m_BG.transform.localPosition = m_Resources.m_BG.transform.localPosition;
        }
        if (null != m_Frame)
        {
            m_Frame.SetDimensions(m_Resources.m_Frame.width, m_Resources.m_Frame.height);
            m_Frame.transform.localPosition = m_Resources.m_Frame.transform.localPosition;
        }
        if (null != m_ButtonParent)
        {
            m_ButtonParent.transform.localPosition = m_Resources.m_ButtonParent.transform.localPosition;
        }
        if (null != m_CloseButtonParent)
        {
            m_CloseButtonParent.transform.localPosition = m_Resources.m_CloseButtonParent.transform.localPosition;
        }
        // The scroll view also gets its clip region and clip offset back, because CalcSize
        // enlarges the region and scrolling changes the offset; resetting clipOffset discards any
        // scroll position left from the previous message.
        if (null != m_ScrollView)
        {
            m_ScrollView.transform.localPosition = m_Resources.m_ScrollView.transform.localPosition;
            // res is read from the prefab's scroll view and used without a check, so the prefab's
            // scroll view must carry a UIPanel whenever the instance's does.
            UIPanel res = m_Resources.m_ScrollView.GetComponent<UIPanel>();
            UIPanel panel = m_ScrollView.GetComponent<UIPanel>();
            if (null != panel)
            {
                // A component-wise copy of the prefab's region; in NGUI x and y are the centre and
                // z and w the size, so this undoes both the centre shift and the height growth
                // CalcSize applies.
                panel.baseClipRegion = new Vector4(res.baseClipRegion.x, res.baseClipRegion.y, res.baseClipRegion.z, res.baseClipRegion.w);
                panel.clipOffset = res.clipOffset;
            }
            // The scrollbar's position and background size are restored because CalcSize moves the
            // bar with the scroll view and stretches its background.
            if (null != m_ScrollView.verticalScrollBar)
            {
                m_ScrollView.verticalScrollBar.transform.localPosition = m_Resources.m_ScrollView.verticalScrollBar.transform.localPosition;
                if (null != m_ScrollView.verticalScrollBar.backgroundWidget)
                {
                    m_ScrollView.verticalScrollBar.backgroundWidget.SetDimensions(m_Resources.m_ScrollView.verticalScrollBar.backgroundWidget.width, m_Resources.m_ScrollView.verticalScrollBar.backgroundWidget.height);
                }
            }
        }
    }

    /// <summary>
    /// 大きさと配置
    /// </summary>
    public void CalcSize()
    {
        // sizeY collects the window height change and each moveY the vertical shift of one
        // element. All start at zero, are built up over the four labels from top to bottom, and
        // are applied only after every label has been measured.
        float sizeY = 0;

        float getSizeTitle = 0;
        float getSizeMessage1 = 0;
        float getSizeMessage2 = 0;//MessageだけScrollView内にいるのでクリッピング領域を変更する必要がある
        float getSizeMessageNotice = 0;

        float moveYTitle = 0;
        float moveYMessage1 = 0;
        float moveYMessage2 = 0;
        float moveYMessageNotice = 0;
        float moveYButton = 0;

        // Message2's growth before any cap, kept apart because the window limit reduces
        // getSizeMessage2 while the label's BoxCollider still grows by the full amount.
        float colliderSizeMessage2 = 0;



        //一回初期状態に戻します
        Reset();


        //高さPrintedSize - ラベルのサイズで引く値が何行分？
        getSizeTitle = m_LabelTitle.printedSize.y - m_LabelTitle.fontSize;
        // Each label's extra height is printedSize.y minus fontSize, the height beyond one line,
        // so a one-line label gives 0. An empty title instead removes a whole fontSize from the
        // window and moves everything below it up by half a fontSize; the title itself stays put.
        if (string.IsNullOrEmpty(m_LabelTitle.text))
        {
            sizeY -= m_LabelTitle.fontSize;
            moveYMessage1 += m_LabelTitle.fontSize / 2;
            moveYMessage2 += m_LabelTitle.fontSize / 2;
            moveYMessageNotice += m_LabelTitle.fontSize / 2;
            moveYButton += m_LabelTitle.fontSize / 2;
        }
        else
        {
            // A longer title grows the window by its extra height, rising by half of it while
            // everything below drops by half. Example: printedSize.y 60 at fontSize 30 gives 30,
            // so the window gains 30, the title rises 15 and the other labels and the buttons drop
            // 15.
            sizeY += getSizeTitle;
            moveYTitle += getSizeTitle / 2f;
            moveYMessage1 -= getSizeTitle / 2f;
            moveYMessage2 -= getSizeTitle / 2f;
            moveYMessageNotice -= getSizeTitle / 2f;
            moveYButton -= getSizeTitle / 2f;
        }

        getSizeMessage1 = m_LabelMessage1.printedSize.y - m_LabelMessage1.fontSize;
        // Message1 is empty after the private SetData, so this branch is the usual one: it removes
        // fontSize plus m_MessOffset. Example at fontSize 24 with the default offset 4: sizeY
        // drops by 28, the title moves down 16 (12 + 4), and Message2, the notice and the buttons
        // move up 16.
        if (string.IsNullOrEmpty(m_LabelMessage1.text))
        {
            sizeY -= m_LabelMessage1.fontSize + m_MessOffset;
            moveYTitle -= m_LabelMessage1.fontSize / 2 + m_MessOffset;
            moveYMessage2 += m_LabelMessage1.fontSize / 2 + m_MessOffset;
            moveYMessageNotice += m_LabelMessage1.fontSize / 2 + m_MessOffset;
            moveYButton += m_LabelMessage1.fontSize / 2 + m_MessOffset;
        }
        else
        {
            // A non-empty Message1, set through the Message property before a later CalcSize,
            // grows the window by its extra lines: it and the title move up by half, the elements
            // below down by half.
            sizeY += getSizeMessage1;
            moveYTitle += getSizeMessage1 / 2f;
            moveYMessage1 += getSizeMessage1 / 2f;
            moveYMessage2 -= getSizeMessage1 / 2f;
            moveYMessageNotice -= getSizeMessage1 / 2f;
            moveYButton -= getSizeMessage1 / 2f;
        }

        getSizeMessage2 = m_LabelMessage2.printedSize.y - m_LabelMessage2.fontSize;
        colliderSizeMessage2 = getSizeMessage2;
        // An empty Message2 removes its line and m_MessOffset just as Message1 does, moving the
        // title and Message1 down and the notice and buttons up.
        if (string.IsNullOrEmpty(m_LabelMessage2.text))
        {
            sizeY -= m_LabelMessage2.fontSize + m_MessOffset;
            moveYTitle -= m_LabelMessage2.fontSize / 2 + m_MessOffset;
            moveYMessage1 -= m_LabelMessage2.fontSize / 2 + m_MessOffset;
            moveYMessageNotice += m_LabelMessage2.fontSize / 2 + m_MessOffset;
            moveYButton += m_LabelMessage2.fontSize / 2 + m_MessOffset;
        }
        else
        {
            // A multi-line Message2 grows the window by its extra height, with Message2 and the
            // labels above it rising by half and the notice and buttons dropping by half. Example:
            // printedSize.y 96 at fontSize 24 gives 72, so the window gains 72 and the split is 36
            // each way, before any cap.
            sizeY += getSizeMessage2;
            moveYTitle += getSizeMessage2 / 2f;
            moveYMessage1 += getSizeMessage2 / 2f;
            moveYMessage2 += getSizeMessage2 / 2f;
            moveYMessageNotice -= getSizeMessage2 / 2f;
            moveYButton -= getSizeMessage2 / 2f;
        }

        getSizeMessageNotice = m_LabelMessageNotice.printedSize.y - m_LabelMessageNotice.fontSize;
        // An empty notice uses m_NoticeOffset (default 8) instead of m_MessOffset; everything
        // above moves down and only the buttons move up, since they alone sit below it. Example at
        // fontSize 20: the window loses 28, the labels above drop 18 and the buttons rise 18.
        if (string.IsNullOrEmpty(m_LabelMessageNotice.text))
        {
            sizeY -= m_LabelMessageNotice.fontSize + m_NoticeOffset;
            moveYTitle -= m_LabelMessageNotice.fontSize / 2 + m_NoticeOffset;
            moveYMessage1 -= m_LabelMessageNotice.fontSize / 2 + m_NoticeOffset;
            moveYMessage2 -= m_LabelMessageNotice.fontSize / 2 + m_NoticeOffset;
            moveYButton += m_LabelMessageNotice.fontSize / 2 + m_NoticeOffset;
        }
        else
        {
            // A longer notice grows the window; the buttons are the only element below it, so they
            // alone move down.
            sizeY += getSizeMessageNotice;
            moveYTitle += getSizeMessageNotice / 2f;
            moveYMessage1 += getSizeMessageNotice / 2f;
            moveYMessage2 += getSizeMessageNotice / 2f;
            moveYMessageNotice += getSizeMessageNotice / 2f;
            moveYButton -= getSizeMessageNotice / 2f;
        }

        //ウィンドウ枠形成
        if (null != m_BG)
        {
            // Caps the final height at m_MaxWindowSize, measured from the reset prefab height. The
            // excess is split in two: the upper labels move down by one half and the notice and
            // buttons up by the same, and Message2's clip growth is cut by the whole excess so the
            // extra text scrolls. Example: height 300, sizeY 400, limit 600 gives excess 100, over
            // 50, sizeY 300; a Message2 growth of 360 leaves a clip growth of 260.
            if (m_BG.height + sizeY > m_MaxWindowSize)
            {
                float over = (m_BG.height + sizeY - m_MaxWindowSize) / 2f;
                sizeY = m_MaxWindowSize - m_BG.height;

                moveYTitle -= over;
                moveYMessage1 -= over;
                moveYMessage2 -= over;
                moveYMessageNotice += over;
                moveYButton += over;
                getSizeMessage2 -= over * 2;//ここでクリッピング領域変更
            }
            // The int cast truncates sizeY toward zero; the width is unchanged.
            m_BG.SetDimensions(m_BG.width, m_BG.height + (int)sizeY);
        }
        if (null != m_Frame)
        {
            // When frame and background are the same sprite it has already been resized, so the
            // frame step is skipped to avoid adding sizeY twice.
            if (m_Frame != m_BG)
            {
                m_Frame.SetDimensions(m_Frame.width, m_Frame.height + (int)sizeY);
            }
        }

        //座標移動！！
        if (null != m_LabelTitle)
        {
            // Each element moves from its reset position by its accumulated shift; x and z are
            // kept.
            m_LabelTitle.transform.localPosition = new Vector3(m_LabelTitle.transform.localPosition.x, m_LabelTitle.transform.localPosition.y + moveYTitle, m_LabelTitle.transform.localPosition.z);
        }
        if (null != m_LabelMessage1)
        {
            m_LabelMessage1.transform.localPosition = new Vector3(m_LabelMessage1.transform.localPosition.x, m_LabelMessage1.transform.localPosition.y + moveYMessage1, m_LabelMessage1.transform.localPosition.z);
        }
        if (null != m_LabelMessage2)
        {
            // Uses Unity's object truth test, so a destroyed scroll view counts as absent. With a
            // scroll view the view is moved instead of the label, since the label sits inside it,
            // and its clip region grows.
            if (m_ScrollView)
            {
                m_ScrollView.transform.localPosition = new Vector3(m_ScrollView.transform.localPosition.x, m_ScrollView.transform.localPosition.y + moveYMessage2, m_ScrollView.transform.localPosition.z);
                UIPanel panel = m_ScrollView.GetComponent<UIPanel>();
                if (null != panel)
                {
                    // Height w grows by g and centre y drops by g/2, so the top edge stays fixed
                    // and the visible area extends downward: with a region centred at 0 of height
                    // 100 and g 60, the top stays at 50 and the bottom moves from -50 to -110.
                    panel.baseClipRegion = new Vector4(panel.baseClipRegion.x, panel.baseClipRegion.y - getSizeMessage2 / 2f, panel.baseClipRegion.z, panel.baseClipRegion.w + getSizeMessage2);
                }
                // The BoxCollider grows the same way but by the uncapped colliderSizeMessage2, so
                // it spans the whole printed text; the label must carry a BoxCollider whenever a
                // scroll view is assigned, because GetComponent's result is used without a check.
                BoxCollider collider = m_LabelMessage2.GetComponent<BoxCollider>();
                collider.center = new Vector3(collider.center.x, collider.center.y - colliderSizeMessage2 / 2f, collider.center.z);
                collider.size = new Vector3(collider.size.x, collider.size.y + colliderSizeMessage2, collider.size.z);
                if (null != m_ScrollView.verticalScrollBar)
                {
                    // The scrollbar follows the scroll view's shift, and its background is
                    // lengthened by the capped growth, matching the visible region rather than the
                    // full text.
                    m_ScrollView.verticalScrollBar.transform.localPosition = new Vector3(m_ScrollView.verticalScrollBar.transform.localPosition.x , m_ScrollView.verticalScrollBar.transform.localPosition.y + moveYMessage2, m_ScrollView.verticalScrollBar.transform.localPosition.z);
                    m_ScrollView.verticalScrollBar.backgroundWidget.SetDimensions(m_ScrollView.verticalScrollBar.backgroundWidget.width, (int)(m_ScrollView.verticalScrollBar.backgroundWidget.height + getSizeMessage2));
                }
            }
            else
            {
                // Without a scroll view the label itself is moved and no clipping applies.
                m_LabelMessage2.transform.localPosition = new Vector3(m_LabelMessage2.transform.localPosition.x, m_LabelMessage2.transform.localPosition.y + moveYMessage2, m_LabelMessage2.transform.localPosition.z);
            }
        }
        if (null != m_LabelMessageNotice)
        {
            m_LabelMessageNotice.transform.localPosition = new Vector3(m_LabelMessageNotice.transform.localPosition.x, m_LabelMessageNotice.transform.localPosition.y + moveYMessageNotice, m_LabelMessageNotice.transform.localPosition.z);
        }
        if (null != m_ButtonParent)
        {
            // Buttons move by moveYButton, which each non-empty label above lowered and each empty
            // one raised.
            m_ButtonParent.transform.localPosition = new Vector3(m_ButtonParent.transform.localPosition.x, m_ButtonParent.transform.localPosition.y + moveYButton, m_ButtonParent.transform.localPosition.z);
        }
        if (null != m_CloseButtonParent)
        {
            // The close button parent follows the window's top edge, moving by half of sizeY
            // truncated to int: a growth of 72 lifts it 36, and the shrink of 28 from an empty
            // Message1 lowers it 14.
            m_CloseButtonParent.transform.localPosition = new Vector3(m_CloseButtonParent.transform.localPosition.x, m_CloseButtonParent.transform.localPosition.y + (int)(sizeY / 2f), m_CloseButtonParent.transform.localPosition.z);
        }
    }
}
