/*
 * Drives the single-mode stage select screen: SetData stores the server data and control
 * parameters, sets up the caption and team menu, picks the starting stage, then calls CreateList
 * and SetDetail. List clicks go through OnClickListItem to SetDetail, which keeps m_SelectStageID,
 * m_SelectStage and m_CtrlParam.selStage in step and switches between the normal and event detail
 * panels. Starting a stage runs from ChangeTeam or the decide button through
 * OnClickFinalConfirmation, the confirm dialog, RequestRegulationCheck and
 * ResponseRegulationCheck. The response then opens a regulation, stamina or helper-change dialog,
 * or moves to the next menu. Most dialogs are created on first use and kept in fields for reuse.
 * SetData must run first, and ReceiveLinkPrefab must have linked the story button, term and
 * mission tabs before SetDetail can update them.
 */
using UnityEngine;
using ElveVia;
using System.Collections.Generic;
using Cosmicball;

/// <summary>
/// シングルモード：ステージ選択画面 制御
/// </summary>
public class SingleModeStageSelectController : AppWindowBase
{
	/// <summary>
	/// Areas whose area_id is above this value get their number label from m_Area.Number with this
	/// value as the base; others use base 0. For example, area_id 1005 uses Number(1000) and
	/// area_id 12 uses Number(0).
	/// </summary>
	private const int TECHNICAL_AREA_ID = 1000;

	/// リストを持ったオブジェクト
	[SerializeField]
	[DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter;
	/// ステージ名
	[DisplayName("ステージ名表示用ラベル")]
	[SerializeField]
	private CMNUILabel m_StageNameLabel;
	/// 星テクスチャ
	[DisplayName("星テクスチャ")]
	[SerializeField]
	private UITexture m_PlanetTex;
	/// 詳細 - 通常時
	[SerializeField]
	[DisplayName("通常時詳細")]
	private SingleModeStageSelectDetail m_DetailNormal;
	/// 詳細 - イベント時
	[DisplayName("イベント時詳細")]
	[SerializeField]
	private SingleModeStageSelectDetail m_DetailEvent;
	/// ストーリーある時の表示オブジェクト
	[DisplayName("ストーリーある時の表示")]
	[SerializeField]
	private GameObject m_ObjWithStory;
	/// ストーリーない時の表示オブジェクト
	[DisplayName("ストーリーない時の表示")]
	[SerializeField]
	private GameObject m_ObjWithOutStory;

	/// 消費スタミナ表示
	[SerializeField]
	[DisplayName("消費スタミナ表示")]
	private GameObject m_ObjCost = null;
	/// 消費スタミナ表示：ラベル
	CMNUILabel m_LabelCost = null;

	/// サーバーデータ
	SingleModeScene.SingleModeSeverData m_ServerData;
	/// 制御用パラメータ
	SingleModeScene.SingleModeCtrlParam m_CtrlParam;

	/// 確認
	AppDialog m_ConfirmationDialog = null;
	/// 遊び方
	AppDialog m_RuleDialog = null;
	/// 警告
	AppDialog m_FailureDialog = null;
	/// スタミナ不足の時に表示
	AppDialog m_ShortageDialog = null;
	/// 端末が対応していない時に表示
	AppDialog m_NotSupportDialog = null;

	AppDialog m_DialogHelperChange = null;

	/// <summary>
	/// Web view for the ranking and reward pages. OpenWebViewDialog creates it on first use under
	/// this transform and reuses it afterwards.
	/// </summary>
	WebViewDialog m_WebView = null;

	/// この級の情報
	Cosmicball.AreaData m_Area = null;

	/// 期間
	CmnPeriod m_ObjectTerm = null;

	/// 選択中のステージID
	int m_SelectStageID = 0;
	/// 選択したステージ
	StageData m_SelectStage = null;

	/// 敵情報
	SingleModeEnemyController m_EnemyInfo = null;
	/// ロビーオプション
	LobiOptionMenuDialogController m_LobiOption = null;
	/// ステージミッションタブリスト
	List<TabButton> m_ListTabMission = new List<TabButton>();
	/// ステージミッションダイアログ
	SingleModeStageMissionController m_StageMission = null;

	/// <summary>
	/// Captured by ReceiveLinkPrefab when "BtnStory" is linked. It stays null until then, and
	/// SetDetail skips enabling or disabling it while it is null.
	/// </summary>
	CmnButton m_StoryBtn;

	/// レギュレーション違反
	CmnRegulationViolation m_RegulationViolation;
	/// 味方変更ダイアログ
	CaptainConfirmDialog m_HelperChange;

	/// ヘルパー変更の場合のクローズ処理
	public System.Action HelperChangeClose { private get; set; }

	//==========================================================================================
	// コールバック
	//==========================================================================================
	/// <summary>
	/// プレハブから動的生成された時に呼び出されます
	/// </summary>
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		// Dispatches on the linked object's name. Any object matching none of the four names is
		// checked as a possible mission tab.
		if( param.gmo.name == "BtnDecide" )
		{
			// 決定ボタン
			CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
			// Every label text here comes from TextData by category and numeric id.
			label.SafeText( TextData.GetText( "System", 10115 ) );
		}
		else if( param.gmo.name == "BtnRule" )
		{
			// 遊び方
			CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
			label.SafeText( TextData.GetText( "SingleMode", 90200 ) );
		}
		else if( param.gmo.name == "BtnStory" )
		{
			// Kept so that SetDetail can enable the button only for cleared stages that have a
			// story.
			m_StoryBtn = param.gmo.GetComponent<CmnButton>();
			
			// ストーリー
			CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
			label.SafeText( TextData.GetText( "SingleMode", 90204 ) );
		}
		else if( param.gmo.name == "Term" )
		{
			// 期間
			m_ObjectTerm = param.gmo.GetComponentInChildren<CmnPeriod>();
		}
		else
		{
			// ステージミッションタブ
			TabButton tab = param.gmo.GetComponentInChildren<TabButton>();
			// Objects without a TabButton child are ignored.
			if( tab != null )
			{
				// param.number becomes the tab's sort key, because prefabs may be linked in any
				// order.
				tab.number = param.number;
				m_ListTabMission.Add( tab );

				// 番号順にソート
				m_ListTabMission.Sort( (a,b)=>{
					// The subtraction comparator sorts by ascending number. Sorting after every
					// add keeps indexes 0, 1 and 2 lined up with mission flags 1, 2 and 3, which
					// SetDetail reads by index.
					return a.number - b.number;
				});
			}
		}
	}
	/// <summary>
	/// プレハブから動的生成された時に呼び出されます 報酬対応
	/// </summary>
	public void RewardLinkPrefab( LinkPrefab.SendParam param )
	{
		// 報酬確認ボタン
		CMNUILabel reward = param.gmo.GetComponentInChildren<CMNUILabel>();
		// Sets the label on the reward-check button.
		reward.SafeText( TextData.GetText( "System", 10124 ) );
	}

