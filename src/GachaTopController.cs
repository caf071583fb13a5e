/*
 * Drives the gacha top screen. SetData takes server data, a control parameter and a buy-dialog
 * callback, picks the current gacha, then runs SetGachaData, CreateBanner, CreateList and SetLimit
 * in that order. Tapping a list item runs OnClickButtonGacha, which repeats the selection steps
 * for the new gacha. The banner is either a texture or a server-hosted web view, and m_BannerMode
 * records which. Menu, sub-tutorial, stamina, dialog and purchase callbacks hide or re-show the
 * web view, mostly through SetWebViewBannerFlag, which only acts in web-view mode.
 */
using UnityEngine;
using System;
using System.Linq;
using ElveVia;
using Cosmicball;
using DWConsts;

public class GachaTopController : AppWindowBase
{
	/// <summary>
	/// Set by CreateBanner; only WEB_VIEW lets SetWebViewBannerFlag, OnBuyClick and WebViewEnable
	/// make the web banner visible again.
	/// </summary>
	public enum EBannerMode
	{
		TEXTURE,
		WEB_VIEW,
	}

	/// <summary>
	/// Prefix compared with the start of the first banner resource: a match routes the banner to
	/// the web view, anything else loads a texture.
	/// </summary>
	const string HTML_BANNER = "banner/";

	[SerializeField,DisplayName("ListItemAdapter(iOS)")] ListItemAdapter m_AdapteriOS;			// ScrollListItemAdapter(iOS)
	[SerializeField,DisplayName("ListItemAdapter(Android)")] ListItemAdapter m_AdapterAndroid;	// ScrollListItemAdapter(Android)

	[SerializeField,BeginGroup("バナー"),DisplayName("WebViewバナー")]	WebView m_WebViewBanner;

	[SerializeField,DisplayName("バナーオブジェクト")]					GameObject m_ObjBanner;		// バナー画像オブジェクト
	[SerializeField,DisplayName("バナーテクスチャ") ,EndGroup]	UITexture m_TexBanner;		// バナー画像

	[SerializeField,DisplayName("期限オブジェクト")]					GameObject m_ObjLimit;		// 期限オブジェクト
	[SerializeField,DisplayName("期限ラベル")]		CMNUILabel m_LabelLimit;	// 期限ラベル

	[SerializeField, DisplayName("ページャー")]					Pager m_Pager;				// ページャー


	[SerializeField,DisplayName("GachaList")]	GameObject m_ObjGachaList;					// オブジェクトリスト
	[SerializeField,DisplayName("GachaInfo")]	GameObject m_ObjGachaInfo;					// オブジェクトリスト
	[SerializeField,DisplayName("Empty")]		GameObject m_ObjEmpty;						// ガチャが存在しない時に表示される嫌がらせ
	[SerializeField,DisplayName("OfferwallButton")]	GameObject m_ObjOfferwall;

	/// <summary>
	/// Assigned the Android adapter in Awake; CreateList does nothing while this is null.
	/// </summary>
	ListItemAdapter		m_Adapter;
	GachaBayButton		m_SingleBayBtn;
	GachaBayButton		m_MultiBayBtn;
	GachaBayButton		m_FreeBayBtn;
	WebViewDialog		m_WebViewDialog;

	AppDialog			m_MaintenanceDialog;

	/// <summary>
	/// Taken from the server data in SetData and indexed by the list item numbers in
	/// OnClickButtonGacha.
	/// </summary>
	GachaData[]			m_GachaArray				= null;
	GachaScene.GachaSeverData		m_ServerData;
	GachaScene.GachaCtrlParam		m_CtrlParam;
	/// <summary>
	/// Copy of m_CtrlParam.currentGacha made by SetGachaData; CreateBanner and SetLimit read this
	/// field rather than the control parameter.
	/// </summary>
	GachaData			m_SelectGacha;

	// インフォボタン
	GameObject m_ObjInfoBtn = null;
	CMNUILabel m_LabelInfoBtn = null;

