/*
 * Runs the top screen of a colosseum event and carries a chosen team on to a battle entry. SetData
 * stores the server event data and control parameters, fills the point, rank, period and
 * next-reward widgets, and wires the caption and team menu, so it must run before any handler that
 * reads m_ServerData or m_CtrlParam. DecideTeam rejects teams with empty slots, then either asks
 * the server for a regulation check or goes straight to the subclass's team-select menu; a
 * replacement helper from the server opens a change dialog whose OK calls RequestEntry.
 * ResponseEntry then unlocks input and either stores the battle data and changes menu, reopens the
 * helper dialog in shadow mode, shows the regulation error, or sends the player Home. Dialogs are
 * created on first use, cached in fields and refilled on every open.
 */
using UnityEngine;
using System;
using ElveVia;

/// <summary>
/// Subclasses must supply both menu IDs and may override SetData, CheckEnableButtonChallenge,
/// RequestEntry and ResponseEntry.
/// </summary>
public abstract class ColosseumEventControllerBase : AppWindowBase
{
	#region インスペクタ
	// --------------------------------------------------------------- 
	[SerializeField, DisplayName("現在ポイントラベル")]
	protected CMNUILabel m_PointLabel;		// 現在ポイントラベル

	[SerializeField, DisplayName("現在順位ラベル")]
	protected CMNUILabel m_RankLabel;		// 現在順位ラベル

	[SerializeField, DisplayName("次の達成報酬")]
	protected ColosseumNextRewardInfo m_NextReward;
	#endregion

	//
	// -- フィールド
	//
	protected CmnPeriod m_Period;
	/// <summary>
	/// Stays null until SetData runs; ResponseEntry writes the entry users and conduct back into
	/// it.
	/// </summary>
	protected ColosseumScene.ColosseumCtrlParam m_CtrlParam;	// コロシアムのコントロールパラメータ
	protected ColosseumScene.ColosseumSeverData m_ServerData;	// サーバーから受け取ったデータ
	/// <summary>
	/// Assigned only after a team passes the blank-slot and regulation checks.
	/// </summary>
	protected Cosmicball.TeamData m_SelectTeam;

	protected WebViewDialog m_WebView;						// Webviewダイアログ
	protected LobiOptionMenuDialogController m_LobiOption;	// ロビオプションメニューダイアログ

	protected AppDialog m_NotSupportDialog;	// 非サポート端末のダイアログ
	protected AppDialog m_DialogRegulation;	// レギュレーションの情報を表示
	protected AppDialog m_RegulationErrorDialog;	// レギュレーション限定イベントの不一致エラー
	protected AppDialog m_DialogConfirm;		// 確認ダイアログ

	// ヘルパー・シャドウの変更ダイアログ
	protected AppDialog m_DialogHelperChange;
	/// <summary>
	/// Built from a linked prefab on the first helper change and reused afterwards.
	/// </summary>
	CaptainConfirmDialog m_HelperChange;


	// --------------------------------------------------------------- 

	protected ColosseumEventControllerBase() {}

	// ------ フィールドを参照するメソッド ------

	public Cosmicball.TeamData SelectTeam
	{
		get { return m_SelectTeam; }
	}



	/**
	 * プレハブ生成通知 期間表示・冊子URL セット
	 */
	public void NotifyCreatePeriodLinkPrefab(LinkPrefab.SendParam param)
	{
		// Stores the first period component under the new prefab; if there is none, SetData skips
		// the period.
		m_Period = param.gmo.GetComponentInChildren<CmnPeriod>();
	}



	/**
	 * プレハブ生成通知 ボタns表示
	 */
	public void NotifyCreateButtonLinkPrefab(LinkPrefab.SendParam param)
	{
		// The true argument also returns labels on inactive objects, and every label gets the same
		// text, keyed by param.number.
		CMNUILabel[] labels = param.gmo.GetComponentsInChildren<CMNUILabel>(true);

		foreach(var label in labels) {
			label.SafeText( ElveVia.TextData.GetText("Colosseum", param.number) );
		}
	}



