/*
 * Runs the battle screen's UI layer as a scene singleton, so the rest of the battle code reaches
 * it through static wrappers that go via Instance. Initialize opens the main gadget, the
 * shot-power gadget, both team widgets and one total-damage widget per team and field slot, and
 * most later calls just forward to those objects. Cosmo (fighting-spirit) flights are built from
 * three control points, converted from the unit camera into the UI camera's world space and moved
 * by a Bezier component added to a spawned effect. The retire, menu, NPC-switch and raid-escape
 * dialogs lock input and drop the BGM to 30 percent when they open; their callbacks either restore
 * both or change the battle phase. Auto-battle is a two-stage flag: a preserved choice that only
 * takes effect when SetAutoBattleInfo copies it into the current flag.
 */
using UnityEngine;
using ElveVia;
using Battle;
using System.Collections;
using System;
using System.Collections.Generic;
using Cosmicball;

/// <summary>
/// Every static member reaches its state through the inherited Instance, and most also dereference
/// gadget fields that stay null until Initialize has run.
/// </summary>
public class BattleUiManager : CMNBehaviour<BattleUiManager> {

	/// <summary>
	/// メニューのボタン(OnClickButtonMenuControllerの値)
	/// </summary>
	public enum MenuController
	{
		/// <summary>
		/// The values equal the AppDialog button constants, so a menu result can be compared
		/// directly with AppDialog.YES, as OnClickButtonMenuController does.
		/// </summary>
		CANCEL = AppDialog.NO,		// 戻る
		RETREAT = AppDialog.YES,	// 降参する
	}

	/// <summary>
	/// CheckLongPressUnit compares Time.time only against the stored press start, so this zero
	/// threshold adds no delay.
	/// </summary>
	private const float LONG_PRESS_TIME = 0f;	// ユニット情報メニュー開くまで押し続ける時間
	/// <summary>
	/// SetPositionTotalDamage subtracts this from the head-nub height, which places the widget
	/// slightly below the head point.
	/// </summary>
	private const float HEAD_OFFSET_Y = 0.2f;	// ユニットの頭オフセットY軸
	
	// Battleシーンへの参照
	[SerializeField]
	[DisplayName("BattleScene")]
	private BattleScene m_BattleScene;

	// BattleManagerへの参照
	[SerializeField]
	[DisplayName("BattleManager")]
	private BattleManager m_BattleManager;
	
	// 2Dカメラへの参照
	private Camera	m_UiCamera;
	// 初期化完了
	private bool	m_InitializeEnable = false;
	// ダメージ描画完了
	private bool	m_ViewEnable = false;
	// 操作しているUnit
	private BattleUnit m_CtrlSpecialUnit;
	// ヘルプテキストの重複チェック
	private bool m_HelpTextSameCheck = false;
	// 長押しのフレーム
	private float m_LongPressUnitTime = 0;

	// 自動対戦有無(現在)
	private bool m_AutoBattleCurrent = false;
	// 自動対戦有無(フェーズ保留)
	private bool m_AutoBattlePreserve = false;	

	// ステージミッション情報の有無
	private bool m_ExistStageMission;
	
	/// <summary>
	/// Applied in the power gadget's local space after it has been placed over the panel; OpenPower
	/// flips the sign of X according to the panel number.
	/// </summary>
	[DisplayName("ショット予想のオフセット位置X")]
	[SerializeField]
	private float m_ShotExpectOffsetPosX = 150f;
	[DisplayName("ショット予想のオフセット位置Y")]
	[SerializeField]
	private float m_ShotExpectOffsetPosY = 50f;
	/// <summary>
	/// Applied in the special-info widget's local space; OpenSpecialDialog flips the sign of X
	/// according to which side of the 2D origin the unit is on.
	/// </summary>
	[DisplayName("Unit必殺技情報のオフセット位置X")]
	[SerializeField]
	private float m_SpecialInfoOffsetPosX = 150f;
	[DisplayName("Unit必殺技情報のオフセット位置Y")]
	[SerializeField]
	private float m_SpecialInfoOffsetPosY = 100f;
	/// <summary>
	/// Passed to SoundPlayer.StopBgm when a retire is confirmed, in the retire dialog and in the
	/// NPC-switch dialog.
	/// </summary>
	[DisplayName("フェードアウトにかかる時間(秒)")]
	[SerializeField]
	private float m_FadeOutTime = 1f;

	// ダメージポップアップ関連
	private List<DamagePopup> m_UnusedDamageList = new List<DamagePopup>();
	/// <summary>
	/// Together with m_UnusedDamageList this forms a pool: GetDamageList moves a popup in here, and
	/// the popup's finish callback moves it back to the unused list for reuse.
	/// </summary>
	private List<DamagePopup> m_DamageList = new List<DamagePopup>();

	// コスモ投下可能
	private Battle.InjectState[] m_MyInjectStateList = new Battle.InjectState[BattleConst.OF_FIELD_ID_NUM];

	// チームユニットのウィジェット
	private BattleTeamUnitWidget[] m_CtrlTeamUnit = new BattleTeamUnitWidget[BattleConst.TEAM_NUM];
	
	/// <summary>
	/// Assigned by Initialize from BattleScene.OpenMainUI; most static wrappers forward to it
	/// without a null check, SetSkillButtonStatus being the exception.
	/// </summary>
	[NonSerialized]
	public BattleMainGadgetController	m_CtrlMain;		// 基本ウィジェット
	[NonSerialized]
	public BattlePowerGadgetController m_CtrlPower;	// 投球ゲージのウィジェット
	[NonSerialized]
	public BattleHelpTextGadgetController m_CtrlHelpText;				// 戦闘ログのウィジェット

	/// <summary>
	/// Indexed [team key, field slot], with unit.M_UnitNo used as the slot; Initialize fills all
	/// TEAM_NUM × OF_FIELD_ID_NUM cells.
	/// </summary>
	[NonSerialized]
	public BattleTotalDamageGadgetController[,]	m_CtrlTotalDamageList;			// TotalDamageの合計ウィジェット

	/// <summary>
	/// Replaced each time OpenSpecialDialog shows a different unit; m_CtrlSpecialUnit records the
	/// unit it currently shows.
	/// </summary>
	private BattleSpecialDialogController		m_CtrlSpecial;		// Unit SPスキル情報ウィジェット
	
	/// <summary>
	/// Holds the value CreateDialog returns, which is the shared m_DialogL, so closing it through
	/// CloseMenuUI closes that same dialog.
	/// </summary>
	private WindowBase			m_CtrlMenuDialog;		// 降参ダイアログ

    /// <summary>
    /// Created on first use and then reused for every retire prompt; its text and button callback
    /// are reset on each open.
    /// </summary>
    private AppDialog           m_DialogL;              // 降参 Lスモールダイアログ
	/// <summary>
	/// Created on first use; CreateDialogRetire shows it instead of the retire prompt while turnNum
	/// is below MULTI_RETIRE_OK_TURN.
	/// </summary>
	private AppDialog			m_RetireLimitDialog;	// 降参制限ダイアログ
	/// <summary>
	/// Only a value above zero takes effect: it replaces the caution line of the retire dialog.
	/// </summary>
	private int					m_EventRetireTextId;	// 降参時に表示するイベント演出テキストのID

    /// <summary>
    /// Stays null until ReceiveLinkPrefabBattleRetireDialog assigns it; while it is null,
    /// CreateMenuDialog does nothing for stage-mission battles.
    /// </summary>
    private BattleMenuController m_MenuController;       // メニューコントローラー

	/// <summary>
	/// Created once with its YES/NO callback bound; later opens only re-enable the buttons and show
	/// it again.
	/// </summary>
	private AppDialog			m_SwitchToNpcDialog;	// NPC戦へ移行する確認ダイアログ

	// Unitのスキル状態
	private int[, ,] m_activateSkillData;
	
	#region プロパティ

	/// <summary>
	/// The current flag changes only in SetAutoBattleInfo, while the preserved flag changes
	/// whenever the player toggles the setting.
	/// </summary>
	public static bool isAutoBattleCurrent { get { return Instance.m_AutoBattleCurrent; } }
	public static bool isAutoBattlePreserve { get { return Instance.m_AutoBattlePreserve; } }
	public static bool existStageMission { get { return Instance.m_ExistStageMission; } }
	public static bool cosmoIsFlying { get { return Instance.m_CtrlMain.cosmoIsFlying; } }
	public static Camera uiCamera { get { return Instance.m_UiCamera; } }
	public static Battle.InjectState[] myInjectStateList { get { return Instance.m_MyInjectStateList; } }
	/// <summary>
	/// True while either the retire dialog or the menu controller is in the middle of closing; a
	/// dialog that was never created counts as not closing.
	/// </summary>
	public static bool isClosingMenuUI { get { return ( Instance.m_CtrlMenuDialog != null && Instance.m_CtrlMenuDialog.IsClosing ) || ( Instance.m_MenuController != null && Instance.m_MenuController.IsClosing ); } }

