/*
 * Dialog that shows a web page in an embedded web view, with one or two buttons whose callbacks
 * the caller supplies. SetData resets the dialog for a new URL and registers OnOpen. When the
 * window opens, OnOpen loads the page by GET or POST and shows the view. SetButtonData or
 * SetFuncData then set the buttons and callbacks. The page can call ChangeScene and
 * OpenUnitDetail; the latter hides the dialog off-screen, and ComebackWebView brings it back.
 */
using UnityEngine;
using System;

public class WebViewDialog : WindowBase
{
    [SerializeField]
    [DisplayName("タイトル")]
    private CMNUILabel m_TitleLabel;
    [SerializeField]
    [DisplayName("タイトル影")]
    private CMNUILabel m_TitleShadowLabel;
    [SerializeField]
    [DisplayName("CMNUIGrid")]
    private CMNUIGrid m_UIGrid;
    [SerializeField]
    private WebView m_WebView = null;
    private string m_PostData = null;
    private string m_OpenURL = string.Empty;
    private CmnButton m_ObjLeftButton = null;
    private CmnButton m_ObjRightButton = null;
    private Action m_FuncDecision = null;
    private Action m_FuncClose = null;

    /// <summary>
    /// リンクプレファブからの受け取り処理
    /// </summary>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        CmnButton button = null;

