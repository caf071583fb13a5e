/*
 * Drives the colosseum match-selection window. SetData stores the match dictionary, fills the list
 * adapter and shows details for the first entry, and list clicks come back through OnClickListItem
 * to SetDetail, which keeps m_SelectId and m_SelectData current and enables the content panel
 * whose mode matches. A team chosen through DecideTeam opens a yes/no confirm, and Yes calls
 * RequestEntry, which sends a free-match or rate-match request depending on the selected mode.
 * Each response handler unlocks input, then offers a helper-unit swap (whose Yes re-runs
 * RequestEntry with the new helper id), shows a regulation-violation dialog, or fills m_CtrlParam
 * and opens menu 4.
 */
using UnityEngine;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

/**
 * コロシアムフリーマッチコントローラー
 * @class ColosseumFreeMatchController
 **/
public class ColosseumFreeMatchController : AppWindowBase
{
	/// <summary>
	/// Mode-to-panel lookup filled in Awake from the serialized panels; SetDetail walks it to
	/// enable the panel whose key matches the selected entry and disable the rest.
	/// </summary>
	private Dictionary<AppDefine.EColosseumMode, ColosseumContents> m_DictContents = new Dictionary<AppDefine.EColosseumMode, ColosseumContents>();

	[DisplayName("ListItemAdapter")]
	[SerializeField] private ListItemAdapter m_Adapter;

	[DisplayName("Rating")]
	[SerializeField] private ColosseumContents m_ContentsRating;

	[DisplayName("Free")]
	[SerializeField] private ColosseumContents m_ContentsFree;

	[DisplayName("Event")]
	[SerializeField] private ColosseumContents m_ContentsEvent;

	/// <summary>
	/// Shared parameter object that the response handlers fill with entry users, the selected
	/// colosseum and the match conduct before opening menu 4.
	/// </summary>
	private ColosseumScene.ColosseumCtrlParam m_CtrlParam;
	private TeamEditController m_CtrlTeamEdit;
	private LobiOptionMenuDialogController m_CtrlLobiOption;

	private AppDialog m_DialogRegulation	= null;
	private AppDialog m_DialogReward		= null;
	private AppDialog m_DialogConfirm		= null;

	private AppDialog m_NotSupportDialog		= null;
	private AppDialog m_RegulationErrorDialog	= null;
	private AppDialog m_DialogHelperChange		= null;
	private WebViewDialog m_WebView = null;

	public string RegulationText
	{
		// Returns empty text while nothing is selected; otherwise it returns the selected entry's
		// regulation text as is.
		get { return (m_SelectData == null) ? string.Empty : m_SelectData.Regulation; }
	}

