/*
 * Sells soul-event tickets. SetData shows the ticket count and keeps only shop products of
 * category 912 whose item ID matches the event's ticket item. It fills the list adapter and shows
 * the empty marker when nothing matches. A row click checks the holding limit, then asks for
 * confirmation, then checks the right currency. The purchase request locks input, and the response
 * updates the runtime currencies and the local ticket count before the result dialog opens.
 * m_ItemList indices match adapter rows, and the TicketNum property keeps the label in step with
 * m_TicketNum.
 */
using ElveVia;
using System.Collections.Generic;
using UnityEngine;

public class ColosseumSoulEventTicketListController : AppWindowBase
{
    [DisplayNameAttribute("所持チケット数ラベル")]
    [SerializeField]
    private CMNUILabel m_TicketNumLabel;
    [DisplayNameAttribute("ListItemAdapter")]
    [SerializeField]
    private ListItemAdapter m_Adapter;
    [DisplayNameAttribute("リストが空のときの表示")]
    [SerializeField]
    private GameObject m_EmptyObj;

    /// <summary>
    /// Rebuilt on each SetData; row indexes passed to OnClickButtonItemList index into this list.
    /// </summary>
    private List<Cosmicball.ShopStoreProduct> m_ItemList;
    /// <summary>
    /// Local mirror of held tickets, raised after each successful purchase instead of being
    /// reloaded from the server.
    /// </summary>
    private int m_TicketNum;
    private AppDialog m_ConfirmDialog;
    private AppDialog m_PossessOverDialog;
    private AppDialog m_ResultDialog;

    /// <summary>
    /// Always assign through this property so the label text follows the value.
    /// </summary>
    private int TicketNum
    {
        get
        {
            return m_TicketNum;
        }
        set
        {
            m_TicketNum = value;
            m_TicketNumLabel.SafeText(CMNUtil.StrFormat(TextData.GetText("Colosseum", 40700), m_TicketNum.ToString()));
        }
    }

    public void SetData(ColosseumScene.ColosseumSeverData data, ColosseumScene.ColosseumCtrlParam param)
    {
        SettingWidget(TextData.GetText("Caption", 400506), string.Empty);

        var soul_data = data.eventData.soul_data;
        TicketNum = soul_data.have_ticket_num;

        // リスト
        if (null != m_Adapter)
        {
            // Cleared before rebuilding so a repeated SetData does not duplicate rows.
            m_Adapter.Clear();
            m_ItemList = new List<Cosmicball.ShopStoreProduct>();
            foreach (var item in soul_data.shop_item_list)
            {
                if (912 == item.item_category && soul_data.ticket_item_id == item.item_id)
                {
                    m_ItemList.Add(item);
                }
            }
            var num = m_ItemList.Count;
            if (0 < num)
            {
                // Each row starts in item-shop mode and switches to soul-shop mode when its cost
                // resource is soul-based.
                var datum = new GoodsListItem.Data[num];
                for (int i = 0; i < num; i++)
                {
                    datum[i].storeProduct = m_ItemList[i];
                    datum[i].shopMode = GoodsListController.SHOP_MODE.ITEM_SHOP;
                    datum[i].onClickFunction = OnClickButtonItemList;
                    if (IsSoulProduct(datum[i].storeProduct))
                    {
                        datum[i].shopMode = GoodsListController.SHOP_MODE.SOUL_SHOP;
                    }
                }
                m_Adapter.Create(datum);
            }

            // Shown only when no product matched; with no adapter this marker is left unchanged.
            m_EmptyObj.SafeActive(0 >= num);
        }
    }