	//==========================================================================================
	// メソッド
	//==========================================================================================
	/// <summary>
	/// シーン起動時の初期化処理
	/// </summary>
	public void SetData( SingleModeScene.SingleModeSeverData data, SingleModeScene.SingleModeCtrlParam param )
	{
		// データ保持
		SingleModeScene main = ElveVia.SceneBase.Instance as SingleModeScene;
		// Every other method reads m_ServerData, m_CtrlParam or m_Area, so SetData has to be
		// called before any of them.
		m_ServerData = data;
		m_CtrlParam = param;

		// 画面表示
		m_Area = m_CtrlParam.selArea;

		// The label is the area number, a space, then the name. For non-weekly schedules, or
		// whenever eventId is non-zero, the name alone replaces it.
		string strAreaName = string.Empty;
		// 拠点級
		if (m_Area.area_id > TECHNICAL_AREA_ID)
			strAreaName = m_Area.Number(TECHNICAL_AREA_ID) + " " + m_Area.Name;
		else
			strAreaName = m_Area.Number(0) + " " + m_Area.Name;

		// スケジュールが決まっている場合
		if (param.scheduleType != SingleModeScene.EScheduleType.eWeek || param.eventId != 0)
			strAreaName = m_Area.Name;

		// UIの初期化
		SettingWidget( strAreaName, string.Empty);
		// The caption widget is optional. The back and home hooks and the help URL are set only
		// when it exists.
		CaptionWidget captionWidget = WidgetEngine.GetWidget<CaptionWidget>();
		if( captionWidget != null )
		{
			captionWidget.FuncButtonBack = this.DefaultBackButton;
			captionWidget.FuncButtonHome = this.DefaultHomeButton;

			// A weekly schedule always gets the weekly help page. Otherwise the event help page is
			// used only when the area names a resource_html, and if it doesn't, HelpURL is left
			// unchanged.
			if (param.scheduleType == SingleModeScene.EScheduleType.eWeek)
				captionWidget.HelpURL = HttpMsgPackRequest.GetResourceUrl("resource/help/weekly/index.html");
			else if (!string.IsNullOrEmpty(m_Area.resource_html))
				captionWidget.HelpURL = HttpMsgPackRequest.GetResourceUrl("resource/help/event/" + m_Area.resource_html);
		}
		// The team menu is filled with the server's teams and the team-menu cost. Its click
		// callback is forwarded only when the current scene is a SingleModeScene.
		TeamMenuWidget teamMenu = WidgetEngine.GetWidget<TeamMenuWidget>();
		teamMenu.SetData( data.dictTeam, null, data.teamMenuCost );
		if( main != null )
		{
			teamMenu.OnClickTeamAction = main.OnClickTeamMenu;
		}

		// ID取得
		if( param.selMap != null && param.selMap.user_last_action_data != null)
		{
			// The starting stage is chosen in this order: the last-action stage of the selected
			// map, then selStage if the area contains it, then the first stage. If selStage is not
			// in the area, the id keeps its current value, and SetDetail falls back to the first
			// stage.
			m_SelectStageID = param.selMap.user_last_action_data.stage_id;
		}
		else if( param.selStage != null)
		{
			// 登録情報から取得
			foreach( StageData stage in m_Area.stage_list)
			{
				if( stage.stage_id == param.selStage.stage_id)
				{
					m_SelectStageID = stage.stage_id;
					break;
				}
			}
		}
		else
		{
			// デフォルト値を設定
			m_SelectStageID = m_Area.stage_list[0].stage_id;
		}

		// CreateList runs first because it may reset m_SelectStageID to the first stage. SetDetail
		// then resolves the final id against the stage list.
		CreateList(true);
		SetDetail(m_SelectStageID);
	}
	/// <summary>
	/// リストデータ作成
	/// </summary>
	void CreateList( bool clear = false )
	{
		// Without an adapter no list is built, but SetDetail still fills in the detail view.
		if( null != m_Adapter )
		{
			if( clear )
			{
				// SetData passes true here so that items from an earlier area are dropped.
				m_Adapter.Clear();
			}

			StageData[] list = m_Area.stage_list;
			int num = list.Length;

			// An empty stage list builds nothing and leaves the selection untouched.
			if ( 0 < num )
			{
				if( m_CtrlParam.selMap != null && m_CtrlParam.selMap.user_last_action_data != null)
				{
					// Falls back to the first stage when no id is set or the last action came from
					// another area. For example, if the last action was area 5, stage 503, and
					// this is area 6, the first stage of area 6 is selected.
					if( 0 == m_SelectStageID || m_Area.area_id != m_CtrlParam.selMap.user_last_action_data.area_id)
					{
						// 校区別で表示時に最後にアクセスした校区を開こうとする時に
						// 対象の校区になければ最初のステージを指すようにしておく
						m_SelectStageID = list[0].stage_id;
					}
				}

				// One entry per stage, in stage_list order. Each entry is filled in place through
				// its index.
				SingleModeStageSelectItem.Data [] datas = new SingleModeStageSelectItem.Data[num];
				int selectnum = 0;
				for( int i=0; i<num; i++ )
				{
					datas[i].data = list[i];

					// In event worlds the difficulty follows position: index 0 gets (Difficulty)1
					// and index 2 gets (Difficulty)3. Non-event worlds leave it at its default
					// value.
					if (m_ServerData.world.IsEvent)
						datas[i].difficulty = (AppDefine.Difficulty)(i + 1);

					datas[i].onClickItem = this.OnClickListItem;
					// Only items whose id matches are marked selected. selectnum ends at the last
					// match, or 0 if nothing matches, and the list scrolls to it.
					datas[i].selected = list[i].stage_id == m_SelectStageID;
					if( list[i].stage_id == m_SelectStageID )
					{
						selectnum = i;
					}
				}
				
				m_Adapter.Create<SingleModeStageSelectItem.Data>( datas );
				m_Adapter.LookScroll( selectnum, true );
			}
		}
	}
	/// <summary>
	/// 詳細情報を表示
	/// </summary>
	void SetDetail( int id )
	{
		// 選択したステージを保持
		m_SelectStageID = id;

		// Linear search by stage_id. Null entries are skipped.
		StageData stage = null;
		foreach( StageData temp in m_Area.stage_list )
		{
			if( temp != null && temp.stage_id == id )
			{
				stage = temp;
				break;
			}
		}

		// 万が一引けない場合
		if( stage == null )
		{
			// Falls back to the first stage and rewrites the id, so later GetStage calls by
			// m_SelectStageID get a valid stage.
			stage = m_Area.stage_list[0];
			m_SelectStageID = stage.stage_id;
		}

		m_SelectStage = stage;
		// Mirrored into the control params, because RequestRegulationCheck, OpenFailureDialog and
		// the helper dialog callback read selStage from there.
		m_CtrlParam.selStage = m_SelectStage;

		// ステージ名表示
		m_StageNameLabel.SafeText(stage.name);

		if (m_PlanetTex != null)
		{
			// The texture comes from the area, not the stage, so it is the same for every stage in
			// the area.
			AppUtil.ChangePlanetTexture(m_PlanetTex, m_Area.Resource);
		}

		// ステージミッション表示
		if( m_SelectStage.stage_mission_data != null && m_ListTabMission.Count >= 3 )
		{
			// Tabs 0 to 2, already sorted by number, show clear flags 1 to 3. This step is skipped
			// when the stage has no mission data or fewer than three tabs were linked.
			m_ListTabMission[0].OnOffActiveChange( m_SelectStage.stage_mission_data.clear_mission_flg_1, false );
			m_ListTabMission[1].OnOffActiveChange( m_SelectStage.stage_mission_data.clear_mission_flg_2, false );
			m_ListTabMission[2].OnOffActiveChange( m_SelectStage.stage_mission_data.clear_mission_flg_3, false );
		}

		// The period is shown for guerrilla schedules on the normal panel, and always during
		// events.
		bool bDispTerm = false;

		// ストーリー遊べるか
		bool bStoryEnable = m_SelectStage.clear_flg && m_SelectStage.is_story;
		// A stage needs both clear_flg and is_story for its story to be playable. The same flag
		// drives the normal panel's left button.
		if (m_StoryBtn != null)
		{
			if( bStoryEnable )
				m_StoryBtn.Enable();
			else
				m_StoryBtn.Disable();
		}

		// デフォルトはイベント関連の非表示
		if (m_CtrlParam.eventId == 0)
		{
			// eventId 0 means the normal panel. It shows the story button on the left, hides the
			// right button, and hides the event panel.
			if (null != m_DetailNormal)
			{
				m_DetailNormal.gameObject.SetActive(true);
				m_DetailNormal.SetData(m_SelectStage);
				m_DetailNormal.SetLeftButtonData(bStoryEnable, TextData.GetText("SingleMode", 90204), OnClickButtonStory);
				m_DetailNormal.SetRightButtonData(false, null, null);
			}
			if (m_CtrlParam.scheduleType == SingleModeScene.EScheduleType.eGuerrilla)
				bDispTerm = true;
			if (null != m_DetailEvent) m_DetailEvent.gameObject.SetActive(false);
		}
		else
		{
			// イベント中はステージのランキング報酬のデータを探し出して渡す
			if( null != m_DetailEvent )
			{
				// Among entries for this eventId, the first ranking with stage_id 0 or with the
				// selected stage's id is taken. The break ends only the inner loop, so a later
				// entry with the same event_id can replace the result. For example, with rankings
				// for stage 12 and then stage 0, selecting stage 15 gives the stage 0 entry.
				RankingData ranking = null;
				if( m_ServerData.eventRanking != null )
				{
					foreach( EventRankingData rank in m_ServerData.eventRanking )
					{
						if( m_CtrlParam.eventId == rank.event_id )
						{
							foreach( RankingData data in rank.ranking )
							{
								if (data.stage_id == 0)
								{
									ranking = data;
									break;
								}
								else if( m_SelectStageID == data.stage_id )
								{
									ranking = data;
									break;
								}
							}
						}
					}
				}

				// The event area record supplies is_reward_point for the left (reward) button and
				// is_reward_ranking for the right (ranking) button. If no record is found, both
				// buttons are disabled.
				AreaDataEvent eventData = null;
				if( m_ServerData.eventData != null )
				{
					foreach( AreaDataEvent data in m_ServerData.eventData.event_area_array )
					{
						if( m_CtrlParam.eventId == data.event_id )
						{
							eventData = data;
							break;
						}
					}
				}

				m_DetailEvent.gameObject.SetActive(true);
				m_DetailEvent.SetData(m_SelectStage, ranking);
				m_DetailEvent.SetLeftButtonData(eventData != null ? eventData.is_reward_point : false, TextData.GetText("SingleMode", 90202), OnClickButtonReward);
				m_DetailEvent.SetRightButtonData(eventData != null ? eventData.is_reward_ranking : false, TextData.GetText("Colosseum", 40404), OnClickButtonRanking);
			}
			// The term is set to show during events even when there is no event panel.
			bDispTerm = true;
			if (null != m_DetailNormal) m_DetailNormal.gameObject.SetActive(false);
		}

		if (null != m_ObjectTerm)
		{
			m_ObjectTerm.gameObject.SetActive(bDispTerm);
			// The period is always set from the area's valid range, whether or not it is shown.
			m_ObjectTerm.SetData(m_Area.valid_from, m_Area.valid_to);
		}


		// どの表示状態にするか
		if (m_SelectStage.story_id > 0)
		{
			// The layout depends on story_id alone, not on clear_flg, so an uncleared stage can
			// use the with-story layout while its story button stays disabled.
			GameObjectExtension.SafeActive(m_ObjWithStory, true);
			GameObjectExtension.SafeActive(m_ObjWithOutStory, false);
		}
		else
		{
			GameObjectExtension.SafeActive(m_ObjWithStory, false);
			GameObjectExtension.SafeActive(m_ObjWithOutStory, true);
		}

		// コスト
		if (m_LabelCost == null)
			m_LabelCost = m_ObjCost.GetComponentInChildren<CMNUILabel>();
		// The cost label is looked up under m_ObjCost on the first call and then reused.
		// need_stamina is formatted into a TextData template.
		m_LabelCost.SafeText(CMNUtil.StrFormat(TextData.GetText("SingleMode", 90206), m_SelectStage.need_stamina.ToString()));
	}
	/// <summary>
	/// 失敗時の警告ダイアログ表示
	/// </summary>
	/// <param name="_regulation"></param>
	public void OpenFailureDialog( int[] _regulation )
	{
		// The current team comes from the team menu if it exists, otherwise null.
		TeamData teamData = null;
		var teamMenu = WidgetEngine.GetWidget<TeamMenuWidget>();
		if (teamMenu != null)
			teamData = teamMenu.CurrentTeam;

		// The regulation dialog is created once from a linked prefab and cached.
		if( null == m_RegulationViolation )
		{
			AppScene main = ElveVia.SceneBase.Instance as AppScene;
			GameObject obj = main.CreateLinkPrefab( "[Dialog]RuleCheck" );
			m_RegulationViolation = obj.GetComponent<CmnRegulationViolation>();
		}

		if( null != m_RegulationViolation )
		{
			// Each open adds a new half-transparent black background.
			m_RegulationViolation.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f) );
			m_RegulationViolation.Open();
			// Uses the regulation data of m_CtrlParam.selStage, which SetDetail keeps current,
			// together with the violated ids from the server response.
			m_RegulationViolation.SetData( m_CtrlParam.selStage.regulation_data, teamData, _regulation);
		}
	}
	/// <summary>
	/// スタミナ不足
	/// </summary>
	public void OpenShortageStaminaDialog()
	{
		// A close-only dialog cached in m_FailureDialog, attached to the 2D camera's "Panel" child
		// when a camera exists. It is opened when need_stamina exceeds stamina_max.
		if (m_FailureDialog == null)
		{
			Camera cam = ElveVia.SceneBase.Instance.Camera2D();
			m_FailureDialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose,
				"[Dialog]Large", cam != null ? cam.transform.Find("Panel") : null);
		}

		string title = TextData.GetText("SingleMode", 90218);
		string message = TextData.GetText("SingleMode", 90219);
		m_FailureDialog.SetData(title, message);
		string close = TextData.GetText("System", 10105);
		m_FailureDialog.SetButtonText(close);
		m_FailureDialog.Open();
	}

	/// <summary>
	/// スタミナ回復誘導
	/// </summary>
	public void OpenFailureStaminaDialog()
	{

		// 警告音再生
		SEPlayer.PlayOneShot( "se_062_warning", 1f, 1f );

		// A Yes/No dialog cached in m_ShortageDialog. It is used when stamina is short and no
		// recovery option is available, and its message adds the RealMoney value.
		if (m_ShortageDialog == null)
		{
			Camera cam = ElveVia.SceneBase.Instance.Camera2D();
			m_ShortageDialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo,
				"[Dialog]Large", cam != null ? cam.transform.Find("Panel") : null);
		}

		string title = TextData.GetText("SingleMode", 90216);
		string message = TextData.GetText("SingleMode", 90217);
		message += "\n" + CMNUtil.StrFormat(TextData.GetText("System", 10017), RuntimeData.RealMoney.ToString());

		string yes = TextData.GetText("System", 10101); //Yes
		string no = TextData.GetText("System", 10102); //No
		m_ShortageDialog.SetData(title, message);
		m_ShortageDialog.SetButtonText(yes, no);
		// The callback is reassigned on every open. Result 1 switches the scene to "Shop"; any
		// other result only closes the dialog.
		m_ShortageDialog.ButtonFunction = (int result) =>
		{
			if (result == 1) // Yes
			{
				AppScene main = ElveVia.SceneBase.Instance as AppScene;
				main.ChangeScene("Shop");
			}
		};

		m_ShortageDialog.Open();
	}

	/// <summary>
	/// 味方変更ダイアログを表示
	/// </summary>
	protected void OpenDialogHelperChange(UnitData _beforeUnit, UnitData _afterUnit)
	{
		// The helper change confirm dialog is created once from a linked prefab and cached.
		if( null == m_HelperChange )
		{
			AppScene main = ElveVia.SceneBase.Instance as AppScene;
			GameObject obj = main.CreateLinkPrefab( "[Dialog]FriendUnitChangeConfirm" );
			m_HelperChange = obj.GetComponent<CaptainConfirmDialog>();
		}

		if( null != m_HelperChange )
		{
			m_HelperChange.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f) );
			m_HelperChange.Open();
			// Button results go to OnClickDialogButtonHelper. SetData passes the old and new
			// helper units.
			m_HelperChange.ButtonFunction = OnClickDialogButtonHelper;
			m_HelperChange.SetData( _beforeUnit, _afterUnit, true );
		}
	}

	/// <summary>
	/// ダイアログ ボタンアクション
	/// </summary>
	protected void OnClickDialogButtonHelper(int result)
	{
		// Result 1 continues the start flow with the same test as ResponseRegulationCheck: an
		// uncleared stage with a non-empty talk story opens menu 2, and anything else opens menu
		// 5. Any other result calls HelperChangeClose if it is set.
		if( result == 1 )
		{
			AppScene main = ElveVia.SceneBase.Instance as AppScene;

			if (m_CtrlParam.selStage != null && !m_CtrlParam.selStage.clear_flg && m_CtrlParam.talkStoryData != null && m_CtrlParam.talkStoryData.commands != null && m_CtrlParam.talkStoryData.commands.Length > 0)
			{
				main.OpenMenuAnimWait(2, true, true);
			}
			else
			{
				main.OpenMenuAnimWait(5, true, true);
			}
		}
		else
		{
			if (HelperChangeClose != null)
				HelperChangeClose();
		}
	}

	/// <summary>
	/// リストのアイテムを選択した時に呼び出されます
	/// </summary>
	int OnClickListItem( int id, bool select )
	{
		// Only the detail view is refreshed; the list's selected flags are not rebuilt. The return
		// value is always 0.
		SetDetail( id );
		return 0;
	}

	//==========================================================================================
	// ボタンアクション
	//==========================================================================================
	/// <summary>
	/// 最終確認
	/// </summary>
	public void OnClickFinalConfirmation()
	{
		// Ignored while the window is opening or closing.
		if (m_Closing || m_Opening)
			return;

		if (m_ConfirmationDialog == null)
		{
			Camera cam = ElveVia.SceneBase.Instance.Camera2D();
			m_ConfirmationDialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo,
				"[Dialog]Large", cam != null ? cam.transform.Find("Panel") : null);
		}
		string title = TextData.GetText("SingleMode", 90210);
		// Shows the current stamina and the stamina left after paying. For example, 50 stamina and
		// a cost of 12 show 50 and 38; the second value goes negative when stamina is short.
		string message = CMNUtil.StrFormat(TextData.GetText("SingleMode", 90220), RuntimeData.Stamina.stamina.ToString(), (RuntimeData.Stamina.stamina - m_SelectStage.need_stamina).ToString());
		message += "\n" + TextData.GetText("SingleMode", 90211);
		string strFormat = string.Empty;
		// シンクがある場合はアラートを出す
		if (0 < m_SelectStage.sync_level)
		{
			// Stages with a positive sync_level get an extra alert line; otherwise the third text
			// is empty.
			strFormat = CMNUtil.StrFormat(TextData.GetText("SingleMode", 91000), m_SelectStage.sync_level.ToString());
		}
		m_ConfirmationDialog.SetData(title, message, strFormat);
		// Choosing Yes continues to RegulationCheck.
		m_ConfirmationDialog.ButtonFunction = RegulationCheck;
		m_ConfirmationDialog.Open();
	}
	/// <summary>
	/// レギュレーション
	/// </summary>
	void RegulationCheck( int result )
	{
		// Only result 1 sends the check request.
		if( result == 1)
		{
			// レギュレーション
			RequestRegulationCheck();
		}
	}
	/// <summary>
	/// [チーム編成]ボタン押下
	/// </summary>
	public void OnClickButtonTeamEdit()
	{
		// The battle team is checked before stamina. Either failure opens a dialog and stops
		// before any menu opens.
		TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();

		// 現在のチームが正常かチェック
		if (widget.IsExistsEnableBattleTeam() == false)
		{
			OpenNoBattleTeamErrorDialog();
			return;
		}

		// スタミナ不足かどうか
		StaminaData stamina = RuntimeData.Stamina;
		StageData stage = m_Area.GetStage(m_SelectStageID);

		// When stamina is short: if the cost is above the maximum, the shortage dialog opens; if
		// the shop currency covers the price or any half or max item is held, the recovery dialog
		// opens; otherwise the shop prompt opens. For example, 5 stamina, a maximum of 100, a cost
		// of 10 and no items or currency reaches OpenFailureStaminaDialog. A null stamina record
		// skips the check.
		if ((stamina != null) && (stamina.stamina < stage.need_stamina))
		{
			// スタミナ不足
			if (stamina.stamina_max < stage.need_stamina)
			{
				OpenShortageStaminaDialog();
			}
			else if (stamina.shop_item.has_num >= stamina.shop_item.price)
			{
				AppUtil.OpenDialogStaminaRecover();
			}
			else if (stamina.half_item.num >= 1)
			{
				AppUtil.OpenDialogStaminaRecover();
			}
			else if (stamina.max_item.num >= 1)
			{
				AppUtil.OpenDialogStaminaRecover();
			}
			else
			{
				// 回復手段がない
				OpenFailureStaminaDialog();
			}

			return;
		}

		AppScene main = ElveVia.SceneBase.Instance as AppScene;
		// With enough stamina, the scene opens menu 11.
		main.OpenMenu(11, true, true);
	}
	/// <summary>
	/// [ロビーオプション]ボタン押下
	/// </summary>
	public void OnClickButtonLobiOption()
	{
		// ロビーオプション非対応の端末
		if (!LobiManager.RecSupportGet())
		{
			// On devices without support, a close-only dialog is cached under the 2D panel and
			// shown with a warning sound.
			if (m_NotSupportDialog == null)
			{
				GameObject panel2d = ElveVia.SceneBase.Instance.Panel2D();
				m_NotSupportDialog = AppDialog.CreateDialog(
					AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose,
					"NotSupportDialog", panel2d != null ? panel2d.transform : null);
			}
			if (m_NotSupportDialog != null)
			{
				SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);
				string title = TextData.GetText("System", 10600);
				string message = TextData.GetText("System", 10601);
				m_NotSupportDialog.SetData(title, message);
				m_NotSupportDialog.SetButtonText(TextData.GetText("System", 10105));
				m_NotSupportDialog.Open();
			}
		}
		else
		{
			// The option menu is created once from the "CmnLobiOptionMenu" link prefab and reused.
			if (m_LobiOption == null)
			{
				AppScene main = ElveVia.SceneBase.Instance as AppScene;
				GameObject obj = main.CreateLinkPrefab("CmnLobiOptionMenu");
				m_LobiOption = obj.GetComponent<LobiOptionMenuDialogController>();
			}
			if (m_LobiOption != null)
			{
				m_LobiOption.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
				m_LobiOption.Open();
				m_LobiOption.SetData();
			}
		}
	}


	/// <summary>
	/// [敵情報]ボタン押下
	/// </summary>
	public void OnClickButtonEnemyInfo()
	{
		// The enemy info dialog is cached. It shows npc_team_data of the stage found by the
		// selected id at click time.
		AppScene main = ElveVia.SceneBase.Instance as AppScene;
		if( null == m_EnemyInfo )
		{
			GameObject obj = main.CreateLinkPrefab( "CmnEnemyInfo" );
			m_EnemyInfo = obj.GetComponent<SingleModeEnemyController>();
		}

		if( null != m_EnemyInfo )
		{
			m_EnemyInfo.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f) );
			m_EnemyInfo.Open();
			m_EnemyInfo.SetData( m_Area.GetStage( m_SelectStageID ).npc_team_data );
		}
	}

	/// <summary>
	/// [ステージミッション]ボタン押下
	/// </summary>
	public void OnClickButtonStageMission()
	{
		AppScene main = ElveVia.SceneBase.Instance as AppScene;
		// The stage is looked up when the button is clicked, so the dialog matches the current
		// selection.
		StageData stage = m_Area.GetStage( m_SelectStageID );

		if( null == m_StageMission )
		{
			GameObject obj = main.CreateLinkPrefab( "[Dialog]StageMissionDetail" );
			m_StageMission = obj.GetComponent<SingleModeStageMissionController>();
		}

		if( null != m_StageMission )
		{
			m_StageMission.BackGround = AppUtil.CreateBackGround( new Color(0,0,0,0.5f) );
			m_StageMission.Open();
			m_StageMission.SetData( stage );
		}
	}


	public void OnClickButtonStory()
	{
		// The story opens only for a cleared stage, using menu 3.
		if (m_SelectStage == null || !m_SelectStage.clear_flg)
			return;

		AppScene main = ElveVia.SceneBase.Instance as AppScene;
		main.OpenMenuAnimWait(3, true, true);
	}

	/// <summary>
	/// 遊び方を押したらダイアログで表示
	/// </summary>
	public void OnClickButtonRule()
	{
		// The rule dialog is cached in its own field.
		if (null == m_RuleDialog)
		{
			GameObject panel2d = ElveVia.SceneBase.Instance.Panel2D();
			m_RuleDialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose,
				"NotSupportDialog", panel2d != null ? panel2d.transform : null);
		}
		if (null != m_RuleDialog)
		{
			string title = TextData.GetText("SingleMode", 90200);

			// ServerDataの中に個別のステージ情報がないのでm_SelectStageから抽出
			string message = string.Empty;
			{
				// Uses the selected stage's Regulation text, and falls back to a generic TextData
				// text when it is empty.
				message = m_SelectStage.Regulation;
				if (string.IsNullOrEmpty(message))
					message = CMNUtil.StrFormat(TextData.GetText("SingleMode", 90605));
			}
			m_RuleDialog.SetData(title, message);
			m_RuleDialog.SetButtonText(TextData.GetText("System", 10105));
			m_RuleDialog.Open();
		}
	}

	/// <summary>
	/// ランキングを表示
	/// </summary>
	void OnClickButtonRanking()
	{
		// Builds the query in the order request_type=1, event_id, user_id, then schedule set to
		// the selected stage id.
		string url = "event/ViewRanking/";
		url += "?request_type=" + 1;
		url += "&event_id=" + m_CtrlParam.eventId;
		url += "&user_id=" + RuntimeData.UserId;
		url += "&schedule=" + m_SelectStageID;
		OpenWebViewDialog(url, TextData.GetText("WebView", 600009));
	}

	/// <summary>
	/// 報酬一覧
	/// </summary>
	void OnClickButtonReward()
	{
		// The same query as the ranking button, but with request_type=2.
		string url = "event/ViewRanking/";
		url += "?request_type=" + 2;
		url += "&event_id=" + m_CtrlParam.eventId;
		url += "&user_id=" + RuntimeData.UserId;
		url += "&schedule=" + m_SelectStageID;
		OpenWebViewDialog(url, TextData.GetText("WebView", 600009));
	}

	/// <summary>
	/// WebViewDialogオープン
	/// </summary>
	void OpenWebViewDialog(string url, string title)
	{
		if (null == m_WebView)
		{
			// The path is resolved to a full URL by GetRequestUrl before it is loaded.
			m_WebView = AppUtil.CreateWebView(this.transform);
		}
		if (null != m_WebView)
		{
			m_WebView.SetData(HttpMsgPackRequest.GetRequestUrl(url),
				title);
			m_WebView.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
			m_WebView.Open();
		}
	}

	/// <summary>
	/// チームを変更する
	/// </summary>
	public void ChangeTeam( Cosmicball.TeamData selTeam )
	{
		// A team with a blank slot opens the short-of-members dialog and returns without changing
		// the selection.
		int teamNo = selTeam.team_id;
		if( selTeam.IsBlankSlot )
		{
			OpenShortOfMemberDialog();
			return;
		}
		
		// Stores the team number, then points the club's team at the matching entry in dictTeam,
		// if there is one.
		m_CtrlParam.selTeamNo = teamNo;

		// クラブデータのチームをそのチームに変更
		ClubData clubData = m_ServerData.club;
		if( null != clubData )
		{
			foreach( TeamData team in m_ServerData.dictTeam.Values )
			{
				if( null != team && team.team_id == teamNo )
				{
					// チーム選択
					clubData.team = team;
					break;
				}
			}
		}

		// Choosing a team leads straight into the start confirmation.
		OnClickFinalConfirmation();
	}

	/// <summary>
	/// チームリーダーの一言を変更
	/// </summary>
	void SetLeaderUnitComment(TeamData team, string comment)
	{
		// Writes battle_start_comment onto the leader. That is the first unit, unless it is null
		// or a helper, in which case the second unit is used.
		if (team == null)
			return;
		
		if (team.unitArray == null || team.unitArray.Length <= 0)
			return;
			
		// 帯同をとばしてリーダーを選択
		UnitData unitLeader = team.unitArray[0];
		if (unitLeader == null || unitLeader.IsHelper)
		{
			unitLeader = team.unitArray[1];
			// チームにユニットがない
			if (unitLeader == null)
				return;
		}
		unitLeader.battle_start_comment = comment;
	}

	void RequestRegulationCheck()
	{
		// The request carries the selected stage and the team number. selStage is refreshed here
		// so that later dialogs use this stage.
		RequestData_SingleModeRegulationCheck request = new RequestData_SingleModeRegulationCheck();
		m_CtrlParam.selStage = m_SelectStage;
		request.stage_id = m_SelectStageID;
		request.team_no = m_CtrlParam.selTeamNo;

		//ヘルパー使用時は、ヘルパーのIDも参照
		TeamData selected = null;
		TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
		if (widget != null)
		{
			selected = widget.CurrentTeam;
		}

		// The first helper unit in the current team adds the helper user and unit ids from
		// RuntimeData, and the loop then stops.
		foreach (UnitData unit in selected.unitArray)
		{
			if (unit.IsHelper)
			{
				request.helper_id = RuntimeData.HelperUserId;
				request.helper_unit_id = RuntimeData.HelperUnitId;
				break;
			}
		}

		// The call completes later in ResponseRegulationCheck.
		HttpRequestManager.Request( HttpRequestDefine.SINGLEMODE_REGULATION_CHECK, request, ResponseRegulationCheck );
	}

	void ResponseRegulationCheck( HttpMsgPackRequest response )
	{
		// If either the HTTP call or the response's own isSuccess fails, nothing further happens.
		if( response.isSuccess )
		{
			ResponseData_SingleModeRegulationCheck res = response.GetResponseData<ResponseData_SingleModeRegulationCheck>();
			if( res != null  &&  res.isSuccess )
			{
				CMNDebug.Log( "成功 singlemode/RegulationCheck" );
				AppScene main = ElveVia.SceneBase.Instance as AppScene;
				// A false participation result opens the regulation dialog with the ids the server
				// returned.
				if( !res.participation )
				{
					OpenFailureDialog( res.regulation_ids );
				}
				else
				{
					// A server-reported shortage uses the same dialog choice as
					// OnClickButtonTeamEdit.
					if( res.stamina_shortage )
					{
						// スタミナ不足
						StaminaData stamina = RuntimeData.Stamina;
						if (stamina.stamina_max < m_SelectStage.need_stamina)
						{
							OpenShortageStaminaDialog();
						}
						else if (stamina.shop_item.has_num >= stamina.shop_item.price)
						{
							AppUtil.OpenDialogStaminaRecover();
						}
						else if (stamina.half_item.num >= 1)
						{
							AppUtil.OpenDialogStaminaRecover();
						}
						else if (stamina.max_item.num >= 1)
						{
							AppUtil.OpenDialogStaminaRecover();
						}
						else
						{
							OpenFailureStaminaDialog();
						}
					}
					else
					{
						// 一言変更
						if (m_CtrlParam.selStage != null && m_CtrlParam.selStage.npc_team_data != null)
						{
							// The rival comment goes onto the NPC team leader, and the own comment
							// onto the selected team's leader in dictTeam.
							SetLeaderUnitComment(m_CtrlParam.selStage.npc_team_data.team, res.rivalComment);
						}
						if (m_ServerData.dictTeam.ContainsKey(m_CtrlParam.selTeamNo))
						{
							SetLeaderUnitComment(m_ServerData.dictTeam[m_CtrlParam.selTeamNo], res.ownComment);
						}


						// The talk story is saved for the next screen, and allStory is cleared.
						m_CtrlParam.talkStoryData = res.story;
						m_CtrlParam.allStory = false;

						// ステージに帯同が必要な場合（ヘルパー未設定、もしくは期限が切れている場合）にダイアログ表示
						if (res.helper_change_unit != null)
						{
							// When the server returns a replacement helper, the change dialog
							// opens, HelperUnitId is updated and the cached teams get a helper
							// copy. Returning here leaves the screen transition to
							// OnClickDialogButtonHelper.
							OpenDialogHelperChange(RuntimeData.HelperUnit, res.helper_change_unit);
							RuntimeData.HelperUnitId = res.helper_change_unit.unit_id;
							
							//帯同更新をキャッシュに反映
							TeamUnitCollectionConverter.ReplaceHelperUnit(RuntimeData.dictTeamDataCache, RuntimeData.dictUnitDataCache, UnitData.CreateHelperCopyData(res.helper_change_unit));
							return;
						}
						
						// シナリオを遊べるかどうかで次の画面を変更するように対応
						if (m_CtrlParam.selStage != null && !m_CtrlParam.selStage.clear_flg && m_CtrlParam.talkStoryData != null && m_CtrlParam.talkStoryData.commands != null && m_CtrlParam.talkStoryData.commands.Length > 0)
						{
							// An uncleared stage with a non-empty talk story opens menu 2;
							// anything else opens menu 5.
							main.OpenMenuAnimWait(2, true, true);
						}
						else
						{
							main.OpenMenuAnimWait(5, true, true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// メンバー不足時の警告ダイアログを表示
	/// </summary>
	private AppDialog OpenShortOfMemberDialog()
	{
		// Gets the named dialog under the 2D panel with its message left-aligned, plays the
		// warning sound after opening, and returns the dialog.
		GameObject panel2d = ElveVia.SceneBase.Instance.Panel2D();

		AppDialog dlg = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose,
			"ShortOfMemberErro", panel2d != null ? panel2d.transform : null);
		
		string title = TextData.GetText("SingleMode", 90212);
		string message = TextData.GetText("SingleMode", 90213);

		dlg.SetData(title, message);
		dlg.SetAlignmentMessage1(NGUIText.Alignment.Left);
		dlg.Open();

		// 警告音再生
		SEPlayer.PlayOneShot( "se_062_warning", 1f, 1f );
		return dlg;
	}

	/// <summary>
	/// バトルチームに設定できるユニットがない場合の警告ダイアログを表示
	/// </summary>
	private void OpenNoBattleTeamErrorDialog()
	{
		GameObject panel2d = ElveVia.SceneBase.Instance.Panel2D();

		// Gets the named error dialog under the 2D panel. Here the warning sound plays before
		// Open.
		AppDialog dlg = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose,
			"NoBattleTeamError", panel2d != null ? panel2d.transform : null);

		string title = TextData.GetText("SingleMode", 90214);
		string message = TextData.GetText("SingleMode", 90215);

		dlg.SetData(title, message);

		// 警告音再生
		SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);
		dlg.Open();
	}
}
