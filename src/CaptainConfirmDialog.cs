/*
 * Shows a before-and-after unit confirmation dialog. The helper flag chooses the SingleMode texts
 * or the ClubHouse texts, and the ClubHouse set leaves the second message empty. The yes and no
 * buttons pass 1 or 0 to ButtonFunction and then close the dialog. The unit gadgets and buttons
 * are picked up by name in ReceiveLinkPrefab.
 */
using System;

using UnityEngine;

using ElveVia;
using Cosmicball;

public class CaptainConfirmDialog : AppWindowBase
{
	[SerializeField]
	[DisplayName("タイトル部分")]
	CMNUILabel m_TitleLabel;
	[SerializeField]
	[DisplayName("メッセージ部分1")]
	CMNUILabel m_MessageLabel1;
	[SerializeField]
	[DisplayName("メッセージ部分2")]
	CMNUILabel m_MessageLabel2;

	UnitGadget m_BeforeUnit;
	UnitGadget m_AfterUnit;

	public System.Action<int> ButtonFunction
	{
		private get;
		set;
	}

	public void Awake()
	{
		base.Awake();
		// Adds a black backdrop at half opacity behind the dialog.
		BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
	}

	public void SetData(UnitData before, UnitData after, bool helper = false)
	{
		// If either unit is null, nothing is updated and the labels keep their earlier text.
		if(before == null || after == null)
		{
			return;
		}

		if(m_AfterUnit != null)
		{
			m_AfterUnit.SetData(after, null, null, false);
		}
		if(m_BeforeUnit != null)
		{
			m_BeforeUnit.SetData(before, null, null, false);
		}
		if(helper)
		{
			m_TitleLabel.SafeText(TextData.GetText("SingleMode", 91400));
			m_MessageLabel1.SafeText(TextData.GetText("SingleMode", 91401));
			m_MessageLabel2.SafeText(TextData.GetText("SingleMode", 91402));
		}
		else
		{
			m_TitleLabel.SafeText(TextData.GetText("ClubHouse", 31100));
			m_MessageLabel1.SafeText(TextData.GetText("ClubHouse", 31101));
			m_MessageLabel2.SafeText(string.Empty);
		}
	}

	// リンクプレファブから使用するコンポーネントを獲得する.
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// ボタン
		CmnButton decide = null;

		// 変更後ユニットを取得
		if(param.SetComponentToObjectWithNameCheck<UnitGadget>(ref m_AfterUnit, "AfterUnit"))
		{}
		// 変更前ユニットを取得
		else if(param.SetComponentToObjectWithNameCheck<UnitGadget>(ref m_BeforeUnit, "BeforeUnit"))
		{}
		// ボタンのテキスト
		if(param.SetComponentToObjectWithNameCheck<CmnButton>(ref decide, "BtnYes"))
		{
			decide.Text = TextData.GetText("System", 10101);
		}
		else if(param.SetComponentToObjectWithNameCheck<CmnButton>(ref decide, "BtnNo"))
		{
			decide.Text = TextData.GetText("System", 10102);
		}
	}

	public void OnClickButtonDecide()
	{
		if(ButtonFunction != null)
		{
			// The callback runs before Close, with 1 for decide and 0 for cancel.
			ButtonFunction(1);
		}
		Close();
	}
	
	public void OnClickButtonCancel()
	{
		if(ButtonFunction != null)
		{
			ButtonFunction(0);
		}
		Close();
	}
}
