/*
 * Shows one mission row by formatting its stored Number and the mission text into a label and
 * switching its linked tab button on or off by clear state.
 */
using UnityEngine;
using ElveVia;

public class SingleModeStageMissionItem : CMNBehaviour
{
	[SerializeField, DisplayName("ミッション内容")]
	private CMNUILabel m_LabelContent = null;

	private TabButton m_TabClear = null;
	private int m_Number = 0;

	/// <summary>
	/// ナンバー
	/// </summary>
	public int Number
	{
		get
		{
			return m_Number;
		}
		set
		{
			m_Number = value;
		}
	}


	/// <summary>
	/// アイテム作成コールバック
	/// </summary>
	/// <param name="param"></param>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// SetData uses this tab with no null check, so this link callback must run before any
		// SetData call.
		m_TabClear = param.gmo.GetComponentInChildren<TabButton>();
	}


	/// <summary>
	/// データ反映
	/// </summary>
	/// <param name="_label">ミッション内容</param>
	/// <param name="_clear">クリア済みか</param>
	public void SetData(string _label, bool _clear , string _result = "")
	{
		// The row number is the first format argument and the mission text the second.
		m_LabelContent.SafeText(CMNUtil.StrFormat(TextData.GetText("SingleMode", 90701), 
											m_Number.ToString(), _label));
		m_TabClear.OnOffActiveChange(_clear, false);
	}

}
