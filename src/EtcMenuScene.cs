/*
 * Scene that opens one of three menus (top list, user data, VIP) after a home-init request to the
 * server and the menu BGM load. Start resolves the menu id and control parameter from the scene
 * parameters, then runs Create. Create sends the request, waits for the BGM load and for
 * RequestWait, and only then calls OpenMenu. The response is copied into the shared RuntimeData
 * and into m_ServerData, which the top and user-data menus receive through SetData each time they
 * open. The error-dialog hooks hide and restore the top menu's web view.
 */
using System.Collections;
using System.Collections.Generic;
using ElveVia;
using UnityEngine;

/// <summary>
/// その他シーン（ユーザーメニューを最初にしたもの）
/// </summary>
public class EtcMenuScene : AppScene
{
    // リクエスト用データ
    public class EtcMenuSeverData
    {
        public bool push_enable = false;
        public Cosmicball.ShopVMoneyData vmoney_data;
        public Cosmicball.GMoneyData gmoney_data;
        public Cosmicball.VoiceData[] voiceArray;

    }

    //----------↓↓↓　ここは変更不可　　↓↓↓-------------//

    private VariousMenuController m_CtrlVariousMenu = null;
    private UserDataMenuContoroller m_CtrlUserData = null;
    private VipDialogController m_CtrlVip = null;

    //--------------------------------------------------//

    /// <summary>
    /// メニュー番号
    /// </summary>
    public enum EMenu
    {
        eTop,               // TOP
        eUserDataMenu,      // ユーザデータメニュー
        eVip,               // VIPメニュー
    }

    /// <summary>
    /// Shared by the menus this scene opens. ResponseInit fills the currency and voice fields, and
    /// the top and user-data menus read it on every open, so they see the values from the last
    /// successful response.
    /// </summary>
    public EtcMenuSeverData m_ServerData = new EtcMenuSeverData();

    public class EtcMenuCtrlParam : AppScene.CtrlParam
    {
    }
    public EtcMenuCtrlParam m_CtrlParam = new EtcMenuCtrlParam();

    protected override void Start()
    {
        base.Start();
        m_MenuId = GetSceneParamMenuId();
        // The stored parameter is cast with as, so a missing one or one of another CtrlParam type
        // gives null; a fresh parameter is then made and written back, so later reads get the same
        // object.
        m_CtrlParam = GetSceneParamCtrl() as EtcMenuCtrlParam;
        if (m_CtrlParam == null)
        {
            m_CtrlParam = new EtcMenuCtrlParam();
            SetSceneParamCtrl(m_CtrlParam);
        }

        // Assigned before Create starts, since StartCoroutine runs Create at once up to its first
        // yield, and that first step already sends the request.
        ErrorRequestFunc = ErrorRequestDialogCreateFunc;
        StartCoroutine(Create());

    }
    protected IEnumerator Create(bool historyEnable = true)
    {
        //システムのリクエストを受ける
        RequestInit();
        yield return StartCoroutine(SoundManager.yieldGetSoundData("bgm_002_menu", SoundType.BGM, FinishLoadBGM));
        yield return StartCoroutine(RequestWait());

        // The menu opens only after both waits finish; when called from Start, historyEnable keeps
        // its default of true.
        OpenMenu(m_MenuId, m_CtrlParam, historyEnable);

        // 終了処理
        StartCoroutine(AfterStart());
    }

    private void FinishLoadBGM(SoundData data)
    {
        CMNDebug.Log("FinishLoadBGM");
        // The fade-out time stays at 1 second when no AppSystem instance exists.
        float fadeOutTime = 1f;
        if (AppSystem.Instance != null)
        {
            fadeOutTime = AppSystem.Instance.FadeOutTime;
        }
        BGMPlayer.Play(data, true, volume: 1f, pitch: 1f, fadeOutTime: fadeOutTime);
    }

    /// <summary>
    /// どうしてもoverrideしなければいけない場合には、base.OpenMenu()することを徹底して
    /// </summary>
    public override void OpenMenu(int _menuId, CtrlParam ctrlParam = null, bool _historyEnable = true, bool closeEnable=true)
    {
        int menuId = _menuId;
        bool historyEnable = _historyEnable;

        base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);

