/*
 * Shows the amount of an earned item in a result window, optionally shows the great-success
 * object, and keeps a callback for the return button. SetData must run before OnClickReturn does
 * anything, since the callback is only stored there.
 */
using System;
using UnityEngine;
using Cosmicball;
using ElveVia;

/// <summary>
/// アルバイト結果ウィンドウ
/// </summary>
public class ResultArbeitController : AppWindowBase
{
	// **************************** PRIVATE変数 宣言 ****************************
	[SerializeField]
	[DisplayName("獲得アイテム量")]
	private CMNUILabel m_uiItemValue;

	[SerializeField]
	[DisplayName("獲得アイテム名")]
	private CMNUILabel m_uiItemName;

	[SerializeField]
	[DisplayName("大成功オブジェクト")]
	private GameObject m_objSuccess;

	private Action m_FuncButton;

	/// <summary>
	/// データ設定
	/// </summary>
	public void SetData(ItemData _item, Action _func, bool _success = false)
	{
		// Both widget texts are cleared before new data is applied.
		SettingWidget(string.Empty, string.Empty);
		m_FuncButton = _func;
		GameObjectExtension.SafeActive(m_objSuccess, _success);
		if (_item != null)
		{
			UILabelExtension.SafeText(m_uiItemValue, _item.num.ToString());
			// The name label always shows a fixed entry from the "Result" text table, not a value
			// taken from _item.
			UILabelExtension.SafeText(m_uiItemName, TextData.GetText("Result", 71102));
		}
	}

	/// <summary>
	/// 戻るボタン押下
	/// </summary>
	public void OnClickReturn()
	{
		if (m_FuncButton != null)
		{
			m_FuncButton();
		}
	}
}