	#endregion プロパティ
	

	// レタントイベント用の降参テキストのID設定
	public static void SetEventRetireTextId(int text_id)
	{
		// Read by CreateDialogRetire, which swaps in this text only when the id is greater than
		// zero.
		Instance.m_EventRetireTextId = text_id;
	}

	/**
	 *ManPower値取得
	 *	@param	_teamKey	取得するチームのキー
	 * */
	public static int GetCosmoValue( int _teamKey )
	{
		// Key 0 reads the left gauge and key 1 the right one; any other key, for example 2, logs
		// an error and yields 0.
		switch( _teamKey ){
			case 0:
				return Instance.m_CtrlMain.fightingSpiritLeft;
			case 1:
				return Instance.m_CtrlMain.fightingSpiritRight;
			default:
				BattleDebug.LogError("Invalid team key: " + _teamKey);
				return 0;
		}
	}

	// リンクプレハブ 演出中断ダイアログ受け取り
	public void ReceiveLinkPrefabBattleRetireDialog( LinkPrefab.SendParam param )
	{
		// Takes the first BattleMenuController under the linked prefab and hides it at once;
		// CreateMenuDialog opens it later.
		m_MenuController = param.gmo.GetComponentInChildren<BattleMenuController>();

		m_MenuController.gameObject.SafeActive( false );
	}


	// 指定チームのマンパワーを表示しているUI上の座標を取得 ( ワールド座標 )
	public static Vector3 GetFightingSpiritGaugePosition( int teamKey )
	{
		// The returned point also serves as the end point of cosmo flights in SetFightingSpirit
		// and AddDropItemCoroutine.
		return Instance.m_CtrlMain.GetFightingSpiritGaugePosition( teamKey );
	}

	public static Transform btnTurnTf
	{
		get
		{
			return Instance.m_CtrlMain.btnTurnTf;
		}
	}

	public static Transform skillButoonTf
	{
		get
		{
			return Instance.m_CtrlMain.skillButoonTf;
		}
	}

	#region メソッド
	/**
	 * 初期化
	 * */
	public void Initialize() 
	{
		// uiカメラ
		m_UiCamera = TransformExtension.FindName(transform, "UI Camera").camera;

		// ゲーム画面ゲージQA180
		m_CtrlMain = this.m_BattleScene.OpenMainUI() as BattleMainGadgetController;

		// 投球ゲージ引張
		m_CtrlPower = this.m_BattleScene.OpenPowerUI() as BattlePowerGadgetController;

		// チームゲージ/セットアップ画面（オートバトル・パネル効果表示・必殺技表示ボタン）
		m_CtrlTeamUnit[BattleConst.ATK_TEAM_KEY] = this.m_BattleScene.OpenTeamUnitUI(BattleConst.ATK_TEAM_KEY) as BattleTeamUnitWidget;
		// Both team widgets are stored by team key, so CloseMainUI, OpenMainUI and the drawer
		// methods can address them by ATK_TEAM_KEY and DEF_TEAM_KEY.
		m_CtrlTeamUnit[BattleConst.DEF_TEAM_KEY] = this.m_BattleScene.OpenTeamUnitUI(BattleConst.DEF_TEAM_KEY) as BattleTeamUnitWidget;

		// mp合計Widget
		m_CtrlTotalDamageList = new BattleTotalDamageGadgetController[BattleConst.TEAM_NUM, BattleConst.OF_FIELD_ID_NUM];
		for( int i = 0; i < BattleConst.TEAM_NUM; i++ )
		{
			for( int j = 0; j < BattleConst.OF_FIELD_ID_NUM; j++ )
			{
				// Each widget comes back inactive from CreateTotalDamage and stays hidden until
				// ViewTotalDamage or OpenMainUI opens it.
				m_CtrlTotalDamageList[i,j] = CreateTotalDamage();
			}
		}

		// 初期化完了
		m_InitializeEnable = true;
	}
	
	/**
	 * バトルメイン更新関数。
	 * */
	public void Update() 
	{
		// This is Unity's per-frame Update; it does nothing until Initialize sets the flag, and it
		// skips the frame while a BattlePolling request is in flight.
		if( m_InitializeEnable == false ) 
		{
			return;
		}
		if( BattlePolling.isRequesting )
			return;

		// Maintains only m_HelpTextSameCheck. The flag is cleared when a valid command exists,
		// during defense, or outside input phases. It is set once during an attack operation
		// assigned to the ATK team when the ball order is too short or invalid.
		if ( BattlePhase.IsInputtablePhase )
		{
			if ( BattleInput.IsValidCommandInput ) {
				m_HelpTextSameCheck = false;
			}
			else if ( BattlePhase.GetAssignedPhaseTeamKey( BattlePhase.Type.ATK_OPERATION ) == BattleConst.ATK_TEAM_KEY )
			{
				// "1 <" means the ball order needs at least two entries and must also be valid
				// before the check is cleared.
				if ( 1 < BattleBallSequence.M_Order.Count && BattleBallSequence.OrderIsValid )
				{
					m_HelpTextSameCheck = false;
				}
				else if ( m_HelpTextSameCheck == false )
				{
					m_HelpTextSameCheck = true;
				}
			}
			else 
			{
				// 守備では毎フレームチェックしない
				m_HelpTextSameCheck = false;
			}
		}
		else 
		{
			m_HelpTextSameCheck = false;
		}
	}


	// 自動対戦情報切り替え
	public static void SwitchAutoBattleInfo( bool isChecked )
	{
		Instance.PreserveAutoBattleInfo( isChecked );
	}


	// ゲームスピード変更
	public static void SetPlaySpeedButtonEnable( bool enable )
	{
		Instance.m_CtrlMain.SetPlaySpeedButtonEnable( enable );
	}


	// 自動対戦情報の保留
	public void PreserveAutoBattleInfo( bool _autoBattle )
	{
		// The choice is stored every time. Turning auto-battle off stops here, so the current flag
		// keeps its old value until SetAutoBattleInfo runs elsewhere. Turning it on during ATK or
		// DEF operation applies at once: pending input is undone, undelivered cosmo is collected,
		// the gauge is redrawn, the flag is copied and the auto turn is started.
		m_AutoBattlePreserve = _autoBattle;

		// オフの場合は何もしない
		if( _autoBattle == false )
			return;

		// 実行中のフェーズが攻撃準備か守備準備でない場合は何もしない
		if( BattlePhase.NowPhase != BattlePhase.Type.ATK_OPERATION && BattlePhase.NowPhase != BattlePhase.Type.DEF_OPERATION )
			return;

		// 攻撃準備
		if( BattlePhase.NowPhase == BattlePhase.Type.ATK_OPERATION )
		{
			// クリアしてタッチしたユニットを未選択状態にする
			BattleBallSequence.ClearOrder();
			// During attack preparation, clearing the ball order and the last touched unit leaves
			// no half-built order for the automatic turn to inherit.
			BattleInput.SetLastTouchOpUnit( null, BattleConst.ATK_TEAM_KEY, 0 );
		}

		// 守備準備
		if( BattlePhase.NowPhase == BattlePhase.Type.DEF_OPERATION )
		{
			// During defense preparation, the ATK team's units are returned before the automatic
			// turn runs, even though the phase is DEF_OPERATION.
			BattleInput.ReturnAllUnit( BattleConst.ATK_TEAM_KEY );
		}

		// 送られていないコスモを集める
		m_CtrlMain.CollectInjectedCosmo();

		// ゲージ更新
		BattleInput.UpdateFsGauge();

		// 自動対戦を設定
		SetAutoBattleInfo();
		
		// 自動対戦実行
		BattleManager.ProceedAutoBattle( BattlePhase.NowPhase );
	}

	// コスモ返却
	public static void ReturnCosmo(BattleUnit unit)
	{
		Instance.m_CtrlMain.ReturnCosmo(unit);
	}

	// 自動対戦情報設定
	public static void SetAutoBattleInfo()
	{
		// This is the only point where a preserved auto-battle choice becomes the current one.
		Instance.m_AutoBattleCurrent = Instance.m_AutoBattlePreserve;
	}

	
	//オート戦闘を即切り替える
	public static void SetAutoBattleImmedialety( bool active ){
		Instance.m_CtrlMain.SetAutoBattleImmedialety(active);
	}


