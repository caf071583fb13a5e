/*
 * Drives a unit list screen that works in seven modes: browsing, selling, team editing, choosing a
 * limit-break or fusion base, choosing fusion materials, and choosing a captain. SetData is the
 * entry point: it picks the list or edit widgets, stores the unit dictionary, switches mode
 * through ChangeConduct and builds list rows with CreateList, Filtering and CreateItemList. Taps
 * come back through OnClickListItem, which either acts at once or adds or removes unit ids in
 * m_ListSelect through SelectItem. After any selection change, the fusion No button, fusion info,
 * the "n/max" counter and the row numbers are refreshed from that list. Selling, captain changes
 * and swaps go through confirmation dialogs, which are created once and kept, and then through
 * HTTP requests whose responses update RuntimeData, rebuild the list or navigate back.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using ElveVia;
using Cosmicball;
using UnityEngine;

// ユニットカタログ
public class UnitCatalogController : AppWindowBase
{
    /// <summary>
    /// Cap on selected units in every mode except MixMaterial, which uses MAX_SELECT_UNIT_MIX.
    /// SelectItem enforces the cap and UpdateSelectNumber shows it as the denominator of the
    /// counter.
    /// </summary>
    private const int MAX_SELECT = 10;
    private const int MAX_SELECT_UNIT_MIX = 99;

    // Inspectorで定義するグローバル変数.
    [UnityEngine.SerializeField]
    [DisplayName("一覧時に表示するオブジェクト")]
    private UnityEngine.GameObject m_ObjListMode;

    /// <summary>
    /// Shown when the mode is Edit, and m_ObjListMode is hidden. SetData switches between the two
    /// on each call.
    /// </summary>
    [UnityEngine.SerializeField]
    [DisplayName("編集時に表示するオブジェクト")]
    private UnityEngine.GameObject m_ObjEditMode;

    /// <summary>
    /// Row adapter for every mode except Edit. It becomes the active Adapter in Awake and again in
    /// SetData.
    /// </summary>
    [UnityEngine.SerializeField]
    [DisplayName("ListItemAdapter")]
    private ListItemAdapter m_Adapter;

    /// <summary>
    /// Row adapter used only in Edit mode. Every row operation goes through the Adapter property,
    /// so the methods below never need to know which of the two adapters is active.
    /// </summary>
    [UnityEngine.SerializeField]
    [DisplayName("ListItemAdapter＠チーム編成時")]
    private ListItemAdapter m_AdapterEdit;

    /// <summary>
    /// Placeholder shown by CreateItemList when filtering leaves no units. m_ObjEmptyEdit is the
    /// Edit-mode counterpart, chosen through ObjectEmpty.
    /// </summary>
    [UnityEngine.SerializeField]
    [DisplayName("Empty")]
    private UnityEngine.GameObject m_ObjEmpty;

    [UnityEngine.SerializeField]
    [DisplayName("Empty＠編集時")]
    private UnityEngine.GameObject m_ObjEmptyEdit;

    /// <summary>
    /// Root of the sell-mode widgets. ChangeConduct toggles it as index 0 of its selector.
    /// </summary>
    [UnityEngine.SerializeField]
    [DisplayName("売却モード")]
    private UnityEngine.GameObject m_ObjSellMode;

    [UnityEngine.SerializeField]
    [DisplayName("合成モード")]
    private UnityEngine.GameObject m_ObjMixMode;

    /// <summary>
    /// Fusion-mode button group. It is index 1 of the ChangeConduct selector and is hidden in Awake
    /// until MixMaterial mode shows it.
    /// </summary>
    [UnityEngine.SerializeField]
    [DisplayName("合成モード時のボタン")]
    private UnityEngine.GameObject m_ObjMixModeBtn;

    [UnityEngine.SerializeField]
    [DisplayName("選択数")]
    private UnityEngine.GameObject m_ObjSelect;

    /// <summary>
    /// Shows the "selected/max" counter written by UpdateSelectNumber. It is index 4 of the
    /// ChangeConduct selector, so it is visible only in Sell and MixMaterial.
    /// </summary>
    [UnityEngine.SerializeField]
    [DisplayName("選択数のグループ")]
    private GroupLabel m_GroupSelect;

    [UnityEngine.SerializeField]
    [DisplayName("スクロールバー")]
    private UIScrollBar m_ScrollBar;

    /// <summary>
    /// Label beside the helper icon that shows the helper's value for the active sort key.
    /// SetHelperSortParam fills it or hides it.
    /// </summary>
    [UnityEngine.SerializeField]
    [DisplayName("ソートパラメーターオブジェクト")]
    private UnityEngine.GameObject m_ObjHelperSortParam;

    [UnityEngine.SerializeField]
    [DisplayName("ソートパラメーター Label")]
    private CMNUILabel m_LabelHelperSortParam;

    /// <summary>
    /// Marks that the selected team already has a helper. SetHelperInfo shows it based on
    /// IsHelperAlready.
    /// </summary>
    [UnityEngine.SerializeField]
    [DisplayName("ヘルパー オブジェクト")]
    private UnityEngine.GameObject m_ObjHelperBlank;

    [UnityEngine.SerializeField]
    [DisplayName("ヘルパー パラメーター Label")]
    private CMNUILabel m_LabelHelperBlank;

    
    // Game Object Cash.
    private GameObject m_ObjButtonSell;
    /// <summary>
    /// Filled by ReceiveLinkPrefab when the linked objects are wired up. Edit mode shows it as
    /// selector index 3 so the selected slot can be emptied.
    /// </summary>
    private GameObject m_ObjButtonRemove;
    private GameObject m_ObjButtonSellCancel;
    private CMNUILabel m_LabelMix;
    /// <summary>
    /// The dialogs below are created on first use and then reused on later opens.
    /// </summary>
    private AppDialog m_DialogError;
    private UnitSellDialog m_DialogSell;
    private AppDialog m_DialogSellConfirm;
    private AppDialog m_DialogSellResult;    
    /// <summary>
    /// Enabled only while m_ListSelect is non-empty (see UpdateFusionNoButtonStatus), so "No" can
    /// clear a selection but is inert when nothing is chosen.
    /// </summary>
    private CmnButton  m_ButtonFusionNo;
    private CmnInfoUnitNum m_InfoUnitNum;
        
    // Private.
    private Conduct m_Conduct;
    /// <summary>
    /// Selected unit ids in the order they were tapped. A unit's position in this list plus one is
    /// the number shown on its row, e.g. ids [12, 7, 30] show 1, 2 and 3.
    /// </summary>
    private List<int> m_ListSelect = new List<int>();
    private int m_UnitLimitNum;
    /// <summary>
    /// Units shown by this screen, keyed by unit id. ResponseSellUnit removes sold units from it,
    /// and SetData replaces it on a full (non-ignored) call.
    /// </summary>
    private Dictionary<int, UnitData> m_UnitDict;
    /// <summary>
    /// Created lazily by GetUnitMixInformation in MixMaterial mode. Until then UpdateUnitMixInfo
    /// does nothing and SelectItem skips the fusion eligibility check.
    /// </summary>
    private UnitMixInformation m_UnitMixInfo = null;
    private ClubHouseScene.ClubHouseCtrlParam m_CtrlParam;
    private CmnSortController m_CtrlSort;
    /// <summary>
    /// Set by OnLongPressItem before the detail view opens. The next SetData call then keeps the
    /// existing rows and selection instead of rebuilding, and clears the flag.
    /// </summary>
    private bool m_NextSetDataIgnore = false;
    /// <summary>
    /// Set by SetDoubleSkipMode and cleared when a base unit is picked or Back is pressed. While
    /// set, SetBackCaption changes the back caption in the base-selection modes.
    /// </summary>
    private bool m_IsDoubleSkip = false;
    private UnitEditConfirmController m_UnitChagneConfirm;
    private UnitGadget m_HelperGadget;
    private CaptainConfirmDialog m_CaptainConfirm;
    /// <summary>
    /// Parameter display mode copied into every row. It is kept across SetData calls unless the
    /// mode is LimitBreakBase or initDispMode is true, and it is cycled by
    /// OnClickChangeDispModeBtn.
    /// </summary>
    private UnitGadget.DispMode m_CurrentItemDispMode = UnitGadget.DispMode.Param1;

    /// <summary>
    /// Invoked with a unit to open its detail view. It is called only for non-null units with
    /// item_id above zero.
    /// </summary>
    public Action<UnitData> OpenUnitDetailAction { private get; set; }

    /// <summary>
    /// Receives the selected fusion material units when the fusion Yes button is pressed.
    /// </summary>
    public Action<List<UnitData>> OnSelectFusionDestList { private get; set; }

    /// <summary>
    /// Points at m_ObjEmpty or m_ObjEmptyEdit, matching the active Adapter.
    /// </summary>
    private GameObject ObjectEmpty { get; set; }

    private ListItemAdapter Adapter { get; set; }

    /******************************************************************
     * @brief       ブリッジコールバックを登録する.
     * 
     * @param[in]   ブリッジに送られる情報.
     * @return      void.
    *******************************************************************/
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Each call carries one linked object. The name checks below decide which field it fills
        // and which text it gets, and at most one branch of the else-if chain matches.
        CmnButton button = null;

        // Checked on its own, outside the else-if chain, so the sell button object is captured
        // even though the chain below continues.
        param.SetGameObjectWithNameCheck(ref m_ObjButtonSell, "ButtonSell");

        if (param.SetComponentToObjectWithNameCheck(ref button, "ButtonSellDecide"))
        {
            button.SafeText(TextData.GetText("System", 10121));
        }
        else if (param.SetComponentToObjectWithNameCheck(ref button, "ButtonSellCancel"))
        {
            // The cancel button's GameObject is kept so that WaitButtonAnimation can wait on its
            // press animation before returning to Catalog.
            m_ObjButtonSellCancel = param.gmo;
            button.SafeText(TextData.GetText("System", 10103));
        }
        else if (param.SetComponentToObjectWithNameCheck(ref button, "FusionYes"))
        {
            button.SafeText(TextData.GetText("System", 10104));
        }
        else if (param.SetComponentToObjectWithNameCheck(ref button, "FusionNo"))
        {
            button.SafeText(TextData.GetText("ClubHouse", 30418));
            // Kept so UpdateFusionNoButtonStatus can enable or disable it as the selection
            // changes.
            m_ButtonFusionNo = button;
        }
        else if (param.SetComponentToObjectWithNameCheck(ref m_InfoUnitNum, "InfoUnit"))
        {
            // Do nothing.
        }
        else
        {
            // Falls back to a label lookup only when no button or unit-count component matched, so
            // the remove button is found through its UILabel.
            UILabel label = null;
            if (param.SetComponentToObjectWithNameCheck(ref label, "ButtonRemove"))
            {
                label.text = TextData.GetText("ClubHouse", 30312);
                m_ObjButtonRemove = param.gmo;
            }
        }
    }

    /******************************************************************
     * @brief       ヘルパー情報用
     * 
     * @param[in]   ブリッジに送られる情報.
     * @return      void.
    *******************************************************************/
    public void ReceiveLinkPrefabHelperIcon(LinkPrefab.SendParam param) {
        // The helper gadget is the source of the unit used by OnClickHelper and OnLongPressHelper.
        m_HelperGadget = param.gmo.GetComponent<UnitGadget>();
    }

    /******************************************************************
     * @brief       [Mono関数]初期化前処理.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    public override void Awake()
    {
        base.Awake();
        // Activating and then deactivating leaves the sell-mode root inactive, the state
        // ChangeConduct expects before it enables it.
        m_ObjSellMode.SafeActive(true);
        m_ObjSellMode.SafeActive(false);
        if (m_ObjMixMode != null)
        {
            // The mix root is briefly activated because GetComponentInChildren without
            // includeInactive skips inactive objects. The label is cached while the root is
            // active, and the root is then hidden again.
            m_ObjMixMode.SetActive(true);
            m_LabelMix = m_ObjMixMode.GetComponentInChildren<CMNUILabel>();
            m_ObjMixMode.SetActive(false);
        }
        if (m_ObjMixModeBtn != null)
        {
            m_ObjMixModeBtn.SetActive(false);
        }

        // Starts with the list-mode empty object and adapter. SetData swaps in the edit-mode pair
        // when the mode is Edit.
        ObjectEmpty = m_ObjEmpty;
        Adapter = m_Adapter;

        m_NextSetDataIgnore = false;
    }

    /******************************************************************
     * @brief       Widget設定.
     * 
     * @param[in]   caption_title(タイトル名), marquee_text(テロップ文章).
     * @return      void.
    *******************************************************************/
    protected override void SettingWidget(string caption_title = "", string marquee_text = "")
    {
        // Called from ChangeConduct after m_Conduct is updated, so every mode check below sees the
        // new mode.
        WidgetEngine.Setting(this.m_WidgetConfig);

        CaptionWidget caption_widget = WidgetEngine.GetWidget<CaptionWidget>();
        if(caption_widget != null)
        {
            // 戻るボタンとホームボタンの動作指定
            caption_widget.FuncButtonBack = OnBackButton;
            caption_widget.FuncButtonHome = DefaultHomeButton;

            // An empty caption falls back to the GameObject's name, so the title is never blank.
            if (string.IsNullOrEmpty(caption_title))
            {
                caption_widget.Title = base.gameObject.name;
            }
            else
            {
                caption_widget.Title = caption_title;
            }

            // [変更] ユニット編集中はホームボタンを無効.
            if(m_Conduct == Conduct.Edit) {
                caption_widget.HomeDisable();
            }

            // Only the two base-selection modes attach a sub-tutorial. Every other mode leaves the
            // caption's tutorial setting untouched.
            switch(m_Conduct) {
                case(Conduct.MixBase):
                    caption_widget.SetSubTutorialType(SubTutorialManager.EType.FusionTop, false);
                    break;
                case(Conduct.LimitBreakBase):
                    caption_widget.SetSubTutorialType(SubTutorialManager.EType.LimitBreakTop, false);
                    break;
            }


        }

        UserInfoWidget userinfo_wideget = WidgetEngine.GetWidget<UserInfoWidget>();
        if(userinfo_wideget != null)
        {
            // Currency values are copied from RuntimeData on each call, so they show balances
            // updated by a sale once the mode changes again.
            userinfo_wideget.GameMoney = RuntimeData.GameMoney;
            userinfo_wideget.RealMoney = RuntimeData.RealMoney;
            userinfo_wideget.ExchangeMoney = RuntimeData.ExchangeMoney;

            switch(m_Conduct) {
                case(Conduct.Catalog):
                case(Conduct.Sell):
                case(Conduct.LimitBreakBase):
                case(Conduct.MixBase):
                case(Conduct.MixMaterial):
                case(Conduct.Captain):
                    // The user info bar is enabled in every mode except Edit, where it is
                    // disabled.
                    userinfo_wideget.Enable();
                    break;
                case(Conduct.Edit):
                    userinfo_wideget.Disable();
                    break;
            }
        }
        
        // Runs last so the double-skip back caption overrides the defaults set above for the
        // base-selection modes.
        SetBackCaption();
    }

    // パートナー情報をセット.
    void SetPartnerInfo(UnitData unit) {
        // With no helper unit, a placeholder from CreateHelperData is shown, so the gadget always
        // holds data.
        if(unit == null) {
            unit = UnitData.CreateHelperData();
        }

        if(m_HelperGadget != null) {
            m_HelperGadget.SetData(unit);
        }
    }

    /******************************************************************
     * @brief     初期設定.
     * 
     * @param[in] conduct(モード), dictUnit(ユニット一覧).
     * @param[in] unitLimit(制限数).
     * @return      void.
    *******************************************************************/
    public void SetData(Conduct conduct, Dictionary<int, UnitData> dictUnit, int unitLimit, ClubHouseScene.ClubHouseCtrlParam param, List<int> defaultListSelect, bool initDispMode)
    {
        // Stored first because SetHelperInfo, ChangeConduct and CreateItemList all read
        // m_CtrlParam.
        m_CtrlParam = param;

        // Every mode except Edit uses the list widgets, adapter and empty object. Edit uses the
        // edit pair and also fills the helper panel.
        bool isListMode = conduct != Conduct.Edit;
        m_ObjListMode.SafeActive(isListMode);
        m_ObjEditMode.SafeActive(!isListMode);
        if (isListMode)
        {
            ObjectEmpty = m_ObjEmpty;
            Adapter = m_Adapter;
        }
        else
        {
            ObjectEmpty = m_ObjEmptyEdit;
            Adapter = m_AdapterEdit;
            SetHelperInfo();
        }

        // This path is taken once after a long press. It keeps the current rows, drops protected
        // or club-avatar units from the selection, and only refreshes the counters and numbers
        // when something was dropped.
        if (m_NextSetDataIgnore)
        {
            m_NextSetDataIgnore = false;

            // true means at least one selected unit was removed. The numbering, counter and fusion
            // info must then be recomputed so rows do not show stale numbers.
            bool check = CheckProtectUnitInList();
            if (check)
            {
                UpdateFusionNoButtonStatus();
                UpdateUnitMixInfo();
                UpdateSelectNumber();
                ReNumberSelectList();
            }

            if (Adapter != null)
            {
                Adapter.Refresh();
            }

            // Sell mode survives the return from the detail view even if the caller passes another
            // mode. execClear is false, so the selection is kept.
            if(m_Conduct == Conduct.Sell) {
                ChangeConduct(m_Conduct, false);
            } else {
                ChangeConduct(conduct, false);
            }

            return;
        }

        // LimitBreakBase always starts in Param2, initDispMode resets other modes to Param1, and
        // otherwise the mode chosen earlier with the display button is kept.
        if(conduct == Conduct.LimitBreakBase) {
            m_CurrentItemDispMode = UnitGadget.DispMode.Param2;
        } else if(initDispMode) {
            m_CurrentItemDispMode = UnitGadget.DispMode.Param1;
        }

        // Team membership is written onto the units before the list is built, because Filtering,
        // SelectItem and the Edit-mode click logic read IsTeam and team_status.
        TeamUnitCollectionConverter.SetAllTeamStatusToUnit(RuntimeData.dictTeamDataCache);

        m_UnitDict = dictUnit;
        m_UnitLimitNum = unitLimit;

        // ChangeConduct with execClear clears m_ListSelect. The caller's default selection is
        // therefore assigned only after this call, or it would be wiped.
        ChangeConduct(conduct, true);

        if (defaultListSelect != null)
        {
            // The caller's list is stored by reference, so later taps add to and remove from that
            // same list object.
            m_ListSelect = defaultListSelect;
        }

        UpdateFusionNoButtonStatus();
        UpdateUnitMixInfo();
        UpdateSelectNumber();

        // initDispMode doubles as the clear flag, so a fresh display also clears the adapter
        // before the new rows are created.
        CreateList(initDispMode);

        SetPartnerInfo(RuntimeData.HelperUnit);
    }

    void SetHelperInfo() {

        // Requires a control parameter with a selected team. Without one the helper panel is left
        // as it is.
        if(m_CtrlParam == null || m_CtrlParam.selTeam == null) {
            return;
        }

        m_ObjHelperBlank.SafeActive(m_CtrlParam.selTeam.IsHelperAlready());
        m_LabelHelperBlank.SafeText(TextData.GetText("Param", 300805));
        
        SetHelperSortParam(RuntimeData.UnitSort);
    }

    void SetHelperSortParam(int param) {
        UnitData helper = RuntimeData.HelperUnit;

        // No helper, or a helper with a non-positive item_id, hides the sort label. This happens
        // for any sort key.
        if(helper == null || helper.item_id <= 0) {
            m_ObjHelperSortParam.SafeActive(false);
            return;
        }

        SkillSlotData sk = null;

        // The sort key from RuntimeData.UnitSort chooses which helper value to show. For example,
        // key 5 shows the STR header and the helper's str, and any key not listed hides the label.
        switch (param) {
            case 4:
                m_ObjHelperSortParam.SafeActive(true);
                UILabelExtension.SafeText(m_LabelHelperSortParam, UnitData.HEADER_HP + " " + helper.hp.ToString());
                break;

            case 5:
                m_ObjHelperSortParam.SafeActive(true);
                UILabelExtension.SafeText(m_LabelHelperSortParam, UnitData.HEADER_STR + " " + helper.str.ToString());
                break;

            case 6:
                m_ObjHelperSortParam.SafeActive(true);
                UILabelExtension.SafeText(m_LabelHelperSortParam, UnitData.HEADER_VIT + " " + helper.vit.ToString());
                break;

            case 7:
                m_ObjHelperSortParam.SafeActive(true);
                UILabelExtension.SafeText(m_LabelHelperSortParam, UnitData.HEADER_DEX + " " + helper.dex.ToString());
                break;

            case 8:
                m_ObjHelperSortParam.SafeActive(true);
                UILabelExtension.SafeText(m_LabelHelperSortParam, UnitData.HEADER_AGI + " " + helper.agi.ToString());
                break;

            case 9:
                // Key 9 shows the level of the helper's unique passive skill. The label is hidden
                // when the helper has no such slot.
                sk = helper.GetUniquePassiveSkillSlot();
                if(sk != null) {
                    m_ObjHelperSortParam.SafeActive(true);
                    UILabelExtension.SafeText(m_LabelHelperSortParam, TextData.GetText("Sort", 200014) + sk.skill_level);
                } else {
                    m_ObjHelperSortParam.SafeActive(false);
                }
                break;

            case 11:
                m_ObjHelperSortParam.SafeActive(true);
                UILabelExtension.SafeText(m_LabelHelperSortParam, helper.RaceName);
                break;

            default:
                m_ObjHelperSortParam.SafeActive(false);
                break;
        }
    }

    /******************************************************************
     * @brief     ユニットのリストを生成する.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    private void CreateList(bool clear = false)
    {
        // Rows always come from the full unit dictionary passed through Filtering, so filter
        // changes take effect on each rebuild.
        List<UnitData> list = Filtering(m_UnitDict);
        CreateItemList(list, clear);
    }

    /******************************************************************
     * @brief     表示リストを作成.
     * 
     * @param[in] list(UnitDataのリスト).
     * @return      void.
    *******************************************************************/
    private void CreateItemList(List<UnitData> unit_list, bool clear = false)
    {
        // Nothing happens without an adapter. The Empty placeholder and the counter are also left
        // untouched.
        if (Adapter == null)
        {
            return;
        }

        // Without clear, Create is called on an adapter that still holds the old items. SetData
        // passes initDispMode here and the sort dialog passes true when the filter changes.
        if(clear) {
            Adapter.Clear();
        }

        int all_num = unit_list.Count;

        //スクロールバーの制御.
        if (m_ScrollBar != null)
        {
            // The scroll bar appears only when there are more than 6 rows. For example, 6 units
            // hide it and 7 show it.
            m_ScrollBar.gameObject.SafeActive((all_num > 6));
        }

        // 選択不可.
        if (all_num <= 0)
        {
            // Every CMNUILabel under the empty placeholder gets the same "no units" text.
            ObjectEmpty.SafeActive(true);
            CMNUILabel[] childLabels = ObjectEmpty.GetComponentsInChildren<CMNUILabel>();
            for (int i = 0; i < childLabels.Length; ++i) {
                childLabels[i].SafeText(TextData.GetText("ClubHouse", 30200));
            }

            m_InfoUnitNum.SetData(TextData.GetText("ClubHouse", 30315), all_num, m_UnitLimitNum);

            // An empty array is still passed to Create, so the adapter ends up with zero rows
            // rather than the previous ones.
            Adapter.Create(new UnitCatalogListItem.Data[] { });
            return;
        }

        // In MixMaterial this updates m_UnitMixInfo from srcUnit and the current selection. In
        // other modes it returns whatever info was stored before, which may be null.
        UnitMixInformation mix_info = GetUnitMixInformation(m_CtrlParam.srcUnit, m_Conduct);
        int count = all_num;
        // The row type is a struct: the fields of default elements are set in place below without
        // construction. Adapter items must therefore be read, changed and written back.
        UnitCatalogListItem.Data[] list = new UnitCatalogListItem.Data[count];
        UnitCatalogListItem.OnItemShowDelegate showDelegate = GetItemShowDelegate(m_Conduct);
        for (int i = 0; i < count; ++i)
        {
            UnitData unit = unit_list[i];

            list[i].onShowItem = showDelegate;
            list[i].data = unit_list[i];
            // Team, slot and source-unit context is copied into rows only when a control parameter
            // exists. Otherwise those fields keep their defaults.
            if (m_CtrlParam != null)
            {
                list[i].team = m_CtrlParam.selTeam;
                list[i].slot = m_CtrlParam.selSlot;
                list[i].selUnit = m_CtrlParam.srcUnit;
                list[i].dictTeamData = m_CtrlParam.editDictTeam;
            }
            list[i].selected = false;
            list[i].selectNumber = 0;
            list[i].dispMode = m_CurrentItemDispMode;
            list[i].maxEnable = true;
            list[i].mixInfo = mix_info;
            
            if (unit != null)
            {
                // A unit that is already selected gets its 1-based position in m_ListSelect. For
                // example, with selection [12, 7] the row for unit 7 shows 2, so a restored
                // default selection keeps its numbering.
                for (int j = 0, jMax = m_ListSelect.Count; j < jMax; ++j)
                {
                    if (unit.unit_id == m_ListSelect[j])
                    {
                        list[i].selected = true;
                        list[i].selectNumber = j + 1;
                        break;
                    }
                }
            }


            list[i].onClickItem = OnClickListItem;
            list[i].onLongPressItem = OnLongPressItem;
        }

        // Create receives UnitCatalogListItem.Compare as the ordering, so rows are ordered by that
        // comparer and not by the filtered list order.
        Adapter.Create(list, UnitCatalogListItem.Compare);

        ObjectEmpty.SafeActive(false);

        if (m_InfoUnitNum != null)
        {
            m_InfoUnitNum.SetData(TextData.GetText("ClubHouse", 30315), list.Length, m_UnitLimitNum);
        }

        // Refreshed after every successful rebuild so the helper label matches the current sort
        // key.
        SetHelperSortParam(RuntimeData.UnitSort);
    }

    /******************************************************************
     * @brief         モードの変更
     * @detail        ボタンの表示.
     *
     * @param[in]   next(選択後の状態).
     * @return      void.
    *******************************************************************/
    private void ChangeConduct(Conduct next, bool execClear = true)
    {
        string caption = string.Empty;
        // The array order fixes the indices used below: 0 sell mode, 1 mix button, 2 sell button,
        // 3 remove button, 4 selection counter. Each mode lists the indices it wants active.
        ActiveGameObjectSelector selector = ActiveGameObjectSelector.Create(new GameObject[] {
            m_ObjSellMode, m_ObjMixModeBtn, m_ObjButtonSell, m_ObjButtonRemove, m_GroupSelect.gameObject
        });

        switch (next)
        {
            case Conduct.Catalog:
                caption = TextData.GetText("Caption", 400203);
                selector.SetActiveIndex(new int[] { 2 });
                break;
            case Conduct.Sell:
                caption = TextData.GetText("Caption", 400203);
                // Sell shows the sell-mode controls and the "n/10" counter.
                selector.SetActiveIndex(new int[] { 0, 4 });
                break;
            case Conduct.Edit:
                caption = TextData.GetText("Caption", 400202);
                // The Edit caption is a format string filled with the selected team's name, or
                // with an empty string when there is no team.
                if (m_CtrlParam != null && m_CtrlParam.selTeam != null)
                {
                    caption = CMNUtil.StrFormat(TextData.GetText("Caption", 400202), new string[] { m_CtrlParam.selTeam.name });
                }
                else
                {
                    caption = CMNUtil.StrFormat(TextData.GetText("Caption", 400202), new string[] { string.Empty });
                }
                // The remove button (index 3) appears only when a unit is being replaced. Editing
                // an empty slot passes an empty index list.
                if(m_CtrlParam == null || m_CtrlParam.selUnit == null) {
                    selector.SetActiveIndex(new int[0]);
                } else {
                    selector.SetActiveIndex(new int[] { 3 });
                }
                break;
            case Conduct.LimitBreakBase:
                caption = TextData.GetText("Caption", 400215);
                selector.SetActiveIndex(null);
                break;
            case Conduct.MixBase:
                caption = TextData.GetText("Caption", 400204);
                selector.SetActiveIndex(null);
                m_LabelMix.SafeText(TextData.GetText("ClubHouse", 30413));
                break;
            case Conduct.MixMaterial:
                caption = TextData.GetText("Caption", 400205);
                // MixMaterial shows the fusion buttons and the counter, whose maximum becomes
                // MAX_SELECT_UNIT_MIX.
                selector.SetActiveIndex(new int[] { 1, 4 });
                m_LabelMix.SafeText(TextData.GetText("ClubHouse", 30414));
                break;
            case Conduct.Captain:
                caption = TextData.GetText("Caption", 400223);
                selector.SetActiveIndex(null);
                break;
        }

        // A clearing change drops the selection, refreshes the selection-dependent widgets and
        // repoints every existing row at the new mode's show delegate. A non-clearing change (the
        // long-press return) keeps them.
        if (execClear)
        {
            m_ListSelect.Clear();
            UpdateFusionNoButtonStatus();
            UpdateUnitMixInfo();
            UpdateSelectNumber();

            SetAdapterItemShowDelegate(GetItemShowDelegate(next));
        }

        // Assigned before SettingWidget, which reads m_Conduct for the home button, the tutorial
        // and the user info bar.
        m_Conduct = next;

        SettingWidget(caption, string.Empty);
    }

    /******************************************************************
     * @brief     アダプター内の表示の変更
     * 
     * @param[in] showDelegate(アクションの定義).
     * @return      void.
    *******************************************************************/
    private void SetAdapterItemShowDelegate(UnitCatalogListItem.OnItemShowDelegate showDelegate)
    {
        if (Adapter == null)
        {
            return;
        }

        // Each row is read out of the adapter, changed and stored back. Because the row type is a
        // struct, changing only the unboxed copy would leave the adapter unchanged.
        for (int i = 0, iMax = Adapter.ItemCount; i < iMax; ++i)
        {
            UnitCatalogListItem.Data data = (UnitCatalogListItem.Data)Adapter[i];
            data.onShowItem = showDelegate;
            Adapter[i] = data;
        }
    }

    /******************************************************************
     * @brief         ボタンの［アニメーションが完了次第、次の処理へ移行する.
     * 
     * @param[in]   gmo(ボタンのオブジェクト).
     * @param[in]   next(遷移名).
     * @return      
    *******************************************************************/
    private IEnumerator WaitButtonAnimation(GameObject gmo, Conduct next)
    {
        // A null button skips the wait and switches mode at once.
        if (gmo != null)
        {
            PlayAnimationTrigger[] list = gmo.GetComponentsInChildren<PlayAnimationTrigger>();
            // Polls once per frame until none of the button's PlayAnimationTrigger children is
            // playing, then leaves the loop.
            while (true)
            {
                bool isPlaying = false;
                if(list != null) {
                    foreach (PlayAnimationTrigger trigger in list)
                    {
                        if (trigger != null && trigger.IsPlaying())
                        {
                            isPlaying = true;
                            break;
                        }
                    }
                }
                if (!isPlaying)
                {
                    break;
                }
                yield return null;
            }
        }

        // Callers lock input before starting this coroutine, so unlocking only after the mode
        // change keeps further taps out during the button animation.
        ChangeConduct(next);
        SceneBase.Instance.UnLockInput();
    }

    /******************************************************************
     * @brief     リストのリセット.
     * @detail    選択リストのリセット後に、リストの入れ替えを行う.
     *
     * @param       none.
     * @return      void.
    *******************************************************************/
    private void Reset()
    {
        // Clears the selection without rebuilding rows. Each row is then unmarked in place, which
        // keeps sort order and scroll data intact.
        m_ListSelect.Clear();

        UpdateFusionNoButtonStatus();
        UpdateUnitMixInfo();
        UpdateSelectNumber();

        if (Adapter != null)
        {
            for (int i = 0, iMax = Adapter.ItemCount; i < iMax; ++i)
            {
                UnitCatalogListItem.Data data = (UnitCatalogListItem.Data)Adapter[i];
                data.selected = false;
                data.selectNumber = 0;
                Adapter[i] = data;
            }
        }
    }

    /******************************************************************
     * @brief     ユニット詳細の表示.
     * 
     * @param[in] data(選択中のユニットデータ).
     * @return      void.
    *******************************************************************/
    private void OpenDetail(UnitData data)
    {
        // Opening requires a handler, a unit and a positive item_id. Any other tap is silently
        // ignored.
        if(OpenUnitDetailAction != null && data != null && data.item_id > 0)
        {
            OpenUnitDetailAction(data);
        }
    }

    /******************************************************************
     * @brief     見た目を管理する関数ポインタ.
     * 
     * @param[in]   conduct(モード).
     * @return      OnItemShowDelegate.
    *******************************************************************/
    private UnitCatalogListItem.OnItemShowDelegate GetItemShowDelegate(Conduct conduct)
    {
        // Captain mode reuses the Catalog row appearance, and any value not listed also falls back
        // to Catalog.
        switch (conduct)
        {
            case Conduct.Edit:
                return UnitCatalogListItem.ConductEdit;
            case Conduct.LimitBreakBase:
                return UnitCatalogListItem.ConductLimitBreakBase;
            case Conduct.MixBase:
                return UnitCatalogListItem.ConductMixBase;
            case Conduct.MixMaterial:
                return UnitCatalogListItem.ConductMixMaterial;
            case Conduct.Catalog:
                return UnitCatalogListItem.ConductCatalog;
            case Conduct.Sell:
                return UnitCatalogListItem.ConductSell;
            case Conduct.Captain:
                return UnitCatalogListItem.ConductCatalog;                
        }
        return UnitCatalogListItem.ConductCatalog;
    }

    /******************************************************************
     * @brief     合成情報の格納.
     * 
     * @param[in]   src(合成後ユニット), conduct(モード）
     * @return      UnitMixInformation(合成情報）
    *******************************************************************/
    private UnitMixInformation GetUnitMixInformation(UnitData src, Conduct conduct)
    {
        // Only MixMaterial creates or updates the info. The same instance is then reused, with
        // only its source unit replaced on later calls.
        if (conduct == Conduct.MixMaterial)
        {
            if (m_UnitMixInfo == null)
            {
                m_UnitMixInfo = new UnitMixInformation(src);
            }
            else
            {
                m_UnitMixInfo.SetSrc(src);
            }
            m_UnitMixInfo.SetDest(m_ListSelect, m_UnitDict);
        }
        return m_UnitMixInfo;
    }

    /******************************************************************
     * @brief     総選択値の更新.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    private void UpdateFusionNoButtonStatus()
    {
        // Skipped until ReceiveLinkPrefab has found the FusionNo button.
        if (m_ListSelect == null || m_ButtonFusionNo == null)
        {
            return;
        }

        if (m_ListSelect.Count > 0)
        {
            m_ButtonFusionNo.Enable();
        }
        else
        {
            m_ButtonFusionNo.Disable();
        }
    }

    /******************************************************************
     * @brief     合成後情報の更新.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    private void UpdateUnitMixInfo()
    {
        // Does nothing until GetUnitMixInformation has created the info in MixMaterial mode.
        if (m_UnitMixInfo == null)
        {
            return;
        }

        if (m_ListSelect == null || m_UnitDict == null)
        {
            return;
        }

        // The info is recomputed from the selected ids, and Refresh redraws rows, which receive
        // this same instance through their mixInfo.
        m_UnitMixInfo.SetDest(m_ListSelect, m_UnitDict);

        if (Adapter != null)
        {
            Adapter.Refresh();
        }
    }

    /******************************************************************
     * @brief     選択数の更新.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    private void UpdateSelectNumber()
    {
        int max = MAX_SELECT;
        if (m_Conduct == Conduct.MixMaterial)
        {
            max = MAX_SELECT_UNIT_MIX;
        }

        if (m_GroupSelect != null)
        {
            // Shows count over cap, e.g. "3/10" in Sell or "3/99" in MixMaterial.
            m_GroupSelect.SetData(TextData.GetText("ClubHouse", 30201), m_ListSelect.Count.ToString() + "/" + max.ToString());
        }
    }

    /******************************************************************
     * @brief     リストの番号のつめ直し.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    private void ReNumberSelectList()
    {
        if (Adapter == null)
        {
            return;
        }

        // Walks every row and gives each selected one its current 1-based position. For example,
        // after [12, 7, 30] loses 7, unit 30 changes from 3 to 2, and rows whose id has left the
        // list are unmarked.
        for (int i = Adapter.ItemCount, idx = 0; idx < i; ++idx)
        {
            UnitCatalogListItem.Data data = (UnitCatalogListItem.Data)Adapter[idx];
            if (!data.selected)
            {
                continue;
            }

            if (data.data == null)
            {
                data.selected = false;
                Adapter[idx] = data;
                continue;
            }

            int index = m_ListSelect.IndexOf(data.data.unit_id);
            if (index < 0)
            {
                data.selected = false;
                data.selectNumber = 0;
                Adapter[idx] = data;
            }
            else
            {
                data.selectNumber = index + 1;
                Adapter[idx] = data;
            }
        }
    }

    /******************************************************************
     * @brief     戻るの表示変更.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    private void SetBackCaption()
    {
        // The caption changes only in double-skip mode and only while choosing a limit-break or
        // fusion base.
        if (!m_IsDoubleSkip)
        {
            return;
        }

        if (this.m_Conduct != Conduct.LimitBreakBase && this.m_Conduct != Conduct.MixBase)
        {
            return;
        }

        ClubHouseScene scene = ElveVia.SceneBase.Instance as ClubHouseScene;
        if (scene != null)
        {
            scene.SetSkipBackToCaption();
        }
    }

    public void SetDoubleSkipMode()
    {
        m_IsDoubleSkip = true;
        SetBackCaption();
    }

    /******************************************************************
     * @brief     戻るボタンが押されたら.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    private void OnBackButton()
    {
        // Leaving Sell clears the selection and sets the mode to Catalog directly, without
        // ChangeConduct, so no widgets are switched before navigating back.
        if(this.m_Conduct == Conduct.Sell)
        {
            this.Reset();
            this.m_Conduct = Conduct.Catalog;
        }
        if (this.m_CtrlParam != null)
        {
            // The stored position is reset to 0 so the next entry does not reuse the position
            // picked for this slot.
            this.m_CtrlParam.selPosition = 0;
        }
        m_IsDoubleSkip = false;
        if(SceneBase.Instance != null) {
            SceneBase.Instance.ChangeBackHistory();
        }
    }

    /******************************************************************
     * @brief       ListItemを押したら.
     * @detail      編集モード時は編集前にユニット詳細を表示する.
     *              編集モードで編成ユニットを押したら編成対象となる.
     * 
     * @param[in]   id(選択されたid), select(残リスト数）
     * @return      int(残り表示数）
    *******************************************************************/
    private int OnClickListItem(int id, bool select)
    {
        AppScene scene = ElveVia.SceneBase.Instance as AppScene;
        // id must be a key of m_UnitDict, because the indexer is used directly here.
        UnitData unit = m_UnitDict[id];

        switch (m_Conduct)
        {
            case Conduct.Edit:
            {
                OnClickListItemInEditMode(unit);
            }
            break;
            case Conduct.LimitBreakBase:
            {
                // Only a unit with Normal team status that is not already at maximum limit break
                // can become the base. It is stored in srcUnit, and the screen then goes back one
                // menu.
                if(unit.team_status==UnitData.EUnitTeamStatus.Normal && !unit.IsLimitBreakMax)
                {
                    m_CtrlParam.srcUnit = unit;
                    scene.BackMenu();
                    m_IsDoubleSkip = false;
                }
            }
            break;
            case Conduct.MixBase:
            {
                if(unit.team_status==UnitData.EUnitTeamStatus.Normal)
                {
                    m_CtrlParam.srcUnit = unit;
                    scene.BackMenu();
                    m_IsDoubleSkip = false;
                }
            }
            break;
            case Conduct.MixMaterial:
                {
                    // In MixMaterial and Sell the return value reports the new selection state to
                    // the row: a count after adding, -1 after removing, 0 when refused. Every
                    // other mode returns 0.
                    return SelectItem(id, select, m_CtrlParam.srcUnit);
                }
            case Conduct.Catalog:
            {
                OpenDetail(unit);
            }
            break;
            case Conduct.Sell:
            {
                return SelectItem(id, select, null);
            }
            case Conduct.Captain:
            {
                OnClickCaptainChangeMode(unit);
            }
            break;
        }
        return 0;
    }

    /******************************************************************
     * @brief       編集モード内のListItemを押したら.
     *              すでに選択がある場合は、交換の確認画面へ. 
     * 
     * @param[in]   unit(ユニットの情報)
     * @return      void
    *******************************************************************/
    private void OnClickListItemInEditMode(UnitData unit)
    {
        AppScene scene = ElveVia.SceneBase.Instance as AppScene;
        
        UnitData selUnit = null;
        
        // selUnit is the unit currently in the slot being edited, or null when the slot is empty.
        if (m_CtrlParam.selTeam != null) {
            selUnit = m_CtrlParam.selTeam.GetUnit(m_CtrlParam.selSlot);
        }

        // チームスワップするやつは、確認画面.
        if (unit.IsTeam)
        {
            // A unit from team A cannot be moved into an empty slot, so the tap does nothing.
            if (unit.IsTeamA && m_CtrlParam.selTeam.GetUnit(m_CtrlParam.selSlot) == null)
            {
                return;
            }  

            // A unit from another team starts a swap. A unit already in the team being edited is
            // ignored.
            if (unit != null && unit.team_id != m_CtrlParam.selTeam.team_id) {
                OnClickTeamSwap(m_CtrlParam.editDictTeam, m_CtrlParam.selTeam, selUnit, unit);
            }
        }
        else
        {
            // For a unit in no team, tapping the unit already in the slot or one that exceeds the
            // cost limit does nothing.
            if (m_CtrlParam.selTeam.IsSameUnit(unit, m_CtrlParam.selTeam.GetUnit(m_CtrlParam.selSlot)))
            {
                return;
            }
            
            //コストオーバー.
            if (m_CtrlParam.selTeam.CheckCostOver(m_CtrlParam.selSlot, unit))
            {
                return;
            }

            // An empty slot is filled at once. An occupied slot needs the old and new unit
            // confirmed, and only result 1 applies the change and goes back.
            if (selUnit == null)
            {
                m_CtrlParam.selTeam.SetUnit(unit, m_CtrlParam.selSlot, m_CtrlParam.selPosition);
                scene.ChangeBackHistory();
            }
            else
            {
                SetupConfirmDialog();
                m_UnitChagneConfirm.Open();
                m_UnitChagneConfirm.SetData(selUnit, unit);
                m_UnitChagneConfirm.ButtonFunction = (res) =>
                {
                    if (res == 1)
                    {
                        m_CtrlParam.selTeam.SetUnit(unit, m_CtrlParam.selSlot, m_CtrlParam.selPosition);
                        scene.ChangeBackHistory();
                    }
                };

            }
        }
    }

    /******************************************************************
     * @brief     保護無しの場合、保護解除したユニットを外す.
     * 
     * @param       none.
     * @return      bool(外したユニットがあればtrue).
    *******************************************************************/
    private bool CheckProtectUnitInList()
    {
        List<int> removeList = null;
        // Matches are collected first and removed after the loop, because removing from a List
        // during foreach throws.
        foreach (int unitId in m_ListSelect)
        {
            UnitData unit = null;
            if(m_UnitDict.ContainsKey(unitId)) {
                unit = m_UnitDict[unitId];
            }
            if (unit != null)
            {
                // Protected units and the club avatar are dropped from the selection. SelectItem
                // refuses the same units.
                bool isProtect = unit.IsProtect || unit.is_club_avatar;
                if (isProtect)
                {
                    if (removeList == null)
                    {
                        removeList = new List<int>();
                    }
                    removeList.Add(unitId);
                }
            }
        }
        if (removeList != null)
        {
            foreach (int remove in removeList)
            {
                m_ListSelect.Remove(remove);
            }
            return true;
        }
        return false;
    }

    /******************************************************************
     * @brief     ユニット入れ替え.
     * @detail    src,destが空でないとき成立.
     * @detail    srcはnullにできない.
     * @detail    destはnullにできる（src, destの編成を解除するだけ).
     *
     * @param[in]   dictTeam(チーム一覧), team(編成対象のチーム),
     *              src(スワップ元ユニット), dest(スワップ先ユニット).
     * @return      void.
    *******************************************************************/
    private void OnClickTeamSwap(Dictionary<int, TeamData> dictTeam, TeamData team, UnitData src, UnitData dest)
    {
        TeamData destTeam = null;
        // The target team must exist in the team dictionary and be neither in training nor in a
        // money match. The swap must also not leave the same unit in either team; otherwise the
        // swap is abandoned.
        if(dest != null && dictTeam != null && dictTeam.ContainsKey(dest.team_id))
        {
            destTeam = dictTeam[dest.team_id];
        }
        if(destTeam == null)
        {
            return;
        }
        if(destTeam.IsTraining)
        {
            return;
        }
        if(destTeam.moneyMatchInfo != null)
        {
            return;
        }
        if(team.IsSameUnit(dest, src))
        {
            return;
        }
        if(destTeam.IsSameUnit(src, dest))
        {
            return;
        }

        // With an empty source slot the swap runs immediately. Otherwise the two units are
        // compared in the confirm dialog, and only result 1 swaps.
        if (src == null)
        {
            SwapTeamMember(dictTeam, team, src, dest);
        }
        else
        {
            SetupConfirmDialog();
            m_UnitChagneConfirm.Open();
            m_UnitChagneConfirm.SetData(src, dest);
            m_UnitChagneConfirm.ButtonFunction = (res) =>
            {
                if(res == 1)
                {
                    SwapTeamMember(dictTeam, team, src, dest);
                }
            };
        }        
    }

    // 創るだけ.
    void SetupConfirmDialog() {
        // The confirm dialog is created once under the 2D panel, on the panel's layer, and reused
        // by the edit and swap paths.
        if(m_UnitChagneConfirm == null) {
            GameObject o_panel = ElveVia.SceneBase.Instance.Panel2D();

            GameObject res = CMNResources.Load("Prefabs/Common/[ClubHouse]UnitEditConfirm") as GameObject;
            GameObject obj = UnityEngine.Object.Instantiate(res) as GameObject;
            m_UnitChagneConfirm = obj.GetComponent<UnitEditConfirmController>();
            obj.transform.parent = o_panel.transform;
            obj.SetLayer(o_panel.gameObject.layer);
        }
    }

    /******************************************************************
     * @brief   ユニット入れ替えの実処理部分.
     * 
     * @param[in]   dictTeam(チームデータ), team(編成チーム),
     *              src(入れ替え元ユニット), dest(入れ替え先ユニット）
     * @return      void.
    *******************************************************************/
    private void SwapTeamMember(Dictionary<int, TeamData> dictTeam, TeamData team, UnitData src, UnitData dest)
    {
        if (dictTeam == null)
        {
            return;
        }

        // The source unit (possibly null) takes the target's old slot in the target's team and
        // keeps that slot's position number. The target unit then fills the slot being edited.
        TeamData destTeam = null;
        if(dest != null && dictTeam.ContainsKey(dest.team_id))
        {
            destTeam = dictTeam[dest.team_id];
            if(destTeam != null)
            {
                int destIndex = destTeam.GetSlot(dest);
                destTeam.SetUnit(src, destIndex, destTeam.formations[destIndex].position_no);
            }
        }

        team.SetUnit(dest, m_CtrlParam.selSlot, m_CtrlParam.selPosition);

        // The source unit's team_id is changed to the other team so later membership checks see
        // the move.
        if(src != null && destTeam != null)
        {
            src.team_id = destTeam.team_id;
        }

        AppScene scene = ElveVia.SceneBase.Instance as AppScene;
        scene.ChangeBackHistory();
    }

    /******************************************************************
     * @brief     ユニットを選択をしたときに、すでに選択されている
     *            リスト内にあるか確認.
     * 
     * @param[in]   id(アイテムid), select(残数), srcUnit(合成先ユニット）
     * @return      int（残数）
    *******************************************************************/
    private int SelectItem(int id, bool select, UnitData srcUnit)
    {
        // 0 is returned for every refusal: an unknown id, a unit in a team, a protected unit, the
        // club avatar, the fusion base itself, or a unit the fusion info rejects.
        int retval = 0;

        UnitData unit = null;
        if (m_UnitDict.ContainsKey(id))
        {
            unit = m_UnitDict[id];
        }
        if(unit == null)
        {
            return retval;
        }

        bool cant_select = false;

        // 編成中のユニットは選ばない.
        cant_select |= unit.IsTeam;
        //保護中のユニットは選ばない.
        cant_select |= unit.IsProtect;
        //クラブアバターは.
        cant_select |= unit.is_club_avatar;

        //合成時には合成先が選ばれているかの確認をする.
        if (srcUnit != null)
        {
            //選択中のユニットは選ばない.
            cant_select |= srcUnit.unit_id == unit.unit_id;
        }

        if(cant_select) {
            return retval;
        }

        // The fusion eligibility check applies only when adding a unit in fusion mode. Deselecting
        // is never blocked by it.
        if (select && srcUnit != null && m_UnitMixInfo != null)
        {
            if( !m_UnitMixInfo.IsEnableDestUnit(unit) )
            {
                return retval;
            }
        }

        int max = MAX_SELECT;
        if (m_Conduct == Conduct.MixMaterial)
        {
            max = MAX_SELECT_UNIT_MIX;
        }
        // Adding returns the new count, or 0 when the cap is already reached, e.g. the 11th unit
        // in Sell. Removing returns -1 even if the id was not selected.
        if (select)
        {
            if (m_ListSelect.Count < max)
            {
                m_ListSelect.Add(id);
                retval = m_ListSelect.Count;
            }
        }
        else
        {
            if (m_ListSelect.Contains(id))
            {
                m_ListSelect.Remove(id);
            }
            retval = -1;
        }

        UpdateFusionNoButtonStatus();
        UpdateUnitMixInfo();
        UpdateSelectNumber();

        return retval;
    }

    /******************************************************************
     * @brief     リストアイテムが長押しされたら適宜動きを変える.
     * 
     * @param[in]   index(選択されたID）
     * @return      void.
    *******************************************************************/
    public void OnLongPressItem(int index)
    {
        // index is an adapter row position, not a unit id. The flag makes the next SetData keep
        // the current rows and selection.
        m_NextSetDataIgnore = true;
        UnitCatalogListItem.Data data = (UnitCatalogListItem.Data)Adapter[index];
        OpenDetail(data.data);
    }

    /******************************************************************
     * @brief     売却ボタンが押されたら変化.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    public void OnClickButtonSell()
    {
        // Ignored while input is locked. Otherwise input stays locked until WaitButtonAnimation
        // has switched to Sell.
        if (!ElveVia.SceneBase.Instance.IsLockInput())
        {
            ElveVia.SceneBase.Instance.LockInput();
            StartCoroutine(WaitButtonAnimation(m_ObjButtonSell, Conduct.Sell));
        }
    }

    /******************************************************************
     * @brief     売却確定ボタンが押されたらダイアログを開く.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    public void OnClickButtonSellDecide()
    {
        // An empty selection opens an error dialog with a warning sound instead of the sell
        // dialog.
        if (m_ListSelect.Count > 0)
        {
            List<UnitData> datas = new List<UnitData>();
            // Only ids still present in m_UnitDict are passed to the sell dialog.
            foreach (int unitId in m_ListSelect)
            {
                if (m_UnitDict.ContainsKey(unitId))
                {
                    datas.Add(m_UnitDict[unitId]);
                }
            }

            AppScene scene = ElveVia.SceneBase.Instance as AppScene;

            if (m_DialogSell == null)
            {
                GameObject prefabSell = scene.CreateLinkPrefab("[Dialog]UnitSell");
                m_DialogSell = prefabSell.GetComponent<UnitSellDialog>();
            }

            if (m_DialogSell != null)
            {
                // A half-transparent black background is created under the 2D panel on each open.
                m_DialogSell.BackGround = AppUtil.CreateBackGround(new UnityEngine.Color(0f, 0f, 0f, 0.5f), scene.Panel2D());
                m_DialogSell.SetData(datas.ToArray(), OnClickDialogButtonSellDecide);
                m_DialogSell.Open();
            }
        }
        else
        {
            if (m_DialogError == null)
            {
                GameObject panel = ElveVia.SceneBase.Instance.Panel2D();
                m_DialogError = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "DialogSellError", panel != null ? panel.transform : null);
            }

            if (m_DialogError != null)
            {
                m_DialogError.SetData(TextData.GetText("ClubHouse", 30202), TextData.GetText("ClubHouse", 30203), null);
                m_DialogError.SetButtonText(TextData.GetText("System", 10105), null);
                ElveVia.SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);
                m_DialogError.Open();
            }
        }
    }

    /******************************************************************
     * @brief     売却確定ダイアログボタンが押されたら.
     * 
     * @param[in]   result(押されたボタンの種類).
     * @return      void.
    *******************************************************************/
    private void OnClickDialogButtonSellDecide(int result)
    {
        if (result == 1)
        {
            // If any selected unit is high rarity, a second confirmation is required before the
            // sale. Otherwise the sell dialog closes and the request is sent.
            bool hasHighRare = false;
            foreach (int unitId in m_ListSelect)
            {
                if(m_UnitDict.ContainsKey(unitId) && m_UnitDict[unitId].IsHighRarity)
                {
                    hasHighRare = true;
                    break;
                }
            }
            if (hasHighRare)
            {
                OpenDialogSellConfirm();
            }
            else
            {
                m_DialogSell.Close();
                RequestSellUnit();
            }
        }
        else if (result == 0)
        {
            // Result 0 only closes the dialog and keeps the selection. Other results do nothing.
            m_DialogSell.Close();
        }
    }

    /******************************************************************
     * @brief     売却キャンセルボタンが押されたらリセットする.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    public void OnClickButtonSellCancel()
    {
        if (!ElveVia.SceneBase.Instance.IsLockInput())
        {
            // The selection is cleared before the animation wait, then the mode returns to
            // Catalog.
            Reset();
            ElveVia.SceneBase.Instance.LockInput();
            StartCoroutine(WaitButtonAnimation(m_ObjButtonSellCancel, Conduct.Catalog));
        }
    }

    /******************************************************************
     * @brief     合成YESが押されたら、所選択したユニットデータをdelegateで戻す.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    public void OnClickButtonFusionYes()
    {
        // The selected ids are turned into units in selection order. Each id must be a key of
        // m_UnitDict.
        List<UnitData> datas = new List<UnitData>(m_ListSelect.Count);
        foreach(int unitId in m_ListSelect)
        {
            UnitData unit = m_UnitDict[unitId];
            if(unit != null)
            {
                datas.Add(unit);
            }
        }

        if(OnSelectFusionDestList != null)
        {
            OnSelectFusionDestList(datas);
        }
    }

    /******************************************************************
     * @brief     NOが押されたらリセット.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    public void OnClickButtonFusionNo()
    {
        Reset();
    }

    /******************************************************************
     * @brief     ソートが押されたらソート用の情報に送る.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    public void OnClickButtonSort()
    {
        GameObject prehub = null;
        // The sort panel is created once under the 2D panel and reused. Its parent is also used as
        // the parent of the dimming background.
        if (m_CtrlSort == null)
        {
            AppScene scene  = ElveVia.SceneBase.Instance as AppScene;

            string path = "Prefabs/Common/CmnSort";
            string name = "CmnSort";
            prehub = CMNUtil.InstantiatePrefub(path, name);
            if (prehub != null)
            {
                prehub.transform.parent = scene.Panel2D().transform;
                prehub.transform.localScale = Vector3.one;
                prehub.name = name;
                prehub.SetLayer(scene.Panel2D().layer);
            }
            m_CtrlSort = prehub.GetComponent<CmnSortController>();
        }
        else
        {
            prehub = m_CtrlSort.gameObject;
        }

        GameObject parentObj = prehub.transform.parent.gameObject;        
        CmnSortController.ESortType sortType = CmnSortController.ESortType.Unit;
        int param = RuntimeData.UnitFilter;
        // LimitBreakBase has its own stored filter and sort type, separate from the general unit
        // filter.
        if (m_Conduct == Conduct.LimitBreakBase)
        {
            sortType = CmnSortController.ESortType.LimitBreak;
            param = RuntimeData.UnitLimitBreakFilter;
        }
        m_CtrlSort.SetData(sortType, RuntimeData.UnitOrder, CmnSortController.GetUnitSortParamFilter(param), CmnSortController.GetUnitSortParamSortList(RuntimeData.UnitSort), OnClickButtonSortDecide);
        m_CtrlSort.BackGround = AppUtil.CreateBackGround(new UnityEngine.Color(0f, 0f, 0f, 0.5f), parentObj);
        m_CtrlSort.Open();
    }

    /******************************************************************
     * @brief       ソート決定ボタンが押されたら.
     * @detail      フィルターが変わった場合は、リストの生成を行う,
     * @detail      ソートパラメータの場合は、リストの生成は行わないで, 
     * @detail      リフレッシュのみ.
     * 
     * @param[in]   filter      (フィルター).
     * @param[in]   order       true / false.
     * @param[in]   sort        (SortUnitに基微）.
     * @return      void.
    *******************************************************************/
    private void OnClickButtonSortDecide(int filter, bool order, int sort)
    {
        // The current values are read before RuntimeData is overwritten so the new choice can be
        // compared with them.
        int currentFilter = 0;
        bool currentOrder = RuntimeData.UnitOrder;
        int currentSort = RuntimeData.UnitSort;

        if (m_Conduct == Conduct.LimitBreakBase)
        {
            currentFilter = RuntimeData.UnitLimitBreakFilter;
            RuntimeData.UnitLimitBreakFilter = filter;
        }
        else
        {
            currentFilter = RuntimeData.UnitFilter;
            RuntimeData.UnitFilter = filter;
        }
        RuntimeData.UnitOrder = order;
        RuntimeData.UnitSort = sort;

        // A new filter changes which units appear, so the list is rebuilt and cleared. A new sort
        // key or order only reorders existing rows, and if nothing changed nothing happens.
        if (currentFilter != filter)
        {
            CreateList(true);
        }
        else if (currentSort != sort || currentOrder != order)
        {
            if (Adapter != null)
            {
                Adapter.Sort<UnitCatalogListItem.Data>(UnitCatalogListItem.Compare);
            }
            SetHelperSortParam(RuntimeData.UnitSort);
        }
    }

    /******************************************************************
     * @brief       猫ボタンが押されたときにパラメータの値を
     *              表示・非表示切り替えを行う.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    public void OnClickChangeDispModeBtn()
    {
        // The next mode is stored so later rebuilds keep it, and it is then applied to every
        // existing row in place.
        m_CurrentItemDispMode = UnitGadget.GetNextDispMode(m_CurrentItemDispMode);

        for (int i = 0, iMax = Adapter.ItemCount; i < iMax; ++i) {
            UnitCatalogListItem.Data data = (UnitCatalogListItem.Data)Adapter[i];
            data.dispMode = m_CurrentItemDispMode;
            Adapter[i] = data;
        }
    }

    /******************************************************************
     * @brief     ユニットの外し方.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    public void OnClickButtonRemove()
    {
        // With no selected team, the screen just goes back.
        if (m_CtrlParam.selTeam == null)
        {
            ElveVia.SceneBase.Instance.ChangeBackHistory();
            return;
        }

        // Units cannot be removed from team A, so a warning dialog opens. For other teams the slot
        // is set to null and the screen goes back.
        if(m_CtrlParam.selTeam.IsTeamA)
        {
            OpenDialogCantRemoveTeamA();
        }
        else
        {
            m_CtrlParam.selTeam.SetUnit(null, m_CtrlParam.selSlot, m_CtrlParam.selPosition);
            ElveVia.SceneBase.Instance.ChangeBackHistory();
        }
    }

    /******************************************************************
     * @brief     ヘルパーボタン押下時ヘルパーを編集状態にし編成画面に戻る.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    public void OnClickHelper() {
        // Nothing happens without a selected team or when the team already has a helper.
        if(m_CtrlParam == null || m_CtrlParam.selTeam == null || m_CtrlParam.selTeam.IsHelperAlready()) {
            return;
        }

        UnitData helper = null;
        if(m_HelperGadget != null) {
            helper = m_HelperGadget.GetUnitData();
        }

        // A missing gadget unit is replaced with the placeholder helper, so SetUnit always
        // receives a unit.
        if(helper == null) {
            helper = UnitData.CreateHelperData();
        }

        m_CtrlParam.selTeam.SetUnit(helper, m_CtrlParam.selSlot, m_CtrlParam.selPosition);
        SceneBase.Instance.ChangeBackHistory();
    }

    /******************************************************************
     * @brief     ヘルパー長押し処理.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    public void OnLongPressHelper() {
        UnitData helper = null;
        if(m_HelperGadget == null) {
            return;
        }

        helper = m_HelperGadget.GetUnitData();

        if(helper == null) {
            return;
        }

        // As with OpenDetail, the detail view opens only for a helper with a positive item_id.
        if(OpenUnitDetailAction != null && helper != null && helper.item_id > 0)
        {
            OpenUnitDetailAction(helper);
        }

    }

    /******************************************************************
     * @brief     キャプテン変更モードにする.
     * 
     * @param[in]   内容変更しようとしてるユニット.
     * @return      none.
    *******************************************************************/
    private void OnClickCaptainChangeMode(UnitData unit)
    {
        Debug.LogWarning("OnClickCaptainChangeMode " + (unit == null));
        UnitData clubUnit = TeamUnitCollectionConverter.GetClubAvatar(RuntimeData.dictUnitDataCache);

        if (unit == null)
        {
            return;
        }
        // Without a current club avatar the new captain is requested at once. Otherwise the
        // current and new units are compared in a dialog first.
        if (clubUnit == null)
        {
            RequestSetCaptainUnit(unit);
            return;
        }

        // The captain dialog is created once under the 2D panel and reused. Only result 1 sends
        // the request.
        if (m_CaptainConfirm == null)
        {
            GameObject panel = ElveVia.SceneBase.Instance.Panel2D();
            GameObject res = CMNResources.Load("Prefabs/Common/[Dialog]CaptainChange") as GameObject;
            GameObject obj = UnityEngine.Object.Instantiate(res) as GameObject;
            obj.transform.parent = panel.transform;
            obj.SetLayer(panel.gameObject.layer);

            m_CaptainConfirm = obj.GetComponent<CaptainConfirmDialog>();
        }
        
        m_CaptainConfirm.Open();
        m_CaptainConfirm.SetData(clubUnit, unit);
        m_CaptainConfirm.ButtonFunction = (res) =>
        {
            if(res == 1)
            {
                RequestSetCaptainUnit(unit);
            }
        };
    }

    /******************************************************************
     * @brief     売却ダイアログを開く.
     * @detail    RuntimeData.GameMoney現状数表示.
     *
     * @param       none.
     * @return      void.
    *******************************************************************/
    private void OpenDialogSellConfirm()
    {
        if (m_DialogSellConfirm == null)
        {
            GameObject panel = ElveVia.SceneBase.Instance.Panel2D();
            m_DialogSellConfirm = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogSellConfirm", panel != null ? panel.transform : null);
        }

        if (m_DialogSellConfirm != null)
        {
            string caption = TextData.GetText("ClubHouse", 30204);
            string message = TextData.GetText("ClubHouse", 30205);
            m_DialogSellConfirm.SetData(caption, message, null);
            m_DialogSellConfirm.Open();
            // The button handler is reassigned on each open. Yes closes the sell dialog and sends
            // the sale, and No leaves the sell dialog open.
            m_DialogSellConfirm.ButtonFunction = OnClickDialogButtonSellConfirm;
        }
    }

    /******************************************************************
     * @brief     売却ダイアログのボタン処理.
     *
     * @param[in]   result.
     * @return      void.
    *******************************************************************/
    private void OnClickDialogButtonSellConfirm(int result)
    {
        if (result == 1)
        {
            if (m_DialogSell != null)
            {
                m_DialogSell.Close();
            }

            RequestSellUnit();
        }
        else if (result == 0)
        {
            //Nothing.
        }
    }

    /******************************************************************
     * @brief     売却後のダイアログ表示.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    private void OpenDialogSellResult()
    {
        if (m_DialogSellResult == null)
        {
            GameObject panel = ElveVia.SceneBase.Instance.Panel2D();
            m_DialogSellResult = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose,
                "DialogSellResult", panel != null ? panel.transform : null
                );
        }

        if (m_DialogSellResult != null)
        {
            string caption = TextData.GetText("ClubHouse", 30206);
            string message = TextData.GetText("ClubHouse", 30207);
            string param = string.Empty;
            // The balances come from RuntimeData, which ResponseSellUnit updates just before
            // opening this dialog, so they reflect the sale.
            param += "所持マニー：" + RuntimeData.GameMoney;
            param += "\n";
            param += "所持ソウル：" + RuntimeData.ExchangeMoney;
            m_DialogSellResult.SetData(caption, message, param, null);
            m_DialogSellResult.SetButtonText(TextData.GetText("System", 10105), null);
            m_DialogSellResult.SetAlignment(NGUIText.Alignment.Center);
            m_DialogSellResult.Open();
        }
    }

    /******************************************************************
     * @brief     外せねーよツンドラ差異.
     * 
     * @param       none.
     * @return      AppDialog.
    *******************************************************************/
    private AppDialog OpenDialogCantRemoveTeamA()
    {
        GameObject panel = ElveVia.SceneBase.Instance.Panel2D();
        AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose,
            "TeamACantRemove", panel != null ? panel.transform : null
            );
        string caption = TextData.GetText("ClubHouse", 30125);
        string message = TextData.GetText("ClubHouse", 30112);
        dialog.SetData(caption, message, null);
        dialog.Open();
        ElveVia.SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);

        return dialog;
    }

    /******************************************************************
     * @brief     フィルターの更新.
     * 
     * @param[in]   dictUnit(フィルター対象のユニット一覧）
     * @return      フィルター後のユニットリスト.
    *******************************************************************/
    private List<Cosmicball.UnitData> Filtering(Dictionary<int, Cosmicball.UnitData> dictUnit)
    {
        List<Cosmicball.UnitData> unitList = new List<Cosmicball.UnitData>();

        // Bits of the filter, as tested below: 4, 8, 16 and 32 admit rarities 1 to 4; 64, 128 and
        // 256 keep jobs 1 to 3; 512 skips the limit-break check; 1 keeps only protected units; 2
        // keeps only team members.
        int filter = RuntimeData.UnitFilter;
        if (m_Conduct == Conduct.LimitBreakBase)
        {
            filter = RuntimeData.UnitLimitBreakFilter;
            // OR-ing 448 (64 + 128 + 256) sets all three job bits, so jobs never exclude a unit
            // here. Bit 512 is left to the stored filter, so the limit-break check usually
            // applies.
            filter |= 448;
        }
        else
        {
            // Outside LimitBreakBase, bit 512 is always set, so the limit-break check is skipped.
            filter |= 512;
        }

        foreach (KeyValuePair<int, UnitData> pair in dictUnit)
        {
            UnitData unit = null;

            // レアリティ.
            if ((filter & 4) != 0 && pair.Value.CheckRarity(1))
            {
                unit = pair.Value;
            }
            if ((filter & 8) != 0 && pair.Value.CheckRarity(2))
            {
                unit = pair.Value;
            }
            if ((filter & 16) != 0 && pair.Value.CheckRarity(3))
            {
                unit = pair.Value;
            }
            if ((filter & 32) != 0 && pair.Value.CheckRarity(4))
            {
                unit = pair.Value;
            }

            // 職業.
            if (unit != null)
            {
                // A cleared job bit removes units of that job. For example, filter 4|64|512 keeps
                // a rarity-1 job-1 unit but drops a rarity-1 job-2 unit, because bit 128 is clear.
                if ((filter & 64) == 0 && pair.Value.CheckJob(1))
                {
                    unit = null;
                }
                if ((filter & 128) == 0 && pair.Value.CheckJob(2))
                {
                    unit = null;
                }
                if ((filter & 256) == 0 && pair.Value.CheckJob(3))
                {
                    unit = null;
                }
            }

            // When bit 512 is clear, only units for which CanLimitBreak returns true with the
            // current money remain.
            if ((filter & 512) == 0 && unit != null && !unit.CanLimitBreak(RuntimeData.GameMoney))
            {
                unit = null;
            }
            if ((filter & 1) != 0 && unit != null && !unit.protect)
            {
                unit = null;
            }
            if ((filter & 2) != 0 && unit != null && !unit.IsTeam)
            {
                unit = null;
            }

            if (unit != null)
            {
                unitList.Add(unit);
            }
        }

        return unitList;
    }

    /******************************************************************
     * @brief     売却のリクエストを送る.
     * 
     * @param       none.
     * @return      void.
    *******************************************************************/
    private void RequestSellUnit()
    {
        RequestData_ClubHouseSellUnit requestData = new RequestData_ClubHouseSellUnit();
        // The ids are copied into an array when the request is built.
        requestData.unitIDArray = m_ListSelect.ToArray();
        
        HttpRequestManager.Request(HttpRequestDefine.CLUBHOUSE_SELL_UNIT,
            requestData, ResponseSellUnit
        );
    }

    /******************************************************************
     * @brief     売却レスポンス時に処理を行う.
     * 
     * @param[in]   response.
     * @return      void.
    *******************************************************************/
    private void ResponseSellUnit(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            // Sold units are removed from the dictionary only when both the transport and the
            // response data report success. The balances are then taken from the server's values.
            ResponseData_ClubHouseSellUnit responseData = response.GetResponseData<ResponseData_ClubHouseSellUnit>();
            if (responseData != null && responseData.isSuccess)
            {
                int game = 0;
                int ex = 0;

                foreach (int unitId in m_ListSelect)
                {
                    game += m_UnitDict[unitId].sell_price;
                    ex += m_UnitDict[unitId].sell_exchange;
                    m_UnitDict.Remove(unitId);
                }
                
                game = responseData.game_money;
                ex = responseData.exchange_money;
                RuntimeData.GameMoney = game;
                RuntimeData.ExchangeMoney = ex;
                
                ElveVia.SEPlayer.PlayOneShot("se_009_unitsell", 1f, 1f);
                OpenDialogSellResult();

                // Reset clears the selection and counters. The following rebuild drops the removed
                // units from the rows.
                Reset();
            }
        }

        // Runs whether or not the sale succeeded, so the selection is always emptied and the list
        // rebuilt from the dictionary.
        m_ListSelect.Clear();
        CreateList(true);
    }

    /******************************************************************
     * @brief     キャプテンの変更センド
     * 
     * @param[in]   unit(変更先ユニットデータ）.
     * @return      void.
    *******************************************************************/
    private void RequestSetCaptainUnit(UnitData unit)
    {
        // Input stays locked until ResponseSetCaptainUnit runs.
        ElveVia.SceneBase.Instance.LockInput();
        RequestData_ClubHouseSetCaptaionUnit requestData = new RequestData_ClubHouseSetCaptaionUnit(unit.unit_id);
        HttpRequestManager.Request(HttpRequestDefine.CLUBHOUSE_SET_CAPTAIN_UNIT,
            requestData, ResponseSetCaptainUnit
        );
    }

    /******************************************************************
     * @brief     キャプテン変更レスポンス時に処理を行う.
     * 
     * @param[in]   response.
     * @return      void.
    *******************************************************************/
    private void ResponseSetCaptainUnit(HttpMsgPackRequest response)
    {
        // Input is unlocked first so that every return path below releases the lock taken in
        // RequestSetCaptainUnit.
        ElveVia.SceneBase.Instance.UnLockInput();
        if (!response.isSuccess)
        {
            return;
        }
        ResponseData_ClubHouseSetCaptaionUnit responseData = response.GetResponseData<ResponseData_ClubHouseSetCaptaionUnit>();

        if (responseData == null)
        {
            return;
        }

        //ユニットの更新をする.
        TeamUnitCollectionConverter.SetClubAvatarFlag(RuntimeData.dictUnitDataCache, responseData.unit_id);

        GameObject panel = ElveVia.SceneBase.Instance.Panel2D();
        AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "ForgetComplete",
                                                    panel != null ? panel.transform : null
                                                    );
        string caption = TextData.GetText("ClubHouse", 33030);
        string message = TextData.GetText("ClubHouse", 33031);
        dialog.SetData(caption, message, null);
        dialog.SetButtonText(TextData.GetText("System", 10105), null);
        dialog.ButtonFunction = ((int result) => {
            ElveVia.SceneBase.Instance.ChangeBackHistory();
        });
        dialog.Open();
    }    

    /// <summary>
    /// Screen modes. OnClickListItem, ChangeConduct and GetItemShowDelegate each branch on these
    /// values.
    /// </summary>
    public enum Conduct : int
    {
        Catalog = 0,
        Sell = 1,
        LimitBreakBase = 2,
        MixBase = 3,
        MixMaterial = 4,
        Edit = 5,
        Captain = 6,
    }
}
