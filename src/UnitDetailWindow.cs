/*
 * Shows one unit in a window with two tabs, status and skills. The tabs and skill gadgets are
 * gathered from prefab links in ReceiveLinkPrefab, so gadgets linked after SetData stay empty
 * until SetData runs again. SetData fills the gadgets, can reset the tab to status, and then
 * reapplies the stored m_Pickup. SetPickUpFlag matches the pickup bits against the unit's unique
 * passive slot and its first two normal passive slots, and Update keeps the HP highlight pulsing
 * each frame. The caption's back button is routed to OnClickBackButton, which picks among the
 * callbacks set from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElveVia;
using Cosmicball;

/// <summary>
/// ユニット詳細ウィンドウ(ステータス・スキル).
/// 開き方(EControllMode)でボタンの出し方と戻り方を変え、合成結果などで上がった項目を強調表示する.
/// </summary>
public class UnitDetailWindow : AppWindowBase
{
	/// <summary>
	/// どこから開いたか
	/// </summary>
	public enum EControllMode
	{
		FromEditView,	// 編成・カタログから
		BattleLog,		// バトルログから
		FriendUnit,		// フレンド(助っ人)のユニット
		GachaPlay,		// ガチャ結果から(もう一度引ける)
		GachaBack,		// ガチャ結果から(戻るだけ)
		WebView,		// WebViewのリンクから
	}

	/// <summary>
	/// 強調表示する項目(組み合わせ可)
	/// </summary>
	[Flags]
	public enum EStatusPickupOutput
	{
		/// <summary>
		/// Flags combine. For example, HP | UniqueSkill is 3, and Nothing (0) clears every
		/// highlight.
		/// </summary>
		Nothing			= 0,
		HP				= 1 << 0,
		UniqueSkill		= 1 << 1,
		NormalSkill01	= 1 << 2,
		NormalSkill02	= 1 << 3,
	}

	[DisplayName("ステータス")]
	[SerializeField]
	private GameObject m_ObjStatus = null;
	[DisplayName("スキル")]
	[SerializeField]
	private GameObject m_ObjSkill = null;
	[DisplayName("もう一度ガチャボタン")]
	[SerializeField]
	private GameObject m_ObjButtonGacha = null;
	[DisplayName("強調表示の色")]
	[SerializeField]
	private Color m_PickupColor = Color.green;

	/// <summary>
	/// Found under m_ObjStatus in Awake. It stays null if that object is unset.
	/// </summary>
	private UnitGadget m_UnitStatus;
	/// <summary>
	/// Filled in ReceiveLinkPrefab in link order. SetData sorts them by Number.
	/// </summary>
	private List<SkillGadget> m_ListSkill = new List<SkillGadget>();
	private List<TabButton> m_ListTabButton = new List<TabButton>();

	private UnitData m_UnitData;
	private EControllMode m_Mode = EControllMode.FromEditView;
	private EStatusPickupOutput m_Pickup = EStatusPickupOutput.Nothing;

	private Action m_ClickGachaRedraw;
	private Action m_ClickBackToGacha;
	private Action m_ClickBackButton;
	private Action m_OnDetailClickFunc;

	/// <summary>上部の戻りボタン(ガチャ中)</summary>
	public Action ClickGachaRedraw { set { m_ClickGachaRedraw = value; } }
	/// <summary>もう一度ガチャを引く</summary>
	public Action ClickBackToGacha { set { m_ClickBackToGacha = value; } }
	/// <summary>汎用的な戻る(未設定なら履歴で戻る)</summary>
	public Action ClickBackButton { set { m_ClickBackButton = value; } }
	/// <summary>立ち絵(プロフィール)ボタン</summary>
	public Action OnDetailClickFunc { set { m_OnDetailClickFunc = value; } }

	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// タブは番号 1:ステータス 2:スキル
		TabButton tab = param.gmo.GetComponent<TabButton>();
		if (tab != null)
		{
			tab.SetData(param.number, OnClickButtonTab, false);
			m_ListTabButton.Add(tab);
		}

		SkillGadget skill = param.gmo.GetComponent<SkillGadget>();
		if (skill != null)
		{
			skill.Number = param.number;
			m_ListSkill.Add(skill);
		}
	}

	public override void Awake()
	{
		base.Awake();
		if (m_ObjStatus != null)
		{
			m_UnitStatus = m_ObjStatus.GetComponentInChildren<UnitGadget>();
		}
	}

	private void Update()
	{
		// HP の強調は色を行き来させる.
		if (m_UnitStatus != null && (m_Pickup & EStatusPickupOutput.HP) != 0)
		{
			// PingPong(time, 1) moves from 0 to 1 and back every 2 seconds. This replaces the
			// fixed 0 that SetPickUpFlag passes.
			m_UnitStatus.SetPickup(false, true, Mathf.PingPong(Time.time, 1f), m_PickupColor);
		}
	}

	/// <summary>
	/// 表示するユニットと開き方を設定する. initTagFlag ならタブを最初(ステータス)に戻す.
	/// </summary>
	public void SetData(UnitData data, EControllMode mode, bool initTagFlag)
	{
		SettingWidget(TextData.GetText("Caption", 400300), string.Empty);

		m_UnitData = data;
		m_Mode = mode;

		CaptionWidget caption = WidgetEngine.GetWidget<CaptionWidget>();
		if (caption != null)
		{
			caption.FuncButtonBack = OnClickBackButton;
		}

		// Only GachaPlay shows the draw-again button.
		m_ObjButtonGacha.SafeActive(mode == EControllMode.GachaPlay);

		if (m_UnitStatus != null)
		{
			m_UnitStatus.SetData(data, null, null, false);
		}

		// スキルガジェットは番号順にスロットを表示する. スロットより多いガジェットは空.
		m_ListSkill.Sort((SkillGadget a, SkillGadget b) => a.Number - b.Number);
		// Gadgets are sorted so that gadget i shows slotArray[i]. With null data or no slot array,
		// slotNum is 0 and every gadget is given a null slot.
		int slotNum = (data != null && data.slotArray != null) ? data.slotArray.Length : 0;
		for (int i = 0; i < m_ListSkill.Count; ++i)
		{
			SkillSlotData slot = (i < slotNum) ? data.slotArray[i] : null;
			m_ListSkill[i].SetData(data != null && data.IsHelper, slot, null);
		}

		if (initTagFlag)
		{
			foreach (TabButton tab in m_ListTabButton)
			{
				tab.value = (tab.number == 1);
			}
			OnClickButtonTab(1);
		}

		// The previous highlight is reapplied to the new unit. Callers must pass Nothing to
		// SetPickUpFlag to clear it.
		SetPickUpFlag(m_Pickup);
	}

	/// <summary>
	/// 強調表示する項目を設定する. Nothing で強調を消す.
	/// </summary>
	public void SetPickUpFlag(EStatusPickupOutput pickup)
	{
		m_Pickup = pickup;

		if (m_UnitStatus != null)
		{
			// The 0f phase is the starting point. While the HP bit is set, Update overrides it
			// every frame.
			m_UnitStatus.SetPickup(false, (pickup & EStatusPickupOutput.HP) != 0, 0f, m_PickupColor);
		}

		SkillSlotData unique = null;
		List<SkillSlotData> normal = null;
		if (m_UnitData != null)
		{
			unique = m_UnitData.GetUniquePassiveSkillSlot();
			normal = m_UnitData.GetNormalPassiveSkillSlotList();
		}
		// A unit with fewer than two normal slots gets null here. A null never matches, because
		// empty slots are skipped below.
		SkillSlotData normal01 = (normal != null && normal.Count >= 1) ? normal[0] : null;
		SkillSlotData normal02 = (normal != null && normal.Count >= 2) ? normal[1] : null;

		int slotNum = (m_UnitData != null && m_UnitData.slotArray != null) ? m_UnitData.slotArray.Length : 0;
		for (int i = 0; i < m_ListSkill.Count; ++i)
		{
			SkillSlotData slot = (i < slotNum) ? m_UnitData.slotArray[i] : null;
			bool flag = false;
			if (slot != null)
			{
				// Slots are matched by identity against the unit's own slot objects, not by skill
				// id.
				flag |= (pickup & EStatusPickupOutput.UniqueSkill) != 0 && slot == unique;
				flag |= (pickup & EStatusPickupOutput.NormalSkill01) != 0 && slot == normal01;
				flag |= (pickup & EStatusPickupOutput.NormalSkill02) != 0 && slot == normal02;
			}
			m_ListSkill[i].SetAnimation(flag, m_PickupColor);
		}
	}

	/// <summary>
	/// タブ切り替え(1:ステータス 2:スキル)
	/// </summary>
	public void OnClickButtonTab(int number)
	{
		m_ObjStatus.SafeActive(number == 1);
		m_ObjSkill.SafeActive(number == 2);
	}

	/// <summary>
	/// 戻る. ガチャ中は上部の戻り、指定があればそれ、なければ履歴で戻る.
	/// </summary>
	public void OnClickBackButton()
	{
		// In GachaPlay mode without a redraw callback, this falls through to ClickBackButton and
		// then to history-based back.
		if (m_Mode == EControllMode.GachaPlay && m_ClickGachaRedraw != null)
		{
			m_ClickGachaRedraw();
		}
		else if (m_ClickBackButton != null)
		{
			m_ClickBackButton();
		}
		else
		{
			DefaultBackButton();
		}
	}

	/// <summary>
	/// もう一度ガチャを引く
	/// </summary>
	public void OnClickButtonGacha()
	{
		if (m_ClickBackToGacha != null)
		{
			m_ClickBackToGacha();
		}
	}

	/// <summary>
	/// 立ち絵(プロフィール)を見る
	/// </summary>
	public void OnClickDetailButton()
	{
		if (m_OnDetailClickFunc != null)
		{
			m_OnDetailClickFunc();
		}
	}
}
