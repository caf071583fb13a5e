/*
 * Drives the gacha scene. It routes menu ids to windows that are created from link prefabs on
 * first use and reused afterwards. Start restores the menu id and control parameter from the scene
 * parameters, then Create sends the gacha init request, loads the menu BGM, waits for pending
 * requests and opens the requested menu. m_ServerDara holds the data from the init response.
 * m_CtrlParam is the state passed to the top, result, buy and movie objects and read back here,
 * such as the selected unit and the result-finished flag. Requests raise m_requestCheck and their
 * responses lower it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using ElveVia;
using UnityEngine;

public class GachaScene : AppScene
{
	/// <summary>
	/// Menus are passed around as int ids, so the implicit values 0 to 8 follow this order;
	/// eUnitDetail, for example, is 3.
	/// </summary>
	public enum EMenu
	{
		eTop,               // ガチャのトップ.
		eGachaMove,         // ガチャ演出.
		eResult,            // ガチャ結果.
		eUnitDetail,        // ユニット詳細.
		eUnitProfile,       // ユニットプロフィール.
		eWebViewUnitDetail, // WebViewからのユニット詳細.
		eNewUnit,           // 新たなユニット.
		eShop,              // shopに移動.
		eClubHouse,         // クラブハウスに移動.

	};


	public class GachaSeverData
	{
		public Cosmicball.GachaData[] gachaArray;
		public int unit_num;
		public int unit_limit;
		public string friend_code = string.Empty;
		public bool maintenance;
		public Cosmicball.VoiceData[] voiceArray;
	}

	public class GachaCtrlParam : AppScene.CtrlParam
	{
		//	ステータスガチャという概念で使う配列.
		public Cosmicball.UnitData[] prizeUnitArray;

		//	現在のガチャデータ.
		public Cosmicball.GachaData currentGacha;

		//	現在のボタン.
		public Cosmicball.GachaData.GachaButton currentButton;

		//	選択しているユニット.
		public Cosmicball.UnitData selectUnit;
		/// <summary>
		/// Not read in this file.
		/// </summary>
		public Cosmicball.UnitData selectShareUnit;

		//	1000円超えた時の購入回数.
		public int playCount;

		//	選択しているユニットのID.
		public string selectUnitID;

		//	たくさんユニットが手に入る時の場所不足設定.
		public bool createLackSpace;

		//	新ユニット演出をみたかフラグ.
		public bool newUnitAnim;

		//	狩りリザルト演出が最後まで見たかどうかのフラグ.
		public bool finishResult;
		public bool isOverLimit;
	}

	// ガチャのトップ
	private GachaTopController m_CtrlTop;
	private GachaResultController m_ResultTop;
	private UnitDetailView m_UnitDetail;
	private UnitProfileController m_UnitProfile;
	private GachaNewUnitContoroller m_NewUnit;
	private GachaMovieScene m_GachaMovie;
	private GachaBuyDialogController m_BuyDialog;

	// このシーンの持つデータ
	public GachaSeverData	m_ServerDara = new GachaSeverData();

	/// <summary>
	/// Replaced in Start by the scene's stored parameter when one exists, so state survives
	/// returning to this scene.
	/// </summary>
	public GachaCtrlParam m_CtrlParam = new GachaCtrlParam();

	//	BGM.
	private ElveVia.SoundData m_BgmData = null;
	[DisplayName("フェードアウトにかかる時間(秒)")]
	[SerializeField] private float m_FadeOutTime = 1.0f;


	override protected void Start()
	{
		base.Start();

		m_MenuId = GetSceneParamMenuId();

		// If there is no stored parameter, or it is not a GachaCtrlParam, a new one is created and
		// stored so later scene changes carry it.
		m_CtrlParam = GetSceneParamCtrl() as GachaCtrlParam;
		if(m_CtrlParam == null)
		{
			m_CtrlParam = new GachaCtrlParam();
			this.SetSceneParamCtrl(m_CtrlParam);
		}

		m_PreChangeSceneCheckFunc = OnPreChangeScene;
		ErrorRequestFunc = ErrorRequestDialogCreateFunc;
		// The history flag is the inverse of the scene's back-enable flag.
		StartCoroutine(Create(!this.GetSceneParamBackEnable()));
	}
	

	protected IEnumerator Create(bool historyEnable = true )
	{
		EMenu eMenu = (EMenu)m_MenuId;

		// The init request goes out first, so it runs while the BGM loads; RequestWait then waits
		// for the counter it raised.
		RequestInit();

		//	BGMを戻す
		yield return StartCoroutine( SoundManager.yieldGetSoundData("bgm_002_menu", SoundType.BGM, FinishLoadBGM) );

		// リクエスト待ち
		yield return StartCoroutine(RequestWait());

		// ガチャムービー作成
		if(m_GachaMovie == null)
		{
			// The movie object is created hidden up front, so OpenGachaMove can activate it
			// without loading.
			GameObject gmo = CMNUtil.InstantiatePrefub("Prefabs/Gacha/GachaMovie", "GachaMovie");
			m_GachaMovie = gmo.GetComponentInChildren<GachaMovieScene>();
			m_GachaMovie.gameObject.SafeActive(false);
		}

		
		OpenMenu(m_MenuId, m_CtrlParam, historyEnable);

		// ステータス更新待ち...親からスタータスを受け取っているので、親の更新も待つ.
		StartCoroutine(AfterStart());
	}


	private void FinishLoadBGM(SoundData data)
	{
		CMNDebug.Log("FinishLoadBGM");
		// Kept so OpenResult can restart the same BGM after the movie has stopped it.
		m_BgmData = data;

		// Falls back to one second when AppSystem has no instance.
		float fadeOUtTime = 1.0f;
		if(CMNBehaviour<AppSystem>.Instance != null)
		{
			fadeOUtTime = CMNBehaviour<AppSystem>.Instance.FadeOutTime;
		}

		BGMPlayer.Play(data, true, 1.0f, 1.0f, fadeOUtTime);
	}



	public override void OpenMenu( int _menuId, AppScene.CtrlParam ctrlParam = null, bool _historyEnable = true, bool closeEnable = true )
	{


		int menuId = _menuId;
		bool historyEnable = _historyEnable;
		// The base call runs before the switch. eGachaMove, eWebViewUnitDetail, eShop and
		// eClubHouse add no window here.
		base.OpenMenu( menuId, ctrlParam, historyEnable, closeEnable );

		switch ( (EMenu)menuId )
		{
			case EMenu.eTop:
				AddMenu( OpenTop() );
				break;
			case EMenu.eGachaMove:
				OpenGachaMove();
				break;
			case EMenu.eResult:
				AddMenu( OpenResult() );
				break;
			case EMenu.eUnitDetail:
				AddMenu( OpenUnitDetail() );
				break;
			case EMenu.eUnitProfile:
				AddMenu( OpenUnitProfile() );
				break;
			case EMenu.eWebViewUnitDetail:
				// The detail window opens later, in ResponseGetUnit, once the unit has arrived.
				RequestGetUnit(m_CtrlParam.selectUnitID);
				break;
			case EMenu.eNewUnit:
				AddMenu( OpenNewUnit() );
				break;
			case EMenu.eShop:
				OpenMarket();
				break;
			case EMenu.eClubHouse:
				OpenClubHouse();
				break;
		}
	}

	public override void CloseMenu( AppScene.SceneParam prm )
	{
		base.CloseMenu( prm );
	}
	
	
	/// <summary>
	/// 停止しているので遷移時にボタン演出の停止
	/// </summary>
	/// <param name="sceneName"></param>
	/// <param name="param">param</param>
	/// <returns></returns>
	public bool OnPreChangeScene( string sceneName, object param )
	{
		if(m_CtrlTop != null)
		{
			m_CtrlTop.ChangeScene(); 
		}


		// Always allows the scene change.
		return true;
	}



	/// <summary>
	/// ガチャトップ (Top)
	/// </summary>
	/// <returns></returns>
	private WindowBase OpenTop()
	{
		if(m_CtrlTop == null)
		{
			GameObject gmo = CreateLinkPrefab("[Gacha]Top");
			m_CtrlTop = gmo.GetComponent<GachaTopController>();
		}

		if( m_CtrlTop != null )
		{
			m_CtrlTop.gameObject.transform.localPosition = Vector3.zero;
			m_CtrlTop.Open();
			// Each open passes the current server data and control parameter again, so the top
			// reflects the latest init response.
			m_CtrlTop.SetData( m_ServerDara, m_CtrlParam, CreateBuyDialog );
		}

		return m_CtrlTop;
	}



	/// <summary>
	/// ガチャ結果  (Result)
	/// </summary>
	/// <returns></returns>
	private WindowBase OpenResult()
	{
		float fadeOutTime = 1.0f;
		if(CMNBehaviour<AppSystem>.Instance != null)
		{
			fadeOutTime = CMNBehaviour<AppSystem>.Instance.FadeOutTime;
		}

		BGMPlayer.Play(m_BgmData, true, 1.0f, 1.0f, fadeOutTime);



		// The new-unit window is created closed here, so it already exists when the result
		// animations need it.
		if(m_NewUnit == null)
		{
			GameObject gmo = CreateLinkPrefab("NewUnitProduction");
			m_NewUnit = gmo.GetComponent<GachaNewUnitContoroller>();
			m_NewUnit.Close();
		}

		// The used movie is destroyed and a fresh hidden one is created, so the next draw starts
		// from a new instance.
		if(m_GachaMovie != null)
		{
			GameObject.Destroy(m_GachaMovie.gameObject);

			GameObject gmo = CMNUtil.InstantiatePrefub("Prefabs/Gacha/GachaMovie", "GachaMovie");
			m_GachaMovie = gmo.GetComponentInChildren<GachaMovieScene>();
			m_GachaMovie.gameObject.SafeActive(false);
		}

		if(m_ResultTop == null)
		{
			GameObject gmo = CreateLinkPrefab("[Gacha]UnitCatalog");
			m_ResultTop = gmo.GetComponent<GachaResultController>();
		}

		if( m_ResultTop != null )
		{
			m_ResultTop.Open();
			// finishResult tells the result window whether the reveal had already been watched,
			// for example when coming back from unit detail.
			m_ResultTop.SetData( m_ServerDara, m_CtrlParam, CreateBuyDialog, 
									NewAnimEnd, m_CtrlParam.finishResult );
		}

		return m_ResultTop;
	}

	/// <summary>
	/// ユニット詳細 (UnitDetail)
	/// </summary>
	/// <returns></returns>
	private WindowBase OpenUnitDetail()
	{
		if(m_UnitDetail == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnUnitDetail");
			m_UnitDetail = gmo.GetComponent<UnitDetailView>();
		}

		if( m_UnitDetail != null )
		{
			UnitDetailWindow.EControllMode mode = UnitDetailWindow.EControllMode.GachaPlay;
			// Without a current gacha or button there is nothing to draw again, so the window
			// opens in back-only mode.
			if(m_CtrlParam.currentGacha == null || m_CtrlParam.currentButton == null)
			{
				mode = UnitDetailWindow.EControllMode.GachaBack;
			}

			Cosmicball.UnitData selectUnit = null;
			if(m_CtrlParam.selectUnit == null)
			{
				// With no selected unit, the first prize unit is used; if there is none either,
				// selectUnit stays null.
				if(m_CtrlParam.prizeUnitArray != null && m_CtrlParam.prizeUnitArray.Length >=1)
				{
					selectUnit = m_CtrlParam.prizeUnitArray[0];
				}
			}
			else
			{
				selectUnit = m_CtrlParam.selectUnit;
			}
			

			//	WebViewから引っ張ってきた場合.
			if(!string.IsNullOrEmpty(m_CtrlParam.selectUnitID))
			{
				// A non-empty id marks the path through RequestGetUnit. ResponseGetUnit stores
				// both the unit and its id before calling here.
				selectUnit = m_CtrlParam.selectUnit;

				mode = UnitDetailWindow.EControllMode.WebView;
				// Cleared so the next open of this window takes the normal gacha path.
				m_CtrlParam.selectUnitID = string.Empty;

				//	WebViewの先のユニット詳細情報から戻る場合は、クラブハウスに飛ばす.
				m_UnitDetail.ClickBackButton = OnBackWebView;

				m_UnitDetail.Open();
				m_UnitDetail.SetData(selectUnit, mode, UnitDetailWindow.EStatusPickupOutput.Nothing, true);

				m_UnitDetail.ClickGachaRedraw = null;
				m_UnitDetail.ClickBackToGacha = null;
			}
			else
			{
				m_UnitDetail.ClickBackButton = null;
				m_UnitDetail.Open();
				m_UnitDetail.SetData(selectUnit, mode, UnitDetailWindow.EStatusPickupOutput.Nothing, true);

				//	ボタン項目をガチャ用にカスタマイズ.
				m_UnitDetail.ClickGachaRedraw = CreateTop;
				// Requires m_ResultTop to exist already, which holds when the detail is opened
				// from the result screen.
				m_UnitDetail.ClickBackToGacha = m_ResultTop.OnClickOneMoreButton;
			}
		}

		// Unlike the other open methods, this returns the detail view's WindowBase rather than the
		// component.
		return m_UnitDetail.WindowBase;
	}



	/// <summary>
	///	WebViewから引っ張ったユニット詳細情報から戻るかけたボタン.
	/// </summary>
	void	OnBackWebView()
	{
		if(m_UnitDetail != null)
		{
			m_UnitDetail.Close();
		}

		if(m_CtrlTop != null)
		{
			m_CtrlTop.ComebackWebView();
		}
	}
	
	public void OnCtrlTopEnable(bool enable)
	{
		//	ガチャトップに戻ってくる場合は、ユニット詳細を閉じる.
		if(enable)
		{
			if(m_UnitDetail != null)
			{
				m_UnitDetail.Close();
			}
		}

		// The unit detail is closed only when the top is being enabled.
		if(m_CtrlTop != null) m_CtrlTop.CtrlTopEnable(enable);
	}

	private WindowBase OpenUnitProfile()
	{
		if(m_UnitProfile == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnUnitProfile");
			m_UnitProfile = gmo.GetComponent<UnitProfileController>();
		}

		if( m_UnitProfile != null )
		{
			m_UnitProfile.Open();
			m_UnitProfile.SetData(m_CtrlParam.selectUnit);
		}

		return m_UnitProfile;
	}


	private WindowBase OpenNewUnit()
	{
		if(m_NewUnit == null)
		{
			GameObject gmo = CreateLinkPrefab("NewUnitProduction");
			m_NewUnit = gmo.GetComponent<GachaNewUnitContoroller>();
		}

		if( m_NewUnit != null )
		{
			m_NewUnit.Open();
			m_NewUnit.SetData( m_CtrlParam.selectUnit, NewAnimEndFlag );
		}

		return m_NewUnit;
	}


	private void OpenMarket()
	{
		ChangeScene( "Shop", null, true, true );
	}


	private void OpenClubHouse()
	{
		ChangeScene( "ClubHouse", null, true, true );
	}


	/// <summary>
	/// ガチャ結果演出
	/// </summary>
	private void OpenGachaMove()
	{

		StartCoroutine(yieldChangeFade());


		// m_CtrlTop and m_BuyDialog must already exist; the draw comes from the top through the
		// buy dialog.
		m_CtrlTop.ResetAll();
		m_BuyDialog.ResetAll();
		if(m_ResultTop != null) m_ResultTop.ResetAll();

		// Both flags are cleared so the coming result is treated as unwatched and the space check
		// starts fresh.
		m_CtrlParam.finishResult = false;
		m_CtrlParam.createLackSpace = false;

		AppScene.SceneParam param = GetSceneParam();
		// The stored scene parameter now points at eResult with the current state, so the scene
		// opens on the results when it is shown again.
		param.id = (int)EMenu.eResult;
		param.param = m_CtrlParam;

		SoundPlayer.StopBgm(m_FadeOutTime);

		if(m_GachaMovie != null)
		{
			m_GachaMovie.gameObject.SafeActive(true);
			m_GachaMovie.SetData(m_CtrlParam, gameObject);
		}
		else
		{
			GameObject gmo = CMNUtil.InstantiatePrefub("Prefabs/Gacha/GachaMovie", "GachaMovie");
			m_GachaMovie = gmo.GetComponentInChildren<GachaMovieScene>();
			m_GachaMovie.SetData(m_CtrlParam, gameObject);
		}
		// The scene object is deactivated while the movie plays on its own object, which receives
		// this gameObject in SetData.
		gameObject.SetActive(false);


		FadeStart(false);
	}

	public IEnumerator yieldChangeFade()
	{
		FadeStart(true);
		while(AppSystem.IsFading)
		{
			yield return null;
		}
	}



	private void CreateBuyDialog( int _displayCount, int _playCount, int _price, Action<bool> _func )
	{
		if( m_BuyDialog == null )
		{
			GameObject gmo = CreateLinkPrefab("[Dialog]BuyConfirmation");
			m_BuyDialog = gmo.GetComponent<GachaBuyDialogController>();
			m_BuyDialog.m_PopupEnable = true;
			// Created once with a half-transparent black background; later calls reuse it and only
			// refresh its data.
			m_BuyDialog.BackGround = AppUtil.CreateBackGround( new Color( 0.0f, 0.0f, 0.0f, 0.5f ), Panel2D() );
		}

		if( m_BuyDialog != null )
		{
			m_BuyDialog.gameObject.transform.localPosition = Vector3.zero;
			m_BuyDialog.Open();
			m_BuyDialog.SetData( m_ServerDara, m_CtrlParam, _displayCount, _playCount, _price, _func );
		}
	}


	/// <summary>
	/// 新ユニットを見たフラグを立てる.
	/// </summary>
	private void NewAnimEndFlag()
	{
		// Passed to the new-unit window as its end callback.
		m_CtrlParam.newUnitAnim = true;
	}


	/// <summary>
	/// 新ユニット演出終了
	/// </summary>
	private void NewAnimEnd()
	{
		if( m_NewUnit != null )
		{
			m_NewUnit.Close();
		}
	}

	private void CreateTop()
	{
		OpenMenuAnimWait( (int)EMenu.eTop );
	}

	protected override void OnCkickErrorDialogCloseButton()
	{
		base.OnCkickErrorDialogCloseButton();

		if(m_CtrlTop != null) m_CtrlTop.WebViewEnable();
	}

	/// <summary>
	/// エラー
	/// </summary>
	private void ErrorRequestDialogCreateFunc()
	{
		if(m_CtrlTop != null) m_CtrlTop.WebViewDisable();
	}



	/// <summary>
	/// リクエスト用関数
	/// </summary>
	private void RequestInit()
	{
		// Raised before the request and lowered in the response whether or not it succeeded, so
		// RequestWait in Create does not stall on a failure.
		m_requestCheck++;

		HttpRequestManager.Request(HttpRequestDefine.GACHA_INIT, null , ResponseInit);
	}

	private void ResponseInit(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			// リクエストを受け取る
			ResponseData_GachaInit responsedata = response.GetResponseData<ResponseData_GachaInit>();

			//	所持ゲームコイン更新.
			Cosmicball.RuntimeData.GameMoney = responsedata.userData.game_money;

			// 現金を反映
			Cosmicball.RuntimeData.RealMoney = responsedata.vmoney_data.vmoney_total;

			// On failure none of these fields change, and the previous runtime values and server
			// data remain.
			Cosmicball.RuntimeData.ExchangeMoney = responsedata.userData.exchange_money;

			Cosmicball.RuntimeData.Stamina = responsedata.userData.stamina_data;

			// レベル関連の値を反映
			Cosmicball.RuntimeData.Level = responsedata.userData.level_data;

			// ガチャサーバーデータを割り当てる
			m_ServerDara.gachaArray = responsedata.gachaList;
			m_ServerDara.unit_num = responsedata.unit_num;
			m_ServerDara.unit_limit = responsedata.unit_limit;
			m_ServerDara.voiceArray = responsedata.voiceArray;
			m_ServerDara.maintenance = responsedata.maintenance;
			m_ServerDara.friend_code = responsedata.friend_code;

			//	場所足りない設定をクリアソースinit通るたびに更新してる.
			m_CtrlParam.createLackSpace = false;

			CMNDebug.Log("成功 gacha/Init");
		}
		
		m_requestCheck--;
	}
	
	public void RequestGetUnit(string _unitID)
	{
		m_requestCheck++;
		// The id is stored before the request goes out.
		if(m_CtrlParam != null) m_CtrlParam.selectUnitID = _unitID;
		RequestData_GachaGetUnit param = new RequestData_GachaGetUnit();
		
		param.unit_id =_unitID;
		
		
		HttpRequestManager.Request(HttpRequestDefine.GACHA_GET_UNIT, param, ResponseGetUnit);
	}
	
	private void ResponseGetUnit(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			// リクエストを受け取る
			ResponseData_GachaGetUnit responsedata = response.GetResponseData<ResponseData_GachaGetUnit>();

			//	スキルデータを取得.
			Cosmicball.TeamUnitCollectionConverter.ConvertSkillData(ref Cosmicball.RuntimeData.dictSkillDataCache, responsedata.skillArray);
			// The skill and skill-parameter caches are merged first, then attached to the received
			// unit, so the detail window gets a unit whose skills are filled in.
			Cosmicball.TeamUnitCollectionConverter.ConvertSkillParamData(ref Cosmicball.RuntimeData.dictSkillParamDataCache, responsedata.skillParamArray);
			Cosmicball.TeamUnitCollectionConverter.SetSkillToUnit(responsedata.unit_data, Cosmicball.RuntimeData.dictSkillDataCache);
			Cosmicball.TeamUnitCollectionConverter.SetSkillParamToUnit(responsedata.unit_data, Cosmicball.RuntimeData.dictSkillParamDataCache);



			m_CtrlParam.selectUnit = responsedata.unit_data;
			// Setting the id to a non-empty string makes OpenUnitDetail take the WebView branch
			// with this unit.
			m_CtrlParam.selectUnitID = responsedata.unit_data.unit_id.ToString();
			AddMenu( OpenUnitDetail() );
			CMNDebug.Log("成功 gacha/GetUnit");
		}
		
		m_requestCheck--;
	}

}
