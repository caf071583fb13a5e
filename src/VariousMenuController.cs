/*
 * Runs the settings menu window. It labels nine linked buttons, and each click handler opens a web
 * view, an in-app dialog or a browser link, or sends a server request whose callback opens the
 * next screen. Dialogs and the single web view are created on first use and cached in fields for
 * reuse. The option flow fetches the push-notification flag, shows it in the option dialog and
 * sends the user's choice back. The serial-code and contact requests clear
 * HttpRequestManager.ErrorResponse before sending and restore the scene default in their
 * callbacks. SetData must come before the option flow, because it supplies m_SeverData.
 */
using UnityEngine;
using ElveVia;

/// <summary>
/// 各種設定メニューコントローラー
/// </summary>
public class VariousMenuController : AppWindowBase
{
	/// <summary>
	/// This order must match each linked button's param.number. OnClickUserDate also passes
	/// eUserDate's value, 1, to OpenMenuAnimWait.
	/// </summary>
	private enum EMenu
	{
		eHelp,			// ヘルプ
		eUserDate,		// ユーザーデータ管理
		eOption,		// オプション機能
		eLobiOption,	// Lobiオプション機能
		eSerialCode,	// シリアルコード入力
		eOfficialSite,	// 公式サイト
		eUsePolicy,		// 利用規約
		eContact,		// お問い合わせ
		eCommunity,		// 公式コミュニティ
		
	}

	// サーバーデータ
	private EtcMenuScene.EtcMenuSeverData m_SeverData = null;

	// オプション機能ダイアログ
	private OptionMenuDialogController m_Option = null;

	// Lobiオプション機能ダイアログ
	private LobiOptionMenuDialogController m_LobiOption = null;

	// WEBViewコントローラ
	private WebViewDialog m_WebView = null;

	// 選択ダイアログ
	private AppDialog m_SelectDialog = null;

	// 確認ダイアログ
	private AppDialog m_CfmDialog = null;

	// 非対応ダイアログ
	private AppDialog m_NotSupportDialog = null;

