/*
 * Shows the league event screen and gates entry from it. SetData runs the base setup, then fills
 * the rank label, win-count status and banner from the league data. CheckEnableButtonChallenge
 * blocks the challenge and shows a dialog during the gap between the current league period and the
 * next. A rival chosen in OnSelectRivalTeam is sent with the team and helper ids in a create-room
 * request after the base RequestEntry runs.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;

public class ColosseumLeagueEventController : ColosseumEventControllerBase
{
	protected override int OnChallengeMenuID { get{return 28;} }
	protected override int OnTeamSelectMenuID { get{ return 10; } }

	// バナーテクスチャ
	[DisplayName("バナーテクスチャ")][SerializeField]private DWLoadTexture m_BannerTexture;

	// リーグ名ラベル
	[DisplayName("リーグ名ラベル")][SerializeField]private CMNUILabel m_LeagueNameLabel;

	// 昇格まで何勝必要か表示
	[DisplayName("昇格まで何勝必要か表示")][SerializeField]private ColosseumLeagueEventRankStatus m_RankStatus;

	// 対戦中の確認ダイアログ.
	private AppDialog m_IntervalDialog = null;

	// 選択した対戦相手
	private int m_SelectTargetUser = 0;

	//============================================================================================
	// SetData
	//============================================================================================
	public override void SetData( ColosseumScene.ColosseumSeverData data , ColosseumScene.ColosseumCtrlParam param )
	{
		SettingWidget(ElveVia.TextData.GetText("Caption", 400508), string.Empty);

		// リーグイベント用データをセットする前に実行.
		base.SetData( data , param );

		// The server data must carry eventData.league_data, since it is read without checks.
		ShadowEventInitData eventData = data.eventData;
		LeagueEventInitData leagueData = eventData.league_data;

		// リーグ通知
		m_LeagueNameLabel.SafeText( leagueData.league_rank );

		if( m_RankStatus != null )
		{
			m_RankStatus.SetData( leagueData );
		}

		// バナーテクスチャ
		if( m_BannerTexture != null )
		{
			m_BannerTexture.WWWChangeTexture( AppUtil.GetPathWebBannerTexture( leagueData.banner_resource ) );
		}

	}

	//============================================================================================
	// 対戦相手をサーバーから取得していた場合はデータを送る
	//============================================================================================
	public void OnSelectRivalTeam( int targetUser )
	{
		// 今回の対戦相手のデータをセット
		m_SelectTargetUser = targetUser;

		OpenDialogConfirm();
	}

	//============================================================================================
	// チャレンジ画面に進めるかどうか
	//============================================================================================
	protected override bool CheckEnableButtonChallenge()
	{
		bool bIsIntervalNow = false;

		// The interval check runs only when start_next is given. It is true when the local
		// DateTime.Now lies strictly after finish_current and before start_next; with a finish at
		// 20:00 and a next start at 21:00, 20:30 blocks the challenge.
		if( !string.IsNullOrEmpty( m_ServerData.eventData.league_data.start_next ) )
		{
			System.DateTime timeNow = System.DateTime.Now;
			System.DateTime nowFinish = CreateDateTimeFromString( m_ServerData.eventData.league_data.finish_current );
			System.DateTime nextStart = CreateDateTimeFromString( m_ServerData.eventData.league_data.start_next );

			// 対戦中の制限
			if ( nowFinish < timeNow && timeNow < nextStart )
			{
				bIsIntervalNow = true;
			}
		}

		if( bIsIntervalNow )
		{
			// Created once and refilled on each blocked attempt, with display_start_next formatted
			// into both messages.
			if( null == m_IntervalDialog )
			{
				GameObject panel = ElveVia.SceneBase.Instance.Panel2D();
				m_IntervalDialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogRegulation", panel!=null?panel.transform:null );
			}

			if( null != m_IntervalDialog )
			{
				string date = m_ServerData.eventData.league_data.display_start_next;
				string title = ElveVia.TextData.GetText( "System", POPUP_DEPTH );
				string message = CMNUtil.StrFormat( ElveVia.TextData.GetText( "Colosseum", 40902 ), date );
				string result_message  = CMNUtil.StrFormat( ElveVia.TextData.GetText( "Colosseum", 40903 ), date );

				m_IntervalDialog.SetData( title, message, result_message, null );
				m_IntervalDialog.SetButtonText( ElveVia.TextData.GetText("System", 10105), null );
				m_IntervalDialog.Open();
			}

			return false;
		}

		return true;
	}

	//============================================================================================
	// 対戦相手選択肢
	//============================================================================================
	protected override void RequestEntry()
	{
		// base.RequestEntry runs before this request is built; m_SelectTargetUser stays 0 until
		// OnSelectRivalTeam sets it.
		base.RequestEntry();

		RequestData_EventCreateLeagueRoom request = new RequestData_EventCreateLeagueRoom();	
		request.event_id = m_CtrlParam.eventId;
		request.select_team_no = m_SelectTeam.team_id;
		request.target_user_id = m_SelectTargetUser;
		request.help_user_id = Cosmicball.RuntimeData.HelperUserId;
		request.help_unit_id = Cosmicball.RuntimeData.HelperUnitId;

		HttpRequestManager.Request( HttpRequestDefine.EVENT_CREATE_LEAGUE_ROOM, request, ResponseEntry );
	}

}
