/*
 * Runs the title screen. On start it loads the saved user record, restores or creates the scene's
 * control parameters, waits for the RequestWait coroutine, then opens the menu stored in the scene
 * parameters. The notice window's callback, ReStart, runs CreateTop: it sends the title init
 * request, loads the theme BGM, and opens the top window unless maintenance was reported.
 * ResponseInit fills m_ServerDara. For non-empty maintenance text it shows a dialog whose callback
 * repeats the init request, and a later response without that text clears the flag and opens the
 * top window.
 */
using UnityEngine;
using System.Collections;

public class TitleScene : AppScene {
    public enum EMenu : int {
        eNotice = 0,
        eTop,
    };

    /// <summary>
    /// Filled by ResponseInit and ResponseTransferCode, and handed to the top window in OpenTop.
    /// </summary>
    public class TitleSeverData {
        public bool m_transfer;
        public bool first_login;
        public string transfer_code = string.Empty;
        public string club_id       = string.Empty;
    };

    public class TitleCtrlParam : AppScene.CtrlParam {
        /// <summary>
        /// Set by ResponseInit when the server sends maintenance text. CreateTop stops before
        /// opening the top window while it is true, and the next init response without that text
        /// resets it.
        /// </summary>
        public bool maintenance = false;
        public TitleTopController.EType m_TitleType;
    };

    /// <summary>
    /// Loaded lazily here and in each request method, so a request can read the user ID even if
    /// Start has not run.
    /// </summary>
    private SDUserData m_UserData = null;

    private TitleMaintenanceDialog m_MaintenanceDialog = null;
    private TitleNoticeContoroller m_CtrlNotice = null;
    private TitleTopController m_CtrlTop = null;

    public TitleSeverData m_ServerDara = new TitleSeverData();
    public TitleCtrlParam m_CtrlParam = new TitleCtrlParam();

    protected override void Awake()
    {
        FirstAwake();

        base.Awake();
    }

    protected override void OnDirectStart()
    {
    }

    protected override void Start()
    {
        CMNDebug.Log("Title Start");
        base.Start();

        AddHistory(AppScene.m_ActiveSceneName, null, ElveVia.SceneBase.HISTORY_MODE.SCENE);

        if (m_UserData == null)
        {
            SaveDataAccessor<SDUserData>.Load();
            m_UserData = SaveDataAccessor<SDUserData>.Data;
        }

        m_MenuId = GetSceneParamMenuId();
        // The as cast gives null for a missing parameter or one of another CtrlParam type. Either
        // way a fresh one is created and stored back, so later reads find the same object.
        m_CtrlParam = GetSceneParamCtrl() as TitleCtrlParam;

        if (m_CtrlParam == null) {
            m_CtrlParam = new TitleCtrlParam();
            SetSceneParamCtrl(m_CtrlParam);
        }

        AppUtil.LoadVolume();

        // History is recorded only when the scene was not entered by going back.
        this.StartCoroutine(this.Create(!GetSceneParamBackEnable()));
    }

    protected IEnumerator Create(bool historyEnable = true)
    {
        yield return this.StartCoroutine(this.RequestWait());

        OpenMenu(m_MenuId, m_CtrlParam, historyEnable, true);

        this.StartCoroutine(this.AfterStart());
    }



    private void ReStart()
    {

        this.StartCoroutine(this.CreateTop(!GetSceneParamBackEnable()));
    }

    protected IEnumerator CreateTop(bool historyEnable = true)
    {
        // The init request is issued first, then the BGM load and RequestWait are awaited, so the
        // maintenance check below runs after ResponseInit has handled the reply.
        this.RequestInit();

        yield return this.StartCoroutine(
            ElveVia.SoundManager.yieldGetSoundData("bgm_001_maintheme", ElveVia.SoundType.BGM, FinishLoadBGM));

        yield return this.StartCoroutine(this.RequestWait());

        // The maintenance dialog is showing, and ResponseInit opens the top window once a retry
        // comes back without maintenance text.
        if (m_CtrlParam.maintenance)
        {
            yield break;
        }
        
        OpenMenuAnimWait((int)EMenu.eTop, true, true);

    }

    private void FinishLoadBGM(ElveVia.SoundData data)
    {
        CMNDebug.Log("FinishLoadBGM");
        // Fallback used when no AppSystem instance exists.
        float fadeTime = 1f;
        if (ElveVia.CMNBehaviour<AppSystem>.Instance != null)
        {
            fadeTime = ElveVia.CMNBehaviour<AppSystem>.Instance.FadeOutTime;
        }
        ElveVia.BGMPlayer.Play(data, true, 1f, 1f, fadeTime);
    }


    public override void OpenMenu(int _menuId, CtrlParam ctrlParam = null, bool _historyEnable = true, bool closeEnable = true)
    {
        // Base bookkeeping runs first. Ids outside EMenu match no case and add no window.
        base.OpenMenu(_menuId, ctrlParam, _historyEnable, closeEnable);

        EMenu menu = (EMenu)_menuId;
        switch (menu)
        {
        case EMenu.eNotice:
            this.AddMenu(this.OpenNotice());
            break;
        case EMenu.eTop:
            this.AddMenu(this.OpenTop());
            break;
        }
    }

