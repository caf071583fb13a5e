/*
 * Runs the shop's age check window. The player picks one of three age buttons, and the choice is
 * written to the shared ShopCtrlParam before the caller's action runs. LinkPrefab wires each age
 * button so that its click delegate receives the button's number. SetData must then fill the
 * labels, store the action and re-enable the close button. The first two age choices go through a
 * yes/no confirmation dialog, while the third closes the window and runs the action at once. Two
 * link buttons open a shared web view dialog.
 */
using ElveVia;
using UnityEngine;
using LitJson;


public class ShopAgeConfirmController : AppWindowBase {

    private enum EAge
    {
        eFifteen = 0,
        eNineteen,
        eAdult,
    }
    
    /// <summary>
    /// Shared shop control data; its ageType is written when an age is picked.
    /// </summary>
    private ShopScene.ShopCtrlParam         m_CtrlParam;
    
    [SerializeField][DisplayName("タイトル")]
    private CMNUILabel m_LabelTitle             = null;
    [SerializeField][DisplayName("メッセージ1")]
    private CMNUILabel m_LabelMessaga1          = null;
    [SerializeField][DisplayName("メッセージ1")]
    private CMNUILabel m_LabelMessaga2          = null;
    [DisplayName("年齢ボタン")]
    [SerializeField]
    private GameObject[]                    m_AgeBtnList    = null;
    [DisplayName("制限金額")]
    [SerializeField]
    private CMNUILabel[]                    m_MoneyBtnList  = null;
    /// <summary>
    /// Created on first use by either web view button and reused after that.
    /// </summary>
    private WebViewDialog                   m_DialogWebView = null;

    /// <summary>
    /// Built once by CreateDialog and reused for every confirmation.
    /// </summary>
    private AppDialog                       m_Dialog        = null;
    /// <summary>
    /// Set by SetData and run once an age choice is accepted.
    /// </summary>
    private System.Action                   m_Action;
    private AppDefine.EAgeType              m_AgeType;
    private System.Action                   m_CloseAction    = null;
    /// <summary>
    /// Found by CloseButtonLinkPrefab, enabled in SetData and disabled on Close.
    /// </summary>
    private BoxCollider                     m_CloseCollider  = null;    // ボタン無効化用
    
    public ShopAgeConfirmController()
    {
    }
    
    /// <summary>
    /// 閉じる際に呼ばれる関数の登録
    /// </summary>
    public void SetCloseAction(System.Action _closeFunction)
    {
        m_CloseAction = _closeFunction;
    }

    public void LinkPrefab(LinkPrefab.SendParam param)
    {
        // A UIEventTrigger must exist on the linked object or its children, because its onClick
        // list is walked below.
        UIEventTrigger evetRigger = param.gmo.GetComponentInChildren <UIEventTrigger>() as UIEventTrigger;
        // Numbers 0 to 2 store the object as that age button. Other numbers are not stored, though
        // their click entries are still wired.
        switch (param.number)
        {
            case 0://15歳
                m_AgeBtnList[param.number] = param.gmo;
                break;
            case 1:
                m_AgeBtnList[param.number] = param.gmo;
                break;
            case 2:
                m_AgeBtnList[param.number] = param.gmo;
                break;
        };
        // For each click entry, the object gets one UIButtonParameter, reused if already present,
        // that holds its number. The entry's first parameter is bound to that "value" field, so
        // the third button's click passes 2. Each entry needs at least one parameter.
        foreach (var item in evetRigger.onClick)
        {
            UIButtonParameter uiButtonParameter = param.gmo.GetComponent<UIButtonParameter>();
            if (uiButtonParameter == null)
            {
                uiButtonParameter = param.gmo.AddComponent<UIButtonParameter>();
            }
            uiButtonParameter.value = param.number;

            item.parameters[0].obj = uiButtonParameter;
            item.parameters[0].field = "value";
        }
    }
    public void ASCTLinkPrefab(LinkPrefab.SendParam param)
    {
        CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
        // The link button's label takes text 80203; OnClickButtonASCT chooses the page it opens.
        label.SafeText(ElveVia.TextData.GetText("Shop", 80203));
    }
    public void AOSLinkPrefab(LinkPrefab.SendParam param)
    {
        CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
        label.SafeText(ElveVia.TextData.GetText("Shop", 80202));
    }

