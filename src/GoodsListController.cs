/*
 * Runs a shop window: it fetches a product list from the server, shows it through a list adapter,
 * and takes a tapped row through a confirmation dialog to a purchase. SetData stores the server
 * data, control parameters, mode and close callback, then sends the list request, whose response
 * fills m_ItemList and rebuilds the rows. Charge and battle rows go through age and balance checks
 * to a platform store purchase; other modes branch on product id to a confirmation whose Yes sends
 * a buy request. The tapped index waits in m_ProductId for the dialog callbacks, and input is
 * locked from each request until its response.
 */
using ElveVia;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialog fields are created the first time they are needed and then reused. Because of this, each
/// opener sets the text, buttons and ButtonFunction again before calling Open, and whichever opener
/// ran last decides where a button press goes.
/// </summary>
public class GoodsListController : AppWindowBase
{
    #region UI
    /// <summary>
    /// Gets the row data built in CreateList. RequestShopGetProductList calls Clear on it directly,
    /// so it must be assigned before SetData runs.
    /// </summary>
    [DisplayName("ListItemAdapter")]
    [SerializeField]
    private ListItemAdapter m_Adapter;

    /// <summary>
    /// Shown when there are no rows or when BeginOK reports a failure. Every CMNUILabel under it
    /// then gets the matching state text.
    /// </summary>
    [SerializeField]
    [DisplayName("Empty")]
    private GameObject m_ObjEmpty;

    /// <summary>
    /// SetData hides this object in every shop mode. The labels and bar below are still filled by
    /// CreateVIP.
    /// </summary>
    [BeginGroup("VIP")]
    [DisplayName("VIPオブジェクト")]
    [SerializeField]
    private GameObject m_ObjVip;
    /// <summary>
    /// Set by CreateVIP to the VIP level, written as a plain integer.
    /// </summary>
    [DisplayName("VIPレベル")]
    [SerializeField]
    private CMNUILabel m_VIPLevelLabel;
    /// <summary>
    /// Set by CreateVIP to the points still needed before next_value, with thousands separators.
    /// </summary>
    [SerializeField]
    [DisplayName("VIPポイント")]
    private CMNUILabel m_VIPValueLabel;
    /// <summary>
    /// Set from user_vip_data.GetValue() only when the bar is assigned. A missing bar is skipped
    /// without error.
    /// </summary>
    [EndGroup]
    [SerializeField]
    [DisplayName("VIPポイントバー")]
    private UIProgressBar m_VIPValueSlider;
    #endregion

    #region 製作者用
    // サーバーから受け取ったデータ
    ShopScene.ShopServerData m_ServerData;
    // 制御用パラメータ
    ShopScene.ShopCtrlParam m_CtrlParam;

    // ショップの種別(基本操作に差異)
    SHOP_MODE m_ShopMode;

    // ショップの種別(挙動等に差異)
    public enum SHOP_MODE : int
    {
        /// <summary>
        /// The mode decides the header title, which click handler each row gets, and the shop_type
        /// sent to the server. CHARGE_SHOP and BATTLE map to 1 in the list request, ITEM_SHOP to 2,
        /// MANNY_SHOP to 3 and SOUL_SHOP to 4.
        /// </summary>
        CHARGE_SHOP, // クリスタル
        ITEM_SHOP, // クリスタル消費排出
        MANNY_SHOP, // マニーと交換
        SOUL_SHOP, // 交換石と交換
        BATTLE, // ゲーム内購入(コンテニューのみ)
    };

    /// <summary>
    /// Current product rows. The list response, the buy response and the store purchase result each
    /// replace the whole array. Row ids passed back by list items are indexes into it.
    /// </summary>
    Cosmicball.ShopStoreProduct[] m_ItemList;

    /// <summary>
    /// Yes/No dialog with an item breakdown. Charge-shop purchases and manny exchange both use it.
    /// </summary>
    PurchaseDialog m_PurchaseDialog;
    /// <summary>
    /// Yes/No dialog shared by the condition, slot, stamina and unit confirmations. Its
    /// ButtonFunction is reassigned on every open so that Yes reaches the right handler.
    /// </summary>
    AppDialog m_ItemDialog;
    /// <summary>
    /// Opened by OpenDialogCrystalLack alone.
    /// </summary>
    AppDialog m_ItemErrorDialog;
    /// <summary>
    /// Close-only dialog reused for limit notices, refusal messages, store failures and purchase
    /// results.
    /// </summary>
    AppDialog m_Dialog;
    /// <summary>
    /// OnPurchaseBuy closes it if it is active in the hierarchy.
    /// </summary>
    AppDialog m_ErrorDialog;
    /// <summary>
    /// Created by OpenWebView under this transform. WebViewEnable and WebViewDisable toggle it.
    /// </summary>
    WebViewDialog m_WebView;
    /// <summary>
    /// Warning for a failed BeginOK. It is parented to the 2D panel itself, not to a child named
    /// Panel like the other dialogs.
    /// </summary>
    AppDialog m_WarningDialog;

    // クローズ時のコールバック設定用
    System.Action m_EndFunc;

    // 押下したプロダクトID
    int m_ProductId = 0;

    /// <summary>
    /// Button callback for the purchase result dialog in BATTLE mode. It is filled through the
    /// write-only property below.
    /// </summary>
    System.Action<int> m_CloseBoughtResultWindow = null;

    /// <summary>
    /// Write-only. In BATTLE mode, if it has not been set before a store purchase result arrives,
    /// OpenDialogPurchaseResult logs an error and keeps the dialog's earlier callback.
    /// </summary>
    public System.Action<int> CloseBoughtResultWindow
    {
        set
        {
            m_CloseBoughtResultWindow = value;
        }
    }
    #endregion

