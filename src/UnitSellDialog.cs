/*
 * A sell confirmation dialog. SetData builds the list of units from catalog-style items and adds
 * up the money and soul each unit sells for. The buttons only report 1 or 0 to the callback; the
 * dialog does not close itself.
 */
using UnityEngine;
using System;
using ElveVia;
using Cosmicball;

/// <summary>
/// ユニット売却の確認ダイアログ. 売却するユニットと受け取れるマニー・ソウルの合計を出す.
/// 決定で 1、キャンセルで 0 を渡す. 閉じるのは呼び出し側(高レアリティの再確認の間は開いたまま).
/// </summary>
public class UnitSellDialog : WindowBase
{
	[SerializeField, DisplayName("売却ユニットのリスト")]
	private ListItemAdapter m_Adapter = null;
	[SerializeField, DisplayName("売却数")]
	private CMNUILabel m_LabelNum = null;
	[SerializeField, DisplayName("獲得マニー")]
	private CMNUILabel m_LabelMoney = null;
	[SerializeField, DisplayName("獲得ソウル")]
	private CMNUILabel m_LabelExchange = null;

	private Action<int> m_ClickFunc = null;

	/// <summary>
	/// 売却するユニットとボタンのコールバックを設定する.
	/// </summary>
	public void SetData(UnitData[] units, Action<int> clickFunc)
	{
		m_ClickFunc = clickFunc;

		int money = 0;
		int exchange = 0;
		int count = (units != null) ? units.Length : 0;
		// Other Data fields keep their defaults. Since selected is false, ConductCatalog shows no
		// blank and no pick number.
		UnitCatalogListItem.Data[] list = new UnitCatalogListItem.Data[count];
		for (int i = 0; i < count; ++i)
		{
			list[i].onShowItem = UnitCatalogListItem.ConductCatalog;
			list[i].data = units[i];
			list[i].maxEnable = true;
			// Null entries still take a list row and count toward the total shown, but add no
			// money or soul.
			if (units[i] != null)
			{
				money += units[i].sell_price;
				exchange += units[i].sell_exchange;
			}
		}

		if (m_Adapter != null)
		{
			m_Adapter.Clear();
			m_Adapter.Create(list);
		}

		m_LabelNum.SafeText(count.ToString());
		// "#,0" adds group separators from the current culture, for example 12345 becomes 12,345
		// in en-US.
		m_LabelMoney.SafeText(string.Format("{0:#,0}", money));
		m_LabelExchange.SafeText(string.Format("{0:#,0}", exchange));
	}

	/// <summary>
	/// [UI Button] 売却する.
	/// </summary>
	public void OnClickButton_Decide()
	{
		// The callback decides whether and when to close.
		if (m_ClickFunc != null)
		{
			m_ClickFunc(1);
		}
	}

	/// <summary>
	/// [UI Button] やめる.
	/// </summary>
	public void OnClickButton_Cancel()
	{
		if (m_ClickFunc != null)
		{
			m_ClickFunc(0);
		}
	}
}
