/*
 * Persistent app-wide system object that owns the system camera and what hangs under it: screen
 * fades, the now-loading panel, dialogs, the connecting indicator, a chained system voice player
 * and in-app purchase handling. Awake sets these up and keeps the object alive across scene loads.
 * Purchases flow from Begin, Restore or PurchaseBuy through StoreManager callbacks into
 * RequestShopBuyStone, which sends a receipt to the server, and ResponseShopBuyStone credits the
 * currency and drops the saved receipt. GooglePurchase receipts not yet answered are kept in the
 * SDPurchase save data keyed by order id. Restore passes resend them one at a time, using
 * m_requestCheck as a wait gate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElveVia;
using System;


/// <summary>
/// アプリケーション共通システム。
/// シーン初期化前にインスタンスを生成しておく。
/// フェードの実行、及びダイアログの生成を行う。
/// </summary>
public class AppSystem : CMNBehaviour<AppSystem>
{
	// --------------------------------------------
	// Field

	private Camera myCamera = null;

	/// <summary>
	/// Reused by OpenDialogM1 for purchase cancel and failure messages, so a new dialog is only
	/// created while this is null.
	/// </summary>
	private AppDialog m_Dialog = null;

	private AppVoiceList m_VoiceList = null;
	/// <summary>
	/// Voice sequence being played and the index of its current entry; NextVoice advances
	/// m_VoiceIndex through m_VoiceData.
	/// </summary>
	private Cosmicball.VoiceData[] m_VoiceData = null;
	private int m_VoiceIndex = 0;
	/// <summary>
	/// Handles of the play and wait coroutines; while either is non-null PlayVoiceArray ignores new
	/// requests, and only StopVoice sets them back to null.
	/// </summary>
	private IEnumerator m_PlayVoiceFunc = null;
	private IEnumerator m_WaitVoiceFunc = null;

	[SerializeField]
	[DisplayName("BGMフェードアウト(秒)")]
	private float m_BgmFadeOutTime = 1.0f;

	/// <summary>
	/// フェードアウトするタイム
	/// </summary>
	public float FadeOutTime
	{
		get { return m_BgmFadeOutTime; }
	}

	protected GameObject m_FadeObject = null;
	protected DWFade m_FadeComponent = null;
	/// <summary>
	/// Set by FadeStart and cleared by FadeEnd, which DWFade is given as its completion callback.
	/// </summary>
	protected bool m_isFading = false;

	/// <summary>
	/// フェード中のフラグ。
	/// フェード中は入力の受け取りを無効する等の目的で利用する。
	/// </summary>
	public static bool IsFading
	{
		get { return instance.m_isFading; }
	}

	/// <summary>
	/// Begin and Restore set this false while the store flow runs; LoadProductListResponse and the
	/// restore-failure path set it back to true.
	/// </summary>
	private bool m_isErrorResponseDialog = true;
	public bool IsErrorResponseDialog
	{
		get { return m_isErrorResponseDialog; }
		set { m_isErrorResponseDialog = value; }
	}

	private bool m_isErrorRetry = true;
	public bool IsErrorRetry
	{
		get { return m_isErrorRetry; }
		set { m_isErrorRetry = value; }
	}

	/// <summary>
	/// When false, the next OpenNowLoading call skips the panel and turns this back on, so the
	/// setter suppresses a single call only.
	/// </summary>
	private bool m_ShowNowLoading = true;
	private GameObject m_ObjNowLoading = null;
	public virtual bool IsShowNowLoaging
	{
		set { m_ShowNowLoading = value; }
	}
	private NowLoadingController m_CtrlNowLoading = null;

	private AppSystemDialog m_SystemDialog = null;
	public AppSystemDialog SystemDialog
	{
		get
		{
			// Created on first read; myCamera from Awake must be set by then.
			if (m_SystemDialog == null)
			{
				// システムダイアログを探す。見つからなかったらカメラの下に生成
				Transform panel = myCamera.transform.Find("Panel");
				if (panel == null) panel = myCamera.transform;
				m_SystemDialog = AppSystemDialog.CreateDialog(panel);
			}
			return m_SystemDialog;
		}
	}

	/// <summary>
	/// Store purchase object behind the current server request; on success ResponseShopBuyStone
	/// passes it to StoreManager.RemovePurchasedProduct.
	/// </summary>
	private object m_PurchaseRequestData = null;

	/// <summary>
	/// Product ids given to Begin; Restore and every restore pass reuse them.
	/// </summary>
	private string[] m_ProductIds = null;

	/// <summary>
	/// Result callback of Begin or Restore; m_PurchaseOKEnable turns true once it has been called,
	/// so it fires at most once per flow.
	/// </summary>
	private Action<bool> m_PurchaseOKFunc = null;
	private bool m_PurchaseOKEnable = false;

	/// <summary>
	/// Number of buy requests sent but not yet answered; RequestWait polls until it is back to 0.
	/// </summary>
	private int m_requestCheck = 0;

	/// <summary>
	/// Save-data key of the latest request, which the response removes from SDPurchase.restore;
	/// sending one request at a time keeps key and response matched.
	/// </summary>
	private string m_RequestKey = null;
	/// <summary>
	/// Result callback of PurchaseBuy; m_PurchaseBuyResultEnable lets only the first server
	/// response after the purchase start yieldRestoreCheck.
	/// </summary>
	private Action<ResponseData_BuyCrystal> m_PurchaseBuyResult = null;
	private bool m_RestoreFailed = false;
	private bool m_PurchaseBuyResultEnable = false;

	/// <summary>
	/// Stays true until StoreManager calls ConsumeCheck back, which ends ConsumeCheckWait.
	/// </summary>
	private bool m_ConsumeCheckEnable = false;

	// --------------------------------------------
	// Mono

	protected override void Awake()
	{

		DisableSystemUI.DisableNavUI();

		// 起動時に１回だけ設定内容に応じた挙動に切り替える。
		ApplicationSetting.Setup();

		// 子にCameraが存在することが前提。
		myCamera = GetComponentInChildren<Camera>();
		if (myCamera == null)
		{
			Debug.LogWarning("missing system camera");
		}

		// 針クルクル追加
		if (myCamera != null)
		{
			// The spinner prefab under the camera becomes HttpRequestManager's connecting
			// indicator and starts hidden.
			GameObject connect = CMNUtil.InstantiatePrefub(
			  "Prefabs/Common/CmnLoading",
			  "Connecting",
			  myCamera.transform);
			if (connect != null)
			{
				connect.transform.localScale = Vector3.one;
				HttpRequestManager.ConnectingObject = connect;
				connect.SetActive(false);
			}
		}

		//アナリティクス処理
		if( CheckMasterMode() == true )
		{
			// The analytics prefab is picked by network name; only Product and Staging, the two
			// names CheckMasterMode accepts, load one.
			if( CMNScriptableObject<NetworkSetting>.Instance.useNetworkName == "Product" )
			{
				CMNUtil.InstantiatePrefub(
					"Prefabs/Common/MetapsAnalytics_Cosmicball",
					"MetapsAnalytics",null);
			}
			else if( CMNScriptableObject<NetworkSetting>.Instance.useNetworkName == "Staging" )
			{
				CMNUtil.InstantiatePrefub(
					"Prefabs/Common/MetapsAnalytics_Debug_Cosmicball",
					"MetapsAnalytics",null);
			}
		}

		// 保存データの取得
		if( SaveDataAccessor<SDPurchase>.Load())
		{
		}
		else
		{
			Debug.Log("No SaveData");
		}


		// FirstPurchaseSuccessful records receipts in the SDPurchase data loaded just above,
		// without any server request.
		StoreManager.Init(
			"YOUR_GOOGLE_PLAY_LICENSE_KEY",
			FirstPurchaseSuccessful);

		// Loaded only when GetText() returns null, so an already loaded table is not loaded again.
		if (TextData.GetText() == null)
		{
			TextData.Instance.Load("Text/", "CosmicballText");
		}

		// 音再生クラスが未生成の場合はシステム音を生成
		if (m_VoiceList == null && !AppScene.ActiveSceneName.Equals("Title"))
		{
			CreateSystemVoice();
		}

		// Keeps this object, its camera and every child created above alive across scene loads.
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// バーを画面下で固定
	/// </summary>
	void OnApplicationFocus()
	{
		DisableSystemUI.DisableNavUI();
	}

	protected virtual void Start()
	{
		//プレイヤーのユニットフィルター情報のクリア
		Cosmicball.RuntimeData.ClearUnitFilter();

		//ボリュームを読み込み、音量設定
		AppUtil.LoadVolume();

		//起動時にgetInfoを呼んでおく
		MetapsAnalyticsScript.Offerwall offerwall = new MetapsAnalyticsScript.Offerwall("YOUR_METAPS_APP_ID");
		if(offerwall != null)
		{
			offerwall.SetTestMode(false);
			// Initialize runs only while the offerwall is not initialized yet.
			if(!MetapsAnalyticsScript.Offerwall.IsInitialized())
			{
				offerwall.Initialize();
			}
		}
	}

	public void CreateSystemVoice()
	{
		// Parented to this object, so the voice list survives scene loads with it.
		GameObject voice = CMNUtil.InstantiatePrefub("Sounds/VOICE/System/voice_app", "voice_app", transform);
		if (voice != null)
		{
			m_VoiceList = voice.GetComponent<AppVoiceList>();
		}
	}


	public void CreateFade()
	{
		// The fade prefab is made once under the system camera and reused afterwards.
		if (m_FadeObject == null && myCamera != null)
		{
			// フェード共通Prefabの生成
			m_FadeObject = CMNUtil.InstantiatePrefub(
				"Prefabs/Common/CmnFade",
				"DWFade",
				myCamera.transform);

			if (m_FadeObject != null)
			{
				m_FadeObject.transform.localScale = Vector3.one;
				m_FadeComponent = m_FadeObject.GetComponent<DWFade>();
			}
		}

		// Runs on every call, including each FadeStart, so every fade begins from the state
		// FadeOut(0) leaves.
		if (m_FadeComponent != null)
		{
			// 暗転中に切り替わるとめんどくさいので即時暗転させる
			m_FadeComponent.FadeOut(0);
		}
	}

	public void FadeStart(bool isOut = false)
	{
		// isOut defaults to false, so FadeStart() runs FadeIn; in both cases IsFading stays true
		// until FadeEnd.
		CreateFade();

		// フェードOut開始
		m_isFading = true;
		if (m_FadeComponent != null)
		{
			if (isOut)
			{
				m_FadeComponent.FadeOut(FadeEnd);
			}
			else
			{
				m_FadeComponent.FadeIn(FadeEnd);
			}
		}
		else
		{
			// フェードオブジェクトが無い場合は即時終了
			FadeEnd();
		}
	}

	public void FadeEnd()
	{
		m_isFading = false;
	}

	public void SetFadeColor(Color _color)
	{
		if (m_FadeComponent == null)
		{
			CreateFade();
		}

		m_FadeComponent.SetColor(_color);
	}

	public virtual IEnumerator OpenNowLoading(string name = "")
	{
		CMNDebug.Log("OpenNowLoading " + m_ShowNowLoading);
		if (m_ShowNowLoading)
		{
			// The panel is built once and reused; Open runs one frame after SetData.
			if (m_ObjNowLoading == null)
			{
				m_ObjNowLoading = CMNUtil.InstantiatePrefub(
					"Prefabs/Common/CmnTips",
					"NowLoading",
					myCamera.transform);
				
				if (m_ObjNowLoading != null)
				{
					m_ObjNowLoading.transform.localScale = Vector3.one;
					m_ObjNowLoading.SetLayer(gameObject.layer);
					m_CtrlNowLoading = m_ObjNowLoading.GetComponent<NowLoadingController>();
				}
			}

			m_CtrlNowLoading.SetData(name);
			yield return null;
			m_CtrlNowLoading.Open();
		}
		else
		{
			m_ShowNowLoading = true;
		}
	}

	public virtual void CloseNowLoading()
	{
		// Does nothing if the panel was never created or is already closed.
		if (m_CtrlNowLoading != null && m_CtrlNowLoading.IsOpen)
		{
			m_CtrlNowLoading.Close();
		}
	}

	public AppSystemDialog OpenDialog()
	{
		// Reading SystemDialog creates the dialog if needed, so m_SystemDialog is set by the time
		// it is returned.
		if (SystemDialog != null) SystemDialog.Open();

		return m_SystemDialog;
	}

	public AppDialog OpenDialogM1(AppDialog dialog, string title, string mess, string buttonText, Action<int> func = null)
	{
		// The popup count is raised while the dialog is set up and opened, then released with the
		// same index.
		int idx = WindowBase.AddPopupCount();

		// A null dialog gets a new one under the 2D camera's "Panel"; callers pass the return
		// value back in to reuse it.
		if (dialog == null)
		{
			Camera camera = ElveVia.SceneBase.Instance.Camera2D();
			dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose,"[Dialog]Large",camera != null ? camera.transform.Find("Panel") : null);
		}
		dialog.SetData(title, mess);
		dialog.ButtonFunction = func;
		dialog.SetButtonText(buttonText);

		dialog.Open();
		WindowBase.RemovePopupCount(idx);
		return dialog;
	}

	public void PlayVoiceArray(Cosmicball.VoiceData[] _voice , int _index = 0)
	{
		// Needs the voice list made by CreateSystemVoice; without it the call does nothing.
		if(Instance.m_VoiceList != null && _voice != null)
		{
			if (m_PlayVoiceFunc != null || m_WaitVoiceFunc != null)
			{
				return;
			}
			// Example: three entries from index 0 play entry 0, then after each end wait the next
			// entry's wait_time and play entries 1 and 2.
			m_VoiceData = _voice;
			m_VoiceIndex = _index;
			m_PlayVoiceFunc = Instance.PlayVoice(_voice,_index);
			StartCoroutine(m_PlayVoiceFunc);
		}
	}

	protected IEnumerator PlayVoice(Cosmicball.VoiceData[] _voice , int _index)
	{
		if (_voice == null)
		{
			yield break;
		}

		// Plays one entry and registers NextVoice as its completion callback, which drives the
		// rest of the chain.
		Instance.m_VoiceList.Play(_voice[_index].resource, 1.0f , NextVoice);
	}

	private void NextVoice()
	{
		m_VoiceIndex++;
		// When the index reaches the array length, as with 3 after entry 2 of a three-entry array,
		// the chain stops.
		if (m_VoiceIndex < m_VoiceData.Length)
		{
			m_WaitVoiceFunc = WaitVoice(m_VoiceData, m_VoiceIndex);
			StartCoroutine(m_WaitVoiceFunc);
		}
		else
		{
			return;
		}
	}

	private IEnumerator WaitVoice(Cosmicball.VoiceData[] _voice, int _index)
	{
		// The wait before each entry after the first uses that entry's own wait_time.
		yield return new WaitForSeconds(_voice[_index].wait_time);
		StartCoroutine(PlayVoice(_voice, _index));
	}

	public void StopVoice()
	{
		// Stops only the stored coroutines, so no queued entry starts; it does not call the voice
		// list's own stop.
		if (m_PlayVoiceFunc != null)
		{
			StopCoroutine(m_PlayVoiceFunc);
			m_PlayVoiceFunc = null;
		}
		if (m_WaitVoiceFunc != null)
		{
			StopCoroutine(m_WaitVoiceFunc);
			m_WaitVoiceFunc = null;
		}
	}

	/// <summary>
	/// マスターモードになっているかどうか
	/// </summary>
	/// <returns></returns>
	public bool CheckMasterMode()
	{
		if( CMNScriptableObject<NetworkSetting>.Instance.useNetworkName == "Product" ||
			CMNScriptableObject<NetworkSetting>.Instance.useNetworkName == "Staging" )
		{
			return true;
		}

		return false;
	}

	public void Begin(string[] productIds, Action<bool> func)
	{
		HttpRequestManager.ShowConnecting(IndicatorType.Normal, string.Empty);

		m_ProductIds = productIds;

		IsErrorResponseDialog = false;
		m_PurchaseOKEnable = false;
		m_PurchaseOKFunc = func;
		m_PurchaseBuyResult = null;
		m_PurchaseBuyResultEnable = false;

		StoreManager.Begin(PurchaseReady);
	}

	public bool PurchaseBuy(string purchaseProductId, Action<ResponseData_BuyCrystal> func)
	{
		// Clearing the Begin callback keeps a later product list or restore response from calling
		// it during a purchase.
		m_PurchaseOKEnable = false;
		m_PurchaseOKFunc = null;
		m_PurchaseBuyResult = null;
		m_PurchaseBuyResultEnable = false;

		if (!string.IsNullOrEmpty(purchaseProductId))
		{
			m_PurchaseBuyResult = func;
			m_PurchaseBuyResultEnable = true;
			// Returns StoreManager's result; an empty id returns false with no callbacks set.
			return StoreManager.Purchase(purchaseProductId,
				PurchaseSuccessful,
				PurchaseCancelled,
				PurchaseFailed,
				PurchaseDeferred);
		}
		return false;
	}

	protected void PurchaseReady(bool ready)
	{
		CMNDebug.Log("PurchaseReady " + ready);

		// When ready, restore runs and every path ends in LoadProductListResponse; when not ready,
		// the Begin callback gets false at once.
		if (ready)
		{
			HttpRequestManager.ShowConnecting(IndicatorType.Normal, string.Empty);

			// リストアが失敗しても再試行を繰り返して無限ループは危険なので登録済みフラグを利用して１回再試行する。
			m_RestoreFailed = false;
			StoreManager.RestoreTransaction(RestoreSuccessful,
				RestoreFailed,
				LoadProductListResponse,
				m_ProductIds);
		}
		else
		{
			if (m_PurchaseOKFunc != null) m_PurchaseOKFunc(false);
		}
	}

	public void Restore(Action<bool> func)
	{
		HttpRequestManager.ShowConnecting(IndicatorType.Normal, string.Empty);

		IsErrorResponseDialog = false;
		m_PurchaseOKEnable = false;
		m_PurchaseOKFunc = func;
		m_PurchaseBuyResult = null;
		m_PurchaseBuyResultEnable = false;

		// Stopping first makes Begin restart the store, so PurchaseReady reruns restore with the
		// ids of the last Begin.
		StoreManager.Stop();
		StoreManager.Begin(PurchaseReady);
	}
	
	protected void RestoreSuccessful()
	{
		m_RestoreFailed = false;
		CMNDebug.Log("RestoreSuccessful");

		StartCoroutine(yieldRestoreSuccessful());
	}

	private IEnumerator yieldRestoreSuccessful()
	{
		// The product list is only loaded after every pending receipt has been resent.
		yield return StartCoroutine(yieldRestoreRun());
		StoreManager.LoadProductList(LoadProductListResponse, m_ProductIds);
	}

	public IEnumerator yieldRestoreRun()
	{
		// プラットフォーム毎にストレージに保存された未レシートの情報に対して
		// 再度レシート処理を試行し、サーバーAPIに送信する。
		foreach (string id in m_ProductIds)
		{
			m_PurchaseRequestData = StoreManager.GetPurchasedProduct(id);
			if (m_PurchaseRequestData != null)
			{
				RequestShopBuyStone(m_PurchaseRequestData);
				yield return StartCoroutine(RequestWait());
			}
		}

		// コンシューム後にレシートが残ってしまっているのを解消する処理
		m_ConsumeCheckEnable = true;
		StoreManager.LoadProductList(ConsumeCheck , m_ProductIds);
		yield return StartCoroutine(ConsumeCheckWait());

		//保存データで管理しているものを取得
		var saveData = SaveDataAccessor<SDPurchase>.Data;
		// Copied into arrays because each response removes its key from saveData.restore while
		// this loop waits, and enumerating a Dictionary after it changes throws; two saved
		// receipts give two requests, each awaited.
		string[] orderKeys = new string[saveData.restore.Count];
		OrderReceipt[] orderValues = new OrderReceipt[saveData.restore.Count];
		saveData.restore.Keys.CopyTo(orderKeys, 0);
		saveData.restore.Values.CopyTo(orderValues, 0);
		for (int ii = 0; ii < orderValues.Length; ++ii)
		{
			RequestData_BuyCrystal req = new RequestData_BuyCrystal();

			OrderReceipt data = orderValues[ii];
			req.productId = data.productId;
			req.orderId = data.orderId;
			req.receipt = data.receipt;
			req.signature = data.signature;

			// The key lets the response delete this saved receipt on one of its listed codes.
			RequestShopBuyStone(req, orderKeys[ii]);
			yield return StartCoroutine(RequestWait());
		}

		//終わったら掃除
		m_PurchaseRequestData = null;
	}

	private void ConsumeCheck(bool success)
	{
		m_ConsumeCheckEnable = false;
	}

	private IEnumerator ConsumeCheckWait()
	{
		while (m_ConsumeCheckEnable)
		{
			yield return 0;
		}
	}

	private IEnumerator yieldRestoreCheck(ResponseData_BuyCrystal data)
	{
		HttpRequestManager.ShowConnecting(IndicatorType.Normal, string.Empty);
		yield return StartCoroutine(yieldRestoreRun());
		HttpRequestManager.HideConnecting();

		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.UnLockInput();
		// Gets the buy response data, which is null when the request failed.
		if (m_PurchaseBuyResult != null)
		{
			m_PurchaseBuyResult(data);
		}
	}

	public IEnumerator RequestWait()
	{
		while (m_requestCheck > 0)
		{
			yield return 0;
		}
	}

	protected void RestoreFailed()
	{
		CMNDebug.Log("RestoreFailed");

		StartCoroutine(yieldRestoreFailed());
	}

	private IEnumerator yieldRestoreFailed()
	{

		// Only the first failure per flow reruns restore; PurchaseReady resets the flag.
		if (!m_RestoreFailed)
		{
			m_RestoreFailed = true;
			yield return StartCoroutine(yieldRestoreRun());

			IsErrorResponseDialog = true;
			// Reports false now if the callback has not fired; the LoadProductList below still
			// runs, but its response then finds m_PurchaseOKEnable set and does not call again.
			if (!m_PurchaseOKEnable && m_PurchaseOKFunc != null)
			{
				HttpRequestManager.HideConnecting();

				m_PurchaseOKEnable = true;
				m_PurchaseOKFunc(false);
			}
			StoreManager.LoadProductList(LoadProductListResponse, m_ProductIds);
		}
	}

	protected void LoadProductListResponse(bool success)
	{
		CMNDebug.Log("LoadProductListResponse: " + (success ? "is success" : "is not success"));
		IsErrorResponseDialog = true;
		// Calls the flow's callback at most once, with the product list result.
		if (!m_PurchaseOKEnable && m_PurchaseOKFunc != null)
		{
			HttpRequestManager.HideConnecting();

			m_PurchaseOKEnable = true;
			m_PurchaseOKFunc(success);
		}
	}

	protected void PurchaseSuccessful(object obj)
	{
		//グーグルへの情報をとっておく
		SDPurchase purchase = SaveDataAccessor<SDPurchase>.Data;
		if (purchase == null)
		{
			CMNDebug.Log("Missing SDPurchase");
		}
		else
		{

			HttpRequestManager.ShowConnecting(IndicatorType.Normal, string.Empty);

			var scene = ElveVia.SceneBase.Instance as AppScene;
			scene.LockInput();

			// Only GooglePurchase objects are saved, keyed by orderId, so a repeat callback for
			// the same order adds no second entry.
			if (obj.GetType() == typeof(GooglePurchase))
			{
				GooglePurchase data = (GooglePurchase)obj;
				if (!purchase.restore.ContainsKey(data.orderId))
				{
					purchase.restore.Add(data.orderId, new OrderReceipt(data.productId, data.orderId, data.originalJson, data.signature));
				}
			}
			SaveDataAccessor<SDPurchase>.Save();
		}

		// The request is sent even when the save data is missing.
		RequestShopBuyStone(obj);

	}

	protected void FirstPurchaseSuccessful(object obj)
	{
		//グーグルへの情報をとっておく
		SDPurchase purchase = SaveDataAccessor<SDPurchase>.Data;
		if (purchase == null)
		{
			CMNDebug.Log("Missing SDPurchase");
		}
		else
		{
			// Same recording as PurchaseSuccessful, but without locking input or contacting the
			// server.
			if (obj.GetType() == typeof(GooglePurchase))
			{
				GooglePurchase data = (GooglePurchase)obj;
				if (!purchase.restore.ContainsKey(data.orderId))
				{
					purchase.restore.Add(data.orderId, new OrderReceipt(data.productId, data.orderId, data.originalJson, data.signature));
				}
			}
			SaveDataAccessor<SDPurchase>.Save();
		}
	}

	protected void PurchaseDeferred(object obj)
	{
		HttpRequestManager.HideConnecting();

		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.UnLockInput();
		if (m_PurchaseBuyResult != null)
		{
			// A deferred purchase reports null right away, with no dialog.
			m_PurchaseBuyResult(null);
		}
	}

	protected void PurchaseCancelled(string error)
	{
		CMNDebug.Log("PurchaseCancelled = " + error);

		HttpRequestManager.HideConnecting();

		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.UnLockInput();
		// The null result goes to the PurchaseBuy callback only after the dialog button is
		// pressed.
		m_Dialog = OpenDialogM1(m_Dialog, TextData.GetText("System", 10000), TextData.GetText("System", 10501), TextData.GetText("System", 10105), OnPurchaseCancelled);
	}

	private void OnPurchaseCancelled(int result)
	{
		if (m_PurchaseBuyResult != null)
		{
			m_PurchaseBuyResult(null);
		}
	}

	protected void PurchaseFailed(string productId, string error)
	{
		CMNDebug.Log("PurchaseFailed = " + error);

		HttpRequestManager.HideConnecting();

		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.UnLockInput();
		m_Dialog = OpenDialogM1(m_Dialog, TextData.GetText("System", 10000), TextData.GetText("System", 10500), TextData.GetText("System", 10105), OnPurchaseFailed);
	}

	protected void OnPurchaseFailed(int result)
	{
		if (m_PurchaseBuyResult != null)
		{
			m_PurchaseBuyResult(null);
		}
	}

	public void ResetRequest()
	{
		// Stops every coroutine on this component, restore passes and voice waits included, and
		// zeroes the counter so later RequestWait calls end at once.
		HttpRequestManager.HideConnecting();
		m_requestCheck = 0;
		StopAllCoroutines();
	}

	private void RequestShopBuyStone(object obj)
	{
		string param = string.Empty;
		m_PurchaseRequestData = obj;
		RequestData_BuyCrystal request = new RequestData_BuyCrystal();
		// クリスタル購入
		if (obj.GetType() == typeof(GooglePurchase))
		{
			GooglePurchase data = (GooglePurchase)obj;
			request.orderId = data.orderId;
			request.productId = data.productId;

			request.receipt = data.originalJson;
			request.signature = data.signature;

			// orderId is the key, so the response removes the same restore entry
			// PurchaseSuccessful saved; for other types the request fields stay unset.
			param = data.orderId;
		}

		RequestShopBuyStone(request, param);
	}

	private void RequestShopBuyStone(RequestData_BuyCrystal req , string keyData)
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.LockInput();

		// Incremented before sending and decremented at the end of ResponseShopBuyStone.
		m_requestCheck++;

		m_RequestKey = keyData;
		req.platform = "android";

		CMNDebug.Log("BuyStone:RequestKey = " + m_RequestKey);
		CMNDebug.Log("BuyStone:orderId = " + req.orderId);
		CMNDebug.Log("BuyStone:productId = " + req.productId);
		CMNDebug.Log("BuyStone:receipt = " + req.receipt);
		CMNDebug.Log("BuyStone:signature = " + req.signature);
		CMNDebug.Log("BuyStone:familyShareCode = " + req.familyShareCode);

		HttpRequestManager.Request(HttpRequestDefine.SHOP_BUY_STONE.action, req, ResponseShopBuyStone, IndicatorType.Hide, true, true);
	}

	private void ResponseShopBuyStone(HttpMsgPackRequest response)
	{
		CMNDebug.Log("ResponseShopBuyStone");
		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.UnLockInput();

		int num = 0;
		ResponseData_BuyCrystal res = null;

		// 成功時にレシートデータを削除するため、RecieveCodeは関係ない
		if (response.isSuccess)
		{
			res = response.GetResponseData<ResponseData_BuyCrystal>();
			// Example: items with num 100 and 20 add 120 to RealMoney; null items are skipped.
			if (res.purchase_list != null)
			{
				foreach (var item in res.purchase_list)
				{
					if (item != null) num += item.num;
				}
			}

			Cosmicball.RuntimeData.RealMoney += num;

			//metaps
			RequestData_BuyCrystal req = response.RequestParams as RequestData_BuyCrystal;
			string productId = req != null ? req.productId : string.Empty;

			//アナリティクス
			if (CheckMasterMode() == true &&
				res.purchase_list != null )
			{
				foreach (Cosmicball.ItemData item in res.purchase_list)
				{
					//購入アイテムの情報
					if( item.category == 131 )
					{
						MetapsAnalyticsScript.TrackPurchase(productId, item.num, "JPY");
					}
				}
			}

			if (m_PurchaseRequestData != null)
			{
				StoreManager.RemovePurchasedProduct(m_PurchaseRequestData);
			}
		}

		// For any listed code the receipt saved under m_RequestKey is removed and the save
		// written; on other codes it stays for the next restore pass.
		switch (response.ResponseCode)
		{
		case 124001:
		case 124002:
		case 124003:
		case 124004:
		case 124005:
		case 124006:
		case 124007:
		case 124008:
		case 124009:
		case 124010:
		case 124011:
		case 124301:
		case 124302:
		case 124303:
		case 124304:
		case 124305:
		case 124306:
		case 124101:
		case 124102:
		case 124103:
		case 124104:
		case 124201:
		case 124202:
		case 124203:
		case 1:
			if (SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey(m_RequestKey))
			{
				SaveDataAccessor<SDPurchase>.Data.restore.Remove(m_RequestKey);
			}

			SaveDataAccessor<SDPurchase>.Save();
			break;
		}

		// The flag is cleared before yieldRestoreCheck starts, so requests sent by that restore
		// pass don't start another one.
		if (m_PurchaseBuyResultEnable)
		{
			m_PurchaseBuyResultEnable = false;
			StartCoroutine(yieldRestoreCheck(res));
		}

		// Decremented last, so RequestWait resumes only after all the handling above.
		m_requestCheck--;
	}
}