	/**
	 * 決定ボタンと力の入り具合、合計ダメージの付け方関数。
	 * */
	public static void SetUiOnOff( bool decideButton, bool powerStatus, bool totalDamage ) 
	{

		// The decide button is always forwarded with a second argument of true; total-damage
		// visibility goes through ViewTotalDamage, which ignores a repeated state.
		Instance.m_CtrlMain.ViewDecide( decideButton, true );
		ViewTotalDamage( totalDamage );
	}


	/**
	 * ゲージ入力可能かを設定
	 * */
	public static void SetCosmoGaugeEnable( int teamKey, bool enable )
	{
		Instance.m_CtrlMain.SetCosmoGaugeEnable( teamKey, enable );
	}

	/**
	  * コスモ投下可能NGコード一覧を更新。
	 * */
	public static void UpdateCosmoInjectStateList( int teamKey )
	{
		Battle.InjectState[] list = new Battle.InjectState[BattleConst.OF_FIELD_ID_NUM];

		// Outside ATK or DEF operation it logs and returns, so the stored list and the drag items
		// are left untouched.
		if ( BattlePhase.NowPhase != BattlePhase.Type.ATK_OPERATION && BattlePhase.NowPhase != BattlePhase.Type.DEF_OPERATION )
		{
			BattleDebug.LogError( "UpdateCosmoInjectStateList is called at " + BattlePhase.NowPhase );
			for( int i = 0; i < BattleConst.OF_FIELD_ID_NUM; i++ )
			{
				list[i] = Battle.InjectState.NG_UNKNOWN;
			}
			return;
		}

		// Each slot takes the first reason that applies, in this order: removed, out of field,
		// sealed or skill unusable, then the skill's timing, shooter and cost checks. A slot whose
		// skill data is missing keeps NG_UNKNOWN.
		BattleUnit[] unitList = BattleManager.GetUnitList( teamKey );
		BattleSpecialSkillData data = null;
		for ( int i = 0; i < BattleConst.OF_FIELD_ID_NUM; i++ )
		{
			list[i] = Battle.InjectState.NG_UNKNOWN;
			if ( unitList[i].removed )
			{
				list[i] = Battle.InjectState.NG_REMOVED_UNIT;
			}
			else if ( unitList[i].infield == false )
			{
				list[i] = Battle.InjectState.NG_OUTFIELD;
			}
			else if ( unitList[i].IsStatus( Battle.Status.Type.SEAL ) || unitList[i].IsStatus( Battle.Status.Type.UNUSABLE_SKILL ) )
			{
				list[i] = Battle.InjectState.NG_SEAL_STATUS;
			}
			else
			{
				// Skill data is looked up with the first entry of specialSkillLevel.
				data = BattleSpecialSkill.GetSkillData( unitList[i].specialSkillId, unitList[i].specialSkillLevel[0] );
				if ( data == null ) { continue; }
				
				if ( BattlePhase.NowPhase == BattlePhase.Type.ATK_OPERATION )
				{
					// Attack operation accepts only skills with activate_timing 5, and defense
					// operation only those with timing 1; other timings get NG_PHASE_DISAGREE.
					if ( data.activate_timing != 5 ) 
					{ 
						list[i] = Battle.InjectState.NG_PHASE_DISAGREE; 
						continue; 
					}
					
					// Only the slot equal to the second-to-last ball-order entry counts as the
					// shooter. For example, the order [3, 1, 4] lets only slot 1 pass; with fewer
					// than two entries, every slot gets NG_NOT_SHOOTER.
					if ( BattleBallSequence.M_Order.Count < 2 || ( 2 <= BattleBallSequence.M_Order.Count && BattleBallSequence.M_Order[BattleBallSequence.M_Order.Count - 2] != i ) ) 
					{ 
						list[i] = Battle.InjectState.NG_NOT_SHOOTER; 
						continue; 
					}
				}
				
				if ( BattlePhase.NowPhase == BattlePhase.Type.DEF_OPERATION && data.activate_timing != 1 )
				{
					list[i] = Battle.InjectState.NG_PHASE_DISAGREE;
				}
				else if ( BattleInput.turnStartFsValue + BattleInput.RentalFsValue() - data.need_fs_value < 100 * BattleConst.FS_POINT_MIN ) 
				{
					list[i] = Battle.InjectState.NG_COSMO_SHORTAGE;
				}
				else 
				{
					list[i] = Battle.InjectState.OK;
				}
			}
		}

		// Only the ATK team's result is kept for myInjectStateList and
		// ChangeTotalDamageSpecialSkill; for any team, cosmo dragging is enabled afterwards.
		if ( teamKey == BattleConst.ATK_TEAM_KEY )
		{
			Instance.m_MyInjectStateList = list;
		}

		EnableCosmoDragItem( true );
	}

	// スコアを設定
	public static void SetScore( int scoreLeft, int scoreRight )
	{
		Instance.m_CtrlMain.scoreLeft = scoreLeft;
		Instance.m_CtrlMain.scoreRight = scoreRight;
	}


	/**
	 * すくうスコア取得。
	 * */
	public static int GetScoreLeft()
	{
		return Instance.m_CtrlMain.scoreLeft;
	}


	/**
	 * とすかスコア取得。
	 * */
	public static int GetScoreRight()
	{
		return Instance.m_CtrlMain.scoreRight;
	}


	/**
	 * 攻撃・守備ボールの選択ON / OFF。
	 * */
	public static void SetBall( bool leftBallEnable )
	{
		Instance.m_CtrlMain.SetBall( leftBallEnable );
	}

	/**
	 * ターン数を設定。
	 * */
	public static void SetTurn( int turnNo ) 
	{
		Instance.m_CtrlMain.SetTurn( turnNo );		
	}

	// ドロップアイテム追加
	public static void AddDropItem( int no, int dropUnitNo, Vector3 startPos )
	{
		// 一応ドロップアイテムが登場したUnitの記録にもいれておく
		RuntimeData.BattleDropItemUnitList.Add( dropUnitNo );

		// An exact Vector3.zero start adds the item at once with no flight or sound; any other
		// start runs the animated coroutine.
		if ( startPos == Vector3.zero )
		{
			Instance.m_CtrlMain.AddDropItem( no );
			return;
		}

		Instance.StartCoroutine( Instance.AddDropItemCoroutine( no, startPos ) );
	}

	// ドロップアイテム追加演出
	private IEnumerator AddDropItemCoroutine( int no, Vector3 startPos )
	{
		// 効果音
		SEPlayer.Play( ( no >= 2 ) ? "se_048_battle_item_drop_rare" : "se_047_battle_item_drop_normal", 1, 1, false );

		// The coroutine waits (2.3 + 0.6) / DefaultGameSpeed seconds, for example 2.9 s at speed
		// 1, before playing the burst and adding the item. Item number 2 or higher picks the rare
		// drop sound.
		float delay = 2.3f;

		// 攻撃側のマンパワーが増えるモーション開始
		// デフォルト時設計に1秒かかる( これ以下なら1回ごとにanimation.Playなしで再生される )
		float takeSec = 0.6f;

		
		// ドロップ元、マンパワーゲージ、ドロップアイテムを制御するコントローラのワールド座標を取得して3点制御
		Vector3[] ptList = new Vector3[BattleConst.CONTROL_POINT_NUM];
		// The start point maps the drop's world position through the unit camera into screen
		// space, then through the UI camera into UI world space; the middle point is the ATK gauge
		// and the end point is the drop-item slot.
		ptList[BattleConst.CTRL_PT_START]	= m_UiCamera.ScreenToWorldPoint( BattleCameraManager.unitCamera.WorldToScreenPoint( startPos ) );
		ptList[BattleConst.CTRL_PT_MIDDLE]	= m_CtrlMain.GetFightingSpiritGaugePosition( BattleConst.ATK_TEAM_KEY );
		ptList[BattleConst.CTRL_PT_END]		= m_CtrlMain.dropItemUiTf.position;
		for( int i = 0; i < BattleConst.CONTROL_POINT_NUM; i++ )
		{		
			// All three points share z = 1 so the effect stays on the battle UI plane.
			ptList[i].z = 1f;	// バトル中はzは1ということにする
		}
		// ウェイトかけてからエフェクト
		StartCoroutine( FightingSpiritsPtFly( ptList, takeSec, delay, "ef_btl_toucon01" ) );

		// 待ち
		yield return new WaitForSeconds( ( delay + takeSec ) / BattleManager.DefaultGameSpeed );

		// ドロップアイテムのUI上の座標( ワールド座標 )にドロップアイテムエフェクト再生
		BattleManager.Instance.PlayEffect( "ef_btl_TimeBurst", m_CtrlMain.dropItemUiTf, Vector3.zero, Quaternion.identity, 0f );


		// The item is added only after the wait, so the UI count grows when the flight and burst
		// have finished.
		m_CtrlMain.AddDropItem( no );
	}

