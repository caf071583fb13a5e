/*
 * Fills one row of a goods list from a ShopStoreProduct and forwards taps on that row. The list
 * base calls OnItemShow with the row index and a Data bundle. The method keeps the index, the tap
 * callback and the product in fields, then sets the title, picture, price, limit, period and VIP
 * bonus parts. OnClickButton later passes the stored index back through the stored callback. A
 * UnitGadget handed in through ReceiveLinkPrefab shows category 201 products instead of the
 * texture, and UnitAfterSetting is registered as its AfterSetting hook to hide parts of the icon
 * group it receives.
 */
using UnityEngine;
using Cosmicball;
using TagParam = UnitGadget.GroupIcon;

/// <summary>
/// 一覧UIアイテムクラス
/// </summary>
public class GoodsListItem : ListItemGeneric<GoodsListItem.Data>
{
    /// <summary>
    /// Per-row input: the tap callback, the product to show, and the shop mode that picks the price
    /// icon.
    /// </summary>
    public struct Data
    {
        public System.Action<int>           onClickFunction;
        public ShopStoreProduct             storeProduct;
        public GoodsListController.SHOP_MODE shopMode;
    }

    [DisplayName("タイトル")]
    [SerializeField] private CMNUILabel m_TitleLabel = null;
    [DisplayName("オブジェクト"), BeginGroup("期間")] [SerializeField] private GameObject m_ObjPeriod = null;
    [DisplayName("ラベル"), EndGroup]                [SerializeField] private CMNUILabel m_LabelPeriod = null;
    [DisplayName("オブジェクト"), BeginGroup("限定")] [SerializeField] private GameObject m_ObjLimit = null;
    [DisplayName("ラベル"), EndGroup]                [SerializeField] private CMNUILabel m_LabelLimit = null;
    [DisplayName("オブジェクト"), BeginGroup("VIPボーナス数")] [SerializeField] private GameObject m_ObjBonus = null;
    [DisplayName("ラベル"), EndGroup]                [SerializeField] private CMNUILabel m_LabelBonus = null;
    [DisplayName("価格")]                           [SerializeField] private CMNUILabel m_PriceLabel = null;
    [DisplayName("商品テクスチャ")]                 [SerializeField] private DWLoadTexture m_GoodsTecture = null;
    [DisplayName("商品スプライト")]                 [SerializeField] private UISprite m_GoodsSprite = null;

    /// <summary>
    /// Row index from the last OnItemShow; it is passed to m_ClickButtonFunction on tap.
    /// </summary>
    private int itemId;
    private System.Action<int>  m_ClickButtonFunction;
    private ShopStoreProduct    m_StoreProduct;
    /// <summary>
    /// Set only through ReceiveLinkPrefab and null until then; with no gadget, category 201 rows
    /// show no picture, since the texture and sprite are hidden for them.
    /// </summary>
    private UnitGadget          m_UnitGadget;