    public void CloseButtonLinkPrefab(LinkPrefab.SendParam param)
    {
		// Sets the close button's text and keeps its collider for SetData and Close. If no
		// collider is found, the field keeps its previous value.
		CmnButton cmnButton = param.gmo.GetComponentInChildren<CmnButton>();
		if (cmnButton != null) {
			cmnButton.SetText (ElveVia.TextData.GetText ("System", 10105));
		}
      BoxCollider  boxCollider = param.gmo.GetComponentInChildren<BoxCollider>();
        if (boxCollider != null)
        {
            m_CloseCollider = boxCollider;
        }
    }

    public void SetData(System.Action _action , ShopScene.ShopCtrlParam _ctrl)
    {
        m_CtrlParam = _ctrl;

        m_LabelTitle.SafeText(ElveVia.TextData.GetText("Shop", 80200));
        m_LabelMessaga1.SafeText(ElveVia.TextData.GetText("Shop", 80201));
        m_LabelMessaga2.SafeText(ElveVia.TextData.GetText("Shop", 80210));
        // Button i gets texts 80204 + i and 80207 + i, so button 2 uses 80206 and 80209.
        // m_MoneyBtnList must be at least as long as m_AgeBtnList, and each age button needs a
        // CMNUILabel child.
        for(int i = 0; i < m_AgeBtnList.Length; i++)
        {
            CMNUILabel label = m_AgeBtnList[i].GetComponentInChildren<CMNUILabel>();
            label.SafeText(ElveVia.TextData.GetText("Shop", 80204 + i));
            m_MoneyBtnList[i].SafeText(ElveVia.TextData.GetText("Shop", 80207 + i));
        }
        m_Action = _action;
        // Re-enables the close button that Close disabled. m_CloseCollider must already be set by
        // CloseButtonLinkPrefab.
        m_CloseCollider.enabled = true;
    }

    /// <summary>
    /// ダイアログ生成
    /// </summary>
    public void CreateDialog()
    {
        // The dialog is built once, as a large yes/no dialog under the 2D camera's "Panel" child,
        // or with no parent when there is no camera. Later calls only refill and reopen it.
        if (m_Dialog == null)
        {
            Camera _camera = ElveVia.SceneBase.Instance.Camera2D();
            m_Dialog = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eL,     // サイズ
                AppDialog.EDialogType.eYesNo, // ボタン
                "AgreementDialog",
                (_camera != null) ? _camera.transform.Find("Panel") : null);
        }

