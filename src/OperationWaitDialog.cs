/*
 * Writes one status message to both the text label and its outline label so that the two always
 * match.
 */
using UnityEngine;

public class OperationWaitDialog : WindowBase
{
	[SerializeField, DisplayName("操作状況テキスト")] private UILabel m_uiText;
	[SerializeField, DisplayName("操作状況テキストアウトライン")] private UILabel m_uiTextOutline;
	
	public void SetData(string mess)
	{
		m_uiText.SafeText(mess);
		m_uiTextOutline.SafeText(mess);
	}
}