	public static void SpecialSkillCutIn( BattleUnit unit )
	{
	}

	/**
	 SKillボタン状態を設定
	 */
	public static void SetSkillButtonStatus( int _skillButtonStatus )
	{
		// The null check lets this run before Initialize, unlike the other forwarding wrappers.
		if( Instance.m_CtrlMain != null )
			Instance.m_CtrlMain.SetSkillButtonStatus( _skillButtonStatus );
	}
	

	/**
	 * 必殺技の効果発動.
	 * */
	public static void InjectSpecialCosmo( BattleUnit unit ) 
	{
		// The coroutine runs on this manager, so Unity stops it if this GameObject is deactivated
		// or destroyed.
		Instance.StartCoroutine( Instance.m_CtrlMain.InjectSpecialCosmo( unit ) );
	}	
	
	// リタイアボタン設定
	public static void EnableSwitch( bool enable )
	{
		Instance.m_CtrlMain.EnableSwitch( enable );
	}
	
	// リタイアボタン設定
	public static void EnableRetire( bool enable )
	{
		Instance.m_CtrlMain.EnableRetire( enable );
	}

	// 投球ゲージ引っ張りボタン
	public static void OpenPower( bool unitExist, int panelNo, int dmg, int hit, int dmgRate, int hitAdded, BattleSpecialSkillData skillData ) 
	{
		// The defending panel's world position goes through the unit camera's viewport into the 2D
		// camera's world space; the gadget keeps its own z.
		Camera cameraBattle        = BattleCameraManager.unitCamera;
        Camera camera2DController  = SceneBase.Instance.Camera2D();
        Vector3 pos                = cameraBattle.WorldToViewportPoint( BattleStageManager.GetBattlePanelWorldPosition( BattleConst.DEF_TEAM_KEY, panelNo ) );
        Vector3 to_pos             = camera2DController.ViewportToWorldPoint( pos ); 
        Instance.m_CtrlPower.transform.position = new Vector3( to_pos.x, to_pos.y, Instance.m_CtrlPower.transform.position.z );
		Vector3 localPos = Instance.m_CtrlPower.transform.localPosition;
		// Panel 7 and above shift left by the X offset and lower panels shift right; Y always
		// rises. For example, panel 8 with the defaults moves by (−150, +50) locally.
		if( panelNo >= 7 )
			localPos.x -= Instance.m_ShotExpectOffsetPosX;
		else
			localPos.x += Instance.m_ShotExpectOffsetPosX;
		localPos.y += Instance.m_ShotExpectOffsetPosY;
		Instance.m_CtrlPower.transform.localPosition = localPos;

		// Data is set before View(true), so the gadget opens already showing this shot's values.
		Instance.m_CtrlPower.SetData( unitExist, dmg, hit, dmgRate, hitAdded, skillData );
		Instance.m_CtrlPower.View( true );
	}

	// 投球ゲージ閉じる(初期化)
	public static void ClosePower()
	{
		Instance.m_CtrlPower.View( false );
	}

	// SPスキル状態時のみ引っ張り回せる
	public static void SetSpSkill( bool enable ) 
	{
		Instance.m_CtrlPower.SetSpSkill( enable );
	}
	
	// ゲーム画面ゲージオンオフQA180
	public static void ViewPower( bool enable ) 
	{
		Instance.m_CtrlPower.ViewEnable( enable );
	}

	// マンパワーを増減させエフェクトを再生する
	public static void SetFightingSpirit( BattleUnit unit, Battle.AddFightingSpiritType _type ) 
	{
		// エネルギー発生量を取得
		int addValue 		= BattleUtil.GetAddFightingSpiritValue( _type );
		// エネルギーが発生していない場合は何もしない
		if( addValue <= 0 )
			return;
		
		// unitが攻撃側だったらエネルギーの発生時間差はなしとする（まとめて出す）
		float delaySec = _type == AddFightingSpiritType.DEF_CURB ? 0f : 0.3f;
		// 飛ばす時間
		float takeSec = 0.9f;
		// 出す回数
		int num = addValue / 100;

		// unitの位置を取得し、その位置にユニークなウエイトをかけて飛ばすようにする
		Vector3[] posList = new Vector3[BattleConst.CONTROL_POINT_NUM];
		// The number of flights is addValue / 100 in integer division, so 300 gives three flights
		// and 250 gives two. Each flight reserves 100 points for the receiving team.
		posList[BattleConst.CTRL_PT_START]	= Instance.m_UiCamera.ScreenToWorldPoint( BattleCameraManager.unitCamera.WorldToScreenPoint( unit.unitVertical.position ) );
		posList[BattleConst.CTRL_PT_START].z = 1f;	// バトル中はzは1ということにする
		// The flight ends at the gauge of team 1 − M_TeamKey, the unit's opponent; for example, a
		// team-0 unit feeds gauge 1, which also receives the reserved points.
		posList[BattleConst.CTRL_PT_END]	= Instance.m_CtrlMain.GetFightingSpiritGaugePosition( 1 - unit.M_TeamKey ); 
		posList[BattleConst.CTRL_PT_END].z	= 1f;	// バトル中はzは1ということにする

		float uniqueWait = 0f;	// ユーザごとにちょっと値を変えて重なったときにかたまらないように
		
		// 効果名を味方と敵で分ける
		string effectName = unit.M_TeamKey == 0 ? "ef_btl_toucon50" : "ef_btl_toucon01";
		
		for( int i = 0; i < num; i++ )
		{
			// The middle control point lies on a unit circle around the start, at angle Time.time
			// × i; for i = 0 the angle is 0, so it sits at start + (0, 1, 0).
			uniqueWait = Time.time * i;
			posList[BattleConst.CTRL_PT_MIDDLE] = posList[BattleConst.CTRL_PT_START] + new Vector3( Mathf.Sin( uniqueWait ), Mathf.Cos( uniqueWait ), 0f ) * 1f;
			// For DEF_CURB, delaySec is 0, so all flights leave together; for other types they are
			// spaced 0.3 s apart. The reservation uses the same unscaled delay plus takeSec.
			Instance.StartCoroutine( Instance.FightingSpiritsPtFly( posList, takeSec / BattleManager.DefaultGameSpeed, i * delaySec, effectName ) );

			// 予約する
			PreserveChangeFightingSpirit( 1 - unit.M_TeamKey, 100, takeSec + ( i * delaySec ), CosmoChangeType.NORMAL_ADD );

			
			// 攻撃者への再生
			if ( AddFightingSpiritType.ATK_HIT == _type )
			{
				// For ATK_HIT, each flight also schedules an attack-bonus animation on the
				// receiving team, with the same delay as its reservation.
				Instance.StartCoroutine( Instance.m_CtrlMain.PlayAttackBonusAnimation( 1 - unit.M_TeamKey, takeSec + ( i * delaySec ) ) );
			}
			

		}
		
	}

	/** SCOREの更新 */
	public static void UpdateScoreUI( int _teamKey )
	{
		Instance.m_CtrlMain.UpdateScoreUI( _teamKey );
	}

	/** Score加算エフェクト再生 */
	public static void AddScoreEffect( int _teamKey, int _addScore, Vector3 _initPos3D, float _flySec )
	{
		// ユニットの位置を取得し、その位置にユニークなウエイトをかけて飛ばすようにする
		Vector3[] posList = new Vector3[BattleConst.CONTROL_POINT_NUM];
		posList[BattleConst.CTRL_PT_START]	= Instance.m_UiCamera.ScreenToWorldPoint( BattleCameraManager.unitCamera.WorldToScreenPoint( _initPos3D ) );// 始点座標
		// This middle point is a fixed position just below the world origin, not an offset from
		// the start point.
		posList[BattleConst.CTRL_PT_MIDDLE]	= Vector3.down * 0.1f;														// 始点．終点の真ん中の座標（エフェクト側で調整してもいい）
		posList[BattleConst.CTRL_PT_END]	= Instance.m_CtrlMain.GetScoreUiPosition( _teamKey ); // 終点座標	
		
		// 効果名を味方と敵で分ける
		string effectName = _teamKey == 0 ? "ef_btl_ScoreAdds00" : "ef_btl_ScoreAdds00";
		// エフェクト再生と移動
		Instance.StartCoroutine( Instance.FightingSpiritsPtFly( posList, _flySec, 0f, effectName ) );

		// ゴールを表示
		Instance.StartCoroutine( BattleTeamManager.Instance.AddScore( _teamKey, _addScore, _flySec ) );
	}

