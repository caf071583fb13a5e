/*
 * Confirms swapping one unit for another in a team. Prefab links fill the two button captions and
 * pick the two UnitGadgets. SetData shows the outgoing and incoming units. Each button reports 1
 * or 0 to ButtonFunction and then closes the dialog.
 */
using UnityEngine;
using System;
using ElveVia;
using Cosmicball;

/// <summary>
/// チーム編成でユニットを入れ替える前の確認ダイアログ.
/// 決定で 1、キャンセルで 0 を ButtonFunction に渡して閉じる.
/// </summary>
public class UnitEditConfirmController : WindowBase
{
	// 入れ替え元(1)と入れ替え先(2)のユニット表示
	private UnitGadget m_UnitSrc;
	private UnitGadget m_UnitDest;

	private Action<int> m_ButtonFunction = null;

	/// <summary>
	/// ボタンのコールバック(決定:1 キャンセル:0)
	/// </summary>
	public Action<int> ButtonFunction { set { m_ButtonFunction = value; } }

	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// Buttons are recognised by object name. Every label under the button gets the same text.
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
			UnitGadget gadget = param.gmo.GetComponentInChildren<UnitGadget>();
			if (gadget != null)
			{
				// Link number 2 becomes the incoming unit, and any other number becomes the
				// outgoing unit.
				if (param.number == 2)
				{
					m_UnitDest = gadget;
				}
				else
				{
					m_UnitSrc = gadget;
				}
			}
		}
	}

	/// <summary>
	/// 入れ替えるユニット(src: 今いるユニット dest: 入れるユニット)を表示する.
	/// </summary>
	public void SetData(UnitData src, UnitData dest)
	{
		if (m_UnitSrc != null)
		{
			m_UnitSrc.SetData(src, null, null, false);
		}
		if (m_UnitDest != null)
		{
			m_UnitDest.SetData(dest, null, null, false);
		}
	}

	/// <summary>
	/// [UI Button] 決定.
	/// </summary>
	public void OnClickButton_Decide()
	{
		// コールバックを先に呼ぶので、閉じる前の状態を参照できる.
		if (m_ButtonFunction != null)
		{
			m_ButtonFunction(1);
		}
		// The dialog closes even when no callback is set.
		Close(false);
	}

	/// <summary>
	/// [UI Button] キャンセル.
	/// </summary>
	public void OnClickButton_Cancel()
	{
		if (m_ButtonFunction != null)
		{
			m_ButtonFunction(0);
		}
		Close(false);
	}
}
