/*
 * Maintenance notice dialog. SetData fills the title, a fixed message, the caller's text and the
 * button label, and stores a close callback. The buttons open a notice web view, close the dialog
 * and run the callback, or ask for confirmation before opening the official site outside the app.
 * The web view and the confirmation dialog are created on first use and reused after that.
 */
using ElveVia;
using UnityEngine;
public class TitleMaintenanceDialog : WindowBase
{
	[DisplayName("タイトル")]
	[SerializeField]
	private CMNUILabel m_LabelTitle;

	[DisplayName("メッセージ1")]
	[SerializeField]
	private CMNUILabel m_LabelMessaga1;

	[DisplayName("メッセージ2")]
	[SerializeField]
	private CMNUILabel m_LabelMessaga2;

	[DisplayName("ボタン")]
	[SerializeField]
	private CMNUILabel m_LabelButton;

	private WebViewDialog m_WebView;
	private AppDialog m_Dialog;
	private System.Action m_CloseFunc;

	public void CreateLinkPrefab( LinkPrefab.SendParam param)
	{
		// The ButtonYes link replaces the serialized button label with the label found under that
		// object. Any other linked object gets the System 10105 text instead.
		if( param.gmo.name == "ButtonYes")
		{
			m_LabelButton = param.gmo.GetComponentInChildren<CMNUILabel>();
			m_LabelButton.SafeText( TextData.GetText( "Home" , 60107));
		}
		else
		{
			CMNUILabel label =  param.gmo.GetComponentInChildren<CMNUILabel>();
			label.SafeText(TextData.GetText("System", 10105));
		}
	}

	public void SetData( string _text, System.Action _func )
	{
		// A null _func keeps any callback stored by an earlier call.
		if (_func != null)
		{
			m_CloseFunc = _func;
		}

		m_LabelTitle.SafeText( TextData.GetText( "Title" , 100500));
		m_LabelMessaga1.SafeText( TextData.GetText( "Title" , 100501));
		m_LabelMessaga2.SafeText( _text );
		m_LabelButton.SafeText( TextData.GetText( "Home" , 60107));
	}

	private void OpenWebView( string _url , string _text )
	{
		// Created once and reused on later opens, but each open attaches a newly created
		// half-transparent black background.
		if( m_WebView == null )
		{
			m_WebView = AppUtil.CreateWebView( transform );
		}

		if( m_WebView != null )
		{
			m_WebView.SetData( _url , _text , null ,  string.Empty );
			m_WebView.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f) );
			m_WebView.Open();
		}
	}

	/// <summary>
	/// ゲームツールのお知らせを開く
	/// </summary>
	public void OnClickButtonNotice()
	{
		OpenWebView(
			HttpMsgPackRequest.GetRequestUrl("info/Index/"),
			TextData.GetText( "WebView" , 600000 )
			);
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClickButtonClose()
	{
		// Close is called before the stored callback, which may be absent.
		Close();
		if(m_CloseFunc != null)
		{
			m_CloseFunc();
		}
	}
	/// <summary>
	/// 公式サイト確認ボタン
	/// </summary>
	public void OnClickButtonOfficialSite()
	{
		CreateOfficialSite();
	}
	/// <summary>
	/// 公式サイトを開く
	/// </summary>
	public void CreateOfficialSite()
	{
		// Created on first use under the Panel child of the 2D camera, or with no parent when no
		// camera is returned. Later calls reset and refill the same dialog before opening it.
		if (m_Dialog == null)
		{
			Camera c = SceneBase.Instance.Camera2D();
			m_Dialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eL,
				AppDialog.EDialogType.eYesNo,
				"SelectDialog",
				c != null ? c.transform.Find("Panel") : null);
		}

		if (m_Dialog != null)
		{
			string title = TextData.GetText("Home", 60200);
			string message = TextData.GetText("Home", 60201);
			m_Dialog.SetData(title, message);
			m_Dialog.Reset();
			m_Dialog.ButtonFunction = OpenOfficialSite;
			m_Dialog.Open();
		}
	}
	/// <summary>
	/// 公式サイトを開く
	/// </summary>
	/// <param name="result"></param>
	private void OpenOfficialSite(int result)
	{
		// Only a result of 1 opens the site; 0 and any other value do nothing.
		if (result == 1)
		{
			Application.OpenURL("http://www.official-site.example/");
		}
		else if (result == 0)
		{
		}
	}
}
