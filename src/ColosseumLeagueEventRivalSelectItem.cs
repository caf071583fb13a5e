/*
 * Shows one rival row on the league event screen. While its link prefabs are created, it captions
 * the challenge button and keeps the unit icon gadget for later. SetData stores the rival and the
 * two callbacks, fills the name and power labels and the leader icon, and shows either the
 * not-yet-fought state or the win/loss state. The challenge click passes the rival's team id to
 * the select callback. The leader icon click builds club data from the rival and passes it to the
 * info callback.
 */
using System;

using UnityEngine;
using DW = ElveVia;

public class ColosseumLeagueEventRivalSelectItem : ElveVia.CMNBehaviour {
	[SerializeField, DisplayName("相手名ラベル")]
	CMNUILabel m_NameLabel;

	[SerializeField, DisplayName("つよさラベル")]
	CMNUILabel m_PowerLabel;

	[SerializeField, DisplayName("対戦前表示オブジェクト")]
	GameObject m_BeforeObj;

	[SerializeField, DisplayName("対戦後表示オブジェクト")]
	GameObject m_AfterObj;

	[SerializeField, DisplayName("勝利時表示オブジェクト")]
	GameObject m_WinObj;

	[SerializeField, DisplayName("敗北表示オブジェクト")]
	GameObject m_LoseObj;

	// 表示しているチーム情報
	Cosmicball.LeagueEventTeamData m_CurrentTeam;

	// リーダーユニット表示用ガジェット
	UnitGadget m_UnitIcon;

	/// <summary>
	/// 項目番号
	/// </summary>
	public int Index { get; set; }

	/// <summary>
	/// 出力リンク先から各データを受け取る
	/// </summary>
	public void NotifyCreateLinkPrefab( LinkPrefab.SendParam param ) {
		CmnButton button = param.gmo.GetComponent<CmnButton>();
		if( null != button ) {
			// 決定ボタンの場合、文字列をセットしておく
			button.SetText( ElveVia.TextData.GetText( "Colosseum", 40407 ) );
		} else {
			// Any linked object without a button is treated as the unit icon slot. This may store
			// null if it has no UnitGadget, which SetData checks.
			m_UnitIcon = param.gmo.GetComponent<UnitGadget>();
		}
	}

	#region public method

	// 選択されているときに呼ばれるコールバック
	System.Action<int> m_OnSelectCallback;

	// ユニット選択されているときに呼ばれるコールバック
	System.Action<Cosmicball.ClubData> m_OnClickUnitCallback;

	/// <summary>
	/// 表示更新
	/// </summary>		
	public void SetData( Cosmicball.LeagueEventTeamData team, System.Action<int> selectCallback, System.Action<Cosmicball.ClubData> infoCallback ) {

		m_CurrentTeam = team;
		m_OnSelectCallback = selectCallback;
		m_OnClickUnitCallback = infoCallback;

		if( null == team ) {
			// For a null team, the callbacks are stored but the labels and result objects keep
			// whatever they showed before. The controller hides such rows.
			return;
		}

		m_NameLabel.SafeText( team.team_name );
		m_PowerLabel.SafeText( team.Power.ToString() );

		if( null != m_UnitIcon ) {

			// リーダーの位置を取得、無ければ先頭
			int unitIndex = team.GetLeaderIndex();
			// A negative leader index means no leader was found, so the first unit is shown
			// instead.
			if( 0 > unitIndex ) {
				unitIndex = 0;
			}

			// ユニット情報を設定
			m_UnitIcon.AfterSetting = new Action<object>( OnUnitIconSetting );
			m_UnitIcon.SetData( team.unitArray[ unitIndex ], null, null, true );
		}

		// 対戦結果の表示
		if( team.result == -1 ) {
			// この相手とはまだ未対戦
			m_BeforeObj.SafeActive( true );
			m_AfterObj.SafeActive( false );
		} else {
			// この相手とはすでに対戦済み
			m_BeforeObj.SafeActive( false );
			m_AfterObj.SafeActive( true );
			m_WinObj.SafeActive( team.result == 1 );
			m_LoseObj.SafeActive( team.result != 1 );
		}
	}

	#endregion

	#region private method

	// バトル画面へ遷移
	public void OnClickButtonChallenge() {
		if( null != m_OnSelectCallback ) {
			// The rival's team id is sent, not the row index.
			this.m_OnSelectCallback( m_CurrentTeam.team_id );
		}
	}

	// ユニットの情報確認
	public void OnClickLeaderUnitIcon() {
		if( null != m_OnClickUnitCallback ) {
			// The info window takes club data, so one is built from the rival's name, team and
			// emblem. The single emblem is wrapped in a one-element array.
			Cosmicball.ClubData data = new Cosmicball.ClubData();
			data.name = m_CurrentTeam.team_name;
			data.team = m_CurrentTeam;
			data.emblems = new Cosmicball.EmblemData[] { m_CurrentTeam.emblem };
			data.emblem_id = m_CurrentTeam.emblem.emblem_id;

			this.m_OnClickUnitCallback( data );
		}
	}

	// ユニットアイコンの設定後に呼ばれる
	void OnUnitIconSetting( object obj ) {
		// ユニットアイコンのオブジェクト指定されていたら実行
		Type pramType = obj.GetType();
		// Only an exact GroupIcon type matches. Derived types are left untouched.
		if( pramType == typeof( UnitGadget.GroupIcon ) ) {
			GameObject go = ( ( UnitGadget.GroupIcon )obj ).spriteCondition.gameObject;
			go.SafeActive( false );
		}
	}

	#endregion
}
