/*
 * Runs the startup sequence and then moves to the Home scene. Start loads the saved user data.
 * With no pass phrase, it generates one and creates a user on the server; otherwise it restores
 * the saved id and authenticates. Either success leads to push registration, whose first callback
 * starts a coroutine that registers the device token and then fetches shop product ids. Both the
 * billing start and its failure paths end in CompleteStartupSequence.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElveVia;

/// <summary>
/// 起動シーン
/// </summary>
public class StartupScene : AppScene
{
	/// <summary>
	/// ユーザーデータ
	/// </summary>
	private SDUserData m_UserData;
	/// <summary>
	/// 表示デバッグフラグ
	/// </summary>
	private bool m_isDebugDisplay;
	/// <summary>
	/// スクロールポジション
	/// </summary>
	private Vector2 m_ScrollPosition;
	/// <summary>
	/// 登録しておいたかどうか
	/// </summary>
	private bool m_Register = false;
	/// <summary>
	/// GCM SenderId
	/// </summary>
	private string m_PushSenderId = "YOUR_GCM_SENDER_ID";

	/// <summary>
	/// 開始処理
	/// </summary>
	protected override void Start() 
	{
		Debug.Log("Startup Start");
		SaveDataAccessor<SDUserData>.Load();
		// m_UserData is the loaded save object. The startup response later edits it and saves it
		// back.
		m_UserData = SaveDataAccessor<SDUserData>.Data;

		//　デバックチェック
		if(m_isDebugDisplay == false)
		{
			// 初回起動チェック
			CheckFirstStart();
		}
	}

	/// <summary>
	/// 課金システム開始完了
	/// </summary>
	private void BeginOK(bool success)
	{
		CompleteStartupSequence();
	}

	/// <summary>
	/// 警告ダイアログのボタン押下
	/// </summary>
	private void OnClickButtonDialogWarning()
	{
		CompleteStartupSequence();
	}

	/// <summary>
	/// 直接起動時の処理
	/// </summary>
	protected override void OnDirectStart()
	{
	}

	/// <summary>
	/// 初回起動チェック
	/// </summary>
	protected void CheckFirstStart()
	{
		//　デバック表示
		m_isDebugDisplay = false;
		
		// ユーザーデータがnullの時
		if(string.IsNullOrEmpty(m_UserData.user.passPhrase) == true)
		{
			// A new GUID string becomes the pass phrase for the create request. It is stored with
			// the save data once the create response succeeds.
			m_UserData.user.passPhrase = System.Guid.NewGuid().ToString();
			
			//	ユーザー作成処理
			RequestStartup(TextData.GetText("Title", 100600));
		}
		else
		{
			Cosmicball.RuntimeData.UserId = m_UserData.user.userID;
			HttpRequestManager.UserId = Cosmicball.RuntimeData.UserId;
			
			//	ログイン認証処理
			RequestAuth();
		}
	}
	
	/// <summary>
	/// 商品情報取得処理
	/// </summary>
	private void RequestShopProductList()
	{
		// m_requestCheck is raised here and lowered in ResponseShopProductList, around the
		// RequestWait that follows in yieldRegisterDevice.
		++m_requestCheck;

		var request = new RequestData_LoginShopProductList();
		request.platform = "android";
		HttpRequestManager.Request(HttpRequestDefine.LOGIN_SHOP_PRODUCT, request, ResponseShopProductList);
	}
	
	/// <summary>
	/// 商品情報取得レスポンス
	/// </summary>
	/// <param name="response"></param>
	private void ResponseShopProductList(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			CMNDebug.Log("成功 ResponseShopProductList");
			
			var res = response.GetResponseData<ResponseData_LoginShopProductList>();
			if (res.isSuccess)
			{
				var appSystem = ElveVia.CMNBehaviour<AppSystem>.Instance;
				// BeginOK is the completion callback. It ignores its success flag, so the scene
				// change follows whatever Begin reports.
				appSystem.Begin(res.productIds, this.BeginOK);
			} // if
			else
			{
				// エラー 見なかったことに
				BeginOK(true);
			} // else
		} // if
		else
		{
			// エラー 見なかったことに
			BeginOK(true);
		} // else

		--m_requestCheck;
	}


	/// <summary>
	/// スタートアップリクエスト
	/// </summary>
	private void RequestStartup(string playerName, string inviteCode = "")
	{
		var request = new RequestData_LoginStartup();
		request.device_id = SystemInfo.deviceUniqueIdentifier;
		request.pass_phrase = m_UserData.user.passPhrase;
		request.platform = "android";
		request.user_name = playerName;

		HttpRequestManager.Request(HttpRequestDefine.LOGIN_STARTUP, request, ResponseStartup);
	}
	
	/// <summary>
	/// スタートアップレスポンス
	/// </summary>
	/// <param name="response">レスポンス</param>
	private void ResponseStartup(HttpMsgPackRequest response)
	{
		// A null response does nothing, and a failed one only logs its code, so in both cases
		// startup goes no further from here.
		var res = response.GetResponseData<ResponseData_LoginStartup>();

		if (res != null)
		{
			// 成功
			if (res.isSuccess == true)
			{
				// ルームデータ書き換え
				Cosmicball.RuntimeData.UserId = res.user_id;
				Cosmicball.RuntimeData.AuthToken = res.auth_token;

				HttpRequestManager.UserId = Cosmicball.RuntimeData.UserId;
				HttpRequestManager.AuthToken = Cosmicball.RuntimeData.AuthToken;

				// The server-assigned id replaces the saved one, and the tutorial step is set to
				// 1. The whole save object, including the new pass phrase, is then written out.
				m_UserData.user.userID = res.user_id;
				//サーバチェックチュートリアルのため追加
				m_UserData.user.tutorialNo = 1;
				SaveDataAccessor<SDUserData>.Data = m_UserData;
				SaveDataAccessor.Save(typeof(SDUserData));

				UnityEngine.Debug.Log("create user=" + res.user_id);

				RegisterDeviceSequence();
			} // if
			else
			{
				// レスポンスNG
				UnityEngine.Debug.Log("Error: " + res.response_code);
			} // else
		} // if
	}

	/// <summary>
	/// 認証リクエスト
	/// </summary>
	private void RequestAuth()
	{
		var request = new RequestData_LoginAuth();
		request.pass_phrase = m_UserData.user.passPhrase;

		HttpRequestManager.Request(HttpRequestDefine.LOGIN_AUTH, request, ResponseAuth);
	}
	
	/// <summary>
	/// 認証リクエストレスポンス
	/// </summary>
	/// <param name="response"></param>
	private void ResponseAuth(HttpMsgPackRequest response)
	{
		var res = response.GetResponseData<ResponseData_LoginAuth>();

		// Only a successful auth stores the token and continues to push registration.
		if (res.isSuccess == true)
		{
			CMNDebug.Log("成功 login/Auth");
			Cosmicball.RuntimeData.AuthToken = res.auth_token;
			HttpRequestManager.AuthToken = Cosmicball.RuntimeData.AuthToken;

			// UserNameを取得
			if (string.IsNullOrEmpty(m_UserData.user.userName) == false)
			{
				// The second argument names SignupWithBaseNameCallback as a string, so renaming
				// that method means changing it here too.
				LobiManager.SighUp(gameObject.name, "SignupWithBaseNameCallback", m_UserData.user.userName);
			}

			RegisterDeviceSequence();
		} // if
	}
	
	/// <summary>
	/// デバイス登録リクエスト
	/// </summary>
	/// <param name="deviceToken"></param>
	private void RequestRegisterDevice(string deviceToken)
	{
		CMNDebug.Log("RequestRegisterDevice");

		// A null token skips the request and calls RegisterDeviceSequence again. m_Register is
		// already true by then, so a repeated push callback starts no second coroutine.
		if (deviceToken != null)
		{
			++m_requestCheck;

			var request = new RequestData_LoginRegisterDevice();
			request.token = deviceToken;
			request.platform = "android";

			HttpRequestManager.Request(HttpRequestDefine.LOGIN_REGISTER_DEVICE, request, ResponseRegisterDevice);
		} // if
		else
		{
			RegisterDeviceSequence();
		} // else
	}
	
	/// <summary>
	/// デバイス登録レスポンス
	/// </summary>
	/// <param name="response"></param>
	private void ResponseRegisterDevice(HttpMsgPackRequest response)
	{
		--m_requestCheck;
	}
	
	/// <summary>
	///	デバイスのプッシュ通知登録処理
	/// </summary>
	private void RegisterDeviceSequence()
	{
		NoticeManager.RegisterDevice(m_PushSenderId, OnRegisterDeviceSequence);
	}

	private void OnRegisterDeviceSequence(string registerId)
	{
		// m_Register lets only the first push callback start the registration coroutine. Later
		// callbacks return here.
		if (m_Register)
		{
			return;
		}
		m_Register = true;
		StartCoroutine(yieldRegisterDevice(registerId));
	}

	/// <summary>
	/// デバイス登録リクエスト
	/// </summary>
	/// <param name="registerId"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator yieldRegisterDevice(string registerId)
	{
		string deviceToken = registerId;
		RequestRegisterDevice(deviceToken);
		// Each step waits on RequestWait before the next one begins, so the shop request goes out
		// after the device request.
		yield return StartCoroutine(RequestWait());

		RequestShopProductList();
		yield return StartCoroutine(RequestWait());
	}

	/// <summary>
	///	ゲーム開始処理
	/// </summary>
	private void CompleteStartupSequence()
	{
		StartCoroutine(SceneChangeSequence());
	}
	
	/// <summary>
	/// 遷移先シーケンス
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator SceneChangeSequence()
	{
		// ChangeScene runs before the first yield, so the change is requested in the same frame
		// the coroutine starts.
		ChangeScene("Home", null, true, true);
		yield return null;
	} // ChangeSequence()

	/// <summary>
	/// サインアップ完了通知
	/// </summary>
	private void SignupWithBaseNameCallback(string message)
	{
	}
}
