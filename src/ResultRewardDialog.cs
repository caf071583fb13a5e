/*
 * Shows one reward item with its icon, a name-and-count line, a title chosen by reason and a
 * warning. Clicking close shuts the window and then calls the callback given to SetData.
 */
using UnityEngine;
using System;
using System.ComponentModel;

public class ResultRewardDialog : WindowBase
{
	[SerializeField][DisplayName("タイトル")]private CMNUILabel	m_LabelTitle;
	[SerializeField][DisplayName("表示アイテム")]	UISprite	m_SpriteItem;
	[SerializeField][DisplayName("アイテム説明")]
	public	CMNUILabel		m_LabelItem;
	[SerializeField][DisplayName("警告")]
	public	CMNUILabel		m_LabelWarning;
	private	Action			m_FuncButton;


	/**********************************************************************/
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// Relabels the linked object only when it has a CmnButton.
		CmnButton slider = param.gmo.GetComponent<CmnButton>();
		if (slider != null) { slider.SetText(ElveVia.TextData.GetText("System", 10105)); }
	}
	/**********************************************************************/
	/**
	 * アイテムのデータをセットする.
	 */
	public void SetData(Cosmicball.ItemData _item, Action _func, AppDefine.EResultReasonType reasonType)
	{
		// A null item returns before anything is stored, so the earlier callback and labels
		// remain.
		if(_item == null){ return; }
		m_FuncButton		= _func;
		if(_item.category == 102){
			m_SpriteItem.spriteName = "Icon_Money";
		}else{
			m_SpriteItem.spriteName	= _item.resource;
		}
		m_LabelItem.SafeText(CMNUtil.StrFormat(ElveVia.TextData.GetText("Result", 71103), new string[] { _item.name, _item.num.ToString() }));
		switch(reasonType){
		// Any other reason keeps whatever title text the label already has.
		case AppDefine.EResultReasonType.FreeReward		: m_LabelTitle.SafeText(ElveVia.TextData.GetText("Result", 71602));	break;
		case AppDefine.EResultReasonType.MoneyReward	: m_LabelTitle.SafeText(ElveVia.TextData.GetText("Result", 71603));	break;
		}
		m_LabelWarning.SafeText(ElveVia.TextData.GetText("Result", 71101));
	}

	public void OnClickButtonClose()
	{
		// The window closes before the callback runs.
		Close(false);
		if (m_FuncButton != null) { m_FuncButton(); }
	}
}
