/*
 * Drives the training screen: it lists trainings filtered by RuntimeData.TrainingFilter, shows the
 * selected one's cost, map item and timer, and moves a training through start, early finish and
 * normal finish. SetData must run first. It stores the team, training and item dictionaries by
 * reference, relinks each training to its assigned team, builds the list, and picks the selection
 * in m_SelectTraining, which later buttons, dialogs and requests read. Starting goes through
 * checks, a team menu, a confirm dialog and RequestGoTraining; finishing goes through
 * RequestQuickTraining or RequestFinishTraining. Each response updates the shared dictionaries and
 * RuntimeData before redrawing or opening the result menu.
 */
using System;
using System.Collections.Generic;
using Cosmicball;
using ElveVia;
using UnityEngine;

public class TrainingController : AppWindowBase
{

    #region Constant

    /// <summary>
    /// Cost-type codes as compared by each switch in this class: 101 and 102 are handled as game
    /// money, 131 and 132 as real money, and any other value counts as no valid cost.
    /// </summary>
    const int COST_TYPE_GAME_MONEY = 101;

    const int COST_TYPE_PARTY_GAME_MONEY = 102;

    const int COST_TYPE_REAL_MONEY = 131;

    const int COST_TYPE_PARTY_REAL_MONEY = 132;

    /// <summary>
    /// Filter bits, combined by OR in RuntimeData.TrainingFilter. 0 means no filtering, and bit 1
    /// selects trainings without a map item. CheckFilter matches each higher bit against a
    /// two-digit suffix of the map item's resource, from 2 for "00" up to 128 for "06".
    /// </summary>
    const int FILTER_ALL = 0;

    const int FILTER_PRACTICE = 1;

    const int FILTER_SNOW = 2;

    const int FILTER_VOLCANO = 4;

    const int FILTER_GRASSLAND = 8;

    const int FILTER_CAVE = 16;

    const int FILTER_WATER = 32;

    const int FILTER_SAND = 64;

    const int FILTER_SKY = 128;

    #endregion

    #region EditorField

    [SerializeField, DisplayName("ListItemAdapter")]
    ListItemAdapter m_Adapter;

    [SerializeField, DisplayName("修行情報")]
    GameObject m_ObjDetail;

    [SerializeField, DisplayName("Empty")]
    GameObject m_ObjEmpty;

    [SerializeField, DisplayName("修行名")]
    CMNUILabel m_LabelTitle;

    [SerializeField, DisplayName("内容")]
    GroupLabel m_GroupDescription;

    [SerializeField, DisplayName("期間")]
    GroupLabel m_GroupPeriod;

    [SerializeField, DisplayName("残り時間")]
    GroupLabel m_GroupTimeRemaining;

    /// <summary>
    /// Its tick and end events are hooked in Awake, and its count string also feeds the
    /// quick-finish dialog.
    /// </summary>
    [SerializeField, DisplayName("残り時間カウンタ")]
    CountDownTimer m_TimerRemaining;

    [SerializeField, DisplayName("修行完了時")]
    GroupLabel m_GroupTrainingDone;

    [SerializeField, DisplayName("テクスチャ"), BeginGroup("費用マニー")]
    UISprite m_SpriteManny;

    [SerializeField, DisplayName("価格"), EndGroup]
    GroupLabel m_GroupCost;

    [SerializeField, DisplayName("テクスチャ")]
    DWLoadTexture m_TextureMap;

    [SerializeField, DisplayName("価格"), EndGroup]
    GroupLabel m_GroupMap;

    /// <summary>
    /// The serialized value is replaced by the parameter passed to SetData. It carries the
    /// preferred training and team ids in and the training result out.
    /// </summary>
    [SerializeField, DisplayName("イメージ画像")]
    TrainingScene.TrainingCtrlParam m_CtrlParam;

    #endregion

    #region NGUIComponent


    #endregion

    #region PrivateProperty

    /// <summary>
    /// Id of the training shown in the detail panel; 0 means none, and an id missing from
    /// m_DictTraining shows the empty panel.
    /// </summary>
    int m_SelectTraining = 0;

    /// <summary>
    /// Team id sent by RequestGoTraining. OpenDialogConfirm sets it, and the quick and finish
    /// requests overwrite it with the selected training's team.
    /// </summary>
    int m_SelectTeamNo;
    
    /// <summary>
    /// The four button objects come from ReceiveLinkPrefab and are toggled together by
    /// SetActiveButton.
    /// </summary>
    GameObject m_ObjChallenge;

    GameObject m_ObjQuick;

    GameObject m_ObjCancel;

    GameObject m_ObjResult;

    CmnSortController m_CtrlSort;

    /// <summary>
    /// Created once and reused, so the countdown can rewrite its second message while it is open.
    /// </summary>
    AppDialog m_DialogQuick;

    /// <summary>
    /// These three dictionaries are the caller's own instances, so changes made here, such as
    /// relinking teams or merging response data, are visible to it.
    /// </summary>
    Dictionary<int, TeamData> m_DictTeam;

    Dictionary<int, TrainingData> m_DictTraining;

    Dictionary<int, TrainingItemData> m_DictTrainingItem;

    /// <summary>
    /// Set from the quick_cost of the cost object given to SetData, and left unchanged when that
    /// object is null.
    /// </summary>
    TrainingQuickCostData m_QuickCostData;

    /// <summary>
    /// Passed to RequestGoTraining and read by tc after the start result dialog closes.
    /// </summary>
    bool m_IsSkipBoost;

    /// <summary>
    /// Resource name of the map texture now loaded, so SetDetail reloads the texture only when the
    /// selected training uses a different one.
    /// </summary>
    string m_LastItemTexture;

    #endregion
    #region UnityMethod

    /// <summary>
    /// Receives each linked button prefab. The first name check that matches stores the object and
    /// sets its label text, and ButtonInfo only gets its label; an object whose name matches none
    /// is ignored.
    /// </summary>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        CMNUILabel lb1 = null;
        if(param.SetComponentToObjectWithNameCheck(ref lb1, "ButtonChallenge", true)==true)
        {
            m_ObjChallenge = param.gmo;
            lb1.SafeText(TextData.GetText("System", 10115));
        }
        else
        if(param.SetComponentToObjectWithNameCheck(ref lb1, "ButtonQuick", true)==true)
        {
            m_ObjQuick = param.gmo;
            lb1.SafeText(TextData.GetText("System", 10116));
        }
        else
        if(param.SetComponentToObjectWithNameCheck(ref lb1, "ButtonResult", true)==true)
        {
            m_ObjResult = param.gmo;
            lb1.SafeText(TextData.GetText("System", 10117));
        }