	public virtual void SetData(
		ColosseumScene.ColosseumSeverData data,
		ColosseumScene.ColosseumCtrlParam param)
	{
		m_ServerData = data;
		m_CtrlParam  = param;

		// The result is null when the current scene is not a ColosseumScene, and then the team
		// click callback is left unwired.
		var appScene  = ElveVia.SceneBase.Instance as ColosseumScene;

		// キャプションボタン
		var caption = WidgetEngine.GetWidget<CaptionWidget>();

		if(caption != null)
		{
			caption.FuncButtonBack = this.OnClickButtonBack;
			caption.FuncButtonHome = this.DefaultHomeButton;

			// The help page path comes from the event's resource_html value.
			caption.HelpURL = HttpMsgPackRequest.GetResourceUrl("resource/help/event/" + data.eventData.resource_html);
		}


		// チームメニューセットアップ
		var team_menu = WidgetEngine.GetWidget<TeamMenuWidget>();

		// The team menu widget is used without a null check, unlike the caption.
		team_menu.SetData( data.dictTeam );

		if(appScene != null) {
			// チームコールバック
			team_menu.OnClickTeamAction = appScene.OnClickTeamMenu;
		}


		var bind = data.eventData;
	
		if( null != m_Period ) {
			m_Period.SetData( bind.valid_from, bind.valid_to );
		}

		// 現在ポイントラベル 
		m_PointLabel.SafeText(CMNUtil.StrFormat(
			ElveVia.TextData.GetText("Colosseum", 40402),
			bind.current_point.ToString()));

		// 現在順位ラベル
		if(0 >= bind.ranking_position)
		{
			// A ranking position of zero or below shows a text without a number; for example, 0
			// uses text 40411, while 15 uses text 40403 formatted with "15".
			m_RankLabel.SafeText(CMNUtil.StrFormat(
				ElveVia.TextData.GetText("Colosseum", 40411)));
		}
		else
		{
			m_RankLabel.SafeText(CMNUtil.StrFormat(
				ElveVia.TextData.GetText("Colosseum", 40403),
				bind.ranking_position.ToString()));
		}

		// 次の達成報酬
		if( null != m_NextReward ) {
			m_NextReward.SetData( bind.next_reward_point, bind.next_reward_data );
		}
	}



	/**
	 * チーム決定
	 */
#region チーム決定







	public void DecideTeam( Cosmicball.TeamData team )
	{
		// A team with an empty slot stops here, before any server request or state change.
		if ( team.IsBlankSlot ) {
			// 空きメンバーがいます。
			OpenShortOfMemberDialog();
			return;
		}


		// Only a positive regulation stage ID needs the server check; zero or below skips to the
		// direct path.
		if(m_ServerData.eventData.regulation_stage_id > 0)
		{
			// Input stays locked until onEnd runs, which unlocks it first in every outcome.
			ElveVia.SceneBase.Instance.LockInput();

			var request = new RequestData_SingleModeRegulationCheck();

			request.stage_id = m_ServerData.eventData.regulation_stage_id;
			request.team_no = team.team_id;

			// Only the first helper unit is relevant, and the helper IDs sent come from runtime
			// data, not from the unit itself.
			foreach(var unit in team.unitArray)
			{
				if(unit.IsHelper)
				{
					request.helper_id = Cosmicball.RuntimeData.HelperUserId;
					request.helper_unit_id = Cosmicball.RuntimeData.HelperUnitId;
					break;
				}
			}

			Action<HttpMsgPackRequest> onEnd = (response) =>
			{
				ElveVia.SceneBase.Instance.UnLockInput();
				// A failed response only unlocks input; no dialog is shown and m_SelectTeam is
				// left unchanged.
				if(response.isSuccess)
				{
					ResponseData_SingleModeRegulationCheck res = response.GetResponseData<ResponseData_SingleModeRegulationCheck>();

					if(res.participation)
					{
						m_SelectTeam = team;

						//　違ったらここに入る
						if(res.helper_change_unit != null)
						{
							// Here the team-select menu is not opened; confirming the change
							// dialog calls RequestEntry directly.
							OpenDialogHelperChange(Cosmicball.RuntimeData.HelperUnit, res.helper_change_unit);
						}
						else
						{
							NextDecideTeam();
						}
					}
					else
					{
						// レギュレーションエラーダイアログ
						OpenDialogRegulationError();
					}
				}
			};

			HttpRequestManager.Request(HttpRequestDefine.SINGLEMODE_REGULATION_CHECK, request, onEnd);
		}
		else
		{
			m_SelectTeam = team;
			NextDecideTeam();
		}
	}



	protected void NextDecideTeam()
	{
		// The team-select menu ID comes from the subclass.
		var appScene = ElveVia.SceneBase.Instance as AppScene;
		appScene.OpenMenu(OnTeamSelectMenuID, true, true);
	}