	// シリアルコード入力ダイアログ
	private HomeSerialCodeInputDialog m_SerialCode = null;


    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // The label is fetched once before the switch, and any number outside the enum leaves it
        // unchanged.
        var label = param.gmo.GetComponentInChildren<CMNUILabel>();
        switch (param.number)
		{
			case (int)EMenu.eHelp:
			{
				label.text = TextData.GetText("Home", 60101);
			}
			break;
			case (int)EMenu.eUserDate:
			{
				label.text = TextData.GetText("Home", 60102);
			}
			break;
			case (int)EMenu.eOption:
			{
				label.text = TextData.GetText("Home", 60104);
			}
			break;
			case (int)EMenu.eLobiOption:
			{
				label.text = TextData.GetText("Home", 60105);
			}
			break;
			case (int)EMenu.eSerialCode:
			{
				label.text = TextData.GetText("Home", 60106);
			}
			break;
			case (int)EMenu.eOfficialSite:
			{
				label.text = TextData.GetText("Home", 60107);
			}
			break;
			case (int)EMenu.eUsePolicy:
			{
				label.text = TextData.GetText("Home", 60108);
			}
			break;
			case (int)EMenu.eContact:
			{
				label.text = TextData.GetText("Home", 60109);
			}
			break;
			case (int)EMenu.eCommunity:
			{
				label.text = "公式コミュニティ";
			}
			break;
		}
    }

	public void SetData(EtcMenuScene.EtcMenuSeverData _sever)
	{
		// タイトル文字変更
		SettingWidget(TextData.GetText("Caption", 400002), string.Empty);
		
		m_SeverData = _sever;
	}


	/// <summary>
	/// WEBビューを開く
	/// </summary>
	/// <param name="url"></param>
	void OpenWebView(string url, string title = "")
	{
		// One web view is shared by news, help, terms of use and contact. Each call sets its URL
		// and title again and attaches a new dimmed background before opening.
		if( m_WebView == null )
		{
			m_WebView = AppUtil.CreateWebView( this.transform );
		}

		if( m_WebView != null )
		{
			m_WebView.SetData( url, title );
			m_WebView.BackGround = AppUtil.CreateBackGround( new Color( 0f, 0f, 0f, 0.5f ), null );
			m_WebView.Open();
		}
	}

	/// <summary>
	/// 公式サイトに飛ぶ
	/// </summary>
	/// <param name="result"></param>
	void OpenOfficialSite(int result)
	{
		// 選択ダイアログの返事の結果で動作
		if(result == 1)
		{
			// ブラウザを立ち上げて公式サイトに飛ぶ
			Application.OpenURL("http://www.official-site.example/");
		}
	}

	/// <summary>
	/// Shows the dialog for a successful serial-code entry. It is created once, under the 2D
	/// camera's Panel child when that camera exists, and with no parent otherwise.
	/// </summary>
	void CreateInputSuccessDialog(string _itemName)
	{
		if (m_CfmDialog == null)
		{
			//カメラ取得
			var subCamera = SceneBase.Instance.Camera2D();
			
			//カメラの下にウィンドウを付ける
			m_CfmDialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "CfmDialog", subCamera != null ? subCamera.transform.Find("Panel") : null);
		}
		if (m_CfmDialog != null)
		{
			// メッセージデータから持ってくる
			string titleColumn = TextData.GetText("Home", 60106);
			// The granted item's name is added straight after the text-table message.
			string message = TextData.GetText("Home", 60304) + _itemName;
			string button = TextData.GetText("System", 10105);

			m_CfmDialog.SetData(titleColumn, message);
			m_CfmDialog.SetButtonText(button);
			// 動きをリセット
			m_CfmDialog.Reset();
			// Left alignment is set on each call, after Reset and before Open.
			m_CfmDialog.SetAlignment(NGUIText.Alignment.Left);
			m_CfmDialog.Open();
		}
	}

	/// <summary>
	/// ウェブビューを表示する
	/// </summary>
	public void WebViewEnable()
	{
		// Acts only when a web view exists and is open, so it does nothing before the first web
		// view is shown or after it closes.
		if( m_WebView != null ) 
		{
			if (m_WebView.IsOpen) 
			{
				m_WebView.Enable();
			}
		}
	}

	/// <summary>
	/// ウェブビューを非表示にする
	/// </summary>
	public void WebViewDisable()
	{
		if( m_WebView != null )
		{
			if (m_WebView.IsOpen) 
			{
				m_WebView.Disable();
			}
		}
	}


	/// <summary>
	/// お知らせを開く
	/// </summary>
	public void OnClickNews()
	{
		OpenWebView( HttpMsgPackRequest.GetRequestUrl( "info/Index/" ), TextData.GetText("WebView", 600000) );
	}

	/// <summary>
	/// ヘルプを開く
	/// </summary>
	public void OnClickHelp()
	{
		OpenWebView( HttpMsgPackRequest.GetResourceUrl( "resource/help/" ), TextData.GetText("WebView", 600001) );
	}

	/// <summary>
	/// ユーザーデータ管理メニューに遷移する
	/// </summary>
	public void OnClickUserDate()
	{
		AppScene monobeHavinngObject = ElveVia.SceneBase.Instance as AppScene;
		// Casting eUserDate gives 1, and that index is passed to OpenMenuAnimWait.
		monobeHavinngObject.OpenMenuAnimWait((int)EMenu.eUserDate);
	}

	/// <summary>
	/// 招待送信ボタン押下
	/// </summary>
	public void OnClickInvite()
	{
		// Shares the cached option dialog with ResponseGetOption. This path skips the server fetch
		// and sets data without the push flag, and it calls Open before setting the background.
		if (m_Option == null)
		{
			AppScene monobeHavinngObject = ElveVia.SceneBase.Instance as AppScene;
			var linkPrefab = monobeHavinngObject.CreateLinkPrefab("CmnOptionMenu");
			m_Option = linkPrefab.GetComponent<OptionMenuDialogController>();
		}
		
		if (null != m_Option)
		{
			// 開く
			m_Option.Open();
			
			// 背景を入力禁止にする
			m_Option.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f), null);

			// データ設定
			m_Option.SetData(OptionMenuDialogController.eOptionType.eAppMenu);
		}
	}

	/// <summary>
	/// オプション機能ボタン押下
	/// </summary>
	public void OnClickOption()
	{
		Debug.Log("ClickOption");
		// The option dialog opens only in ResponseGetOption, after the server reply arrives.
		RequestGetOption();
	}

	/// <summary>
	/// Lobiオプション機能ボタン押下
	/// </summary>
	public void OnClickLobiOption()
	{
		// Lobi対応端末かどうか
		if( !LobiManager.RecSupportGet() )
		{
			// When RecSupportGet returns false, a warning dialog with a sound effect is shown
			// instead of the option menu. The dialog is created once under the 2D panel, or with
			// no parent when there is no panel.
			if (m_NotSupportDialog == null)
			{
				//カメラの下にウィンドウを付ける
				var panel = SceneBase.Instance.Panel2D();
				m_NotSupportDialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "NotSupportDialog", panel != null ? panel.transform : null);
			}
			if (m_NotSupportDialog != null)
			{
				ElveVia.SEPlayer.PlayOneShot("se_062_warning");
				
				string subject = TextData.GetText("System", 10600);
				string message = TextData.GetText("System", 10601);
				m_NotSupportDialog.SetData(subject, message);			
				m_NotSupportDialog.SetButtonText(TextData.GetText("System", 10105));
				m_NotSupportDialog.Open();
			}
		}
		else
		{
			if (m_LobiOption == null)
			{
				AppScene monobeHavinngObject = ElveVia.SceneBase.Instance as AppScene;
				var linkPrefab = monobeHavinngObject.CreateLinkPrefab("CmnLobiOptionMenu");
				m_LobiOption = linkPrefab.GetComponent<LobiOptionMenuDialogController>();
			}
			
			if (null != m_LobiOption)
			{	
				// 背景を入力禁止にする
				m_LobiOption.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f), null);

				// 開く
				m_LobiOption.Open();

				// データ設定
				m_LobiOption.SetData();
			}
		}
	}


	/// <summary>
	/// シリアルコード入力ボタン押下
	/// </summary>
	public void OnClickSerialCode()
	{
		if (m_SerialCode == null)
		{
			AppScene monobeHavinngObject = ElveVia.SceneBase.Instance as AppScene;
			var linkPrefab = monobeHavinngObject.CreateLinkPrefab("[Dialog]SerialCodeInput");
			m_SerialCode = linkPrefab.GetComponent<HomeSerialCodeInputDialog>();
		}

		// SetData registers RequestSerialCode as the callback that receives the code the user
		// typed.
		if (null != m_SerialCode)
		{
			// 背景を入力禁止にする
			m_SerialCode.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f), null);

			// 開く
			m_SerialCode.Open();

			// OKで入力したコードを送信する
			m_SerialCode.SetData(RequestSerialCode);
		}
	}

	/// <summary>
	/// 公式サイトボタン押下
	/// </summary>
	public void OnClickOfficialSite()
	{	
		if(m_SelectDialog == null)
		{
			//カメラ取得
			var subCamera = SceneBase.Instance.Camera2D();
			
			//カメラの下にウィンドウを付ける
			m_SelectDialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "SelectDialog", subCamera != null ? subCamera.transform.Find("Panel") : null);
		}
		// ButtonFunction passes the dialog result to OpenOfficialSite, which acts only on 1 and
		// ignores any other value.
		if (m_SelectDialog != null)
		{
			string subject = TextData.GetText("Home", 60200);
			string message = TextData.GetText("Home", 60201);
			m_SelectDialog.SetData(subject, message);
			// 動きをリセット
			m_SelectDialog.Reset();
			// 決定を押した時の動き
			m_SelectDialog.ButtonFunction = OpenOfficialSite;
			m_SelectDialog.Open();
		}
	}

	/// <summary>
	/// 利用規約ボタン押下
	/// </summary>
	public void OnClickUsePolicy()
	{	
		OpenWebView( HttpMsgPackRequest.GetResourceUrl( "resource/agreement/" ), TextData.GetText("WebView", 600010) );
	}

	/// <summary>
	/// お問い合わせボタン押下
	/// </summary>
	public void OnClickContact()
	{
        // The contact form needs the player's friend code and name from the server first, so the
        // web view opens in ResponseFriendCode.
        RequestFriendCode();
	}

	/// <summary>
	/// お問い合わせウェブビュー
	/// </summary>
	/// <param name="friend_code"> フレンドコード </param>
	/// <param name="user_name"> ユーザー名 </param>
	private void WebViewContact(string friend_code, string user_name)
	{
		string requestParams = "?ID=" + WWW.EscapeURL( friend_code );
		requestParams += "&Name=" + WWW.EscapeURL( user_name );

		requestParams += "&OS=" + WWW.EscapeURL( SystemInfo.operatingSystem );
		// The platform value is a fixed literal and is not read from the device.
		requestParams += "&PLATFORM=" + WWW.EscapeURL( "GooglePlay" );
		requestParams += "&DeviceModel=" + WWW.EscapeURL( SystemInfo.deviceModel.ToString() );

		requestParams += "&AppVer=" + WWW.EscapeURL( ApplicationSetting.Version );

		// The escaped query string is added after the support path of the request base URL.
		string url = HttpMsgPackRequest.GetRequestUrl( "support/Support/" ) + requestParams;
		CMNDebug.Log(url);
		OpenWebView(url, TextData.GetText("WebView", 600003));
	}

	/// <summary>
	/// 公式コミュニティボタン押下
	/// </summary>
	public void OnClickCommunity()
	{
		LobiManager.RecPresentLobiPlay();
	}

	/// <summary>
	/// ボタンプレハブ
	/// </summary>
	public void OnClickButton(int _number)
	{
		// Only logs the button number and takes no other action.
		CMNDebug.Log(_number);
	}


	/// <summary>
	/// 	オプション機能メニューの取得
	/// </summary>
	public void RequestGetOption()
	{
		// Sends no request body; ResponseGetOption handles the reply.
		HttpRequestManager.Request(HttpRequestDefine.OPTION_GET_OPTION, null, ResponseGetOption);
	}

	/// <summary>
	/// 	オプション機能メニューの取得
	/// </summary>
	private void ResponseGetOption(HttpMsgPackRequest response)
	{
		var resCardSetData = response.GetResponseData<ResponseData_OptionGetOption>();
		if (resCardSetData != null && resCardSetData.isSuccess)
		{
			CMNDebug.Log("成功 option/GetOption");
			// The server sends a suspend flag, which is the inverse of push_enable: pn_suspend
			// true means push is off. This line needs m_SeverData to have been set by SetData.
			m_SeverData.push_enable = !resCardSetData.pn_suspend;

			if (m_Option == null)
			{
				AppScene monobeHavinngObject = ElveVia.SceneBase.Instance as AppScene;
				var linkPrefab = monobeHavinngObject.CreateLinkPrefab("CmnOptionMenu");
				m_Option = linkPrefab.GetComponent<OptionMenuDialogController>();
			}
			if (null != m_Option)
			{
				// 背景を入力禁止にする
				m_Option.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f), null);

				// 開く
				m_Option.Open();

				// The dialog shows the current flag, and OKFunc sends the user's choice back
				// through RequestSetOption.
				m_Option.SetData(OptionMenuDialogController.eOptionType.eAppMenu, m_SeverData.push_enable);
				m_Option.OKFunc = RequestSetOption;
			}
		}
	}

	/// <summary>
	/// オプション機能決定ボタン押下
	/// </summary>
	/// <param name="_pushEnable"> プッシュ通知有効化フラグ </param>
	public void RequestSetOption(bool _pushEnable)
	{
		var reqMsg = new RequestData_OptionSetOption();
		// The local flag is updated here, before sending, not in ResponseSetOption. pn_suspend is
		// sent as its inverse, so a push_enable of true is sent as false.
		m_SeverData.push_enable = _pushEnable;
		reqMsg.pn_suspend = !m_SeverData.push_enable;
		HttpRequestManager.Request(HttpRequestDefine.OPTION_SET_OPTION, reqMsg, ResponseSetOption);
	}

	private void ResponseSetOption(HttpMsgPackRequest response)
	{
		var resCardSetData = response.GetResponseData<ResponseData_OptionSetOption>();
		// Only logs; neither success nor failure changes the UI.
		if (resCardSetData != null && resCardSetData.isSuccess)
		{
			CMNDebug.Log("成功 option/SetOption");
		}
	}

	/// <summary>
	/// シリアルコードのリクエスト
	/// </summary>
	/// <param name="_code"> 入力したシリアルコード </param>
	public void RequestSerialCode(string _code)
	{
		var requestData = new RequestData_HomeSerialCode();
		requestData.serial_code = _code;

		// 失敗は入力ダイアログに出すので、エラーダイアログは出さない
		HttpRequestManager.ErrorResponse = null;
		// ErrorResponse stays null until ResponseSerialCode restores the scene default, so
		// failures reach the input dialog instead of a general error dialog.
		HttpRequestManager.Request(HttpRequestDefine.HOME_SERIAL_CODE, requestData, ResponseSerialCode);
	}

	/// <summary>
	/// シリアルコードのレスポンス受け取り
	/// </summary>
	private void ResponseSerialCode(HttpMsgPackRequest response)
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		// The default is restored before branching, so both the success path and the failure path
		// reset it.
		HttpRequestManager.ErrorResponse = scene.DefaultErrorResponse;
		// On failure the input dialog stays open and shows a warning chosen by ResponseCode.
		if( response.isSuccess )
		{
			var responseData = response.GetResponseData<ResponseData_HomeSerialCode>();
			CMNDebug.Log("成功 home/SerialCode");

			// The input dialog is closed first, and then the success dialog names the item that
			// was granted.
			m_SerialCode.Close(false);
			CreateInputSuccessDialog(responseData.serial_code_result.item.name);
		}
		else
		{
			// 入力ダイアログを開いたまま、コードに応じた文言を出す
			m_SerialCode.SetDataWarning(response.ResponseCode);
		}
	}

	/// <summary>
	/// フレンドコードのリクエスト
	/// </summary>
	public void RequestFriendCode()
	{
		var requestData = new RequestData_HomeFriendCode();

		HttpRequestManager.ErrorResponse = null;// 通信中は処理を止めたいのでエラー無しで定義する
		HttpRequestManager.Request(HttpRequestDefine.HOME_FRIEND_CODE, requestData, ResponseFriendCode);
	}

	/// <summary>
	/// フレンドコードのレスポンス受け取り
	/// </summary>
	private void ResponseFriendCode(HttpMsgPackRequest response)
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		// The default is restored before the success check. On failure nothing is shown and no web
		// view opens.
		HttpRequestManager.ErrorResponse = scene.DefaultErrorResponse;
		if( response.isSuccess ) 
		{
			var responseData = response.GetResponseData<ResponseData_HomeFriendCode>();
			// The contact web view opens only when the payload is present.
			if (null != responseData)
			{
				WebViewContact( responseData.friend_code, responseData.user_name );
			}
		}
	}
}
