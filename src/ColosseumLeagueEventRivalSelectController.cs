/*
 * Drives the league event screen where the player picks a rival to fight. Rival row components
 * register themselves through NotifyCreateLinkPrefab as their link prefabs are created. SetData
 * then fills those rows from the server's rival list and sets up the caption, team menu, rank
 * status and the player's own power. Rows must be registered before SetData runs, or no rival is
 * shown. Each row gets two callbacks: the challenge callback forwards a team id to
 * OnSelectRivalTeam, and the info callback opens an enemy info window that is created on first use
 * and then reused.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using DW = ElveVia;

public class ColosseumLeagueEventRivalSelectController : AppWindowBase
{
	[SerializeField, DisplayName("自分のつよさ")]
	CMNUILabel m_MyPowerLabel;

	[SerializeField, DisplayName("昇格まで何勝必要か表示")]
	ColosseumLeagueEventRankStatus m_RankStatus;

	// 対戦相手のチーム情報
	Cosmicball.LeagueEventTeamData[] m_RivalList;

	// 敵の情報表示用のウィンドウ
	SingleModeEnemyController m_EnemyInfo;

	// アイテム一覧表示用のリスト
	List<ColosseumLeagueEventRivalSelectItem> m_ItemList = new List<ColosseumLeagueEventRivalSelectItem>();

	/// <summary>
	/// 出力リンク先から各データを受け取る
	/// </summary>
	public void NotifyCreateLinkPrefab( LinkPrefab.SendParam param ) {
		var item = param.gmo.GetComponentInChildren<ColosseumLeagueEventRivalSelectItem>();
		if( null != item ) {
			// Link numbers count from 1 and are turned into zero-based rival indexes, so number 3
			// maps to rival slot 2.
			item.Index = param.number - 1;
			m_ItemList.Add( item );
		}
	}

	#region public method

	// 対戦相手が選択された時に呼ばれるコールバック
	public System.Action<int> OnSelectRivalTeam{ get; set; }

	/// <summary>
	/// 表示更新
	/// </summary>		
	public void SetData( ColosseumScene.ColosseumSeverData data, ColosseumScene.ColosseumCtrlParam param, Cosmicball.TeamData selectTeam ) {

		m_RivalList = data.eventData.league_data.rival_list;

		// If no rows have registered yet, this does nothing and the rows stay as they were.
		SetRivalData();

		// ウインドウ設定
		this.SettingWidget( ElveVia.TextData.GetText( "Caption", 400509 ), string.Empty );

		// チームメニュー設定
		var widget = WidgetEngine.GetWidget< TeamMenuWidget >();
		widget.OnClickTeamAction = this.OnClickTeamMenu;

		// ランクを更新
		var initData = data.eventData.league_data;
		// The rank status is an optional serialized reference, so it is skipped when not assigned.
		if( null != m_RankStatus ) {
			m_RankStatus.SetData( initData );
		}

		// 自分のつよさを更新
		m_MyPowerLabel.SafeText( selectTeam != null ? selectTeam.Power.ToString() : "0" );
	}

	void SetRivalData() {
		if( 0 < m_ItemList.Count && null != m_RivalList ) {
			// Any row whose index falls outside the rival array gets a null team. For example,
			// with 5 rows and 3 rivals, rows 3 and 4 get null.
			int viewRank = m_RivalList.Length;
			foreach( var item in m_ItemList ) {
				// チーム情報を作成
				Cosmicball.LeagueEventTeamData team = null;
				if( 0 <= item.Index && item.Index < viewRank ) {
					team = m_RivalList[ item.Index ];
				}
				// アイテムに情報をセット
				item.SetData( 
					team, 
					OnClickButtonChallenge, 
					(data) => OnClickEnemyInfo( data )
				);
				// Rows without a rival are hidden, so a short rival list leaves the extra rows
				// invisible.
				item.gameObject.SetActive( null != team );
			}
		}
	}

	#endregion

	#region private method

	// 敵の情報表示
	void OnClickEnemyInfo( Cosmicball.ClubData data ) {

		AppScene scene = ElveVia.SceneBase.Instance as AppScene;

		// 表示用ウィンドウ作成
		if( null == m_EnemyInfo ) {
			// The enemy info window is created only on the first click. Later clicks reuse the
			// same controller.
			var enemy = scene.CreateLinkPrefab( "CmnEnemyInfo" );
			m_EnemyInfo = enemy.GetComponent<SingleModeEnemyController>();
		}

		// 表示
		if( null != m_EnemyInfo ) {
			// A new half-transparent black background is created on every open.
			m_EnemyInfo.BackGround = AppUtil.CreateBackGround( new Color( 0, 0, 0, 0.5f ), null );
			m_EnemyInfo.SetData( data );
			m_EnemyInfo.Open();
		}
	}

	// バトル画面へ遷移
	void OnClickButtonChallenge( int targetUser ) {
		// With no subscriber, a challenge click is ignored.
		if( null != OnSelectRivalTeam ) {
			this.OnSelectRivalTeam( targetUser );
		}
	}

	// ウィジットの実行後のコールバック
	void OnClickTeamMenu( TeamMenuWidget widget, Cosmicball.TeamData team ) {
		widget.SetSelectTeam( team );
		widget.CloseDrawer();

		// 戻る履歴に積む
		var scene = ElveVia.SceneBase.Instance;
		if( null != scene ) {
			// Pushes onto the back history after the team change, so the back action can return
			// here.
			scene.ChangeBackHistory( true );
		}
	}

	#endregion
}
