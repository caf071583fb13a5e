using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElveVia;

/// <summary>
/// @file   TitleTopController.cs
/// @brief  タイトルトップクラス
public class TitleTopController : AppWindowBase
{

    const long BUFF_DISK_SPACE = 1024 * 1024 * 100;

	[BeginGroup ("Title Properties"), SerializeField, DisplayName("アプリバージョン")] CMNUILabel m_LabelVersion = null;
	[SerializeField, DisplayName("クラブID")] CMNUILabel m_LabelClubId = null;
	[SerializeField, DisplayName("ボイスリスト")] AppVoiceList m_VoiceList = null;

	[SerializeField, DisplayName("開始ボタン(GameObject)")] GameObject m_ObjStart = null;
	CMNUILabel m_LabelStart = null;

	[DisplayName("引継ぎボタン(GameObject)")] GameObject m_ObjTransfer = null;
	CMNUILabel m_LabelTransfer = null;

	[DisplayName("再DLボタン(GameObject)")] GameObject m_ObjReDownload = null;
	CMNUILabel m_LabelReDownload = null;

	[DisplayName("お知らせボタン(GameObject)"), SerializeField] GameObject m_ObjInfo = null;

	[DisplayName("お問い合わせボタン(GameObject)")] GameObject m_ObjContact = null;
	CMNUILabel m_LabelContact = null;

	[SerializeField, DisplayName("サインインボタン(GameObject)")] GameObject m_ObjSignIn = null;
	CMNUILabel m_LabelSignIn = null;

	[SerializeField, DisplayName("Tipsテクスチャ")] Texture[] m_TextureTips = null;

	[SerializeField, DisplayName("ListItemAdapter")] ListItemAdapter m_ItemAdapter = null;
	[SerializeField, DisplayName("ページャー")] Pager m_Pager = null;

	[SerializeField, DisplayName("DL(GameObject)")] GameObject m_ObjDownLoad = null;
	[DisplayName("DL説明(UILabel)"), SerializeField] CMNUILabel m_LabelDLInfo = null;
	[DisplayName("DL全体進捗(UILabel)"), SerializeField] CMNUILabel m_LabelDLProgress = null;
	[SerializeField, DisplayName("DLファイル進捗(UILabel)")] CMNUILabel m_LabelDLFileProgress = null;
	[DisplayName("DLバー(UISlider)"), SerializeField, EndGroup] UISlider m_SliderDLProgress = null;

	[SerializeField, DisplayName("ロゴ部分(GameObject)")] GameObject m_ObjLogo = null;
	
	FILE_LIST_DATA m_ReadFileInfo = null;
	long m_DiskSize = 0;
	FILE_LIST[] m_ReadList = null;

    /// <summary>
    /// アプリを一時中断したかどうか
    /// </summary>
    private bool m_isPause = false;

    public static int ERROR_COUNT = 4;

	public enum EType
	{
		eTitle = 0,
		eGameStart,
		eTutorial,
	}

    EType m_Type;
	TitleScene.TitleSeverData m_SeverData = null;
	SDUserData m_UserData = null;

	AppDialog m_DialogConfirm = null;
	AppDialog m_DialogError = null;
	AppDialog m_DialogErrorCapacity = null;
	bool m_DialogCapacityIsOpen = false;
	AppDialog m_DialogTransferSuccess;
	AppDialog m_DialogAppUpdate;

	WebViewDialog m_WebView = null;

	TransferCodeInputController m_CodeInputCtrl = null;
	TransferCodePublishController m_CodePublishCtrl = null;
	
