/*
 * Runs the phases of one battle, as a state machine kept on a single shared instance. ChangePhase
 * is the only place the phase is set: it runs the turn-start setup shared by attack and defense
 * turns, then the setup for the chosen phase. Update counts down the timed intro and ending phases
 * and moves each one on to the next. During player input it also runs the rest-time countdown,
 * with its voices, and forces the input to finish when time runs out. Static accessors read all
 * state through Instance, so Awake must have run before any of them is called.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ElveVia;

public partial class BattlePhase : CMNBehaviour<BattlePhase>
{
	////////////////////////////////
	// ENUM
	////////////////////////////////

	// バトル進行状態
	public enum Type
	{ 
		/// <summary>
		/// The order of these values matters: ChangePhase tests whether a phase comes before
		/// GAME_SET (using the numeric value) and whether it is at or after GAME_SET to set
		/// gameIsFinished. A new in-game phase must therefore be placed before GAME_SET, and a new
		/// ending phase after it.
		/// </summary>
		NONE,				// デフォ
		BATTLE_READY,		// 試合前開始演出
		BATTLE_START,		// 戦闘開始
		ATK_OPERATION,		// 攻撃陣プレイヤー操作
		DEF_OPERATION,		// 守備陣プレイヤー操作
		ACTION_START,		// Ball Actionのスタート

		ACTION_SKILL,		// ユニットスキル発動、当たり判定
		ACTION_SKILL_RUN,	// ユニットスキル発動、当たり判定完了待ち
		ACTION_MOVE,		// ユニット移動
		ACTION_BALL,		// ボールアクション実行

		GAME_SET,			// 終了
		FINISH_DIRECTION,	// 勝ち負け演出

		COMMENT_CUT_IN,		// 勝ち負けカットイン

		CONTINUE_CHECK,		// コンティニュー確認中

		GO_TO_RESULT,		// リザルトへ移行する

		NOW_CHANGING_SCENE,	// リザルトへ移行する
	}


	private enum TurnStartCunInType
	{ 
		/// <summary>
		/// Chooses which turn-start cut-in object FaseStartCutIn shows.
		/// </summary>
		NORMAL_ATTACK,
		EXTRA_ATTACK,

		NORMAL_DEFENSE,
	}

	// 各フェーズの遷移連続数
	private int[] m_SuccessionPhase;

	// 直近攻撃チームKey（最初は攻撃チーム）
	private int m_LastAttackTeamKey = 0;
 
	// 試合が終了しているか
	private bool m_GameIsFinished = false;

	// 入力可能フェーズか
	private bool m_isInputtablePhase = false; 


	// フェーズ連続数取得
	public static int GetSuccessionPhase( int teamKey, bool attackPhase = true ) 
	{
		// Covers calls made before Awake has allocated the array, and team keys outside 0 and 1.
		// Both cases log an error and return 0.
		if( Instance.m_SuccessionPhase == null || BattleUtil.Included(teamKey, 0, 1) == false ) 
		{
			BattleDebug.LogError( "Instance.m_SuccessionPhase == null or teamKey:" + teamKey  );
			return 0;
		}

		// Slot 0 counts attack turns in a row and slot 1 counts defense turns in a row. Team 0 is
		// read from the attack slot and team 1 from the defense slot, so for example teamKey 1
		// with attackPhase false reads slot 0, while teamKey 1 with attackPhase true reads slot 1.
		if( ( teamKey == 0 && attackPhase ) || ( teamKey == 1 && attackPhase == false ) )
		{
			return Instance.m_SuccessionPhase[0];
		}
		return Instance.m_SuccessionPhase[1];
	}
	
	// 直近攻撃チームKey記録
	public static int lastAtkTeamKey 
	{
		get { return Instance.m_LastAttackTeamKey; }
	}
	public static int lastDefTeamKey
	{
		// Assumes there are only two teams, keyed 0 and 1, so the defending team is the other key.
		// For example, an attack key of 0 gives a defense key of 1.
		get { return 1 - Instance.m_LastAttackTeamKey; }
	}
	// 最初の攻撃チーム
	public static void SetFirstAttackTeamKey( int teamKey )
	{
		// Only overwrites the stored key. Every later ATK_OPERATION or DEF_OPERATION in
		// ChangePhase replaces it again.
		Instance.m_LastAttackTeamKey = teamKey;
	}

	// 試合終了
	public static bool gameIsFinished 
	{
		// Set by ChangePhase and true for GAME_SET and every phase after it in the enum.
		get { return Instance.m_GameIsFinished; }
	}
	public static bool IsInputtablePhase
	{
		get { return Instance.m_isInputtablePhase; }
	}
	public static void SetIsInputtablePhase( bool _isInputtablePhase )
	{
		// Update runs the rest-time countdown only while this flag is true and the battle is not a
		// tutorial.
		Instance.m_isInputtablePhase = _isInputtablePhase;
	}


	[DisplayName("バトルフェーズ")]
	[SerializeField]
	private Type m_CurrentPhase = Type.NONE;

    /// <summary>
    /// Set to 0 when an attack turn starts and to 1 when a defense turn starts. It starts at -1
    /// until the first turn begins.
    /// </summary>
    [SerializeField, DisplayName("攻撃チームKey")]
	private int m_AttackTeamKey = -1;

	/// <summary>
	/// Records the last input phase, ATK_OPERATION or DEF_OPERATION. ChangePhase reads it before
	/// overwriting it, to tell when attack and defense have switched.
	/// </summary>
	private Type    m_OldATKorDEF = Type.NONE;  // 前回が攻め・守りどっちだったか
	private int     m_TurnNum = 0;              // 何ターンか

	public static Type NowPhase { get { return Instance.m_CurrentPhase; } }
	public static Type oldATKorDEF { get { return Instance.m_OldATKorDEF; } set { Instance.m_OldATKorDEF = value; } }
	public static int turnNum
	{
		get
		{
			return Instance.m_TurnNum;
		}
		// Writing the turn count also copies it into the runtime data, the high-score event table
		// and the turn UI, so these three always match the count.
		private set
		{
			Instance.m_TurnNum = value;
			Cosmicball.RuntimeData.BattleTurnNum = Instance.m_TurnNum;

			//イベントスコア項目更新
			Cosmicball.RuntimeData.BattleHighScoreEventInfo[(int)BattleSupportConstData.eHIGH_SCORE_EVENT_INFO.TURN_NUM] = Instance.m_TurnNum;

            BattleUiManager.SetTurn(value);
		}
	}

	public static void SetTurnNum(int turnNum)
	{
		BattlePhase.turnNum = turnNum;
	}

    // -- 演出用 -- //
	private GameObject m_BattleStart;
	/// <summary>
	/// Each cut-in object is kept inactive when created. FaseStartCutIn shows one of them for two
	/// seconds.
	/// </summary>
	private GameObject m_BattleAttackTurn;
	private GameObject m_BattleDefenseTurn;
	private GameObject m_BattleExtraAttackTurn;
	private GameObject m_ResultGameSet;
    private GameObject m_ResultWin;
    private GameObject m_ResultLose;


	// -- カウントダウン系 -- //
	private bool m_Voice10Enable;
	/// <summary>
	/// Each voice flag stops its voice from repeating on every frame. ChangePhase clears all three
	/// at each turn start.
	/// </summary>
	private bool m_Voice5Enable;
	private bool m_VoiceTimeOverEnable;
    /// <summary>
    /// The slider and text callbacks are called without a null check in UpdateRestTime, so
    /// SetRestTimeFunction must have been called before any input phase.
    /// </summary>
    private Action<float> m_SetRestTimeSlider = null;
    private Action<int> m_SetRestTimeText = null;

	// -- Work -- //
	private float m_AnimationCountDownSec;
	/// <summary>
	/// The rest time of the last frame. restSecond rounds it down to whole seconds.
	/// </summary>
	private float m_RestCountDown;
	/// <summary>
	/// The battle time when the current input phase began. restTime measures from this point.
	/// </summary>
	private float m_CoundDownStartSec;		// カウント開始秒数
	/// <summary>
	/// The second the countdown text shows next. Each turn start resets it to 10, and
	/// UpdateRestTime lowers it each time the rest time drops below it.
	/// </summary>
	private float m_CoundDownSeNextPlaySec;	// Se鳴らしたフラグ。10秒を切ったら1秒ごとに鳴らす.

	// -- リザルト演出 -- //
	private GameObject m_BattleResultGadget;

	#region 演出オブジェクト生成メソッド
    /// <summary>
    /// Each CreateLinkPrefab method stores the object it is given and hides it. BATTLE_READY,
    /// BATTLE_START, GAME_SET and FaseStartCutIn call SetActive on these objects without a null
    /// check, so they must exist before those phases.
    /// </summary>
    public void CreateLinkPrefabBattleStart( LinkPrefab.SendParam _param ) 
    {
    	m_BattleStart = _param.gmo;
    	m_BattleStart.SetActive( false );
    }

    public void CreateLinkPrefabResultGameSet( LinkPrefab.SendParam _param ) 
    {
    	m_ResultGameSet = _param.gmo;
    	m_ResultGameSet.SetActive( false );
    }

    public void CreateLinkPrefabBattleAttackTurn( LinkPrefab.SendParam _param ) 
    {
    	m_BattleAttackTurn = _param.gmo;
    	m_BattleAttackTurn.SetActive( false );
    }

    public void CreateLinkPrefabBattleDefenseTurn( LinkPrefab.SendParam _param ) 
    {
    	m_BattleDefenseTurn = _param.gmo;
    	m_BattleDefenseTurn.SetActive( false );
    }

    public void CreateLinkPrefabBattleExtraAttackTurn( LinkPrefab.SendParam _param ) 
    {
    	m_BattleExtraAttackTurn = _param.gmo;
    	m_BattleExtraAttackTurn.SetActive( false );
    }
    #endregion

	/// <summary>
	/// Stores the UI callbacks the countdown drives: the first takes the rest seconds as a float
	/// for the slider, the second takes a whole second for the text.
	/// </summary>
	public void SetRestTimeFunction( Action<float> _sliderFunc, Action<int> _textFunc )
	{
		m_SetRestTimeSlider = _sliderFunc;
		m_SetRestTimeText = _textFunc;
	}
	// -- プレイヤー操作時間 -- //


	public static int restSecond    { get { return Mathf.FloorToInt( Instance.m_RestCountDown ); } }


	// -- Update -- //

	private void Update()
	{
		// The intro and ending phases each wait for a countdown that ChangePhase sets when it
		// enters them.
		switch(m_CurrentPhase)
		{
			// BATTLE_READY lasts 1 second, and the start-of-battle properties and unit changes are
			// applied only when it ends.
			case Type.BATTLE_READY:
                m_AnimationCountDownSec -= Time.deltaTime;
                if( m_AnimationCountDownSec < 0f )
                {
                    //戦闘開始時に演算を行うプロパティがあれば実行
                    BattleManager.CreatePropertyList(Battle.FightingSpiritActivateTiming.BATTLE_START, null, true, false);

                    //戦闘開始時にユニットに対して変更を加えるプロパティがあればそれに対応
                    BattleManager.SetUnitParamBattleStart();

                    BattleUiManager.UpdateScoreUI(0);
                    BattleUiManager.UpdateScoreUI(1);
					ChangePhase( Type.BATTLE_START );

				}
				break;
			// BATTLE_START lasts 1.3 seconds. Unlike the other timed cases, this case does not
			// call ChangePhase itself; it hands control to BattleManager.BattleStart.
			case Type.BATTLE_START:
                m_AnimationCountDownSec -= Time.deltaTime;
                if( m_AnimationCountDownSec < 0f )
                {
                    m_BattleStart.SetActive( false );
					BattleManager.BattleStart();
                    //モノリスがある場合は除去する.
                    BattleManager.CloseConditionEffect();
					//戦闘開始時にBGMを鳴らす.
                    BattleManager.PlayBGM();
				}
				break;
			// The ending runs in a fixed chain, each step ending on its timer or on a mouse click:
			// GAME_SET (2 s), then FINISH_DIRECTION (3 s), then COMMENT_CUT_IN (2 s), then
			// CONTINUE_CHECK or GO_TO_RESULT.
			case Type.GAME_SET:
			case Type.FINISH_DIRECTION:
			case Type.COMMENT_CUT_IN:
                m_AnimationCountDownSec -= Time.deltaTime;
                if ( m_AnimationCountDownSec < 0f || Input.GetMouseButtonDown(0) ) 
                {
                    Type activePhase = Type.NONE;
                    if( m_CurrentPhase == Type.GAME_SET ) 
                    {
                        activePhase = Type.FINISH_DIRECTION;
                    }
                    else if( m_CurrentPhase == Type.FINISH_DIRECTION ) 
                    {
                        activePhase = Type.COMMENT_CUT_IN;
                    }
                    else 
                    {
                        activePhase = Type.GO_TO_RESULT;

                        //Phaseの状態をみて、コンティニューが可能かどうか確認
                        if(BattleData.enableContinue && Cosmicball.RuntimeData.CurrentBattleResult == 0)
                        {
                            activePhase = Type.CONTINUE_CHECK;
                        }
                    }

                    ChangePhase( activePhase );
				}
				break;
			// The scene-change phases leave Update at once, so neither the countdown nor the
			// slider runs.
			case Type.GO_TO_RESULT:
            case Type.NOW_CHANGING_SCENE:
                return;
        }

		// -- カウントダウン系 -- //
		if( IsInputtablePhase == false || BattleData.isTutorial == true )
		{
			// In multiplayer, the slider keeps moving while a command is awaited, even outside the
			// input phase. A negative rest time is passed as 0.
			if( BattleData.multiPlay == true && m_SetRestTimeSlider != null && BattleScene.isCommandWaiting == true )
			{
				m_RestCountDown = restTime;
				// 負の場合にSliderが反応するのを防ぐ為にチェック
				m_SetRestTimeSlider( 0f < m_RestCountDown ? m_RestCountDown : 0f );
			}
			return;
		}
		UpdateRestTime();
	}

	// 残り時間計算
	public static float restTime { get { return BattleConst.INPUT_LIMIT_TIME - BattleTime.currentBattleTime + Instance.m_CoundDownStartSec; } }

	// 入力時間のUIなどを更新
	public void UpdateRestTime() 
	{
		// Three bands: 10 seconds or more only moves the slider, above 0 adds the per-second text
		// and the voices, and 0 or less ends the input.
		m_RestCountDown = restTime;

		if( 10f <= m_RestCountDown ) {
			m_SetRestTimeSlider( m_RestCountDown );
		}
		else if( 0f < m_RestCountDown ) {
			// The text shows the second just crossed. Starting from 10, a rest of 9.7 shows 10 and
			// sets the next mark to 9; then 8.9 shows 9 and sets it to 8.
			if( m_RestCountDown < m_CoundDownSeNextPlaySec ) 
			{
                m_SetRestTimeText( (int)m_CoundDownSeNextPlaySec );
				m_CoundDownSeNextPlaySec = Mathf.Floor(m_RestCountDown);
			}
			// The ten-second voice plays on the first frame the rest time falls below 10, and the
			// five-second voice on the first frame it falls below 5. Each plays once per turn.
			if( m_Voice10Enable == false ) 
			{
				BattleManager.VoicePlay( BattleVoiceList.EVoiceType.eTime10Jp );
				m_Voice10Enable = true;
			}
			if( 5f > m_RestCountDown &&  m_Voice5Enable == false ) 
			{
				BattleManager.VoicePlay( BattleVoiceList.EVoiceType.eTime5Jp );
				m_Voice5Enable = true;
			}
			m_SetRestTimeSlider( m_RestCountDown );
		}
		else {
			m_SetRestTimeSlider( 0f );
			if( m_VoiceTimeOverEnable == false ) 
			{
				BattleManager.VoicePlay( BattleVoiceList.EVoiceType.eTimeOver );
                SEPlayer.PlayOneShot("se_039_battle_timelimit_over", 1f, 1f);
				m_VoiceTimeOverEnable = true;
			}
			// When attack time runs out, orders that are already complete are kept. Otherwise the
			// ball holder is made to throw at an enemy panel by default.
			if( m_CurrentPhase == Type.ATK_OPERATION )
			{
                //１つ目を除き最後の指示が10以上なら入力完了
                if (1 < BattleBallSequence.M_Order.Count && 10 <= BattleBallSequence.M_Order[BattleBallSequence.M_Order.Count - 1])
                {
                    BattleManager.SetCompleteInputCommand(true);
                    return;
                }
                
                //ボールを持っているユニットに時間切れであることを通知する.
                {
                	BattleBallSequence.ClearOrder();
					// The owner number packs team and unit as tens and units. For example, 13
					// gives team 1, unit 3.
					BattleUnit unit = BattleManager.GetUnit( BattleBall.ownershipUnitClogsNo / 10, BattleBall.ownershipUnitClogsNo % 10 );
					if( unit.removed == true ) { BattleDebug.LogError("除外されたユニットがボールを投げようとしています."); }
					BattleBallSequence.SetNextUnit( unit, 0 );


				// 相手方陣地へ投げさせる

					// 候補を取得
					List<int> errorTmpTargetPanelNoList = new List<int>();
					// Candidates are enemy panels 1 to 9 that do not have the INFECT status.
					for( int i = 1; i <= 9; i++ )
					{
						if( (BattleStageManager.IsStatus( BattleSupportConstData.ePANEL_TEAM.ENEMY, i, BattleSupportConstData.eENABLE_STATUS.INFECT)) == false )
						{
							errorTmpTargetPanelNoList.Add( i );
						}
					}
					
					// ターン数で固定値で指示するが、候補数でアウトオブレンジしないように調整する.
					int errorTmpTargetPanelNoListIndex = (5 * turnNum) % errorTmpTargetPanelNoList.Count;
					BattleBallSequence.SetLockOnPanelNo( errorTmpTargetPanelNoList[errorTmpTargetPanelNoListIndex] );
					BattleBallSequence.SetShotPanel( BattleBallSequence.lockOnPanelNo, Vector3.zero );

					BattleInput.UpdateFsGauge();

				}
			}
			// Defense turns, and attack turns handled above, end the input here. This is reached
			// on every frame while the rest time stays at 0 or below and the phase is unchanged.
			BattleManager.SetCompleteInputCommand( true );
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// The array always has two slots: slot 0 for attack and slot 1 for defense.
		m_SuccessionPhase = new int[2];
	}

	public static void SetSuccessionPhase(int atk, int def)
	{
		// Overwrites both counters directly, unlike ChangePhase, which increments one slot and
		// clears the other.
		Instance.m_SuccessionPhase[0] = atk;
		Instance.m_SuccessionPhase[1] = def;
	}

	#region フェーズ切り替えメソッド
	public static void ChangePhase( Type _phase )
	{
		// コンティニュー失敗後は試合中のフェーズへ戻さない
		if(Cosmicball.RuntimeData.CurrentBattleResult == 3 && (int)_phase < (int)Type.GAME_SET)
		{
			return;
		}

		// おかしくないかチェック.
		if( _phase == Type.ACTION_START 
		&& NowPhase != Type.ATK_OPERATION
		&& NowPhase != Type.DEF_OPERATION )
		{
			BattleDebug.LogError("Phase遷移がおかしい. " + NowPhase);
		}

		Instance.m_CurrentPhase = _phase;
		// The enum order decides this: GAME_SET and everything after it counts as finished.
		Instance.m_GameIsFinished = _phase >= Type.GAME_SET ? true : false;
		switch( _phase )
		{
			// 攻守ターン開始
			case Type.ATK_OPERATION:
			case Type.DEF_OPERATION:
				BattleUiManager.SetSpSkill( false );
				BattleManager.SetInputPhaseGameSpeed();
				BattleUiManager.SetPlaySpeedButtonEnable( true );
				Instance.m_LastAttackTeamKey = _phase == Type.ATK_OPERATION ? BattleData.SIDE_UNIT_ATTACK_TEAM : BattleData.SIDE_UNIT_DEFENSE_TEAM;
				BattleInput.ClearHomePanelInfo();

				// For example, the phases ATK, ATK, DEF leave the counters at [1,0], then [2,0],
				// then [0,1].
				int index = _phase == Type.ATK_OPERATION ? 0 : 1;
				Instance.m_SuccessionPhase[index] ++;
				Instance.m_SuccessionPhase[1 - index] = 0;

				// 現在のターン所持ユニットにリングを付ける
				BattleBall.SetBallOwnerRingEnable( true );

				// リザルト用の記録してるやつリセット
				BattleBallShot.ResetResult();

				// メニューを閉じる
				BattleUiManager.CloseMenuUI();

				// 変わった側の眠り・ジャミング以外のステータスを回復させる
				bool isDefToAtk = false;
				bool isAtkToDef = false;
				// The previous phase is compared here, before it is overwritten below. Moving the
				// update earlier would stop these switches from being detected.
				if( _phase == Type.ATK_OPERATION && Instance.m_OldATKorDEF == Type.DEF_OPERATION )
				{
					isDefToAtk = true;
					// FiSp切り替えもここでやる
					Instance.SetStatusAllUnit( BattleData.SIDE_UNIT_DEFENSE_TEAM, Battle.Status.Type.DON_PASS, false );
				}
				if( _phase == Type.DEF_OPERATION && Instance.m_OldATKorDEF == Type.ATK_OPERATION )
				{
					isAtkToDef = true;
					Instance.SetStatusAllUnit( BattleData.SIDE_UNIT_ATTACK_TEAM, Battle.Status.Type.DON_PASS, false );
				}

                //ターンが変わる際に演算を行うプロパティがあれば実行
                BattleManager.TurnChangePropertyList(isDefToAtk, isAtkToDef);

				// 攻守交代したら入れ替え.
				Instance.m_OldATKorDEF = _phase;
				BattleInput.SetHomePanelInfo();	// スキル決定後に置く移動関連の情報更新

				// 自動戦闘有効なのであれば、Phaseごとに適用する.
				BattleUiManager.SetAutoBattleInfo();

				// ターン数
				turnNum ++;

				// 攻守陣が変わった時に処理の受付
				BattleManager.RequestTutorialPhase( BattleManager.TutorialPhase.TURN_CHANGE );
				BattleStageManager.UpdateCosmoField( BattleData.SIDE_UNIT_ATTACK_TEAM );
				BattleStageManager.UpdateCosmoField( BattleData.SIDE_UNIT_DEFENSE_TEAM );

				//10秒のカウントダウンSE用の変数.
				Instance.m_CoundDownSeNextPlaySec = 10f;

				SetIsInputtablePhase( true );
				BattleBall.ResetPassConnectInfo();
                BattleBallShot.panelBackDist = 0.0f;

				SEPlayer.Play( "se_049_battle_turn_change", 1f, 1f, false );
				BattleManager.UpdateCosmoSealInfo(turnNum);

				if( !BattleUiManager.CheckOpenDrawer() )
				{
					BattleInput.SetLock( false );
				}
				BattleCameraManager.MoveStart( Battle.CameraType.INPUT_PHASE );

				// Restarts the countdown from the current battle time, so restTime begins at the
				// full limit.
				Instance.m_RestCountDown = BattleConst.INPUT_LIMIT_TIME;
				Instance.m_CoundDownStartSec = BattleTime.currentBattleTime;
				if( BattleData.multiPlay == true ) 
				{
					// マルチ時は無条件で表示
					BattleUiManager.EnableSwitch(true);
				}
				else 
				{
					// シングルの通常はキャンセルボタンが有効, AUTOなら無効
					BattleUiManager.EnableSwitch( !BattleUiManager.isAutoBattleCurrent );
				}

				BattleUiManager.SetBall( _phase == Type.ATK_OPERATION ? true : false );

				// 照準無効ユニットのプロパティと、現在の状態を照らし合わせる
				BattleUiManager.UpdateCosmoInjectStateList( BattleData.SIDE_UNIT_ATTACK_TEAM );


                // 作戦時はアイドルモード
                SetIdleMotions();

                if ( _phase == Type.ATK_OPERATION )
                {
                    BattleManager.VoicePlay(BattleVoiceList.EVoiceType.eAttack);
                }
                else
                {
                    BattleManager.VoicePlay(BattleVoiceList.EVoiceType.eDefense);
                }


				Instance.m_Voice10Enable = false;
				Instance.m_Voice5Enable = false;
				Instance.m_VoiceTimeOverEnable = false;

				if( BattleData.isTutorial )
				{
					BattleUiManager.SetCosmoGaugeEnable(BattleData.SIDE_UNIT_ATTACK_TEAM , false);	// COSMO Gauge 
					BattleUiManager.EnableCosmoDragItem(false);		// コスモ注入アイコン
				}
				BattleManager.CreatePropertyList(Battle.FightingSpiritActivateTiming.PRE_TURN, null, true, false);
				break;
		}



		switch( _phase )
		{
			// The comeback flag is used once and cleared. When it is set, recording is skipped and
			// the break flag is raised instead.
			case Type.BATTLE_READY:
	            if (BattleScene.ComebackBattle == false)
	            {
                //レコーディング開始
	                LobiManager.RecStart();
	                Cosmicball.RuntimeData.LobiBreak = false;
	            }
	            else
	            {
	                Cosmicball.RuntimeData.LobiBreak = true;
	                BattleScene.ComebackBattle = false;
	            }

				// Update moves to BATTLE_START once this 1 second has passed. The same start
				// object swaps its BattleReady and BattleFight children.
				Instance.m_AnimationCountDownSec = 1f;
				Instance.m_BattleStart.SetActive( true );

				Instance.m_BattleStart.transform.FindChild("BattleReady").gameObject.SetActive( true );
				Instance.m_BattleStart.transform.FindChild("BattleFight").gameObject.SetActive( false );

				// ターンコスモゲージを非表示にする
				BattleUiManager.SetCosmoGaugeEnable(BattleData.SIDE_UNIT_ATTACK_TEAM ,false);
				BattleUiManager.SetCosmoGaugeEnable(BattleData.SIDE_UNIT_DEFENSE_TEAM ,false);

				BattleManager.VoicePlay( BattleVoiceList.EVoiceType.eReady );

				// 条件付きレア◯◯
				BattleManager.PlayConditionEffect();
				break;
			case Type.BATTLE_START:
                if(!BattleData.isTutorial)
                {
                    BattleUiManager.EnableRetire(true);
                }
				Instance.m_AnimationCountDownSec = 1.3f;
                Instance.m_BattleStart.SetActive( true );

                Instance.m_BattleStart.transform.FindChild("BattleReady").gameObject.SetActive( false );
                Instance.m_BattleStart.transform.FindChild("BattleFight").gameObject.SetActive( true );
				BattleManager.VoicePlay( BattleVoiceList.EVoiceType.eFight );
				SEPlayer.Play( "se_050_battle_start", 1f, 1f, false );

				//スタート時に条件を満たしていない場合コンティニュー失敗とする
				BattleManager.CheckBattleStartHp();
				BattleManager.CheckContinueBattleFinish();

				break;

			case Type.ATK_OPERATION:
				BattleUiManager.SetUiOnOff( false ,false ,true );
		        Instance.m_AttackTeamKey = 0; 

		        // ターン開始カットイン再生
				Instance.StartCoroutine( Instance.FaseStartCutIn( Instance.m_SuccessionPhase[0] > 1 ? TurnStartCunInType.EXTRA_ATTACK : TurnStartCunInType.NORMAL_ATTACK ) );

            	if( BattleUiManager.isAutoBattleCurrent == false ) 
		        {
		                // The help text depends on the attack team's seal state. It is shown only
		                // when auto battle is off; otherwise auto battle drives the turn.
		                if( BattleTeamManager.IsCosmoSeal(BattleData.SIDE_UNIT_ATTACK_TEAM) == true ) { BattleUiManager.OpenHelpText( new string[]{ TextData.GetText( "Battle", 22094 ) } ); }
                        else { BattleUiManager.OpenHelpText( new string[]{ TextData.GetText( "Battle", 21000 ) } ); }
            	}

				// 自動戦闘
		        if( BattleUiManager.isAutoBattleCurrent == true ) 
		        {
					BattleManager.ProceedAutoBattle( _phase );
				}
				break;
			case Type.DEF_OPERATION:
		        if( BattleUiManager.isAutoBattleCurrent == true ) 
		        {
					BattleUiManager.SetUiOnOff( false ,false ,true );
				}
		        else
		        {
					BattleUiManager.SetUiOnOff( true ,false ,true );
				}

                //チュートリアル時は移動ボタン以外のコライダーをオフに
                if(BattleData.isTutorial && _phase == Type.DEF_OPERATION)
                {
                    BattleUiManager.SetDecideButtonCollider(false);
                }

		        Instance.m_AttackTeamKey = 1;

				// ターン開始カットイン再生
				Instance.StartCoroutine( Instance.FaseStartCutIn( TurnStartCunInType.NORMAL_DEFENSE ) );

				// ヘルプテキストのIDを選ぶ
				int helpTextIndex = BattleInput.turnStartFsValue < 100 ? 21125 : 21126;

				// ゼロ敗北撃破
				bool isForceZeroRout = true;
                BattleUnit target = null;
				for( int i = 0; i < 6; i++ )
				{
					target = BattleManager.GetUnit(0, i);
					if( target.removed == false
					&& target.infield == true
					&& target.IsStatus(Battle.Status.Type.PARALYSIS) == false )
					{
						isForceZeroRout = false;
						break;
					}
				}
				if( isForceZeroRout == true ) { helpTextIndex = 21127; }

	            if( BattleUiManager.isAutoBattleCurrent == false ) 
		        {
					BattleUiManager.OpenHelpText( new string[]{ TextData.GetText( "Battle", helpTextIndex ) } );
		        }
		        // 自動戦闘
		        if( BattleUiManager.isAutoBattleCurrent == true ) 
		        {
					BattleManager.ProceedAutoBattle( _phase );
		        }
				break;
			case Type.ACTION_START:
				BattleStageManager.SetPanelEffect( 0,0, Battle.PanelEffectType.NONE );

				BattleInput.ClearMoveLine();
				BattleUiManager.CloseHelpText();
				// UI入力完了
				Cosmicball.RuntimeData.BattleHighScoreEventInfo[(int)BattleSupportConstData.eHIGH_SCORE_EVENT_INFO.DECISION_REMAIN_TIME] += Mathf.Max(0, (int)BattleConst.INPUT_LIMIT_TIME - restSecond);

				// 現在のターン所持ユニットのリングをオフ
				BattleBall.SetBallOwnerRingEnable( false );

                // ターン所持ユニットのコスモゲージを消す
                BattleUiManager.SetCosmoGaugeEnable(BattleData.SIDE_UNIT_ATTACK_TEAM ,false);
				BattleUiManager.SetCosmoGaugeEnable(BattleData.SIDE_UNIT_DEFENSE_TEAM ,false);

				// 連結情報を全て未設定へ
				BattleBall.ResetPassConnectInfo();

				// 射撃値
				BattleUiManager.ClosePower();
				// Ends the countdown, so Update stops calling UpdateRestTime and input is locked
				// for the ball action.
				SetIsInputtablePhase( false );
				BattleInput.ClearInputPhaseData();

				// 何も操作できないようにする
				BattleUiManager.SetUiOnOff( false ,false ,false );
				BattleInput.SetLock( true );
				BattleCameraManager.MoveStart( Battle.CameraType.DEFAULT );
				break;

			case Type.ACTION_BALL:
				// ボール移動終了時
				BattleStageManager.PanelStatusInfectCheckAllUnit();
                break;

			case Type.GAME_SET:
				SEPlayer.Play( "se_051_batlte_finish", 1f, 1f, false );

				BattleBallSequence.ClearOrder();
				BattleInput.RockOnClear();
				
				BattleInput.ClearMoveLine();
				BattleBall.ChangeBallState( Battle.BallState.Null );
				BattleManager.Instance.PlayEffect( "ef_btl_ball_vanish", null, BattleBall.BallShow.localPosition );
                BattleBall.RendererEnable(false);

				Instance.m_BattleStart.transform.FindChild("BattleReady").gameObject.SetActive( false );
				Instance.m_BattleStart.transform.FindChild("BattleFight").gameObject.SetActive( false );

				// 演出中はUIを閉じる
				BattleUiManager.SetAutoBattleImmedialety(false);
				DisableUi();
				// Update moves to FINISH_DIRECTION after 2 seconds or a click.
				Instance.m_AnimationCountDownSec = 2f;

				// 決着演出
				Instance.m_ResultGameSet.SetActive( true );

				// アクティビティ
				Cosmicball.RuntimeData.AddActivityPoint( BattleBallShot.myTeamMaxDamageInfo.x, 10 );
				if( Cosmicball.RuntimeData.CurrentBattleResult == Battle.BattleResult.WIN )
				{
					for( int i = 0; i < 6; i++ )
					{
						Cosmicball.RuntimeData.AddActivityPoint( i, 10 );
					}
				}

				BattleManager.VoicePlay( BattleVoiceList.EVoiceType.eEnd );

				//高得点を出すのに使用
				//残りユニット数保存
				Cosmicball.RuntimeData.BattleHighScoreEventInfo[(int)BattleSupportConstData.eHIGH_SCORE_EVENT_INFO.REMAIN_UNIT] = 0;
				// Counts the defense team's units that are neither removed nor out of the field,
				// starting again from 0.
				BattleUnit[] remainUnit = BattleManager.GetUnitList(BattleData.SIDE_UNIT_DEFENSE_TEAM);
				for(int remainIndex = 0; remainIndex < BattleConst.UNIT_NUM_OF_TEAM; ++remainIndex)
				{
					if( remainUnit[remainIndex].removed == false && remainUnit[remainIndex].infield == true)
					{
						Cosmicball.RuntimeData.BattleHighScoreEventInfo[(int)BattleSupportConstData.eHIGH_SCORE_EVENT_INFO.REMAIN_UNIT] += 1;
					}
				}

				break;
			case Type.FINISH_DIRECTION:
				Instance.WinLoseEffect();
				// Update moves to COMMENT_CUT_IN after 3 seconds or a click.
				Instance.m_AnimationCountDownSec = 3f;
				
				// ゲームセット演出終了の瞬間に保存
				SDPlayData data = SaveDataAccessor<SDPlayData>.Data;
				// Saves whether the default speed was above 1.5. In that case the speed is then
				// switched back and the speed button is updated.
				if( data != null )
				{
					data.high_speed_battle = BattleManager.PreserveDefaultGameSpeed > 1.5f ? true : false;
					SaveDataAccessor<SDPlayData>.Data = data;
					SaveDataAccessor.Save( typeof(SDPlayData) );
				}

				// 観戦プレイ終了
				if( BattleManager.PreserveDefaultGameSpeed > 1.5f )
				{
					BattleManager.PreserveSwitchDefaultGameSpeed();
					BattleManager.UpdateDefaultGameSpeed();
					BattleUiManager.UpdateGameSpeedButtonDisplay();
				}
				break;
			case Type.COMMENT_CUT_IN:
				Instance.GameSetDirection();
				// Update moves to CONTINUE_CHECK or GO_TO_RESULT after 2 seconds or a click.
				Instance.m_AnimationCountDownSec = 2f;
				break;
			case Type.CONTINUE_CHECK:
				BattleUiManager.SetAutoBattleImmedialety(false); //オートバトルモードならオート演出止める

				BattleManager.StartContinueProccess();
				break;
			case Type.GO_TO_RESULT:
            case Type.NOW_CHANGING_SCENE:
                // Both scene-change phases shut the UI and input. Update returns early for them
                // from then on.
                DisableUi();
                SetIsInputtablePhase(false);
            break;
		}
	}

    /// <summary>
    /// Closes the menu and drawer and turns off all battle controls and both gauges. Used by
    /// GAME_SET and the scene-change phases.
    /// </summary>
    private static void DisableUi()
    {
        BattleUiManager.CloseMenuUI();
        BattleUiManager.CloseDrawer(false);
        SetIsInputtablePhase(false);

		BattleUiManager.SetUiOnOff( false, false, false );
		BattleUiManager.EnableRetire( false );
		BattleUiManager.EnableSwitch( false );
        BattleUiManager.SetCosmoGaugeEnable(BattleData.SIDE_UNIT_ATTACK_TEAM, false);
        BattleUiManager.SetCosmoGaugeEnable(BattleData.SIDE_UNIT_DEFENSE_TEAM, false);
    }
	#endregion

	private void SetStatusAllUnit( int teamKey, Battle.Status.Type statusType, bool enable )
	{
		// Sets one status on or off for every unit of a team, including removed units.
		for( int i = 0; i < BattleConst.UNIT_NUM_OF_TEAM; i++ )
		{
			BattleUnit target = BattleManager.GetUnit( teamKey, i );
			target.SetStatus( statusType, enable );
		}
	}

	// 雰囲気モーションセット
	public static void SetIdleMotions()
	{
		BattleUnit unit = null;
		// Visits every non-removed unit on both teams. The hpNow line is kept for its setter's
		// effect, not for its value.
		for( int k = 0; k < BattleConst.TEAM_NUM; k++ )
		{
			for( int i = 0; i < BattleConst.UNIT_NUM_OF_TEAM; i++ )
			{
				unit = BattleManager.GetUnit(k, i);
				if( unit.removed == true ) continue;
				unit.hpNow = unit.hpNow;	//雰囲気切り替え
			}
		}
	}

    #region ゲームセット演出
    // -- ゲームセット演出系 -- //

	public static void DestroyBattleResultGadget()
    {
	    // Calling this again, or before any gadget exists, does nothing.
	    if( null == Instance.m_BattleResultGadget) return;
		Destroy( Instance.m_BattleResultGadget );
		Instance.m_BattleResultGadget = null;
	}

	// -- ゲームセット演出 -- //
	private void WinLoseEffect()
	{
		Instance.m_ResultGameSet.SetActive( false );
		// Only WIN and the values 0 and 3 lead to the result motions. Any other value logs and
		// returns, leaving the game-set object hidden and no motions started.
		switch( Cosmicball.RuntimeData.CurrentBattleResult ) 
		{
			case Battle.BattleResult.WIN:
				SEPlayer.PlayOneShot( "se_037_battle_gaya_l", 1f, 1f );
				SEPlayer.PlayOneShot( "jingle_001_battle_win", 1f, 1f );
				// The result lowers BGM to a fifth of the default volume.
				SoundPlayer.BgmVolume = (1f / 5f) * BattleManager.defaultBgmVolume;
				break;
			case 0:
            case 3:
				SEPlayer.PlayOneShot( "jingle_002_battle_lose", 1f, 1f );
				SoundPlayer.BgmVolume = (1f / 5f) * BattleManager.defaultBgmVolume;
				break;
			default:
				BattleDebug.LogError("RuntimeData.CurrentBattleResult: " + Cosmicball.RuntimeData.CurrentBattleResult );
				return;
		}

		//　アクターに結果リザルトのモーション送信
        Battle.UnitState motionId = Battle.UnitState.WinLoop;

	    BattleUnit[] targetUnitList = null;

	    for( int i = 0 ; i < 2 ; i++ )        // 勝者チームか、敗者チームか
	    {
            // The team at SIDE_UNIT_ATTACK_TEAM plays the win loop on a win and the lose loop
            // otherwise; the other team plays the opposite. Removed units are skipped.
            if( i == BattleData.SIDE_UNIT_ATTACK_TEAM)
            {
                motionId = Cosmicball.RuntimeData.CurrentBattleResult == Battle.BattleResult.WIN ? Battle.UnitState.WinLoop : Battle.UnitState.LoseLoop;
            }
            else
            {
            	motionId = Cosmicball.RuntimeData.CurrentBattleResult == Battle.BattleResult.WIN ? Battle.UnitState.LoseLoop : Battle.UnitState.WinLoop;
            }

            targetUnitList = BattleManager.GetUnitList(i);

            for( int j = 0 ; j < BattleConst.UNIT_NUM_OF_TEAM ; j++ )
		    {
		        if( targetUnitList[j].removed == true ) continue;
		        targetUnitList[j].BattleResultMotionStart( motionId );
		    }
	    }
	}

	private void GameSetDirection()
	{
		BattleUiManager.CloseMainUI();
		if( Cosmicball.RuntimeData.CurrentBattleResult == Battle.BattleResult.WIN )
		{
			BattleManager.Instance.PlayEffect( "ef_btl_confetti01", null, Vector3.zero );
		}
		
		// まずは１番目のアクティブをもらう
		BattleUnit actor = BattleManager.attackUnit;
		// Without an attack unit, the first non-removed unit of the winning side is used. The
		// winning side is the attack side only on WIN.
		if( actor == null )
		{
			// 勝者のうち最初のユニットのモーションの切り替え
			int winnerIndex = Cosmicball.RuntimeData.CurrentBattleResult == Battle.BattleResult.WIN ? BattleData.SIDE_UNIT_ATTACK_TEAM : BattleData.SIDE_UNIT_DEFENSE_TEAM;
			for( int i = 0; i < BattleConst.UNIT_NUM_OF_TEAM; i++ )
			{
				actor = BattleManager.GetUnit( winnerIndex, i );
				if( actor.removed == false ) break;
			}
		}

		// 入力操作モードのため、アタッカーの情報を渡す
		AppScene appScene = SceneBase.Instance as AppScene;
		LinkPrefab linkPrefab = appScene.GetLinkPrefab("BattleResultGadget");
		// The created gadget is kept so that DestroyBattleResultGadget can remove it later.
		m_BattleResultGadget = linkPrefab.ForceCreate();

		var gadget = m_BattleResultGadget.GetComponent<BattleResultGadget>();
		if (gadget != null)
		{
			// Copies the start and win comments for the actor's item id onto its unit data before
			// passing the data to the gadget.
			var unitData = actor.ConvertUnitData();
			var battleComment = BattleData.GetBattleComment(unitData.item_id);
			unitData.battle_start_comment = battleComment.battle_start_comment;
			unitData.battle_win_comment = battleComment.battle_win_comment;

			gadget.SetData(Cosmicball.RuntimeData.CurrentBattleResult, unitData);
			gadget.Open();
		}
	}
	#endregion

	private IEnumerator FaseStartCutIn( TurnStartCunInType _type )
	{
		switch( _type )
		{
			case TurnStartCunInType.NORMAL_ATTACK:
				Instance.m_BattleAttackTurn.SetActive( true );
				break;
			case TurnStartCunInType.NORMAL_DEFENSE:
				Instance.m_BattleDefenseTurn.SetActive( true );
				break;
			case TurnStartCunInType.EXTRA_ATTACK:
				Instance.m_BattleExtraAttackTurn.SetActive( true );
				break;
		}

		// WaitForSeconds uses scaled time, so a changed game speed changes this wait.
		yield return new WaitForSeconds( 2f );

		// All three cut-ins are hidden, not only the one shown, so an older coroutine can hide a
		// newer cut-in early.
		Instance.m_BattleAttackTurn.SetActive( false );
		Instance.m_BattleDefenseTurn.SetActive( false );
		Instance.m_BattleExtraAttackTurn.SetActive( false );
	}

	// 操作中のチーム取得
	public static int GetAssignedPhaseTeamKey( Type _phase )
	{
		if( _phase == Type.ATK_OPERATION || _phase == Type.DEF_OPERATION )
		{
			// The attack phase returns the stored key and the defense phase returns the other key.
			// For example, with a stored key of 1, DEF_OPERATION returns 0.
			return _phase == Type.ATK_OPERATION ? Instance.m_AttackTeamKey : (1 - Instance.m_AttackTeamKey);
		}

		// Any phase other than the two input phases is logged and returns -1.
		BattleDebug.LogError("引数がおかしい. " + _phase );
		return -1;
	}
}
