/*
 * A confirmation popup for choosing a club emblem. Linked prefabs supply the two button labels and
 * the reward gadget that draws the emblem. SetData stores a callback and fills the title, name,
 * message and gadget. The two buttons call the callback with 1 (decide) or 0 (cancel) and then
 * close.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;
using System;

public class ClubEditEmblemConfirmController : WindowBase
{
    /// <summary>基本</summary>
    //--------------------------------------------------------------------------------------------	
    /// <summary>タイトル</summary>
    [DisplayName("タイトル")]
    [SerializeField]
    private CMNUILabel m_uiTitle = null;

    /// <summary>称号名称</summary>
    [DisplayName("称号名称")]
    [SerializeField]
    private CMNUILabel m_uiEmblemName = null;

    /// <summary>メッセージ</summary>
    [DisplayName("メッセージ")]
    [SerializeField]
    private CMNUILabel m_uiMessage = null;

    private Action<int>                  m_ClickFunc = null;
    private RewardGadget m_RewardGadget;


	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
        // Any linked object other than the two buttons is taken as the reward gadget, so a later
        // link can replace it.
        if (param.gmo.name == "BtnLeft")
        {
            CMNUILabel[] lbs = param.gmo.GetComponentsInChildren<CMNUILabel>();
            foreach (CMNUILabel lb in lbs)
            {
                lb.SafeText(TextData.GetText("System", 10103));
            }
        }
        else if (param.gmo.name == "BtnRight")
        {
            CMNUILabel[] lbs = param.gmo.GetComponentsInChildren<CMNUILabel>();
            foreach (CMNUILabel lb in lbs)
            {
                lb.SafeText(TextData.GetText("System", 10133));
            }
        }
        else
		{
            // Item
            m_RewardGadget = param.gmo.GetComponent<RewardGadget>();
		}
	}

    /// <summary>
    /// データの設定
    /// </summary>
    public void SetData(EmblemData item , Action<int> clickFunc)
    {
        // The callback is replaced on each call, so only the latest opener is notified.
        m_ClickFunc = clickFunc;

        m_uiTitle.SafeText(TextData.GetText("ClubHouse", 32310));
        m_uiEmblemName.SafeText(item.name);
        m_uiMessage.SafeText(item.emblem_message);
        // m_RewardGadget must have been captured by ReceiveLinkPrefab before this call.
        m_RewardGadget.SetData(item, RewardGadget.ViewContent.Level, false);
    }

    /// <summary>
	/// [UI Button] 決定.[OnClick]
	/// </summary>
	public void OnClickButton_Decide()
	{
        if(m_ClickFunc != null)
        {
            // The callback runs before Close, so it can act while the popup is still open.
            m_ClickFunc(1);
        }
		Close(false);
    }

    /// <summary>
    /// [UI Button] キャンセル.[OnClick]
    /// </summary>
	public void OnClickButton_Cancel()
	{
        if (m_ClickFunc != null)
        {
            m_ClickFunc(0);
        }
        Close(false);
	}
}
