/*
 * Runs the shop scene. On start it requests shop/init, loads the menu BGM and waits for
 * outstanding requests. It then opens the menu given by the scene parameters, unless the server
 * reported maintenance. Each menu id maps to a controller that is created on first use, and the
 * four goods shops share one GoodsListController opened in different modes. The init response is
 * kept in m_ServerDara and handed to the controllers. An error dialog hides the WebViews of the
 * gift box and goods list controllers, and closing it shows them again.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// ショップシーン
/// </summary>
public class ShopScene : AppScene
{
	private ShopTopController m_CtrlTop;
	private GoodsListController m_CtrlGoodsList;
	private VipDialogController m_CtrlVip;
	private ShopGiftBoxController m_CtrlGiftBox;

	/// <summary>
	/// Shared with the shop controllers; initData stays null until a successful shop/init response
	/// that has no maintenance.
	/// </summary>
	public ShopServerData m_ServerDara = new ShopServerData();
	public ShopCtrlParam m_CtrlParam = new ShopCtrlParam();

	/// <summary>
	/// サーバーデータ
	/// </summary>
	public class  ShopServerData
	{
		public ResponseData_ShopInit	initData;
	}
	
	/// <summary>
	/// 管理パラメータ
	/// </summary>
	public class ShopCtrlParam : AppScene.CtrlParam
	{
		public AppDefine.EAgeType ageType;
		/// <summary>
		/// Set by ResponseInit when the server returns maintenance_text; Create then skips
		/// OpenMenu.
		/// </summary>
		public bool maintenance;
		public string maintenance_text;
	}

	/// <summary>
	/// メニュー
	/// </summary>
	public enum EMenu
	{
		/// <summary>
		/// The values are the menu ids that OpenMenu receives as int.
		/// </summary>
		eTop = 0,
		eChargeShop = 1,
		eItemShop = 2,
		eMannyShop = 3,
		eSoulShop = 4,
		eVip = 5,
		eGiftBox = 6,
	}

	protected override void Start()
	{
		base.Start();
		
		m_MenuId = GetSceneParamMenuId();
		m_CtrlParam = GetSceneParamCtrl() as ShopCtrlParam;
		// A missing or non-shop control parameter is replaced with a new one, which is registered
		// with the scene params.
		if(m_CtrlParam == null)
		{
			m_CtrlParam = new ShopCtrlParam();
			SetSceneParamCtrl(m_CtrlParam);
		}

		ErrorRequestFunc = CreateErrorRequestDialogOpenFunc;
		// History is enabled only when the scene was not entered by going back.
		StartCoroutine (Create (!GetSceneParamBackEnable ()));
	}

	protected IEnumerator Create(bool historyEnable = true)
	{
		RequestInit();

		yield return StartCoroutine(SoundManager.yieldGetSoundData( "bgm_002_menu", SoundType.BGM, FinishLoadBGM ));	//バックグラウンドミュージックはこっち

		yield return StartCoroutine (RequestWait ());
		
		//メンテナンスチェック
		if(m_CtrlParam.maintenance)
		{
			StartCoroutine (AfterStart());
			yield break;
		}

		OpenMenu(m_MenuId, m_CtrlParam, historyEnable);
		StartCoroutine (AfterStart());
	}

	private void FinishLoadBGM(ElveVia.SoundData data)
	{
		CMNDebug.Log ("FinishLoadBGM");
		BGMPlayer.Play ( data,
						true);
	}

	public override void OpenMenu(int _menuId, AppScene.CtrlParam ctrlParam = null, bool _historyEnable = true, bool closeEnable = true)
	{
		EMenu menuId = (EMenu)_menuId;
		bool historyEnable = _historyEnable;
		base.OpenMenu((int)menuId, ctrlParam, historyEnable, closeEnable);

		// Ids outside EMenu add no menu after the base call.
		switch(menuId)
		{
		case EMenu.eTop:
			AddMenu(OpenTop());
			break;
			
		case EMenu.eChargeShop:
			// The four goods shops reuse one GoodsListController, created by whichever opens first
			// and switched by SHOP_MODE.
			AddMenu(OpenChargeShop());
			break;
			
		case EMenu.eItemShop:
			AddMenu(OpenItemShop());
			break;
			
		case EMenu.eMannyShop:
			AddMenu(OpenMannyShop());
			break;
			
		case EMenu.eSoulShop:
			AddMenu(OpenSoulShop());
			break;

		case EMenu.eVip:
			AddMenu(OpenVip());
			break;

		case EMenu.eGiftBox:
			AddMenu(OpenGiftBox());
			break;
		}
	}
	
	public override void CloseMenu(SceneParam prm)
	{
		base.CloseMenu(prm);
	}
	
	private WindowBase OpenTop()
	{
		//ショップTOP
		if(m_CtrlTop == null)
		{
			GameObject left = CreateLinkPrefab("ShopTop");
			m_CtrlTop = left.GetComponent<ShopTopController>();
		}
		if(m_CtrlTop != null)
		{
			m_CtrlTop.Open();
			m_CtrlTop.SetData(m_ServerDara, m_CtrlParam);
		}
		
		return m_CtrlTop;
	}

	private WindowBase OpenChargeShop()
	{
		//チャージショップ
		if(m_CtrlGoodsList == null)
		{
			GameObject left = CreateLinkPrefab("[Shop]GoodsList");
			m_CtrlGoodsList = left.GetComponent<GoodsListController>();
		}
		if(m_CtrlGoodsList != null)
		{
			m_CtrlGoodsList.Open();
			m_CtrlGoodsList.SetData(m_ServerDara, m_CtrlParam, GoodsListController.SHOP_MODE.CHARGE_SHOP, OnEndGoodsList);
		}
		
		return m_CtrlGoodsList;
	}
	
	private WindowBase OpenItemShop()
	{
		//アイテムショップ
		if(m_CtrlGoodsList == null)
		{
			GameObject left = CreateLinkPrefab("[Shop]GoodsList");
			m_CtrlGoodsList = left.GetComponent<GoodsListController>();
		}
		if(m_CtrlGoodsList != null)
		{
			m_CtrlGoodsList.Open();
			m_CtrlGoodsList.SetData(m_ServerDara, m_CtrlParam, GoodsListController.SHOP_MODE.ITEM_SHOP, OnEndGoodsList);
		}
		
		return m_CtrlGoodsList;
	}

	private WindowBase OpenMannyShop()
	{
		//マニーショップ
		if(m_CtrlGoodsList == null)
		{
			GameObject left = CreateLinkPrefab("[Shop]GoodsList");
			m_CtrlGoodsList = left.GetComponent<GoodsListController>();
		}
		if(m_CtrlGoodsList != null)
		{
			m_CtrlGoodsList.Open();
			m_CtrlGoodsList.SetData(m_ServerDara, m_CtrlParam, GoodsListController.SHOP_MODE.MANNY_SHOP, OnEndGoodsList);
		}

		return m_CtrlGoodsList;
	}
	
	private WindowBase OpenSoulShop()
	{
		//ソウルショップ
		if(m_CtrlGoodsList == null)
		{
			GameObject left = CreateLinkPrefab("[Shop]GoodsList");
			m_CtrlGoodsList = left.GetComponent<GoodsListController>();
		}
		if(m_CtrlGoodsList != null)
		{
			m_CtrlGoodsList.Open();
			m_CtrlGoodsList.SetData(m_ServerDara, m_CtrlParam, GoodsListController.SHOP_MODE.SOUL_SHOP, OnEndGoodsList);
		}

		return m_CtrlGoodsList;
	}

	private WindowBase OpenGiftBox()
	{
		if(m_CtrlGiftBox == null)
		{
			GameObject left = CreateLinkPrefab("ShopGiftBox");
			m_CtrlGiftBox = left.GetComponent<ShopGiftBoxController>();
		}
		
		if(m_CtrlGiftBox != null)
		{
			m_CtrlGiftBox.Open();
			// Without init data (after a failed or maintenance shop/init), the controller still
			// opens, but Init and its gift box request are skipped.
			if(m_ServerDara.initData != null)
			{
				m_CtrlGiftBox.Init();
				m_CtrlGiftBox.ServerData = m_ServerDara;
			}
		}
		
		return m_CtrlGiftBox;
	}

	private void OnEndGoodsList()
	{
		ChangeBackHistory(true);
	}

	public WindowBase OpenVip()
	{
		// VIPメリット画面
		if(m_CtrlVip == null)
		{
			GameObject left = CreateLinkPrefab("CmnVIPMerit");
			m_CtrlVip = left.GetComponent<VipDialogController>();
		}
		
		if (m_CtrlVip != null) 
		{
			m_CtrlVip.RequestShopVipData();
		}
		
		return m_CtrlVip;
	}

	protected override void OnCkickErrorDialogCloseButton()
	{
		base.OnCkickErrorDialogCloseButton ();

		if(m_CtrlGiftBox != null)	{m_CtrlGiftBox.WebViewEnable();}	//Webビュー表示
		if(m_CtrlGoodsList != null)	{m_CtrlGoodsList.WebViewEnable();}	//Webビュー表示
	}

	private void CreateErrorRequestDialogOpenFunc()
	{
		// エラーダイアログがひらかれた時のファンクション
		if(m_CtrlGiftBox != null)	{m_CtrlGiftBox.WebViewDisable();}	//Webビュー非表示
		if(m_CtrlGoodsList != null)	{m_CtrlGoodsList.WebViewDisable();}	//Webビュー非表示
	}

	//▼shop/init
	private void RequestInit()
	{
		// Raised here and lowered exactly once on each path through ResponseInit, including the
		// early maintenance return.
		m_requestCheck++;
		HttpRequestManager.Request(HttpRequestDefine.SHOP_INIT, null, ResponseInit);
	}

	private void ResponseInit(HttpMsgPackRequest response)
	{
		if(response.isSuccess)
		{
			ResponseData_ShopInit responseData = response.GetResponseData<ResponseData_ShopInit>();
			
			if(responseData != null && responseData.isSuccess)
			{
				CMNDebug.Log("成功 shop/Init");

				if(!string.IsNullOrEmpty(responseData.maintenance_text))
				{
					m_CtrlParam.maintenance = true;
					m_CtrlParam.maintenance_text = responseData.maintenance_text;

					AppUtil.OpenDialogShopMaintenance(responseData.maintenance_text);
					m_requestCheck--;
					return ;
				}

				// Each value is copied only when its source block is present.
				if (responseData.user_data != null) 
				{
					RuntimeData.GameMoney = responseData.user_data.game_money;	//ゲーム内通貨
				}
				if (responseData.vmoney_data != null) 
				{
					RuntimeData.RealMoney = responseData.vmoney_data.vmoney_total;	//リジェム
				}
				if (responseData.user_data != null) 
				{
					RuntimeData.ExchangeMoney = responseData.user_data.exchange_money;//交換コイン
				}

				if (responseData.user_data != null) 
				{
					RuntimeData.Stamina = responseData.user_data.stamina_data;//スタミナ
					RuntimeData.Level = responseData.user_data.level_data;//ランク
				}

				// Stored only on a successful response without maintenance; OpenGiftBox checks for
				// it.
				m_ServerDara.initData = responseData;
			}
		}

		m_requestCheck--;
	}
}