    private void OnClickButtonItemList(int index)
    {
        // Indexes at or past the list end are ignored.
        if(index >= m_ItemList.Count)
        {
            return;
        }
        var item = m_ItemList[index];
        // Example: holding 8 with a 3-ticket pack and a maximum of 10 gives 11 > 10, so the limit
        // dialog opens; holding 7 gives exactly 10 and goes on to confirmation.
        if (m_TicketNum + item.num > item.item_num_max)
        {
            if (null == m_PossessOverDialog)
            {
                // Dialogs are created on first use under the 2D camera's "Panel" child, or with no
                // parent when there is no camera, and are then reused.
                var camera = SceneBase.Instance.Camera2D();
                m_PossessOverDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "ItemDialog", (camera != null) ? camera.transform.Find("Panel") : null);
            }
            if (null != m_PossessOverDialog)
            {
                var title = TextData.GetText("Colosseum", 40732);
                var message1 = CMNUtil.StrFormat(TextData.GetText("Colosseum", 40733), item.item_num_max.ToString());
                var message2 = CMNUtil.StrFormat(TextData.GetText("Colosseum", 40734), item.item_num_max.ToString());
                m_PossessOverDialog.SetData(title, message1, message2, null);
                m_PossessOverDialog.SetButtonText(TextData.GetText("System", 10105), null);
                m_PossessOverDialog.SetAlignment(NGUIText.Alignment.Center);
                m_PossessOverDialog.Open();
            }
        } else
        {
            if (null == m_ConfirmDialog)
            {
                var camera = SceneBase.Instance.Camera2D();
                m_ConfirmDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ItemDialog", (camera != null) ? camera.transform.Find("Panel") : null);
            }
            if (null != m_ConfirmDialog)
            {
                var title = TextData.GetText("Shop", 80500);
                // The current count appears as the before-purchase value in the confirmation text.
                int beforeNum = (m_TicketNum);
                var message = CMNUtil.StrFormat(TextData.GetText("Shop", 80505), item.cost_name, item.price.ToString());
                message += "\n" + CMNUtil.StrFormat(TextData.GetText("Shop", 80515), string.Empty, item.confirm_text, item.num.ToString());
                message += "\n" + "\n" + CMNUtil.StrFormat(TextData.GetText("System", 10400), beforeNum.ToString());
                var button1 = TextData.GetText("System", 10101);
                var button2 = TextData.GetText("System", 10102);
                m_ConfirmDialog.SetData(title, message, null);
                m_ConfirmDialog.SetButtonText(button1, button2);
                m_ConfirmDialog.SetAlignment(NGUIText.Alignment.Center);
                // The product is captured in the closure, and the handler clears itself so it runs
                // once per open.
                m_ConfirmDialog.ButtonFunction = (btn =>
                {
                    m_ConfirmDialog.ButtonFunction = null;

                    OnClickConfirmDialogButton(btn, item);
                });
                m_ConfirmDialog.Open();
            }
        }
    }

    private void OnClickConfirmDialogButton(int btn, Cosmicball.ShopStoreProduct item)
    {
        // Only button index 1 buys. Soul-cost products are checked against ExchangeMoney and
        // others against RealMoney; a shortfall opens the matching dialog and sends no request.
        if (btn == 1)
        {
            bool isStart = false;
            if (IsSoulProduct(item))
            {
                if (Cosmicball.RuntimeData.ExchangeMoney < item.price)
                {
                    AppUtil.OpenDialogShortOfExchangeMoney();
                }
                else
                {
                    isStart = true;
                }
            }
            else
            {
                if (Cosmicball.RuntimeData.RealMoney < item.price)
                {
                    AppUtil.OpenDialogShortOfRealMoney();
                }
                else
                {
                    isStart = true;
                }
            }
            if (isStart)
            {
                RequestShopBuyProduct(item);
            }
        }
    }

    private void RequestShopBuyProduct(Cosmicball.ShopStoreProduct item)
    {
        var appScene = SceneBase.Instance as AppScene;
        // Input stays locked until ResponseShopBuyProduct, which unlocks first whatever the
        // outcome.
        appScene.LockInput();
        var requestData_ShopBuyProduct = new RequestData_ShopBuyProduct();
        requestData_ShopBuyProduct.shop_schedule_id = item.shop_schedule_id;
        requestData_ShopBuyProduct.shop_payment_id = item.shop_payment_id;
        // Each purchase always buys exactly one unit of the product with shop type 4.
        requestData_ShopBuyProduct.buy_num = 1;
        requestData_ShopBuyProduct.shop_type = 4;
        HttpRequestManager.Request(HttpRequestDefine.SHOP_BUY_PRODUCT, requestData_ShopBuyProduct, delegate (HttpMsgPackRequest response)
        {
            ResponseShopBuyProduct(response, item);
        });
    }

    private void ResponseShopBuyProduct(HttpMsgPackRequest response, Cosmicball.ShopStoreProduct item)
    {
        var appScene = SceneBase.Instance as AppScene;
        appScene.UnLockInput();

        // On failure only the input unlock happens here.
        if (response.isSuccess)
        {
            var responseData_ShopBuyProduct = response.GetResponseData<ResponseData_ShopBuyProduct>();
            // A maintenance message stops the flow before any currency or ticket update.
            if (!string.IsNullOrEmpty(responseData_ShopBuyProduct.maintenance_text))
            {
                AppUtil.OpenDialogShopMaintenance(responseData_ShopBuyProduct.maintenance_text);
                return;
            }
            // Old balances are kept so the result text can show before and after values.
            var game_money = Cosmicball.RuntimeData.GameMoney;
            var exchange_money = Cosmicball.RuntimeData.ExchangeMoney;
            var real_money = Cosmicball.RuntimeData.RealMoney;
            Cosmicball.RuntimeData.GameMoney = responseData_ShopBuyProduct.user_data.game_money;
            Cosmicball.RuntimeData.RealMoney = responseData_ShopBuyProduct.vmoney_data.vmoney_total;
            Cosmicball.RuntimeData.ExchangeMoney = responseData_ShopBuyProduct.user_data.exchange_money;
            // Spend is tracked only for non-soul products and only when the app reports master
            // mode.
            if (!IsSoulProduct(item) && AppSystem.Instance != null && AppSystem.Instance.CheckMasterMode())
            {
                MetapsAnalyticsScript.TrackSpend("crystal", "EventSoul", item.price);
            }

            if (null == m_ResultDialog)
            {
                var camera = SceneBase.Instance.Camera2D();
                m_ResultDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog", (camera != null) ? camera.transform.Find("Panel") : null);
            }
            if (null != m_ResultDialog)
            {
                string title = TextData.GetText("Shop", 80604);
                string message = CMNUtil.StrFormat(TextData.GetText("Shop", 80600), responseData_ShopBuyProduct.buy_product_title);
                string message2 = string.Empty;
                if (IsSoulProduct(item))
                {
                    // Example: exchange money going from 500 to 300 shows both numbers in this
                    // line.
                    message2 += "\n" + CMNUtil.StrFormat(TextData.GetText("System", 10406), exchange_money.ToString(), Cosmicball.RuntimeData.ExchangeMoney.ToString());
                } else
                {
                    message2 += "\n" + CMNUtil.StrFormat(TextData.GetText("System", 10404), real_money.ToString(), Cosmicball.RuntimeData.RealMoney.ToString());
                }
                // Raised by the pack size, e.g. 4 held plus a 3-ticket pack shows 7; the setter
                // updates the label.
                TicketNum += item.num;
                SEPlayer.PlayOneShot("se_005_moneyget", 1f, 1f);

                string btnName = TextData.GetText("System", 10105);
                m_ResultDialog.SetData(title, message, message2, null);
                m_ResultDialog.SetButtonText(btnName, null);
                m_ResultDialog.Open();
            }
        }
    }

    /// <summary>
    /// ソウル欠片が手に入る商品かどうかを判定
    /// </summary>
    private bool IsSoulProduct(Cosmicball.ShopStoreProduct item)
    {
        // A null or empty cost resource counts as non-soul; otherwise the test is a case-sensitive
        // "Soul" prefix.
        if (string.IsNullOrEmpty(item.resource_cost))
        {
            return false;
        }

        return item.resource_cost.StartsWith("Soul");
    }
}
