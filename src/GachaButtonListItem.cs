/*
 * Draws one gacha banner in a scrolling list and keeps its selection state inside the parent
 * adapter's data. OnItemShow copies the click delegate and selection number from the item data. It
 * then fills the name, end time, price and texture from the gacha data, using the single-play
 * button when one exists. OnClick asks the owner's delegate for a result and updates this item's
 * Data: a negative result takes it out of a numbered selection, a positive one gives it that
 * number, and zero makes it the only selected item. Compare puts entries with null data after the
 * others.
 */
using UnityEngine;
using ElveVia;
using System;
using Cosmicball;

/// <summary>
/// GachaPart用
/// </summary>


/// <summary>
/// ガチャボタンリストアイテムクラス.
/// </summary>
public class GachaButtonListItem : ListItemGeneric<GachaButtonListItem.Data>
{
    /// <summary>
    /// 使用するデータ.
    /// </summary>
    public struct Data
    {
        /// <summary>
        /// データ.
        /// </summary>
        public object data;

        /// <summary>
        /// 選択フラグ.
        /// </summary>
        public bool selected;

        /// <summary>
        /// 選択番号.
        /// </summary>
        public int selectNumber;

        /// <summary>
        /// ガチャデータ.
        /// </summary>
        public GachaData gachaDara;

        /// <summary>
        /// クリック時に呼ばれるデリゲート.
        /// </summary>
        public Func<int, int> onClickItem;

        /// <summary>
        /// クリック時に呼ばれるデリゲート(編集).
        /// </summary>
        public Action<UnitData> onClickEditUnit;
    }

    /// <summary>
    /// バナーボタンの名称.
    /// </summary>
    [DisplayName("ガチャ略称")]
    [SerializeField]
    private CMNUILabel m_LabelGachaName;
    /// <summary>
    /// バナー期限ラベル.
    /// </summary>
    [DisplayName("ガチャ期限")]
    [SerializeField]
    private CMNUILabel m_LabelGachaLimit;
    /// <summary>
    /// バナーボタンの価格ラベル.
    /// </summary>
    [DisplayName("価格")]
    [SerializeField]
    private CMNUILabel m_LabelPrice;
    /// <summary>
    /// バナーボタンの価格スプライト.
    /// </summary>
    [DisplayName("価格スプライト")]
    [SerializeField]
    private UISprite m_SpritePrice;
    /// <summary>
    /// 選択時オブジェクト.
    /// </summary>
    [DisplayName("選択オブジェクト")]
    [SerializeField]
    private GameObject m_ObjSelect;
    /// <summary>
    /// バナーフレームテクスチャ
    /// </summary>
    [DisplayName("ボタンテクスチャ")]
    [SerializeField]
    private UITexture m_TexButton;

    /// <summary>
    /// 自身の番号.
    /// </summary>
    private int m_Index;
    /// <summary>
    /// Clickした時に選択する(外部から呼ばれる).
    /// </summary>
    private Func<int, int> m_FuncClickItem;

    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        return;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    protected void Awake()
    {

    }

