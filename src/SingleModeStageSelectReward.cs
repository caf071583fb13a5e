/*
 * Shows one drop-reward row: a RewardGadget icon, bound through CreateItemRewardIcon, and a line
 * of text. A row with no item shows text 90503 and hides the background instead.
 */
using System.IO.Compression;
using ElveVia;
using UnityEngine;

/// <summary>
/// ドロップアイテムアイテム
/// </summary>
public class SingleModeStageSelectReward : ListItemGeneric<SingleModeStageSelectReward.Data>
{
	/// <summary>
	/// アイテムの表示データ管理構造体
	/// </summary>
	public struct Data
	{
		public Cosmicball.ItemData item;
	}

	[DisplayName("アイテムラベル")] [SerializeField] private CMNUILabel m_ItemLabel = null;
	[DisplayName("背景オブジェクト")] [SerializeField] private GameObject m_BgObj = null;

	private RewardGadget m_RewardGadget = null;

	public void CreateItemRewardIcon(LinkPrefab.SendParam param )
	{
		m_RewardGadget = param.gmo.GetComponentInChildren<RewardGadget>();
	}

	/// <summary>
	/// 表示通知
	/// </summary>
	protected override void OnItemShow(int index, Data item)
	{
		if (item.item == null)
		{
			UILabelExtension.SafeText(m_ItemLabel, TextData.GetText("SingleMode", 90503));
			GameObjectExtension.SafeActive(m_BgObj, false);

			return;
		} // if

		GameObjectExtension.SafeActive(m_BgObj, true);

		// The icon is filled only after CreateItemRewardIcon has run. Without it, the label is
		// still set.
		if (m_RewardGadget != null)
		{
			GameObjectExtension.SafeActive(m_RewardGadget.gameObject, true);
			m_RewardGadget.SetData( item.item, RewardGadget.ViewContent.Face, true );
		}

		// Categories 200 and 201 use format 60507, which adds the rarity name before the name and
		// count. All other categories use format 60505 with the name and count only.
		if (item.item.category != 201 && item.item.category != 200)
		{
			// The {0:#,0} pattern groups the digits of the count, so 12345 becomes 12,345 in a
			// culture that uses commas. A string such as the name passes through unchanged.
			UILabelExtension.SafeText(m_ItemLabel, CMNUtil.StrFormat(TextData.GetText("Home", 60505),
				new string[2] { string.Format("{0:#,0}", item.item.name), string.Format("{0:#,0}", item.item.num) }));
		} // if
		else
		{
			UILabelExtension.SafeText(m_ItemLabel, CMNUtil.StrFormat(TextData.GetText("Home", 60507),
					new string[3] { string.Format("{0:#,0}", AppUtil.GetUnitRarityName(item.item.rarity)), string.Format("{0:#,0}", item.item.name), string.Format("{0:#,0}", item.item.num)}));
		} // else

	} // OnItemShow()

	/// <summary>
	/// 非表示通知
	/// </summary>
	protected override void OnItemHide(int index, Data item)
	{
	} // OnItemHide()

	/// <summary>
	/// 解放通知
	/// </summary>
	protected override void OnItemRelease(int index, Data item)
	{
    } // OnItemRelease()
}
