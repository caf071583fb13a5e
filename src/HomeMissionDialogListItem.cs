/*
 * Renders one reward row in the mission dialog. OnItemShow picks which part of the reward entry to
 * read by its category, then fills the reward gadget and a label with the name and amount. The
 * gadget comes from CreateRewardLinkPrefab, which has to run before any row is shown.
 */
using Cosmicball;
using ElveVia;
using UnityEngine;

/// <summary>
/// ホーム画面で使用するミッションダイアログのアイテムクラス.
/// </summary>
public class HomeMissionDialogListItem : ListItemGeneric<HomeMissionDialogListItem.Data>
{
	public struct Data
	{
		public MissionRewardData itemData;
	}
	
	/// <summary>
	/// アイテムラベル.
	/// </summary>
	[SerializeField, DisplayName("アイテムラベル")]
	private CMNUILabel m_ItemLabel;
	
	/// <summary>
	/// リワードガジェット.
	/// </summary>
	private RewardGadget m_Reward;
	
	/// <summary>
	/// リワードリンクプレハブ作成.
	/// </summary>
	public void CreateRewardLinkPrefab(LinkPrefab.SendParam param)
	{
		m_Reward = param.gmo.GetComponentInChildren<RewardGadget>();
	}

	//アイテムを表示する時に呼び出される.
	protected override void OnItemShow(int index, Data data)
	{
		// A stored amount of 0 is shown as 1, while num 5 shows 5.
		int getNumber = (data.itemData.num != 0) ? data.itemData.num : 1;
		
		// The listed categories and the default branch do the same thing with the entry's
		// top-level fields.
		switch (data.itemData.category) {
		case 101:
		case 102:
		case 131:
		case 132:
		case 301:
		case 302:
		case 121:
		case 501:
			m_Reward.SetData(data.itemData, RewardGadget.ViewContent.Face);
			
			m_ItemLabel.SafeText(TextData.GetText("Home", 61101).StrFormat(data.itemData.name, string.Format("{0:#,0}", getNumber)));
			
			break;
		// エンブレム
		case 401:
			// Category 401 takes its name and amount from emblem_data, with the same rule that
			// shows 0 as 1.
			Cosmicball.EmblemData emblemData = data.itemData.emblem_data;

			int emblemgetNumber = (emblemData.num != 0) ? emblemData.num : 1;
			m_Reward.SetData(emblemData, RewardGadget.ViewContent.Face);
			
			m_ItemLabel.SafeText(TextData.GetText("Home", 61101).StrFormat(emblemData.name, string.Format("{0:#,0}", emblemgetNumber)));

			break;
		//ユニット
		case 200:
		case 201:
			// Categories 200 and 201 read unit_data and use a different text that also takes the
			// unit's rarity name.
			UnitData unitData = data.itemData.unit_data;
			int unitgetNumber = (unitData.num != 0) ? unitData.num : 1;
			m_Reward.SetData(unitData, RewardGadget.ViewContent.Face);
			
			m_ItemLabel.SafeText(TextData.GetText("Home", 61100).StrFormat(AppUtil.GetUnitRarityName(unitData.rarity), unitData.name, string.Format("{0:#,0}", unitgetNumber)));
			
			break;
		default:
			
			m_Reward.SetData(data.itemData, RewardGadget.ViewContent.Face);
			
			m_ItemLabel.SafeText(TextData.GetText("Home", 61101).StrFormat(data.itemData.name, string.Format("{0:#,0}", getNumber)));
			break;
		}
	}
	
	//アイテムが非アクティブになる時に呼び出される.
	protected override void OnItemHide(int index, Data item)
	{
	}
	
	//アイテムが破棄される時に呼び出される.
	protected override void OnItemRelease(int index, Data item)
	{
	}
}
