/*
 * Runs the shop's top menu window. ReceiveLinkPrefab binds the crystal, money, item, soul and
 * gift-box menu buttons and keeps each button's collider. SetData stores the server and control
 * data, shows the gift-box deadline, enables the colliders and plays the voice lines from the init
 * data. Each menu tap handler asks the current AppScene to open a numbered menu and then disables
 * every collider. SetData is the only shown code that enables them again. The age-confirmation
 * dialog is created on first use and is given OnClickButtonChargeShop as its confirm callback.
 */
using UnityEngine;
using System;
using static ShopScene;
using ElveVia;

public class ShopTopController : AppWindowBase
{
	[SerializeField, DisplayName("OfferwallButton")]
	private GameObject	m_ObjOfferwall			= null;

	/// <summary>
	/// Set in SetData. The offerwall handler later reads the friend code from it.
	/// </summary>
	private ShopServerData			m_ServerData	= null;
	private ShopCtrlParam			m_CtrlParam		= null;
	private ShopAgeConfirmController m_AgeDialog 	= null;

	/// <summary>
	/// Colliders found under each bound menu button. The crystal, money, item and soul colliders
	/// must be bound before SetData runs. The gift-box collider is optional and is null-checked
	/// wherever it is toggled.
	/// </summary>
	private BoxCollider 			m_BoxCrystal	= null;
	private BoxCollider 			m_BoxMoney		= null;
	private BoxCollider 			m_BoxItem		= null;
	private BoxCollider 			m_BoxSoul		= null;
	private BoxCollider 			m_BoxGiftBox	= null;
	private MenuButton				m_MenuGiftBox	= null;

	private CMNUILabel				m_LabelGiftBox	= null;

	public ShopTopController(): base()
	{

	}
	
