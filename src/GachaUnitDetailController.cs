/*
 * Runs the unit detail window shown after a gacha draw. ReceiveLinkPrefab collects tab buttons and
 * skill gadgets as linked prefabs report in and labels the OK and one-more buttons. Awake finds
 * the status and profile gadgets. SetData then fills them from the selected prize unit and shows a
 * one-time "no space" dialog when the unit box is full. Tabs 1 to 3 toggle the skill, profile and
 * description panels. The close, profile and one-more buttons either open menus through AppScene
 * or pass a play count and total price to the buy callback.
 */
using System;
using System.Collections.Generic;
using Cosmicball;
using ElveVia;
using UnityEngine;

public class GachaUnitDetailController : AppWindowBase
{
	/// <summary>
	/// Values match the tab numbers used by ReceiveLinkPrefab and OnClickButtonTab.
	/// </summary>
	private enum DetailMode
	{
		Skill = 1,
		Profile,
		Description
	}
	[DisplayName("Status")]
	[SerializeField]
	private GameObject m_ObjStatus;
	[DisplayName("Skill")]
	[SerializeField]
	private GameObject m_ObjSkill;
	[DisplayName("Profile")]
	[SerializeField]
	private GameObject m_ObjProfile;
	[DisplayName("Description")]
	[SerializeField]
	private GameObject m_ObjDescription;
	private GachaScene.GachaSeverData m_ServerData;
	private GachaScene.GachaCtrlParam m_CtrlParam;
	private UnitGadget m_UnitStatus;
	private UnitGadget m_UnitProfile;
	private List<SkillGadget> m_ListSkill = new List<SkillGadget>();
	private List<TabButton> m_ListTabButton = new List<TabButton>();
	private Action<int, int> m_FuncBuyDialog;
	private AppDialog m_ErrorDialog;
	private UnitData m_UnitData;
	/// <summary>
	/// A linked object can register as both a tab and a skill gadget. param.number becomes the tab
	/// number or the skill order used later by SetData's sort.
	/// </summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		CMNDebug.Log(param.gmo.name);
		TabButton component = param.gmo.GetComponent<TabButton>();
		if (component != null)
		{
			component.SetData(param.number, OnClickButtonTab, false);
			switch (param.number)
			{
			case 1:
				component.SetTitle(string.Empty, TextData.GetText("ClubHouse", 30300));
				break;
			case 2:
				component.SetTitle(string.Empty, TextData.GetText("ClubHouse", 30301));
				break;
			case 3:
				component.SetTitle(string.Empty, TextData.GetText("ClubHouse", 30302));
				break;
			}
			m_ListTabButton.Add(component);
		}
		SkillGadget component2 = param.gmo.GetComponent<SkillGadget>();
		if (component2 != null)
		{
			component2.Number = param.number;
			m_ListSkill.Add(component2);
		}
		if (param.gmo.name == "ButtonOK")
		{
			CMNUILabel componentInChildren = param.gmo.GetComponentInChildren<CMNUILabel>();
			UILabelExtension.SafeText(componentInChildren, TextData.GetText("System", 10100));
		}
		if (param.gmo.name == "ButtonOneMore")
		{
			CMNUILabel componentInChildren2 = param.gmo.GetComponentInChildren<CMNUILabel>();
			UILabelExtension.SafeText(componentInChildren2, TextData.GetText("Gacha", 50700));
		}
	}
	public override void Awake()
	{
		base.Awake();
		Init();
		OnClickButtonTab(1);
	}
	/// <summary>
	/// The profile object is activated first because GetComponentInChildren skips inactive children
	/// by default. Awake's OnClickButtonTab(1) then hides it again.
	/// </summary>
	private void Init()
	{
		if (m_UnitStatus == null)
		{
			m_UnitStatus = m_ObjStatus.GetComponentInChildren<UnitGadget>();
		}
		if (m_UnitProfile == null)
		{
			GameObjectExtension.SafeActive(m_ObjProfile, true);
			m_UnitProfile = m_ObjProfile.GetComponentInChildren<UnitGadget>();
		}
	}
	/// <summary>
	/// The tabs are reset to tab 1 before the early return, so the window is reset even when
	/// PlayGachaID is zero or negative and no unit is shown.
	/// </summary>
	public void SetData(GachaScene.GachaSeverData serverData, GachaScene.GachaCtrlParam ctrlParam, Action<int, int> func)
	{
		SettingWidget(TextData.GetText("Caption", 400300), string.Empty);
		foreach (TabButton current in m_ListTabButton)
		{
			current.value = (current.number == 1);
		}
		m_FuncBuyDialog = func;
		m_CtrlParam = ctrlParam;
		m_ServerData = serverData;
		OnClickButtonTab(1);
		if (RuntimeData.PlayGachaID <= 0)
		{
			return;
		}
		// With a single prize there is nothing to choose, so it becomes the selected unit.
		if (ctrlParam.prizeUnitArray.Length == 1)
		{
			ctrlParam.selectUnit = ctrlParam.prizeUnitArray[0];
		}
		m_UnitData = ctrlParam.selectUnit;
		if (m_UnitStatus != null)
		{
			m_UnitStatus.SetData(m_UnitData, null, null, false);
		}
		if (m_UnitProfile != null)
		{
			m_UnitProfile.SetData(m_UnitData, null, null, false);
		}
		if (m_UnitData != null)
		{
			// Sorting by Number makes skill slot i land on the i-th gadget. Gadgets beyond the
			// unit's slot count receive null, so 4 gadgets and 2 slots leave gadgets 3 and 4
			// empty.
			m_ListSkill.Sort((SkillGadget a, SkillGadget b) => a.Number - b.Number);
			int count = m_ListSkill.Count;
			int num = (m_UnitData.slotArray == null) ? 0 : m_UnitData.slotArray.Length;
			for (int i = 0; i < count; i++)
			{
				SkillSlotData skillData = (i < num) ? m_UnitData.slotArray[i] : null;
				m_ListSkill[i].SetData(m_UnitData.IsHelper, skillData, null);
			}
		}
		// createLackSpace lives in the shared control parameters, so the dialog appears only once
		// per that object, not on every SetData call.
		if (m_ServerData.unit_num >= m_ServerData.unit_limit && !m_CtrlParam.createLackSpace)
		{
			m_CtrlParam.createLackSpace = true;
			CreateLackSpaceDialog();
		}
	}
	public void CreateLackSpaceDialog()
	{
		// The dialog is created once under the 2D camera's "Panel" child and reused on later
		// calls.
		if (m_ErrorDialog == null)
		{
			Camera camera = ElveVia.SceneBase.Instance.Camera2D();
			m_ErrorDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "GachaDialog", (camera != null) ? camera.transform.Find("Panel") : null);
		}
		if (m_ErrorDialog != null)
		{
			string text = TextData.GetText("Gacha", 50501);
			string str = TextData.GetText("System", 10401) + string.Format("{0}/{1}", m_ServerData.unit_limit, m_ServerData.unit_limit);
			m_ErrorDialog.SetData(TextData.GetText("Gacha", 50500), text, str, null);
			m_ErrorDialog.SetButtonText(TextData.GetText("System", 10105), null);
			m_ErrorDialog.SetAlignment(NGUIText.Alignment.Left);
			m_ErrorDialog.Open();
		}
	}
	public void OnClickButtonTab(int number)
	{
		GameObjectExtension.SafeActive(m_ObjSkill, number == 1);
		GameObjectExtension.SafeActive(m_ObjProfile, number == 2);
		GameObjectExtension.SafeActive(m_ObjDescription, number == 3);
	}
	/// <summary>
	/// Multiple prizes return to menu 2; a single prize or none returns to menu 0.
	/// </summary>
	public void OnCloseButton()
	{
		AppScene appScene = SceneBase.Instance as AppScene;
		int num = (m_CtrlParam.prizeUnitArray == null) ? 0 : m_CtrlParam.prizeUnitArray.Length;
		if (num > 1)
		{
			appScene.OpenMenuAnimWait(2, true, true);
		}
		else
		{
			appScene.OpenMenuAnimWait(0, true, true);
		}
	}
	public void OnClickProfileButton()
	{
		AppScene appScene = SceneBase.Instance as AppScene;
		appScene.OpenMenuAnimWait(4, true, true);
	}
	/// <summary>
	/// Looks up the gacha schedule and button matching the last play's IDs and stops at the first
	/// match of each. Nothing is bought if either is not found.
	/// </summary>
	public void OnClickOneMoreButton()
	{
		int num = (m_ServerData.gachaArray == null) ? 0 : m_ServerData.gachaArray.Length;
		m_CtrlParam.currentGacha = null;
		for (int i = 0; i < num; i++)
		{
			if (m_ServerData.gachaArray[i].gacha_schedule_id == RuntimeData.PlayGachaID)
			{
				m_CtrlParam.currentGacha = m_ServerData.gachaArray[i];
				for (int j = 0; j < m_CtrlParam.currentGacha.available_button.Length; j++)
				{
					if (m_CtrlParam.currentGacha.available_button[j].gacha_id == RuntimeData.PlayGachaButtonID)
					{
						m_CtrlParam.currentButton = m_CtrlParam.currentGacha.available_button[j];
						break;
					}
				}
				break;
			}
		}
		if (m_CtrlParam.currentGacha == null || m_CtrlParam.currentButton == null)
		{
			return;
		}
		GachaData.GachaButton currentButton = m_CtrlParam.currentButton;
		// Plays default to 1. When more than one price is held and several prizes were drawn, the
		// count is held / price, capped at play_count_max. For example, holding 1000 at price 300
		// with max 10 gives 3 plays for 900.
		int num2 = 1;
		if (currentButton.has_num > currentButton.price && m_CtrlParam.prizeUnitArray.Length > 1)
		{
			num2 = ((currentButton.has_num / currentButton.price >= currentButton.play_count_max) ? currentButton.play_count_max : (currentButton.has_num / currentButton.price));
		}
		int arg = currentButton.price * num2;
		if (m_FuncBuyDialog != null)
		{
			m_FuncBuyDialog(num2, arg);
		}
	}
}