	// マンパワーの加算
	public static void PreserveChangeFightingSpirit( int _teamKey, int _value, float _delaySec = 0f, Battle.CosmoChangeType _type = Battle.CosmoChangeType.NORMAL_ADD ) 
	{
		Instance.StartCoroutine( Instance.m_CtrlMain.PreserveChangeFightingSpirit( _teamKey, _value, _delaySec, _type ) );
	}

	// マンパワーチャージ
	public static void PreserveChargeFightingSpirit( int _value, int _nextValue, float _delaySec = 0f, float _nextDelaySec = 0f, Battle.CosmoChangeType _type = Battle.CosmoChangeType.NORMAL_ADD )
	{
		Instance.StartCoroutine( Instance.m_CtrlMain.PreserveChargeFightingSpirit( _value, _nextValue, _delaySec, _nextDelaySec, _type ) );
	}

	/** マンパワーの発射 */
	public static void SetFireAction(int no) 
	{
		Instance.m_CtrlMain.SetFireAction(no);
	}


	public static void EnableCosmoDragItem( bool enable )
	{
		Instance.m_CtrlMain.EnableCosmoDragItem( enable );
	}


	/** 三点制御のモーション */
	public IEnumerator FightingSpiritsPtFly( Vector3[] _ptList, float _flyTakeSec, float _delaySec, string _effectName )
	{
		// Copying the points happens synchronously when StartCoroutine is called, before the first
		// yield. That lets SetFightingSpirit reuse and change its posList between flights without
		// altering the ones already started.
		Vector3[] ptList = { _ptList[BattleConst.CTRL_PT_START], _ptList[BattleConst.CTRL_PT_MIDDLE], _ptList[BattleConst.CTRL_PT_END] };
		
		// The delay is divided by the game speed here, so callers pass unscaled delays.
		yield return new WaitForSeconds( _delaySec / BattleManager.DefaultGameSpeed );
		
		ParticleEffectManager.EffectData data = BattleManager.Instance.PlayEffect( _effectName, null, ptList[BattleConst.CTRL_PT_START], Quaternion.identity, 0 );
		// The effect is spawned unparented at the start point; the added Bezier component moves it
		// through the three points over _flyTakeSec.
		BattleCurveBezier curve = data.gameObject.AddComponent<BattleCurveBezier>();
		curve.SetCurveInfo( ptList, _flyTakeSec );
	}



	public static void CreateMenuDialog() 
	{
		// Stage-mission battles open the menu controller, or do nothing if none is linked yet;
		// other battles go straight to the retire prompt.
		if ( existStageMission )
		{
			if ( Instance.m_MenuController == null ) { return; }

			// The BGM drop and input lock are undone by OnClickButtonMenuController on NO, or
			// carried into the retire prompt on YES.
			SoundPlayer.BgmVolume = 0.3f * BattleManager.defaultBgmVolume;
			BattleInput.SetLock( true );
			Instance.m_MenuController.Open();
		}
		else 
		{
			Instance.CreateDialogRetire();
		}
	}

	// ゲーム速度ボタンの表示を更新
	public static void UpdateGameSpeedButtonDisplay()
	{
		Instance.m_CtrlMain.UpdateGameSpeedButtonDisplay();
	}

	// ステージミッションの情報を渡す
	public static void SetStageMissionData( StageMissionData _data )
	{
		if ( Instance.m_MenuController != null )
		{
			Instance.m_MenuController.SetStageMissionData( _data );
		}
		// The mission flag follows only whether data was given, even when no menu controller
		// exists to receive it.
		Instance.m_ExistStageMission = ( _data == null ) ? false : true;
	}