	/// <summary>
	/// Last id passed to SetDetail, whether or not it was found; the free-match request sends it as
	/// its first argument.
	/// </summary>
	private int m_SelectId;
	private ColosseumData m_SelectData;
	/// <summary>
	/// Team id recorded by DecideTeam; both entry requests send it.
	/// </summary>
	private int m_SelectTeam;
	/// <summary>
	/// Entries keyed by id, as given to SetData; the list, the detail lookup and the initial
	/// selection all read from it.
	/// </summary>
	private Dictionary<int, ColosseumData> m_DictMatch;
	/// <summary>
	/// Called when the helper-change dialog returns any result other than 1; only this class can
	/// read it.
	/// </summary>
	public System.Action HelperChangeClose { private get; set; }
	private CmnRegulationViolation m_RegulationViolation;
	private CaptainConfirmDialog m_HelperChange;

	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		// GetComponentInChildren searches the linked object and its children, so the first
		// CMNUILabel found there receives Colosseum text 40405.
		var lbl = param.gmo.GetComponentInChildren<CMNUILabel>();
		lbl.SafeText( ElveVia.TextData.GetText("Colosseum", 40405));
	}

	public override void Awake()
	{
		base.Awake();
		// Each panel is registered under its own Mode, and Dictionary.Add throws if two panels
		// share a Mode, so the serialized panels need distinct modes; a missing panel is skipped
		// and SetDetail then has nothing to toggle for that mode.
		if( m_ContentsRating != null )
		{
			m_DictContents.Add( m_ContentsRating.Mode, m_ContentsRating );
		}

		if( m_ContentsFree != null )
		{
			m_DictContents.Add( m_ContentsFree.Mode, m_ContentsFree );
		}

		if( m_ContentsEvent != null )
		{
			m_DictContents.Add( m_ContentsEvent.Mode, m_ContentsEvent );
		}
	}

	public void SetData( ColosseumScene.ColosseumSeverData data
		, ColosseumScene.ColosseumCtrlParam param
		, Dictionary<int, ColosseumData> dictMatch, bool isFreeMatch )
	{
		ColosseumScene scene = ElveVia.SceneBase.Instance as ColosseumScene;

		m_DictMatch = dictMatch;

		// isFreeMatch affects nothing here but the caption text.
		if( isFreeMatch )
		{		
			SettingWidget( TextData.GetText("Caption", 400501), string.Empty );
		}
		else
		{
			SettingWidget( TextData.GetText("Caption", 400503), string.Empty );
		}

		CaptionWidget captionWidget = WidgetEngine.GetWidget<CaptionWidget>();
		if( captionWidget != null )
		{
			captionWidget.FuncButtonBack = OnClickButtonBack;
			captionWidget.FuncButtonHome = DefaultHomeButton;
		}

		var team_menu = WidgetEngine.GetWidget<TeamMenuWidget>();
		// The team menu gets the team dictionary and cost, and its click action is wired only when
		// the current scene is a ColosseumScene.
		team_menu.SetData( data.dictTeam, null, data.teamMenuCost );
		if ( scene != null )
		{
			team_menu.OnClickTeamAction = scene.OnClickTeamMenu;
		}

		m_CtrlParam = param;

		// Takes the first key the dictionary enumeration yields as the initial selection; with an
		// empty dictionary the key stays 0, CreateList adds no items, and SetDetail finds no
		// entry, so m_SelectData stays unset on first use.
		int key = 0;
		foreach( var kvp in m_DictMatch )
		{
			key = kvp.Key;
			break;
		}

		// clear is true so the adapter is emptied before the new items are created.
		CreateList( key, true );

		SetDetail( key );
	}

	private void SetDetail( int id )
	{
		// m_SelectId is updated first, even for an id missing from m_DictMatch, in which case the
		// panels and m_SelectData stay as they were.
		m_SelectId = id;
		if( m_DictMatch.ContainsKey(id) )
		{
			m_SelectData = m_DictMatch[id];

			foreach( var kvp in m_DictContents )
			{
				ColosseumContents cc = kvp.Value;
				// Panels are matched by casting the enum key to int and comparing it with the
				// entry's numeric mode; an entry whose mode equals (int)EColosseumMode.Rating
				// enables only the Rating-keyed panel and disables the others.
				if( (int)kvp.Key == m_SelectData.mode )
				{
					cc.Enable();
					cc.SetData( m_SelectData );
				}
				else
				{
					cc.Disable();
				}
			}
		}
	}

	private void CreateList( int select_id, bool clear = false )
	{
		// Without an adapter no list is built, but SetData still calls SetDetail afterwards.
		if( m_Adapter != null )
		{
			if( clear )
			{
				m_Adapter.Clear();
			}

			// Entries are copied in enumeration order, and that order becomes the on-screen item
			// order.
			List<ColosseumData> v = new List<ColosseumData>();
			foreach( var kvp in m_DictMatch )
				v.Add( kvp.Value );

			int count = v.Count;
			if( 0 < count )
			{
				ColosseumFreeMatchListItem.Data[] items = new ColosseumFreeMatchListItem.Data[count];
				for( int i=0; i<count; ++i )
				{
					items[i].data		= v[i];
					// Only the entry whose colosseum_id equals select_id starts highlighted;
					// selectNumber 0, together with OnClickListItem returning 0, keeps the list on
					// its single-select path.
					items[i].selected	= (select_id == v[i].colosseum_id);
					items[i].selectNumber = 0;
					items[i].onClickItem = OnClickListItem;
				}
				m_Adapter.Create<ColosseumFreeMatchListItem.Data>( items, null );
			}
		}
	}

	/**
	 * オンラインまたはスタンドアローン（オフライン）でのチーム編成で使用できるキャラが一人もいなかった時に表示するダイアログを生成して表示する 
	 */ 
	private void OpenNoBattleTeamErrorDialog()
	{
		GameObject panel	= SceneBase.Instance.Panel2D();
		AppDialog dialog	= AppDialog.GetDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "NoBattleTeamError", panel!=null?panel.transform:null );
		string title		= TextData.GetText( "Colosseum", 40310 );
		string message		= TextData.GetText( "Colosseum", 40311 );
		dialog.SetData( title, message, null );
		SEPlayer.PlayOneShot( "se_062_warning", 1f, 1f );
		dialog.Open();
	}

	/// <summary>
	/// Ignores the select flag and returns 0, which ColosseumFreeMatchListItem.OnClickItem handles
	/// as single selection: the clicked item is marked and every other item is cleared.
	/// </summary>
	private int OnClickListItem( int id, bool select )
	{
		SetDetail( id );
		return 0;
	}

	public void OnClickButtonRegulation()
	{
		OpenDialogRegulation();
	}

	public void OnClickButtonTeamEdit()
	{
		var team_menu = WidgetEngine.GetWidget<TeamMenuWidget>();
		// Team edit needs at least one team that the team menu reports as usable for battle;
		// otherwise the error dialog is shown and no menu opens.
		if( !team_menu.IsExistsEnableBattleTeam() )
		{
			OpenNoBattleTeamErrorDialog();
			return;
		}
		AppScene scene 		= ElveVia.SceneBase.Instance as AppScene;
		scene.OpenMenu( 23, true, true );
	}

	public void OnClickButtonMovieOption()
	{
		// 動画機能が使えるか
		if( !LobiManager.RecSupportGet())
		{
			// When recording is unsupported, the not-supported dialog is created once, refilled
			// with its texts on each click, and the method returns before the recording-option
			// menu is touched.
			if( m_NotSupportDialog == null )
			{
				GameObject panel = ElveVia.SceneBase.Instance.Panel2D();
				m_NotSupportDialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "NotSupportDialog", panel!=null?panel.transform:null );
			}

			if( m_NotSupportDialog != null )
			{
				SEPlayer.PlayOneShot( "se_062_warning", 1f, 1f );
				string title 	= TextData.GetText("System", 10600);
				string message 	= TextData.GetText("System", 10601);
				m_NotSupportDialog.SetData( title, message, null );
				m_NotSupportDialog.SetButtonText( TextData.GetText("System", 10105), null );
				m_NotSupportDialog.Open();
			}
			return;
		}

		// The recording-option menu is instantiated from a link prefab on first use and reused;
		// each open assigns it a new half-transparent black background before Open and SetData.
		if( m_CtrlLobiOption == null )
		{
			AppScene scene = ElveVia.SceneBase.Instance as AppScene;
			GameObject lobiOptionObj = scene.CreateLinkPrefab("CmnLobiOptionMenu");
			m_CtrlLobiOption = lobiOptionObj.GetComponent<LobiOptionMenuDialogController>();
		}

		if( m_CtrlLobiOption != null )
		{
			m_CtrlLobiOption.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f), null );
			m_CtrlLobiOption.Open();
			m_CtrlLobiOption.SetData();
		}
	}

	public void OnClickButtonReward()
	{
		// Entries with mode 0 show the local reward dialog; any other mode opens the entry's
		// reward_url in the web view.
		if ( m_SelectData.mode == 0 )
		{
			OpenDialogReward();
			
		}
		else
		{
			this.OpenWebView( m_SelectData.reward_url, TextData.GetText( "WebView", 600004 ) );
		}
	}

	public void OnClickButtonConfirm()
	{
		OpenDialogConfirm();
	}

	public void OnClickButtonBack()
	{
		AppScene scene = ElveVia.SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait( 0, true, true );
	}

	public void OnClickButtonBattleLog()
	{
		AppScene scene = ElveVia.SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait( 5, true, true );
	}

	public void OnClickButtonRule()
	{
		GameObject panel 	= ElveVia.SceneBase.Instance.Panel2D();
		AppDialog dialog 	= AppDialog.GetDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "FreeMatchRule", panel!=null?panel.transform:null );

		string title		= ElveVia.TextData.GetText( "SingleMode", 90200 );
		string message		= string.Empty;

		// Falls back to SingleMode text 90605 when the selected entry has no regulation text.
		message = m_SelectData.Regulation;

		if( string.IsNullOrEmpty( message ))
		{
			message = CMNUtil.StrFormat( TextData.GetText( "SingleMode", 90605 ) );
		}

		dialog.SetData( title, message, null );
		dialog.SetButtonText( ElveVia.TextData.GetText("System", 10105), null );
		dialog.Open();
	}

	/// <summary>
	/// Unlike OnClickButtonRule, this shows the regulation text as is, with no fallback when it is
	/// empty, and aligns it left.
	/// </summary>
	private void OpenDialogRegulation()
	{
		if( m_DialogRegulation == null )
		{
			GameObject panel = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogRegulation = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogRegulation", panel!=null?panel.transform:null );
		}

		if( m_DialogRegulation != null )
		{
			string title = TextData.GetText( "SingleMode", 90200 );
			string message = m_SelectData.Regulation;
			m_DialogRegulation.SetData( title, message, null );
			m_DialogRegulation.SetButtonText( TextData.GetText("System", 10105), null );
			m_DialogRegulation.SetAlignment( NGUIText.Alignment.Left );
			m_DialogRegulation.Open();
		}
	}

	private void OpenDialogReward()
	{
		if( m_DialogReward == null )
		{
			GameObject panel = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogReward = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "DialogReward", panel!=null?panel.transform:null );
		}

		if( m_DialogReward != null )
		{
			string title = "報酬";
			string message = "報酬はありません";
			m_DialogReward.SetData( title, message, null );
			m_DialogReward.SetButtonText( TextData.GetText("System", 10105), null );
			m_DialogReward.Open();
		}
	}

	private void OpenDialogConfirm()
	{
		if( m_DialogConfirm == null )
		{
			GameObject panel = ElveVia.SceneBase.Instance.Panel2D();
			// The yes/no dialog is cached, and ButtonFunction is set with plain assignment on
			// every open.
			m_DialogConfirm = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogConfirm", panel!=null?panel.transform:null );
		}

		if( m_DialogConfirm != null )
		{
			string title = TextData.GetText( "SingleMode", 90210 );
			string message = TextData.GetText( "SingleMode", 90211 );
			m_DialogConfirm.SetData( title, message, null );
			m_DialogConfirm.SetButtonText( ElveVia.TextData.GetText("Colosseum", 40203), ElveVia.TextData.GetText("System", 10103) );
			m_DialogConfirm.ButtonFunction = OnClickDialogButtonConfirm;
			m_DialogConfirm.Open();
		}
	}

	private void OnClickDialogButtonConfirm( int result )
	{
		// Result 1 is taken as Yes; any other result leaves the window as it is. On Yes, the
		// team-edit controller is closed first if one is held, and then the entry request is sent.
		if( result == 1 )
		{
			if( m_CtrlTeamEdit != null )
			{
				m_CtrlTeamEdit.Close( false );
			}
			RequestEntry();
		}
	}

	private void OpenWebView( string url, string title = "" )
	{
		if( m_WebView == null )
		{
			// The web view is created once under this window's transform; GetResourceUrl turns url
			// into the full resource address before loading.
			m_WebView = AppUtil.CreateWebView( transform );
		}

		if( m_WebView != null )
		{
			m_WebView.SetData( HttpMsgPackRequest.GetResourceUrl( url ), title, null, string.Empty );
			m_WebView.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f), null );
			m_WebView.Open();
		}
	}

	private AppDialog OpenShortOfMemberDialog()
	{
		GameObject panel	= SceneBase.Instance.Panel2D();
		// Returns the opened dialog, though DecideTeam ignores the return value.
		AppDialog dialog	= AppDialog.GetDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "ShortOfMemberErro", panel!=null?panel.transform:null );
		string title		= TextData.GetText( "SingleMode", 90212 );
		string message		= TextData.GetText( "SingleMode", 90213 );
		dialog.SetData( title, message, null );
		dialog.SetAlignmentMessage1( NGUIText.Alignment.Left );
		dialog.Open();
		ElveVia.SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);
		return dialog;
	}

	private void OpenDialogHelperChange( UnitData _beforeUnit, UnitData _afterUnit )
	{
		// The helper-change dialog is instantiated from a link prefab once and reused; it is
		// opened first, then given its button handler and the before and after units.
		if ( m_HelperChange == null)
		{
			AppScene scene = ElveVia.SceneBase.Instance as AppScene;
			GameObject helper_change = scene.CreateLinkPrefab( "[Dialog]FriendUnitChangeConfirm" );
            m_HelperChange = helper_change.GetComponent<CaptainConfirmDialog>();
		}
		if ( m_HelperChange != null )
		{
			m_HelperChange.BackGround = AppUtil.CreateBackGround( new Color( 0.0f, 0.0f, 0.0f, 0.5f ), null );
			m_HelperChange.Open();
			m_HelperChange.ButtonFunction = OnClickDialogButtonHelper;
			m_HelperChange.SetData( _beforeUnit , _afterUnit , true );
		}

	}

	void OnClickDialogButtonHelper( int result )
	{
		// 1 re-sends the entry with RuntimeData.HelperUnitId, which the response handler has
		// already switched to the replacement unit.
		if( result == 1 )
		{
			RequestEntry();                 // 助っ人交換
		}
		else if(HelperChangeClose != null)
		{
			HelperChangeClose();
		}
	}

	public void DecideTeam( TeamData team )
	{
		// A team with an empty slot cannot enter; the team id is recorded only for a full team,
		// and the yes/no confirm then decides whether the request goes out.
		if ( team.IsBlankSlot )
		{
			OpenShortOfMemberDialog();
			return;
		}

		m_SelectTeam = team.team_id;
		OnClickButtonConfirm();
	}

	/// <summary>
	/// Input stays locked until a response handler unlocks it. The Event case sends no request and
	/// unlocks input at once.
	/// </summary>
	private void RequestEntry()
	{
		SceneBase.Instance.LockInput();

		// The mode is cast to EColosseumMode; Free has no body and falls into default, so Free and
		// any unlisted mode both send the free-match request.
		switch( (AppDefine.EColosseumMode)m_SelectData.mode )
		{
		case AppDefine.EColosseumMode.Free:
		
		default:
			{
				// リクエスト用データ作成.
				RequestData_ColosseumEntryFreeMatch reqest =
					new RequestData_ColosseumEntryFreeMatch( m_SelectId, m_SelectTeam, RuntimeData.HelperUserId, RuntimeData.HelperUnitId );
				// リクエストをサーバーに送る.
				HttpRequestManager.Request( HttpRequestDefine.COLOSSEUM_ENTRY_FREE_MATCH, reqest, ResponseEntryFreeMatch );
			}
			break;

		// The rate-match request carries no selected colosseum id, only the team and helper ids.
		case AppDefine.EColosseumMode.Rating:
			{
				// リクエスト用データ作成.
				RequestData_ColosseumEntryRateMatch request =
					new RequestData_ColosseumEntryRateMatch( m_SelectTeam, RuntimeData.HelperUserId, RuntimeData.HelperUnitId );
				// リクエストをサーバーに送る.
				HttpRequestManager.Request( HttpRequestDefine.COLOSSEUM_ENTRY_RATE_MATCH, request, ResponseEntryRateMatch);
			}
			break;
		case AppDefine.EColosseumMode.Event:
			SceneBase.Instance.UnLockInput();
			break;
		}
	}

	/**
	 * サーバーの返答を取り出す (for FreeMatch).
	 */
	private void ResponseEntryFreeMatch( HttpMsgPackRequest response )
	{
		// Input is unlocked before any check, so a failed request or a rejected entry still leaves
		// the screen usable.
		SceneBase.Instance.UnLockInput();

		if ( response.isSuccess )
		{
			// ResponseData をセットする.
			ResponseData_ColosseumEntryFreeMatch responseData = response.GetResponseData<ResponseData_ColosseumEntryFreeMatch>();
			if( responseData != null && responseData.isSuccess == true )
			{
				// A true regulation_check lets the entry proceed; false leads to the violation
				// dialog below.
				if( responseData.regulation_check )
				{
					// A non-null helper_change_unit means the server swapped the helper. The
					// dialog is given RuntimeData.HelperUnit before the helper id and the cached
					// team and unit data are switched to a helper copy of the new unit, so a Yes
					// in the dialog re-enters with the new helper.
					if( responseData.helper_change_unit != null )
					{
						OpenDialogHelperChange( RuntimeData.HelperUnit , responseData.helper_change_unit );
						RuntimeData.HelperUnitId = responseData.helper_change_unit.unit_id;
                        TeamUnitCollectionConverter.ReplaceHelperUnit( RuntimeData.dictTeamDataCache, RuntimeData.dictUnitDataCache, UnitData.CreateHelperCopyData( responseData.helper_change_unit ) );
					}
					else
					{
						// battle_id を取得.
						CMNDebug.Log("battle_id " + responseData.battle_id);
						// With no swap, the battle id and entry data are stored, with FreeMatching
						// as the conduct, before menu 4 opens.
						RuntimeData.CurrentBattleId = responseData.battle_id;
						// OTHER DATA をセットしてシーン移行.
						m_CtrlParam.entryArray = responseData.entry_users;
						m_CtrlParam.selColosseum = m_SelectData;
						m_CtrlParam.selConduct = MatchingController.Conduct.FreeMatching;
						AppScene scene = ElveVia.SceneBase.Instance as AppScene;
						scene.OpenMenuAnimWait( 4, true, true );
					}
				}
				else
				{
					//ルール違反ダイアログ生成
					TeamData teamData = null;
					// The current team comes from the team menu when present, else null is passed;
					// the dialog also gets the entry's regulation data and the violated ids from
					// the response.
					TeamMenuWidget teamMenu = WidgetEngine.GetWidget<TeamMenuWidget>();
					if ( teamMenu != null )
					{
						teamData = teamMenu.CurrentTeam;
					}
					// Created from a link prefab on the first violation and reused after that.
					if ( m_RegulationViolation == null)
					{
						AppScene scene = ElveVia.SceneBase.Instance as AppScene;
						GameObject violation_obj = scene.CreateLinkPrefab( "[Dialog]RuleCheck" );
						m_RegulationViolation = violation_obj.GetComponent<CmnRegulationViolation>();

					}
					if ( m_RegulationViolation != null )
                    {
						m_RegulationViolation.BackGround = AppUtil.CreateBackGround( new Color( 0.0f, 0.0f, 0.0f, 0.5f ), null );
						m_RegulationViolation.Open();
						m_RegulationViolation.SetData( m_SelectData.regulation_data , teamData , responseData.regulation_ids );
					}
				}
			}
		}
	}

	/**
	 * サーバーの返答を取り出す (for RateMatch).
	 */
	private void ResponseEntryRateMatch( HttpMsgPackRequest response )
	{
		SceneBase.Instance.UnLockInput();

		if ( response.isSuccess )
		{
			// ResponseData をセットする.
			var responseData = response.GetResponseData<ResponseData_ColosseumEntryRateMatch>();
			// Unlike the free-match path, there is no regulation check here, and the battle id and
			// m_CtrlParam are filled before the helper check, so they are already set when the
			// helper-change dialog appears.
			if( responseData != null && responseData.isSuccess == true )
			{
				// battle_id を取得.
				CMNDebug.Log("battle_id " + responseData.battle_id);
				RuntimeData.CurrentBattleId = responseData.battle_id;

				// OTHER DATA をセットしてシーン移行.
				m_CtrlParam.entryArray = responseData.entry_users;
				m_CtrlParam.selColosseum = m_SelectData;
				m_CtrlParam.selConduct = MatchingController.Conduct.RatingMatching;

				if( responseData.helper_change_unit != null )
				{
					OpenDialogHelperChange( RuntimeData.HelperUnit , responseData.helper_change_unit );
					RuntimeData.HelperUnitId = responseData.helper_change_unit.unit_id;
                    TeamUnitCollectionConverter.ReplaceHelperUnit( RuntimeData.dictTeamDataCache, RuntimeData.dictUnitDataCache, UnitData.CreateHelperCopyData( responseData.helper_change_unit ) );
				}
				else
				{
					AppScene scene = ElveVia.SceneBase.Instance as AppScene;
					scene.OpenMenuAnimWait( 4, true, true );
				}
			}
		}
	}
}