        if (m_Dialog != null)
        {
            string title = ElveVia.TextData.GetText("Shop", 80300);
            string message =ElveVia.TextData.GetText("Shop", 80301);

            string okText =             ElveVia.TextData.GetText("System", 10101);
            string cancelText=          ElveVia.TextData.GetText("System", 10102);
			

            // The texts and button callback are set again on every call before opening.
            m_Dialog.SetData(title, message, null);
            m_Dialog.SetButtonText(okText, cancelText);
            m_Dialog.ButtonFunction = MinorEvent;


            m_Dialog.Open();
        }
    }
    /// <summary>
    /// ダイアログ終了時の挙動
    /// </summary>
	/// <param name="result">>ダイアログ結果</param>
    void MinorEvent(int result)
    {
        // Result 1 closes this window and runs the stored action. Because base.Close bypasses this
        // class's Close override, m_CloseAction is not called on this path. A result of 0, or any
        // other value, leaves the window open.
        if (result == 1)
        {
            base.Close(false);
            m_Action.Invoke();
        }
        else if (result == 0)
        {
        }
    }

    //--------------Tap--------------
    /// <summary>
    /// 年齢ボタン
    /// </summary>
    public void OnClickButton(int _number)
    {
        // Buttons 0 and 1 record AgeS or AgeM on the shared control data and wait for the
        // confirmation dialog. Button 2 records AgeL and finishes the same way MinorEvent does on
        // yes. Any other number does nothing.
        switch (_number)
        {
            case 0:
                m_AgeType = AppDefine.EAgeType.AgeS;
                m_CtrlParam.ageType = m_AgeType;
                CreateDialog();
                break;
            case 1:
                m_AgeType = AppDefine.EAgeType.AgeM;
                m_CtrlParam.ageType = m_AgeType;
                CreateDialog();
                break;
            case 2:
                m_AgeType = AppDefine.EAgeType.AgeL;
                m_CtrlParam.ageType = m_AgeType;
                base.Close(false);          // 20歳以上は確認画面無しで決定処理まで行く
                m_Action.Invoke();
                break;
        }
    }
    public void OnClickButtonASCT()
    {
        // On first use, the web view prefab is loaded and instantiated under this window's parent
        // on this window's layer. If loading or instancing fails, nothing opens.
        if(m_DialogWebView == null)
        {
            string _path = "Prefabs/Common/WebViewDialog";
            Debug.Log(_path);
            var obj = CMNResources.Load(_path, null) as GameObject;
            if (obj != null)
            {
                var gameObj = obj.InstantiatePrefub("WebViewDialog", transform.parent);
                if (gameObj != null)
                {
                    gameObj.SetLayer(transform.gameObject.layer);
                    m_DialogWebView = gameObj.GetComponent<WebViewDialog>();
                }
            }
        }
        if (m_DialogWebView != null)
        {
            // Uses the same resource URL as the AOS button, titled with text 600005. A new
            // half-transparent black background is made on every open.
            m_DialogWebView.SetData(HttpMsgPackRequest.GetResourceUrl("resource/sctl/"),
                ElveVia.TextData.GetText("WebView", 600005), null, string.Empty);
            m_DialogWebView.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), null);
            m_DialogWebView.Open();
        }

    }
    /// <summary>
    /// Works like OnClickButtonASCT and shares its web view, but uses title text 600006.
    /// </summary>
    public void OnClickButtonAOS()
    {
        if (m_DialogWebView == null)
        {
            string _path = "Prefabs/Common/WebViewDialog";
            Debug.Log(_path);
            var obj = CMNResources.Load(_path, null) as GameObject;
            if (obj != null)
            {
                var gameObj = obj.InstantiatePrefub("WebViewDialog", transform.parent);
                if (gameObj != null)
                {
                    gameObj.SetLayer(transform.gameObject.layer);
                    m_DialogWebView = gameObj.GetComponent<WebViewDialog>();
                }
            }
        }
        if (m_DialogWebView != null)
        {

            m_DialogWebView.SetData(HttpMsgPackRequest.GetResourceUrl("resource/sctl/"),
                ElveVia.TextData.GetText("WebView", 600006), null, string.Empty);
            m_DialogWebView.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), null);
            m_DialogWebView.Open();
        }

    }
    /// <summary>
    /// 閉じる動作
    /// </summary>
    public override void Close(bool deleteEnable = false)
     {
         // A second close while one is underway only disables the close button, so m_CloseAction
         // runs once per close.
         if (IsClosing == true)
         {
             if (m_CloseCollider)
             {
                 m_CloseCollider.enabled = false;
             }
             return;
         }
        //閉じたイベント登録があれば使用します
         if (m_CloseAction != null)
         {
             m_CloseAction();
         }
        // Disabling the collider stops further taps on the close button until SetData enables it
        // again.
        if (m_CloseCollider)
        {
            m_CloseCollider.enabled = false;
        }
        base.Close(deleteEnable);

    }
   
}
