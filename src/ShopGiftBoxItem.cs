/*
 * Shows one gift box item slot: a reward gadget for the item and a label for its quantity, both
 * filled by SetData.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;

public class ShopGiftBoxItem : CMNBehaviour
{
	[SerializeField, DisplayName("購入個数")] private CMNUILabel m_LabelNum;

	private RewardGadget m_RewardGadget;

	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		param.SetComponentToObject(ref m_RewardGadget);
	}

	public void SetData(ShopGiftBoxItemData item)
	{
		if(m_RewardGadget != null)
		{
			// The display is picked by priority: unit data with rarity first, then emblem data
			// with level, then the item record itself.
			if(item.unit_data != null)			{m_RewardGadget.SetData(item.unit_data,		RewardGadget.ViewContent.Rarity,	true);}
			else if(item.emblem_data != null)	{m_RewardGadget.SetData(item.emblem_data,		RewardGadget.ViewContent.Level,		true);}
			else								{m_RewardGadget.SetData(item,					RewardGadget.ViewContent.Level,		true);}
		}

		// Stamina recovery items show no quantity.
		if(item.category == (int)AppDefine.ItemCategory.eRecoverStamina)//スタミナ回復
		{
			m_LabelNum.SafeText(string.Empty);
		}
		else
		{
			m_LabelNum.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50303), new string[]{item.num.ToString()}));
		}
	}
}
