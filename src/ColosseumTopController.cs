/*
 * Drives the colosseum top menu. SetData sets the caption buttons, stores the server data and
 * control param, and fills the banner list and team menu. It also plays the voice lines and may
 * open the rating web view once. Each banner click checks the server data, then shows an error
 * dialog, opens the banner's web page or changes menu. It records the banner in m_CtrlParam and
 * hides the list's back objects. The handlers write into the same param object given to SetData,
 * and several use it without a null check, so SetData must run first.
 */
using System;
using ElveVia;
using UnityEngine;

public class ColosseumTopController : AppWindowBase
{
    /// <summary>
    /// サーバーINFOデータ
    /// </summary>
    private ColosseumScene.ColosseumSeverData m_ServerData;

    /// <summary>
    /// セットアップパラメータ（ここから送信先を決めたりする）
    /// </summary>
    private ColosseumScene.ColosseumCtrlParam m_CtrlParam;
    
    private WebViewDialog m_WebView;

    [SerializeField]
    [BeginGroup("メニューリストの更新用")]
    private ColosseumTopMenuList m_MenuListController;

    public void SetData(ColosseumScene.ColosseumSeverData data, ColosseumScene.ColosseumCtrlParam param)
    {
        // Null when the current scene is not a ColosseumScene; only the team action wiring below
        // checks for that.
        var scene = SceneBase.Instance as ColosseumScene;

        SettingWidget(TextData.GetText("Caption", 400500), string.Empty);

        // ヘッダー
        CaptionWidget caption = WidgetEngine.GetWidget<CaptionWidget>();
        if (null != caption)
        {
            caption.FuncButtonBack = DefaultReturnHomeButton;
            caption.FuncButtonHome = DefaultHomeButton;
        }

        //--------------------------------
        // 保持
        m_ServerData = data;
        m_CtrlParam = param;

        if (m_MenuListController != null)
        {
            m_MenuListController.SetData(data.dictBanner, m_CtrlParam.selectBanner);
        }

        // チームボタン
        TeamMenuWidget teamMenu = WidgetEngine.GetWidget<TeamMenuWidget>();
        teamMenu.SetData(data.dictTeam, null, data.teamMenuCost);
        if (null != scene)
        {
            teamMenu.OnClickTeamAction = scene.OnClickTeamMenu;
        }


        if (AppSystem.Instance != null)
        {
            AppSystem.Instance.PlayVoiceArray(m_ServerData.voiceArray, 0);
        }
        if (param != null)
        {
            // The rating page opens only when the sub-tutorial check passes, but the flag is
            // cleared either way so it cannot fire again.
            if (param.isOpenRatingRank == true)
            {
                if (Cosmicball.RuntimeData.IsSubTutorialView(SubTutorialManager.EType.ColosseumTop))
                {
                    // A relative path with the user ID; OpenWebView makes it a full request URL.
                    string url = string.Format("colosseum/ViewRating/?request_type=1&user_id={0}", Cosmicball.RuntimeData.UserId);
                    OpenWebView(url, TextData.GetText("WebView", 600007));
                }
                param.isOpenRatingRank = false;
            }
        }
    }

    /// <summary>
    /// バナーCLICK (フリーマッチ)
    /// </summary>
    public void OnClickButtonFreeMatch()
    {
        // Free match needs a non-empty match dictionary; otherwise an error shows and nothing
        // changes.
        if (m_ServerData == null || m_ServerData.dictFreeMatch == null || m_ServerData.dictFreeMatch.Count <= 0)
        {
            OpenErrorDialog(TextData.GetText("Colosseum", 40200));
            return;
        }

        var appScene = SceneBase.Instance as AppScene;

        // シーン遷移
        appScene.OpenMenuAnimWait(1);

        // The selected banner is recorded after the menu change is requested.
        m_CtrlParam.selectBanner = 3;
        if (m_MenuListController != null)
        {
            m_MenuListController.HideBackObjects();
        }
    }

    /// <summary>
    /// バナーCLICK (クラフト対戦)
    /// </summary>
    public void OnClickButtonMoneyMatch()
    {
        var scene = SceneBase.Instance as ColosseumScene;
        // A team with money-match info is closed through a request with its stage and team IDs;
        // otherwise the menu opens. Both paths record banner 2.
        Cosmicball.TeamData completeTeam = scene.GetMoneyMatchCompleteTeam();
        // 終了出来るチーム所持の場合
        if (completeTeam != null && completeTeam.moneyMatchInfo != null)
        {
            scene.RequestCloseMoneyMatch(completeTeam.moneyMatchInfo.stage_id, completeTeam.team_id);
        }
        else
        {
            scene.OpenMenu(2);
        }

        m_CtrlParam.selectBanner = 2;
        if (m_MenuListController != null)
        {
            m_MenuListController.HideBackObjects();
        }
    }

