/*
 * Shows the cost side of a limit break for one unit: the game money cost, an icon for each
 * required material with its held count, and either the note or the maximum-reached label. SetData
 * chooses between a cleared state (no unit, no limit-break info, or already at max) and a filled
 * state. SetData reads m_ItemIconList.Count directly, so ReceiveLinkPrefabItemkIcon has to fill
 * the list before SetData runs.
 */
using UnityEngine;
using System.Collections.Generic;

using Cosmicball;
using ElveVia;

public class UnitLimitBreakMixMaterialContents : CMNBehaviour
{
	[SerializeField][DisplayName("消費金額")]
	GroupLabel m_GroupUseMoney = null;

	[SerializeField][DisplayName("注意事項")]
	CMNUILabel m_LabelNote = null;

	[SerializeField][DisplayName("レベルが上限まで行きました")]
	CMNUILabel m_LabelLimitBreakMax = null;
	
	/// <summary>
	/// A fixed pool of icons from the linked prefab; slots beyond the required items are cleared
	/// with null and zero counts.
	/// </summary>
	List<ClubHouseItemIcon> m_ItemIconList = null;
	
	void Start()
	{
		if(m_LabelNote != null)
		{
			m_LabelNote.text = TextData.GetText("ClubHouse", 33004);
		}
	
		if(m_LabelLimitBreakMax != null)
		{
			m_LabelLimitBreakMax.text = TextData.GetText("ClubHouse", 33022);
		}
	}
	
	public void SetData(UnitData srcUnit)
	{
		//所持素材マスターからクリア用に0で設定
		if(srcUnit == null
		   || srcUnit.limit_break_info == null
		   || srcUnit.IsLimitBreakMax)
		{
			for(int idx = 0;idx < m_ItemIconList.Count;idx ++)
			{
				m_ItemIconList[idx].SetData(null,0,0);
			}
			// The colour is reset before zeroing, so a red left over from an earlier unit does not
			// carry into the cleared state.
			m_GroupUseMoney.ResetValueColor();
			m_GroupUseMoney.SetData(TextData.GetText("Param", 301204), 0, 0);
			
			// 注意書き.
			if (m_LabelNote != null)
			{
				m_LabelNote.gameObject.SetActive(false);
			}

			// 限界突破最大テキスト.
			if (m_LabelLimitBreakMax != null)
			{
				m_LabelLimitBreakMax.gameObject.SetActive(true);
			}

		}else
		{
			// 注意書き.
			if (m_LabelNote != null)
			{
				m_LabelNote.gameObject.SetActive(true);
			}
			
			// 限界突破最大テキスト.
			if (m_LabelLimitBreakMax != null)
			{
				m_LabelLimitBreakMax.gameObject.SetActive(false);
			}
			
			UnitLimitBreakMaterialInfo info = srcUnit.limit_break_info;
			
			//所持金が足りなければ赤字表示
			if(RuntimeData.GameMoney < info.gmoney_cost)
			{
				// Red marks money below the cost; for example, a cost of 3000 with 2500 held.
				// Equal amounts show the normal colour.
				m_GroupUseMoney.SetValueColor(Color.red);
			}else
			{
				m_GroupUseMoney.ResetValueColor();
			}
			//突破に使用するゲームマネー
			m_GroupUseMoney.SetData(TextData.GetText("Param", 301204), info.gmoney_cost, 0);
			
			// idx is declared outside the item loop so the clearing loop continues from the first
			// unused icon. With 2 items and 4 icons, icons 2 and 3 are cleared.
			int idx = 0;
			UnitLimitBreakMaterialInfo.ItemCost[] items = srcUnit.limit_break_info.items;
			if(items != null)
			{
				for(idx = 0;idx < items.Length;idx ++)
				{
					int haveNum = 0;
					//所持素材の一致しているものを捜す
					if(items[idx].itemData != null)
					{
						// haveNum stays 0 when an item cost has no itemData.
						haveNum = items[idx].itemData.num;
					}
					m_ItemIconList[idx].SetData(items[idx].itemData,items[idx].num,haveNum);
				}
			}
			for(;idx < m_ItemIconList.Count;idx ++)
			{
				//所持素材マスターからクリア用に0で設定
				m_ItemIconList[idx].SetData(null,0,0);
			}
		}
	}

	/// <summary>
	/// アイテム部分生成.
	/// </summary>
	public void ReceiveLinkPrefabItemkIcon(LinkPrefab.SendParam param)
	{
		if (param.SetComponentToList<ClubHouseItemIcon>(ref m_ItemIconList))
		{
		}
	}
	
}