    /// <summary>
    /// アイテムが表示された時.
    /// </summary>
    /// <param name="index">インデックス.</param>
    /// <param name="item">表示する物.</param>
    protected override void OnItemShow(int index, Data item)
    {
        // データ設定
        m_FuncClickItem = item.onClickItem;
        // m_Index holds the selection number from the data, not the list position; OnClick passes
        // it to m_FuncClickItem.
        m_Index = item.selectNumber;
        if (item.gachaDara.available_button == null)
        {
            // Items without button data show only the name, selection and texture.
            m_LabelGachaName.SafeText(item.gachaDara.gacha_name);
            m_LabelGachaLimit.SafeText(string.Empty);
            m_LabelPrice.SafeText(string.Empty);
            m_SpritePrice.gameObject.SafeActive(false);
            m_ObjSelect.SafeActive(item.selected);
            AppUtil.ChangeGachaButtonTexture(m_TexButton, item.gachaDara.resource);
            // Returning here skips the end-time parse and the price switch, which both need a
            // button.
            return;
        }

        // 無料有り無しで使用ボタン変更
        Cosmicball.GachaData.GachaButton button = item.gachaDara.available_button[0];
        // The first button is the fallback; the first one whose play_count_max is 1 replaces it,
        // so a single-play button decides the price shown.
        foreach (Cosmicball.GachaData.GachaButton temp in item.gachaDara.available_button)
        {
            if (temp.play_count_max == 1)
            {
                button = temp;
                break;
            }
        }
        ItemData itemdata = button.item;

        // ガチャ名称.
        m_LabelGachaName.SafeText(item.gachaDara.gacha_name);
        // valid_to must match the exact pattern yyyy-MM-dd HH:mm:ss, or DateTime.ParseExact throws
        // FormatException; a null provider means the current culture. The time is shown as
        // month/day hour:minute.
        if (!string.IsNullOrEmpty(item.gachaDara.valid_to))
        {
            string format = "yyyy-MM-dd HH:mm:ss";
            DateTime dtTmp = DateTime.ParseExact(item.gachaDara.valid_to, format, null);
            m_LabelGachaLimit.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50800), dtTmp.ToString("MM/dd HH:mm")));
        }
        else
        {
            // Here valid_to is null or empty, so the limit label gets that value and shows
            // nothing.
            m_LabelGachaLimit.SafeText(item.gachaDara.valid_to);
        }
        // 価格
        switch (itemdata.category)
        {
            case (int)AppDefine.ItemCategory.eFreeGameMoney:
            case (int)AppDefine.ItemCategory.eChargeGameMoney:
            case (int)AppDefine.ItemCategory.eExchangeMoney:
            case (int)AppDefine.ItemCategory.ePossession:

                // For these four categories the label shows has_num, the amount of the paying item
                // held, and the sprite takes the item's resource name.
                m_LabelPrice.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50102), button.has_num.ToString()));
                m_SpritePrice.gameObject.SafeActive(false);
                m_SpritePrice.gameObject.SafeActive(true);
                m_SpritePrice.spriteName = itemdata.resource;
                break;
            // Every other category, the stone categories included, shows no price and hides the
            // sprite.
            default:
                m_LabelPrice.SafeText(string.Empty);
                m_SpritePrice.gameObject.SafeActive(false);
                break;
        }
        m_ObjSelect.SafeActive(item.selected);
        AppUtil.ChangeGachaButtonTexture(m_TexButton, item.gachaDara.resource);
    }

    /// <summary>
    /// アイテムが隠された時.
    /// </summary>
    /// <param name="index">インデックス.</param>
    /// <param name="item">表示する物.</param>
    protected override void OnItemHide(int index, Data item)
    {
    }

    /// <summary>
    /// アイテムが破棄された時.
    /// </summary>
    /// <param name="index">インデックス.</param>
    /// <param name="item">表示する物.</param>
    protected override void OnItemRelease(int index, Data item)
    {
    }


    /// <summary>
    /// 自身の要素を選択し、それ以外の選択を解除する.
    /// </summary>
    /// <param name="selected"></param>
    private void SelectedItem(bool selected)
    {
        // Data is a struct, so each entry read from the adapter is a copy, and changing selected
        // only takes effect once it is written back through the indexer at the end of the loop.
        // The entry at itemIndex gets the given flag and every other entry is cleared.
        for (int i = 0, size = parentAdapter.ItemCount; i < size; ++i)
        {
            GachaButtonListItem.Data data = (GachaButtonListItem.Data)parentAdapter[i];
            if (i == itemIndex)
            {
                data.selected = selected;
            }
            else
            {
                data.selected = false;
            }
            parentAdapter[i] = data;
        }
    }

    /// <summary>
    /// 選択したアイテムをセットする.
    /// </summary>
    private void OnClick()
    {
        // With no delegate set, a click changes nothing.
        if (m_FuncClickItem != null)
        {
            int n = m_FuncClickItem.Invoke(m_Index);

            // 削除
            GachaButtonListItem.Data data = this.ItemData;
            if (n < 0)
            {
                // Selected items numbered above this one move down by one, so the numbers stay
                // consecutive; e.g. with items 1, 2 and 3 selected, removing 2 turns 3 into 2 and
                // leaves 1 as it is.
                int count = parentAdapter.ItemCount;
                for (int i = 0; i < count; ++i)
                {
                    GachaButtonListItem.Data dt = (GachaButtonListItem.Data)parentAdapter[i];
                    if (dt.selected && dt.selectNumber > data.selectNumber)
                    {
                        dt.selectNumber = dt.selectNumber - 1;
                        parentAdapter[i] = dt;
                    }
                }

                // This item leaves the selection with number -1, and the changed copy is assigned
                // back to ItemData.
                data.selected = false;
                data.selectNumber = -1;
                this.ItemData = data;
            }
            else if (n > 0)
            {
                // Sets rather than toggles, so a positive result always leaves the item selected
                // with the new number.
                data.selected = true;
                data.selectNumber = n;
                this.ItemData = data;
            }
            else
            {
                // 前に選んでいたものを解除
                this.SelectedItem(true);
            }
        }
    }

    /// <summary>
    /// SortWithでのソートで呼ばれるデリゲート用(継承).
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static int Compare(Data x, Data y)
    {
        int xv = 0;
        int yv = 0;

        // Entries without data go to the back.
        if (x.data == null || y.data == null)
        {
            // Two null entries compare equal; otherwise the null side sorts after, e.g. x null and
            // y not null returns 1.
            if (x.data == y.data) return 0;
            return (x.data == null) ? 1 : -1;
        }

        bool descending = true;
        if (descending)
        {
            if (xv < yv) return -1;
            if (xv > yv) return 1;
        }
        else
        {
            if (xv < yv) return 1;
            if (xv > yv) return -1;
        }
        return 0;
    }
}