    public override void CloseMenu(SceneParam prm)
    {
        base.CloseMenu(prm);
    }

    private WindowBase OpenNotice()
    {
        // The controller is created once and cached, so reopening reuses it. If the prefab lacks
        // the component, null is returned and nothing opens.
        if (m_CtrlNotice == null)
        {
            GameObject prefab = this.CreateLinkPrefab("TitleNotice");
            m_CtrlNotice = prefab.GetComponent<TitleNoticeContoroller>();
        }

        if (m_CtrlNotice != null)
        { 
            m_CtrlNotice.Open();
            m_CtrlNotice.SetData(this.ReStart);
        }

        return m_CtrlNotice;
    }

    private WindowBase OpenTop()
    {
        if (m_CtrlTop == null)
        {
            GameObject prefab = this.CreateLinkPrefab("TitleTop");
            m_CtrlTop = prefab.GetComponent<TitleTopController>();
        }

        if (m_CtrlTop != null)
        {
            m_CtrlTop.Open();
            m_CtrlTop.SetData(m_ServerDara, m_CtrlParam.m_TitleType);
        }

        return m_CtrlTop;
    }

    private void CreateMaintenace(string _text)
    {
        if (m_MaintenanceDialog == null) {
            GameObject prefab = this.CreateLinkPrefab("CmnTitleMaintenanceWindow");
            m_MaintenanceDialog = prefab.GetComponent<TitleMaintenanceDialog>();
        }
        if (m_MaintenanceDialog != null)
        { 
            m_MaintenanceDialog.Open();
            // The dialog's callback is RequestInit, so confirming it re-sends the init request.
            m_MaintenanceDialog.SetData(_text, this.RequestInit);
        }
    }

    private void RequestInit() {
        if(m_UserData == null){
            SaveDataAccessor<SDUserData>.Load();
            m_UserData = SaveDataAccessor<SDUserData>.Data;
        }

        RequestData_TitleInit requestInitParam = new RequestData_TitleInit();

        requestInitParam.user_id = m_UserData.user.userID;

        // Every path in ResponseInit lowers this once, including the maintenance early return.
        m_requestCheck++;
        HttpRequestManager.Request(HttpRequestDefine.TITLE_INIT, requestInitParam, ResponseInit);
    }

    private void ResponseInit(HttpMsgPackRequest response) {

        if (response.isSuccess) {
            CMNDebug.Log("成功 title/Init");

            ResponseData_TitleInit data = response.GetResponseData<ResponseData_TitleInit>();

            if(data != null){
                // An empty res_url keeps the current resource URL.
                if(!string.IsNullOrEmpty(data.res_url))
                {
                    CMNScriptableObject<NetworkSetting>.Instance.useNetworkInfo.resUrl = data.res_url;
                }
                CMNDebug.Log("res_url=" + CMNScriptableObject<NetworkSetting>.Instance.useNetworkInfo.resUrl);

                m_ServerDara.first_login = data.first_login;
                m_ServerDara.club_id = data.club_id;

                if(!string.IsNullOrEmpty(data.maintenance_text))
                {
                    // Lowered here because the shared decrement below is skipped by the return.
                    m_requestCheck--;
                    this.CreateMaintenace(data.maintenance_text);

                    m_CtrlParam.maintenance = true;
                    return;
                }
            }
        }

        // Reached on failure, null data or no maintenance text. If maintenance was pending, this
        // reply is the retry, so the top window opens now.
        m_requestCheck--;

        if(m_CtrlParam.maintenance)
        {
            m_CtrlParam.maintenance = false;
            OpenMenuAnimWait((int)EMenu.eTop, true, true);
        }
    }

    public void RequestGetTransferCode() {
        if(m_UserData == null){
            SaveDataAccessor<SDUserData>.Load();
            m_UserData = SaveDataAccessor<SDUserData>.Data;
        }

        // No request without a stored pass phrase, and this request leaves m_requestCheck
        // untouched.
        if(string.IsNullOrEmpty(m_UserData.user.passPhrase)) return;

        RequestData_HomeTransferCode requestInitParam = new RequestData_HomeTransferCode();

        requestInitParam.user_id = m_UserData.user.userID;
        HttpRequestManager.Request(HttpRequestDefine.HOME_TRANSFER_CODE, requestInitParam, ResponseTransferCode);
    }

    private void ResponseTransferCode(HttpMsgPackRequest response) {

        if (response.isSuccess) {
            ResponseData_TransferCode data = response.GetResponseData<ResponseData_TransferCode>();
            CMNDebug.Log("成功 home/TransferCode");

            // transfer_code changes only when the payload also reports success; otherwise it keeps
            // its previous value.
            if(data != null && data.isSuccess) {
                Debug.Log("data.code received");

                m_ServerDara.transfer_code = data.code;
            }

        } else {
            Debug.Log("Er");
        }
    }
}