	string m_PassPhrase = string.Empty;

	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// 「さいだうんろーど」
		if (param.gmo.name == "ButtonReDownload")
		{
			m_ObjReDownload = param.gmo;
			if (m_ObjReDownload != null)
			{
				m_LabelReDownload = m_ObjReDownload.GetComponentInChildren<CMNUILabel> ();
				m_LabelReDownload.SafeText (TextData.GetText ("Title", 100020));
			}
		}
		// 「ひきつぎ」
		else if (param.gmo.name == "ButtonTransfer")
		{
			m_ObjTransfer = param.gmo;
			if (m_ObjTransfer != null)
			{
				m_LabelTransfer = m_ObjTransfer.GetComponentInChildren<CMNUILabel> ();
				m_LabelTransfer.SafeText (TextData.GetText ("Title", 100010));
			}
		}
		// 「おといあわせ」
		else if (param.gmo.name == "ButtonCS")
		{
			m_ObjContact = param.gmo;
			if (m_ObjContact != null)
			{
				m_LabelContact = m_ObjContact.GetComponentInChildren<CMNUILabel> ();
				m_LabelContact.SafeText (TextData.GetText ("Title", 100030));
			}
		}
	}

    /// <summary>
    /// Awake
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_DialogCapacityIsOpen = false;

		if (m_ObjStart != null)
		{
			m_LabelStart = m_ObjStart.GetComponentInChildren<CMNUILabel> ();
			m_LabelStart.SafeText (TextData.GetText ("Title", 100005));
		}

		if (m_ObjSignIn != null)
		{
			m_LabelSignIn = m_ObjSignIn.GetComponentInChildren<CMNUILabel>();
			m_LabelSignIn.SafeText(TextData.GetText("Title", 100040));
		}

		m_LabelDLInfo.SafeText (TextData.GetText("Title", 100410));
		
		if (m_ItemAdapter != null)
		{
			m_ItemAdapter.OnPageChanged += OnItemAdapterPageChanged;
		}

		if (CMNBehaviour<WidgetEngine>.IsExist)
		{
			Destroy(CMNBehaviour<WidgetEngine>.Instance);
		}
    }

    void OnApplicationQuit()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

	void OnDestroy()
	{
		if (m_ItemAdapter != null)
		{
			m_ItemAdapter.OnPageChanged -= OnItemAdapterPageChanged;
		}

        Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

    /// <summary>
    /// Pauseの動作等
    /// </summary>
    /// <param name="enable"></param>
    void OnApplicationPause(bool enable)
    {
        Screen.sleepTimeout = enable ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;

		if ( !enable && !CheckDiskSize() ) {
			m_isPause = true;
			OpenDialogCapacityShortage();
		}
    }

    /// <summary>
    /// 有効
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 無効
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }

	public void SetData(TitleScene.TitleSeverData _sever, EType type = EType.eTitle)
	{
		m_SeverData = _sever;
        m_Type = type;

		m_ObjStart.SafeActive (true);
		m_ObjDownLoad.SafeActive (false);

		if (CheckFirstStart ())
		{
			m_ObjTransfer.SafeActive (false);
			m_ObjReDownload.SafeActive (true);

			m_LabelClubId.gameObject.SafeActive(false);
			m_ObjContact.gameObject.SafeActive(true);
		}
		else
		{
			m_ObjTransfer.SafeActive (true);
			m_ObjReDownload.SafeActive (true);

			m_LabelClubId.gameObject.SafeActive(true);
			m_LabelClubId.SafeText (CMNUtil.StrFormat(TextData.GetText ("Title", 100060), m_SeverData.club_id.ToString()));
			m_ObjContact.gameObject.SafeActive(true);

			if (m_UserData == null)
			{
				SaveDataAccessor<SDUserData>.Load();
				m_UserData = SaveDataAccessor<SDUserData>.Data;
			}

			if (m_SeverData.first_login)
			{
				OnClickButtonNotice ();
			}
		}

        string version = ApplicationSetting.Version;
        if (CMNScriptableObject<NetworkSetting>.Instance.useNetworkName != "Product")
        {
            version += ":" + CMNScriptableObject<NetworkSetting>.Instance.useNetworkName;
            if (m_UserData != null)
            {
                version += ":" + m_UserData.user.userID;
            }
        }

		// バージョン表示
		m_LabelVersion.SafeText(CMNUtil.StrFormat (TextData.GetText ("Title", 100050), version));

		m_VoiceList.Play();

		if (type == EType.eGameStart)
		{
			m_ObjLogo.SafeActive(false);
			GameStart();
		}
	}

	public void CreateList()
	{
		if (m_ItemAdapter != null)
		{
			m_ItemAdapter.Clear ();
			int length = (m_TextureTips != null) ? m_TextureTips.Length : 0;
			m_Pager.Create (length);

			if (length > 0)
			{
				TitleTipsListItem.Data[] datas = new TitleTipsListItem.Data[length];
				for (int i = 0; i < length; ++i)
				{
					datas [i].selectNumber = i;
					datas [i].texture = m_TextureTips [i];
					datas [i].clickFunc = OnClickButtonTips;
				}

				m_ItemAdapter.Create<TitleTipsListItem.Data> (datas);
			}
		}
	}

	bool CheckFirstStart()
	{
		if (m_UserData == null)
		{
			SaveDataAccessor<SDUserData>.Load();
			m_UserData = SaveDataAccessor<SDUserData>.Data;
		}

		if (string.IsNullOrEmpty(m_UserData.user.passPhrase))
		{
			return true;
		}

		return false;
	}

	void GameStart()
	{
		m_ObjStart.SafeActive (false);
		m_ObjTransfer.SafeActive (false);
		m_ObjReDownload.SafeActive (false);
		m_ObjDownLoad.SafeActive (false);
		m_ObjInfo.gameObject.SafeActive (false);
		m_ObjContact.gameObject.SafeActive (false);
		m_ObjSignIn.SafeActive(false);

		RequestInit ();
	}

	void ReDownLoad()
	{
		CMNResources.UnloadAll(true);
		Caching.CleanCache();

		string path = AppDefine.Constant.AssetBundlePath;
		CMNUtil.DeleteDirectory(path);

		if (CheckFirstStart () == false)
		{
			GameStart ();
		}
	}

	bool CheckDiskSize()
	{
		bool ret = true;
		if (m_DiskSize > 0)
		{
            long size = NativeAccessor.GetInternalStorageFreeSize() + Caching.spaceOccupied;

			if (size < m_DiskSize)
			{
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
				ret = false;
			}
		}

		return ret;
	}

    /// <summary>
    /// ダウンロード開始
    /// </summary>
    /// <param name="read_list"></param>
	void DownloadFileList(FILE_LIST[] read_list)
    {
		HttpRequestManager.HideConnecting ();

        CMNDebug.Log("読み込む必要のあるファイル数 : " + read_list.Length.ToString());
        m_ReadList = read_list;

		// タイトルで表示するTipsテクスチャを生成
		CreateList();

		if (m_ReadList.Length > 0)
        {
			m_ObjDownLoad.SafeActive (true);

            AssetBundleManager.LoadAll(
				m_ReadList,
				DownloadUpdate,
				DownloadOne,
				DownloadFinish,
                DownloadError,
                UncompressZipFile);
        }
        else
        {
            DownloadFinish();
        }
    }

    //load 終わり次第DLキャッシュをclear
    bool DownloadOne(FILE_LIST fileData)
    {
        // アプリがポーズ中
        if (m_isPause == true) {
            return false;
        }

        if (fileData.name == "Text")
        {
            SaveDataAccessor<SDUserData>.Load();
            m_UserData = SaveDataAccessor<SDUserData>.Data;

            m_UserData.textFileData = fileData;

            SaveDataAccessor.Save(typeof(SDUserData));
        }
        else
        {
            CMNResources.Unload(fileData.name);
        }

        return true;
    }
    
    void UncompressZipFile(FILE_LIST fileData, int uncompressNum, int totalNum)
    {
    }

    /// <summary>
    /// エラー確認
    /// </summary>
    /// <returns></returns>
	bool DownloadError()
	{
        // エラー数確認
		if (CMNBehaviour<AssetBundleManager>.Instance.ErrorCount > ERROR_COUNT)
        {
            // エラー発生ダイアログ表示
            OpenDialogNetworkError(OnNetworkErrorOK);
            return true;
        }

		return false;
	}

    /// <summary>
    /// エラーダイアログOK押下
    /// </summary>
    /// <param name="no"></param>
	void OnNetworkErrorOK(int no)
    {
		// エラーダイアログを閉じる
		m_DialogError.Close(false);
        // ダウンロード開始
        AssetBundleManager.ReLoad();
    }

    /// <summary>
    /// ダウンロード終了
    /// </summary>
	void DownloadFinish()
    {
        if (m_isPause == true) {
            return;
        }

        CMNDebug.Log("Download Finish!");

		if (CMNBehaviour<AssetBundleManager>.Instance.m_ReadList != null)
		{
			m_LabelDLProgress.SafeText (CMNUtil.StrFormat (TextData.GetText ("Title", 100100), CMNBehaviour<AssetBundleManager>.Instance.m_ReadList.Length.ToString (), CMNBehaviour<AssetBundleManager>.Instance.m_ReadList.Length.ToString ()));
			m_LabelDLFileProgress.SafeText ("100％");
		}

		if (m_SliderDLProgress != null)
		{
			m_SliderDLProgress.value = 100;
		}

		StartCoroutine (LoadFirstAssetBundle ());
    }

    /// <summary>
    /// ダウンロード進行
    /// </summary>
    /// <param name="progress"></param>
	void DownloadUpdate(float progress)
    {
		if (CMNBehaviour<AssetBundleManager>.Instance.m_ReadList != null)
		{
			m_LabelDLProgress.SafeText (CMNUtil.StrFormat (TextData.GetText ("Title", 100100), CMNBehaviour<AssetBundleManager>.Instance.ReadCount.ToString (), CMNBehaviour<AssetBundleManager>.Instance.m_ReadList.Length.ToString ()));
			m_LabelDLFileProgress.SafeText (string.Format ("{0:D}", (int)(progress * 100)) + "％");
		}

		if (m_SliderDLProgress != null)
		{
			m_SliderDLProgress.value = progress;
		}
    }

    /// <summary>
    /// 一番はじめのアセットバンドルを読み込んでからゲームシーンに遷移
    /// </summary>
    /// <returns></returns>
	private IEnumerator LoadFirstAssetBundle()
    {
        //読み込んだアセットバンドルをクリア
		CMNBehaviour<AssetBundleManager>.Instance.Clear();
		HttpRequestManager.ShowConnecting (IndicatorType.Small, string.Empty);

		yield return StartCoroutine(CMNResources.yieldAssetBundle(this, "Text"));
		yield return StartCoroutine(CMNResources.yieldAssetBundle(this, "Common"));
		yield return StartCoroutine(CMNResources.yieldAssetBundle(this, "tx_Common"));
        yield return StartCoroutine(CMNResources.yieldAssetBundle(this, "BGM"));

        SoundSetting soundSet = null;
        yield return StartCoroutine(CMNResources.yieldLoad(this, "Setting/SoundSetting", typeof(SoundSetting), (rd) =>
        {
            soundSet = rd.obj as SoundSetting;
        }));
        CMNScriptableObject<SoundSetting>.ClearInstance();
        CMNScriptableObject<SoundSetting>.SetInstance<SoundSetting>(soundSet);

        CMNResources.SetDeleteEnable("Common", false);
        CMNResources.SetDeleteEnable("tx_Common", false);
        CMNResources.SetDeleteEnable("BGM", false);
        CMNResources.SetDeleteEnable("Text", false);
        CMNResources.SetDeleteEnable("Setting", false);

		// テキストをロード
		yield return StartCoroutine (TextData.LoadTextFile ());

		//アセットバンドルを使用可能に
		CMNScriptableObject.AssetBundleEnable = true;

        // システムで使用される可能性のある音を事前に作成しておく
        AppSystem.Instance.CreateSystemVoice();

        //読み込んだアセットバンドルをクリア
		CMNBehaviour<AssetBundleManager>.Instance.Clear();

        //メモリを開放
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();

		HttpRequestManager.HideConnecting ();
		TitleScene _Scene = SceneBase.Instance as TitleScene;
		_Scene.ChangeScene("Startup", null, true, true);
	}

	void ReTitle(int no)
	{
		TitleScene _Scene = SceneBase.Instance as TitleScene;
		_Scene.ChangeScene("Title", null, true, false);
	}

    /// <summary>
    /// ゲーム開始ボタン押下
    /// 再度DLボタン押下
    /// </summary>
	public void OnClickButton()
	{
		m_ObjStart.SafeActive (false);
		if (CheckFirstStart ())
		{
			if(LobiManager.RecSupportGet()) {
				m_UserData.user.recording = false;
				SaveDataAccessor<SDUserData>.Data = m_UserData;
				SaveDataAccessor.Save (typeof(SDUserData));
			}

			OpenDialogTransferConfirm ();
		}
		else
		{
			GameStart ();
		}
	}

	public void OnClickButtonTransferCode()
	{
		RequestGetTransferCode();
	}

	public void OnClickButtonReDownLoad()
	{
		OpenDialogReDownLoadConfirm();
	}

	public void OnClickButtonNotice()
	{
        string url = HttpMsgPackRequest.GetRequestUrl("info/Index/");
        OpenWebView (url, TextData.GetText ("WebView", 600000));
	}

	public void OnClickButtonContact()
	{
		if (m_UserData == null)
		{
			SaveDataAccessor<SDUserData>.Load();
			m_UserData = SaveDataAccessor<SDUserData>.Data;
		}

		WebViewContact(m_SeverData.club_id, m_UserData.user.userName);
	}

	void WebViewContact(string friend_code, string user_name)
	{
		string param = "?ID=" + UnityEngine.WWW.EscapeURL(friend_code);
		param += "&Name=" + UnityEngine.WWW.EscapeURL(user_name);
		param += "&OS=" + UnityEngine.WWW.EscapeURL(UnityEngine.SystemInfo.operatingSystem);
		param += "&PLATFORM=" + UnityEngine.WWW.EscapeURL ("GooglePlay");
		param += "&DeviceModel=" + UnityEngine.WWW.EscapeURL(UnityEngine.SystemInfo.deviceModel.ToString());
		param += "&AppVer=" + UnityEngine.WWW.EscapeURL(ApplicationSetting.Version);

        string url = HttpMsgPackRequest.GetRequestUrl("support/Support/") + param;
        CMNDebug.Log(url);
		OpenWebView (url, TextData.GetText ("WebView", 600003));
	}

	public void OnClickButtonSignIn()
	{
		SocialPlatformManager.SignIn(null);
	}
	
	public void OnClickButtonTips()
	{
		if (m_ItemAdapter != null)
		{
			m_ItemAdapter.MoveScrollByPage (1);
		}
	}

	private void OnItemAdapterPageChanged()
	{
		m_Pager.OnPageChanged(m_ItemAdapter.PageIndex);
	}

	void OnDialogButtonEventLawNo()
	{
		m_ObjStart.SafeActive (true);
	}

	void OnDialogButtonEventLawYes()
	{
		GameStart ();
	}

	void OpenDialogReDownLoadConfirm()
	{
		if (m_DialogConfirm == null)
		{
			UnityEngine.Camera _Camera = SceneBase.Instance.FrontCamera ();
			m_DialogConfirm = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogConfirm", (_Camera != null) ? _Camera.transform.Find("Panel") : null);
		}

		if (m_DialogConfirm != null)
		{
			string title = TextData.GetText ("Title", 100402);
			string text = TextData.GetText ("Title", 100403);

			m_DialogConfirm.SetData(title, text, null);
			m_DialogConfirm.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));
			m_DialogConfirm.ButtonFunction = OnDialogButtonEventReDonwLoadConfirm;
			m_DialogConfirm.Open();
		}
	}

	void OnDialogButtonEventReDonwLoadConfirm(int result)
	{
		if (result == 1)
		{ // はい
			ReDownLoad ();
		}
		else if (result == 0)
		{ // いいえ
		}
	}

	void OpenDialogTransferCode()
	{
		// ひきつぎ
		// ひきつぎコード表示ダイアログ
		if (m_Closing || m_Opening)
		{
			return;
		}

		var _Scene = SceneBase.Instance as AppScene ;

		if (m_CodePublishCtrl == null)
		{
			GameObject dialogObj = _Scene.CreateLinkPrefab ("CmnTransferCodePublishWindow");
			if (dialogObj == null)
			{
				return;
			}

			m_CodePublishCtrl = dialogObj.GetComponent<TransferCodePublishController> ();
			if (m_CodePublishCtrl == null)
			{
				return;
			}
		
		}

		m_CodePublishCtrl.SetData (TextData.GetText("Home", 60400),
			TextData.GetText ("Title", 100411),
			TextData.GetText ("Title", 100406),
			m_SeverData.transfer_code);
		m_CodePublishCtrl.BackGround = AppUtil.CreateBackGround (new Color(0.0f,0.0f,0.0f,0.5f), null);
		m_CodePublishCtrl.Open ();
	}

	void OpenDialogTransferConfirm()
	{
		if (m_DialogConfirm == null)
		{
			UnityEngine.Camera _Camera = SceneBase.Instance.FrontCamera ();
			m_DialogConfirm = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogConfirm", (_Camera != null) ? _Camera.transform.Find("Panel") : null);
		}

		if (m_DialogConfirm != null)
		{
			string title = TextData.GetText ("Title", 100200);
			string text = TextData.GetText ("Title", 100201);

			m_DialogConfirm.SetData (title, text, null);
			m_DialogConfirm.SetButtonText (TextData.GetText ("System", 10137), TextData.GetText ("System", 10136));
			m_DialogConfirm.ButtonFunction = OnDialogButtonEventTransferConfirm;
			m_DialogConfirm.Open();
		}
	}

	void OnDialogButtonEventTransferConfirm(int result)
	{
		if (result == 1)
		{ // はい
			OpenLawWebView ();
		}
		else if (result == 0)
		{ // いいえ
			OpenDialogInputTransferCode ();
		}
	}


	void OpenDialogInputTransferCode()
	{ 
		if (m_Closing || m_Opening)
		{
			return;
		}

		if (m_CodeInputCtrl == null)
		{
			var _Scene = SceneBase.Instance as TitleScene ;

			GameObject dialogObj = _Scene.CreateLinkPrefab ("CmnTransferCodeInputWindow");
			if (dialogObj == null)
			{
				return;
			}

			m_CodeInputCtrl = dialogObj.GetComponent<TransferCodeInputController> ();
			if (m_CodeInputCtrl == null)
			{
				return;
			}
		}

		m_CodeInputCtrl.SetData (RequestTransfer, TransferCodeInputNoFunc);
		m_CodeInputCtrl.BackGround = AppUtil.CreateBackGround (new Color(0.0f,0.0f,0.0f,0.5f), null);
		m_CodeInputCtrl.Open ();
	}

	void TransferCodeInputNoFunc()
	{
		OpenDialogTransferConfirm ();
	}

	void OpenDialogCapacityShortage()
	{
		if (m_DialogCapacityIsOpen)
		{
			return;
		}

		if (m_DialogErrorCapacity == null)
		{
			UnityEngine.Camera _Camera = SceneBase.Instance.FrontCamera ();
			m_DialogErrorCapacity = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "ErrorDialog", (_Camera != null) ? _Camera.transform.Find("Panel") : null);
		}

		if (m_DialogErrorCapacity != null)
		{
			long size = m_DiskSize / (1024 * 1024);
			string title = TextData.GetText("Title", 100404);
			string text = CMNUtil.StrFormat(TextData.GetText("Title", 100405), size.ToString());

			m_DialogErrorCapacity.SetData(title, text, null);
			m_DialogErrorCapacity.SetButtonText(TextData.GetText("System", 10100), null);
			m_DialogErrorCapacity.ButtonFunction = OnClickCapacityDialogError;
			m_DialogErrorCapacity.Open ();

			m_DialogCapacityIsOpen = true;
		}
	}

	void OnClickCapacityDialogError(int button)
	{
        UnityEngine.Application.LoadLevel("Title");

		m_DialogCapacityIsOpen = false;
	}

	void OpenDialogNetworkError(System.Action<int> func)
	{
		if (m_DialogError == null)
		{
			UnityEngine.Camera _Camera = SceneBase.Instance.FrontCamera ();
			m_DialogError = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "ErrorDialog", (_Camera != null) ? _Camera.transform.Find("Panel") : null);
		}

		if (m_DialogError != null)
		{
			string text = TextData.GetText("System", 10011);

			m_DialogError.SetData(string.Empty, text, null);
			m_DialogError.SetButtonText(TextData.GetText("System", 10106), null);
			m_DialogError.ButtonFunction = func;
			m_DialogError.Open ();
		}
	}

	void OpenWebView(string _url, string _text)
	{
		if (m_WebView == null)
		{
			m_WebView = AppUtil.CreateWebView(transform);
		}

		if (m_WebView != null)
		{
			m_WebView.SetData (_url, _text, null, string.Empty);
			m_WebView.BackGround = AppUtil.CreateBackGround (new Color(0.0f,0.0f,0.0f,0.5f), null);
			m_WebView.Open ();
		}
	}

	void OpenLawWebView()
	{
        string url = HttpMsgPackRequest.GetResourceUrl("resource/law/");
		string title = TextData.GetText("WebView", 600002);

		if (m_WebView == null)
		{
			m_WebView = AppUtil.CreateWebView(transform);
		}

		if (m_WebView != null)
		{
			m_WebView.SetData (url, title, null, string.Empty);
			m_WebView.SetButtonData(TextData.GetText("Title", 100700), TextData.GetText("Title", 100701), OnDialogButtonEventLawYes, OnDialogButtonEventLawNo);
			m_WebView.BackGround = AppUtil.CreateBackGround (new Color(0.0f,0.0f,0.0f,0.5f), null);
			m_WebView.Open ();
		}
	}

    /// <summary>
    /// タイトル初期化リクエスト
    /// </summary>
	void RequestInit()
	{
        AppSystem.Instance.IsErrorResponseDialog = false;

        RequestData_TitleInit requestData = new RequestData_TitleInit();
		requestData.full_download = this.CheckFirstStart ();

        if (Application.platform == RuntimePlatform.Android)
        {
            HttpRequestManager.Request(HttpRequestDefine.FILELIST_ANDROID, requestData, ResponseInit);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            HttpRequestManager.Request(HttpRequestDefine.FILELIST_IPHONE, requestData, ResponseInit);
        }
        else
        {
            HttpRequestManager.Request(HttpRequestDefine.FILELIST_ANDROID, requestData, ResponseInit);
        }
    }

    //ダウンロードするものを出力する
    void ResponseInit(HttpMsgPackRequest response)
    {
		AppSystem.Instance.IsErrorResponseDialog = true;
		StartCoroutine (yieldCheck (response));
	}

	IEnumerator yieldCheck(HttpMsgPackRequest response)
	{
        yield return 0;

        bool errorEnable = true;
		if (response.isSuccess)
		{
			ResponseData_TitleInit data = response.GetResponseData<ResponseData_TitleInit>();

			if (data != null && data.isSuccess)
			{
				if (string.IsNullOrEmpty(data.fileList) == false)
				{
                    m_ReadFileInfo = LitJson.JsonMapper.ToObject<FILE_LIST_DATA>(data.fileList);
					CMNResources.SetVersionFolder(m_ReadFileInfo.folder);

					HttpRequestManager.ShowConnecting(IndicatorType.Normal, string.Empty);
					yield return StartCoroutine(CMNResources.CheckUnUsedFile(this, m_ReadFileInfo.files));
					HttpRequestManager.HideConnecting();

					m_DiskSize = long.Parse(m_ReadFileInfo.diskSize);
					if (m_DiskSize > 0)
					{
						Caching.maximumAvailableDiskSpace = m_DiskSize + BUFF_DISK_SPACE;
					}

					if (CheckDiskSize())
					{
						Screen.sleepTimeout = SleepTimeout.NeverSleep;

						HttpRequestManager.ShowConnecting(IndicatorType.Small, string.Empty);
						AssetBundleManager.IsLoaded(m_ReadFileInfo, (read_list) =>
							{
								DownloadFileList(read_list);
							});

						errorEnable = false;
					}
					else
					{
						OpenDialogCapacityShortage();
						yield break;
					}
				}
				else
				{
					CMNDebug.Log("None FileList");
				}
			}
		}
		else
        {
			if (response.ResponseCode == 100003)
			{
				OpenDialogAppUpdate ();
			}
			else
			{
				// エラーダイアログを開く
				AppSystemDialog dialog = ElveVia.CMNBehaviour<AppSystem>.Instance.OpenDialog();
			    if (dialog != null)
			    {
					dialog.SetData(response, ResponseInit, null, CloseErrorDialog, OnCkickErrorDialogCloseButton);
			    }
			}

			yield break;
        }

		if (errorEnable)
		{
			ReTitle(0);
		}
	}

	void OpenDialogAppUpdate()
	{
		if (m_DialogAppUpdate == null)
		{
			UnityEngine.Camera _Camera = SceneBase.Instance.FrontCamera();
			m_DialogAppUpdate = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogConfirm", (_Camera != null) ? _Camera.transform.Find("Panel") : null);
		}
		
		if (m_DialogAppUpdate != null)
		{
			string title = TextData.GetText("Title", 100408);
			string text = TextData.GetText("Title", 100409);
			
			m_DialogAppUpdate.SetData(title, text, null);
			m_DialogAppUpdate.SetButtonText(TextData.GetText("System", 10101), null);
			m_DialogAppUpdate.ButtonFunction = OpenStore;
			m_DialogAppUpdate.Open();
		}
	}

	protected void OpenStore(int _type)
	{
		#if UNITY_ANDROID
		UnityEngine.Application.OpenURL ("market://details?id=jp.co.brinolin.cosmicball");
		#elif UNITY_IPHONE
		UnityEngine.Application.OpenURL("https://itunes.apple.com/jp/app/id/706440232");
		#elif UNITY_STANDALONE_WIN || UNITY_EDITOR
		#endif

		ReTitle(0);
	}

	// エラーダイアログを閉じる
	protected bool CloseErrorDialog()
	{
		AppSystemDialog dialog = ElveVia.CMNBehaviour<AppSystem>.Instance.SystemDialog;
		if (dialog != null)
		{
			if (dialog.BackGround != null)
			{
				dialog.BackGround.SetActive(false);
			}
		}

		return true;
	}
	
	// エラーダイアログの閉じるボタン押下
	protected void OnCkickErrorDialogCloseButton()
	{
		ReTitle(0);
	}

	public FILE_LIST[] GetTutorialFile(FILE_LIST[] fileList)
	{
		List<FILE_LIST> list = new List<FILE_LIST>();
        
		foreach (FILE_LIST data in fileList)
		{
			if (data.name == "001_1_hm_v00" || data.name == "003_1_hm_v00" || data.name == "005_1_hm_v00" || data.name == "006_1_hm_v00"
				|| data.name == "007_1_hm_v00" || data.name == "009_1_hm_v00" || data.name == "011_1_hm_v00" || data.name == "012_1_hm_v00"
				|| data.name == "015_1_hm_v00" || data.name == "019_1_hm_v00" || data.name == "026_1_hw_v00" || data.name == "043_2_hm_v00")
			{
				list.Add (data);
			}
			else if (data.name == "mdl_001_hm_v00" || data.name == "mdl_003_hm_v00" || data.name == "mdl_005_hm_v00" || data.name == "mdl_006_hm_v00"
				|| data.name == "mdl_007_hm_v00" || data.name == "mdl_009_hm_v00" || data.name == "mdl_011_hm_v00" || data.name == "mdl_012_hm_v00"
				|| data.name == "mdl_015_hm_v00" || data.name == "mdl_019_hm_v00" || data.name == "mdl_026_hw_v00" || data.name == "mdl_043_hm_v00")
			{
				list.Add (data);
			}
			else if (data.name == "voice_genki" || data.name == "voice_m_cool01" || data.name == "voice_m_country02" || data.name == "voice_m_intelli01_r"
				|| data.name == "voice_m_knight01" || data.name == "voice_m_naughty01" || data.name == "voice_m_neutral01" || data.name == "voice_m_rough02"
				|| data.name == "voice_m_rough03" || data.name == "voice_m_veteran03" || data.name == "voice_m_wild02" || data.name == "voice_m_wild04")
			{
				list.Add (data);
			}
            else if (data.name == "Stage01_v01")
            {
                list.Add(data);
            }
			else if (data.name == "Common" || data.name == "Startup" || data.name == "Home" || data.name == "Battle" || data.name == "Result"
				|| data.name == "tx_Common" || data.name == "tx_Home" || data.name == "tx_Battle" || data.name == "tx_Result")
			{
				list.Add (data);
			}
            else if (data.name == "Text" || data.name == "Setting" || data.name == "BGM" || data.name == "UIParts")
            {
                list.Add(data);
            }
            else if (data.name == "voice_battle" || data.name == "ai_cosmic")
            {
                list.Add(data);
            }
		}
		
		return list.ToArray();
	}

	void OpenDialogTransferSuccess()
	{
		if (m_DialogTransferSuccess == null)
		{
			UnityEngine.Camera _Camera = SceneBase.Instance.FrontCamera ();
			m_DialogTransferSuccess = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogConfirm", (_Camera != null) ? _Camera.transform.Find("Panel") : null);
		}

		if (m_DialogTransferSuccess != null)
		{
			string title = TextData.GetText ("Title", 100200);
			string text = TextData.GetText ("Title", 100407);
			
			m_DialogTransferSuccess.SetData(title, text, null);
			m_DialogTransferSuccess.SetButtonText(TextData.GetText ("System", 10101), null);
			m_DialogTransferSuccess.ButtonFunction = TransferSuccessFunc;
			m_DialogTransferSuccess.Open();
		}
	}

	void TransferSuccessFunc(int _res)
	{
		if (_res == 1)
		{
			GameStart ();
		}
	}
	
	/*
	 * 通信
	 */ 
	// 通信
	IEnumerator yieldRequestGetTransferCode()
	{
		var _Scene = SceneBase.Instance as AppScene ;

		_Scene.LockInput () ;

		RequestGetTransferCode ();

		yield return StartCoroutine (_Scene.RequestWait ());
		
		_Scene.UnLockInput () ;
		
		OpenDialogTransferCode ();
	}
	
	public void RequestTransfer(string _transfer_code)
	{
		var _Scene = SceneBase.Instance as AppScene ;
		_Scene.LockInput () ;

        RequestData_TitleTransfer requestData = new RequestData_TitleTransfer();
		requestData.transfer_code = _transfer_code;
		m_PassPhrase = System.Guid.NewGuid().ToString();
		requestData.pass_phrase = m_PassPhrase;
		requestData.device_id = UnityEngine.SystemInfo.deviceUniqueIdentifier;
		HttpRequestManager.ErrorResponse = null;
		HttpRequestManager.Request (HttpRequestDefine.TITLE_TRANSFER, requestData, ResponseTransfer);
	}
	
	public void ResponseTransfer(HttpMsgPackRequest response)
	{
		var _Scene = SceneBase.Instance as AppScene ;
		_Scene.UnLockInput () ;

		HttpRequestManager.ErrorResponse = _Scene.DefaultErrorResponse;
		
		if (response.isSuccess)
		{
			ResponseData_TitleTransfer data = response.GetResponseData<ResponseData_TitleTransfer>();
			
			if (data.isSuccess)
			{
				CMNDebug.Log("成功 title/Transfer");

				Cosmicball.RuntimeData.UserId = (uint)data.user_id;
				HttpRequestManager.UserId = Cosmicball.RuntimeData.UserId;
				Cosmicball.RuntimeData.AuthToken = data.auth_token;
				HttpRequestManager.AuthToken = Cosmicball.RuntimeData.AuthToken;

				m_UserData.user.userID = (uint)data.user_id;
				m_UserData.user.passPhrase = m_PassPhrase;
				SaveDataAccessor<SDUserData>.Data = m_UserData;
				SaveDataAccessor.Save (typeof(SDUserData));

				m_SeverData.m_transfer = true;

				m_CodeInputCtrl.Close(false);
				OpenDialogTransferSuccess();
			}
		}
		else
		{
			m_CodeInputCtrl.SetError(true);
		}
	}

	public void RequestGetTransferCode()
	{
		// まだログインOKになっていないなら
		if (m_UserData == null)
		{
			SaveDataAccessor<SDUserData>.Load();
			m_UserData = SaveDataAccessor<SDUserData>.Data;
		}

		if (string.IsNullOrEmpty (m_UserData.user.passPhrase)) 
		{
			return;
		}

		var _Scene = SceneBase.Instance as AppScene ;

		_Scene.LockInput () ;

		RequestData_HomeTransferCode requestData = new RequestData_HomeTransferCode();
		requestData.user_id = m_UserData.user.userID;
		
		HttpRequestManager.Request (HttpRequestDefine.HOME_TRANSFER_CODE, requestData, ResponseTransferCode);
	}

	void ResponseTransferCode(HttpMsgPackRequest response)
	{
		var _Scene = SceneBase.Instance as AppScene ;
		_Scene.UnLockInput () ;

		if (response.isSuccess)
		{
			ResponseData_TransferCode data = response.GetResponseData<ResponseData_TransferCode>();

			CMNDebug.Log("成功 home/TransferCode");
			
			if (data != null && data.isSuccess)
			{
				if (data != null)
				{
					m_SeverData.transfer_code = data.code;
					OpenDialogTransferCode ();
				}
			}
		}
	}
}
