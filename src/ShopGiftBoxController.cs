/*
 * Drives the gift box shop window. It fetches the gift box state from the server and shows the
 * items, price, purchase count and period. A purchase goes through a confirmation dialog and then
 * a buy request. Init starts the shop/GetGiftBox request, and its response feeds SetData, which
 * stores the data that SetPurchasePossible and the dialogs read; a successful purchase feeds the
 * new data back through SetData. The banner WebView is hidden while a dialog, the menu or the
 * separate WebView dialog covers the screen, and the matching close callbacks show it again
 * through SetWebViewBannerFlag. Input is locked while each request is in flight.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

public class ShopGiftBoxController : AppWindowBase
{
	[SerializeField, DisplayName("購入回数")] private CMNUILabel m_LabelBuyNumHistory;

	[BeginGroup("価格"), SerializeField, DisplayName("親オブジェクト")] private GameObject m_ObjPrice;
	[SerializeField, DisplayName("購入回数")] private CMNUILabel m_LabelPrice;
	[SerializeField, EndGroup, DisplayName("スプライト")] private UISprite m_SpritePrice;
	[BeginGroup("期限"), SerializeField, DisplayName("親オブジェクト")] private GameObject m_ObjPeriod;
	[SerializeField, EndGroup, DisplayName("期限")] private CMNUILabel m_LabelPeriod;

	[SerializeField, DisplayName("ギフトボックスWebView")] private WebView m_WebViewGift;

	/// <summary>
	/// Filled by ReceiveLinkPrefab with every linked component whose object is not one of the three
	/// named buttons; SetData shows or hides the entries in index order.
	/// </summary>
	private List<ShopGiftBoxItem> m_GiftBoxList;
	private ShopGiftBoxData m_GiftBoxData;

	private CmnButton m_ButtonPurchase;
	/// <summary>
	/// Created by OpenWebView the first time it is needed and reused after that. While it is open,
	/// WebViewEnable and WebViewDisable act on it instead of on the banner.
	/// </summary>
	private WebViewDialog m_WebViewDialog;

	/// <summary>
	/// Each dialog is created once, on its first use, and reused; its text and callbacks are set
	/// again every time it opens.
	/// </summary>
	private AppDialog m_Dialog;
	private AppDialog m_DialogResult;
	private AppDialog m_DialogShortage;

	/// <summary>
	/// Assigned by ShopScene after Init; a successful purchase writes the new period back into its
	/// initData.
	/// </summary>
	private ShopScene.ShopServerData m_ServerData;

	public ShopScene.ShopServerData ServerData
	{
		set{m_ServerData = value;}
	}

	/// <summary>
	/// Names are tested in order. A matched button gets its label text, and only the purchase
	/// button is kept. Any object matching none of the three names is added to m_GiftBoxList, so
	/// item slots need no fixed name.
	/// </summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		CmnButton cmnBtn = null;
		if(param.SetComponentToObjectWithNameCheck(ref cmnBtn, "ButtonAOS", false))		//AOS利用規約
		{
			cmnBtn.SafeText(TextData.GetText("Shop", 80202));							//Androidの利用規約
			
		}
		else if(param.SetComponentToObjectWithNameCheck(ref cmnBtn, "ButtonACS", false))//約款
		{
			cmnBtn.SafeText(TextData.GetText("Shop", 80203));							//約款
		}
		else if(param.SetComponentToObjectWithNameCheck(ref m_ButtonPurchase, "ButtonPurchase", false))//購入ボタン
		{
			m_ButtonPurchase.SafeText(TextData.GetText("Shop", 80700));					//ギフトボックスを購入する
		}
		else
		{
			param.SetComponentToList<ShopGiftBoxItem>(ref m_GiftBoxList);
		}
	}

	public void Init()
	{
		//▼キャプション
		SettingWidget(TextData.GetText("Caption", 400405), string.Empty);

		//▼メニューの開閉関数を渡す
		MenuWidget menu = WidgetEngine.GetWidget<MenuWidget>();
		if(menu != null)
		{
			menu.OnMenuOpen = OnMenuOpen;
			menu.OnMenuClose = OnMenuClose;
		}
		//▼回復関数を渡す
		CaptionWidget caption = WidgetEngine.GetWidget<CaptionWidget>();
		if(caption != null)
		{
			caption.OnStaminaRecoverOpen = OnMenuOpen;
			caption.OnStaminaRecoverClose = OnWebViewClose;
		}

		RequestShopGetGiftBox();
	}

	public void SetData(ShopGiftBoxData _data, bool _reset = false)
	{
		// A null argument leaves the previous data and the display unchanged.
		if(_data == null){return ;}

		m_GiftBoxData = _data;

		if(m_WebViewGift != null)
		{
			// After a purchase (_reset true) the hide-then-show toggle is skipped, so the banner
			// is not forced visible while the result dialog is open.
			if(!_reset)
			{
				m_WebViewGift.Visible = false;
				m_WebViewGift.Visible = true;
			}

			m_WebViewGift.Url = HttpMsgPackRequest.GetRequestUrl("shop/ViewGiftBox/");//ギフトボックス
		}

		SetPurchasePossible();
		
		m_LabelBuyNumHistory.SafeText(CMNUtil.StrFormat(TextData.GetText("Shop", 81300), new string[]{_data.buy_num.ToString()}));//「ギフトボックスを%d回購入済み」

		// Slots beyond the item count are hidden. For example, 5 slots and 3 items fill and show
		// slots 0 to 2 and hide slots 3 and 4; null items hides every slot.
		if(m_GiftBoxList != null)
		{
			int count = 0;
			if(_data.items != null)
			{
				count = _data.items.Length;
			}
			for(int i=0, max=m_GiftBoxList.Count; i<max; i++)
			{
				if(i >= count)			{m_GiftBoxList[i].gameObject.SafeActive(false);}
				else					{m_GiftBoxList[i].gameObject.SafeActive(true);	m_GiftBoxList[i].SetData(_data.items[i]);}
			}
		}
	}

	private void SetPurchasePossible()//購入できるかどうか
	{
		if(m_GiftBoxData == null){return ;}

		// An empty effect_days means no period is running, so the button is enabled and the price
		// shown. A set effect_days disables the button, hides the price and shows the end date
		// instead.
		if(string.IsNullOrEmpty(m_GiftBoxData.effect_days))//購入期間外
		{
			m_ButtonPurchase.Enable();
			m_ObjPrice.SafeActive(true);
			m_LabelPrice.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50303), new string[]{m_GiftBoxData.price.ToString()}));
			m_SpritePrice.name = m_GiftBoxData.resource_cost;//ゲーム内通貨のアイコンを設定
			m_LabelPeriod.SafeText(TextData.GetText("Shop", 80006) + CMNUtil.StrFormat(TextData.GetText("Shop", 81340), new string[]{m_GiftBoxData.effect_dates.ToString()}));//期限：%d日

		}
		else//購入期間内
		{
			m_ButtonPurchase.Disable();
			m_ObjPeriod.SafeActive(true);
			string format = "yyyy-MM-dd";
			// effect_days must match yyyy-MM-dd exactly, otherwise ParseExact throws a
			// FormatException; only the month and day are shown.
			DateTime day = DateTime.ParseExact(m_GiftBoxData.effect_days, format, null);

			m_LabelPeriod.SafeText(TextData.GetText("Shop", 80006) + CMNUtil.StrFormat(TextData.GetText("Shop", 80007), new string[]{day.ToString("MM/dd")}));//期限：%d月%d日 まで
			m_ObjPrice.SafeActive(false);
		}
	}

	/// <summary>
	/// Used when the server reports maintenance: it hides the banner and every item slot and shows
	/// a price of zero.
	/// </summary>
	private void SetMaintenance()
	{
		SetWebViewBannerFlag(false);
		if(m_GiftBoxList != null && m_GiftBoxList.Count > 0)
		{
			for(int i=0, max=m_GiftBoxList.Count; i<max; i++)
			{
				m_GiftBoxList[i].gameObject.SafeActive(false);
			}
		}
		m_LabelPrice.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50303), new string[]{"0"}));
	}

	public void WebViewEnable()//Webビュー表示
	{
		// An open WebView dialog takes priority. The banner is shown only when the menu widget
		// exists and is closed and no app dialog is open.
		if(m_WebViewDialog != null && m_WebViewDialog.IsOpen)
		{
			m_WebViewDialog.Enable();
		}
		else if(m_WebViewGift != null)
		{
			MenuWidget menu = WidgetEngine.GetWidget<MenuWidget>();
			if(menu != null && !menu.IsOpen && AppDialog.GetOpenAppDialogCount() == 0)
			{
				m_WebViewGift.Visible = true;
			}
		}
	}

	public void WebViewDisable()//Webビュー非表示
	{
		if(m_WebViewDialog != null && m_WebViewDialog.IsOpen)
		{
			m_WebViewDialog.Disable();
		}
		else if(m_WebViewGift != null)
		{
			m_WebViewGift.Visible = false;
		}
	}

	public void OnClickPurchase()//購入ボタン
	{
		CreatePurchaseDialog();
		// The No answer, the shortage dialogs and the WebView close callback show the banner
		// again.
		SetWebViewBannerFlag(false);
	}

	private void OnClickPurchaseConfirm(int _result)//購入ダイアログ / ボタン
	{
		// A result of 1 is Yes; any other result only restores the banner.
		if(_result == 1)//Yes
		{
			// Holding less than the price stops the request. For example, 50 held against a price
			// of 100 opens a shortage dialog chosen by cost category, while 100 against 100 goes
			// on to purchase. func, passed to those dialogs, shows the banner again.
			if(m_GiftBoxData.has_num < m_GiftBoxData.price)//足りない
			{
				Action func = delegate() {SetWebViewBannerFlag(true);};
				switch(m_GiftBoxData.cost_item_category)
				{
				case (int)AppDefine.ItemCategory.eChargeStone:
				case (int)AppDefine.ItemCategory.eFreeStone:
					AppUtil.OpenDialogShortOfRealMoney(func);
					break;

				case (int)AppDefine.ItemCategory.eChargeGameMoney:
				case (int)AppDefine.ItemCategory.eFreeGameMoney:
					AppUtil.OpenDialogShortOfGameMoney(func);
					break;

				case (int)AppDefine.ItemCategory.eExchangeMoney:
					AppUtil.OpenDialogShortOfExchangeMoney(null, func);
					break;

				// Categories not listed fall back to the generic shortage dialog, which restores
				// the banner through its CloseFunction.
				default:
					CreateShortageDialog();
					break;
				}

				return;
			}

			RequestShopBuyProduct();
		}
		else
		{
			SetWebViewBannerFlag(true);
		}
	}

	public void OnClickAOS()//AOS利用規約
	{
		const string OPEN_URL = "resource/aos/";
		const int TITLE_ID = 600006;

		OpenWebView(OPEN_URL, TextData.GetText("WebView", TITLE_ID));
		SetWebViewBannerFlag(false);
	}

	public void OnClickACS()//約款
	{
		const string OPEN_URL = "resource/sctl/";
		const int TITLE_ID = 600005;

		OpenWebView(OPEN_URL, TextData.GetText("WebView", TITLE_ID));
		SetWebViewBannerFlag(false);
	}

	public void OnCloseWebView()
	{
		SetWebViewBannerFlag(true);
	}

	private void SetWebViewBannerFlag(bool flag)
	{
		if(m_WebViewGift != null)
		{
			m_WebViewGift.Visible = flag;
		}
	}

	public void OnMenuOpen()//メニューボタン/キャラボタン
	{
		SetWebViewBannerFlag(false);
	}

	public void OnWebViewClose()//WebView閉じる
	{
		SetWebViewBannerFlag(true);
	}

	/// <summary>
	/// On a scene change the banner stays hidden; otherwise it is shown again.
	/// </summary>
	private void OnMenuClose(bool _isChangeScene)//メニュー閉じる
	{
		if(_isChangeScene)
		{
			SetWebViewBannerFlag(false);
		}
		else
		{
			SetWebViewBannerFlag(true);
		}
	}

	/// <summary>
	/// OpenWebView registers OnMenuOpen and OnWebViewClose with the dialog, so the dialog can hide
	/// and re-show the banner.
	/// </summary>
	private void OpenWebView(string _url, string _title = "")
	{
		if(m_WebViewDialog == null)
		{
			m_WebViewDialog = AppUtil.CreateWebView(transform);
		}

		if(m_WebViewDialog != null)
		{
			m_WebViewDialog.SetData(HttpMsgPackRequest.GetResourceUrl(_url), _title);
			m_WebViewDialog.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f));
			m_WebViewDialog.SetFuncData(OnMenuOpen, OnWebViewClose);
			m_WebViewDialog.Open();
		}
	}

	//▼共通ダイアログ
	public void CreatePurchaseDialog()//購入ダイアログ
	{
		string strTitle =	 TextData.GetText("Shop", 80500);	//確認
		// The message is rebuilt from m_GiftBoxData on every call, so the held count reflects the
		// latest SetData.
		string strMessage = CMNUtil.StrFormat(TextData.GetText("Shop", 80505), new string[]{m_GiftBoxData.cost_name, m_GiftBoxData.price.ToString()}) + "\n" + TextData.GetText("Shop", 81310)//%dを%d個消費してよろしいですか？
															+ "\n\n" + CMNUtil.StrFormat(TextData.GetText("Shop", 81311), new string[]{m_GiftBoxData.cost_name, m_GiftBoxData.has_num.ToString()});//所持%d：%d個
		Camera _camera = SceneBase.Instance.Camera2D();
		// The dialog's parent is the Panel child of the 2D camera, or null when there is no
		// camera.
		if(m_Dialog == null) m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, 
																"DialogPurchaseConfirm", _camera != null ? _camera.transform.Find("Panel") : null);
		string strYes = TextData.GetText("System", 10101);	//はい
		string strNo = TextData.GetText("System", 10102);	//いいえ
		m_Dialog.SetData(strTitle, strMessage);
		m_Dialog.SetButtonText(strYes, strNo);
		m_Dialog.ButtonFunction = OnClickPurchaseConfirm;
		m_Dialog.Open();
	}

	public void CreateResultDialog(ShopGiftBoxData _giftBox)//交換したアイテムの所持数表示
	{
		if(_giftBox == null)	{return ;}

		string strTitle =	 TextData.GetText("Shop", 80604);//交換完了
		// m_GiftBoxData.has_num is the count before the purchase and _giftBox.has_num the count
		// after, so this must run before SetData replaces m_GiftBoxData.
		string strMessage = TextData.GetText("Shop", 81320) + "\n" + CMNUtil.StrFormat(TextData.GetText("Shop", 81321), new string[]{m_GiftBoxData.cost_name, m_GiftBoxData.has_num.ToString(), _giftBox.has_num.ToString()});//消費:%d %d->%d
		Camera _camera = SceneBase.Instance.Camera2D();
		if(m_DialogResult == null) m_DialogResult = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose
																, "DialogResult", _camera != null ? _camera.transform.Find("Panel") : null);
		m_DialogResult.SetData(strTitle, strMessage);
		m_DialogResult.SetButtonText(TextData.GetText("System", 10105), null);//閉じる
		m_DialogResult.ButtonFunction = OnClickPurchaseConfirm;
		m_DialogResult.Open();
	}

	public void CreateShortageDialog()//不足アイテム名表示
	{
		string strTitle =	 CMNUtil.StrFormat(TextData.GetText("Shop", 81330), new string[]{m_GiftBoxData.cost_name});//%d不足
		string strMessage = CMNUtil.StrFormat(TextData.GetText("Shop", 81331), new string[]{m_GiftBoxData.cost_name}) + "\n" + CMNUtil.StrFormat(TextData.GetText("Shop", 81311), new string[]{m_GiftBoxData.cost_name, m_GiftBoxData.has_num.ToString()});//%dが不足しています\n所持%d：%d個

		Camera _camera = SceneBase.Instance.Camera2D();
		if(m_DialogShortage == null)
		{
			m_DialogShortage = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eL,
				AppDialog.EDialogType.eClose,
				"DialogShorfge",
				(_camera != null) ? _camera.transform.Find("Panel") : null);
		}

		m_DialogShortage.SetData(strTitle, strMessage);
		m_DialogShortage.SetButtonText(TextData.GetText("System", 10105), null);//閉じる
		m_DialogShortage.CloseFunction = delegate(){SetWebViewBannerFlag(true);return false;};
		m_DialogShortage.Open();
	}

	//▼shop/GetGiftBox
	private void RequestShopGetGiftBox()
	{
		// Input is locked and the window hidden until the response arrives; the response undoes
		// both whether or not the request succeeded.
		AppScene scene = SceneBase.Instance as AppScene;
		scene.LockInput();
		gameObject.SafeActive(false);

		RequestData_GetGiftBox request = new RequestData_GetGiftBox();
		HttpRequestManager.Request(HttpRequestDefine.SHOP_GET_GIFTBOX, request, ResponseShopGetGiftBox);
	}

	private void ResponseShopGetGiftBox(HttpMsgPackRequest response)
	{
		AppScene scene = SceneBase.Instance as AppScene;
		scene.UnLockInput();
		gameObject.SafeActive(true);

		// On failure nothing else changes beyond unlocking input and showing the window.
		if(response.isSuccess)
		{
			ResponseData_GetGiftBox responseData = response.GetResponseData<ResponseData_GetGiftBox>();

			CMNDebug.Log("成功 shop/GetGiftBox");

			// A non-empty maintenance_text takes precedence over any gift box data.
			if(!string.IsNullOrEmpty(responseData.maintenance_text))
			{
				SetMaintenance();
				AppUtil.OpenDialogShopMaintenance(responseData.maintenance_text);
			}
			else
			{
				SetData(responseData.gift_box);
			}

		}
	}

	//▼shop/BuyProduct
	private void RequestShopBuyProduct()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		scene.LockInput();

		RequestData_ShopBuyProduct requestData = new RequestData_ShopBuyProduct();

		requestData.shop_schedule_id = m_GiftBoxData.shop_schedule_id;
		requestData.shop_payment_id = m_GiftBoxData.shop_payment_id;
		// Each request buys exactly one box.
		requestData.buy_num = 1;
		requestData.shop_type = (int)AppDefine.EShopType.GiftBox;

		HttpRequestManager.Request(HttpRequestDefine.SHOP_BUY_PRODUCT, requestData, ResponseShopBuyProduct);
	}

	private void ResponseShopBuyProduct(HttpMsgPackRequest response)
	{
		AppScene scene = SceneBase.Instance as AppScene;
		scene.UnLockInput();

		if(response.isSuccess)
		{
			ResponseData_ShopBuyProduct responseData = response.GetResponseData<ResponseData_ShopBuyProduct>();

			CMNDebug.Log("成功 shop/BuyProduct");

			if(!string.IsNullOrEmpty(responseData.maintenance_text))
			{
				AppUtil.OpenDialogShopMaintenance(responseData.maintenance_text);
			}
			else
			{
				RuntimeData.GameMoney		= responseData.user_data.game_money;					//獲得：ゲーム内通貨：ユーザの所持数を更新
				RuntimeData.RealMoney		= responseData.vmoney_data.vmoney_total;				//獲得：リジェムの所持数を更新
				RuntimeData.ExchangeMoney	= responseData.user_data.exchange_money;				//獲得：交換コインの所持数を更新
				RuntimeData.Stamina			= responseData.user_data.stamina_data;					//消費：スタミナの数を更新

				RuntimeData.Level			= responseData.user_data.level_data;					//消費：お金を使うとレベルが上がる場合がある
				RuntimeData.UserName		= responseData.user_data.name;							//ユーザーネームを更新

				if(AppSystem.Instance != null && AppSystem.Instance.CheckMasterMode())//管理者
				{
					MetapsAnalyticsScript.TrackSpend("crystal",
					                                 "Shop",
					                                 m_GiftBoxData.price);
				}

				// Keeps the scene's shared init data in step with the new period.
				m_ServerData.initData.gift_box_period = responseData.gift_box.effect_days;

				// Called before SetData, so the dialog shows the old held count followed by the
				// new one, such as 300->200.
				CreateResultDialog(responseData.gift_box);
				// _reset true skips the banner toggle in SetData while the result dialog is open.
				SetData(responseData.gift_box, true);
			}
		}
	}
}