	/// <summary>
	/// Called for each linked prefab. The name check decides which button the prefab is, and only
	/// the first matching branch runs. The gift-box button is kept in a field because SetData later
	/// writes its period onto it.
	/// </summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{		
		MenuButton	wigetMenu	= null;
		if( param.SetComponentToObjectWithNameCheck(ref wigetMenu, "01_Charge", false) ) {
			wigetMenu.SetData(TextData.GetText("Shop", 80001), true);
			m_BoxCrystal = wigetMenu.gameObject.GetComponentInChildren<BoxCollider>();
		} else if( param.SetComponentToObjectWithNameCheck(ref wigetMenu, "02_Money", false) ) {
			wigetMenu.SetData(TextData.GetText("Shop", 80002), true);
			m_BoxMoney = wigetMenu.gameObject.GetComponentInChildren<BoxCollider>();
		} else if( param.SetComponentToObjectWithNameCheck(ref wigetMenu, "03_Item", false) ) {
			wigetMenu.SetData(TextData.GetText("Shop", 80003), true);
			m_BoxItem = wigetMenu.gameObject.GetComponentInChildren<BoxCollider>();
		} else if( param.SetComponentToObjectWithNameCheck(ref wigetMenu, "04_Soul", false) ) {
			wigetMenu.SetData(TextData.GetText("Shop", 80004), true);
			m_BoxSoul = wigetMenu.gameObject.GetComponentInChildren<BoxCollider>();
		} else if( param.SetComponentToObjectWithNameCheck(ref m_MenuGiftBox, "05_GiftBox", false) ) {
			m_MenuGiftBox.SetData(TextData.GetText("Shop", 80005), true);
			m_BoxGiftBox = m_MenuGiftBox.gameObject.GetComponentInChildren<BoxCollider>();
		}
	}

	public override void Awake()
	{
		base.Awake();
		
		// The offerwall button is shown on Awake, whatever the server data turns out to be.
		m_ObjOfferwall.SafeActive(true);
	}

	public void SetData(ShopServerData _server, ShopCtrlParam _ctrl)
	{
		SettingWidget(TextData.GetText("Caption", 400400), string.Empty);

		m_ServerData	= _server;
		m_CtrlParam		= _ctrl;
		
		// The gift-box period must be in "yyyy-MM-dd" form, or ParseExact throws. No init data, or an
		// empty or null period, leaves the deadline unset. For example, "2024-03-05" is shown as
		// "03/05".
		if( m_ServerData.initData != null && !string.IsNullOrEmpty(m_ServerData.initData.gift_box_period) ) {
			string dateFormat		= "yyyy-MM-dd";
			DateTime endData		= DateTime.ParseExact(m_ServerData.initData.gift_box_period, dateFormat, null);
			// SetData reads m_MenuGiftBox here, so the "05_GiftBox" prefab must already have gone
			// through ReceiveLinkPrefab whenever a period is present.
			m_MenuGiftBox.SetPeriod(TextData.GetText("Shop", 80006), CMNUtil.StrFormat(TextData.GetText("Shop", 80007), endData.ToString("MM/dd")), true);
		}
		
		// Enabling happens after the fields are stored, so taps that arrive afterwards can rely on
		// m_ServerData and m_CtrlParam.
		SetEnableCollider();
		
		// ボイスを再生
		if( AppSystem.Instance != null && _server.initData != null ) {
			AppSystem.Instance.PlayVoiceArray(_server.initData.voiceArray);
		}
	}
	
	private void SetEnableCollider()
	{
		m_BoxCrystal.enabled	= true;
		m_BoxMoney.enabled		= true;
		m_BoxItem.enabled		= true;
		m_BoxSoul.enabled		= true;
		if( m_BoxGiftBox != null ) {
			m_BoxGiftBox.enabled	= true;
		}
	}
	
	private void SetDisableCollider()
	{
		m_BoxCrystal.enabled	= false;
		m_BoxMoney.enabled		= false;
		m_BoxItem.enabled		= false;
		m_BoxSoul.enabled		= false;
		if( m_BoxGiftBox != null ) {
			m_BoxGiftBox.enabled	= false;
		}
	}
	
 	/// CRYSTALがタップされた時、「年齢確認」の処理
	private void CreateAgeDialog()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		// The dialog is instantiated only once and then reused. Each call still creates a new
		// half-transparent black background and reopens the dialog.
		if( m_AgeDialog == null ) {
			GameObject chargeGameOjbect = scene.CreateLinkPrefab("[Dialog]ShopAgeConfirm");
			m_AgeDialog = chargeGameOjbect.GetComponent<ShopAgeConfirmController>();
		}
		
		if( m_AgeDialog != null ) {
			m_AgeDialog.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
			m_AgeDialog.Open();
			// Passing OnClickButtonChargeShop means confirming in the dialog opens menu 1, the
			// same as the crystal handler.
			m_AgeDialog.SetData(OnClickButtonChargeShop, m_CtrlParam);
		}
	}
	
	// ショップ画面を閉じる
	public void OnBtn()
	{
		ShopScene scene = SceneBase.Instance as ShopScene;
		scene.ChangeScene("Home", null, true, true);
	}
	/// <summary>
	/// 購入ボタン x1.
	/// </summary>
	public void OnButtonBuy()
	{

		// AppSystemのインスタンス
		AppSystem appSystem = AppSystem.Instance;

		// 購入リクエスト
		appSystem.PurchaseBuy("com.drarilia.devlibrary.test1", null);

	}

	public void OnClickButtonAgeCreate()
	{
		CreateAgeDialog();
	}

	/// <summary>
	/// ITEMがタップされた時
	/// </summary>
	public void OnClickButtonItemShop()
	{
		// Menu numbers used by the handlers are 1 for charge, 2 for item, 3 for money, 4 for soul
		// and 6 for the gift box. Disabling the colliders afterwards stops a second menu button
		// from reacting while the first menu opens.
		AppScene scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(2);
		SetDisableCollider();
	}

	/// <summary>
	/// CRYSTALがタップされた時
	/// </summary>
	public void OnClickButtonChargeShop()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(1);
		SetDisableCollider();
	}

	/// <summary>
	/// MONEYがタップされた時
	/// </summary>
	public void OnClickButtonMoneyShop()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(3);
		SetDisableCollider();
	}

	/// <summary>
	/// SOULがタップされた時
	/// </summary>
	public void OnClickButtonSoulShop()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(4);
		SetDisableCollider();
	}

	/// <summary>
	/// Offerwall.
	/// </summary>
	public void OnClickButtonOfferwall()
	{
		// Nothing happens until the offerwall reports that it is initialized. The friend code from
		// the server's init data is used as the user ID.
		if (MetapsAnalyticsScript.Offerwall.IsInitialized())
		{
			string userID = m_ServerData.initData.friend_code;
			MetapsAnalyticsScript.Offerwall.Launch(userID);
		}
	}
	
	/// GIFTボタンが押された時
	public void OnClickButtonGiftBox()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(6);
		SetDisableCollider();
	}
}
