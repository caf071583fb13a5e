/*
 * Sets the caption through SettingWidget and the title label from the text tables, and keeps the
 * gacha control parameter passed to SetData in a field.
 */
using UnityEngine;
using System.ComponentModel;

/// <summary>
/// ScreenShotダイアログ.
/// </summary>
public class SNSDialog : AppWindowBase
{
	[SerializeField][DisplayName("タイトル")] CMNUILabel m_TitleLabel;

	private GachaScene.GachaCtrlParam m_CtrlParam;

	public void SetData(GachaScene.GachaCtrlParam _ctrlParam)
	{
		SettingWidget(ElveVia.TextData.GetText("Caption", 400300), string.Empty);
		m_TitleLabel.SafeText(ElveVia.TextData.GetText("Gacha", 50601));

		m_CtrlParam = _ctrlParam;
	}

	/// <summary>
	/// TWITTERボタン
	/// </summary>
	public void OnClickButtonTwitter()
	{

	}

	/// <summary>
	/// Facebookボタン
	/// </summary>
	public void OnClickButtonFacebook()
	{

	}

	/// <summary>
	/// LINEボタン
	/// </summary>
	public void OnClickButtonLine()
	{

	}
}