        // The id is cast to EMenu: 0 opens the top menu, 1 the user-data menu and 2 the VIP menu;
        // any other id adds nothing after base.OpenMenu.
        switch ((EMenu)menuId)
        {
            case EMenu.eTop:
                AddMenu(OpenVariousMenu());
                break;

            case EMenu.eUserDataMenu:
                AddMenu(OpenUserMenu());
                break;
            case EMenu.eVip:
                AddMenu(OpenVip());
                break;

        }
    }

    /// <summary>
    /// どうしてもoverrideしなければいけない場合には、base.CloseMenu()することを徹底して
    /// </summary>
    public override void CloseMenu(AppScene.SceneParam prm)
    {
        base.CloseMenu(prm);
    }

    /// <summary>
    /// 各種メニュー
    /// </summary>
    public WindowBase OpenVariousMenu()
    {
        // Each controller is created once and cached, so reopening a menu reuses the same instance
        // and only calls Open and SetData again.
        if (m_CtrlVariousMenu == null)
        {
            GameObject gmo = CreateLinkPrefab("VariousMenu");
            m_CtrlVariousMenu = gmo.GetComponent<VariousMenuController>();
        }

        if (m_CtrlVariousMenu != null)
        {
            m_CtrlVariousMenu.Open();
            m_CtrlVariousMenu.SetData(m_ServerData);
        }

        return m_CtrlVariousMenu;
    }
    /// <summary>
    /// ユーザーメニュー
    /// </summary>
    public WindowBase OpenUserMenu()
    {
        if (m_CtrlUserData == null)
        {
            // Builds the link prefab through the current scene instance instead of through this
            // object.
            AppScene appScene = (ElveVia.SceneBase.Instance as AppScene);
            GameObject gmo = appScene.CreateLinkPrefab("[Various]UserDateMenu");
            m_CtrlUserData = gmo.GetComponent<UserDataMenuContoroller>();
        }
        if (m_CtrlUserData != null)
        {
            m_CtrlUserData.Open();
            m_CtrlUserData.SetData(m_ServerData);
        }

        return m_CtrlUserData;
    }

    /// <summary>
    /// VIPメニュー
    /// </summary>
    public WindowBase OpenVip()
    {
        if (m_CtrlVip == null)
        {
            GameObject gmo = CreateLinkPrefab("CmnVIPMerit");
            m_CtrlVip = gmo.GetComponent<VipDialogController>();
        }

        if (m_CtrlVip != null)
        {
            // Unlike the other two menus, the VIP dialog is not opened here; it is only asked to
            // request its shop VIP data.
            m_CtrlVip.RequestShopVipData();
        }

        return m_CtrlVip;
    }
    /// <summary>
    /// エラーリクエストメニュー
    /// </summary>
    protected override void OnCkickErrorDialogCloseButton()
    {
        base.OnCkickErrorDialogCloseButton();
        if (m_CtrlVariousMenu != null)
        {
            // Shows again the web view that ErrorRequestDialogCreateFunc hid when the error dialog
            // appeared.
            m_CtrlVariousMenu.WebViewEnable();
        }

    }
    private void ErrorRequestDialogCreateFunc()
    {
        if (m_CtrlVariousMenu != null)
        {
            m_CtrlVariousMenu.WebViewDisable();
        }

    }

	//==================================================================================================
	// HTTPリクエスト
	//==================================================================================================


	// シーン初期化
	private void RequestInit()
	{
		// リクエスト開始のカウントアップ
		m_requestCheck++;
		// リクエスト作成
		RequestData_HomeInit RequestData = new RequestData_HomeInit();
		// リクエスト送信
		RequestData.useTeamCache = Cosmicball.RuntimeData.IsExistsCacheTeamData;
		// Sends the ids that CollectNewConditionRequireIds picks from the cached unit data, and
		// whether the cached teams include a training team.
		RequestData.conditionRequestUnitIds = Cosmicball.TeamUnitCollectionConverter.CollectNewConditionRequireIds(
			Cosmicball.RuntimeData.dictUnitDataCache
		);
		RequestData.isTrainingTeam = Cosmicball.TeamUnitCollectionConverter.IsExistsTrainingTeam(
			Cosmicball.RuntimeData.dictTeamDataCache
		);
		// The callback hands the response to ResponseInit, which balances the m_requestCheck
		// increment above.
		HttpRequestManager.Request(HttpRequestDefine.HOME_INIT, RequestData,
			delegate( HttpMsgPackRequest response ) {
				ResponseInit( response );
			}
		);
	}

	private void ResponseInit( HttpMsgPackRequest response )
	{
		// On failure, or when the response data is null, RuntimeData and m_ServerData keep their
		// previous values; the counter is still decremented below.
		if( response.isSuccess )
		{
			CMNDebug.Log( "成功 home/Init" );
			ResponseData_HomeInit ResponseData = response.GetResponseData<ResponseData_HomeInit>();
            if (ResponseData != null)
            {
                Cosmicball.RuntimeData.GameMoney = ResponseData.userData.game_money;
                // RealMoney takes only the paid-currency total, while m_ServerData keeps the full
                // charge and free breakdown for the menus.
                Cosmicball.RuntimeData.RealMoney = ResponseData.vmoney_data.vmoney_total;
				Cosmicball.RuntimeData.ExchangeMoney = ResponseData.userData.exchange_money;
				Cosmicball.RuntimeData.Stamina = ResponseData.userData.stamina_data;
				Cosmicball.RuntimeData.Level = ResponseData.userData.level_data;
				Cosmicball.RuntimeData.UserName = ResponseData.userData.name;
                m_ServerData.vmoney_data = ResponseData.vmoney_data;
                m_ServerData.gmoney_data = ResponseData.gmoney_data;
                m_ServerData.voiceArray = ResponseData.voiceArray;
            }
			else
			{
				//	レスポンスに失敗していた項目（このページでいろんなメッセージを出したい時に使用）
			}
		}

		// リクエスト完了時にカウントダウン
		m_requestCheck--;
	}
}