	protected void OnClickButtonBack()
	{
		var appScene = ElveVia.SceneBase.Instance as AppScene;
		appScene.OpenMenuAnimWait(0);
	}



	protected abstract int OnChallengeMenuID{ get; }

	protected abstract int OnTeamSelectMenuID{ get; }










		protected void OpenWebViewDialog(string url, string title)
		{
			// The web view is created once; if creation fails, nothing opens.
			if(null == m_WebView) {
				m_WebView = AppUtil.CreateWebView(transform);
			}

			if(null != m_WebView) {
				m_WebView.SetData( HttpMsgPackRequest.GetRequestUrl(url), title ); 
				// A new half-transparent black background is created on every open.
				m_WebView.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0.0f, 0.5f));
				m_WebView.Open();
			}
		}



		// 最終確認ダイアログを開く
		protected void OpenDialogConfirm()
		{
			// The dialog is created once, but its texts and callback are set again on every call.
			if(m_DialogConfirm == null) {
					var panel = SceneBase.Instance.Panel2D();
					m_DialogConfirm = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogConfirm",
						panel ? panel.transform :null );
			}

			if(m_DialogConfirm != null)
			{
					string titleMsg = ElveVia.TextData.GetText("SingleMode", 90210);
					string msg      = ElveVia.TextData.GetText("SingleMode", 90211);

					m_DialogConfirm.SetData(titleMsg, msg, null);

					string yesText = ElveVia.TextData.GetText("Colosseum", 40203);
					string noText = ElveVia.TextData.GetText("System", 10103);
					m_DialogConfirm.SetButtonText( yesText, noText);

					//-----------------------------------------
					// コールバック
					//-----------------------------------------
					m_DialogConfirm.ButtonFunction = new Action<int>(OnClickDialogButtonConfirm);
					m_DialogConfirm.Open();
			}
		}


		// レギュレーションエラーダイアログを開く
		protected void OpenDialogRegulationError()
		{
			if(m_RegulationErrorDialog == null) {
				var panel = SceneBase.Instance.Panel2D();
				m_RegulationErrorDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "[Dialog]Large",
					panel ? panel.transform :null );
			}

			if(m_RegulationErrorDialog != null)
			{
				string titleMsg = ElveVia.TextData.GetText("SingleMode", 90201);
				// The message body is the event's regulation text taken from the server data.
				string msg      = m_ServerData.eventData.Regulation;
				m_RegulationErrorDialog.SetData(titleMsg, msg, null);

				string closeText = ElveVia.TextData.GetText("System", 10105);
				m_RegulationErrorDialog.SetButtonText( closeText, null);
				m_RegulationErrorDialog.SetAlignment(NGUIText.Alignment.Left);

				m_RegulationErrorDialog.Open();
			}
		}


		// ヘルパーの変更ダイアログを開く
		protected void OpenDialogHelperChange(Cosmicball.UnitData _beforeUnit, Cosmicball.UnitData _afterUnit, bool _shadow = false)
		{
			if(m_HelperChange == null)
			{
				var appScene = ElveVia.SceneBase.Instance as AppScene;

				// If the prefab has no CaptainConfirmDialog component, the field stays null and
				// the block below is skipped.
				GameObject go = appScene.CreateLinkPrefab("[Dialog]FriendUnitChangeConfirm");
				m_HelperChange = go.GetComponent<CaptainConfirmDialog>();
			}

			if(m_HelperChange != null)
			{
				m_HelperChange.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0.0f, 0.5f));
				m_HelperChange.Open();

				// The shadow flag only chooses the handler; both handlers call RequestEntry on
				// result 1.
				if(_shadow)
				{
					m_HelperChange.ButtonFunction = new Action<int>(OnClickDialogButtonHelperShadow);
				}
				else
				{
					m_HelperChange.ButtonFunction = new Action<int>(OnClickDialogButtonHelper);
				}

				// Both units are set after Open, each time the dialog is shown.
				m_HelperChange.SetData(_beforeUnit, _afterUnit);
			}
		}



		//
		// -- ナビゲーションイベント
		//

		// OKボタン
		protected void OnClickDialogButtonHelper(int result)
		{
			// Any result other than 1 leads to no further request.
			if(result == 1)
			{
				// これ以上拘束しない
				RequestEntry();
			}
		}

		// OKボタン （シャドウ専用だからフレンドラボヘルパーチェックを飛ばす）
		protected void OnClickDialogButtonHelperShadow(int result)
		{
			if(result == 1)
			{
				// これ以上拘束しない
				RequestEntry();
			}
		}

		// 確認ダイアログを開く　「はい」で進む 
		protected void OnClickDialogButtonConfirm(int result)
		{
			if(result == 1)
				RequestEntry();
		}



		/// <summary>
		/// メンバー不足メッセージを表示する
		/// </summary>
		protected AppDialog OpenShortOfMemberDialog()
		{
			var      panel = ElveVia.SceneBase.Instance.Panel2D();
			// This uses GetDialog instead of a cached field, and the dialog is returned so callers
			// can adjust it.
			AppDialog dlg = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "ShortOfMemberErro",
				panel != null ? panel.transform : null );

			string titleMsg = ElveVia.TextData.GetText( "SingleMode", 90212 );
			string msg      = ElveVia.TextData.GetText( "SingleMode", 90213 );
			dlg.SetData( titleMsg, msg, null );

			dlg.SetAlignmentMessage1( NGUIText.Alignment.Left );
			dlg.Open();
			SEPlayer.PlayOneShot( "se_062_warning", 1.0f, 1.0f );
			return dlg;
		}



