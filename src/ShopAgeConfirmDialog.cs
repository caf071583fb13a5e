/*
 * Shows a simpler age check screen. It fills the title, the message, and the labels of the
 * numbered age and limit buttons, and lets two link buttons open a web view. LinkPrefab collects
 * the label of each numbered age button, and SetData then fills them. This class has no handler
 * for age choices.
 */
using ElveVia;
using UnityEngine;
using LitJson;


public class ShopAgeConfirmDialog : AppWindowBase {

    private enum EAge
    {
        eFifteen = 0,
        eNineteen,
        eAdult,
    }


    [SerializeField,DisplayName("タイトル")]
    private CMNUILabel m_TitleLabel             = null;
    [SerializeField, DisplayName("メッセージ")]
    private CMNUILabel m_MessagaLabel           = null;
    [DisplayName("年齢ボタン")]
    [SerializeField]
    private CMNUILabel[] m_AgeBtnList           = null;
    [DisplayName("制限金額")]
    [SerializeField]
    private CMNUILabel[] m_MoneyBtnList         = null;
    private WebViewDialog                       m_DialogWebView=null;

    public ShopAgeConfirmDialog()
    {
    }

    public void LinkPrefab(LinkPrefab.SendParam param)
    {
        // Keeps the first CMNUILabel of a linked age button at its number; numbers outside 0 to 2
        // are not stored.
        CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
        switch (param.number)
        {
            case 0://15歳
                m_AgeBtnList[param.number] = label;
                break;
            case 1:
                m_AgeBtnList[param.number] = label;
                break;
            case 2:
                m_AgeBtnList[param.number] = label;
                break;
        };
    }
    public void ASCTLinkPrefab(LinkPrefab.SendParam param)
    {
        CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
        // Uses the same text entry as the matching link button in ShopAgeConfirmController.
        label.SafeText(ElveVia.TextData.GetText("Shop", 80203));
    }
    public void AOSLinkPrefab(LinkPrefab.SendParam param)
    {
        CMNUILabel label = param.gmo.GetComponentInChildren <CMNUILabel>();
        label.SafeText(ElveVia.TextData.GetText("Shop", 80202));
    }

    public void SetData(ShopScene.ShopServerData _server)
    {


        m_TitleLabel.SafeText(ElveVia.TextData.GetText("Shop", 80200));
        m_MessagaLabel.SafeText(ElveVia.TextData.GetText("Shop", 80201));
        // Label i gets text 80204 + i and its limit label gets 80207 + i, so index 1 uses 80205
        // and 80208. Both arrays need at least as many non-null entries as m_AgeBtnList has.
        for (int i = 0; i < m_AgeBtnList.Length; ++i)
        {
            m_AgeBtnList[i].SafeText(ElveVia.TextData.GetText("Shop", 80204 + i));
            m_MoneyBtnList[i].SafeText(ElveVia.TextData.GetText("Shop", 80207 + i));
        }

    }
    public void OnClickButtonASCT()
    {
        // The web view is created on first use under this window's parent, on the same layer. It
        // is then reused by both link buttons, and nothing opens if loading fails.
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

            // Opens the resource URL with an empty title. A new half-transparent black background
            // is made on every open.
            m_DialogWebView.SetData(HttpMsgPackRequest.GetResourceUrl("resource/sctl/")
                ,string.Empty, null, string.Empty);
            m_DialogWebView.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), null);
            m_DialogWebView.Open();
        }

    }
    /// <summary>
    /// Works like OnClickButtonASCT, with the same URL, empty title and shared web view.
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

            m_DialogWebView.SetData(HttpMsgPackRequest.GetResourceUrl("resource/sctl/")
                , string.Empty, null, string.Empty);
            m_DialogWebView.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), null);
            m_DialogWebView.Open();
        }

    }

}