    #region リンクプレハブ遷移
    /// <summary>
    /// Labels a link button by its GameObject name. ButtonAOS and ButtonACS each get a Shop text
    /// id; any other name is left alone. The first CMNUILabel found among the children is the one
    /// written.
    /// </summary>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        if (param.gmo.name == "ButtonAOS")
        {
            var label = param.gmo.GetComponentInChildren<CMNUILabel>();
            label.SafeText(TextData.GetText("Shop", 80202));   // お問い合わせ
        }
        else if (param.gmo.name == "ButtonACS")
        {
            var label = param.gmo.GetComponentInChildren<CMNUILabel>();
            label.SafeText(TextData.GetText("Shop", 80203));   // FAQ
        }
    }

    /// <summary>
    /// Does the ButtonACS branch of ReceiveLinkPrefab without checking the name.
    /// </summary>
    public void ASCTLinkPrefab(LinkPrefab.SendParam param)
    {
        var label = param.gmo.GetComponentInChildren<CMNUILabel>();
        label.SafeText(TextData.GetText("Shop", 80203));   // FAQ
    }

    /// <summary>
    /// Does the ButtonAOS branch of ReceiveLinkPrefab without checking the name.
    /// </summary>
    public void AOSLinkPrefab(LinkPrefab.SendParam param)
    {
        var label = param.gmo.GetComponentInChildren<CMNUILabel>();
        label.SafeText(TextData.GetText("Shop", 80202));   // お問い合わせ
    }
    #endregion

    #region 更新処理
    // データ セット
    public void SetData(ShopScene.ShopServerData _server, ShopScene.ShopCtrlParam _ctrl, SHOP_MODE _mode, System.Action _func)
    {
        // The fields are stored before the request below. RequestShopGetProductList reads
        // m_ShopMode to pick shop_type, and the response and click handlers later read
        // m_ServerData and m_CtrlParam.
        this.m_ServerData = _server;
        this.m_CtrlParam = _ctrl;
        this.m_ShopMode = _mode;
        this.m_EndFunc = _func;

        // ショップ種別から表示するタイトルを決定。
        string title = string.Empty;
        // A mode value outside the enum matches no case, so the header gets an empty title.
        switch (m_ShopMode)
        {
            case SHOP_MODE.CHARGE_SHOP:
                title = TextData.GetText("Caption", 400401); // 購入
                break;
            case SHOP_MODE.ITEM_SHOP:
                title = TextData.GetText("Caption", 400402); // アイテム
                break;
            case SHOP_MODE.MANNY_SHOP:
                title = TextData.GetText("Caption", 400403); // 交換
                break;
            case SHOP_MODE.SOUL_SHOP:
                title = TextData.GetText("Caption", 400404); // 交換石ショップ
                break;
            case SHOP_MODE.BATTLE:
                // BATTLE uses a literal string here, while the other modes look up the Caption
                // text table.
                title = "バトルコンティニュー"; // v571 未登録
                break;
        }

        // ヘッダー表示
        SettingWidget(title, string.Empty);

        // Both branches pass false, so the VIP object is hidden whatever the mode.
        if (m_ShopMode == SHOP_MODE.CHARGE_SHOP || m_ShopMode == SHOP_MODE.BATTLE) {
            m_ObjVip.SafeActive(false);
        } else {
            m_ObjVip.SafeActive(false);
        }

        // Starts an asynchronous request. The rows are built later in ResponseShopGetProductList,
        // not here.
        RequestShopGetProductList();
    }

    // リスト作成
    private void CreateList(bool clear = false)
    {
        // Does nothing when no adapter is assigned. With clear set, the old rows are removed
        // first; every caller in this class passes true.
        if (m_Adapter != null)
        {
            if (clear)
            {
                m_Adapter.Clear();
            }

            // A null list counts as zero rows, so a response with no items shows the empty notice
            // instead of throwing.
            var num = m_ItemList != null ? m_ItemList.Length : 0;
            if (num > 0)
            {
                // Each row carries its product, the shop mode and a click handler. The handler
                // receives an int that is used as an index into m_ItemList.
                GoodsListItem.Data[] array = new GoodsListItem.Data[num];
                for (var i = 0; i < num; i++)
                {
                    array[i].storeProduct = m_ItemList[i];
                    array[i].shopMode = m_ShopMode;

                    // Charge and battle rows go to the store purchase flow with its age and
                    // balance checks. Item, manny and soul rows go to the per-product dialog flow.
                    if (m_ShopMode == SHOP_MODE.CHARGE_SHOP || m_ShopMode == SHOP_MODE.BATTLE)
                    {
                        array[i].onClickFunction = OnClickButtonProductList;
                    }
                    else
                    {
                        array[i].onClickFunction = OnClickButtonItemList;
                    }
                }
                m_Adapter.Create(array);
                m_ObjEmpty.SafeActive(false);
            }
            else
            {
                // With zero rows the empty object is shown, and every label under it gets the same
                // Shop 80100 text.
                m_ObjEmpty.SafeActive(true);
                var empty = m_ObjEmpty.GetComponentsInChildren<CMNUILabel>();
                foreach (var e in empty)
                {
                    e.SafeText(TextData.GetText("Shop", 80100));
                }
            }
        }
    }

    // VIPシャード作製
    private void CreateVIP()
    {
        // Reads initData.user_vip_data, so m_ServerData must already be set. For example, value
        // 1200 and next_value 5000 show 3,800 on the points label. If next_value is not above
        // value, the label shows 0.
        var now = m_ServerData.initData.user_vip_data.value;
        var next = m_ServerData.initData.user_vip_data.next_value;
        m_VIPLevelLabel.SafeText(m_ServerData.initData.user_vip_data.level.ToString());
        m_VIPValueLabel.SafeText((next > now) ? $"{next - now:#,0}" : "0");
        if (m_VIPValueSlider != null)
        {
            m_VIPValueSlider.value = m_ServerData.initData.user_vip_data.GetValue();
        }
    }
    #endregion

    #region マニー交換
    /// <summary>
    /// Refuses with a close-only notice when game money is already at or above manny_max. Otherwise
    /// it builds a breakdown from the product's num, bonus_num and bonus_vip and opens the purchase
    /// dialog, whose Yes leads to OnClickButton_MannyExchange_Action.
    /// </summary>
    public void MannyExchange(Cosmicball.ShopStoreProduct _product)
    {
        var manny = m_ServerData.initData.user_data.game_money;
        var mannyMax = m_ServerData.initData.manny_max;
        // Example: game_money 99999 with manny_max 99999 takes this branch. The return sits inside
        // the dialog null check, so if the dialog cannot be created, the purchase dialog below
        // still opens.
        if (manny >= mannyMax)
        {
            if (m_Dialog == null)
            {
                var camera = SceneBase.Instance.Camera2D();
                m_Dialog = AppDialog.CreateDialog(
                    AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog",
                    camera != null ? camera.transform.Find("Panel") : null);
            }
            if (m_Dialog != null)
            {
                // ダイアログ展開
                string title = TextData.GetText("Shop", 80800);      // マニー所持数オーバー
                string message = TextData.GetText("Shop", 80801);    // このアイテムの購入はできません
                string ok = TextData.GetText("System", 10105);       // OK

                m_Dialog.SetData(title, message);
                m_Dialog.SetButtonText(ok);
                m_Dialog.Open();
                return;
            }
        }

        // アイテム情報LIST作成
        List<string> strlist = new List<string>();
        List<int> intlist = new List<int>();
        // Amounts of zero or below are left out, so rows appear only for the parts the product
        // grants.
        if (_product.num > 0)
        {
            strlist.Add(TextData.GetText("Shop", 80501));   // 入手リアル
            intlist.Add(_product.num);
        }
        if (_product.bonus_num > 0)
        {
            strlist.Add(TextData.GetText("Shop", 80502));   // おまけリアル
            intlist.Add(_product.bonus_num);
        }
        if (_product.bonus_vip > 0)
        {
            strlist.Add(TextData.GetText("Shop", 80517));   // VIPポイント
            intlist.Add(_product.bonus_vip);
        }
        // A final row with value 0 is always added after the amounts. The breakdown therefore has
        // one to four entries.
        strlist.Add(TextData.GetText("Shop", 80503));   // このアイテムの購入に
        intlist.Add(0);

        // strlist and intlist grow together, so index i pairs a label with its amount.
        var purchase = new PurchaseValue[strlist.Count];
        for (var i = 0; i < strlist.Count; i++)
        {
            purchase[i] = new PurchaseValue();
            purchase[i].message = strlist[i];
            purchase[i].value1 = intlist[i];
        }

        if (m_PurchaseDialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_PurchaseDialog = PurchaseDialog.CreateDialog(
                PurchaseDialog.EDialogType.eYesNo, "CurrencyDialog",
                camera != null ? camera.transform.Find("Panel") : null);
        }
        if (m_PurchaseDialog != null)
        {
            // ダイアログ展開
            string header = TextData.GetText("Shop", 80520);      // この商品を購入しますか？
            // The cost line uses cost_name and price from _product, while the Yes handler reads
            // m_ItemList[m_ProductId]. They agree because OnClickButtonItemList sets m_ProductId
            // to the same row before calling here.
            string notice = CMNUtil.StrFormat(TextData.GetText("Shop", 80518),     // [ffff00]{0}[-]が [ffff00]{1}[-] 減少します
                new string[] { _product.cost_name, _product.price.ToString() });
            string ok = TextData.GetText("System", 10101);       // OK
            string cancel = TextData.GetText("System", 10102);   // Cancel

            m_PurchaseDialog.SetDataNotice(header, purchase, AppDefine.EValueType.None, notice);
            m_PurchaseDialog.SetButtonText(ok, cancel);
            m_PurchaseDialog.ButtonFunction = OnClickButton_MannyExchange_Action;
            m_PurchaseDialog.Open();
        }
    }

    // マニーの交換確認ボタン
    void OnClickButton_MannyExchange_Action(int result)
    {
        // 1 means Yes. Any other result falls into the empty cancel branch and nothing happens.
        if (result == 1) // YES
        {
            // When RealMoney is below the row's price, the shortfall dialog opens and no request
            // is sent.
            if (Cosmicball.RuntimeData.RealMoney < m_ItemList[m_ProductId].price)
            {
                AppUtil.OpenDialogShortOfRealMoney();
                return;
            }

            RequestShopBuyProduct(m_ItemList[m_ProductId]);
        }
        else // CANCEL
        {
        }
    }

    #endregion

    #region 交換石ストア
    /// <summary>
    /// Opens the condition-recovery confirmation. If the server flag condition_recovery is false, a
    /// close-only notice is shown and the method returns, unless that notice dialog could not be
    /// created.
    /// </summary>
    public void ConditionRecovery(Cosmicball.ShopStoreProduct _product)
    {
        // 体調回復ダイアログ表示条件
        if (!m_ServerData.initData.condition_recovery)
        {
            if (m_Dialog == null)
            {
                var camera = SceneBase.Instance.Camera2D();
                m_Dialog = AppDialog.CreateDialog(
                    AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog",
                    camera != null ? camera.transform.Find("Panel") : null);
            }
            if (m_Dialog != null)
            {
                // ダイアログ展開
                string title = TextData.GetText("Shop", 80800);      // マニー所持数オーバー
                string message = TextData.GetText("Shop", 80803);    // 現在は使用することができない
                string ok = TextData.GetText("System", 10105);       // OK

                m_Dialog.SetData(title, message);
                m_Dialog.SetButtonText(ok);
                m_Dialog.Open();
                return;
            }
        }

        // Created as a Yes/No dialog on first use. Any later opener that finds it already created
        // reuses it with its new callback.
        if (m_ItemDialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_ItemDialog = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ItemDialog",
                camera != null ? camera.transform.Find("Panel") : null);
        }
        if (m_ItemDialog != null)
        {
            // ダイアログ展開
            string header = TextData.GetText("Shop", 80500);        // 所持交換石数
            // The balance shown is the real money at the moment the dialog opens.
            int money = Cosmicball.RuntimeData.RealMoney;
            // The notice has three parts: a cost line with cost_name and price, a fixed
            // explanation line, and the balance after a blank line.
            string notice = CMNUtil.StrFormat(TextData.GetText("Shop", 80505)   // [ffff00]{0}[-]が [ffff00]{1}[-] 減少します
                , new string[] { m_ItemList[m_ProductId].cost_name, m_ItemList[m_ProductId].price.ToString() }) + "\n"
                + TextData.GetText("Shop", 80509) + "\n\n" // 体調を回復停止？
                + CMNUtil.StrFormat(TextData.GetText("Shop", 80506), new string[] { money.ToString() });
            string ok = TextData.GetText("System", 10101);       // OK
            string cancel = TextData.GetText("System", 10102);   // Cancel

            m_ItemDialog.SetData(header, notice);
            m_ItemDialog.SetButtonText(ok, cancel);
            m_ItemDialog.ButtonFunction = OnClickButtonConditionRecoveryAction;
            // Alignment is set on every open because the dialog is shared with the other openers.
            m_ItemDialog.SetAlignment(NGUIText.Alignment.Center);
            m_ItemDialog.Open();
        }
    }

    // マニーの交換確認ボタン
    void OnClickButtonConditionRecoveryAction(int result)
    {
        // Same Yes handling as the manny handler: a RealMoney check against the row's price, then
        // the buy request.
        if (result == 1) // YES
        {
            if (Cosmicball.RuntimeData.RealMoney < m_ItemList[m_ProductId].price)
            {
                AppUtil.OpenDialogShortOfRealMoney();
                return;
            }

            RequestShopBuyProduct(m_ItemList[m_ProductId]);
        }
        else // CANCEL
        {
        }
    }

    /// <summary>
    /// Takes no product argument and reads the row from m_ItemList[m_ProductId]. The purchase is
    /// refused with a notice once hero_num has reached hero_extend_max.
    /// </summary>
    public void ExtendHeroSlot()
    {
        // 体調回復ダイアログ表示条件
        var heronum = m_ServerData.initData.hero_num;
        var heroMax = m_ServerData.initData.hero_extend_max;
        // Example: hero_num 50 with hero_extend_max 50 is refused; 49 goes on to the confirmation.
        if (heronum >= heroMax)
        {            
            if (m_Dialog == null)
            {
                var camera = SceneBase.Instance.Camera2D();
                m_Dialog = AppDialog.CreateDialog(
                    AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog",
                    camera != null ? camera.transform.Find("Panel") : null);
            }
            if (m_Dialog != null)
            {
                // ダイアログ展開
                string title = TextData.GetText("Shop", 80800);      // 購入不可
                string message = TextData.GetText("Shop", 80804);    // 保有数とソウルの数が最大です
                string ok = TextData.GetText("System", 10105);       // OK

                m_Dialog.SetData(title, message);
                m_Dialog.SetButtonText(ok);
                m_Dialog.Open();
                return;
            }
        }

        if (m_ItemDialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_ItemDialog = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ItemDialog",
                camera != null ? camera.transform.Find("Panel") : null);
        }
        if (m_ItemDialog != null)
        {
            // ダイアログ展開
            string header = TextData.GetText("Shop", 80500);        // 所持交換石数
            // The notice lists the cost, a fixed line, then the current count and the maximum on
            // separate lines. Both numbers come from initData as last set by SetData or a buy
            // response.
            var notice = CMNUtil.StrFormat(TextData.GetText("Shop", 80505)   // の数を拡張します
                    , new string[] { m_ItemList[m_ProductId].cost_name, m_ItemList[m_ProductId].price.ToString() }) + "\n"
                + TextData.GetText("Shop", 80510) + "\n\n"
                + CMNUtil.StrFormat(TextData.GetText("Shop", 80512), new string[] { heronum.ToString() }) + "\n"
                + CMNUtil.StrFormat(TextData.GetText("Shop", 80513), new string[] { heroMax.ToString() });
            string ok = TextData.GetText("System", 10101);       // OK
            string cancel = TextData.GetText("System", 10102);   // Cancel

            m_ItemDialog.SetData(header, notice);
            m_ItemDialog.SetButtonText(ok, cancel);
            m_ItemDialog.ButtonFunction = OnClickButtonExtendHeroSlotAction;
            m_ItemDialog.SetAlignment(NGUIText.Alignment.Center);
            m_ItemDialog.Open();
        }
    }

    // マニーの交換確認ボタン
    void OnClickButtonExtendHeroSlotAction(int result)
    {
        // Checks RealMoney against the row's price before sending the buy request.
        if (result == 1) // YES
        {
            if (Cosmicball.RuntimeData.RealMoney < m_ItemList[m_ProductId].price)
            {
                AppUtil.OpenDialogShortOfRealMoney();
                return;
            }

            RequestShopBuyProduct(m_ItemList[m_ProductId]);
        }
        else // CANCEL
        {
        }
    }

    /// <summary>
    /// Same flow as ExtendHeroSlot, using team_num and team_extend_max. The dialog text reads
    /// m_ItemList[m_ProductId], which is the same row as _product when called from
    /// OnClickButtonItemList.
    /// </summary>
    public void ExtendTeamSlot(Cosmicball.ShopStoreProduct _product)
    {
        var teamNum = m_ServerData.initData.team_num;
        var teamMax = m_ServerData.initData.team_extend_max;

        // Example: team_num 10 with team_extend_max 10 opens the refusal notice and returns.
        if (teamNum >= teamMax)
        {
            if (m_Dialog == null)
            {
                var camera = SceneBase.Instance.Camera2D();
                m_Dialog = AppDialog.CreateDialog(
                    AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog",
                    camera != null ? camera.transform.Find("Panel") : null);
            }
            if (m_Dialog != null)
            {
                // ダイアログ展開
                string title = TextData.GetText("Shop", 80800);      // 購入不可
                string message = TextData.GetText("Shop", 80805);    // 保有数の最大値
                string ok = TextData.GetText("System", 10105);       // OK

                m_Dialog.SetData(title, message);
                m_Dialog.SetButtonText(ok);
                m_Dialog.Open();
                return;
            }
        }

        if (m_ItemDialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_ItemDialog = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ItemDialog",
                camera != null ? camera.transform.Find("Panel") : null);
        }
        if (m_ItemDialog != null)
        {
            // ダイアログ展開
            string header = TextData.GetText("Shop", 80500);        // マニー所持数オーバー
            var notice = CMNUtil.StrFormat(TextData.GetText("Shop", 80505)   // の変更数を増やしますか？
                    , new string[] { m_ItemList[m_ProductId].cost_name, m_ItemList[m_ProductId].price.ToString() }) + "\n"
                + TextData.GetText("Shop", 80511) + "\n\n"
                + CMNUtil.StrFormat(TextData.GetText("Shop", 80514), new string[] { teamNum.ToString() }) + "\n"
                + CMNUtil.StrFormat(TextData.GetText("Shop", 80513), new string[] { teamMax.ToString() });
            string ok = TextData.GetText("System", 10101);       // OK
            string cancel = TextData.GetText("System", 10102);   // Cancel

            m_ItemDialog.SetData(header, notice);
            m_ItemDialog.SetButtonText(ok, cancel);
            m_ItemDialog.ButtonFunction = OnClickButtonExtendTeamSlotAction;
            m_ItemDialog.SetAlignment(NGUIText.Alignment.Center);
            m_ItemDialog.Open();
        }
    }

    void OnClickButtonExtendTeamSlotAction(int result)
    {
        // Checks RealMoney against the row's price, then sends the buy request.
        if (result == 1) // YES
        {
            if (Cosmicball.RuntimeData.RealMoney < m_ItemList[m_ProductId].price)
            {
                AppUtil.OpenDialogShortOfRealMoney();
                return;
            }

            RequestShopBuyProduct(m_ItemList[m_ProductId]);
        }
        else // CANCEL
        {
        }
    }

    /// <summary>
    /// Friend-slot variant, reached for shop_product_id 1 and limited by friend_num against
    /// friend_extend_max.
    /// </summary>
    public void ExtendFriendSlot(Cosmicball.ShopStoreProduct _product)
    {
        var friendNum = m_ServerData.initData.friend_num;
        var friendMax = m_ServerData.initData.friend_extend_max;

        if (friendNum >= friendMax)
        {
            if (m_Dialog == null)
            {
                var camera = SceneBase.Instance.Camera2D();
                m_Dialog = AppDialog.CreateDialog(
                    AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog",
                    camera != null ? camera.transform.Find("Panel") : null);
            }
            if (m_Dialog != null)
            {
                // ダイアログ展開
                string title = TextData.GetText("Shop", 80800);      // 所持石数オーバー
                string message = TextData.GetText("Shop", 80808);    // 味方武将の保有数は最大です
                string ok = TextData.GetText("System", 10105);       // OK

                m_Dialog.SetData(title, message);
                m_Dialog.SetButtonText(ok);
                m_Dialog.Open();
                return;
            }
        }

        if (m_ItemDialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_ItemDialog = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ItemDialog",
                camera != null ? camera.transform.Find("Panel") : null);
        }
        if (m_ItemDialog != null)
        {
            // ダイアログ展開
            string header = TextData.GetText("Shop", 80500);        // 所持交換石数
            var notice = CMNUtil.StrFormat(TextData.GetText("Shop", 80505)   // [ffff00]{0}[-]が {1} 減少します
                    , new string[] { m_ItemList[m_ProductId].cost_name, m_ItemList[m_ProductId].price.ToString() }) + "\n"
                + TextData.GetText("Shop", 80516) + "\n\n"
                + CMNUtil.StrFormat(TextData.GetText("Shop", 80512), new string[] { friendNum.ToString() }) + "\n"
                + CMNUtil.StrFormat(TextData.GetText("Shop", 80513), new string[] { friendMax.ToString() });
            string ok = TextData.GetText("System", 10101);       // OK
            string cancel = TextData.GetText("System", 10102);   // Cancel

            m_ItemDialog.SetData(header, notice);
            m_ItemDialog.SetButtonText(ok, cancel);
            m_ItemDialog.ButtonFunction = OnClickButtonExtendFriendSlotAction;
            m_ItemDialog.SetAlignment(NGUIText.Alignment.Center);
            m_ItemDialog.Open();
        }
    }

    // マニーの交換確認ボタン
    void OnClickButtonExtendFriendSlotAction(int result)
    {
        // Unlike the other exchange-stone handlers above, this one compares ExchangeMoney and
        // opens the exchange-money shortfall dialog.
        if (result == 1) // YES
        {
            if (Cosmicball.RuntimeData.ExchangeMoney < m_ItemList[m_ProductId].price)
            {
                AppUtil.OpenDialogShortOfExchangeMoney();
                return;
            }

            RequestShopBuyProduct(m_ItemList[m_ProductId]);
        }
        else // CANCEL
        {
        }
    }

    /// <summary>
    /// Reached for item_category 201 rows in the default branch of OnClickButtonItemList. No limit
    /// check runs before the confirmation opens.
    /// </summary>
    public void UnitPurchase(Cosmicball.ShopStoreProduct _product)
    {
        if (m_ItemDialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_ItemDialog = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ItemDialog",
                camera != null ? camera.transform.Find("Panel") : null);
        }
        if (m_ItemDialog != null)
        {
            // ダイアログ展開
            string header = TextData.GetText("Shop", 80500);        // 所持ソウル数
            int info = Cosmicball.RuntimeData.ExchangeMoney;
            // After the cost line, the notice adds the rarity name, confirm_text and num of the
            // row, then the current ExchangeMoney balance after a blank line.
            var notice = CMNUtil.StrFormat(TextData.GetText("Shop", 80505),   // [ffff00]{0}[-]が [ffff00]{1}[-] 減少します
                    new string[] { m_ItemList[m_ProductId].cost_name, m_ItemList[m_ProductId].price.ToString() }) + "\n"
                + CMNUtil.StrFormat(TextData.GetText("Shop", 80515),   // {0}擬魂石 {1} 擬魂石 {2} 個獲得
                    new string[] { AppUtil.GetUnitRarityName(m_ItemList[m_ProductId].rarity), m_ItemList[m_ProductId].confirm_text, m_ItemList[m_ProductId].num.ToString() }) + "\n\n"
                + CMNUtil.StrFormat(TextData.GetText("Shop", 80521), new string[] { info.ToString() });
            string ok = TextData.GetText("System", 10101);       // OK
            string cancel = TextData.GetText("System", 10102);   // Cancel

            m_ItemDialog.SetData(header, notice);
            m_ItemDialog.SetButtonText(ok, cancel);
            m_ItemDialog.ButtonFunction = OnClickButtonUnitAction;
            m_ItemDialog.SetAlignment(NGUIText.Alignment.Center);
            m_ItemDialog.Open();
        }
    }

    // マニーの交換確認ボタン
    void OnClickButtonUnitAction(int result)
    {
        // Compares ExchangeMoney, the same balance the dialog showed.
        if (result == 1) // YES
        {
            if (Cosmicball.RuntimeData.ExchangeMoney < m_ItemList[m_ProductId].price)
            {
                AppUtil.OpenDialogShortOfExchangeMoney();
                return;
            }

            RequestShopBuyProduct(m_ItemList[m_ProductId]);
        }
        else // CANCEL
        {
        }
    }
    #endregion

    #region スタミナ回復
    /// <summary>
    /// Refuses when current stamina is at or above stamina_max; for example, 120 of 120 shows the
    /// notice.
    /// </summary>
    public void StaminaRecovery(Cosmicball.ShopStoreProduct _product)
    {
        // 体調回復ダイアログ表示条件
        if (Cosmicball.RuntimeData.Stamina.stamina >= Cosmicball.RuntimeData.Stamina.stamina_max)
        {
            if (m_Dialog == null)
            {
                var camera = SceneBase.Instance.Camera2D();
                m_Dialog = AppDialog.CreateDialog(
                    AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog",
                    camera != null ? camera.transform.Find("Panel") : null);
            }
            if (m_Dialog != null)
            {
                // ダイアログ展開
                string title = TextData.GetText("Shop", 80800);      // マニー所持数オーバー
                string message = TextData.GetText("Shop", 80812);    // スタミナが最大です
                string ok = TextData.GetText("System", 10105);       // OK

                m_Dialog.SetData(title, message);
                m_Dialog.SetButtonText(ok);
                m_Dialog.Open();
                return;
            }
        }

        if (m_ItemDialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_ItemDialog = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ItemDialog",
                camera != null ? camera.transform.Find("Panel") : null);
        }
        if (m_ItemDialog != null)
        {
            // ダイアログ展開
            string header = TextData.GetText("Shop", 80500);        // 所持交換石数
            int money = Cosmicball.RuntimeData.RealMoney;
            // The cost line here comes from the Param text table, not the Shop one used by the
            // other openers. The balance line shows RealMoney.
            string notice = CMNUtil.StrFormat(TextData.GetText("Param", 301701)   // [ffff00]{0}[-]が [ffff00]{1}[-] 減少します
                    , new string[] { m_ItemList[m_ProductId].cost_name, m_ItemList[m_ProductId].price.ToString() }) + "\n"
                + CMNUtil.StrFormat(TextData.GetText("Shop", 80506), new string[] { money.ToString() });
            string ok = TextData.GetText("System", 10101);       // OK
            string cancel = TextData.GetText("System", 10102);   // Cancel

            m_ItemDialog.SetData(header, notice);
            m_ItemDialog.SetButtonText(ok, cancel);
            m_ItemDialog.ButtonFunction = OnClickButtonStaminaRecoveryAction;
            m_ItemDialog.SetAlignment(NGUIText.Alignment.Center);
            m_ItemDialog.Open();
        }
    }

    // マニーの交換確認ボタン
    void OnClickButtonStaminaRecoveryAction(int result)
    {
        // Compares RealMoney with the row's price before the buy request.
        if (result == 1) // YES
        {
            if (Cosmicball.RuntimeData.RealMoney < m_ItemList[m_ProductId].price)
            {
                AppUtil.OpenDialogShortOfRealMoney();
                return;
            }

            RequestShopBuyProduct(m_ItemList[m_ProductId]);
        }
        else // CANCEL
        {
        }
    }
    #endregion

    // クリスタルショップ
    private void OnClickButtonProductList(int id)
    {
        // Ids at or beyond the current list length are ignored.
        if (m_ItemList.Length <= id)
        {
            return;
        }

        // Rows whose shop_product_id is 0 or below do nothing. The index is stored before the
        // checks so that OnClickButtonPurchase can read the row when Yes is pressed.
        if (m_ItemList[id].shop_product_id > 0)
        {
            m_ProductId = id;

            // 年齢制限
            switch (m_CtrlParam.ageType)
            {
                case AppDefine.EAgeType.AgeS: // 15歳未満
                    if ((m_ServerData.initData.billing_amount + m_ItemList[id].price) > 5000)
                    {
                        if (m_ItemList[id].price > 5000)
                        {
                            OpenDialogPurchaseLimit(m_ServerData.initData.billing_amount, 5000);
                            return;
                        }

                        OpenDialogPurchaseLimit(m_ServerData.initData.billing_amount, 0);
                        return;
                    }
                    break;
                case AppDefine.EAgeType.AgeM: // 15～18歳
                    if ((m_ServerData.initData.billing_amount + m_ItemList[id].price) > 20000)
                    {
                        if (m_ItemList[id].price > 20000)
                        {
                            OpenDialogPurchaseLimit(m_ServerData.initData.billing_amount, 20000);
                            return;
                        }

                        OpenDialogPurchaseLimit(m_ServerData.initData.billing_amount, 0);
                        return;
                    }
                    break;
            }

            // アイテム情報LIST作成
            List<string> strlist = new List<string>();
            List<int> intlist = new List<int>();
            if (m_ItemList[id].num > 0)
            {
                strlist.Add(TextData.GetText("Shop", 80501));   // 入手リアル
                intlist.Add(m_ItemList[id].num);
            }
            if (m_ItemList[id].bonus_num > 0)
            {
                strlist.Add(TextData.GetText("Shop", 80502));   // おまけリアル
                intlist.Add(m_ItemList[id].bonus_num);
            }
            if (m_ItemList[id].bonus_vip > 0)
            {
                strlist.Add(TextData.GetText("Shop", 80517));   // VIPポイント
                intlist.Add(m_ItemList[id].bonus_vip);
            }

            // 上限金額を超えるなら
            int addGeted = 0;
            // addGeted adds every granted amount, VIP points included. The trailing 0 row is not
            // added yet. Example: RealMoney 9000 with num 1000 and bonus 200 gives 10200, which is
            // over a crystal_max of 10000 and opens the upper-limit dialog.
            foreach (var value in intlist)
            {
                addGeted += value;
            }
            if ((Cosmicball.RuntimeData.RealMoney + addGeted) > m_ServerData.initData.crystal_max)
            {
                OpenDialogPurchaseUpperLimit();
                return;
            }


            // このアイテムの購入に
            strlist.Add(TextData.GetText("Shop", 80503));
            intlist.Add(0);

            var purchase = new PurchaseValue[strlist.Count];
            for (var i = 0; i < strlist.Count; i++)
            {
                purchase[i] = new PurchaseValue();
                purchase[i].message = strlist[i];
                purchase[i].value1 = intlist[i];
            }

            // The price becomes the amount text in the confirmation. Yes goes to
            // OnClickButtonPurchase.
            OpenDialogPurchase(purchase, m_ItemList[id].price);
        }
    }

    // 交換石ストア
    private void OnClickButtonItemList(int id)
    {
        if (m_ItemList.Length <= id)
        {
            return;
        }

        // Set before dispatch because every Yes handler reads m_ItemList[m_ProductId] rather than
        // an argument.
        m_ProductId = id;

        // The fixed shop_product_id values in the cases below pick the opener. Any other id is
        // split on item_category: 201 goes to UnitPurchase and everything else to MannyExchange.
        switch (m_ItemList[id].shop_product_id)
        {
            // 体調を回復
            case 3001:
                ConditionRecovery(m_ItemList[id]);
                break;

            // 武将のスロット数を拡大
            case 3021:
                ExtendHeroSlot();
                break;

            // 味方の数の上限を増やす
            case 3011:
                ExtendTeamSlot(m_ItemList[id]);
                break;

            // スタミナを回復
            case 3031:
                StaminaRecovery(m_ItemList[id]);
                break;

            // 友達スロット拡張
            case 1:
                ExtendFriendSlot(m_ItemList[id]);
                break;

            // ソウルショップ
            default:
                // 武将チケット系
                if (m_ItemList[id].item_category == 201)
                {
                    UnitPurchase(m_ItemList[id]);
                }
                // マニー交換
                else
                {
                    MannyExchange(m_ItemList[id]);
                }
                break;
        }
    }

    #region ストア購入系
    // ストア購入ボタン
    void OnClickButtonPurchase(int result)
    {
        // Yes passes the row's store product_id string to AppSystem.PurchaseBuy, with
        // OnPurchaseBuy as the completion. If PurchaseBuy returns false, the unavailable notice
        // opens instead. The result arrives later in OnPurchaseBuy, not here.
        if (result == 1) // YES
        {
            var system = CMNBehaviour<AppSystem>.Instance;
            if (!system.PurchaseBuy(m_ItemList[m_ProductId].product_id, OnPurchaseBuy))
            {
                if (m_Dialog == null)
                {
                    var camera = SceneBase.Instance.Camera2D();
                    m_Dialog = AppDialog.CreateDialog(
                        AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog",
                        camera != null ? camera.transform.Find("Panel") : null);
                }
                if (m_Dialog != null)
                {
                    // ダイアログ展開
                    string title = TextData.GetText("Shop", 81100);      // 現在はご購入いただけません
                    string message = TextData.GetText("Shop", 81101);    // サーバーメンテナンス中です。ゲームを再起動してください。
                    string ok = TextData.GetText("System", 10105);       // OK

                    m_Dialog.SetData(title, message);
                    m_Dialog.SetButtonText(ok);
                    m_Dialog.Open();
                }
            }
        }
        else // CANCEL
        {
        }
    }

    /// <summary>
    /// Makes the same store call as OnClickButtonPurchase but with no confirmation, age or balance
    /// checks. It passes shop_product_id converted to a string, not product_id.
    /// </summary>
    void OnClickButtonListItem(int id)
    {
        if (m_ItemList.Length <= id)
        {
            return;
        }

        // イベントからの戻り値
        // 購入に使用するID
        var system = CMNBehaviour<AppSystem>.Instance;
        if (!system.PurchaseBuy(m_ItemList[id].shop_product_id.ToString(), OnPurchaseBuy))
        {
            if (m_Dialog == null)
            {
                var camera = SceneBase.Instance.Camera2D();
                m_Dialog = AppDialog.CreateDialog(
                    AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog",
                    camera != null ? camera.transform.Find("Panel") : null);
            }
            if (m_Dialog != null)
            {
                // ダイアログ展開
                string title = TextData.GetText("Shop", 81100);      // 現在はご購入いただけません
                string message = TextData.GetText("Shop", 81101);    // サーバーメンテナンス中です。ゲームを再起動してください。
                string ok = TextData.GetText("System", 10105);       // OK

                m_Dialog.SetData(title, message);
                m_Dialog.SetButtonText(ok);
                m_Dialog.Open();
            }
        }
    }

    /// <summary>
    /// Completion of a store purchase; a null result is ignored. Otherwise it updates
    /// billing_amount, the VIP data and the virtual money data in m_ServerData, records the
    /// maintenance state, opens the result dialog, then rebuilds the rows and the VIP display from
    /// the response.
    /// </summary>
    void OnPurchaseBuy(ResponseData_BuyCrystal _data)
    {
        if (_data == null)
        {
            return;
        }

        m_ServerData.initData.billing_amount = _data.billing_amount;
        // An error dialog still active in the hierarchy is closed before the result opens.
        if (m_ErrorDialog != null && m_ErrorDialog.gameObject.activeInHierarchy)
        {
            m_ErrorDialog.Close(false);
        }

        var str = string.Empty;
        // 購入したアイテム名
        if (_data.purchase_list != null && _data.purchase_list.Length > 0)
        {
            str = _data.purchase_list[0].name;
        }

        /// VIPレベル比較用
        bool levelDif = false;
        // before_level and levelDif are taken before user_vip_data is replaced, and both are
        // passed to OpenDialogPurchaseResult.
        var before_level = m_ServerData.initData.user_vip_data.level;
        if (_data != null)
        {
            levelDif = !(m_ServerData.initData.user_vip_data.level == _data.user_vip_data.level);
            m_ServerData.initData.user_vip_data = _data.user_vip_data;
        }

        // before_crystal becomes the before amount in the result text. The after amount there is
        // read from RuntimeData.RealMoney, which this method does not set.
        var before_crystal = m_ServerData.initData.vmoney_data.vmoney_total;
        m_ServerData.initData.vmoney_data = _data.vmoney_data;

        // Stored before the result dialog opens, because OpenDialogPurchaseResult checks
        // maintenance_text to send its OK button to the maintenance notice.
        if (!string.IsNullOrEmpty(_data.maintenance_text))
        {
            m_CtrlParam.maintenance = true;
            m_CtrlParam.maintenance_text = _data.maintenance_text;
        }
        else
        {
            m_CtrlParam.maintenance = false;
        }

        // 購入。ダイアログを展開。
        OpenDialogPurchaseResult(str, before_crystal, before_level, levelDif);

        // This response names its list item_list. The rebuild runs after the result dialog has
        // opened.
        m_ItemList = _data.item_list;
        CreateList(true);
        CreateVIP();
    }
    #endregion

    #region 右上アイコン
    public void OnClickVip()
    {
        // The cast result is used without a null check, so SceneBase.Instance must be an AppScene.
        // Menu index 5 opens.
        var appScene = SceneBase.Instance as AppScene;
        appScene.OpenMenuAnimWait(5, true, true);
    }
    #endregion

    #region ヘッダー遷移用

    /// <summary>
    /// Yes action of OpenDialogCrystalLack; it opens menu index 0 through AppScene.
    /// </summary>
    void OnClickButtonShopTop(int result)
    {
        if (result == 1) // YES
        {
            AppScene appScene = SceneBase.Instance as AppScene;
            appScene.OpenMenuAnimWait(0, true, true);
        }
        else
        {
        }
    }
    #endregion

    #region 押下関連

    // お問い合わせ
    public void OnClickAOS()
    {
        // The relative resource path is turned into a full URL in OpenWebView.
        OpenWebView("resource/aos/", TextData.GetText("WebView", 600006));
    }

    // ACT-SC ガイドラインページ
    public void OnClickACS()
    {
        OpenWebView("resource/sctl/", TextData.GetText("WebView", 600005));
    }

    // ✕押下
    public void OnClickButtonClose()
    {
        // The window is closed before m_EndFunc runs. A null callback is skipped.
        Close(false);
        if (m_EndFunc != null)
        {
            m_EndFunc();
        }
    }
    #endregion

    #region ダイアログ
    // ダイアログ ボタン押下
    void OnClickButtonMaintenance(int result)
    {
        // Becomes the OK action of the purchase result dialog when a maintenance text exists. Yes
        // then shows the maintenance notice with the stored text.
        if (result == 1) // YES
        {
            AppUtil.OpenDialogShopMaintenance(m_CtrlParam.maintenance_text);
        }
        else // CANCEL
        {
        }
    }

    // 購入制限ダイアログ
    public void OpenDialogPurchaseLimit(int _money, int _priceOver = 0)
    {
        // With _priceOver 0, the notice is formatted with the billed amount _money. A positive
        // _priceOver replaces it with the price-over text formatted with that value, so _money is
        // not shown then.
        if (m_Dialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_Dialog = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog",
                camera != null ? camera.transform.Find("Panel") : null);
        }
        if (m_Dialog != null)
        {
            // ダイアログ展開
            string header = TextData.GetText("Shop", 80402);      // 年齢確認
            string notice = CMNUtil.StrFormat(TextData.GetText("Shop", 80400),    // 本日の購入済額{0}円
                new string[] { _money.ToString() });
            if (_priceOver > 0)
            {
                notice = CMNUtil.StrFormat(TextData.GetText("Shop", 80401),    // この商品の金額{0}円
                     new string[] { _priceOver.ToString() });
            }
            string ok = TextData.GetText("System", 10105);       // OK

            m_Dialog.SetData(header, notice);
            m_Dialog.SetButtonText(ok);
            m_Dialog.Open();
        }
    }
    // 上限数購入時
    public void OpenDialogPurchaseUpperLimit()
    {
        if (m_Dialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_Dialog = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog",
                camera != null ? camera.transform.Find("Panel") : null);
        }
        if (m_Dialog != null)
        {
            // ダイアログ展開
            string header = TextData.GetText("Shop", 80800);      // クリスタル所持数オーバー
            // The text is formatted with the current RealMoney and crystal_max, in that order.
            string notice = CMNUtil.StrFormat(TextData.GetText("Shop", 80807),    // この商品の金額{0}円
                 new string[] { Cosmicball.RuntimeData.RealMoney.ToString(), m_ServerData.initData.crystal_max.ToString() });
            string ok = TextData.GetText("System", 10105);

            m_Dialog.SetData(header, notice);
            m_Dialog.SetButtonText(ok);
            m_Dialog.Open();
        }
    }

    // 購入結果のダイナログを開く
    public void OpenDialogPurchaseResult(string _itemName, int _beforeMoney, int _vipLevel, bool _vipChange)
    {
        // The notice is a thanks line, then the item name, then a before/after line built from
        // _beforeMoney and the current RealMoney.
        if (m_Dialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_Dialog = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog",
                camera != null ? camera.transform.Find("Panel") : null);
        }
        if (m_Dialog != null)
        {
            // ダイアログ展開
            string header = TextData.GetText("Shop", 80604);      // 購入結果
            string notice = TextData.GetText("Shop", 80608);      // ありがとうございました。
            notice += "\n\n\n" + CMNUtil.StrFormat(TextData.GetText("Shop", 80601), new string[] { _itemName }) + "\n"
                        + CMNUtil.StrFormat(TextData.GetText("Shop", 80603), new string[] { _beforeMoney.ToString(), Cosmicball.RuntimeData.RealMoney.ToString() });
            if (_vipChange)
            {
            }
            string ok = TextData.GetText("System", 10105);       // OK

            m_Dialog.SetData(header, notice);
            m_Dialog.SetButtonText(ok);

            // メンテナンス
            if (!string.IsNullOrEmpty(m_CtrlParam.maintenance_text))
            {
                m_Dialog.ButtonFunction = OnClickButtonMaintenance;
            }

            // バトル内ストアならば
            if (m_ShopMode == SHOP_MODE.BATTLE)
            {
                // 背景クリック領域にもウィンドウ選択閉じる処理を付与
                if (m_CloseBoughtResultWindow == null)
                {
                    CMNDebug.LogError("this.m_CloseBoughtResultWindow == null");
                }
                else
                {
                    m_Dialog.ButtonFunction = m_CloseBoughtResultWindow;
                }
            }

            m_Dialog.Open();
            // The sound plays right after the dialog opens.
            SEPlayer.PlayOneShot("se_005_moneyget");
        }
    }

    // クリスタル確認ダイアログ
    public void OpenDialogPurchase(PurchaseValue[] _purchase, int _money)
    {
        // Yes on this dialog goes to OnClickButtonPurchase, which reads m_ItemList[m_ProductId].
        // _money only feeds the price text.
        if (m_PurchaseDialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_PurchaseDialog = PurchaseDialog.CreateDialog(
                PurchaseDialog.EDialogType.eYesNo, "CurrencyDialog",
                camera != null ? camera.transform.Find("Panel") : null);
        }
        if (m_PurchaseDialog != null)
        {
            // ダイアログ展開
            string header = TextData.GetText("Shop", 80519);      // この商品を購入しますか？
            string notice = CMNUtil.StrFormat(TextData.GetText("Shop", 80504),    // この商品の金額
                    new string[] { _money.ToString() });
            string ok = TextData.GetText("System", 10101);       // OK
            string cancel = TextData.GetText("System", 10102);   // Cancel

            m_PurchaseDialog.SetDataNotice(header, _purchase, AppDefine.EValueType.None, notice);
            m_PurchaseDialog.SetButtonText(ok, cancel);
            m_PurchaseDialog.ButtonFunction = OnClickButtonPurchase;
            m_PurchaseDialog.Open();
        }
    }

    // クリスタル足りないダイアログ
    public void OpenDialogCrystalLack()
    {
        // Yes/No dialog whose Yes leads through OnClickButtonShopTop to menu index 0.
        if (m_ItemErrorDialog == null)
        {
            var camera = SceneBase.Instance.Camera2D();
            m_ItemErrorDialog = AppDialog.CreateDialog(
                AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ItemErrorDialog",
                camera != null ? camera.transform.Find("Panel") : null);
        }
        if (m_ItemErrorDialog != null)
        {
            // ダイアログ展開
            string header = TextData.GetText("Shop", 80800);              // マニー所持数オーバー
            string notice = TextData.GetText("System", 10013);            // 購入するために必要な交換石の数が足りません。

            string ok = TextData.GetText("System", 10101);       // OK
            string cancel = TextData.GetText("System", 10102);   // Cancel
            m_ItemErrorDialog.SetData(header, notice);
            m_ItemErrorDialog.SetButtonText(ok, cancel);
            m_ItemErrorDialog.ButtonFunction = OnClickButtonShopTop;
            m_ItemErrorDialog.Open();
        }
    }

    #endregion

    #region WebView
    /// <summary>
    /// The web view is created once under this transform and reused. Each open sets the resolved
    /// URL and title and calls CreateBackGround with 50% transparent black.
    /// </summary>
    void OpenWebView(string url, string title = "")
    {
        if (m_WebView == null)
        {
            m_WebView = AppUtil.CreateWebView(transform);
        }
        if (m_WebView != null)
        {
            //set header title
            m_WebView.SetData(HttpMsgPackRequest.GetResourceUrl(url), title);
            m_WebView.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
            m_WebView.Open();
        }
    }
    #endregion

    // 初期化成功、失敗時のコールバック
    void BeginOK(bool success)
    {
        // On success the rows are rebuilt from m_ItemList. On failure a warning opens and the
        // empty object shows a failure text on every child label.
        if (success)
        {
            CreateList(true);
        }
        else
        {
            var text = TextData.GetText("System", POPUP_DEPTH);
            var ok = TextData.GetText("System", 10502);    // OK
            var cancel = TextData.GetText("System", 10503);   // Cancel
            if (m_WarningDialog == null)
            {
                // The warning is parented to Panel2D's own transform.
                var camera = SceneBase.Instance.Panel2D();
                m_WarningDialog = AppDialog.CreateDialog(
                    AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "WarningDialog",
                    camera != null ? camera.transform : null);
            }
            if (m_WarningDialog != null)
            {
                m_WarningDialog.SetDataNotice(text, ok, cancel);
                m_WarningDialog.Open();
            }
            m_ObjEmpty.SafeActive(true);
            var empty = m_ObjEmpty.GetComponentsInChildren<CMNUILabel>();
            foreach (var e in empty)
            {
                e.SafeText(TextData.GetText("System", 10504));
            }

        }
    }

    /// <summary>
    /// Re-enables an existing web view only while the MenuWidget exists and is not open.
    /// </summary>
    public void WebViewEnable()
    {
        if (m_WebView != null)
        {
            var menuWidget = WidgetEngine.GetWidget<MenuWidget>();
            if (menuWidget != null && !menuWidget.IsOpen)
            {
                m_WebView.Enable();
            }
        }
    }
    /// <summary>
    /// Disables the web view only when it exists and is open.
    /// </summary>
    public void WebViewDisable()
    {
        if (m_WebView != null && m_WebView.IsOpen)
        {
            m_WebView.Disable();
        }
    }

    #region 通信処理

    /// <summary>
    /// ショップ商品一覧取得通信
    /// </summary>
    void RequestShopGetProductList()
    {
        // ユーザー操作制御
        var appScene = SceneBase.Instance as AppScene;
        // Input stays locked until ResponseShopGetProductList. That method unlocks before checking
        // for success, so a failed request also releases it.
        appScene.LockInput();

        // 初期化
        this.m_Adapter.Clear();

        // リクエストデータ
        var requestData = new RequestData_ShopGetProductList();

        // ショップ種別

        switch (m_ShopMode)
        {
            // 課金ストア
            case SHOP_MODE.CHARGE_SHOP:
            // Charge and battle share shop_type 1. Any other mode value leaves shop_type
            // unassigned.
            case SHOP_MODE.BATTLE:
                requestData.shop_type = 1;
                break;

            // ショップ
            case SHOP_MODE.ITEM_SHOP:
                requestData.shop_type = 2;
                break;

            // 鍛冶屋
            case SHOP_MODE.MANNY_SHOP:
                requestData.shop_type = 3;
                break;

            // 交換石ショップ
            case SHOP_MODE.SOUL_SHOP:
                requestData.shop_type = 4;
                break;
            default:
                break;
        }

        // The platform is sent as a fixed string.
        requestData.platform = "android";

        // ResponseShopGetProductList receives the result.
        HttpRequestManager.Request(
            HttpRequestDefine.SHOP_GET_PRODUCT_LIST,
            requestData,
            ResponseShopGetProductList);
    }

    /// <summary>
    /// ショップ商品一覧取得通信結果
    /// </summary>
    void ResponseShopGetProductList(HttpMsgPackRequest response)
    {
        // ユーザー操作制御
        var appScene = SceneBase.Instance as AppScene;
        // Unlocked first, so a failure releases input. A failed response changes nothing else, and
        // the adapter stays cleared from the request.
        appScene.UnLockInput();

        if (response.isSuccess)
        {
            CMNDebug.Log("成功 shop/List");

            // 成功
            ResponseData_ShopGetProductList responseData = response.GetResponseData<ResponseData_ShopGetProductList>();

            // A maintenance text stops processing. The flag and text are stored and the notice
            // opens, m_ItemList keeps its previous value, and the adapter stays empty.
            if (!string.IsNullOrEmpty(responseData.maintenance_text))
            {
                m_CtrlParam.maintenance = true;
                m_CtrlParam.maintenance_text = responseData.maintenance_text;
                AppUtil.OpenDialogShopMaintenance(responseData.maintenance_text);
                return;
            }

            // This response names its list itemList, while the store purchase result uses
            // item_list.
            m_ItemList = responseData.itemList;
            CreateList(true);
        }
    }

    // ストア購入
    /// <summary>
    /// ショップ商品購入通信
    /// </summary>
    void RequestShopBuyProduct(Cosmicball.ShopStoreProduct _product)
    {
        // ユーザー操作制御
        var appScene = SceneBase.Instance as AppScene;
        // Input stays locked until ResponseShopBuyProduct unlocks it.
        appScene.LockInput();

        // リクエストデータ
        var requestData = new RequestData_ShopBuyProduct();

        // (必須)ショップ商品ID
        requestData.shop_schedule_id = _product.shop_schedule_id;

        // (必須)ショップ注文ID
        requestData.shop_payment_id = _product.shop_payment_id;

        // (必須)購入数
        requestData.buy_num = 1;


        // ショップ種別
        switch (m_ShopMode)
        {
            // 課金ストア
            case SHOP_MODE.CHARGE_SHOP:
            // Charge and battle rows buy through PurchaseBuy, so reaching here in those modes only
            // logs a warning and leaves shop_type unassigned.
            case SHOP_MODE.BATTLE: // バトルコンティニューは非推奨
                CMNDebug.LogWarning("不正なショップタイプを送ろうとしています");
                break;

            // ショップ
            case SHOP_MODE.ITEM_SHOP:
                requestData.shop_type = 2;
                break;

            // 鍛冶屋
            case SHOP_MODE.MANNY_SHOP:
                requestData.shop_type = 3;
                break;

            // 交換石ショップ
            case SHOP_MODE.SOUL_SHOP:
                requestData.shop_type = 4;
                break;
            default:
                break;
        }

        // ResponseShopBuyProduct receives the result.
        HttpRequestManager.Request(
            HttpRequestDefine.SHOP_BUY_PRODUCT,
            requestData,
            ResponseShopBuyProduct);
    }

    /// <summary>
    /// ショップ商品購入通信結果
    /// </summary>
    void ResponseShopBuyProduct(HttpMsgPackRequest response)
    {
        // ユーザー操作制御
        var appScene = SceneBase.Instance as AppScene;
        // Unlocked before the success check, so a failed buy releases input without changing any
        // state.
        appScene.UnLockInput();

        if (response.isSuccess)
        {
            ResponseData_ShopBuyProduct responseData = response.GetResponseData<ResponseData_ShopBuyProduct>();

            CMNDebug.Log("成功 shop/BuyProduct");

            // A maintenance text stores the flag and text and opens the notice. Currencies, counts
            // and m_ItemList stay as they were.
            if (!string.IsNullOrEmpty(responseData.maintenance_text))
            {
                m_CtrlParam.maintenance = true;
                m_CtrlParam.maintenance_text = responseData.maintenance_text;
                AppUtil.OpenDialogShopMaintenance(responseData.maintenance_text);
                return;
            }

            // 既存データ保存
            var beforeManny = Cosmicball.RuntimeData.GameMoney;
            var beforeSoul = Cosmicball.RuntimeData.ExchangeMoney;
            var beforeReal = Cosmicball.RuntimeData.RealMoney;

            //交換石をセット
            Cosmicball.RuntimeData.GameMoney = responseData.user_data.game_money;
            Cosmicball.RuntimeData.RealMoney = responseData.vmoney_data.vmoney_total;
            Cosmicball.RuntimeData.ExchangeMoney = responseData.user_data.exchange_money;
            Cosmicball.RuntimeData.Stamina = responseData.user_data.stamina_data;
            Cosmicball.RuntimeData.Level = responseData.user_data.level_data;
            Cosmicball.RuntimeData.UserName = responseData.user_data.name;

            // The counts in initData are updated so that later limit checks in the slot and
            // condition openers use the values after this purchase.
            m_ServerData.initData.vmoney_data = responseData.vmoney_data;
            m_ServerData.initData.friend_num = responseData.friend_num;
            m_ServerData.initData.hero_num = responseData.hero_num;
            m_ServerData.initData.team_num = responseData.team_num;
            m_ServerData.initData.condition_recovery = responseData.condition_recovery;

            // ダイアログ前に、購入後の所属可能武将数を反映
            Cosmicball.TeamUnitCollectionConverter.SetUnlockTeamNumber(Cosmicball.RuntimeData.dictTeamDataCache, m_ServerData.initData.team_num);

            // 体調回復時は全武将を回復
            if (m_ItemList[m_ProductId].shop_product_id == 3001)
            {
                // Reads m_ItemList[m_ProductId] before m_ItemList is replaced at the end, so the
                // row is still the tapped one. A null cache or a null team entry is skipped.
                if (null != Cosmicball.RuntimeData.dictTeamDataCache)
                {
                    foreach (var teamData in Cosmicball.RuntimeData.dictTeamDataCache.Values)
                    {
                        if (teamData != null)
                        {
                            teamData.FullRecoverAllUnit();
                        }
                    }

                }
            }

            // ダイアログ
            if (m_Dialog == null)
            {
                var camera = SceneBase.Instance.Camera2D();
                m_Dialog = AppDialog.CreateDialog(
                    AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog",
                    camera != null ? camera.transform.Find("Panel") : null);
            }
            if (m_Dialog != null)
            {
                // ダイアログ展開
                string header = TextData.GetText("Shop", 80604);      // 購入結果

                // ダイアログ表示文
                string notice = CMNUtil.StrFormat(TextData.GetText("Shop", 80600),  // {0}の購入が完了しました。
                    new string[] { responseData.buy_product_title });
                // In charge and battle modes the notice stays as the completion line alone.
                switch (m_ShopMode)
                {
                    // ダイアログ表示文 リアル
                    case SHOP_MODE.CHARGE_SHOP:
                    case SHOP_MODE.BATTLE:
                        break;

                    // ダイアログ表示文 アイテム
                    case SHOP_MODE.ITEM_SHOP:
                    // ダイアログ表示文 武将チケット
                    case SHOP_MODE.SOUL_SHOP:
                        //マスターデータがActiveかどうか
                        if (ElveVia.CMNBehaviour<AppSystem>.Instance != null)
                        {
                            // Spend tracking runs only in ITEM_SHOP and only when CheckMasterMode
                            // returns true. It reports the row's price.
                            var AppSystem = ElveVia.CMNBehaviour<AppSystem>.Instance;
                            if (AppSystem.CheckMasterMode() == true)
                            {
                                if (m_ShopMode == SHOP_MODE.ITEM_SHOP)
                                {
                                    MetapsAnalyticsScript.TrackSpend("crystal", "Shop", m_ItemList[m_ProductId].price);
                                }
                            }
                        }
                        // Slot purchases add the new count from the response after the completion
                        // line.
                        switch (m_ItemList[m_ProductId].shop_product_id)
                        {
                            // 武将のスロット数を拡大
                            case 3021:
                                notice += "\n\n\n" + CMNUtil.StrFormat(TextData.GetText("Shop", 80605), new string[] { responseData.hero_num.ToString() });
                                break;
                            case 3011:
                                notice += "\n\n\n" + CMNUtil.StrFormat(TextData.GetText("Shop", 80606), new string[] { responseData.team_num.ToString() });
                                break;
                            case 1:
                                notice += "\n\n\n" + CMNUtil.StrFormat(TextData.GetText("Shop", 80607), new string[] { responseData.friend_num.ToString() });
                                break;
                            default:
                                break;
                        }
                        // Soul shop shows exchange money before and after; item shop shows real
                        // money before and after.
                        if (m_ShopMode == SHOP_MODE.SOUL_SHOP)
                        {
                            notice += "\n\n\n" + CMNUtil.StrFormat(TextData.GetText("System", 10406), new string[] { beforeSoul.ToString(), Cosmicball.RuntimeData.ExchangeMoney.ToString() });
                        }
                        else
                        {
                            notice += "\n\n\n" + CMNUtil.StrFormat(TextData.GetText("System", 10404), new string[] { beforeReal.ToString(), Cosmicball.RuntimeData.RealMoney.ToString() });
                        }


                        // For product 3001 the notice is replaced entirely, dropping the lines
                        // built above, and a different sound plays.
                        switch (m_ItemList[m_ProductId].shop_product_id)
                        {
                            case 3001:
                                //SE
                                SEPlayer.PlayOneShot("se_011_condition_heal");
                                notice = TextData.GetText("ClubHouse", 30102);
                                break;
                            default:
                                //SE
                                SEPlayer.PlayOneShot("se_005_moneyget");
                                break;
                        }
                        break;

                    // 交換 「このアイテムの購入に」
                    case SHOP_MODE.MANNY_SHOP:
                        // Manny exchange replaces the completion line with its own text, built
                        // from buy_product_name and the game money before and after.
                        notice = TextData.GetText("Shop", 80608);      // ありがとうございました。
                        notice += "\n\n\n" + CMNUtil.StrFormat(TextData.GetText("Shop", 80601), new string[] { responseData.buy_product_name }) + "\n"
                                + CMNUtil.StrFormat(TextData.GetText("Shop", 80603), new string[] { beforeManny.ToString(), Cosmicball.RuntimeData.GameMoney.ToString() });
                        //SE
                        SEPlayer.PlayOneShot("se_005_moneyget");
                        break;
                    default:
                        break;
                }

                string ok = TextData.GetText("System", 10105);       // OK

                // ボタンを設定
                m_Dialog.SetData(header, notice);
                m_Dialog.SetButtonText(ok);
                m_Dialog.Open();
            }

            // After the list is replaced, m_ProductId returns to 0. A handler that reads it before
            // the next tap refers to the first row.
            m_ItemList = responseData.itemList;
            m_ProductId = 0;
            CreateList(true);
        }
    }
    #endregion
}
