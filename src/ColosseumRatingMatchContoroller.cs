/*
 * Drives the colosseum rating-match screen. ReceiveLinkPrefab first collects labels, a texture and
 * a reward gadget from linked prefabs by object name. SetData then takes the first match entry,
 * checks that season banner 1 is open, and fills the club, rank, point, ranking and reward
 * widgets; if either check fails, it closes and returns to the colosseum menu. Entering a match
 * runs DecideTeam, then the confirm dialog, then RequestEntry, then ResponseEntryRateMatch. The
 * response either asks the player to accept a changed helper unit and retries, or fills the shared
 * control parameter and opens the decision room.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;
using Battle;

public class ColosseumRatingMatchContoroller : AppWindowBase
{
    [SerializeField]
    [DisplayName("タイトル")]
    private CMNUILabel m_LabelTitle;
    [SerializeField]
    [DisplayName("バナー")]
    private DWLoadTexture m_TexBanner;
    [SerializeField]
    [DisplayName("クラブ名")]
    [BeginGroup("クラブ情報")]
    private CMNUILabel m_LabelClubName;
    [SerializeField]
    [DisplayName("ランク")]
    private CMNUILabel m_LabelRank;
    [SerializeField]
    [DisplayName("次のランクまで")]
    private CMNUILabel m_LabelNextRank;
    [SerializeField]
    [DisplayName("現在のレーティングポイント")]
    private CMNUILabel m_LabelNowPoint;
    [SerializeField]
    [DisplayName("シーズンのレーティングポイント")]
    private CMNUILabel m_LabelSeasonPoint;
    [SerializeField]
    [DisplayName("順位")]
    [EndGroup]
    private CMNUILabel m_LabelRanking;
    [SerializeField]
    [DisplayName("達成報酬文言")]
    [BeginGroup("報酬")]
    private CMNUILabel m_LabelRewardTitle;
    [SerializeField]
    [DisplayName("残りポイント")]
    private CMNUILabel m_LabelRewardPoint;
    [SerializeField]
    [DisplayName("アイテム名")]
    private CMNUILabel m_LabelRewardName;
    [SerializeField]
    [DisplayName("アイテム集")]
    private CMNUILabel m_LabelRewardNum;
    [SerializeField]
    [DisplayName("コンプリートしていない時に表示するオブジェクト")]
    private GameObject m_ObjectRewardNotComplete;
    [SerializeField]
    [DisplayName("コンプリート時に表示するオブジェクト")]
    private GameObject m_ObjectRewardComplete;
    [SerializeField]
    [DisplayName("コンプリート時の文言")]
    [EndGroup]
    private CMNUILabel m_LabelRewardComplete;

    /// <summary>
    /// Server data, control parameter and match dictionary are stored by SetData; the control
    /// parameter is later written by ResponseEntryRateMatch to hand the battle setup to the next
    /// menu.
    /// </summary>
    private ColosseumScene.ColosseumSeverData m_ServerData;
    private ColosseumScene.ColosseumCtrlParam m_CtrlParam;
    private TeamEditController m_CtrlTeamEdit;
    private LobiOptionMenuDialogController m_CtrlLobiOption;
    /// <summary>
    /// The dialogs held in fields here are created once on first use and reused on later opens;
    /// error and short-of-member dialogs are fetched fresh with GetDialog each time instead.
    /// </summary>
    private AppDialog m_DialogRegulation;
    private AppDialog m_DialogConfirm;
    private AppDialog m_NotSupportDialog;
    private AppDialog m_DialogHelperChange;
    private WebViewDialog m_WebView;
    /// <summary>
    /// Assigned only by ReceiveLinkPrefab, so that method must have run for the matching objects
    /// before SetData reads these.
    /// </summary>
    private CMNUILabel m_LabelPeriod;
    private DWLoadTexture m_LoadTexture;
    private RewardGadget m_RewardGadget;

    /// <summary>
    /// Set by SetData once a valid match is found; the ranking, reward and regulation handlers read
    /// it, and the ranking and reward buttons return early while it is null.
    /// </summary>
    private Cosmicball.ColosseumData m_SelectData;
    /// <summary>
    /// Set by DecideTeam and sent as the team id by every RequestEntry, including the retry after a
    /// helper change.
    /// </summary>
    private int m_SelectTeam;
    /// <summary>
    /// Gives an empty string rather than null when no match has been selected yet.
    /// </summary>
    public string RegulationText
    {
        get
        {
            if(m_SelectData == null)
            {
                return string.Empty;
            }
            return m_SelectData.Regulation;
        }
    }

    /// <summary>
    /// The getter is private, so only this class invokes the callback; it runs when the
    /// helper-change dialog is answered with anything other than 1.
    /// </summary>
    public System.Action HelperChangeClose { private get; set; }
    System.Collections.Generic.Dictionary<int, ColosseumData> m_DictMatch;
    CaptainConfirmDialog m_HelperChange;
    private CmnButton m_GoButton;
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Dispatches on the linked GameObject's name: button names get their caption text, while
        // Period and Reward store a label and a gadget for SetData.
        if (param.gmo.name == "LogButton")
        {
            var labels = param.gmo.GetComponentInChildren<CMNUILabel>();
            labels.SafeText(TextData.GetText("Colosseum", 40405));
        }
        else if (param.gmo.name == "RankingButton")
        {
            var labels = param.gmo.GetComponentInChildren<CMNUILabel>();
            labels.SafeText(TextData.GetText("Colosseum", 40404));
        }
        else if (param.gmo.name == "RewardButton")
        {
            var labels = param.gmo.GetComponentInChildren<CMNUILabel>();
            labels.SafeText(TextData.GetText("Colosseum", 40406));
        }
        else if(param.gmo.name == "OKButton")
        {
            m_GoButton = param.gmo.GetComponent<CmnButton>();
            if( m_GoButton != null)
            {
                m_GoButton.Text = TextData.GetText("Colosseum", 40407);
            }
        }
        
        // Any object not named above or RegulationButton, Period or Reward falls to the else and
        // overwrites m_LoadTexture with its DWLoadTexture, null if it has none.
        else if (param.gmo.name == "RegulationButton")
        {
            var labels = param.gmo.GetComponentInChildren<CMNUILabel>();
            labels.SafeText(TextData.GetText("Colosseum", 40408));
        }
        else if(param.gmo.name == "Period")
        {
            m_LabelPeriod = param.gmo.GetComponentInChildren<CMNUILabel>();
        }
        else if(param.gmo.name == "Reward")
        {
            m_RewardGadget = param.gmo.GetComponentInChildren<RewardGadget>();
        }
        else
        {
            m_LoadTexture = param.gmo.GetComponentInChildren<DWLoadTexture>();
        }

        return;
    }

    /// <summary>
    /// Builds the whole screen from one match: the first key of dictMatch in enumeration order.
    /// With an empty dictionary, selectListId stays 0, ContainsKey(0) is false, and the screen
    /// closes back to the colosseum menu.
    /// </summary>
    public void SetData(ColosseumScene.ColosseumSeverData data, ColosseumScene.ColosseumCtrlParam param, System.Collections.Generic.Dictionary<int, Cosmicball.ColosseumData> dictMatch)
    {
        var scene = ElveVia.SceneBase.Instance as ColosseumScene;
        m_DictMatch = dictMatch;
        m_ServerData = data;
        m_CtrlParam = param;
        int selectListId = 0;
        // Only the first key is read; the loop breaks right after it.
        foreach (var currentKey in dictMatch.Keys)
        {
            selectListId = currentKey;
            break;
        }

        // A present key whose value is null is treated the same as a missing key.
        if(false == dictMatch.ContainsKey(selectListId) || dictMatch[selectListId] == null)
        {
            if(param != null)
            {
                // When both sub-tutorial checks return true, the flag is set on the shared
                // parameter before closing, so the colosseum menu receives it.
                if(Cosmicball.RuntimeData.IsSubTutorialView(SubTutorialManager.EType.ColosseumTop))
                {
                    if(Cosmicball.RuntimeData.IsSubTutorialView(SubTutorialManager.EType.RatingMatch))
                    {
                        //チュートリアルは再戦なのに期間外だった…
                        param.isOpenRatingRank = true;
                    }
                    else
                    {
                        //通常時はここに入らない
                        SettingWidget(TextData.GetText("Caption", 400503));
                    }
                }   
            }
            Close();
            scene.OpenMenu((int)ColosseumScene.MenuID.COLOSSEUM_MENU, true);
            return;
        }

        Cosmicball.ColosseumBannerData seasonData = null;
        // Only banner key 1 is checked; its isOpen flag decides whether the rating screen may be
        // shown.
        if (data.dictBanner.ContainsKey(1))
        {
            seasonData = data.dictBanner[1];
        }
        
        if (seasonData == null || seasonData.isOpen == false)
        {
            Close();
            if(seasonData != null && param != null)
            {
                // Records the banner type on the shared parameter before the menu reopens; this is
                // skipped when either object is null.
                param.selectBanner = seasonData.type;
            }
            //見れないので戻す
            scene.OpenMenu((int)ColosseumScene.MenuID.COLOSSEUM_MENU, true);
            if(Cosmicball.RuntimeData.IsSubTutorialView(SubTutorialManager.EType.ColosseumTop))
            {
                // The error dialog is shown only when the ColosseumTop sub-tutorial check returns
                // true.
                OpenErrorDialog(TextData.GetText("Colosseum", 40202));
            }
            return;
        }

        SettingWidget(TextData.GetText("Caption", 400503));
        // Back goes through OnClickButtonBack to the colosseum menu; Home uses the base class
        // default.
        var ctrl = WidgetEngine.GetWidget<CaptionWidget>();
        if (ctrl != null)
        {
            ctrl.FuncButtonBack = this.OnClickButtonBack;
            ctrl.FuncButtonHome = this.DefaultHomeButton;
        }

        var teamCtrl = WidgetEngine.GetWidget<TeamMenuWidget>();
        // teamCtrl is used without a null check, so a TeamMenuWidget must already exist.
        teamCtrl.SetData(data.dictTeam,null, data.teamMenuCost);
        if(scene != null )
        {
            teamCtrl.OnClickTeamAction = scene.OnClickTeamMenu;
        }

        m_SelectData = m_DictMatch[selectListId];
        m_LabelTitle.SafeText(m_SelectData.name);
        m_LabelPeriod.SafeText(CMNUtil.StrFormat( TextData.GetText("Colosseum",40400), new string[]{m_SelectData.Period}));

        if (m_TexBanner != null)
        {
            m_TexBanner.WWWChangeTexture(AppUtil.GetPathWebBannerTexture(m_SelectData.resource));
        }

        m_LabelClubName.SafeText(Cosmicball.RuntimeData.UserName);
        m_LabelRank.SafeText(m_SelectData.rank_name);
        // Called directly on m_LoadTexture, so ReceiveLinkPrefab must already have set it from a
        // linked object.
        m_LoadTexture.ChangeTexture(AppUtil.GetPathRank(m_SelectData.rank));
        var next = 0;
        // Zero and negative values clamp to 0. For example, point_next -5 gives 0 and hides the
        // label, while 120 shows 120 with the label visible.
        if(m_SelectData.point_next > 0)
        {
            next = m_SelectData.point_next;
        }
        m_LabelNextRank.SafeText(CMNUtil.StrFormat( TextData.GetText("Colosseum",40401), new string[] { next.ToString() }));
        if(m_LabelNextRank != null)
        {
            m_LabelNextRank.gameObject.SafeActive(next > 0);
        }
        m_LabelNowPoint.SafeText(CMNUtil.StrFormat( TextData.GetText("Colosseum",40402), new string[] { m_SelectData.point.ToString() }));
        // Uses the same text entry as the current-point label, with the season total as the
        // argument.
        m_LabelSeasonPoint.SafeText(CMNUtil.StrFormat(TextData.GetText("Colosseum", 40402), new string[] { m_SelectData.point_season.ToString() }));
        // A place of 0 is shown as "--" rather than as a number.
        if(m_SelectData.place != 0)
        {
            m_LabelRanking.SafeText(CMNUtil.StrFormat( TextData.GetText("Colosseum",40403), new string[] { m_SelectData.place.ToString() }));
        }
        else
        {
            m_LabelRanking.SafeText(CMNUtil.StrFormat(TextData.GetText("Colosseum", 40403), new string[] { "--" }));
        }

        // A null or empty reward array means every reward is taken: only the complete object is
        // shown, and the point, name and count labels are left unchanged.
        if(m_SelectData.reward_data != null && m_SelectData.reward_data.Length > 0)
        {
            m_ObjectRewardNotComplete.SafeActive(true);
            m_ObjectRewardComplete.SafeActive(false);
            m_LabelRewardTitle.SafeText(TextData.GetText("Colosseum",40409));
            //仕様として一個しかデータがこない
            MultiItemData md = m_SelectData.reward_data[0];
            ItemData reward = md;
            // Unit and emblem categories switch to their nested data for name, count and gadget;
            // any other category uses the MultiItemData itself.
            switch (md.category)
            {
                case (int)AppDefine.ItemCategory.eUnit: reward = md.unit_data; break;
                case (int)AppDefine.ItemCategory.eEmblem: reward = md.emblem_data; break;
            }
            m_LabelRewardPoint.SafeText(CMNUtil.StrFormat(TextData.GetText("Colosseum",40410), new string[] { m_SelectData.reward_point_next.ToString()}));
            m_LabelRewardName.SafeText(reward.name);
            m_LabelRewardNum.SafeText(CMNUtil.StrFormat(TextData.GetText("Colosseum", 40502), new string[] { reward.num.ToString() }));
            if(m_RewardGadget != null)
            {
                m_RewardGadget.SetData(reward, RewardGadget.ViewContent.Rarity);
            }
        }
        else
        {
            m_ObjectRewardNotComplete.SafeActive(false);
            m_ObjectRewardComplete.SafeActive(true);
            
        }
    }

    /// <summary>
    /// Builds a close-only dialog with left-aligned text and plays the warning sound; it is used
    /// when the season banner is closed.
    /// </summary>
    void OpenErrorDialog(string message)
    {
        var parent = SceneBase.Instance.Panel2D();
        var dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "ColosseumError", parent != null ? parent.transform : null);
        dialog.SetData(TextData.GetText("System",POPUP_DEPTH), message, null);
        dialog.SetAlignmentMessage1(NGUIText.Alignment.Left);
        dialog.Open();
        SEPlayer.PlayOneShot("se_062_warning", 1.0f, 1.0f);
    }


    public void OnClickButtonTeamEdit()
    {
        var scene = ElveVia.SceneBase.Instance as AppScene;
        scene.OpenMenu((int)ColosseumScene.MenuID.PROGRESS_PARTY_LIST, true);
    }

    public void OnClickButtonMovieOption()
    {
        // When recording is not supported, only the not-supported dialog is shown, and the option
        // menu is never built.
        if (LobiManager.RecSupportGet() == false)
        {
            if (m_NotSupportDialog == null)
            {
                var parent = SceneBase.Instance.Panel2D();
                m_NotSupportDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "NotSupportDialog", parent != null ? parent.transform : null);
            }

            if (m_NotSupportDialog != null)
            {
                SEPlayer.PlayOneShot("se_062_warning", 1.0f, 1.0f);
                string title = TextData.GetText("System", 10600);
                string text = TextData.GetText("System", 10601);
                m_NotSupportDialog.SetData(title, text, null);
                m_NotSupportDialog.SetButtonText(TextData.GetText("System", 10105), null);
                m_NotSupportDialog.Open();
            }
            return;
        }
        // The option menu is created from its link prefab once; each later open assigns a new
        // half-transparent background and calls SetData after Open.
        if (m_CtrlLobiOption == null)
        {
            var scene = ElveVia.SceneBase.Instance as AppScene;
            var obj = scene.CreateLinkPrefab("CmnLobiOptionMenu");
            m_CtrlLobiOption = obj.GetComponent<LobiOptionMenuDialogController>();
        }

        if (m_CtrlLobiOption != null)
        {
            m_CtrlLobiOption.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
            m_CtrlLobiOption.Open();
            m_CtrlLobiOption.SetData();
        }
    }

    public void OnClickButtonRanking()
    {
        if (m_SelectData == null)
        {
            return;
        }
        // Ranking and reward share the same path and differ only in request_type (1 here, 2 in
        // OnClickButtonReward), with the user id appended.
        var url = string.Format("colosseum/ViewRating/?request_type=1&user_id={0}",Cosmicball.RuntimeData.UserId);
        OpenWebView(url, TextData.GetText("WebView" ,600007));
    }

    public void OnClickButtonReward()
    {
        if (m_SelectData == null)
        {
            return;
        }
        var url = string.Format("colosseum/ViewRating/?request_type=2&user_id={0}",Cosmicball.RuntimeData.UserId);
        OpenWebView(url, TextData.GetText("WebView" , 600004));
    }

    public void OnClickButtonRegulation()
    {
        // The regulation text comes from m_SelectData, which is read without a null check, so this
        // should run only after SetData has selected a match.
        CreateRegulationDialog();
    }

    public void OnClickButtonConfirm()
    {
        OpenDialogConfirm();
    }


    public void OnClickButtonBack()
    {
        var scene = ElveVia.SceneBase.Instance as AppScene;
        // Back and battle-log buttons both switch menus through OpenMenuAnimWait; SetData's early
        // exits use OpenMenu instead.
        scene.OpenMenuAnimWait((int)ColosseumScene.MenuID.COLOSSEUM_MENU, true);
    }

    public void OnClickButtonBattleLog()
    {
        var scene = ElveVia.SceneBase.Instance as AppScene;
        scene.OpenMenuAnimWait((int)ColosseumScene.MenuID.COLOSSEUM_BATTLE_LOG, true);
    }



    /// <summary>
    /// Yes/No confirmation before entry; its answer goes to OnClickDialogButtonConfirm, where 1
    /// starts the entry request.
    /// </summary>
    void OpenDialogConfirm()
    {

        if (m_DialogConfirm == null)
        {
            var parent = SceneBase.Instance.Panel2D();
            m_DialogConfirm = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogConfirm", parent != null ? parent.transform : null);
        }

        if (m_DialogConfirm != null)
        {
            string title = TextData.GetText("SingleMode", 90210);
            string text = TextData.GetText("SingleMode", 90211);
            m_DialogConfirm.SetData(title, text, null);
            m_DialogConfirm.SetButtonText(TextData.GetText("Colosseum", 40203), TextData.GetText("System", 10103));
            m_DialogConfirm.ButtonFunction = OnClickDialogButtonConfirm;
            m_DialogConfirm.Open();
        }
    }

    void OnClickDialogButtonConfirm(int result)
    {
        // On 1, a held team-edit controller is closed before the request is sent; result 0 does
        // nothing and leaves the screen as is.
        if (result == 1)
        {
            if (m_CtrlTeamEdit != null)
            {
                m_CtrlTeamEdit.Close(false);
            }
            RequestEntry();
        }
        else if (result == 0)
        {
        }
    }

    /// <summary>
    /// The relative path is expanded to a full request URL by HttpMsgPackRequest.GetRequestUrl; the
    /// web view is created once under this transform and reused.
    /// </summary>
    void OpenWebView( string url, string title = "")
    {
        if (m_WebView == null)
        {
            m_WebView = AppUtil.CreateWebView(transform);
        }
        if (m_WebView != null)
        {
            m_WebView.SetData(HttpMsgPackRequest.GetRequestUrl(url), title);
            m_WebView.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
            m_WebView.Open();
        }
    }

    /// <summary>
    /// Shown when the chosen team has a blank slot; the dialog is returned to the caller, and
    /// DecideTeam ignores it.
    /// </summary>
    private AppDialog OpenShortOfMemberDialog()
    {
        var parent = SceneBase.Instance.Panel2D();
        var dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL,AppDialog.EDialogType.eClose, "ShortOfMemberErro",parent != null ? parent.transform : null);
        string title = TextData.GetText("SingleMode", 90212);
        string message = TextData.GetText("SingleMode", 90213);
        dialog.SetData(title, message, null);
        dialog.SetAlignmentMessage1(NGUIText.Alignment.Left);
        dialog.Open();
        SEPlayer.PlayOneShot("se_062_warning", 1.0f, 1.0f);
        return dialog;

    }

    void CreateRegulationDialog()
    {

        if (m_DialogRegulation == null)
        {
            var parent = SceneBase.Instance.Panel2D();
            m_DialogRegulation = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogRegulation", parent != null ? parent.transform : null);
        }

        if (m_DialogRegulation != null)
        {
            string title = TextData.GetText("Colosseum", 40408);
            string text = m_SelectData.Regulation;
            if(string.IsNullOrEmpty(text))
            {
                // An empty or null regulation is replaced by a fixed text, formatted with an empty
                // argument array.
                text = CMNUtil.StrFormat( TextData.GetText("SingleMode",90605), new string[0]);
            }
            m_DialogRegulation.SetData(title, text, null);
            m_DialogRegulation.SetButtonText(TextData.GetText("System", 10105), null);
            m_DialogRegulation.Open();
        }
    }

    /// <summary>
    /// The confirm prefab is created once and reused; ButtonFunction is set on each open, so
    /// answers always reach OnClickDialogButtonHelper.
    /// </summary>
    void OpenDialogHelperChange(UnitData _beforeUnit, UnitData _afterUnit)
    {
        if (m_HelperChange == null )
        {
            var scene = ElveVia.SceneBase.Instance as AppScene;
            var obj = scene.CreateLinkPrefab("[Dialog]FriendUnitChangeConfirm");
            m_HelperChange = obj.GetComponent<CaptainConfirmDialog>();
        }

        if (m_HelperChange != null)
        {
            m_HelperChange.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
            m_HelperChange.Open();
            m_HelperChange.ButtonFunction = OnClickDialogButtonHelper;
            m_HelperChange.SetData(_beforeUnit, _afterUnit, true);
        }
    }

    void OnClickDialogButtonHelper(int result)
    {
        // Accepting resends the entry with the same team, now using the helper id updated in
        // ResponseEntryRateMatch.
        if (result == 1)
        {
            RequestEntry();
        }
        else
        {
            if(HelperChangeClose != null)
            {
                HelperChangeClose();
            }
        }
    }


    /// <summary>
    /// バトル決定前にチーム確認
    /// </summary>
    /// <param name="team"></param>
    public void DecideTeam(TeamData team)
    {
        // A team with a blank slot stops here with the short-of-member dialog, and m_SelectTeam
        // keeps its earlier value.
        if (team.IsBlankSlot)
        {
            OpenShortOfMemberDialog();
            return;
        }
        m_SelectTeam = team.team_id;
        OnClickButtonConfirm();
    }

    private void RequestEntry()
    {
        // Input stays locked until ResponseEntryRateMatch runs; it unlocks first, so success,
        // failure and the helper-change path all restore input.
        SceneBase.Instance.LockInput();
        RequestData_ColosseumEntryRateMatch requestData = new RequestData_ColosseumEntryRateMatch( m_SelectTeam, Cosmicball.RuntimeData.HelperUserId, Cosmicball.RuntimeData.HelperUnitId);
        HttpRequestManager.Request(HttpRequestDefine.COLOSSEUM_ENTRY_RATE_MATCH, requestData, ResponseEntryRateMatch);
    }

    private void ResponseEntryRateMatch(HttpMsgPackRequest response)
    {
        SceneBase.Instance.UnLockInput();
        // On a failed request or a response that is not successful, nothing beyond the unlock
        // happens and the player stays on this screen.
        if (response.isSuccess)
        {
            var responseData = response.GetResponseData<ResponseData_ColosseumEntryRateMatch>();
            if (responseData != null && responseData.isSuccess == true)
            {
                if (responseData.helper_change_unit != null)
                {
                    // The current helper is read for the dialog before HelperUnitId is
                    // overwritten, so the dialog shows the old and new units side by side.
                    OpenDialogHelperChange(Cosmicball.RuntimeData.HelperUnit, responseData.helper_change_unit);
                    Cosmicball.RuntimeData.HelperUnitId = responseData.helper_change_unit.unit_id;
                    // A helper copy of the new unit replaces the helper in the cached team and
                    // unit data, keeping the cache in line with the new helper id.
                    TeamUnitCollectionConverter.ReplaceHelperUnit(RuntimeData.dictTeamDataCache, RuntimeData.dictUnitDataCache, UnitData.CreateHelperCopyData(responseData.helper_change_unit));

                }
                else
                {
                    CMNDebug.Log("battle_id " + responseData.battle_id);
                    RuntimeData.CurrentBattleId = responseData.battle_id;
                    
                    // These fields on the shared control parameter carry the entrants, the
                    // selected match and the rating conduct to the decision room opened next.
                    m_CtrlParam.entryArray = responseData.entry_users;
                    m_CtrlParam.selColosseum = m_SelectData;
                    m_CtrlParam.selConduct = MatchingController.Conduct.RatingMatching;
                    var scene = ElveVia.SceneBase.Instance as AppScene;
                    scene.OpenMenuAnimWait((int)ColosseumScene.MenuID.COLOSSEUM_DICISION_ROOM, true);

                }
            }
        }
    }
}