	// レイドバトルでこれ以上戦わずに上陸するダイアログを表示
	public static void CreatedDialogEscapeRaidBoss()
	{
		SoundPlayer.BgmVolume = 0.3f * BattleManager.defaultBgmVolume;
		BattleInput.SetLock( true );
		// Marking the phase as not inputtable, along with the input lock, keeps battle input off
		// while the notice is shown.
		BattlePhase.SetIsInputtablePhase( false );

		GameObject parentPanel2D = SceneBase.Instance.Panel2D();
		AppDialog dialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "dialog_escape_raid_boss", ( parentPanel2D != null ) ? parentPanel2D.transform : null );
		dialog.SetDataNotice( TextData.GetText( "Battle", ( int ) TextId.RAID.EscapeRaidBossTitle)
			, TextData.GetText( "Battle", ( int ) TextId.RAID.EscapeRaidBossMessage )
			, TextData.GetText( "Battle", ( int ) TextId.RAID.EscapeRaidBossNotify )
			, null );
		dialog.SetButtonText( TextData.GetText( "Battle", ( int )TextId.RAID.EscapeRaidBossButton ), null );
		dialog.CloseFunction = Instance.CloseEscapeRaidBossDialog;
		dialog.Open();
	}


	// これ以上戦わないのボタン押された！
	private bool CloseEscapeRaidBossDialog()
	{
		// Closing the raid-escape notice ends the battle through GAME_SET.
		BattlePhase.ChangePhase( BattlePhase.Type.GAME_SET );
		return true;
	}

	private void CreateDialogRetire()
	{
		SoundPlayer.BgmVolume = 0.3f * BattleManager.defaultBgmVolume;
		BattleInput.SetLock( true );

		// 降参ダイアログ作成( 0～3ターンの場合はこっち )
		if ( BattlePhase.turnNum < BattleConst.MULTI_RETIRE_OK_TURN )
		{
			// The limit dialog is created only once; its text is rebuilt below on every open so
			// the turn count is current.
			if ( m_RetireLimitDialog == null ) 
			{
				GameObject parentPanel2D = SceneBase.Instance.Panel2D();
                m_RetireLimitDialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "retire_restruct", ( parentPanel2D != null ) ? parentPanel2D.transform : null );
                m_RetireLimitDialog.SetButtonText( TextData.GetText( "Battle", (int)TextId.Common.Close ), null );
                m_RetireLimitDialog.CloseFunction = CloseRetireLimitDialog;
			}
            // The message starts with MULTI_RETIRE_OK_TURN, and the notice embeds the current
            // turnNum between its two text parts.
            m_RetireLimitDialog.SetData( TextData.GetText( "Battle", (int)TextId.Restruct.Title )
				, BattleConst.MULTI_RETIRE_OK_TURN.ToString() + TextData.GetText( "Battle", (int)TextId.Restruct.MessageModoki )
				, TextData.GetText( "Battle", (int)TextId.Restruct.Notice1 ) + BattlePhase.turnNum.ToString() + TextData.GetText( "Battle", (int)TextId.Restruct.Notice2 )
				, null );
            m_RetireLimitDialog.Open();
			// The limit path returns with input still locked; CloseRetireLimitDialog unlocks it
			// and restores the volume.
			return;
		}

		// 降参ダイアログ作成
		string title	= TextData.GetText( "Battle", (int)TextId.Retire.Title );
		string message	= TextData.GetText( "Battle", (int)TextId.Retire.Message );
		string caution	= TextData.GetText( "Battle", (int)TextId.Retire.Notice );

		// イベントでレタントした場合、通常の降参ではなく、特別な演出を後に挿入したいのでメッセージを変更
		if ( m_EventRetireTextId > 0 )
		{
			caution = TextData.GetText( "Battle", m_EventRetireTextId );
		}
		
		// The YES/NO result goes to OnClickButtonDialogRetire.
		m_CtrlMenuDialog = CreateDialog( 
												title						// タイトルマジックナンバー：ゲームを終了しますか
												, message					// 確定1マジックナンバー
												, caution					// 確定2マジックナンバー
												, OnClickButtonDialogRetire );
	}

	public static void CreateDialogSwitchToNpcBattle()
	{
		Instance.CreateDialogSwitchToNpc();
	}

	private void CreateDialogSwitchToNpc()
	{
		// CloseMenuUI restores full volume and closes every open dialog, so the volume is dropped
		// again right after.
		CloseMenuUI();
		SoundPlayer.BgmVolume = 0.3f * BattleManager.defaultBgmVolume;
		BattleInput.SetLock( true );

		if ( m_SwitchToNpcDialog == null ) 
		{

			// ダイアログが未作成 : 文言はここで生成してタイトルを変更させると危ないので外で生成する
			string title	= TextData.GetText( "Battle", ( int ) TextId.NpcBattleRematch.Title );
			string message1	= TextData.GetText( "Battle", ( int ) TextId.NpcBattleRematch.Message1 );
			string message2	= TextData.GetText( "Battle", ( int ) TextId.NpcBattleRematch.Message2 );
			

			GameObject parentPanel2D = SceneBase.Instance.Panel2D();
			m_SwitchToNpcDialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "SwitchToNpcDialog", ( parentPanel2D != null ) ? parentPanel2D.transform : null );
			m_SwitchToNpcDialog.SetDataNotice( title, message1, message2, null );
			m_SwitchToNpcDialog.SetButtonText( TextData.GetText( "Battle", ( int ) TextId.NpcBattleRematch.OkButton ), TextData.GetText( "Battle", ( int ) TextId.NpcBattleRematch.CancelButton ) );
			// The callback is bound only when the dialog is created, since later opens reuse the
			// same instance.
			m_SwitchToNpcDialog.ButtonFunction = OnClickButtonSwitchToNpcBattle;
		}

		// Both buttons are re-enabled on every open before the dialog is shown.
		m_SwitchToNpcDialog.SetButtonActive( true, true );
		m_SwitchToNpcDialog.Open();
	}

	private void OnClickButtonSwitchToNpcBattle( int result )
	{
		// 降参する
		if ( result == AppDialog.YES )
		{
			SoundPlayer.StopBgm( m_FadeOutTime );
			BattleManager.ResetAttackUnit();
			RuntimeData.CurrentBattleResult = Battle.BattleResult.RETIRE;
			// Room type 4 goes to GO_TO_RESULT and types 2 and 3 go to GAME_SET; any other type
			// logs an error and also uses GAME_SET.
			switch( BattleData.roomType )
			{
			case 4:
				BattlePhase.ChangePhase( BattlePhase.Type.GO_TO_RESULT );
				break;
			case 2:
			case 3:
				BattlePhase.ChangePhase( BattlePhase.Type.GAME_SET );
				break;
			default:
				BattleDebug.LogError("BattleData.roomType:" + BattleData.roomType);
				BattlePhase.ChangePhase( BattlePhase.Type.GAME_SET );
				break;
			}
		}
		// 降参しない
		else 
		{
			// Declining restores the volume, unlocks input and switches to the NPC battle.
			SoundPlayer.BgmVolume = 1f * BattleManager.defaultBgmVolume;
			BattleInput.SetLock( false );
			BattleManager.SwitchToNpcBattle();
		}
	}

	private bool CloseRetireLimitDialog() 
	{
		// Returns true after restoring the volume and unlocking input.
		SoundPlayer.BgmVolume = 1f * BattleManager.defaultBgmVolume;
		BattleInput.SetLock( false );
		return true;
	}

	// メニューコントローラの結果を受け取る
	public static void OnClickButtonMenuController( int result )
	{
		// ゲームを終了する
		if ( result == AppDialog.YES )
		{
			// Input stays locked here, because the retire prompt locks it again when it opens.
			Instance.CreateDialogRetire();
		}
		// ゲームを終了しない
		else 
		{
			BattleInput.SetLock( false );
			SoundPlayer.BgmVolume = 1f * BattleManager.defaultBgmVolume;
		}
	}

	private void OnClickButtonDialogRetire( int result ) 
	{
		// 降参する
		if ( result == AppDialog.YES )
		{
			SoundPlayer.StopBgm( m_FadeOutTime );
			BattleManager.ResetAttackUnit();
			RuntimeData.CurrentBattleResult = Battle.BattleResult.RETIRE;
			BattlePhase.ChangePhase( BattlePhase.Type.GAME_SET );
		}
		// 降参しない
		else if ( result == AppDialog.NO )
		{
			// In stage-mission battles, NO goes back to the menu controller, so input stays locked
			// and the volume stays low; otherwise both are restored.
			if ( existStageMission )
			{
				CreateMenuDialog();
			}
			else 
			{
				BattleInput.SetLock( false );
				SoundPlayer.BgmVolume = 1f * BattleManager.defaultBgmVolume;
			}
		}
	}
	
	/**
	 * ウィンドウ生成
	 * */
	private WindowBase CreateDialog( string title, string message, string noticeMess, Action<int> func )
	{
		

		// One large YES/NO dialog is shared by every caller; its data and ButtonFunction are
		// overwritten on each call, and the return value is null if creation failed.
		if ( m_DialogL == null ) {
			// ダイアログがない
			GameObject parentPanel2D = SceneBase.Instance.Panel2D();
            m_DialogL = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "RetireDialog", ( parentPanel2D != null ) ? parentPanel2D.transform : null );
		}
		if ( m_DialogL != null ) {
            m_DialogL.SetDataNotice( title, message, noticeMess, null );
            m_DialogL.ButtonFunction = func;
            m_DialogL.Open();
		}

		return m_DialogL;
	}
	

	// ユニット情報ウィジェットを生成
	public static void OpenSpecialDialog( BattleUnit unit ) 
	{
		// Asking again for the unit already shown does nothing; a different unit opens a new
		// widget and places it over that unit.
		if( Instance.m_CtrlSpecialUnit != unit ) 
		{
			Instance.m_CtrlSpecial = Instance.m_BattleScene.OpenSpecialUI( unit ) as BattleSpecialDialogController;

            Camera cameraBattle        = BattleCameraManager.unitCamera;
            Camera camera2DController  = SceneBase.Instance.Camera2D();
            Vector3 pos                = cameraBattle.WorldToViewportPoint( unit.transform.position );
            Vector3 to_pos             = camera2DController.ViewportToWorldPoint( pos ); 
			Instance.m_CtrlSpecial.transform.position = new Vector3( to_pos.x, to_pos.y, Instance.m_CtrlSpecial.transform.position.z );

			Vector3 localPos = Instance.m_CtrlSpecial.transform.localPosition;
			// A positive 2D world x shifts the widget left by the X offset, and zero or negative
			// shifts it right; Y always rises.
			if( to_pos.x > 0 )
				localPos.x -= Instance.m_SpecialInfoOffsetPosX;
			else
				localPos.x += Instance.m_SpecialInfoOffsetPosX;
			localPos.y += Instance.m_SpecialInfoOffsetPosY;
			Instance.m_CtrlSpecial.transform.localPosition = localPos;
			// Recording the unit is what lets CloseSpecialDialog and the repeat check above work.
			Instance.m_CtrlSpecialUnit = unit;
		}
	}


	// ユニット情報ウィジェットを閉じる
	public static void CloseSpecialDialog() 
	{
		// Closes only when a unit is recorded, then clears the record so the next
		// OpenSpecialDialog for any unit opens a widget.
		if( Instance.m_CtrlSpecialUnit != null ) 
		{
			Instance.m_CtrlSpecial.Close();
			Instance.m_CtrlSpecialUnit = null;
		}
	}
	
	// ヘルプテキストメニューを開く
	public static void OpenHelpText( string[] textList, float waitTime = 0f, bool autoCloseEnable = true ) 
	{
		// Each call stores the newly opened help widget, so CloseHelpText closes only the latest
		// one.
		Instance.m_CtrlHelpText = Instance.m_BattleScene.OpenHelpTextUI( textList, waitTime, autoCloseEnable ) as BattleHelpTextGadgetController;
	}


	// ヘルプテキストメニューを閉じる
	public static void CloseHelpText() 
	{
		if( Instance.m_CtrlHelpText != null ) 
		{
			Instance.m_CtrlHelpText.Close();
		}
	}

	// 合計ダメージウィジェット生成
	private BattleTotalDamageGadgetController CreateTotalDamage() 
	{
		GameObject parentPanel2D = SceneBase.Instance.Panel2D();

		// ハートを取得し、表示位置を設定
		GameObject mp = CMNUtil.InstantiatePrefub( "Prefabs/Battle/BattleUI/BattleTotalDamageGadget", "BattleTotalDamageGadget" );
		// With no Panel2D, the widget is left unparented.
		mp.transform.parent = ( parentPanel2D != null ) ? parentPanel2D.transform : null;
		mp.transform.localScale = Vector3.one;
		mp.SetActive( false );
		return mp.GetComponent<BattleTotalDamageGadgetController>();
	}
	
	/**
	 * 合計ダメージ設定
	 * */
	public static void SetPositionTotalDamage( BattleUnit unit ) 
	{
		Transform unitTf = unit.unitPosTf;

		Camera cameraBattle = BattleCameraManager.unitCamera;
		Camera camera2DController = SceneBase.Instance.Camera2D();

		if ( cameraBattle != null && camera2DController != null ) 
		{
			// The anchor is the unit's position raised by the head-nub height minus HEAD_OFFSET_Y
			// and shifted by the nub's z; placement is skipped if either camera is missing, but
			// the data below is still set.
			Vector3 ofsH = unit.GetPosition_FixHeadNub();
			Vector3 pos = cameraBattle.WorldToViewportPoint( new Vector3( unitTf.position.x, unitTf.position.y + ofsH.y - HEAD_OFFSET_Y, unitTf.position.z + ofsH.z ) );
            Vector3 to_pos = camera2DController.ViewportToWorldPoint( pos );
            to_pos.z = 0f;
			Instance.m_CtrlTotalDamageList[unit.M_TeamKey, unit.M_UnitNo].transform.position = to_pos;
		}
	
		BattleSpecialSkillData data = BattleSpecialSkill.GetSkillData( unit.specialSkillId, unit.specialSkillLevel[0] );
		if ( data != null ) 
		{
			// The special-skill fighting spirit is passed divided by 100, together with the
			// skill's activate_timing.
			Instance.m_CtrlTotalDamageList[unit.M_TeamKey, unit.M_UnitNo].SetData( unit.restHpRate, unit.cost, unit.unitParam.unitType, unit.specialSkillFightSpirit / 100, data.activate_timing );
		}
		else 
		{
			BattleDebug.Log( "必殺技のスキルデータが見つからない = " + unit.specialSkillId );
		}
	}

	/**
	 * パネル効果
	 * */
	public static void SetPanelStatusRestTurnNum(int team_key, int panel_no, int value, PstTurnDisplayType type)
	{
		Instance.m_CtrlMain.SetPanelStatusRestTurnNum( team_key, panel_no, value, type );
	}

	/**
	 * ダメージ描画設定
	 * */
	public static void SetTotalDamage( int _teamKey, int _UnitNo, float restHpRate ) 
	{
		Instance.m_CtrlTotalDamageList[_teamKey, _UnitNo].SetDataDamage( restHpRate );
	}


	/**
	 * バー値設定
	 * */
	public static void SetBarValue( int _teamKey, int _UnitNo, Battle.HpBarType type, float restHpRate ) 
	{
		Instance.m_CtrlTotalDamageList[_teamKey, _UnitNo].SetBarValue( type, restHpRate );
	}
	

	
	/**
	 * ダメージ描画オンオフ。
	 * */
	public static void ViewTotalDamage( bool viewEnable )
	{
		// Repeating the current state does nothing; m_ViewEnable starts false, so an early call
		// with false has no effect.
		if ( Instance.m_ViewEnable == viewEnable ){
			return;
		}

		Instance.m_ViewEnable = viewEnable;

		if( viewEnable == true ) 
		{
			for(int i = 0; i < BattleConst.TEAM_NUM; i++)
			{
				for(int j = 0; j < BattleConst.OF_FIELD_ID_NUM; j++)
				{
					BattleUnit unit = BattleManager.GetUnit( i, j );
					// Removed units are hidden, in-field units open the in-field view, and others
					// open the out-field view.
					if ( unit.removed )
					{
						Instance.m_CtrlTotalDamageList[i,j].Close( false );
						continue;
					}
	
					if ( unit.infield )
					{
						Instance.m_CtrlTotalDamageList[i,j].OpenInField();
					}
					else 
					{
						Instance.m_CtrlTotalDamageList[i,j].OpenOutField();
					}
				}
			}
		}
		else 
		{
			for(int i = 0; i < BattleConst.TEAM_NUM; i++)
			{
				for(int j = 0; j < BattleConst.OF_FIELD_ID_NUM; j++)
				{
					Instance.m_CtrlTotalDamageList[i,j].Close( false );
				}
			}
		}
	}

	/**
	 * テキストデータの変更
	 * */
	public static void ChangeTotalDamage( BattleUnit unit ) 
	{
		if ( unit.infield )
		{
			Instance.m_CtrlTotalDamageList[unit.M_TeamKey, unit.M_UnitNo].OpenInField();
		}
		else 
		{
			Instance.m_CtrlTotalDamageList[unit.M_TeamKey, unit.M_UnitNo].OpenOutField();
		}
	}

	/**
	 *合計ダメージを必殺技発動可能な状態に変更する
	 */
	public static void ChangeTotalDamageSpecialSkill( int teamKey )
	{
		BattleUnit u = null;

		for ( int t = 0; t < BattleConst.TEAM_NUM; t++ )
		{
			for ( int i = 0; i < BattleConst.OF_FIELD_ID_NUM; i++ )
			{
				u = BattleManager.GetUnit( t, i );
				
				// Removed or out-of-field units are hidden; the other team's in-field units show
				// the normal in-field view, and teamKey's in-field units open the special-skill
				// view.
				if ( u.removed || u.infield == false )
				{
					Instance.m_CtrlTotalDamageList[u.M_TeamKey, u.M_UnitNo].Close( false );
					continue;
				}

				if ( teamKey != t )
				{
					Instance.m_CtrlTotalDamageList[t, i].OpenInField();
					continue;
				}

				// The switch reads m_MyInjectStateList by slot, and that list holds the ATK team's
				// states.
				switch ( Instance.m_MyInjectStateList[i] ) 
				{
				case Battle.InjectState.OK:
					Instance.m_CtrlTotalDamageList[t, i].OpenSpecialSkill();
					break;
				default:
					Instance.m_CtrlTotalDamageList[t, i].OpenSpecialSkill();
					break;
				}
			}
		}
	}

	// 合計ダメージのHPゲージを切り替える
	public static void ChangeTotalDamageHpGadge(int teamKey)
	{
		BattleUnit u = null;

		for ( int t = 0; t < BattleConst.TEAM_NUM; t++ )
		{
			for ( int i = 0; i < BattleConst.OF_FIELD_ID_NUM; i++ )
			{
				u = BattleManager.GetUnit( t, i );

				// Every unit that is not removed is refreshed through ChangeTotalDamage, whatever
				// its team.
				if ( u.removed ) { continue; }

				if ( teamKey == t )
				{
					ChangeTotalDamage( u );
				}
				else 
				{
					ChangeTotalDamage( u );
				}
			}
		}
	}

	// コスモ投下アイテムの生成
	public static BattleDragDropItem CreateDragFightingSpirit()
	{
		GameObject parentPanel2D = SceneBase.Instance.FrontPanel();

		// ゲームシーンのフロントパネルを取得し、表示位置を設定
		GameObject drag = CMNUtil.InstantiatePrefub( "Prefabs/Battle/BattleUI/BattleFireGadget", "BattleFireGadget" );
		drag.transform.parent = ( parentPanel2D != null ) ? parentPanel2D.transform : null;
		// The inverse of the parent's lossyScale gives the drag item a world scale of about 1; for
		// example, a parent at 0.0025 gives a local scale of 400.
		drag.transform.localScale = new Vector3( 1 / drag.transform.parent.lossyScale.x, 1 / drag.transform.parent.lossyScale.y, 1 / drag.transform.parent.lossyScale.z );
		// The layer is copied from the front panel.
		drag.SetLayer( parentPanel2D.layer );
		return drag.GetComponent<BattleDragDropItem>();
	}

	/**
	 * マンパワー初期化
	 * */
	public static void ClearFightingSpirit() {
		Instance.m_CtrlMain.ClearFightingSpirit();
	}

	public static void ClearFightingSpirit( BattleUnit unit ) {
		Instance.m_CtrlMain.ClearFightingSpirit( unit );
	}

	/** 
	 * ユニット情報表示マウス押し続ける処理
	 */
	private bool CheckLongPressUnit() 
	{
		// マウス押した瞬間に開始時間取得
		if( Input.GetMouseButton( 0 ) ) 
		{
			// 現在の時間が開始時間＋長押し判定時間を超えたら、true。
			if( ( Time.time ) > m_LongPressUnitTime ){
				// While the button is held, this returns true once Time.time is past the time
				// recorded during the last frame the button was up.
				return true;
			}
		} 
		else 
		{
			// Updated on every frame the button is released, so the start time is the last frame
			// before the press.
			m_LongPressUnitTime = Time.time;
		}
		
		return false;
	}

	/** ダメージポップアップ生成 */
	private DamagePopup CreateDamagePopup()
	{
		GameObject parentPanel2D = SceneBase.Instance.Panel2D();

		// ダメージを描画するようのオブジェクト生成
		GameObject dmgGameObject = CMNUtil.InstantiatePrefub( "Prefabs/Battle/BattleUI/BattleDamagePopup", "BattleDamagePopup" );
		dmgGameObject.transform.parent = ( parentPanel2D != null ) ? parentPanel2D.transform : null;
		dmgGameObject.transform.localScale = Vector3.one;

		DamagePopup dmg = dmgGameObject.GetComponent<DamagePopup>();
		// The callback returns the popup to the unused list when its animation ends, which is what
		// keeps the pool circulating.
		dmg.animationFinishCallback = DamagePopupAnimationFinish;	// コールバック設定

		return dmg;
	}


	/** 数字表示アニメーション終了 */
	private void DamagePopupAnimationFinish( DamagePopup dmg )
	{
		// 使用中リストから削除して、未使用リストに加える
		m_DamageList.Remove( dmg );
		m_UnusedDamageList.Add( dmg );
	}


	/** 未使用のダメージポップアップ番号を取得 */
	private DamagePopup GetDamageList()
	{
		DamagePopup dmg = null;
		// The oldest unused popup is reused first.
		if ( m_UnusedDamageList.Count > 0 ) {
			dmg = m_UnusedDamageList[0];
			m_UnusedDamageList.RemoveAt( 0 );
		}
		else 
		{
			// A new popup is instantiated only when none is free, so the pool grows to the largest
			// number shown at once.
			dmg = CreateDamagePopup();
		}
		m_DamageList.Add( dmg );
		return dmg;
	}


	/** ダメージポップアップを生成する */
	public void ViewDamagePopup( BattleUnit unit, DamagePopup.PopupType type, int damageValue )
	{
		DamagePopup dmg = GetDamageList();

		if ( dmg != null ) 
		{		
			Camera cameraBattle = BattleCameraManager.unitCamera;
			Camera camera2DController = SceneBase.Instance.Camera2D();

			if ( cameraBattle != null && camera2DController != null ) 
			{
				Transform unitTf = unit.unitPosTf;
				float ofs = 0f;
				// Recovery popups start 0.28 higher than damage popups above the unit's position.
				if( type == DamagePopup.PopupType.Recovery ) ofs = 0.28f;

				Vector3 pos = cameraBattle.WorldToViewportPoint( new Vector3( unitTf.position.x, unitTf.position.y + ofs, unitTf.position.z ) );
				Vector3 to_pos = camera2DController.ViewportToWorldPoint( pos );
	            to_pos.z = 0f;
				dmg.transform.position = to_pos;
			}
			
			dmg.gameObject.SetActive( false );
			dmg.PopupStart( type, damageValue );
		}
	}



	// フィールド効果のSE発動のオンオフ
	public static void SwitchFieldEffectNumber( bool fieldEffectEnable )
	{
		Instance.m_CtrlMain.SwitchFieldEffectNumber( fieldEffectEnable );
	}

	// フィールド効果のSE発動中かを返す
	public static void ViewFieldEffectNumber( bool fieldEffectEnable )
	{
		Instance.m_CtrlMain.ViewFieldEffectNumber( fieldEffectEnable );
	}

	// メインUIを閉じる
	public static void CloseMainUI() 
	{
		// Hides the main gadget, the help text, every total-damage widget and both team widgets;
		// OpenMainUI below reopens all of these except the help text.
		Instance.m_CtrlMain.Close();

		CloseHelpText();

		for(int i = 0; i < BattleConst.TEAM_NUM; i++)
		{
			for(int j = 0; j < BattleConst.OF_FIELD_ID_NUM; j++)
			{
				Instance.m_CtrlTotalDamageList[i,j].Close();
			}
		}
		Instance.m_CtrlTeamUnit[BattleConst.ATK_TEAM_KEY].Close();
		Instance.m_CtrlTeamUnit[BattleConst.DEF_TEAM_KEY].Close();
	}

	public static void OpenMainUI() 
	{
		Instance.m_CtrlMain.Open();
		// The team widgets receive the current unit lists before they open.
		Instance.m_CtrlTeamUnit[BattleConst.ATK_TEAM_KEY].SetData(BattleManager.GetUnitList( BattleConst.ATK_TEAM_KEY ));
		Instance.m_CtrlTeamUnit[BattleConst.DEF_TEAM_KEY].SetData(BattleManager.GetUnitList( BattleConst.DEF_TEAM_KEY ));
		Instance.m_CtrlTeamUnit[BattleConst.ATK_TEAM_KEY].Open();
		Instance.m_CtrlTeamUnit[BattleConst.DEF_TEAM_KEY].Open();

		for(int i = 0; i < BattleConst.TEAM_NUM; i++)
		{
			for(int j = 0; j < BattleConst.OF_FIELD_ID_NUM; j++)
			{
				Instance.m_CtrlTotalDamageList[i,j].Open();
			}
		}
	}

	/** ドロワーを開く */
	public static void OpenDrawer() 
	{
		Instance.m_CtrlTeamUnit[BattleConst.ATK_TEAM_KEY].Open();
		Instance.m_CtrlTeamUnit[BattleConst.DEF_TEAM_KEY].Open();
	}
		
	/** ドロワーが開いているか */
	public static bool CheckOpenDrawer()
	{
		if( Instance.m_CtrlTeamUnit[BattleConst.ATK_TEAM_KEY].CheckOpenDrawer() ) return true;
		if( Instance.m_CtrlTeamUnit[BattleConst.DEF_TEAM_KEY].CheckOpenDrawer() ) return true;

		return false;
	}

	/** ドロワーを閉じる */
	public static void CloseDrawer( bool dispEnable )
	{
		// With true, only the drawers collapse; with false, both team widgets close completely.
		if( dispEnable == true ) 
		{
			Instance.m_CtrlTeamUnit[BattleConst.ATK_TEAM_KEY].CloseDrawer();
			Instance.m_CtrlTeamUnit[BattleConst.DEF_TEAM_KEY].CloseDrawer();
		}
		else 
		{
			Instance.m_CtrlTeamUnit[BattleConst.ATK_TEAM_KEY].Close();
			Instance.m_CtrlTeamUnit[BattleConst.DEF_TEAM_KEY].Close();
		}

	}
	
	/** スキル状態 */
	public static int[, ,] activateSkillData { get { return Instance.m_activateSkillData; } }
	
	/** スキル状態を保存 */
	public static void SaveSkillActivateData() 
	{
		if ( Instance.m_activateSkillData == null ) 
		{
			// Allocated on first save with 4 skill slots per unit; each save overwrites it with
			// the colors currently shown by the team widgets.
			Instance.m_activateSkillData = new int[BattleConst.TEAM_NUM, BattleConst.OF_FIELD_ID_NUM, 4];
		}

		for ( int team = 0; team < BattleConst.TEAM_NUM; team++ )
		{
			for ( int unit_id = 0; unit_id < BattleConst.OF_FIELD_ID_NUM; unit_id++ )
			{
				for ( int index = 0; index < 4; index++ ) 
				{
					Instance.m_activateSkillData[team, unit_id, index] = GetSkillColor( team, unit_id, index );
				}
			}
		}
	}

	/** 必殺技の色を設定する */
	public static void SetSkillColor( int teamKey, int unit_index, int skill_index, int color_index, Battle.FightingSpiritActivateTiming _timing = Battle.FightingSpiritActivateTiming.NONE )
	{
		Instance.m_CtrlTeamUnit[teamKey].SetSkillColor( unit_index, skill_index, color_index ) ;
	}
	
	/** 必殺技の色を取得する */
	public static int GetSkillColor( int teamKey, int unit_index, int skill_index ) 
	{
		return Instance.m_CtrlTeamUnit[teamKey].GetSkillColor( unit_index, skill_index );
	}

	// メニューUIを閉じる
	public static void CloseMenuUI()
	{
		// Restores full BGM volume and closes each dialog that exists; input is not unlocked here.
		SoundPlayer.BgmVolume = 1f * BattleManager.defaultBgmVolume;
		if ( Instance.m_CtrlMenuDialog != null )
		{
			Instance.m_CtrlMenuDialog.Close();
		}

		if ( Instance.m_MenuController != null )
		{
			Instance.m_MenuController.Close();
		}

		if ( Instance.m_SwitchToNpcDialog != null )
		{
			Instance.m_SwitchToNpcDialog.Close();
		}

		if ( Instance.m_RetireLimitDialog != null )
		{
			Instance.m_RetireLimitDialog.Close();
		}
	}
	#endregion

	/** 決定ボタンのイベント設定関数。 */
	// 決定ボタンに BattleTegTouch が貼り付けられていないなら Trigger を有効化する
	public static void SetDecideButtonCollider( bool _active )
	{
		// Forwards the collider state to the main gadget.
		Instance.m_CtrlMain.SetDecideButtonCollider( _active );
	}


	// 送り出しが終了したコスモドラッグアイテムを制御から外す
	public static void CollectInjectedCosmo()
	{
		// Same work as the step PreserveAutoBattleInfo runs directly on the main gadget before an
		// automatic turn.
		Instance.m_CtrlMain.CollectInjectedCosmo();
	}
}