    /// <summary>
    /// バナーCLICK (階級戦)
    /// </summary>
    public void OnClickButtonRatingMatch()
    {
        if (m_ServerData == null || m_ServerData.dictRatingMatch == null || m_ServerData.dictRatingMatch.Count <= 0)
        {
            OpenErrorDialog(TextData.GetText("Colosseum", 40202));
            return;
        }

        // 届いてきたデータから表示可不可を確認する
        if (null == m_ServerData.dictBanner || false == m_ServerData.dictBanner.ContainsKey(1))
        {
            return;
        }
        var bnnaerData = m_ServerData.dictBanner[1];
        if (null == bnnaerData)
        {
            return;
        }
        if (null != bnnaerData.openUrl)
        {
            OpenWebView(bnnaerData.openUrl, bnnaerData.webTitle);
            return;
        }

        if (false == bnnaerData.isOpen)
        {
            OpenErrorDialog(TextData.GetText("Colosseum", 40202));
            return;
        }

        var appScene = SceneBase.Instance as AppScene;

        // シーン遷移
        appScene.OpenMenuAnimWait(3);

        m_CtrlParam.selectBanner = 1;
        if (m_MenuListController != null)
        {
            m_MenuListController.HideBackObjects();
        }
    }

    /// <summary>
    /// バナーCLICK (イベント戦)
    /// </summary>
    public void OnClickButtonEventMatch()
    {
        // 届いてきたデータから表示可不可を確認する
        if (null == m_ServerData || null == m_ServerData.dictBanner || false == m_ServerData.dictBanner.ContainsKey(0))
        {
            return;
        }

        var bnnaerData = m_ServerData.dictBanner[0];

        if (null == bnnaerData)
        {
            return;
        }
        if (null != bnnaerData.openUrl)
        {
            OpenWebView(bnnaerData.openUrl, bnnaerData.webTitle);
            return;
        }

        // Stored before the zero check, so a zero event ID is kept even though no menu opens.
        m_CtrlParam.eventId = bnnaerData.eventId;

        if (0 == m_CtrlParam.eventId)
        {
            return;
        }

        var appScene = SceneBase.Instance as AppScene;

        // シーン遷移
        appScene.OpenMenuAnimWait(7);

        m_CtrlParam.selectBanner = 0;
        if (m_MenuListController != null)
        {
            m_MenuListController.HideBackObjects();
        }
    }

    /// <summary>
    /// バナーCLICK (フレンド対戦)
    /// </summary>
    public void OnClickButtonFriendMatch()
    {
        // 届いてきたデータから表示可不可を確認する
        if (null == m_ServerData || null == m_ServerData.dictBanner || false == m_ServerData.dictBanner.ContainsKey(4))
        {
            return;
        }
        
        var appScene = SceneBase.Instance as AppScene;

        // シーン遷移
        appScene.OpenMenuAnimWait(22);

        m_CtrlParam.selectBanner = 4;
        if (m_MenuListController != null)
        {
            m_MenuListController.HideBackObjects();
        }
    }

    /// <summary>
    /// 表示できないバナーが選択された場合のエラーメッセージ表示
    /// </summary>
    /// <param name="message">エラーメッセージ</param>
    private void OpenErrorDialog(string message)
    {
        var panel2D = ElveVia.SceneBase.Instance.Panel2D();
        var dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "ColosseumError", (panel2D != null) ? panel2D.transform : null);
        dialog.SetData(TextData.GetText("System", POPUP_DEPTH), message);
        dialog.SetAlignmentMessage1(NGUIText.Alignment.Left);
        dialog.Open();
        SEPlayer.PlayOneShot("se_062_warning");
    }

    private void OpenWebView(string url, string title)
    {
        // A null title becomes empty text.
        if (title == null)
        {
            title = string.Empty;
        }
        if (m_WebView == null)
        {
            // The web view is created once under this window and reused, while a new
            // half-transparent black background is created on every open.
            m_WebView = AppUtil.CreateWebView(this.transform);
        }
        if (m_WebView != null)
        {
            m_WebView.SetData(HttpMsgPackRequest.GetRequestUrl(url), title);
            m_WebView.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
            m_WebView.Open();
        }
    }
}
