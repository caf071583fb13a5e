/*
 * A banner row that loads its texture from a web path and, when clicked, routes by the configured
 * scene name. OnItemShow copies the destination, parameter and event id from the row data into
 * fields. OnClickButton either runs ExecClickButton directly or hands it to funkClickForMenu to
 * run later. ExecClickButton opens a web view, requests a friend code and then opens an external
 * URL, opens a community page, or changes scene; scene changes to names outside the known list are
 * ignored. OnPress and OnRelease run optional extra callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using ElveVia;

public class CmnBannerListItem : ListItemGeneric<CmnBannerListItem.Data>
{
    [SerializeField, DisplayName("バナーテクスチャ")]
    private DWLoadTexture m_BannerTex;

    private int m_Index = 0;

    private string m_ChangeSceneName;   // 遷移先のシーン名
    private string m_ChangeSceneParam;  // 遷移先のシーンパラメータ(Webview用)
    private int m_ChangeEventID = 0;    // 遷移先のシーンパラメータ(バトルモード用)

    private System.Action m_FuncOperation;      // 押した時の別の操作
    private System.Action m_FuncEndOperation;   // 離した時の別の操作

    private System.Func<int, bool> m_FuncClick;


    protected override void OnItemShow(int index, CmnBannerListItem.Data item)
    {
        m_Index = index;

        // Callbacks are overwritten only when the new row data supplies one, so a recycled row
        // keeps its previous callbacks if the new data has null.
        if (item.funcOperation != null) m_FuncOperation = item.funcOperation;
        if (item.funcEndOperation != null) m_FuncEndOperation = item.funcEndOperation;
        if (item.funcClick != null) m_FuncClick = item.funcClick;

        // 実データの取り出し
        if (m_BannerTex != null)
        {
            m_BannerTex.WWWChangeTexture(AppUtil.GetPathWebBannerTexture(item.bannerResource));
        }

        m_ChangeSceneName = item.sceneName;
        // menuID is kept as a string. ExecClickButton parses it as an int scene parameter, and
        // also uses it as a file name, a schedule keyword or a base URL, depending on the scene
        // name.
        m_ChangeSceneParam = item.menuID;
        m_ChangeEventID = item.eventID;
    }

    protected override void OnItemHide(int index, CmnBannerListItem.Data item)
    {
        // 特に無し
    }

    protected override void OnItemRelease(int index, CmnBannerListItem.Data item)
    {
        // 特に無し
    }

    public void OnClickButton()
    {
        // When the menu hook is set, the click action is passed to it as a delegate, so the hook
        // decides whether and when it runs.
        if (ItemData.funkClickForMenu != null)
        {
            ItemData.funkClickForMenu(ExecClickButton);
        }
        else
        {
            ExecClickButton();
        }
    }

    /// <summary>
    /// Lazily filled list of string constants on SceneName, shared by all banner instances.
    /// </summary>
    private static List<string> enableSceneNames = null;

    private void ExecClickButton()
    {
        var scene = SceneBase.Instance as AppScene;
        int param = 0;
        // A non-numeric parameter leaves param at 0. For example, "12" gives 12, while "week"
        // gives 0 until the SingleMode branch sets it.
        int.TryParse(m_ChangeSceneParam, out param);

        bool isClick = true;
        switch (m_ChangeSceneName)
        {
            case "SingleMode":
                if (m_FuncClick != null)
                {
                    // Only SingleMode banners consult m_FuncClick, which receives this row's
                    // index; a false result cancels the click.
                    isClick = m_FuncClick(m_Index);
                }
                break;
        }
        if (isClick == false) return;

        switch (m_ChangeSceneName)
        {
            // Web画面起動の場合
            case "WebView_Info":
                {
                    string reqUrl = string.Format("info/Detail/?file={0}", m_ChangeSceneParam);
                    scene.OpenWebView(HttpMsgPackRequest.GetRequestUrl(reqUrl), TextData.GetText("WebView",600000), scene.Camera2D().transform); 
                }
                break;
            // Web画面起動の場合
            case "WebView_Event":
                {
                    string reqUrl = string.Format("event/ViewRanking/?request_type=1&event_id={0}&user_id={1}",this.m_ChangeEventID,Cosmicball.RuntimeData.UserId);
                    scene.OpenWebView(HttpMsgPackRequest.GetRequestUrl(reqUrl), TextData.GetText("WebView",600009), scene.Camera2D().transform); 
                }
                break;
            case "Browser":   // URLを開く
                this.RequestFriendCode();
                break;
            case "Lobi":   // Lobiを開く
                LobiManager.OpenOfficialCommunity("cosmicball", "cosmicball://");
                break;
            // フリーバトル
            case "SingleMode":
                SEPlayer.PlayOneShot("se_006_ok_light", 1.0f, 1.0f);
                var srcSSMCtrl = scene.GetSceneParamCtrl() as SingleModeScene.SingleModeCtrlParam;
                // Reuses the current scene's SingleMode control data when present; otherwise
                // starts with a new one.
                if (srcSSMCtrl == null) srcSSMCtrl = new SingleModeScene.SingleModeCtrlParam();
                // スケジュール種別チェック
                {
                    SingleModeScene.EScheduleType scheduleType = SingleModeScene.EScheduleType.eNon;
                    // The keyword match ignores case, so "Week" and "WEEK" also select the weekly
                    // schedule and force param to 1.
                    if (string.Compare(m_ChangeSceneParam, "week", true) == 0)
                    {
                        scheduleType = SingleModeScene.EScheduleType.eWeek;
                        param = 1;
                    }
                    else if (string.Compare(m_ChangeSceneParam, "guerrilla", true) == 0)
                    {
                        scheduleType = SingleModeScene.EScheduleType.eGuerrilla;
                        param = 1;
                    }
                    srcSSMCtrl.eventId = m_ChangeEventID;
                    srcSSMCtrl.scheduleType = scheduleType;
                }
                scene.ChangeScene(m_ChangeSceneName, new AppScene.SceneParam(param, srcSSMCtrl), true, true);
                break;
            // コロシアム
            case "Colosseum":
                var srcCCtrl = scene.GetSceneParamCtrl() as ColosseumScene.ColosseumCtrlParam;
                if (srcCCtrl == null) srcCCtrl = new ColosseumScene.ColosseumCtrlParam();
                srcCCtrl.eventId = m_ChangeEventID;
                scene.ChangeScene(m_ChangeSceneName, new AppScene.SceneParam(param, srcCCtrl), true, true); 
                break;
            default:
                if (enableSceneNames == null)
                {
                    enableSceneNames = new List<string>();
                    // Reflection collects the value of every public string field on SceneName;
                    // fields of other types are skipped.
                    var fields = typeof(SceneName).GetFields();
                    foreach (var field in fields)
                    {
                        if (typeof(string) != field.FieldType) continue;
                        enableSceneNames.Add((string)field.GetValue(field.Name));
                    }
                }
                // Names not in that list do nothing: no sound plays and the scene does not change.
                if (enableSceneNames.Contains(m_ChangeSceneName) == true)
                {
                    SEPlayer.PlayOneShot("se_006_ok_light", 1.0f, 1.0f);
                    scene.ChangeScene(m_ChangeSceneName, new AppScene.SceneParam(param, null), true, true);
                }
                break;
        }
    }

    public void OnPress()
    {
        // 別の押したときの操作を行う
        if (m_FuncOperation != null)
        {
            m_FuncOperation();
        }
    }

    public void OnRelease()
    {
        // すべてのジャンプフラグを切る
        DWAnimation[] anims = GetComponentsInChildren<DWAnimation>();

        foreach (var anim in anims)
        {
            if (anim != null)
            {
                // Jump is turned off on every child animation before the release callback runs.
                anim.JumpEnable = false;
            }
        }

        // 別の離したときの操作を行う
        if (m_FuncEndOperation != null)
        {
            m_FuncEndOperation();
        }
    }

    public void RequestFriendCode()
    {
        var request = new RequestData_HomeFriendCode();
        // The global error handler is cleared before the request and restored to the scene's
        // default in the response handler.
        HttpRequestManager.ErrorResponse = null;
        HttpRequestManager.Request(HttpRequestDefine.HOME_FRIEND_CODE, request, this.ResponseFriendCode);
    }

    // フレンドコードの読み込み
    private void ResponseFriendCode(HttpMsgPackRequest response)
    {
        AppScene scene = SceneBase.Instance as AppScene;
        HttpRequestManager.ErrorResponse = scene.DefaultErrorResponse;						// レスポンスエラー時の処理

        if (response.isSuccess)
        {
            var resData = response.GetResponseData<ResponseData_HomeFriendCode>();
            if (resData != null)
            {
                // m_ChangeSceneParam serves as the base URL here; the friend code and user name
                // are URL-escaped and appended as query values.
                Application.OpenURL(this.m_ChangeSceneParam + "?ClubID=" + WWW.EscapeURL(resData.friend_code) + "&Name=" + WWW.EscapeURL(resData.user_name));
            }
        }
    }

    // 要素情報用データ構造体
    public struct Data
    {
        public object data;
        public bool selected;	// 選択状態
        public int selectNumber;//未使用
        public string bannerResource;   // バナーのパス
        public string sceneName;        // 遷移シーン名
        public string menuID;           // から遷移させるメニューID
        public int eventID;             // EventTableのID
        public System.Action funcOperation;         // 押した時の別の操作
        public System.Action funcEndOperation;      // 離した時の別の操作
        public System.Func<int, bool> funcClick;
        public System.Action<System.Action> funkClickForMenu;
    }
}
