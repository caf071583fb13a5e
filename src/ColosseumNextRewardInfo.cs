/*
 * Shows the points needed for the next colosseum reward and that reward's item. It switches
 * between a complete and an incomplete display, fills the labels and passes the item to a
 * RewardGadget captured by the link callback.
 */
using ElveVia;
using UnityEngine;
using Cosmicball;

/// <summary>
/// 次の報酬情報の表示
/// </summary>
public class ColosseumNextRewardInfo : CMNBehaviour
{

    /// <summary>
    /// 次報酬が存在しない時
    /// </summary>
    [SerializeField] [DisplayNameAttribute("次の報酬がない時の表示")] GameObject m_CompleteObj;
    /// <summary>
    /// 次報酬が存在する時
    /// </summary>
    [SerializeField] [DisplayNameAttribute("次の報酬がある時の表示")] GameObject m_IncompleteObj;
    /// <summary>
    /// 次報酬必要ポイント
    /// </summary>
    [SerializeField] [DisplayNameAttribute("NEXTポイントラベル")] CMNUILabel m_NextPointLabel;
    /// <summary>
    /// 報酬名
    /// </summary>
    [SerializeField] [DisplayNameAttribute("アイテム名ラベル")] CMNUILabel m_ItemNameLabel;
    /// <summary>
    /// 報酬の個数
    /// </summary>
    [SerializeField] [DisplayNameAttribute("個数ラベル")] CMNUILabel m_ItemNumLabel;

    /// <summary>
    /// 報酬アイテムアイコン
    /// </summary>
    RewardGadget m_ItemIcon;

    /// <summary>
    /// Keeps the RewardGadget from the linked object when it has one; until then SetData does not
    /// set an icon.
    /// </summary>
    public void NotifyCreateLinkPrefab(LinkPrefab.SendParam param)
    {
        RewardGadget comp = param.gmo.GetComponent<RewardGadget>();
        if (null != comp)
        {
            this.m_ItemIcon = comp;
        }
    }

    /// <summary>
    /// データ設定
    /// </summary>
    /// <param name="nextPoint">next報酬までの必要得点</param>
    /// <param name="item">報酬アイテムのデータ</param>
    public void SetData(int nextPoint, ItemData item)
    {
        // Zero or negative points count as no next reward. The point label is still filled either
        // way.
        bool isNextRewardNone = nextPoint <= 0;
        GameObjectExtension.SafeActive(m_CompleteObj, isNextRewardNone);
        GameObjectExtension.SafeActive(m_IncompleteObj, !isNextRewardNone);

        // ポイントラベル
        // {0}ポイント
        UILabelExtension.SafeText(m_NextPointLabel, CMNUtil.StrFormat(TextData.GetText("Colosseum", 40410), nextPoint.ToString()));

        // With a null item, the name, count and icon keep whatever they last showed.
        if (item != null)
        {
            // アイテム名
            UILabelExtension.SafeText(m_ItemNameLabel, item.name);
            // {0}個
            UILabelExtension.SafeText(m_ItemNumLabel, CMNUtil.StrFormat(TextData.GetText("Colosseum", 40502), item.num.ToString()));

            // アイコン
            if (null != this.m_ItemIcon)
            {
                // Shows the item on the gadget using its Level view.
                this.m_ItemIcon.SetData(item, RewardGadget.ViewContent.Level);
            }
        }
    }
}