        else
        if(param.SetComponentToObjectWithNameCheck(ref lb1, "ButtonInfo", true)==true)
        {
            lb1.SafeText(TextData.GetText("System", 10118));
        }
        else
        if(param.SetComponentToObjectWithNameCheck(ref lb1, "ButtonCancel", true)==true)
        {
            m_ObjCancel = param.gmo;
            lb1.SafeText(TextData.GetText("System", 10103));
        }
    }

    /// <summary>
    /// Hooks the countdown callbacks once; without a timer, neither InCount nor EndCount will run.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        if (m_TimerRemaining != null)
        {
            m_TimerRemaining.m_CountEvent += InCount;
            m_TimerRemaining.m_EndEvent += EndCount;
        }
    }
    #endregion

    /// <summary>
    /// チーム情報と修行情報
    /// 修行情報はアイテム情報を含む
    /// </summary>
    public void SetData(Dictionary<int, TeamData> dTeam, Dictionary<int, TrainingData> dTrainingData, Dictionary<int, TrainingItemData> dItem, TeamMenuWidgetPayCost teamMenuCost, TrainingScene.TrainingCtrlParam param)
    {
        // Null when the current scene is not a TrainingScene, in which case the team menu click
        // handler is left unset.
        TrainingScene trainingScene = SceneBase.Instance as TrainingScene;
        //タイトル設定
        SettingWidget(TextData.GetText("Caption", 400207), string.Empty);

        TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
        widget.SetData(dTeam, null, teamMenuCost);
        if (trainingScene != null)
        {
            widget.OnClickTeamAction = trainingScene.OnClickTeamMenu;
        }

        m_DictTeam = dTeam;
        m_DictTraining = dTrainingData;
        m_DictTrainingItem = dItem;
        if (teamMenuCost != null)
        {
            m_QuickCostData = teamMenuCost.quick_cost;
        }
        // Trainings and teams are relinked before the list is built. m_CtrlParam is set before
        // CreateList because CreateList reads its ids to choose the selection, which SetDetail and
        // the scroll then use.
        ValidateTrainingTeam();
        m_CtrlParam = param;
        CreateList();
        SetDetail(m_SelectTraining);
        ScrollToSelectTraining();
    }

    /// <summary>
    /// Picks the id to select by scanning the filtered list in order. The first training whose id
    /// equals trainingId, or whose team_id equals a positive teamId, wins; otherwise the first
    /// non-null training is used, and an empty list gives 0. Example: [id 5 team 0, id 7 team 3]
    /// with trainingId 0 and teamId 3 gives 7, and with teamId 9 gives 5. List order follows
    /// dictionary enumeration, not the sorted display order.
    /// </summary>
    private int GetDefaultSelectedTraining(List<TrainingData> list, int trainingId, int teamId)
    {
        int finded = 0;
        if (list == null || list.Count <= 0)
        {
            return finded;
        }
        else
        {
            foreach (TrainingData one in list)
            {
                if (one == null)
                {
                    continue;
                }

                if (finded == 0)
                {
                    finded = one.training_id;
                }

                //狙い撃ち指定できる時は、一番上のものを返す
                if (one.training_id == trainingId)
                {
                    return one.training_id;
                }
                else
                if (one.team_id == teamId && teamId > 0)
                {
                    return one.training_id;
                }
            }
        }
        return finded;
    }

    /// <summary>
    /// Predicts game money after starting the selected training, subtracting the cost only for the
    /// game-money cost types. With 1000 money and a cost of 300 the result is 700. A real-money
    /// cost or no selection returns 1000 unchanged, and the result can go below zero.
    /// </summary>
    public int GetAfterChallengeMoney()
    {
        int nResult = RuntimeData.GameMoney;
        if (m_DictTraining.ContainsKey(m_SelectTraining))
        {
            TrainingData current = m_DictTraining[m_SelectTraining];
            if (current != null)
            {
                if (current.cost_type == COST_TYPE_GAME_MONEY || current.cost_type == COST_TYPE_PARTY_GAME_MONEY)
                {
                    nResult -= current.cost;
                }
            }
        }
        return nResult;
    }

    /// <summary>
    /// Scrolls to the first adapter item flagged as selected, casting each item to
    /// TrainingListItem.Data; nothing happens if none is flagged.
    /// </summary>
    void ScrollToSelectTraining()
    {
        for (int i = 0; i < m_Adapter.ItemCount; i++)
        {
            if (((TrainingListItem.Data)m_Adapter[i]).selected == true)
            {
                m_Adapter.LookScroll(i, true);
                break;
            }
        }
    }

    /// <summary>
    /// 修行情報セット
    /// </summary>
    /// <param name="id"></param>
    private void SetDetail(int id)
    {
        // The selection is stored even for an unknown id, so later buttons and requests keep
        // referring to it.
        m_SelectTraining = id;
        TrainingData current = null;
        if (m_DictTraining.ContainsKey(m_SelectTraining))
        {
            m_ObjDetail.SafeActive(true);
            m_ObjEmpty.SafeActive(false);
            current = m_DictTraining[m_SelectTraining];

            m_LabelTitle.SafeText(current.name);

            m_GroupDescription.SafeSetData(TextData.GetText("ClubHouse", 30501),
                current.description);

            // The sprite name is empty for an unknown cost type.
            m_SpriteManny.spriteName = GetSpriteNameByCostType(current.cost_type);

            // Costs are formatted with group separators, so 1234567 shows as 1,234,567 under a
            // comma-grouping culture.
            string CostText = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30408), string.Format("{0:#,0}", current.cost));
            m_GroupCost.SafeSetData(TextData.GetText("ClubHouse", 30502),
                CostText);
            //修行マップアイテム情報がないときは、
            if (current.map_item != null)
            {
                m_GroupMap.Enable();
                string amountText = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30408), string.Format("{0:#,0}", current.item_num));
                m_GroupMap.SafeSetData(current.map_item.name,
                    amountText);

                m_TextureMap.Enable();
                // Comparing against the cached resource means reselecting a training with the same
                // map item does not reload its texture.
                if (m_LastItemTexture != current.map_item.resource)
                {
                    m_TextureMap.ChangeTexture(AppUtil.GetPathTrainingMap(current.map_item.resource));
                    m_LastItemTexture = current.map_item.resource;
                }
            }
            else
            {
                m_GroupMap.Disable();
                m_TextureMap.Disable();
                // Clearing the cache forces a reload the next time a training with a map item is
                // shown, since the texture was disabled.
                m_LastItemTexture = null;
            }

            
            if (m_GroupPeriod != null)
            {
                if (current.IsPeriod)
                {
                    m_GroupPeriod.Enable();
                    m_GroupPeriod.SetData(string.Empty, current.Period, string.Empty);
                }
                else
                {
                    m_GroupPeriod.Disable();
                }
            }
            //残り時間
            if (m_GroupTimeRemaining != null)
            {
                // Three states are handled. Running and not completed shows the countdown;
                // completed hides it and shows the done label; otherwise, when not training,
                // current.time is shown. A completed training reaches the second branch whether or
                // not IsTraining is set.
                m_GroupTimeRemaining.Enable();
                if (current.IsTraining && !current.IsCompleted)
                {
                    //修行チーム時修行！
                    m_GroupTimeRemaining.Enable();
                    m_GroupTimeRemaining.SetData(TextData.GetText("ClubHouse", 30504),
                        CMNUtil.StrTimeCountHMS(current.CompleteTime), string.Empty);
                    // The timer drives InCount each tick and EndCount on expiry, and EndCount
                    // calls SetDetail again.
                    m_TimerRemaining.SetCount(current.CompleteTime);
                    m_GroupTrainingDone.Disable();
                }
                else if(current.IsCompleted)
                {
                    //修行完了時
                    m_GroupTimeRemaining.Disable();
                    m_TimerRemaining.Reset();
                    m_GroupTrainingDone.Enable();
                    m_GroupTrainingDone.SetData(string.Empty, TextData.GetText("ClubHouse", 30530),
                        string.Empty);
                }
                else
                if (!current.IsTraining)
                {
                    //未挑戦時
                    m_GroupTimeRemaining.Enable();
                    m_GroupTrainingDone.Disable();
                    m_GroupTimeRemaining.SetData(TextData.GetText("ClubHouse", 30503), current.time,
                        string.Empty);
                    m_TimerRemaining.Reset();
                }
            }

            SetActiveButton(current);

        }
        else
        {
            // For an unknown id, the detail is hidden, the empty panel is shown, and every label
            // under it gets the same message.
            CMNDebug.Log("Missing Training ID " + m_SelectTraining);
            m_ObjDetail.SafeActive(false);
            m_ObjEmpty.SafeActive(true);
            if (m_ObjEmpty != null)
            {
                //マニュアル
                var labels = m_ObjEmpty.GetComponentsInChildren<CMNUILabel>();
                foreach (var label in labels)
                {
                    label.SafeText(TextData.GetText("ClubHouse", 30533));
                }
            }
        }
    }

    /// <summary>
    /// Shows one button set per state, with indices following the order the objects are passed to
    /// Create. Index 0 (challenge) shows when not training, 1 and 2 (quick finish and cancel) while
    /// running, and 3 (result) once completed.
    /// </summary>
    void SetActiveButton(TrainingData training)
    {
        //挑戦するのボタン
        ActiveGameObjectSelector selector = ActiveGameObjectSelector.Create(m_ObjChallenge, m_ObjQuick, m_ObjCancel, m_ObjResult);
        if (training.IsTraining)
        {
            if (training.IsCompleted)
            {
                selector.SetActiveIndex(3);
            }
            else
            {
                selector.SetActiveIndex(1, 2);
            }
        }
        else
        {
            selector.SetActiveIndex(0);
        }
    }

    /// <summary>
    /// LIST Widget作成
    /// </summary>
    void CreateList(bool clear=false)
    {
        // Does nothing without an adapter, which leaves the selection unchanged. clear empties the
        // adapter first and is used when the filter changes.
        if (m_Adapter == null)
            return;

        if(clear)
        {
            m_Adapter.Clear();
        }

        // フィルタリング
        List<TrainingData> filterList = new List<TrainingData>();
        foreach (KeyValuePair<int, TrainingData> kv in m_DictTraining)
        {
            // The filter is read from RuntimeData.TrainingFilter at build time, so a filter change
            // takes effect only through a rebuild.
            if (CheckFilter(kv.Value, RuntimeData.TrainingFilter))
            {
                filterList.Add(kv.Value);
            }
        }

        // デフォルトの選択扱いとなる修行の取得
        if (m_CtrlParam != null)
        {
            // The selection is chosen before items are built because each item's selected flag is
            // compared against it. Without a control parameter, no preferred ids are used.
            m_SelectTraining = GetDefaultSelectedTraining(filterList, m_CtrlParam.selectTrainingId, m_CtrlParam.selectTeamId);
        }
        else
        {
            m_SelectTraining = GetDefaultSelectedTraining(filterList, 0, 0);
        }

        int nMaxLen = filterList.Count;
        // When no training passes the filter, the detail panel is hidden and the empty panel
        // shown, and m_SelectTraining is then 0.
        if (nMaxLen > 0)
        {
            m_ObjDetail.SafeActive(true);
            m_ObjEmpty.SafeActive(false);
            TrainingListItem.Data[] addAr = new TrainingListItem.Data[nMaxLen];
            for (int i = 0; i < nMaxLen; ++i)
            {
                addAr[i].data = filterList[i];
                addAr[i].itemData = filterList[i].map_item;
                addAr[i].selected = (filterList[i].training_id == m_SelectTraining);
                addAr[i].selectNumber = 0;
                addAr[i].onClickItem = OnClickListItem;
            }

            // The adapter orders items with TrainingListItem.Compare, so display order can differ
            // from filterList order.
            m_Adapter.Create(addAr, TrainingListItem.Compare);
        }
        else
        {
            m_ObjDetail.SafeActive(false);
            m_ObjEmpty.SafeActive(true);
        }
    }

    /// <summary>
    /// Opens menu 6 of the current AppScene; both finish responses store m_CtrlParam.trainingResult
    /// before calling it.
    /// </summary>
    void ChangeResult(TeamData team, ResultAfterUnitData[] afterArray, int exp, int game_money, bool great_success_flg)
    {
        AppScene appScene = SceneBase.Instance as AppScene;
        appScene.OpenMenuAnimWait(6, false, true);
    }

    /// <summary>
    /// マップアイテムの残チェック
    /// </summary>
    bool CheckChallengeMapItem(out string errorStr)
    {
        // Builds the error text for the selected training. A missing map item sets the result to
        // false, and a money shortfall appends its own message, after a newline when the map item
        // message is already there. The return value comes from the map item check alone, except
        // that a missing selection or an unknown cost type returns false. The shortfall itself is
        // enforced by CheckChallengeMapCost, which runs next.
        TrainingData current = null;
        errorStr = string.Empty;
        if (!m_DictTraining.ContainsKey(m_SelectTraining))
        {
            return false;
        }
        bool bResult = true;
        current = m_DictTraining[m_SelectTraining];
        //整地アイテムがないとき
        if (current.map_item != null)
        {
            // Example: holding 2 of a map item the training needs 3 of fails this check, while
            // holding 3 passes.
            if (current.map_item.num < current.item_num)
            {
                errorStr += TextData.GetText("ClubHouse", 30523);
                bResult = false;
            }
        }

        switch (current.cost_type)
        {
            case COST_TYPE_GAME_MONEY:
            case COST_TYPE_PARTY_GAME_MONEY:
                if (current.cost > RuntimeData.GameMoney)
                {
                    if (!bResult)
                    {
                        errorStr += Environment.NewLine;
                    }
                    errorStr += TextData.GetText("ClubHouse", 30524);
                }
                break;

            case COST_TYPE_REAL_MONEY:
            case COST_TYPE_PARTY_REAL_MONEY:
                if (current.cost > RuntimeData.RealMoney)
                {
                    if (!bResult)
                    {
                        errorStr += Environment.NewLine;
                    }
                    errorStr += TextData.GetText("ClubHouse", 30525);
                }
                break;

            default:
                return false;
        }

        return bResult;
    }

    /// <summary>
    /// Runs the cost check alone and, on a shortfall, opens the matching short-of-money dialog
    /// itself, so the caller only returns. An unknown cost type fails without a dialog.
    /// </summary>
    bool CheckChallengeMapCost()
    {
        TrainingData current = null;
        if (!m_DictTraining.ContainsKey(m_SelectTraining))
        {
            return false;
        }
        current = m_DictTraining[m_SelectTraining];

        switch (current.cost_type)
        {
            case COST_TYPE_GAME_MONEY:
            case COST_TYPE_PARTY_GAME_MONEY:
                if (current.cost > RuntimeData.GameMoney)
                {
                    AppUtil.OpenDialogShortOfGameMoney();
                    return false;
                }
                break;

            case COST_TYPE_REAL_MONEY:
            case COST_TYPE_PARTY_REAL_MONEY:
                if (current.cost > RuntimeData.RealMoney)
                {
                    AppUtil.OpenDialogShortOfRealMoney();
                    return false;
                }
                break;

            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Training可能なチームかを
    /// 　1.ユニットを選択(現状は非表示にしてるので物理しない)
    /// </summary>
    /// <param name="team"></param>
    /// <returns></returns>
    bool CheckTrainingTeam(TeamData team)
    {
        // A null team fails silently, while a team without its own unit opens the error dialog
        // with a warning sound.
        if (team == null)
        {
            return false;
        }

        string noticeMessage = TextData.GetText("ClubHouse", 30528);

        GameObject objPanel = null;
        AppDialog dialog = null;

        if (!team.HasOwnUnit)
        {
            objPanel = SceneBase.Instance.Panel2D();
            dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "TrainingTeamError",
                            objPanel != null ? objPanel.transform : null);
            string detailMessage = TextData.GetText("ClubHouse", 30529);
            dialog.SetData(noticeMessage, detailMessage, null);
            dialog.Open();
            SEPlayer.PlayOneShot("se_062_warning", 1.0f, 1.0f);
            return false;
        }

        return true;
    }

    /// <summary>
    /// 費用タイプよりパーツ名取得
    /// </summary>
    string GetSpriteNameByCostType(int costType)
    {
        switch (costType)
        {
            case COST_TYPE_GAME_MONEY:
            case COST_TYPE_PARTY_GAME_MONEY:
                return "Icon_Money";

            case COST_TYPE_REAL_MONEY:
            case COST_TYPE_PARTY_REAL_MONEY:
                return "Icon_Crystal";

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Rebuilds the training-to-team links from the teams' side. Every training is first unlinked,
    /// then each team whose training_id is a key links itself to that training. A team pointing at
    /// a missing id stays unlinked, and if two teams name the same training, the one enumerated
    /// last wins. Does nothing unless both dictionaries are set.
    /// </summary>
    void ValidateTrainingTeam()
    {
        if (m_DictTraining == null || m_DictTeam == null)
            return;
        //Dictionaryのクリア
        foreach (TrainingData one in m_DictTraining.Values)
        {
            if (one == null)
                continue;

            one.team = null;
            one.team_id = 0;
        }

        foreach (TeamData one in m_DictTeam.Values)
        {
            if (one == null)
                continue;

            if (!m_DictTraining.ContainsKey(one.training_id))
                continue;

            m_DictTraining[one.training_id].team = one;
            m_DictTraining[one.training_id].team_id = one.team_id;
            
        }
    }

    #region EventDispatch

    /// <summary>
    /// Selecting an item also records its id in m_CtrlParam, so a later CreateList keeps it
    /// selected. The return value is always 0.
    /// </summary>
    int OnClickListItem(int id, bool select)
    {
        SetDetail(id);
        m_CtrlParam.selectTrainingId = id;
        if (m_Adapter != null)
        {
            m_Adapter.Refresh();
        }
        return 0;
    }
    /// <summary>
    /// 挑戦ボタン押下
    /// </summary>
    public void OnClickButtonChallenge()
    {
        // The checks run in order and stop at the first failure: no team able to train (skipped
        // when no TeamMenuWidget exists), then map item text, then cost. Only after all pass does
        // the team menu open.
        string error = string.Empty;
        
        TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
        //修行可能チームがいないとき
        if (widget != null)
        {
            if (!widget.IsExistEnableTrainingTeam())
            {
                OpenDialogNoTeamError();
                return;
            }
        }

        if (!CheckChallengeMapItem(out error))
        {
            OpenDialogChallengeError(error);
            return;
        }
        if(!CheckChallengeMapCost())
        {
            return;
        }
        OpenDialogTeamSelect();
    }

    public void OnClickButtonQuick()
    {
        OpenDialogQuickConfirm();
    }

    /// <summary>
    /// 結果表示
    /// </summary>
    public void OnClickButtonResult()
    {
        RequestFinishTraining();
    }

    /// <summary>
    /// 特性の詳細ダイアログ
    /// </summary>
    public void OnClickButtonInfo()
    {
        OpenDialogInfo();
    }

    public void OnClickButtonSort()
    {
        GameObject goCtrl = null;
        // The sort panel is instantiated from the prefab once, parented under Panel2D, and reused
        // on later clicks.
        if (m_CtrlSort == null)
        {
            AppScene appScene = SceneBase.Instance as AppScene;
            string strPath = "Prefabs/Common/CmnSort";
            string strName = "CmnSort";
            goCtrl = CMNUtil.InstantiatePrefub(strPath, strName);
            if (goCtrl != null)
            {
                goCtrl.transform.parent = appScene.Panel2D().transform;
                goCtrl.transform.localScale = Vector3.one;
                goCtrl.name = strName;
                goCtrl.SetLayer(appScene.Panel2D().layer);
            }
            m_CtrlSort = goCtrl.GetComponent<CmnSortController>();
        }
        else
        {
            goCtrl = m_CtrlSort.gameObject;
        }

        GameObject goBackGround = goCtrl.transform.parent.gameObject;
        int filter = RuntimeData.TrainingFilter;
        //Sort Ctrl Param
        m_CtrlSort.SetData(CmnSortController.ESortType.Training,
                            RuntimeData.TrainingOrder,
                            CmnSortController.GetTrainingSortParamFilter(filter),
                            CmnSortController.GetTrainingSortParamSortList(RuntimeData.TrainingSort),
                            OnClickButtonSortDecide);
        // Each open calls CreateBackGround again, with black at alpha 0.5, under the sort panel's
        // parent.
        m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), goBackGround);

        //Open
        m_CtrlSort.Open();
    }

    /// <summary>
    /// Stores the new settings in RuntimeData, then does the least work needed. A filter change
    /// rebuilds the list with a clear and redraws the detail for the new selection; a sort or order
    /// change only resorts the adapter; no change does nothing.
    /// </summary>
    void OnClickButtonSortDecide(int filter, bool order, int sort)
    {
        int prevFilter = RuntimeData.TrainingFilter;
        bool prevOrder = RuntimeData.TrainingOrder;
        int prevSort = RuntimeData.TrainingSort;

        RuntimeData.TrainingFilter = filter;
        RuntimeData.TrainingOrder = order;
        RuntimeData.TrainingSort = sort;

        if (prevFilter != filter)
        {
            CreateList(true);
            //w作成してると真っ黒な空間ができる
            SetDetail(m_SelectTraining);
        }
        else
        if (prevSort != sort || prevOrder != order)
        {
            if(m_Adapter!=null)
            {
                m_Adapter.Sort<TrainingListItem.Data>(TrainingListItem.Compare);
            }
        }
    }
    #endregion
    /// <summary>
    /// Lists the selected training's abilities one per line, shows "特性なし" when it has none, and
    /// adds no extra text when nothing is selected.
    /// </summary>
    void OpenDialogInfo()
    {
        GameObject objPanel = SceneBase.Instance.Panel2D();
        AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "TrainingDialogInfo",
                        objPanel != null ? objPanel.transform : null);
        if (dialog != null)
        {
            string strTitle = TextData.GetText("ClubHouse", 30505);
            string strMessage1 = TextData.GetText("ClubHouse", 30506);

            string strMessage2 = string.Empty;
            if (m_DictTraining.ContainsKey(m_SelectTraining))
            {
                TrainingData one = m_DictTraining[m_SelectTraining];
                if (one.abilityArray != null && one.abilityArray.Length > 0)
                {
                    foreach(var ability_str in one.abilityArray)
                    {
                        // Each ability ends with a newline, including the last.
                        strMessage2 += ability_str + "\n";
                    }
                }
                else
                {
                    strMessage2 += "特性なし";
                }
            }
            dialog.SetData(strTitle, strMessage1, strMessage2, null);
            dialog.SetButtonText(TextData.GetText("System", 10105));
            dialog.Open();
        }
    }
    /// <summary>
    /// 選択ダイアログ
    /// </summary>
    void OpenDialogTeamSelect()
    {
        AppScene appScene = SceneBase.Instance as AppScene;
        TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
        appScene.OpenMenu(1, true, true);
    }

    /// <summary>
    /// Called with the chosen team. A team with no unit stops here, and when
    /// IsLastOneOpenMoneyMatchTeam reports true, an extra yes/no warning comes before the normal
    /// confirm dialog.
    /// </summary>
    public void OnClickSortieButton(TeamData team)
    {
        //チームに所属ユニットがないとき進めない
        if (!CheckTrainingTeam(team))
        {
            return;
        }

        //（○○チームを除く）修行可能チームが他にいないとき
        TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
        if (widget.IsLastOneOpenMoneyMatchTeam())
        {
            OpenDialogLastOneTrainingTeam(team);
        }
        else
        {
            OpenDialogConfirm(team);
        }
    }

    //修行可能チームが他にいないダイアログ
    void OpenDialogLastOneTrainingTeam(TeamData team)
    {
        string strTitle = TextData.GetText("ClubHouse", 30536);
        string strMessage = TextData.GetText("ClubHouse", 30537);

        GameObject objPanel = SceneBase.Instance.Panel2D();
        AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "LastOneTeamConfirm",
                        objPanel != null ? objPanel.transform : null);

        dialog.SetData(strTitle, strMessage, null);
        // Only YES continues to the confirm dialog.
        dialog.ButtonFunction = delegate(int btn)
        {
            //修行を開始します
            if (btn == AppDialog.YES)
            {
                OpenDialogConfirm(team);
            }
        };
        dialog.Open();
    }

    /// <summary>
    /// 確認ダイアログ
    /// </summary>
    /// <param name="team"></param>
    void OpenDialogConfirm(TeamData team)
    {
        // Stored first because RequestGoTraining later sends this team id.
        m_SelectTeamNo = team.team_id;
        GameObject objPanel = SceneBase.Instance.Panel2D();
        AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "TrainingDialogConfirm",
                        objPanel != null ? objPanel.transform : null);
        if (dialog != null)
        {
            TrainingData data = null;
            if (m_DictTraining.ContainsKey(m_SelectTraining))
            {
                data = m_DictTraining[m_SelectTraining];
            }
            string Title = data.name;
            string message = TextData.GetText("ClubHouse", 30526);

            message += Environment.NewLine;

            // The message puts the cost sprite name, and for map items the texture path, in braces
            // ahead of the amount text; the dialog receives these strings as given.
            message += "{" + GetSpriteNameByCostType(data.cost_type) + "}";

            message += CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30408),
                                        string.Format("{0:#,0}", data.cost));

            //アイテムがいるとき
            if (data.map_item != null)
            {
                message += Environment.NewLine;

                message += "{" + AppUtil.GetPathTrainingMap(data.map_item.resource) + "}" + data.map_item.name
                            + CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30408),
                                                string.Format("{0:#,0}", data.item_num));

            }
            string strDetail = TextData.GetText("ClubHouse", 30534);

            dialog.SetDataNotice(Title, message, strDetail);
            dialog.SetButtonText(TextData.GetText("System", 10119),
                                TextData.GetText("System", 10103));
            dialog.SetButtonSE("se_006_ok_light");
            dialog.ButtonFunction = OnClickDialogButtonConfirm;
            dialog.Open();
        }
    }

    public void OpenDialogChallengeError(string message)
    {
        GameObject objPanel = SceneBase.Instance.Panel2D();
        AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "TrainingChallengeError",
                        objPanel != null ? objPanel.transform : null);

        TrainingData data = null;
        if (m_DictTraining.ContainsKey(m_SelectTraining))
        {
            data = m_DictTraining[m_SelectTraining];
        }
        string Title = data.name;
         
        dialog.SetData(Title, message , null);
        dialog.Open();
        SEPlayer.PlayOneShot("se_062_warning", 1.0f, 1.0f);
    }

    /// <summary>
    /// 所属ユニットがいないとき
    /// </summary>
    public void OpenDialogNoTeamError()
    {
        GameObject objPanel = SceneBase.Instance.Panel2D();
        AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "TrainingNoTeamError",
                        objPanel != null ? objPanel.transform : null);

        string strTitle = TextData.GetText("ClubHouse", 30528);
        string strMessage = TextData.GetText("ClubHouse", 30531);
        dialog.SetData(strTitle, strMessage, null);
        dialog.Open();
        SEPlayer.PlayOneShot("se_062_warning", 1.0f, 1.0f);
    }

    /// <summary>
    /// YES opens menu 8 of the current AppScene, while NO and other results do nothing.
    /// </summary>
    void OnClickDialogButtonConfirm(int result)
    {
        if (result == AppDialog.YES)
        {
            AppScene appScene = SceneBase.Instance as AppScene;
            appScene.OpenMenu(8, true, true);
        }
        else
        if (result == AppDialog.NO)
        {
            
        }
    }

    /// <summary>
    /// 急速処理確認
    /// </summary>
    void OpenDialogQuickConfirm()
    {
        if (m_DialogQuick == null)
        {
            GameObject objPanel = SceneBase.Instance.Panel2D();
            m_DialogQuick = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogQuick",
                            objPanel != null ? objPanel.transform : null);
        }
        if (m_DialogQuick != null)
        {
            TrainingData current = null;
            if (m_DictTraining.ContainsKey(m_SelectTraining))
            {
                current = m_DictTraining[m_SelectTraining];
            }
 
            // The team name comes from RuntimeData.dictTeamDataCache, not m_DictTeam, and stays
            // empty when the training's team is not cached.
            string team_name = string.Empty;
            //チームのデータを撮る
            if (current != null && RuntimeData.dictTeamDataCache.ContainsKey(current.team_id))
            {
                TeamData team = RuntimeData.dictTeamDataCache[current.team_id];
                if (team != null)
                {
                    team_name = team.name;
                }
            }

            string strTitle = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30507), team_name);
            string strMessage = string.Empty;
            string strAProperty = string.Empty;
            // The price is computed from the remaining CompleteTime when the dialog opens. The
            // second message adds current real money and the countdown text, which InCount
            // rewrites every tick.
            strMessage = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30508), m_QuickCostData.GetCost(current.CompleteTime).ToString());
            strAProperty = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30520), RuntimeData.RealMoney.ToString());
            strAProperty += "\n" + m_TimerRemaining.GetCountString();
            m_DialogQuick.SetData(strTitle, strMessage, strAProperty, null);
            m_DialogQuick.SetButtonText(TextData.GetText("System", 10101),
                                        TextData.GetText("System", 10102));
            m_DialogQuick.ButtonFunction = OnClickDialogButtonQuickConfirm;
            m_DialogQuick.Open();

        }
    }

    void OnClickDialogButtonQuickConfirm(int result)
    {
        CMNDebug.Log("OnClickDialogButtonQuickConfirm " + result);
        if (result == AppDialog.YES)
        {
            TrainingData current = null;
            if (m_DictTraining.ContainsKey(m_SelectTraining))
            {
                current = m_DictTraining[m_SelectTraining];
            }
            // The cost is computed again from the current CompleteTime when YES is pressed, so the
            // check uses the price at press time rather than the price shown when the dialog
            // opened.
            if (RuntimeData.RealMoney >= m_QuickCostData.GetCost(current.CompleteTime))
            {
                RequestQuickTraining();
            }
            else
            {
                AppUtil.OpenDialogShortOfRealMoney();
            }
        }
        else
        if (result == AppDialog.NO)
        {
            // 何もしない
        }
    }
    /// <summary>
    /// 結果用
    /// </summary>
    void OpenDialogResult(string title, string message, bool changeBackHistory = false)
    {
        GameObject objPanel = SceneBase.Instance.Panel2D();
        AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "DialogResult",
                        objPanel != null ? objPanel.transform : null);
        if (dialog != null)
        {
            dialog.SetData(title, message, null);
            dialog.SetButtonText(TextData.GetText("System", 10105));
            dialog.Open();
            // Only ResponseGoTraining passes true, which makes tc run when the dialog's button is
            // pressed; otherwise the handler is set to null.
            if (changeBackHistory)
            {
                dialog.ButtonFunction = tc;
            }
            else
            {
                dialog.ButtonFunction = null;
            }
        }
    }

    #region Network

    /// <summary>
    /// 修行開始リクエスト
    /// </summary>
    public void RequestGoTraining(int[] boost_ids, bool skipBoost)
    {
        // The skip flag is kept for tc, which runs after the start result dialog. Input stays
        // locked until the response arrives.
        m_IsSkipBoost = skipBoost;
        SceneBase.Instance.LockInput();
        RequestData_TrainingGoTraining request = new RequestData_TrainingGoTraining(m_SelectTeamNo, m_SelectTraining, boost_ids);
        HttpRequestManager.Request(HttpRequestDefine.TRAINING_GO_TRAINING, request, ResponseGoTraining);
    }

    void ResponseGoTraining(HttpMsgPackRequest response)
    {
        // Unlocked before any check, so a failed or rejected reply does not leave the screen
        // locked.
        SceneBase.Instance.UnLockInput();
        if (!response.isSuccess)
        {
            return;
        }

        ResponseData_TrainingGoTraining data = response.GetResponseData<ResponseData_TrainingGoTraining>();
        if (data == null || !data.isSuccess)
        {
            return;
        }

        TrainingData current = null;
        TeamData team = null;
        if (m_DictTraining.ContainsKey(m_SelectTraining))
        {
            current = m_DictTraining[m_SelectTraining];
        }
        if (m_DictTeam.ContainsKey(m_SelectTeamNo))
        {
            team = m_DictTeam[m_SelectTeamNo];
        }
        // Links the local copies before merging server data. The training gets the team, and the
        // team gets the training id and the completion time, narrowed from long to int.
        if (current != null && team != null)
        {
            current.team_id = m_SelectTeamNo;
            current.team = team;
            team.training_id = m_SelectTraining;
            team.CompleteTime = (int)data.complete_sec;
            TeamUnitCollectionConverter.SetTeamStatusToUnit(team);
        }

        TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
        widget.Refresh();

        // Items are merged before trainings because SetTrainingDict is handed the item dictionary.
        TrainingScene.SetTrainingDictItem(m_DictTrainingItem, data.trainingItemArray);
        TrainingScene.SetTrainingDict(m_DictTraining, data.trainingArray, m_DictTrainingItem, m_DictTeam);

        // The server's balance replaces the local one, and in master mode the difference is
        // tracked as spend, so 5000 before and 4700 after records 300.
        int prevGameMoney = RuntimeData.GameMoney;
        RuntimeData.GameMoney = data.game_money;
        if (CMNBehaviour<AppSystem>.Instance != null && CMNBehaviour<AppSystem>.Instance.CheckMasterMode())
        {
            MetapsAnalyticsScript.TrackSpend("gameMoney", "Training", prevGameMoney - RuntimeData.GameMoney);
        }

        // Recording the id makes CreateList reselect the same training after the rebuild.
        m_CtrlParam.selectTrainingId = m_SelectTraining;
        CreateList();
        SetDetail(m_SelectTraining);

        TrainingScene trainingScene = SceneBase.Instance as TrainingScene;
        if (trainingScene != null)
        {
            trainingScene.ResetTeamEditDictData();
        }

        OpenDialogResult(TextData.GetText("ClubHouse", 30509), TextData.GetText("ClubHouse", 30510), true);
    }

    /// <summary>
    /// その場急ぎリクエスト
    /// </summary>
    void RequestQuickTraining()
    {
        SceneBase.Instance.LockInput();
        TrainingData current = null;
        if (m_DictTraining.ContainsKey(m_SelectTraining))
        {
            current = m_DictTraining[m_SelectTraining];
        }
        if (current != null)
        {
            // The team to update in ResponseQuickTraining is taken from the training, not from the
            // last confirm dialog.
            m_SelectTeamNo = current.team_id;
            RequestData_TrainingQuickTraining request = new RequestData_TrainingQuickTraining(current.team_id);
            HttpRequestManager.Request(HttpRequestDefine.TRAINING_QUICK_TRAINING, request, ResponseQuickTraining);
        }
    }

    void ResponseQuickTraining(HttpMsgPackRequest response)
    {
        SceneBase.Instance.UnLockInput();
        if (!response.isSuccess)
        {
            return;
        }

        ResponseData_TrainingQuickTraining data = response.GetResponseData<ResponseData_TrainingQuickTraining>();
        if (data == null || !data.isSuccess)
        {
            return;
        }

        TrainingData current = null;
        TeamData team = null;
        if (m_DictTraining.ContainsKey(m_SelectTraining))
        {
            current = m_DictTraining[m_SelectTraining];
        }
        if (m_DictTeam.ContainsKey(m_SelectTeamNo))
        {
            team = m_DictTeam[m_SelectTeamNo];
        }
        // Unlinks training and team locally, then calls SetTeamStatusToUnit with the team's
        // training id already cleared to 0.
        if (current != null && team != null)
        {
            current.team_id = 0;
            current.team = null;
            team.training_id = 0;
            TeamUnitCollectionConverter.SetTeamStatusToUnit(team);
        }

        // Skill data goes into the cache first, since UpdateTrainingAfterUnitArray is given that
        // cache along with the after-unit data.
        TeamUnitCollectionConverter.ConvertSkillData(ref RuntimeData.dictSkillDataCache, data.skillArray);
        TeamUnitCollectionConverter.UpdateTrainingAfterUnitArray(data.afterArray, RuntimeData.dictSkillDataCache);
        // The result is stored in m_CtrlParam before ChangeResult runs.
        m_CtrlParam.trainingResult = new TrainingScene.TrainingResultData(data, team);

        // The real money balance is replaced with the server value, and in master mode the drop is
        // tracked as crystal spend.
        int prevRealMoney = RuntimeData.RealMoney;
        RuntimeData.RealMoney = data.real_money;
        if (CMNBehaviour<AppSystem>.Instance != null && CMNBehaviour<AppSystem>.Instance.CheckMasterMode())
        {
            MetapsAnalyticsScript.TrackSpend("crystal", "TrainingShortCut", prevRealMoney - RuntimeData.RealMoney);
        }

        ChangeResult(team, data.afterArray, data.get_exp, data.get_game_money, data.great_success_flg);
    }

    /// <summary>
    /// 修行終了リクエスト
    /// </summary>
    void RequestFinishTraining()
    {
        SceneBase.Instance.LockInput();
        TrainingData current = null;
        if (m_DictTraining.ContainsKey(m_SelectTraining))
        {
            current = m_DictTraining[m_SelectTraining];
        }
        if (current != null)
        {
            // m_SelectTeamNo is set as in the quick request, though ResponseFinishTraining reads
            // the team through the training instead.
            m_SelectTeamNo = current.team_id;
            RequestData_TrainingFinishTraining request = new RequestData_TrainingFinishTraining(current.training_id, current.team_id);
            HttpRequestManager.Request(HttpRequestDefine.TRAINING_FINISH_TRAINING, request, ResponseFinishTraining);
        }
    }

    void ResponseFinishTraining(HttpMsgPackRequest response)
    {
        SceneBase.Instance.UnLockInput();
        if (!response.isSuccess)
        {
            return;
        }

        ResponseData_TrainingFinishTraining data = response.GetResponseData<ResponseData_TrainingFinishTraining>();
        if (data == null || !data.isSuccess)
        {
            return;
        }

        // The team is found through the selected training's team_id, which is read here before it
        // is cleared below.
        int teamId = 0;
        TrainingData current = null;
        TeamData team = null;
        if (m_DictTraining.ContainsKey(m_SelectTraining))
        {
            current = m_DictTraining[m_SelectTraining];
            teamId = current.team_id;
        }
        if (m_DictTeam.ContainsKey(teamId))
        {
            team = m_DictTeam[teamId];
        }
        if (current != null && team != null)
        {
            current.team_id = 0;
            current.team = null;
            team.training_id = 0;
            TeamUnitCollectionConverter.SetTeamStatusToUnit(team);
        }

        TeamUnitCollectionConverter.ConvertSkillData(ref RuntimeData.dictSkillDataCache, data.skillArray);
        TeamUnitCollectionConverter.UpdateTrainingAfterUnitArray(data.afterArray, RuntimeData.dictSkillDataCache);
        m_CtrlParam.trainingResult = new TrainingScene.TrainingResultData(data, team);

        ChangeResult(team, data.afterArray, data.get_exp, data.get_game_money, data.great_success_flg);
    }
    #endregion

    /// <summary>
    /// ここに戻りたくない
    /// 
    /// </summary>
    /// <param name="btnResult"></param>
    void tc(int btnResult)
    {
        // Runs after the start result dialog closes. Unless m_IsSkipBoost is set, the scene steps
        // back one history entry; ChangeBackHistory(true) is called in both cases.
        AppScene appScene = SceneBase.Instance as AppScene;
        if (!m_IsSkipBoost)
        {
            appScene.BackHistory();
        }
        appScene.ChangeBackHistory(true);
    }

    #region Countdown
    void InCount()
    {
        // Each tick rewrites only the second message of the quick dialog, and only while it is
        // open, so its countdown stays current.
        if (m_DialogQuick != null && m_DialogQuick.IsOpen)
        {
            string strAProperty = string.Empty;
            strAProperty = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30520), RuntimeData.RealMoney.ToString());
            strAProperty += "\n" + m_TimerRemaining.GetCountString();
            m_DialogQuick.Message2 = strAProperty;
        }
    }

    void EndCount()
    {
        // When the countdown ends, the detail panel and list are redrawn for the same selection.
        SetDetail(m_SelectTraining);
        if (m_Adapter != null)
        {
            m_Adapter.Refresh();
        }
    }
    #endregion

    /// <summary>
    /// Decides whether a training passes the filter. Null never passes, and 0 passes all. The
    /// practice bit passes trainings without a map item, and a map bit passes when the resource
    /// starts with "Icon_Map" and ends in that bit's suffix; only the last two characters are
    /// compared. Example: filter 10 (2 | 8) passes resources ending in "00" or "02".
    /// </summary>
    bool CheckFilter(TrainingData training, int filter)
    {
        if (training == null)
        {
            return false;
        }

        if (filter == FILTER_ALL)
        {
            return true;
        }

        if ((filter & FILTER_PRACTICE) != 0 && training.map_item == null)
        {
            return true;
        }

        if (training.map_item != null && training.map_item.resource != null && training.map_item.resource.StartsWith("Icon_Map"))
        {
            if ((filter & FILTER_SNOW) != 0 && training.map_item.resource.EndsWith("00"))
            {
                return true;
            }
            else if ((filter & FILTER_VOLCANO) != 0 && training.map_item.resource.EndsWith("01"))
            {
                return true;
            }
            else if ((filter & FILTER_GRASSLAND) != 0 && training.map_item.resource.EndsWith("02"))
            {
                return true;
            }
            else if ((filter & FILTER_CAVE) != 0 && training.map_item.resource.EndsWith("03"))
            {
                return true;
            }
            else if ((filter & FILTER_WATER) != 0 && training.map_item.resource.EndsWith("04"))
            {
                return true;
            }
            else if ((filter & FILTER_SAND) != 0 && training.map_item.resource.EndsWith("05"))
            {
                return true;
            }
            else if ((filter & FILTER_SKY) != 0 && training.map_item.resource.EndsWith("06"))
            {
                return true;
            }
        }

        return false;
    }
}