    public GoodsListItem() { }
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Takes the first UnitGadget on the linked object or its children, so the field becomes
        // null when there is none.
        m_UnitGadget = param.gmo.GetComponentInChildren<UnitGadget>() as UnitGadget;
    }

    protected override void OnItemShow(int index, Data item) 
    {
        // A row without a product is left as it was, so its index, callback and labels keep the
        // values of the product shown there before.
        if (item.storeProduct == null) {
            return ;
        }
        itemId = index;
        m_ClickButtonFunction = item.onClickFunction;
        m_StoreProduct = item.storeProduct;

        string title = "";
        switch(m_StoreProduct.item_category)
        {
        // The title is a text entry filled with the total num + bonus_num + bonus_vip,
        // thousands-grouped by "{0:#,0}". For example, 1000 + 200 + 50 gives "1,250".
        case 131:
        case 132:
            {
                title = CMNUtil.StrFormat(ElveVia.TextData.GetText("Shop", 81200), new string[1]{
                    string.Format("{0:#,0}", m_StoreProduct.num + m_StoreProduct.bonus_num + m_StoreProduct.bonus_vip)});
            }
            UILabelExtension.SafeText(m_TitleLabel, title);
            break;

        // Uses the same grouped total, but shown as the bare number with no surrounding text.
        case 101:
        case 102:
            {
                title = string.Format("{0:#,0}", m_StoreProduct.num + m_StoreProduct.bonus_num + m_StoreProduct.bonus_vip);
            }
            UILabelExtension.SafeText(m_TitleLabel, title);
            break;

        // All other categories show the product's own title string.
        default:
            UILabelExtension.SafeText(m_TitleLabel, m_StoreProduct.title);
            break;
        }

        if (m_StoreProduct.item_category == 201)
        {
            if (m_UnitGadget != null) {
                // The UnitData carries only resource_goods. The hook is assigned before SetData,
                // so it is in place when the gadget applies the data.
                UnitData unitData = new UnitData();
                unitData.resource = m_StoreProduct.resource_goods;
                m_UnitGadget.gameObject.SafeActive(true);
                m_UnitGadget.AfterSetting = UnitAfterSetting;
                m_UnitGadget.SetData(unitData, null, null, false);
            }
            // Both pictures are hidden so that only the unit gadget shows.
            GameObjectExtension.SafeActive(m_GoodsTecture.gameObject, false);
            GameObjectExtension.SafeActive(m_GoodsSprite.gameObject, false);
        }
        else {
            GameObjectExtension.SafeActive(m_GoodsTecture.gameObject, true);
            // The texture path is built from the same resource_goods value that category 201 hands
            // to the unit.
            m_GoodsTecture.ChangeTexture(AppUtil.GetPathItemTexture(m_StoreProduct.resource_goods));
            // m_UnitGadget is only hidden when one was linked, as in the 201 branch.
            if (m_UnitGadget != null) {
                GameObjectExtension.SafeActive(m_UnitGadget.gameObject, false);
            }
            GameObjectExtension.SafeActive(m_GoodsSprite.gameObject, false);
        }

        // With a cost resource, the price is an inline icon tag plus the raw, ungrouped price, so
        // 300 in the soul shop gives "{Icon_Soul}×300". Every other mode uses the crystal tag.
        // Without a cost resource, the price is grouped into text 81000, so 12000 appears as
        // "12,000".
        if(!string.IsNullOrEmpty(m_StoreProduct.resource_cost))
        {
            if (item.shopMode == GoodsListController.SHOP_MODE.SOUL_SHOP)
            {
                UILabelExtension.SafeText(m_PriceLabel, "{Icon_Soul}×" + m_StoreProduct.price.ToString());
            }
            else
            {
                UILabelExtension.SafeText(m_PriceLabel, "{Icon_Crystal}×" + m_StoreProduct.price.ToString());
            }
        }
        else
        {
            UILabelExtension.SafeText(m_PriceLabel, CMNUtil.StrFormat(ElveVia.TextData.GetText("Shop", 81000), new string[1]{
                string.Format("{0:#,0}", m_StoreProduct.price)}));
        }

        // The limit and period blocks appear only when their strings are non-empty. Otherwise they
        // are hidden, so a reused row drops the previous product's block.
        if(!string.IsNullOrEmpty(m_StoreProduct.limit_text))
        {
            GameObjectExtension.SafeActive(m_ObjLimit, true);
            UILabelExtension.SafeText(m_LabelLimit, m_StoreProduct.limit_text);
        }
        else
        {
            GameObjectExtension.SafeActive(m_ObjLimit, false);
        }

        if(!string.IsNullOrEmpty(m_StoreProduct.valid_to))
        {
            GameObjectExtension.SafeActive(m_ObjPeriod, true);
            // valid_to is shown exactly as received, with no date formatting.
            UILabelExtension.SafeText(m_LabelPeriod, m_StoreProduct.valid_to);
        }
        else
        {
            GameObjectExtension.SafeActive(m_ObjPeriod, false);
        }

        // VIP ボーナス表示
        if (m_StoreProduct.bonus_vip > 0)
        {
            // Reuses text entry 81200, the same entry used for titles of categories 131 and 132.
            // It is filled with bonus_vip alone and no grouping, so 1500 shows as "1500".
            GameObjectExtension.SafeActive(m_ObjBonus, true);

            UILabelExtension.SafeText(m_LabelBonus,
                CMNUtil.StrFormat(ElveVia.TextData.GetText("Shop", 81200), new string[1]{string.Format("{0}", m_StoreProduct.bonus_vip)}));
        }
        else
        {
            // A zero or negative bonus_vip hides the badge.
            GameObjectExtension.SafeActive(m_ObjBonus, false);
        }
    }

    /// <summary>
    /// No cleanup is done on hide or release; the stored fields are overwritten by the next
    /// OnItemShow.
    /// </summary>
    protected override void OnItemHide(int index, Data item) { }

    protected override void OnItemRelease(int index, Data item) { }

    /// <summary>
    /// Sets the title, texture and ungrouped price without OnItemShow's category rules.
    /// m_StoreProduct must already be set.
    /// </summary>
    private void ProductSet()
    {
        UILabelExtension.SafeText(m_TitleLabel, m_StoreProduct.title);
        m_GoodsTecture.ChangeTexture( AppUtil.GetPathItemTexture(m_StoreProduct.resource_goods) );
        UILabelExtension.SafeText(m_PriceLabel, m_StoreProduct.price.ToString());
    }

    /// <summary>
    /// Makes the same three settings as ProductSet.
    /// </summary>
    private void ItemSet()
    {
        UILabelExtension.SafeText(m_TitleLabel, m_StoreProduct.title);
        m_GoodsTecture.ChangeTexture(AppUtil.GetPathItemTexture(m_StoreProduct.resource_goods));
        UILabelExtension.SafeText(m_PriceLabel, m_StoreProduct.price.ToString());
    }

    /// <summary>
    /// Reports the stored row index to the callback, or does nothing when no callback was supplied.
    /// </summary>
    public void OnClickButton()
    {
        if (m_ClickButtonFunction != null) {
            m_ClickButtonFunction(itemId);
        }
    }


    //---------------UnitAfterSetting-------------------

    private void UnitAfterSetting(object obj)
    {
        // This is an exact type match, so an object of a type derived from TagParam is ignored.
        if (obj.GetType() == typeof(TagParam))
        {
            TagParam tagParam = (TagParam)obj;
            tagParam.spriteCondition.gameObject.SafeActive(false);              // ユニット属性
            tagParam.favoriteIcon.SafeActive(false);                                // お気に入り
            tagParam.rarity.gameObject.SafeActive(false);                       // レアリティ
            tagParam.groupLevel.gameObject.SafeActive(false);                   // レベル
            tagParam.groupCost.gameObject.SafeActive(false);                    // 配置コスト
            tagParam.spriteJob.gameObject.SafeActive(false);                    // 職業
        }
    }
}