	/// <summary>
	/// Arguments are display count, purchase count, price and a completion callback;
	/// OnClickButtonBay passes OnBuyClick as that last argument.
	/// </summary>
	Action<int, int, int, Action<bool>>	m_FuncBuyDialog;
	int					m_StartTime;
	/// <summary>
	/// Zeroed on each gacha switch, alongside resetting m_StartTime to whole seconds since startup.
	/// </summary>
	int					m_TimeElapsed;
	EBannerMode			m_BannerMode;
	/// <summary>
	/// Layout height captured once in Awake, so CreateBanner scales from the original value each
	/// time instead of compounding earlier resizes.
	/// </summary>
	float				m_WebBannerHeight;

	// リンクプレハブコールバック
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// Linked prefabs are matched by GameObject name, and names that match none of these
		// branches are ignored; SetGachaData uses the stored buttons, so they must arrive before
		// it runs.
		if (param.gmo.name == "SingleButton")
		{
			m_SingleBayBtn = param.gmo.GetComponentInChildren<GachaBayButton>();
		}
		else if (param.gmo.name == "MultiButton")
		{
			m_MultiBayBtn = param.gmo.GetComponentInChildren<GachaBayButton>();
		}
		else if (param.gmo.name == "FreeButton")
		{
			m_FreeBayBtn = param.gmo.GetComponentInChildren<GachaBayButton>();
			// Free button starts hidden; SetGachaData decides which buy buttons to show.
			m_FreeBayBtn.gameObject.SafeActive(false);
		}
		else if (param.gmo.name == "InfoButton")
		{
			m_ObjInfoBtn = param.gmo;
			m_LabelInfoBtn = param.gmo.GetComponentInChildren<CMNUILabel>();
			if (m_LabelInfoBtn != null)
			{
				m_LabelInfoBtn.SafeText(TextData.GetText("Gacha", 51300));
			}
		}
	}


	public override void Awake()
	{
		base.Awake();

		m_WebBannerHeight = m_WebViewBanner.GetComponent<UIWidget>().height;

		m_ObjOfferwall.SafeActive(true);

		m_Adapter = m_AdapterAndroid;
	}


	/// <summary>
	/// メインコントローラーにデータの登録咬ませて諸々初期化
	/// </summary>
	/// <param name="serverData">GachaSeverData.</param>
	/// <param name="ctrlParam">GachaCtrlParam.</param>
	/// <param name="func">Func.</param>
	public void SetData(GachaScene.GachaSeverData serverData, GachaScene.GachaCtrlParam ctrlParam, Action<int, int, int, Action<bool>> func)
	{
		// Caption is set before the maintenance check, so it appears even when the rest of the
		// screen is skipped.
		SettingWidget(TextData.GetText("Caption", 400300));

		// メンテナンスフラグ
		if (serverData.maintenance)
		{
			// Returning here means no callbacks are registered and no gacha data is stored.
			m_ObjGachaList.SafeActive(false);
			m_ObjGachaInfo.SafeActive(false);
			CreateMaintenanceDialog();
			return;
		}

		CaptionWidget	caption = WidgetEngine.GetWidget<CaptionWidget>();
		if (ctrlParam.finishResult == true && caption != null)
		{
			// After a result screen, the back button goes home through GachaReturnHomeButton,
			// which hides the web banner first.
			caption.FuncButtonBack = GachaReturnHomeButton;
		}

		// キャプションに表示ボタンのサブチュートリアルコールバック登録
		if (caption != null)
		{
			caption.OnSubTutorialOpen = OnSubTutorialOpen;
			caption.OnSubTutorialClose = OnSubTutorialClose;

			caption.OnStaminaRecoverOpen = OnStaminaRecoverOpen;
			caption.OnStaminaRecoverClose = OnStaminaRecoverClose;
		}

		MenuWidget		menu = WidgetEngine.GetWidget<MenuWidget>();
		if (menu != null)
		{
			menu.OnMenuOpen = OnMenuOpen;
			menu.OnMenuClose = OnMenuClose;
		}

		if (serverData.gachaArray == null)
		{
			m_ObjGachaList.SafeActive(false);
			m_ObjGachaInfo.SafeActive(false);
			m_ObjEmpty.SafeActive(true);
			return;
		}

		if (serverData.gachaArray.Length <= 0)
		{
			m_ObjGachaList.SafeActive(false);
			m_ObjGachaInfo.SafeActive(false);
			m_ObjEmpty.SafeActive(true);
			return;
		}
		else
		{
			// A non-empty list reaches here; the null and empty cases above both show the empty
			// object and return before anything is stored.
			m_ObjEmpty.SafeActive(false);
		}

		m_FuncBuyDialog = func;

		m_StartTime = (int)Time.realtimeSinceStartup;


		if (serverData.gachaArray == null)
		{
			return;
		}

		m_ServerData	= serverData;
		m_CtrlParam		= ctrlParam;
		m_GachaArray	= m_ServerData.gachaArray;

		if (AppSystem.Instance != null)
		{
			AppSystem.Instance.PlayVoiceArray(m_ServerData.voiceArray);
		}

		// 対象ガチャIDを参照してカレントを取得(念のため)
		for (int i = 0; i < m_GachaArray.Length; i++)
		{
			// First gacha whose schedule id equals RuntimeData.PlayGachaID wins; with no match,
			// currentGacha keeps whatever the control parameter already held.
			if (m_GachaArray[i].gacha_schedule_id == RuntimeData.PlayGachaID)
			{
				m_CtrlParam.currentGacha = m_GachaArray[i];
				break;
			}
		}

		// カレントが存在するなら取得したデータを参照してカレントを再決定する
		if (m_CtrlParam.currentGacha != null)
		{
			for (int i = 0; i < m_GachaArray.Length; i++)
			{
				// No break here, so the current gacha is replaced by the object from the fresh
				// array with the same id (the last one if ids repeat); an id absent from the array
				// leaves the old object in place.
				if (m_CtrlParam.currentGacha.gacha_schedule_id == m_GachaArray[i].gacha_schedule_id)
				{
					m_CtrlParam.currentGacha = m_GachaArray[i];
				}
			}
		}

		// カレントが存在しないので最初のやつをカレントに登録して終わり
		if (0 < m_GachaArray.Length && m_CtrlParam.currentGacha == null)
		{
			// Fallback: if neither the played id nor a previous selection matched, the first gacha
			// becomes current, which keeps currentGacha non-null for CreateList.
			m_CtrlParam.currentGacha = m_GachaArray[0];
		}

		// Must run before CreateBanner and SetLimit, since both read m_SelectGacha, which is set
		// here.
		SetGachaData();

		// リストの生成
		CreateBanner();
		CreateList(true);
		SetLimit();
	}


	/// <summary>
	/// リストの生成
	/// </summary>
	void CreateList(bool clear = false)
	{
		if (m_Adapter != null)
		{
			if (clear == true)
			{
				m_Adapter.Clear();
			}

			int		listMax = m_GachaArray.Length;
			if (listMax > 0)
			{
                GachaButtonListItem.Data[] dataArray = new GachaButtonListItem.Data[listMax];

				for (int i= 0;i< listMax;i++)
				{
					dataArray[i].gachaDara		= m_GachaArray[i];
					dataArray[i].data			= null;
					
					// Exactly the entries sharing the current schedule id are marked selected;
					// selectNumber is the array index that OnClickButtonGacha receives back.
					dataArray[i].selected		= m_CtrlParam.currentGacha.gacha_schedule_id == m_GachaArray[i].gacha_schedule_id;
					dataArray[i].selectNumber	= i;

					dataArray[i].onClickItem	= OnClickButtonGacha;
				}

				// Items are handed over with GachaButtonListItem.Compare, so the display order is
				// left to that comparer.
				m_Adapter.Create(dataArray, GachaButtonListItem.Compare);
			}
			else
			{
			}
		}
	}


	void GachaReturnHomeButton()
	{
		if (m_WebViewBanner != null)
		{
			m_WebViewBanner.Visible = false;
		}

		DefaultReturnHomeButton();
	}


	/// <summary>
	/// バナー表示の生成
	/// </summary>
	void CreateBanner()
	{
		// Defaults to TEXTURE and switches to WEB_VIEW only after the web banner is set up; only
		// the first entry of banner_list is used.
		m_BannerMode = EBannerMode.TEXTURE;

		if (m_SelectGacha != null && m_SelectGacha.banner_list != null)
		{
			m_ObjBanner.SafeActive(true);

			if (!string.IsNullOrEmpty(m_SelectGacha.banner_list[0].resource))
			{
				string	resource	= m_SelectGacha.banner_list[0].resource;
				// For "banner/top" the first 7 characters equal "banner/" and the web view is
				// used; a resource shorter than the prefix is compared whole and cannot match.
				string	tmp			= resource.Length >= HTML_BANNER.Length ? resource.Substring(0, HTML_BANNER.Length) : resource;
				string	tagString	= HTML_BANNER;

				if (tmp.Equals(tagString) == true)
				{
					if (m_WebViewBanner != null)
					{
						float realHeight = m_WebBannerHeight;

						if (DisableSystemUI.g_AndroidScreenEnable)
						{
							// Scales the banner by the Android screen width against Screen.width,
							// capped at 1.08: a width of 1200 against 1000 gives 1.2, capped to
							// 1.08, so a 500-high banner becomes 540.
							float rate = (float)DisableSystemUI.g_AndroidScreenWidth / (float)Screen.width;

							if (rate > 1.08f)
							{
								rate = 1.08f;
							}

							realHeight *= rate;
						}

						m_WebViewBanner.GetComponent<UIWidget>().height = (int) realHeight;
						m_WebViewBanner.Resize();

						string query = "?resource=" +m_SelectGacha.banner_list[0].resource;
						m_WebViewBanner.Url = HttpMsgPackRequest.GetRequestUrl("gacha/ViewPoster/") + query;

						// While a sub-tutorial is playing the banner stays hidden;
						// OnSubTutorialClose shows it again through SetWebViewBannerFlag.
						if (!SubTutorialManager.IsExist || !SubTutorialManager.Instance.IsPlaying())
						{
							m_WebViewBanner.Visible = true;
						}
						else
						{
							m_WebViewBanner.Visible = false;
						}

						CMNDebug.Log("ガチャバナーURL : " + m_WebViewBanner.Url);

						m_BannerMode = EBannerMode.WEB_VIEW;
					}

					// In web-view mode the texture object is hidden.
					m_ObjBanner.SafeActive(false);
				}
				else
				{
					m_WebViewBanner.Visible = false;

					m_ObjBanner.SafeActive(true);

					// Texture path: the web view is hidden and the resource name is handed to the
					// shared texture loader.
					AppUtil.ChangeGachaBannerTexture(m_TexBanner, m_SelectGacha.banner_list[0].resource);
				}
			}
			else
			{
				// WebBannerしかデータがない時用
				m_WebViewBanner.Visible = false;
			}
		}
		else
		{
			if (m_WebViewBanner != null)
			{
				m_WebViewBanner.Visible = false;
			}

			m_ObjBanner.SafeActive(false);
		}
	}


	/// <summary>
	/// バナーの期限表示の生成
	/// </summary>
	void CreateBannerLimit(int _index)
	{
		// Hides the limit display only when the indexed banner text is exactly empty; otherwise
		// leaves it unchanged.
		if (m_SelectGacha.banner_list == null) return;

		// 表記無しの場合は丸ごと非表示
		if (m_SelectGacha.banner_list[_index].text == string.Empty)
		{
			m_ObjLimit.SafeActive(false);
			return;
		}
	}


	/// <summary>
	/// 期限表示
	/// </summary>
	void SetLimit()
	{
		if (m_SelectGacha == null)
		{
			return;
		}

		// Both period strings are required; if either is missing, the limit display is hidden.
		if (string.IsNullOrEmpty(m_SelectGacha.valid_from) == true || string.IsNullOrEmpty(m_SelectGacha.valid_to) == true)
		{
			m_ObjLimit.SafeActive(false);
			return;
		}

		m_ObjLimit.SafeActive(true);


		string format = "yyyy-MM-dd HH:mm:ss";
		// ParseExact throws FormatException when the server string does not match this exact
		// pattern.
		DateTime from = DateTime.ParseExact(m_SelectGacha.valid_from, format, null);
		DateTime to = DateTime.ParseExact(m_SelectGacha.valid_to, format, null);
		// Both ends are shown as month/day hour:minute and filled into text entry 50801 in that
		// order.
		m_LabelLimit.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50801), new string[] { from.ToString("MM/dd HH:mm"), to.ToString("MM/dd HH:mm") }));
	}


	/// <summary>
	/// ガチャリストから対象となるガチャIDのボタン情報の格納
	/// </summary>
	public void	SetGachaData()
	{
		// Sorts the available buttons into slot A (single) and slot B (multi) and then picks one
		// of three layouts; other screens read currentGacha, so m_SelectGacha is refreshed first.
		m_SelectGacha = m_CtrlParam.currentGacha;

		GachaData.GachaButton	buttonA = null;
		GachaData.GachaButton	buttonB = null;

		if(m_SelectGacha == null || m_SelectGacha.available_button == null)
		{
			return;
		}

		for (int i = 0;i< m_SelectGacha.available_button.Length;i++)
		{
			if (m_SelectGacha.available_button[i].play_count_max == 1)
			{
				if (buttonA == null)
				{
					// A button with play_count_max 1 fills A first; a second one goes to B.
					buttonA = m_SelectGacha.available_button[i];
				}
				else
				{
					buttonB = m_SelectGacha.available_button[i];
				}
			}
			else
			{
				if (buttonB == null)
				{
					buttonB = m_SelectGacha.available_button[i];
				}
				else
				{
					// もしもボタンが3つ以上ある場合はお下がりさせる
					buttonA = buttonB;
					// Other buttons fill B, pushing an existing B into A: with counts [1, 10, 10],
					// A ends up as the first 10-pull and B as the second, so the single is
					// dropped.
					buttonB = m_SelectGacha.available_button[i];
				}
			}
		}

		if (m_SelectGacha.available_button.Length >= 3)
		{
			CMNDebug.LogWarning("ボタンの数が多すぎます!");
		}

		// もしA枠がなくてB枠に存在したらB枠をA枠に引っ越し
		if (buttonA == null && buttonB != null)
		{
			// A lone multi button, for example counts [10], is moved into A, so A is the button
			// shown alone.
			buttonA = buttonB;
			buttonB = null;
		}

		// 万が一A枠がここまで入っていなかったら表示用に一個目を強制で入れてしまう
		if (buttonA == null)
		{
			buttonA = m_SelectGacha.available_button[0];
		}


		// Info button is shown when either slot is paid with friend points or possession items.
		if (buttonA.item.category == (int)AppDefine.ItemCategory.eFriendPoint ||
			buttonA.item.category == (int)AppDefine.ItemCategory.ePossession
			)
		{
			m_ObjInfoBtn.SafeActive(true);
		}
		else
		{
			m_ObjInfoBtn.SafeActive(false);

			if (buttonB != null)
			{
				if (buttonB.item.category == (int)AppDefine.ItemCategory.eFriendPoint ||
					buttonB.item.category == (int)AppDefine.ItemCategory.ePossession
					)
				{
					m_ObjInfoBtn.SafeActive(true);
				}
			}
		}

		// 一つだけの場合
		if (buttonA.item.category == (int)AppDefine.ItemCategory.eNothing)
		{
			// An eNothing item category on A means a free draw: only the free button is shown, in
			// FREE mode.
			m_FreeBayBtn.gameObject.SafeActive(true);
			m_SingleBayBtn.gameObject.SafeActive(false);
			m_MultiBayBtn.gameObject.SafeActive(false);

			m_FreeBayBtn.SetData(m_CtrlParam, buttonA, GachaBayButton.DISPLAY_MODE.FREE);
			m_FreeBayBtn.m_FuncClick = OnClickButtonBay;
		}
		else if(buttonB == null)
		{
			// With no B, the free button object is reused in SINGLE mode for the lone paid button.
			m_FreeBayBtn.gameObject.SafeActive(true);
			m_SingleBayBtn.gameObject.SafeActive(false);
			m_MultiBayBtn.gameObject.SafeActive(false);

			m_FreeBayBtn.SetData(m_CtrlParam, buttonA, GachaBayButton.DISPLAY_MODE.SINGLE);
			m_FreeBayBtn.m_FuncClick = OnClickButtonBay;
		}
		else
		{
			// With both slots filled, single and multi buttons are shown; every layout routes
			// clicks to OnClickButtonBay.
			m_FreeBayBtn.gameObject.SafeActive(false);
			m_SingleBayBtn.gameObject.SafeActive(true);
			m_MultiBayBtn.gameObject.SafeActive(true);

			m_SingleBayBtn.SetData(m_CtrlParam, buttonA, GachaBayButton.DISPLAY_MODE.SINGLE);
			m_SingleBayBtn.m_FuncClick = OnClickButtonBay;

			m_MultiBayBtn.SetData(m_CtrlParam, buttonB, GachaBayButton.DISPLAY_MODE.MULTI);
			m_MultiBayBtn.m_FuncClick = OnClickButtonBay;
		}
	}


	public void ChangeScene()
	{
		// Called when leaving the scene so the native web view does not stay on screen.
		if (m_WebViewBanner != null)
		{
			m_WebViewBanner.Visible = false;
		}
	}


	/// <summary>
	/// 戻ってきたWEBバンナーをまた表示する
	/// </summary>
	public void ComebackWebView()
	{
		// Re-applies the caption and menu setup done in SetData; unlike SetData it sets
		// DefaultBackButton when finishResult is false, and it does not register the stamina
		// callbacks.
		if (m_WebViewDialog != null)
		{
			m_WebViewDialog.ComebackWebView();
		}

		SettingWidget(TextData.GetText("Caption", 400300));

		CaptionWidget captions = WidgetEngine.GetWidget<CaptionWidget>();
		if (captions != null)
		{
			if(m_CtrlParam != null && m_CtrlParam.finishResult == true)
			{
				captions.FuncButtonBack = GachaReturnHomeButton;
			}
			else
			{
				captions.FuncButtonBack = DefaultBackButton;
			}

			captions.OnSubTutorialOpen = OnSubTutorialOpen;
			captions.OnSubTutorialClose = OnSubTutorialClose;
		}

		MenuWidget menu = WidgetEngine.GetWidget<MenuWidget>();
		if (menu != null)
		{
			menu.OnMenuOpen = OnMenuOpen;
			menu.OnMenuClose = OnMenuClose;
		}
	}


	void CreateBuyDialog()
	{
    }


	/// <summary>
	/// Webビューの作成・表示
	/// </summary>
	void CreateWebViewDialog()
	{
		// The dialog is reused while it exists; OnWebViewClose clears it so the next open builds a
		// new one.
		if (m_WebViewDialog == null)
		{
			m_WebViewDialog = AppUtil.CreateWebView(this.transform);
		}

		if (m_WebViewDialog != null)
		{
			string param = "?schedule_id=" + m_CtrlParam.currentGacha.gacha_schedule_id.ToString();

            m_WebViewDialog.SetData(HttpMsgPackRequest.GetRequestUrl("gacha/ViewRateList/") + param, TextData.GetText("WebView", 600008));
			m_WebViewDialog.BackGround = AppUtil.CreateBackGround(new Color(0,0,0, 0.5f));

			// OnMenuOpen is handed over as the open hook, which hides the web banner while the
			// dialog is shown.
			m_WebViewDialog.SetFuncData(OnMenuOpen, OnWebViewClose);

			m_WebViewDialog.Open();
		}
	}


	/// <summary>
	/// Webビューを閉じるコールバック
	/// </summary>
	public void OnWebViewClose()
	{
		// Reactivates the screen and hides the banner, then CreateBanner decides again whether the
		// banner is visible.
		CtrlTopEnable(true);

		if (m_WebViewDialog != null)
		{
			m_WebViewDialog.Close();
			m_WebViewDialog = null;
		}

		// 背景のActive制御をしてしまう
		CreateBanner();
	}


	//	バナーを隠してトップの有効/無効を切り替える
	public void		CtrlTopEnable(bool	enable)
	{
		if (m_WebViewBanner != null)
		{
			m_WebViewBanner.Visible = false;
		}

		// Deactivating this GameObject hides the whole top screen; the web banner is hidden first
		// because its visibility is set separately.
		this.gameObject.SetActive(enable);
	}


	public void CreateMaintenanceDialog()
	{
		// Created once and parented under the 2D camera's "Panel" child when a camera exists.
		if (m_MaintenanceDialog == null)
		{
			Camera camera2D = SceneBase.Instance.Camera2D();
			m_MaintenanceDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "GachaDialog", camera2D != null ? camera2D.transform.Find("Panel") : null);
		}

		if (m_MaintenanceDialog != null)
		{
			string title	= TextData.GetText("System", 10800);
			string message	= TextData.GetText("System", 11006);

			m_MaintenanceDialog.SetData(title, message, null);

			m_MaintenanceDialog.SetButtonText(TextData.GetText("Result", 71306));

			m_MaintenanceDialog.ButtonFunction = OnClickDialogButtonMaintenance;
			m_MaintenanceDialog.Open();
		}
	}

	void OnClickDialogButtonMaintenance(int result)
	{
		if (result == AppDialog.YES)
		{
			// Confirming the maintenance dialog sends the player back to the Home scene.
			AppScene scene = SceneBase.Instance as AppScene;
			scene.ChangeScene("Home", null, true, true);
		}
	}


	/// <summary>
	/// ダイアログ用コールバック
	/// </summary>
	/// <param name="result">Result.</param>
	public void OnClickButtonDialog(int result)
	{
		//	はい
		if (result == AppDialog.YES)
		{
			// YES opens the shop menu; NO does nothing.
			AppScene	scene = SceneBase.Instance as AppScene;
			scene.OpenMenuAnimWait((int)GachaScene.EMenu.eShop, true, true);
		}
		//	いいえ
		else if(result == AppDialog.NO)
		{

		}
	}


	/// <summary>
	/// ガチャ購入ボタン
	/// </summary>
	/// <param name="_displayNum">ディスプレイ用の数量</param>
	/// <param name="_buyNum">購入数量</param>
	/// <param name="_price">価格</param>
	public void OnClickButtonBay(int _displayNum, int _buyNum, int _price)
	{
		// Banner is hidden while the buy dialog is open; OnBuyClick, passed as the completion
		// callback, restores it.
		if (m_WebViewBanner != null)
		{
			m_WebViewBanner.Visible = false;
		}

		if (m_FuncBuyDialog != null)
		{
			m_FuncBuyDialog(_displayNum, _buyNum, _price, OnBuyClick);
		}
	}


	void OnBuyClick(bool enable)
	{
		// The bool result is ignored: the banner returns in web-view mode whatever the purchase
		// outcome.
		if (m_BannerMode == EBannerMode.WEB_VIEW && m_WebViewBanner != null)
		{
			m_WebViewBanner.Visible = true;
		}
	}


	/// <summary>
	/// ガチャ切り替えボタン
	/// </summary>
	/// <param name="_listNum">リストの番号.</param>
	public int OnClickButtonGacha(int _listNum)
	{
		// _listNum is the selectNumber index set in CreateList. The selection steps run again, but
		// CreateList does not, so the list's selected flags are not rebuilt here.
		m_CtrlParam.currentGacha = m_GachaArray[_listNum];

		SetGachaData();
		CreateBanner();

		m_TimeElapsed = 0;
		m_StartTime = (int)Time.realtimeSinceStartup;

		SetLimit();

		return (int)DWConsts.DWEvents.NONE;
	}


	public void OnClickButtonGoodsContents()
	{
		// Hides the web banner, then opens the rate-list web view for the current schedule id.
		SetWebViewBannerFlag(false);

		CreateWebViewDialog();
	}

	public void OnClickButtonOfferwall()
	{
		// Launches only once the offerwall reports it is initialized, with the server friend code
		// as the user id.
		if (MetapsAnalyticsScript.Offerwall.IsInitialized())
		{
			string serverUserID = m_ServerData.friend_code;
			MetapsAnalyticsScript.Offerwall.Launch(serverUserID, null);
		}
	}


	/// <summary>
	/// バナーを戻す
	/// </summary>
	public void WebViewEnable()
	{
		// An open web view dialog takes priority; otherwise the banner is shown only in web-view
		// mode, with the menu closed, no app dialogs open and no sub-tutorial playing.
		if (m_WebViewDialog != null && m_WebViewDialog.IsOpen == true)
		{
			m_WebViewDialog.Enable();
		}
		else if (m_WebViewBanner != null)
		{
			MenuWidget menu = WidgetEngine.GetWidget<MenuWidget>();
			CaptionWidget caption = WidgetEngine.GetWidget<CaptionWidget>();

			if (m_BannerMode == EBannerMode.WEB_VIEW && menu != null && menu.IsOpen == false &&
				AppDialog.GetOpenAppDialogCount() == 0)
			{
				if (!SubTutorialManager.IsExist || !SubTutorialManager.Instance.IsPlaying())
				{
					m_WebViewBanner.Visible = true;
				}
			}
		}
	}


	/// <summary>
	/// バナーを非表示にする
	/// </summary>
	public void WebViewDisable()
	{
		// Same priority as WebViewEnable: an open dialog is disabled instead of the banner.
		if (m_WebViewDialog != null && m_WebViewDialog.IsOpen == true)
		{
			m_WebViewDialog.Disable();
		}
		else if (m_WebViewBanner != null)
		{
            m_WebViewBanner.Visible = false;
		}
	}


	/// <summary>
	/// 正しいバナーを表示する
	/// </summary>
	/// <param name="flag"></param>
	void SetWebViewBannerFlag(bool flag)
	{
		// Central gate for showing and hiding: in texture mode or without a web view this does
		// nothing.
		if (m_BannerMode == EBannerMode.WEB_VIEW && m_WebViewBanner != null)
		{
			m_WebViewBanner.Visible = flag;
		}
	}


	/// <summary>
	/// メニュー開始時
	/// </summary>
	public void OnMenuOpen()
	{
		SetWebViewBannerFlag(false);
	}


	/// <summary>
	/// メニュー終了時
	/// </summary>
	void OnMenuClose(bool isChangeScene)
	{
		// If the menu closed because the scene is changing, the banner is hidden outright rather
		// than restored.
		if (isChangeScene)
		{
			if (m_WebViewBanner != null)
			{
				m_WebViewBanner.Visible = false;
			}
		}
		else
		{
			SetWebViewBannerFlag(true);
		}
	}


	/// <summary>
	/// チュートリアル開始したときのコールバック
	/// </summary>
	void OnSubTutorialOpen()
	{
		// Sub-tutorial, stamina-recovery and menu handlers come in hide/show pairs so the web
		// banner does not draw over those overlays.
		SetWebViewBannerFlag(false);
	}


	/// <summary>
	/// チュートリアル終了したときのコールバック
	/// </summary>
	void OnSubTutorialClose()
	{
		SetWebViewBannerFlag(true);
	}


	/// <summary>
	/// ギブミークリックしたとき
	/// </summary>
	void OnStaminaRecoverOpen()
	{
		// Hides the web banner while the stamina recovery dialog is open.
		SetWebViewBannerFlag(false);
	}


	/// <summary>
	/// ギブミーダイアログ閉じたとき
	/// </summary>
	void OnStaminaRecoverClose()
	{
		// Restores the banner when the stamina recovery dialog closes, again only in web-view
		// mode.
		SetWebViewBannerFlag(true);
	}



}