#endregion





	#region イベント

		/**
		 *   説明表示
		 */
		public void OnClickButtonRule()
		{
			// The rule dialog is created once and refilled from the current server data on each
			// click.
			if(m_DialogRegulation == null) {
				var panel = SceneBase.Instance.Panel2D();
				m_DialogRegulation = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogRegulation",
					panel ? panel.transform :null );
			}

			if(m_DialogRegulation != null)
			{
				string titleMsg = ElveVia.TextData.GetText("Colosseum", 40408);
				string msg      = m_ServerData.eventData.Regulation;
				m_DialogRegulation.SetData(titleMsg, msg, null);

				m_DialogRegulation.SetButtonText( ElveVia.TextData.GetText("System", 10105), null); 
				m_DialogRegulation.Open();
			}
		}



		/**
		 *   報酬一覧
		 */
		public void OnClickButtonReward()
		{
			// Request type 2 here and 1 in the ranking handler select different pages under the
			// same path, both with the same title text.
			string url = string.Format("event/ViewRanking/?request_type=2&event_id={0}&user_id={1}",
				m_CtrlParam.eventId,
				Cosmicball.RuntimeData.UserId);
			OpenWebViewDialog(url, ElveVia.TextData.GetText("WebView", 600009));
		}



		/**
		 *   ランキング
		 */
		public void OnClickButtonRanking()
		{
			string url = string.Format("event/ViewRanking/?request_type=1&event_id={0}&user_id={1}",
				m_CtrlParam.eventId,
				Cosmicball.RuntimeData.UserId);
			OpenWebViewDialog(url, ElveVia.TextData.GetText("WebView", 600009));
		}



		/**
		 *   マルチメニュー
		 */
		public void OnClickButtonLobiOption()
		{
			// Lobi対応してるか
			if(LobiManager.RecSupportGet() == false)
			{
				if(m_NotSupportDialog == null) {
					var panel = SceneBase.Instance.Panel2D();
					m_NotSupportDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "NotSupportDialog",
						panel ? panel.transform :null );
				}

				if(m_NotSupportDialog != null)
				{
					SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);

					string titleMsg = ElveVia.TextData.GetText("System", 10600);
					string msg      = ElveVia.TextData.GetText("System", 10601);
					m_NotSupportDialog.SetData(titleMsg, msg, null);

					m_NotSupportDialog.SetButtonText( ElveVia.TextData.GetText("System", 10105), null); 
					m_NotSupportDialog.Open();
				}

				return;
			}

			// The option menu is created from a linked prefab on the first supported click and
			// cached.
			if(m_LobiOption == null) {
				var appScene = ElveVia.SceneBase.Instance as AppScene;

				GameObject go = appScene.CreateLinkPrefab("CmnLobiOptionMenu");
				m_LobiOption = go.GetComponent<LobiOptionMenuDialogController>();
			}

			if(m_LobiOption != null)
			{
				m_LobiOption.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0.0f, 0.5f));
				m_LobiOption.Open();
				m_LobiOption.SetData();
			}

		}






		/**
		 *   バトル開始ボタンのヒット
		 */
		public void OnClickButtonChallenge()
		{
			// The base version always returns true; subclasses can block the challenge here and
			// show their own message.
			if(CheckEnableButtonChallenge() == false) {
				// なんらかのエラーで進行不可。ダイアログ等表示しゅく
				return;
			}

			// 開催期間終了してないかチェック
			var endTime = CreateDateTimeFromString(m_ServerData.eventData.valid_to);

			// valid_to is parsed as a local time and compared with the current local time. Once
			// the event has ended, the dialog's button sends the player back to the Colosseum
			// scene. If the dialog cannot be created, control falls through and the challenge menu
			// opens anyway.
			if(endTime < System.DateTime.Now) {
				// 開催期間以降に進行しようとしていたら、ダイアログ表示してイベントトップ
				var panel = SceneBase.Instance.Panel2D();
				var dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogConfirm",
					panel ? panel.transform :null );
				if( null != dialog ) {
					string titleMsg = ElveVia.TextData.GetText("System", 100  );
					string msg      = ElveVia.TextData.GetText("System", 11294);
					dialog.SetData(titleMsg, msg, null);
					dialog.SetButtonText( ElveVia.TextData.GetText("System", 10105), null); 
					dialog.ButtonFunction = delegate(int btn) {
						// The callback clears itself first, so a second press does not call
						// ChangeScene again.
						dialog.ButtonFunction = null;
						var appScene = (ElveVia.SceneBase.Instance as AppScene);
						appScene.ChangeScene("Colosseum", null);
					};
					dialog.Open();
					return;
				}
			}
			{
				var appScene = (ElveVia.SceneBase.Instance as AppScene);
				appScene.OpenMenu( OnChallengeMenuID );
			}
		}




		/**
		 * イベントごとの挑戦ボタンの有効/制限状態取得
		 */
		protected virtual bool CheckEnableButtonChallenge() { return true; }



		/**
		 *   文字列 "2012-01-01 00:00:01" を DateTimeに変換
		 *   文字数の足りないところは、ゼロ埋めする
		 */
		protected System.DateTime CreateDateTimeFromString(string time)
		{
			// The string is split on '-', '/', ':' and space; for example, "2012-01-01 00:00:01"
			// gives 2012, 1, 1, 0, 0, 1. With fewer than six parts, the current time is returned,
			// any part that fails to parse becomes 0, and parts after the sixth are ignored.
			string[] array = time.Split(new char[]{'-', '/', ':', ' '});

			int len = array.Length;
			if(6 > len)
				return System.DateTime.Now;

			int[] time_data = new int[len];

			for(int i=0; i<len; i++
			) {
				time_data[i] = 0;
				int.TryParse(array[i], out time_data[i]);
			}
			return new System.DateTime(
				time_data[0],
				time_data[1],
				time_data[2],
				time_data[3],
				time_data[4],
				time_data[5]
			);
		}



		//
		// -- 挑戦リクエストコールバック

		// 挑戦チェック準備
		protected virtual void RequestEntry() { ElveVia.SceneBase.Instance.LockInput(); }

		/// <summary>
		/// This is meant as the callback for the entry request that a subclass's RequestEntry
		/// sends, and it undoes the input lock taken there.
		/// </summary>
		protected virtual void ResponseEntry(HttpMsgPackRequest response) 
		{
			ElveVia.SceneBase.Instance.UnLockInput();

			if(response.isSuccess)
			{
				var data = response.GetResponseData<ResponseData_EventCreateShadowRoom>();
				// A false regulation_check shows the regulation error instead of entering.
				if(data.regulation_check)
				{
					if(data.helper_change_unit != null)
					{
						// A replaced helper reopens the change dialog in shadow mode, whose OK
						// calls RequestEntry again.
						OpenDialogHelperChange(Cosmicball.RuntimeData.HelperUnit, data.helper_change_unit, true);
					}
					else
					{
					// バトルデータをセットする
					var buf = data;

					// The battle ID is stored globally before the menu changes.
					Cosmicball.RuntimeData.CurrentBattleId    = buf.battle_id;
					m_CtrlParam.entryArray     = buf.entry_users;
					m_CtrlParam.selConduct     = MatchingController.Conduct.EventShadowMatching;

					// マルチルームシーン
					AppScene appScene = ElveVia.SceneBase.Instance as AppScene;
					appScene.OpenMenuAnimWait(4);
					}
				}
				else
				{
					// エラーダイアログ
					OpenDialogRegulationError();
				}
			}
			else
			{
				// クソエラー。HOMEに投げて。。。
				var appScene = ElveVia.SceneBase.Instance as AppScene;
				// A failed entry request leaves the event for the Home scene.
				appScene.ChangeScene("Home", null);
			}
		}



#endregion

}
