/*
 * Runs the user-data menu window: it labels three buttons, stores server data, and opens the VIP,
 * backup-code and crystal-contents screens. The backup path is asynchronous. The button loads
 * local save data and sends the user ID to the transfer-code endpoint, and only a successful
 * response opens the transfer-code dialog with the returned code. The transfer-code and
 * crystal-contents dialogs are created from link prefabs on first use and then reused. Call
 * SetData before the crystal-contents button, because that dialog receives the stored server data.
 */
using UnityEngine;
using ElveVia;

/// <summary>
/// ユーザーデータ管理メニューコントローラー
/// </summary>
public class UserDataMenuContoroller : AppWindowBase
{
	/// <summary>
	/// These values are compared with param.number of the linked buttons, so this order must match
	/// the prefab slot numbers: 0 is VIP, 1 is backup and 2 is crystal contents.
	/// </summary>
	private enum EMenu
	{
		eVIP,				// VIPモード
		eBackUp,			// バックアップ
		eCrystalContents		// クリスタルコンテンツ

	}

	// サーバーデータ
	private EtcMenuScene.EtcMenuSeverData m_SeverData = null;

	// バックアップ券発行ダイアログ
	private TransferCodePublishController m_TransferCode = null;

	// クリスタルコンテンツ月額オプション
	private CrystalContentsController m_CrystalContents = null;
	
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Any number outside the enum leaves that child's label unchanged.
        switch (param.number)
		{
			case (int)EMenu.eVIP:
			{
				param.gmo.GetComponentInChildren<CMNUILabel>().SafeText(TextData.GetText("Home", 60800));
			}
			break;
			case (int)EMenu.eBackUp:
			{
				param.gmo.GetComponentInChildren<CMNUILabel>().SafeText(TextData.GetText("Home", 60801));
			}
			break;
			case (int)EMenu.eCrystalContents:
			{
				param.gmo.GetComponentInChildren<CMNUILabel>().SafeText(TextData.GetText("Home", 60802));
			}
			break;
		}
    }

	public void SetData(EtcMenuScene.EtcMenuSeverData _sever)
	{
		// タイトル文字変更
		SettingWidget(TextData.GetText("Caption", 400003), string.Empty);
		
		m_SeverData = _sever;
	}

	/// <summary>
	/// バックアップ引き継ぎコードダイアログを表示
	/// </summary>
	/// <param name="_code"> 引き継ぎコード </param>
	public void CreateTransferCode(string _code)
	{
		// The dialog is created once and cached, and later calls reopen the same instance.
		if(m_TransferCode == null)
		{
			// The current scene must be an AppScene, because the as-cast gives null otherwise and
			// the next call would dereference it.
			AppScene monobeHavinngObject = ElveVia.SceneBase.Instance as AppScene;
			var linkPrefab = monobeHavinngObject.CreateLinkPrefab("CmnTransferCodePublishWindow");
			m_TransferCode = linkPrefab.GetComponent<TransferCodePublishController>();
		}

		if (null != m_TransferCode)
		{
			// 背景を入力禁止にする
			m_TransferCode.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f), null);
			
			// 開く
			m_TransferCode.Open();
			
			// The text is set after Open, using three text-table entries plus the code returned by
			// the server.
			m_TransferCode.SetData( TextData.GetText("Home", 60400), TextData.GetText("Title", 100411), TextData.GetText("Title", 100406), _code);
		}
	}


	/// <summary>
	/// VIPモードボタン押下
	/// </summary>
	public void OnClickVIP()
	{
		AppScene monobeHavinngObject = ElveVia.SceneBase.Instance as AppScene;
		monobeHavinngObject.OpenMenuAnimWait(2);
	}

	/// <summary>
	/// データバックアップボタン押下
	/// </summary>
	public void OnClickBackUp()
	{
		RequestGetTransferCode();
	}

	/// <summary>
	/// クリスタルコンテンツ月額オプションボタン押下
	/// </summary>
	public void OnClickCrystalContents()
	{
		if(m_CrystalContents == null)
		{
			AppScene monobeHavinngObject = ElveVia.SceneBase.Instance as AppScene;
			var linkPrefab = monobeHavinngObject.CreateLinkPrefab("[Dialog]UserDateCrystalContents");
			m_CrystalContents = linkPrefab.GetComponent<CrystalContentsController>();
		}

		if (null != m_CrystalContents)
		{
			// 背景を入力禁止にする
			m_CrystalContents.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f), null);
			
			// The server data stored by SetData is handed over before Open; if SetData never ran,
			// this passes null.
			m_CrystalContents.SetData(m_SeverData);
			// 開く
			m_CrystalContents.Open();
		}
	}


	public void RequestGetTransferCode()
	{
		//セーブデータの読み込み
		SaveDataAccessor<SDUserData>.Load();
		// Load runs first, so Data holds the saved user record whose userID is sent.
		SDUserData data = SaveDataAccessor<SDUserData>.Data;

		var reqMsg = new RequestData_HomeTransferCode();
		reqMsg.user_id = data.user.userID;
		// ResponseTransferCode receives the reply when the request completes.
		HttpRequestManager.Request(HttpRequestDefine.HOME_TRANSFER_CODE, reqMsg, ResponseTransferCode);
	}

	private void ResponseTransferCode(HttpMsgPackRequest response)
	{
		if( response.isSuccess )
		{
			// Both the transport result and the payload's own isSuccess must be true. Any other
			// outcome opens nothing here.
			var resCardSetData = response.GetResponseData<ResponseData_TransferCode>();
			CMNDebug.Log("成功 home/TransferCode");
			
			if (resCardSetData != null && resCardSetData.isSuccess)
			{
				// 通信成功
				CreateTransferCode(resCardSetData.code);
			}
		}
	}
}