        // Called once per linked object; the object's name decides whether its button becomes the
        // left or the right one, and other names are ignored.
        if (param.SetComponentToObjectWithNameCheck(ref button, "LeftButton"))
        {
            m_ObjLeftButton = button;
        }
        else if (param.SetComponentToObjectWithNameCheck(ref button, "RightButton"))
        {
            m_ObjRightButton = button;
        }
    }
    /// <summary>
    /// ウィンドウにセットできるデータとして
    /// URL、タイトル、POST時の情報（オプショナル）、ボタン文字列（オプショナル）を受け取る
    /// </summary>
    public void SetData(string url, string title, string postData = null, string button = "")
    {
        m_OpenURL = url;
        // Registers OnOpen with the base window through m_OpenFunction; the page is loaded there,
        // not here.
        m_OpenFunction = OnOpen;
        m_PostData = postData;

        // Turns back on the colliders that the click handlers turn off, so a reused dialog accepts
        // input again.
        m_ObjLeftButton.collider.enabled = true;
        m_ObjRightButton.collider.enabled = true;

        // The default layout has a single button and no callbacks; SetButtonData turns the right one
        // back on and sets them, and must be called after SetData.
        m_ObjRightButton.SafeActive(false);
        m_FuncDecision = m_FuncClose = null;
        m_TitleLabel.SafeText(title);
        m_TitleShadowLabel.SafeText(title);
        // テキストの設定
        if (string.IsNullOrEmpty(button))
        {
            // An empty or null button text falls back to a system text entry.
            m_ObjLeftButton.SetText(ElveVia.TextData.GetText("System", 10105));
        }
        else
        {
            m_ObjLeftButton.SetText(button);
        }
        // レイアウト初期化
        m_UIGrid.RefreshPosition();
        m_UIGrid.enabled = true;
    }

    /// <summary>
    /// ウィンドウにセットできるデータとして
    ///ボタン+ボタン+FUNCTION（オプショナル）+キャンセルFUNCTION（オプショナル）を受け取る
    /// </summary>
    public void SetButtonData(string button1, string button2, System.Action func,System.Action funcClose = null)
    {
        m_FuncDecision = func;
        m_FuncClose = funcClose;

        // Both buttons are shown and the grid lays them out again, so button2 fills the right slot
        // that SetData hid.
        m_ObjLeftButton.SafeActive(true);
        m_ObjRightButton.SafeActive(true);
        // レイアウト初期化
        m_UIGrid.RefreshPosition();
        m_UIGrid.enabled = true;
        m_ObjLeftButton.SetText(button1);
        m_ObjRightButton.SetText(button2);
    }
    /// <summary>
    /// ウィンドウにセットできるデータとして
    ///FUNCTION（オプショナル）+キャンセルFUNCTION（オプショナル）を受け取る
    /// </summary>
    public void SetFuncData(System.Action func, System.Action funcClose = null)
    {
        m_FuncDecision = func;
        m_FuncClose = funcClose;
    }

    public override void Close(bool deleteEnable = false)
    {
        if (m_WebView != null)
        {
            // The web view is hidden before the base close runs.
            m_WebView.Visible = false;
        }

        base.Close(deleteEnable);
    }

    public void ComebackWebView()
    {
        m_WebView.Hide(false);
        // Undoes OpenUnitDetail: moves the dialog back to the origin, shows the background and
        // turns the button colliders on again.
        transform.localPosition = new Vector3(0f, 0f, 0f);
        if (BackGround != null)
            BackGround.SetActive(true);
        m_ObjLeftButton.collider.enabled = true;
        m_ObjRightButton.collider.enabled = true;
    }

    public void Enable()
    {
        if (m_WebView != null)
        {
            m_WebView.Visible = true;
        }
    }

    public void Disable()
    {
        if (m_WebView != null)
        {
            m_WebView.Visible = false;
        }
    }

    public void OnClickButtonClose()
    {
        if (m_FuncClose != null)
        {
            m_FuncClose();
        }

        Close();

        // The colliders are turned off after closing, so further clicks are ignored until SetData
        // or ComebackWebView turns them on again.
        m_ObjLeftButton.collider.enabled = false;
        m_ObjRightButton.collider.enabled = false;
    }
    public void OnClickButtonDecision()
    {
        if (m_FuncDecision != null)
        {
            m_FuncDecision();
        }

        Close();

        m_ObjLeftButton.collider.enabled = false;
        m_ObjRightButton.collider.enabled = false;
    }

    private void OnOpen()
    {
        if (m_WebView != null)
        {
            // レイアウト情報の調整
            m_WebView.Resize();
            // A null or empty post body loads the page by setting Url; otherwise LoadPost sends
            // the body to the same URL.
            if (string.IsNullOrEmpty(m_PostData))
            {
                m_WebView.Url = m_OpenURL;
            }
            else
            {
                m_WebView.LoadPost(m_OpenURL, m_PostData);
            }

            m_WebView.Visible = true;
        }
    }

    /// <summary>
    ///  JavaScriptから文字列のみをシーンに渡す
    /// シーンが変更される時には、既に生成されたダイアログを全て削除する
    /// push_data->argumentを取得して、処理分揃
    /// 
    /// </summary>
    public void ChangeScene(string argument)
    {
        // The dialog closes before the current AppScene switches to the scene named by argument.
        Close();
		AppScene appscene = (ElveVia.SceneBase.Instance as AppScene);
        appscene.ChangeScene(argument,null, true,true);
    }
    /// <summary>
    ///  url/opendetail->Webkitでofficeの画面を閉じて, pop up->ランダムスカウト成功した後パネルの関数です.
    /// 
    /// </summary>
    public void OpenUnitDetail(string argument)
    {
        CMNDebug.Log("Web Return = " + argument);
        m_WebView.Hide(true);
        // Instead of closing, the dialog moves 10000 units down and its background is hidden, so
        // ComebackWebView can restore it as it was.
        transform.localPosition = new Vector3(0f, -10000f, 0f);
        if (BackGround != null)
            BackGround.SetActive(false);
        // パラメータ生成
		GachaScene appscene = (ElveVia.SceneBase.Instance as GachaScene);
        // Expects the current scene to be a GachaScene; a missing control parameter is created and
        // stored, so the selected unit id stays in the scene parameters.
        GachaScene.GachaCtrlParam param = appscene.GetSceneParamCtrl() as GachaScene.GachaCtrlParam;
        if (param == null)
        {
            param = new GachaScene.GachaCtrlParam();
            appscene.SetSceneParamCtrl(param);
        }
        param.selectUnitID = argument;
		appscene.RequestGetUnit(param.selectUnitID);
        appscene.OnCtrlTopEnable(false);
    }
}
