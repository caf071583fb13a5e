/*
 * Sets up a serial-code entry dialog. SetData fills the texts, clears the input field and hides
 * the error label. It also writes the button label, which CreateLinkPrefab supplies, so that link
 * must finish first. OnClickOK passes the typed code to the stored callback, or shows the prompt
 * message again when the field is empty. SetDataWarning changes the message text based on a
 * response code.
 */
using UnityEngine;
using ElveVia;

/// <summary>
/// シリアルコード入力
/// </summary>
public class HomeSerialCodeInputDialog : WindowBase
{
	[DisplayName("タイトルラベル")]
	[SerializeField]
	private UILabel m_uiTitle;                                           // ダイアログ種別

	[DisplayName("メッセージラベル")]
	[SerializeField]
	private UILabel m_uiMessage;                                         // メッセージ表示

	[DisplayName("入力制御")]
	[SerializeField]
	private UIInput m_uiInput;                                           // コード入力

	[DisplayName("入力ラベル")]
	[SerializeField]
	private UILabel m_uiInputLabel;                                     // 入力用ラベル.
	
	[DisplayName("エラーラベル")]
	[SerializeField]
	private UILabel m_uiErrorLabel;                                      // エラー表示

	/// <summary>
	/// 登録ボタン
	/// </summary>
	private System.Action<string> m_ClickFunc;
	/// <summary>
	/// Assigned only in CreateLinkPrefab, from the first CMNUILabel under the linked object.
	/// </summary>
	private CMNUILabel m_uiButton;

	/// <summary>
	/// データの設定
	/// </summary>
	public void SetData( System.Action<string> clickFunc )
	{
		m_uiTitle.SafeText(TextData.GetText("Home", 60106));	// タイトル.

		m_uiMessage.SafeText(TextData.GetText("Home", 60300));	// 入力内容のメッセージ.

		m_uiButton.SafeText(TextData.GetText("Home", 60303));							// 使用するボタン.

		m_uiInputLabel.SafeText(TextData.GetText("Home", 60302));						// "コード"文字.
		if (m_uiInput!=null)
		{
			m_uiInput.keyboardType	= UIInput.KeyboardType.NamePhonePad;				// 数値キー入力.
			// Clearing here means a code typed during an earlier opening is not kept.
			m_uiInput.value			= string.Empty;										// 入力の初期化.
		}

		m_ClickFunc = clickFunc;
		m_uiErrorLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// リンク完了時の処理
	/// </summary>
	public void CreateLinkPrefab( LinkPrefab.SendParam param )
	{
		m_uiButton = param.gmo.GetComponentInChildren<CMNUILabel>();
	}

	/// <summary>
	/// エラー表示の設定
	/// </summary>
	public void SetDataWarning( int _responseCode = 0 )
	{
		// Code 116005 selects its own message. Any other value, including the default 0 that
		// OnClickOK passes, falls back to the generic prompt.
		switch( _responseCode )
		{
			case 116005:	// 別人のコードが入力された.
				m_uiMessage.SafeText(TextData.GetText("Home", 60305));
				break;
				
			default:															// デフォルトのコード.
				m_uiMessage.SafeText(TextData.GetText("Home", 60301));	// コードを入力して下さい.
				break;
		}
	}

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	public void OnClickOK()
	{
		// An empty or null entry never reaches m_ClickFunc; the user only sees the prompt again.
		if( string.IsNullOrEmpty(m_uiInput.value) )	// 入力値が空になっていないか.
		{
			SetDataWarning();
			return;
		}

		if( m_ClickFunc != null )
			m_ClickFunc(m_uiInput.value);
	}
}
