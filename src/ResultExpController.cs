/*
 * Runs the experience and reward stage of a result screen, with up to six unit rows, a club
 * experience bar, reward dialogs, an optional friend result and the end buttons. One of the two
 * SetData overloads fills the labels, rows and button texts and then starts RunStart. From then
 * on, Update moves m_RunMode forward by polling the runMode of each ResultExpItem and of the club
 * bar. OnClickScreen lets a tap jump an animation to its end and take the same next step. Dialog
 * callbacks resume the flow through RunStart, ReStartReward or SetRunMode. SetData relies on the
 * ReceiveLinkPrefab methods having already stored the rows and buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cosmicball;
using ElveVia;

public class ResultExpController : AppWindowBase
{
	/// <summary>
	/// Sizes m_UnitExpItemList, so ReceiveLinkPrefab only accepts param.number from 0 to 5; any
	/// other number throws when indexing.
	/// </summary>
	private const int				MAX_UNIT_NUM	= 6;

	/// <summary>
	/// No value 4 is declared, so SKILL through NEXT are 5 to 9. NONE parks the controller while a
	/// dialog or coroutine holds control, because neither Update nor OnClickScreen acts on it.
	/// </summary>
	public  enum RUN_MODE
	{
		NONE = 0,
		START,
		LEVEL_EXP,
		EXP,
		SKILL = 5,
		REWARD,
		FRIEND_WAIT,
		FRIEND,
		NEXT,
	}

	/// <summary>
	/// Returned per row by ResultExpItem.SetBarLast; DOWN and UP set m_ConditionDown and
	/// m_ConditionUp.
	/// </summary>
	public enum CONDITION_TYPE
	{
		NONE,				// 変化なし
		DOWN,				// 下降
		UP,					// 上昇
	}

	[SerializeField, DisplayName("警告")]
	private CMNUILabel m_uiNotice;
	[SerializeField, DisplayName("獲得経験値")]
	private CMNUILabel m_uiExp;
	[SerializeField,BeginGroup("インターバル調整"), DisplayName("アニメーション開始までの待機時間")]
	private float m_IntervalStart = 1.0f;

	[SerializeField, DisplayName("ボーナス経験値")]
	private CMNUILabel m_uiVipExp;
	[SerializeField, DisplayName("経験値制限")]
	private CMNUILabel m_uiLevelLimit;
	[SerializeField, DisplayName("大成功")]
	private GameObject m_objSuccess;
	[SerializeField, DisplayName("クリックスクリーン")]
	private GameObject m_objScreen;
	/// <summary>
	/// Seconds StartSkillGet waits before it switches the active rows to SKILL.
	/// </summary>
	[SerializeField, DisplayName("コンディションアニメーションまでの待機時間")]
	private float m_IntervalConditionStart = 0.5f;
	[SerializeField, DisplayName("スキル獲得アニメーションまでの待機時間"), EndGroup()]
	private float m_IntervalSkillStart = 1.0f;
	[SerializeField, DisplayName("クラブ経験値")]
	private ResultClubExp m_expClub;

	/// <summary>
	/// Set only by the battle overload of SetData. When it is left null, RunStart skips the club
	/// bar and animates the rows only.
	/// </summary>
	private ResultScene.ResultSeverData m_ServerData = null;

	/// <summary>
	/// m_RunModeTime is reset to 0 by every SetRunMode call and grows by Time.deltaTime each frame
	/// in Update; FRIEND_WAIT compares it with one second.
	/// </summary>
	private ResultExpController.RUN_MODE	m_RunMode;
	private float							m_RunModeTime;
	/// <summary>
	/// Filled by ReceiveLinkPrefab. Both SetData overloads pack the shown rows from index 0 and
	/// hide the rest, so the first inactive row marks the end of the visible ones.
	/// </summary>
	private ResultExpItem[]					m_UnitExpItemList = new ResultExpItem[MAX_UNIT_NUM];
	private GameObject						m_objReturnButton;
	private GameObject						m_objHomeButton;
	private GameObject						m_objNextButton;
	private CMNUILabel						m_uiReturnButton;
	private CMNUILabel						m_uiHomeButton;
	private CMNUILabel						m_uiNextButton;
	/// <summary>
	/// Index of the row whose bar is animating in EXP mode; it is reset to 0 each time EXP starts
	/// and only moves forward.
	/// </summary>
	private int								m_ItemIndex;

	/// <summary>
	/// The getter is private, and both SetData overloads clear the action. A caller must therefore
	/// set it after SetData for OnClickHome to use it in place of the Home scene change.
	/// </summary>
	public System.Action OnClickHomeAction { private get; set; }

	/// <summary>
	/// Taken from the transID argument or the server data. It picks the return button text, and the
	/// values 2 and 4 take their own branches through the flow.
	/// </summary>
	private int m_TranID;
	/// <summary>
	/// Set when a tap skips the club bar or the row bars. Once set, the SKILL state in Update stops
	/// advancing to REWARD on its own, so the next tap has to drive it.
	/// </summary>
	private bool m_Skip = false;
	private bool m_ConditionDown = false;
	private bool m_ConditionUp = false;

	/// <summary>
	/// A copy of the reward array, so CreateReward can remove each group it has shown and a later
	/// NextResult call moves on to the next group.
	/// </summary>
	private List<ResultItemData> m_ItemList = null;
	/// <summary>
	/// Sends SKILL to FRIEND_WAIT and then to the friend result, but only when the friend data also
	/// has a captain_unit.
	/// </summary>
	private FriendData m_FriendData = null;
	private ResultRewardController m_ResultReward;
	private ResultRewardDialog m_RewardDialog;
	/// <summary>
	/// Created on first use and reused. The rating-error dialog and the area-name dialog share it,
	/// and each sets its own ButtonFunction before opening.
	/// </summary>
	private AppDialog m_Dialog;
	private AppDialog m_LevelUpDialog;
	/// <summary>
	/// m_FuncButton runs on OnClickReturn. m_FuncEnd runs when NextResult or ReStartReward reaches
	/// the end of the reward chain.
	/// </summary>
	private System.Action m_FuncButton;
	private System.Action m_FuncEnd;
	private ResultFriendController m_FriendResult;
	private TutorialManager m_TutorialMng = null;
	/// <summary>
	/// Shown once in the area-name dialog and then nulled, so the dialog does not appear again on
	/// later passes.
	/// </summary>
	private string m_ReleseAreaName;
	private SoundObject m_SoundSeExpget;

	/// <summary>
	/// Snapshot of RuntimeData.Level taken before Update or OnClickScreen overwrites it with the
	/// server level. The club bar and the level-up text use it as the starting level.
	/// </summary>
	private LevelData m_BeforeLevel;

	/// <summary>
	/// param.number picks the row slot that this linked prefab fills.
	/// </summary>
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param ) 
	{
		ResultExpItem item = param.gmo.GetComponent<ResultExpItem>();
		int int_num = param.number;
		m_UnitExpItemList[ int_num ] = item;
	}
	public void ReceiveLinkPrefab_Return( LinkPrefab.SendParam param ) 
	{
		m_objReturnButton = param.gmo;
		m_uiReturnButton = param.gmo.GetComponentInChildren<CMNUILabel>();
	}
	public void ReceiveLinkPrefab_Home( LinkPrefab.SendParam param ) 
	{
		m_objHomeButton = param.gmo;
		m_uiHomeButton = param.gmo.GetComponentInChildren<CMNUILabel>();
	}
	/// <summary>
	/// Gives the next button its default text. The battle SetData overload may later replace it.
	/// </summary>
	public void ReceiveLinkPrefab_Next( LinkPrefab.SendParam param ) 
	{
		m_objNextButton = param.gmo;
		m_uiNextButton = param.gmo.GetComponentInChildren<CMNUILabel>();

		if ( m_uiNextButton != null )
		{
			m_uiNextButton.SafeText( TextData.GetText("Result", 71309) );
		}
	}

	//--------------------------------------------------
	// 戦闘以外
	//--------------------------------------------------
	public void SetData( TeamData team, ResultAfterUnitData[] nextUnits, System.Action func, int exp, int expBonus, ResultItemData[] itemList, int transID, int limitLevel = -1, bool success=false, int mvp = -1, FriendData friend = null)
	{
		// ヘッダー
		SettingWidget( TextData.GetText("Caption", 400700), string.Empty );
		// Non-battle overload. m_ServerData stays as it was, and the rows are matched to units by
		// unit_id.
		OnClickHomeAction = null;
		CaptionWidget caption = WidgetEngine.GetWidget<CaptionWidget>();
		if ( caption != null ) caption.HomeDisable();

		m_FuncButton = func;
		m_TranID = transID;
		m_FriendData = friend;

		// Turns the tap screen on so taps reach OnClickScreen; a tap in the REWARD state turns it
		// off again.
		BoxCollider collider = m_objScreen.GetComponentInChildren<BoxCollider>();
		if ( collider != null ) collider.enabled = true;

		m_uiNotice.SafeText( TextData.GetText("Result", 71300) );
		m_uiExp.SafeText( exp.ToString() );

		if ( m_uiVipExp != null ) 
		{
			m_uiVipExp.SafeText( string.Empty );
		}

		// ぱわーあっぷ情報
		if ( itemList != null ) 
		{
			// When itemList is null, m_ItemList keeps its earlier value.
			m_ItemList = new List<ResultItemData>(itemList);
		}

		m_objSuccess.SafeActive( success );

		// ユニット
		int i = 0;
		int all_num = m_UnitExpItemList != null ? m_UnitExpItemList.Length : 0;
		int unit_num = nextUnits != null ? nextUnits.Length : 0;
		int cnt = 0;
		// For each team slot i, the row data is looked up by unit_id, and matched slots fill rows
		// from 0 upward. For example, if only slots 0 and 2 match, rows 0 and 1 show them, and the
		// mvp test compares against slot index i, not the row. team.unitArray is read up to index
		// all_num - 1, so it needs six entries.
		for ( i = 0; i < all_num; ++i)
		{
			ResultAfterUnitData item = GetResultAfterUnitData(team.unitArray[i], nextUnits);

			if (item == null)
				continue;

			m_UnitExpItemList[cnt].gameObject.SetActive(true);
			m_UnitExpItemList[cnt].SetData(team.unitArray[i], item, i == mvp);
			++cnt;
		}
		// cnt continues from the first loop, hiding the rows that were not filled.
		for ( ; cnt < all_num; ++cnt)
		{
			m_UnitExpItemList[cnt].gameObject.SetActive(false);
		}

		// クラブ経験値 非表示
		if ( m_expClub != null ) 
		{
			m_expClub.gameObject.SafeActive( false );
		}

		// ボタン
		switch ( m_TranID )
		{
			case 0: m_uiReturnButton.SafeText( TextData.GetText("Result", 71302) ); break;	// 予備隊に戻る
			case 1: m_uiReturnButton.SafeText( TextData.GetText("Result", 71303) ); break;	// イベントエリアに戻る
			case 3: m_uiReturnButton.SafeText( TextData.GetText("Result", 71304) ); break;	// ランキングに戻る
			case 2: m_uiReturnButton.SafeText( TextData.GetText("Result", 71305) ); break;	// チュートリアルに戻る
			default: break;
		}
		m_uiHomeButton.SafeText( TextData.GetText("Result", 71306) );	// ベースへ
		// All three buttons stay hidden until NextResult, ReStartReward or the NEXT state shows
		// the ones that apply.
		m_objReturnButton.SafeActive( false );	// ボタン
		m_objHomeButton.SafeActive( false );	// ボタン
		m_objNextButton.SafeActive( false );

		// With no server data set on this instance, RunStart takes the bar-only path.
		StartCoroutine( RunStart() );
	}

	//--------------------------------------------------
	// 戦闘
	//--------------------------------------------------
	public void SetData(
        ResultScene.ResultSeverData _serverData,
        System.Action _func,
        System.Action _funcEnd
    ) {
		m_WidgetConfig.captionNotBack = true;

		// ヘッダー
		SettingWidget( TextData.GetText("Caption", 400700), string.Empty );
		OnClickHomeAction = null;
		CaptionWidget caption = WidgetEngine.GetWidget<CaptionWidget>();
		if ( caption != null ) caption.HomeDisable();

		// m_ItemList is assigned further down, before the club bar setup, because
		// GetFixedRewardNum reads it.
		m_ServerData = _serverData;
		m_FuncButton = _func;
		m_FuncEnd = _funcEnd;
		m_TranID = _serverData.m_TransID;

		// The helper is kept only on a win, so a loss never reaches the friend result.
		if ( _serverData.m_Win == true )
		{
			m_FriendData = _serverData.m_HelperData;
		}
		else
		{
			m_FriendData = null;
		}

		m_ReleseAreaName = _serverData.m_ReleaseAreaName; 

		// Must run before the level-up flow, which replaces RuntimeData.Level with the server
		// value.
		m_BeforeLevel = RuntimeData.Level;

		m_uiNotice.SafeText( TextData.GetText("Result", 71300) );
		m_uiExp.SafeText( _serverData.m_Exp.ToString() );

		// The bonus line appears only when both the base experience and the bonus are positive;
		// otherwise the label is cleared.
		if ( _serverData.m_ExpBonus > 0 && _serverData.m_Exp > 0 )
		{
			m_uiVipExp.SafeText( CMNUtil.StrFormat( TextData.GetText("Result", 72300), new string[]{ string.Format( "{0:#,0}", _serverData.m_ExpBonus.ToString() ) } ));
		}
		else 
		{
			m_uiVipExp.SafeText( string.Empty );
		}

		// ぱわーあっぷ情報
		if ( _serverData.m_RewardArray != null ) 
		{
			m_ItemList = new List<ResultItemData>(_serverData.m_RewardArray);
		}

		m_objSuccess.SafeActive( false );

		// ユニット
		int i = 0;
		int all_num = m_UnitExpItemList != null ? m_UnitExpItemList.Length : 0;
		int unit_num = _serverData.m_NextUnitArray != null ? _serverData.m_NextUnitArray.Length : 0;
		// Battle rows are matched by position rather than unit_id: row i gets team slot i and
		// next-unit entry i. The count is the smaller of the array length and six, so four entries
		// show rows 0 to 3 and hide rows 4 and 5.
		for ( i = 0; i < unit_num && i < all_num; ++i)
		{
			m_UnitExpItemList[i].gameObject.SetActive(true);
			m_UnitExpItemList[i].SetData(_serverData.m_Team.unitArray[i], _serverData.m_NextUnitArray[i], i == _serverData.m_MvpUnit);
			m_UnitExpItemList[i].SetData(_serverData.m_Team.unitArray[i], _serverData.m_NextUnitArray[i], i == _serverData.m_MvpUnit);
		}
		for ( ; i < all_num; ++i )
		{
			m_UnitExpItemList[i].gameObject.SetActive(false);
		}

		// クラブ経験値
		if ( m_expClub != null && m_ServerData.m_UserLevelData != null ) 
		{
			m_expClub.SetData( m_BeforeLevel, m_ServerData.m_UserLevelData, GetFixedRewardNum(), m_ServerData.m_MoneyBonus );
		}
		else
		{
			m_expClub.gameObject.SafeActive( false );
		}

		// ボタン
		switch ( m_TranID )
		{
			case 0: m_uiReturnButton.SafeText( TextData.GetText("Result", 71302) ); break;	// 予備隊に戻る
			case 1: m_uiReturnButton.SafeText( TextData.GetText("Result", 71303) ); break;	// イベントエリアに戻る
			// The room type picks the return text; a room type outside 2 to 6 leaves the text
			// unchanged.
			case 3:
				if ( m_ServerData.m_RoomType == 6 )
				{
					// ランキング１
					m_uiReturnButton.SafeText( TextData.GetText("Result", 71308) );
				}
				if ( m_ServerData.m_RoomType == 3 )
				{
					// エキスパートモード長官
					m_uiReturnButton.SafeText( TextData.GetText("Result", 71307) );
				}
				if ( m_ServerData.m_RoomType == 2 )
				{
					// ランキングバトル
					m_uiReturnButton.SafeText( TextData.GetText("Result", 71304) );
				}
				if ( m_ServerData.m_RoomType == 5 )
				{
					// ランキング成功２
					m_uiReturnButton.SafeText( TextData.GetText("Result", 71310) );
				}
				if ( m_ServerData.m_RoomType == 4 )
				{
					// ランキング成功１
					m_uiReturnButton.SafeText( TextData.GetText("Result", 71311) );

				}
				break;	// ランキングに戻る
			case 2: m_uiReturnButton.SafeText( TextData.GetText("Result", 71305) ); break;	// チュートリアルに戻る
			default: break;
		}
		m_uiHomeButton.SafeText( TextData.GetText("Result", 71306) );	// ベースへ

		if ( m_TranID == 4 )
		{
			m_uiNextButton.SafeText( TextData.GetText("Result", 71306) );	// ベースへ
		}
		else
		{
			m_uiNextButton.SafeText( TextData.GetText("Result", 71309) );	// 次へ
		}

		m_objReturnButton.SafeActive( false );	// ボタン
		m_objHomeButton.SafeActive( false );	// ボタン
		m_objNextButton.SafeActive( false );	// ボタン


		// With room type 2 and no rank data, the animation waits behind a dialog. Closing the
		// dialog calls OnClickDialogCloseRatingDialog, which starts RunStart.
		if ( m_ServerData.m_RoomType == 2 && m_ServerData.m_RankData == null )
		{
			// ランキングガチャ終了中は演出なしでダイアログ表示
			m_uiNextButton.SafeText( TextData.GetText("Result", 71306) );	// ベースへ
			CreateDialogRatingError();
		}
		else
		{
			StartCoroutine( RunStart() );
		}

	}

	//--------------------------------------------------
	// 開始
	//--------------------------------------------------
	public IEnumerator RunStart() 
	{
		// Update has no START case, so nothing moves until the wait below ends.
		SetRunMode( RUN_MODE.START );
	 	 
		yield return new WaitForSeconds(m_IntervalStart);

		// チュートリアルだったり大成功判定用にリザルトを取っていない場合はバーアニメーションだけ行う
		if ( m_ServerData == null || m_ServerData.m_UserLevelData == null )
		{
			if ( m_UnitExpItemList != null ) 
			{
				m_ItemIndex = 0; 
				SetModeItem( ResultExpItem.RUN_MODE.EXP, m_UnitExpItemList[m_ItemIndex] );
			}

			SetRunMode( RUN_MODE.EXP );
		}
		// スキル獲得リザルトだった時はレベルアップ処理から始まる
		else
		{
			SetRunMode( RUN_MODE.LEVEL_EXP );
			SetClubExpMode( ResultClubExp.RUN_MODE.EXP );
		}
   	}

	//--------------------------------------------------
	// スキル獲得
	//--------------------------------------------------
	public IEnumerator StartSkillGet()
	{
		// Reached after Update parks the controller in NONE because a row reported a skill check;
		// after the delay, all active rows and the controller enter SKILL.
		yield return new WaitForSeconds(m_IntervalConditionStart);

		AllSetModeItem( ResultExpItem.RUN_MODE.SKILL );
		SetRunMode( RUN_MODE.SKILL );
	}

	//--------------------------------------------------
	// アップデート
	//--------------------------------------------------
	public void Update() 
	{
		// Each case polls the child animations and moves on when they report WAIT. Taps in
		// OnClickScreen can take the same steps early.
		switch ( m_RunMode ) 
		{
			case RUN_MODE.LEVEL_EXP:
				// Once the club bar finishes, RuntimeData.Level takes the server level, so the
				// level-up check compares against the new value.
				if ( CheckClubExpMode ( ResultClubExp.RUN_MODE.WAIT ) == true )
				{
					if ( m_ServerData != null || m_ServerData.m_UserLevelData != null )
					{
						RuntimeData.Level = m_ServerData.m_UserLevelData;
					}

					// CreateDialogLevelUp reads the old RuntimeData.Stamina before it is replaced.
					// NONE then holds the flow until OnClickDialogLevelUp gets result 2 and
					// restarts the rows.
					if ( m_expClub.CheckLevelUp() == true )
					{
						// レベルアップダイアログ
						CreateDialogLevelUp( RuntimeData.Stamina );
						RuntimeData.Stamina = m_ServerData.m_AfterStaminaData;

						SetRunMode( RUN_MODE.NONE );
						return;
					}

					if ( m_UnitExpItemList != null ) 
					{
						m_ItemIndex = 0; 
						SetModeItem( ResultExpItem.RUN_MODE.EXP, m_UnitExpItemList[m_ItemIndex] );
					}
					
					SetRunMode( RUN_MODE.EXP );
				}
				break;

			case RUN_MODE.EXP:
				// Waits for the current row to finish. Index 5 is the last slot; otherwise the
				// next row starts if it is active. Because shown rows are packed, an inactive next
				// row ends the bars: with three rows, finishing row 2 finds row 3 hidden and goes
				// to SKILL.
				if ( CheckModeItem( ResultExpItem.RUN_MODE.WAIT, m_UnitExpItemList[m_ItemIndex] ) == true )
				{
					if ( m_ItemIndex >= m_UnitExpItemList.Length - 1 )
					{
						// どちらかのキャラがpeakだったらキャラアニメをまつ
						for ( int i = 0; i < m_UnitExpItemList.Length; i++ )
						{
							// Any row reporting a skill check sends the flow through
							// StartSkillGet; otherwise SKILL begins with the rows already in WAIT.
							if ( GetAllCheckSkill() == true )
							{
								SetRunMode( RUN_MODE.NONE );
								StartCoroutine( StartSkillGet() );
								return;
							}
						}
						SetRunMode( RUN_MODE.SKILL );
					}
					else
					{
						// 次の経験値バーが動き出す
						m_ItemIndex++;
						if( m_UnitExpItemList[m_ItemIndex].gameObject.activeSelf == true )
						{
							SetModeItem( ResultExpItem.RUN_MODE.EXP, m_UnitExpItemList[m_ItemIndex] );
						}
						else
						{
							SetRunMode( RUN_MODE.SKILL );
						}
					}
				}
				break;

			case RUN_MODE.SKILL:
				// Passes once every active row is back in WAIT. A friend captain comes first, then
				// transition 2 goes straight to NEXT, and otherwise REWARD follows unless a tap
				// has set m_Skip.
				if ( AllCheckModeItem( ResultExpItem.RUN_MODE.WAIT ) == true )
				{
					if ( m_FriendData != null && m_FriendData.captain_unit != null )
					{
						SetRunMode( RUN_MODE.FRIEND_WAIT );
						return;
					}
					else if ( m_TranID == 2 )
					{
						SetRunMode( RUN_MODE.NEXT );
						return;
					}
					else
					{
						if ( m_Skip == true ) return;

						SetRunMode( RUN_MODE.REWARD );
					}
				}
				break;

			case RUN_MODE.REWARD:
				// TutorialCoroutine moves the state from REWARD to NEXT before its first yield, so
				// this starts it only once. For other transition ids, REWARD waits for a tap.
				if ( m_TranID == 4 )
				{
					StartCoroutine( TutorialCoroutine() );
					return;
				}
				break;

			case RUN_MODE.FRIEND_WAIT:

				// Holds for one second after FRIEND_WAIT begins, unless a tap ends the wait early.
				if ( m_RunModeTime > 1.0f )
				{
					SetRunMode( RUN_MODE.FRIEND );
				}
				break;

			case RUN_MODE.FRIEND:

				break;

			case RUN_MODE.NEXT:

				break;

			default:
				break;
		}
		m_RunModeTime += Time.deltaTime;
	}

	//--------------------------------------------------
	// 状態セット
	//--------------------------------------------------
	private void AllSetModeItem( ResultExpItem.RUN_MODE mode )
	{
		// Hidden rows are skipped, so their runMode is never changed.
		foreach( ResultExpItem item in m_UnitExpItemList )
		{
			if( item.gameObject.activeSelf == false )
			{
				continue;
			}
			item.runMode = mode;
		}
	}
	private void SetModeItem( ResultExpItem.RUN_MODE mode, ResultExpItem item )
	{
		item.runMode = mode;
	}

	//--------------------------------------------------
	// 状態チェック
	//--------------------------------------------------
	private bool AllCheckModeItem( ResultExpItem.RUN_MODE checkMode )
	{
		// Hidden rows are ignored, so with no active rows this returns true.
		foreach( ResultExpItem item in m_UnitExpItemList )
		{
			if( item.gameObject.activeSelf == false )
			{
				continue;
			}
			if( item.runMode != checkMode )
			{
				return ( false );
			}
		}
		return ( true );
	}
	private bool CheckModeItem( ResultExpItem.RUN_MODE checkMode, ResultExpItem item )
	{
		if( item.runMode != checkMode )
		{
			return ( false );
		}

		return ( true );
	}

	//--------------------------------------------------
	// 経験値状態セット
	//--------------------------------------------------
	private void SetClubExpMode( ResultClubExp.RUN_MODE mode )
	{
		m_expClub.runMode = mode;
	}
	private bool CheckClubExpMode( ResultClubExp.RUN_MODE checkMode )
	{
		if ( m_expClub.runMode != checkMode )
		{
			return ( false );
		}

		return ( true );
	}

	//--------------------------------------------------
	// アニメーションを最後に飛ばす
	//--------------------------------------------------
	private void SetBarLast()
	{
		// Jumps every active row's bar to its end and records whether any row reported a DOWN or
		// UP condition.
		foreach( ResultExpItem item in m_UnitExpItemList )
		{
			if( item.gameObject.activeSelf == false )
			{
				continue;
			}

			if ( item.SetBarLast() == CONDITION_TYPE.DOWN )
			{
				m_ConditionDown = true;
			}
			else if ( item.SetBarLast() == CONDITION_TYPE.UP )
			{
				m_ConditionUp = true;
			}
		}
	}

	//--------------------------------------------------
	// 報酬獲得ダイアログ
	//--------------------------------------------------
	private void CreateReward()
	{
		// Shows one reason group per call, checked in the order 1, 4, 5, 6, 7; the first group
		// with any entries wins, and all of its entries are shown together. For example, two
		// reason 1 entries and one reason 5 entry give one FirstClearReward dialog with two items,
		// and the next pass finds the reason 5 entry alone.
		if ( m_ItemList == null ) return;

		List<ItemData>	item_list = new List<ItemData>();
		AppDefine.EResultReasonType	result_reason = AppDefine.EResultReasonType.FirstClearReward;

		// ①初クリア
		foreach ( ResultItemData data in m_ItemList )
		{
			if ( data.reason_id == 1 )
			{
				item_list.Add(data);
				result_reason = AppDefine.EResultReasonType.FirstClearReward;
			}
		}

		// 招待報酬
		if ( item_list.Count == 0 )
		{
			foreach ( ResultItemData data in m_ItemList )
			{
				if ( data.reason_id == 4 )
				{
					item_list.Add(data);
					result_reason = AppDefine.EResultReasonType.MoneyReward;
				}
			}
		}

		// 無料発生報酬
		if ( item_list.Count == 0 )
		{
			foreach ( ResultItemData data in m_ItemList )
			{
				if ( data.reason_id == 5 )
				{
					item_list.Add(data);
					result_reason = AppDefine.EResultReasonType.FreeReward;
				}
			}
		}

		// ランキング報酬
		if ( item_list.Count == 0 )
		{
			foreach ( ResultItemData data in m_ItemList )
			{
				if ( data.reason_id == 6 )
				{
					item_list.Add(data);
					result_reason = AppDefine.EResultReasonType.RatingReward;
				}
			}
		}

		// ランキングポイント到達報酬
		if ( item_list.Count == 0 )
		{
			foreach ( ResultItemData data in m_ServerData.m_RewardArray )
			{
				if ( data.reason_id == 7 )
				{
					item_list.Add(data);
					result_reason = AppDefine.EResultReasonType.PointAttainReward;
				}
			}
		}

		// Free and money rewards use the single-item dialog when one item is found and the
		// multi-item dialog otherwise; the other reasons always use the multi-item dialog.
		if ( result_reason == AppDefine.EResultReasonType.FreeReward ||
			 result_reason == AppDefine.EResultReasonType.MoneyReward )
		{
			// 無料報酬or招待報酬の場合は演出が違う
			// item_listの個数で分ける

			if ( item_list.Count <= 1 )
			{
				CreateSingleRewardDialog( item_list[0], result_reason );
			}
			else
			{
				CreateRewardDialog( item_list.ToArray(), result_reason );
			}
		}
		else
		{
			CreateRewardDialog( item_list.ToArray(), result_reason );
		}

		// 演出できた報酬はリストから削除
		foreach ( ItemData data in item_list )
		{
			m_ItemList.Remove( data as ResultItemData );			
		}
	}

	//--------------------------------------------------
	// ランキングエラー ダイアログ
	//--------------------------------------------------
	private void CreateDialogRatingError()
	{
		// Created lazily; its close button restarts RunStart whatever result it passes.
		if ( m_Dialog == null )
		{
			GameObject panel2d = SceneBase.Instance.Panel2D();
			m_Dialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog", panel2d != null ? panel2d.transform : null );
		}

		if ( m_Dialog != null )
		{
			string title = string.Empty;
			string message = TextData.GetText("Result", 71700);

			m_Dialog.SetData( title, message );
			m_Dialog.SetButtonText( TextData.GetText("System", 10105) );
			m_Dialog.ButtonFunction = OnClickDialogCloseRatingDialog;
			m_Dialog.Open();
		}
	}

	public void OnClickDialogCloseRatingDialog( int _result )
	{
		// 演出開始
		StartCoroutine( RunStart() );
	}

	//--------------------------------------------------
	// アリーナ解放キャラ報酬ダイアログ
	//--------------------------------------------------
	private void CreateAreaNameDialog()
	{
		if ( m_Dialog == null )
		{
			GameObject panel2d = SceneBase.Instance.Panel2D();
			m_Dialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog", panel2d != null ? panel2d.transform : null );
		}

		if ( m_Dialog != null )
		{
			string title = TextData.GetText("Result", 72100);
			string message = CMNUtil.StrFormat( TextData.GetText("Result", 72101), new string[]{ m_ReleseAreaName } );

			m_Dialog.SetData( title, message );
			m_Dialog.SetButtonText( TextData.GetText("System", 10105) );
			m_Dialog.ButtonFunction = OnClickAreaNameDialogClose;
			m_Dialog.Open();
		}
	}

	//--------------------------------------------------
	// アリーナ解放キャラ報酬ダイアログ Close
	//--------------------------------------------------
	public void OnClickAreaNameDialogClose( int _result )
	{
		// Only result 1 resumes the reward chain; any other result leaves the flow where it is.
		if ( _result == 1 )
		{
			StartCoroutine( ReStartReward() );
		}
	}

	//--------------------------------------------------
	// 単品報酬獲得ダイアログ
	//--------------------------------------------------
	private void CreateSingleRewardDialog( ItemData _item, AppDefine.EResultReasonType _reasonType )
	{
		AppScene app = SceneBase.Instance as AppScene;

		// Reused across calls; both reward dialogs report back through OnClickButtonReward.
		if ( m_RewardDialog == null )
		{
			GameObject obj = app.CreateLinkPrefab( "[Dialog]ResultRewardSpecial" );
			m_RewardDialog = obj.GetComponent<ResultRewardDialog>();
		}
		
		if ( m_RewardDialog != null )
		{
			m_RewardDialog.Open();
			m_RewardDialog.BackGround = AppUtil.CreateBackGround( new Color( 0, 0, 0, 0.5f ) );
			m_RewardDialog.SetData( _item, OnClickButtonReward, _reasonType );
		}
	}

	//--------------------------------------------------
	// 複数報酬獲得ダイアログ
	//--------------------------------------------------
	private void CreateRewardDialog( ItemData[] _items, AppDefine.EResultReasonType _reasonType )
	{
		AppScene app = SceneBase.Instance as AppScene;

		if ( m_ResultReward == null )
		{
			GameObject obj = app.CreateLinkPrefab("ResultReward");
			m_ResultReward = obj.GetComponent<ResultRewardController>();
		}
		
		if ( m_ResultReward != null )
		{
			m_ResultReward.Open();
			m_ResultReward.BackGround = AppUtil.CreateBackGround( new Color( 0, 0, 0, 0.5f ) );
			// The last argument is true for non-battle results and for battle wins.
			m_ResultReward.SetData( _items, OnClickButtonReward, _reasonType, m_ServerData == null || m_ServerData.m_Win );
		}
	}
	//--------------------------------------------------
	// 次のリザルトへ
	//--------------------------------------------------
	private bool NextResult()
	{
		// Returns true only when a reward dialog has opened, which tells ReStartReward to wait for
		// that dialog's callback. Reason 2 entries open the menu animation and return false. Other
		// known reasons go to CreateReward. Once nothing is pending, the area-name dialog or the
		// end buttons follow, and m_FuncEnd runs.
		AppScene app = SceneBase.Instance as AppScene;

		List<ItemData> item_list = new List<ItemData>();

		if ( m_ItemList != null )
		{
			foreach ( ResultItemData data in m_ItemList )
			{
				if ( data.reason_id == 2 )
				{
					item_list.Add(data);
				}
			}

			// スキル報酬順番
			if ( item_list.Count > 0)
			{
				app.OpenMenuAnimWait( 4, true, true ); 		
	
				return ( false );
			}

			item_list = new List<ItemData>();
			foreach ( ResultItemData data in m_ItemList )
			{
				if ( data.reason_id == 1 || data.reason_id == 4 || data.reason_id == 5 || data.reason_id == 6 || data.reason_id == 7 )
				{
					item_list.Add(data);
				}
				// Ids 1 to 9 are accepted; any other value is only logged and does not stop the
				// loop.
				if ( data.reason_id < 1 || data.reason_id > 9  )
				{
					CMNDebug.LogError( "想定していないreason_idを受け取りました。 " + data.reason_id  );
				}
			}
			// 初回クリア
			// 招待報酬
			// 無料報酬
			// ラダーリザルト
			if ( item_list.Count > 0 )
			{
				CreateReward();

				return ( true );
			}
		}

		// アリーナ解放 キャラ名ダイアログ
		if ( string.IsNullOrEmpty( m_ReleseAreaName ) == false )
		{
			CreateAreaNameDialog();

			m_ReleseAreaName = null;
		}
		else
		{
			// Transition 2 shows no buttons here; SetRunMode shows them on entering NEXT.
			if ( m_ServerData != null && m_ServerData.m_RoomType == 2 && m_ServerData.m_RankData == null )
			{
				// ランキングガチャ終了中は次へ表示
				m_objNextButton.SafeActive( true );
			}
			else if ( m_TranID == 4)
			{
				// 次へ
				m_objNextButton.SafeActive( true );
			}
			else if ( m_TranID != 2 )
			{
				// ボタン
				m_objReturnButton.SafeActive( true );	
				m_objHomeButton.SafeActive  ( true );	
			}
		}

		if ( m_FuncEnd != null )
		{
			m_FuncEnd();
		}

		return ( false );
	}

	//--------------------------------------------------
	// 状態セット
	//--------------------------------------------------
	private void SetRunMode( RUN_MODE mode )
	{
		// Every mode change resets the timer, so FRIEND_WAIT always measures from its own start.
		m_RunMode		= mode;
		m_RunModeTime	= 0;

		switch ( m_RunMode )
		{
			case RUN_MODE.FRIEND_WAIT:
				break;
			case RUN_MODE.FRIEND:

				// The next button is hidden while the friend result is open. Without friend data,
				// this recurses once straight into NEXT.
				m_objNextButton.SafeActive( false );

				if ( m_FriendData != null )
				{
					OpenResultFriend();
				}
				else
				{
					SetRunMode( RUN_MODE.NEXT );
				}

				break;
			case RUN_MODE.NEXT:

				// チュートリアルの場合はNEXTにいきなりくるので
				if ( m_TranID == 2 )
				{
					// ボタン
					m_objReturnButton.SafeActive( true );	
					m_objHomeButton.SafeActive  ( true );	
				}

				break;
		}
	}

	//--------------------------------------------------
	// フレンドリザルト表示
	//--------------------------------------------------
	private void OpenResultFriend()
	{
		AppScene app = SceneBase.Instance as AppScene;

		if ( m_FriendResult == null )
		{
			GameObject obj = app.CreateLinkPrefab( "ResultFriend" );
			m_FriendResult = obj.GetComponent<ResultFriendController>();
		}
		
		if ( m_FriendResult != null )
		{
			m_FriendResult.Open();
			// When the friend result closes, transition 2 goes to NEXT and any other goes to
			// REWARD, where the reward chain waits for a tap.
			m_FriendResult.SetData( m_FriendData, m_TranID == 2, delegate { if ( m_TranID == 2 ) SetRunMode( RUN_MODE.NEXT ); else SetRunMode( RUN_MODE.REWARD ); } );
		}
	}

	//--------------------------------------------------
	// チュートリアル表示
	//--------------------------------------------------
	private IEnumerator TutorialCoroutine()
	{
		// 強制ステップでスキップされた場合
		if ( m_RunMode == RUN_MODE.EXP )
		{
			SetBarLast();

			if ( m_ConditionDown == true )
			{
				SEPlayer.PlayOneShot("se_060_condition_down", 1.0f);
			}
			AllSetModeItem( ResultExpItem.RUN_MODE.SKILL );
			SetRunMode( RUN_MODE.SKILL );
		}
		else if ( m_RunMode == RUN_MODE.REWARD )
		{
			SetRunMode( RUN_MODE.NEXT );
		}

		// The manager is loaded once and reused; NextResult runs only after the tutorial coroutine
		// ends.
		if ( m_TutorialMng == null ) m_TutorialMng = TutorialManager.Load();
		yield return StartCoroutine( m_TutorialMng.Play( "tutorial_result_1" ) );
		NextResult();
	}


	//--------------------------------------------------
	// 報酬リストから固定報酬を検索
	//--------------------------------------------------
	private int GetFixedRewardNum()
	{
		// Returns the num of the first reason_id 9 entry, or 0 when the list is null or has no
		// such entry.
		if ( m_ItemList == null )
		{
			return 0;
		}

		foreach ( ResultItemData data in m_ItemList )
		{
			if ( data.reason_id ==  9 )
			{
				return data.num;
			}

		}

		return 0;	
	}

	//--------------------------------------------------
	// 初回クリア報酬ダイアログ
	//--------------------------------------------------
	void OnClickButtonReward()
	{
		StartCoroutine( ReStartReward() );
	}

	//--------------------------------------------------
	// リザルト再開
	//--------------------------------------------------
	private IEnumerator ReStartReward()
	{
		// After a short pause, the chain continues. If NextResult opened another reward dialog,
		// this run stops and that dialog's callback starts a new one.
		yield return new WaitForSeconds(0.3f);

		// 次のリザルトへ
		if ( NextResult() ) yield break;

		// アリーナ解放 キャラ名ダイアログ
		if ( string.IsNullOrEmpty( m_ReleseAreaName ) == false )
		{
			CreateAreaNameDialog();

			m_ReleseAreaName = null;
		}

		// 次へ
		if ( m_ServerData != null && m_ServerData.m_RoomType == 2 && m_ServerData.m_RankData == null )
		{
			// ランキングガチャ終了中は次へ表示
			m_objNextButton.SafeActive( true );
		}
		else if ( m_TranID == 4)
		{
			// 次へ
			m_objNextButton.SafeActive( true );
		}
		else
		{
			// ボタン
			m_objReturnButton.SafeActive( true );	
			m_objHomeButton.SafeActive  ( true );	
		}


		if ( m_FuncEnd != null )
		{
			m_FuncEnd();
		}

		SetRunMode( RUN_MODE.NEXT );
	}

	//--------------------------------------------------
	// レベルアップダイアログ
	//--------------------------------------------------
	private void CreateDialogLevelUp(StaminaData _beforeStamina)
	{
		// Used only on the battle path, since the text reads m_BeforeLevel and m_ServerData.
		if ( m_LevelUpDialog == null )
		{
			GameObject panel2d = SceneBase.Instance.Panel2D();
			m_LevelUpDialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog", panel2d != null ? panel2d.transform : null ); 
		}
		
		if ( m_LevelUpDialog != null )
		{
			string title = TextData.GetText("Result", 72200);
			string message = TextData.GetText("Result", 72201);
			message += "\n" + TextData.GetText("Result", 72202);
			string reward = CMNUtil.StrFormat( TextData.GetText("Result", 72203), new string[]{ m_BeforeLevel.level.ToString(), m_ServerData.m_UserLevelData.level.ToString() } );
			reward += "\n" + CMNUtil.StrFormat( TextData.GetText("Result", 72205), new string[]{ _beforeStamina.stamina_max.ToString(), m_ServerData.m_AfterStaminaData.stamina_max.ToString() } );

			// A line for the friend limit is added only when the level data marks a friend-frame
			// change.
			if ( m_ServerData.m_UserLevelData.is_friend_frame == true )
			{
				reward += "\n" + CMNUtil.StrFormat( TextData.GetText("Result", 72204), new string[]{ m_ServerData.m_UserLevelData.before_friend_num.ToString(), m_ServerData.m_UserLevelData.after_friend_num.ToString() } );
			}

			m_LevelUpDialog.SetData( title, message, reward );
			m_LevelUpDialog.SetButtonText( TextData.GetText("System", 10105) );
			m_LevelUpDialog.ButtonFunction = OnClickDialogLevelUp;
			m_LevelUpDialog.Open();
		}
	}

	public void OnClickDialogLevelUp( int _result )
	{
		// Only result 2 restarts the rows from row 0; any other result leaves the controller
		// parked in NONE.
		if ( _result == 2 )
		{
			if ( m_UnitExpItemList != null ) 
			{
				m_ItemIndex = 0; 
				SetModeItem( ResultExpItem.RUN_MODE.EXP, m_UnitExpItemList[m_ItemIndex] );
			}
			
			SetRunMode( RUN_MODE.EXP );
		}
	}

	//--------------------------------------------------
	// ResultAfterUnitDataを取得
	//--------------------------------------------------
	private ResultAfterUnitData GetResultAfterUnitData( UnitData unit, ResultAfterUnitData[] nextUnits )
	{
		// Returns the first entry whose unit_id matches, skipping null entries; it returns null
		// when either argument is null or nothing matches.
		if (unit == null || nextUnits == null)
			return null;

		foreach( ResultAfterUnitData d in nextUnits )
		{
			if ( d == null )
				continue;
			
			if ( unit.unit_id == d.unit_id )
			{
				return ( d );
			}
		}
		
		return ( null );
	}

	//--------------------------------------------------
	// 経験値の変動を検索
	//--------------------------------------------------
	private bool GetAllCheckCondition()
	{
		// Checks every row, hidden ones included, and returns true on the first one whose
		// condition is not NONE.
		if ( m_UnitExpItemList == null ) return false;

		for ( int i = 0; i < m_UnitExpItemList.Length; i++ )
		{
			if ( m_UnitExpItemList[i].GetCheckCondition() != CONDITION_TYPE.NONE )
			{
				return ( true );
			}
		}

		return ( false );
	}

	//--------------------------------------------------
	// pickupキャラの検索
	//--------------------------------------------------
	private bool GetAllCheckSkill()
	{
		// Checks every row, hidden ones included, and returns true on the first one that reports a
		// skill check.
		if ( m_UnitExpItemList == null ) return false;

		for ( int i = 0; i < m_UnitExpItemList.Length; i++ )
		{
			if ( m_UnitExpItemList[i].GetCheckSkill() == true )
			{
				return ( true );
			}
		}

		return ( false );
	}

	//--------------------------------------------------
	// 閉じる
	//--------------------------------------------------
	public void OnClickReturn()
	{
		if ( m_FuncButton != null ) m_FuncButton();
	}

	//--------------------------------------------------
	// ホーム
	//--------------------------------------------------
	public void OnClickHome()
	{
		// An action set by the caller replaces the default change to the Home scene.
		if (OnClickHomeAction != null)
		{
			OnClickHomeAction();
			return;
		}

		AppScene app = SceneBase.Instance as AppScene;
		app.ChangeScene( "Home", null, true, true );
	}


	//--------------------------------------------------
	// 次へ
	//--------------------------------------------------
	public void OnClickNext()
	{
		// Goes to Home for transition 4 or for room type 2 without rank data; otherwise the click
		// does nothing.
		if ( m_TranID == 4 )
		{
			AppScene app = SceneBase.Instance as AppScene;
			app.ChangeScene( "Home", null, true, true );
		}
		else if ( m_ServerData.m_RoomType == 2 && m_ServerData.m_RankData == null )
		{
			AppScene app = SceneBase.Instance as AppScene;
			app.ChangeScene( "Home", null, true, true );
		}
	}

	//--------------------------------------------------
	// クリックスクリーン
	//--------------------------------------------------
	public void OnClickScreen()
	{
		// A tap finishes the current animation and takes the step Update would take next. The
		// NONE, START, FRIEND and NEXT states ignore taps.
		BoxCollider collider = m_objScreen.GetComponentInChildren<BoxCollider>();

		switch ( m_RunMode )
		{
			// Finishes the club bar at once and then follows the same level-up or row-start steps
			// as Update, also setting m_Skip.
			case RUN_MODE.LEVEL_EXP:

				// バーアニメスキャップ
				m_expClub.SetBarLast();

				if ( m_ServerData != null || m_ServerData.m_UserLevelData != null )
				{
					RuntimeData.Level = m_ServerData.m_UserLevelData;
				}

				m_Skip = true;

				if ( m_expClub.CheckLevelUp() == true )
				{
					// レベルアップダイアログ
					CreateDialogLevelUp( RuntimeData.Stamina );
					RuntimeData.Stamina = m_ServerData.m_AfterStaminaData;

					SetRunMode( RUN_MODE.NONE );
					return;
				}

				if ( m_UnitExpItemList != null ) 
				{
					m_ItemIndex = 0; 
					SetModeItem( ResultExpItem.RUN_MODE.EXP, m_UnitExpItemList[m_ItemIndex] );
				}
				
				SetRunMode( RUN_MODE.EXP );

				break;

			// Finishes all row bars at once and then skips the SKILL wait, unless a row reports a
			// skill check, in which case the rows still play SKILL.
			case RUN_MODE.EXP:
				
				// バーアニメスキャップ
				SetBarLast();

				if ( m_ConditionDown == true )
				{
					SEPlayer.PlayOneShot("se_060_condition_down", 1.0f);
				}

				m_Skip = true;

				// プラスマイナスキャラがいるときはそのアニメを終わるまで待つ
				if ( GetAllCheckSkill() == true )
				{
					AllSetModeItem( ResultExpItem.RUN_MODE.SKILL );
					SetRunMode( RUN_MODE.SKILL );
					return;
				}
				if ( m_FriendData != null && m_FriendData.captain_unit != null )
				{
					SetRunMode( RUN_MODE.FRIEND_WAIT );
				}
				else if ( m_TranID == 4)
				{
					StartCoroutine( TutorialCoroutine() );
				}
				else
				{
					NextResult();
					SetRunMode( RUN_MODE.NEXT );
				}

				break;

			// Skips waiting for the skill animations and runs the reward chain directly.
			case RUN_MODE.SKILL:

				if ( m_TranID == 4)
				{
					StartCoroutine( TutorialCoroutine() );
				}
				else
				{
					NextResult();
					SetRunMode( RUN_MODE.NEXT );
				}
				break;

			case RUN_MODE.FRIEND_WAIT:

				SetRunMode ( RUN_MODE.FRIEND );


				break;

			// After the reward chain starts, the tap collider is turned off, so no later tap
			// reaches this method.
			case RUN_MODE.REWARD:

				if ( m_TranID == 4)
				{
					StartCoroutine( TutorialCoroutine() );
				}
				else
				{
					NextResult();
					SetRunMode( RUN_MODE.NEXT );

					if ( collider != null ) collider.enabled = false;
				}
				break;
		}
	}

}
