/*
 * Runs the flow of one battle as a singleton reached through static members. Initialize prepares
 * UI, teams and score counters. Each turn then passes through an input phase (InputPhaseStart), an
 * action phase stepped by ProceedActionPhase, and a ball transition that plays a throw sequence
 * one throw at a time. BallTransitionStart, ThrowBallState, ThrowBallMotion and TurnFinishCheck
 * share the sequence array and its key, where -1 means ready and BALL_TRANSITION_CLOSE_KEY means
 * finished. Update ends the turn once all units are idle. Turn-start snapshots are saved to
 * SDBattleInitData, and BattleReturnInit and SetUnitParamBattleStart restore them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
//-------------------------------------------------------
/// <summary>
/// バトル中の管理を行う.
/// </summary>
//-------------------------------------------------------
public class BattleManager : ElveVia.CMNBehaviour<BattleManager>
{
	/// <summary>
	/// チュートリアルの進行ID(ターン数*100に足してサーバーに送る)
	/// </summary>
	public class TutorialPhase
	{
		public const int TURN_CHANGE = 0;	// 攻守交代(ターン開始)
	}

	///-------------------------------------------------------------
	#region    インスペクタからの参照    return なし    ※コードで実体を入れる
	///-------------------------------------------------------------	
	[SerializeField, DisplayName("BattleScene")]
	private BattleScene m_BattleScene = null;

	/// <summary>
	/// Owns both teams' units and reserved commands; most static unit, command and score calls in
	/// this class forward to it.
	/// </summary>
	[SerializeField, DisplayName("2つのBattleTeam管理クラス")]
	private BattleTeamManager		m_TeamManager	= null;

	[SerializeField, DisplayName("バトルUI管理")]
	private BattleUiManager			m_UIManager		= null;

	[DisplayName("エフェクト管理")]
	[SerializeField]
	private ParticleEffectManager	m_EffectManager	= null;

	[SerializeField, DisplayName("モーションリスト")]
	private AppMotionList			m_MotionList	= null;

	/// <summary>
	/// Runs skill cut-ins and property lists, and also holds the continuing skill properties that
	/// UpdateTurnStartData saves per team.
	/// </summary>
	[SerializeField, DisplayName("カットイベント管理")]
	private BattleCutEventManager	m_CutEventManager = null;
	
	[SerializeField, DisplayName("ビュー3D")]
	private GameObject	m_ViewUI3D = null;

	[SerializeField, DisplayName("シングルコンティニュー")]
	private BattleContinue m_Continue = null;
	#endregion Inspector /////////////////////////////////////////////////


	///-------------------------------------------------------------
	#region    変数管理    return なし
	///-------------------------------------------------------------	
	[System.NonSerialized]
	public AI.AIControl	m_AICtrl = new AI.AIControl();
	/// <summary>
	/// Enemy panel the final throw aims at when it targets a panel instead of a unit.
	/// BallTransitionStart clamps it to 0..9 and sets it to 0 when a unit stands on that panel, and
	/// ThrowBallState sets it to 0 once the sequence is used up.
	/// </summary>
	private int				m_LastThrowAssginPanel = 0;

	/// <summary>
	/// 投げるユニットの順番の番号
	/// </summary>
	private int			[] m_ThrowUnitClogsNoSeq = null;

	/// <summary>
	/// Key of the throw last carried out in m_ThrowUnitClogsNoSeq. InputPhaseStart sets it to -1,
	/// ThrowBallMotion increments it before each throw, and BallTransitionClose sets it to
	/// BALL_TRANSITION_CLOSE_KEY, the value TurnFinishCheck waits for.
	/// </summary>
	private int				m_ThrowUnitKeyNow = 0;

	/// <summary>
	/// Highest throw key, equal to the sequence length minus 2, because each throw reads a thrower
	/// at one index and its target at the next; a sequence of 4 entries gives three throws, with
	/// keys 0, 1 and 2.
	/// </summary>
	private int				m_ThrowUnitKeyMax = 0;

	/// <summary>
	/// Battle frame time at which a slow-down below 1x began, or 0 once normal speed is back;
	/// SetGameSpeed leaves it unchanged while paused at 0.
	/// </summary>
	private float			m_LastSlowFrame = 0;

	/// <summary>
	/// BGM volume read in Initialize; PlayBGM and ContinueBattleRestart restore the volume to this
	/// value.
	/// </summary>
	private float				m_DefaultBgmVolue = 1f;
	/// <summary>
	/// Multiplier that SetGameSpeed applies to BattleTime.timeScale; it changes only through
	/// SetInputPhaseGameSpeed and UpdateDefaultGameSpeed.
	/// </summary>
	private float				m_DefaultGameSpeed = 1f;
	/// <summary>
	/// Speed the player has selected, 1 or 2, waiting to become m_DefaultGameSpeed; a switch made
	/// here takes effect only when UpdateDefaultGameSpeed runs.
	/// </summary>
	private float				m_PreserveDefaultGameSpeed = 1f;
	
	private Transform		m_DefaultEffectRoot = null;
	public bool m_SkillDirectionPause = false;
	
	/// <summary>
	/// Set by the first CheckBattleStartHp call or by BattleReturnInit; once true,
	/// CheckBattleStartHp keeps each unit's current HP instead of resetting it.
	/// </summary>
	private bool		m_FirstBattleStarted = false;

	private BattleVoiceList m_VoiceList = null;

	/// <summary>
	/// SetBgmData accepts a value here only once. The object below is what PlayBGM started; while
	/// it is non-null, PlayBGM only resets the volume.
	/// </summary>
	private ElveVia.SoundData		m_BgmData = null;
	private ElveVia.SoundObject	m_BgmObj = null;
	#endregion Variable ///////////////////////////////////////////////////


	///-------------------------------------------------------------
	#region    変数管理    return あり    ※ こいつの値を外から参照していい
	///-------------------------------------------------------------
	/// <summary>
	/// パネルエフェクト   ※ PlayConditionEffect()で再生開始する
	/// </summary>
	private ParticleEffectManager.EffectData	[,] m_ConditionEffectList = null;

	
	/// <summary>
	/// 攻撃開始時に保持しておく最新攻撃ユニットへの参照
	/// </summary>
	/// <returns></returns>
	public static BattleUnit	attackUnit
	{
		get
		{
			return Instance.m_AttackUnit;
		}
	}
	/// <summary>
	/// Thrower of the most recent throw, set in ThrowBallMotion before the ball is released and
	/// cleared only by ResetAttackUnit.
	/// </summary>
	BattleUnit					m_AttackUnit = null;
	public static void ResetAttackUnit()
	{
		Instance.m_AttackUnit = null;
	}

	public static GameObject		viewUI3D
	{
		get
		{
			return Instance.m_ViewUI3D;
		}
	}
	
	public static float			lastSlowFrame
	{
		get
		{
			return Instance.m_LastSlowFrame;
		}
	}
	
	/// <summary>
	/// エフェクトの既定の親
	/// </summary>
	public static Transform		defaultEffectRoot
	{
		get
		{
			return Instance.m_DefaultEffectRoot;
		}
	}
	
	public static int	lastThrowAssginPanel
	{
		get
		{
			return Instance.m_LastThrowAssginPanel;
		}
	}

	/// <summary>
	/// Panel the current sequence ends on. An assigned panel in 1..9 is returned first; otherwise
	/// the last entry of the sequence (index m_ThrowUnitKeyMax + 1) is the shot target and its home
	/// panel is returned. With no active sequence the result is 0.
	/// </summary>
	public static int	shotTargetPanelNo
	{
		get
		{
			if(BattleUtil.Included(Instance.m_LastThrowAssginPanel, 1, 9)) // 投げる予定のパネルが存在する
			{
				return Instance.m_LastThrowAssginPanel;
			}

			if(Instance.m_ThrowUnitClogsNoSeq == null)
			{
				return 0;
			}
			// Entries are clogs numbers, team * 10 + unit number, so 13 splits into team 1, unit 3
			// in the next line.
			int nextThrowUnitClogsNo = Instance.m_ThrowUnitClogsNoSeq[Instance.m_ThrowUnitKeyMax + 1];

			return BattleManager.GetUnit(nextThrowUnitClogsNo / 10, nextThrowUnitClogsNo % 10).M_HomePanel;
		}
	}
	#endregion Variable ///////////////////////////////////////////////////

	
	private BattleStageData	m_StageData = null;

	public static SDBattleInitData.TurnStartBattleData	turnStartBattleData
	{
		get{return Instance.m_TurnStartBattleData;}
		set{Instance.m_TurnStartBattleData = value;} 
	}
	private SDBattleInitData.TurnStartBattleData m_TurnStartBattleData;

	public static float	PreserveDefaultGameSpeed
	{
		get{return Instance.m_PreserveDefaultGameSpeed;}
	}

	public static float	DefaultGameSpeed
	{
		get{return Instance.m_DefaultGameSpeed;}
	}

	public static float		defaultBgmVolume
	{
		get
		{
			return Instance.m_DefaultBgmVolue;
		}
	}

	/// <summary>
	/// 予約しているゲームスピードを切り替える(1倍と2倍)
	/// </summary>
	public static float	PreserveSwitchDefaultGameSpeed()
	{
		// Cycles the reserved speed: 1 becomes 2, and 2 becomes 3, which is over the limit and
		// wraps back to 1.
		Instance.m_PreserveDefaultGameSpeed++;
		if(Instance.m_PreserveDefaultGameSpeed > 2f)
		{
			Instance.m_PreserveDefaultGameSpeed = 1f;
		}
		return Instance.m_PreserveDefaultGameSpeed;
	}

	/// <summary>
	/// 入力フェーズのスピードを等速に
	/// </summary>
	public static void SetInputPhaseGameSpeed()
	{
		// The default is cleared before SetGameSpeed, so timeScale becomes exactly 1 for input
		// whatever speed is reserved.
		Instance.m_DefaultGameSpeed = 1f;
		SetGameSpeed(1f);
		return;
	}

	/// <summary>
	/// 予約しているスピードをDefaultGameSpeedに適応
	/// </summary>
	public static void UpdateDefaultGameSpeed()
	{ // 設定値に変更
		// SetGameSpeed multiplies its argument by the new default, so passing 1 makes timeScale
		// equal the reserved speed, e.g. 2 for a reserved 2x. Nothing is touched when the two
		// values already match.
		if(Instance.m_DefaultGameSpeed != Instance.m_PreserveDefaultGameSpeed)
		{
			Instance.m_DefaultGameSpeed = Instance.m_PreserveDefaultGameSpeed;
			SetGameSpeed(1f);
		}
	}

	public void ReceiveLinkPrefab_CutInPlayer(LinkPrefab.SendParam param)
	{
		// A negative number only hides the linked prefab. Otherwise its cut-in controller is
		// registered under index 0 for the player here, or index 1 for the enemy in the receiver
		// below.
		if(param.number >= 0)
		{
			this.m_CutEventManager.SetCutInController(0, param.number, param.gmo.GetComponent<BattleCutInController>());
		}
		param.gmo.SetActive(false);
	}

	public void ReceiveLinkPrefab_CutInEnemy(LinkPrefab.SendParam param)
	{
		if(param.number >= 0)
		{
			this.m_CutEventManager.SetCutInController(1, param.number, param.gmo.GetComponent<BattleCutInController>());
		}
		param.gmo.SetActive(false);
	}

	public static void PlayPreservedPanelStatus()
	{
		Instance.m_CutEventManager.PlayPreservedPanelStatus();
	}

	#region    メソッド    return あり
	///-------------------------------------------------------------
	///	<summary>
	///	  バトルマネージャーを初期化
	///	  初期化する内容が増えたら追加して下さい
	///	</summary>
	///-------------------------------------------------------------	
	public void Initialize(BattleStageData _stageData, BattleUnitParamData[] _myTeamUnitList, BattleUnitParamData[] _opTeamUnitList)
	{
		// The volume is read here and kept as the baseline that PlayBGM and ContinueBattleRestart
		// set back.
		this.m_DefaultBgmVolue = SoundPlayer.BgmVolume;
		this.m_StageData = _stageData;
		
		// PlayEffect attaches effects with a null parent to this child, so it must be found before
		// any effect plays.
		this.m_DefaultEffectRoot = base.transform.FindChild("DefaultEffectRoot").transform;
		
		// UIを初期化
		this.m_UIManager.Initialize();
		
		// 各ゲーム要素関係の初期化
		BattleStageManager.Initialize();
		
		BattleTeamManager.Initialize(_myTeamUnitList, _opTeamUnitList);

		// Solo battles outside the tutorial take the saved high-speed preference (2 when set, 1
		// when the data is null or the flag is off). Multiplayer always reserves 2, and tutorials
		// keep the field's initial 1.
		if(!BattleData.isTutorial && !BattleData.multiPlay)
		{
			if(!SaveDataAccessor<SDPlayData>.IsLoaded)
			{ // 未ロードならロード
				SaveDataAccessor<SDPlayData>.Load();
			}

			var playData = SaveDataAccessor<SDPlayData>.Data;
			this.m_PreserveDefaultGameSpeed = playData != null && playData.high_speed_battle ? 2f : 1f;
			BattleUiManager.UpdateGameSpeedButtonDisplay();
		}
		else if(!BattleData.isTutorial && BattleData.multiPlay)
		{
			this.m_PreserveDefaultGameSpeed = 2f;
			BattleUiManager.UpdateGameSpeedButtonDisplay();
		}

		var bUiMng = this.transform.GetComponent<BattleUnitUiManager>();
		if(bUiMng == null)
		{
			BattleDebug.LogError("BattleUnitUiManagerが取得できませんでした.");
		}
		else
		{
			bUiMng.Initialize();
		}

		// Resets the high-score counters for this battle. The loop below sums enemy levels and
		// skips absent units, e.g. levels 10 and 12 plus an absent slot give 22.
		Cosmicball.RuntimeData.BattleHighScoreEventInfo = new int[(int)Battle.HighScoreEvent.LENGTH];
		for(int i=0; i<(int)Battle.HighScoreEvent.LENGTH; ++i)
		{
			Cosmicball.RuntimeData.BattleHighScoreEventInfo[i] = 0;
		}
		// 敵のレベル合計値
		for(int i=0; i<BattleTeamManager.UNIT_NUM; ++i)
		{
			if(!_opTeamUnitList[i].is_absent)
			{
				Cosmicball.RuntimeData.BattleHighScoreEventInfo[(int)Battle.HighScoreEvent.ENEMY_STRENGTH] += _opTeamUnitList[i].level;
			}
		}

		// The all-hit and all-catch entries start at 1, unlike the other counters set above.
		Cosmicball.RuntimeData.BattleHighScoreEventInfo[(int)Battle.HighScoreEvent.ALL_HIT] = 1;
		Cosmicball.RuntimeData.BattleHighScoreEventInfo[(int)Battle.HighScoreEvent.ALL_CATCH] = 1;

		return;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	///-------------------------------------------------------------
	///	<summary>
	///	  バトルが無事に再開できたかチェック
	///	</summary>
	///-------------------------------------------------------------
	public IEnumerator BattleResume()
	{
		yield return null;
	}

	/// <summary>
	/// ユニットの予約命令を取得する
	/// </summary>
	public static BattleCommand	GetReservationCommand(int _seqTeam)
	{
		return Instance.m_TeamManager.GetReservationCommand(_seqTeam);
	}
	/// <summary>
	/// バトル開始演出のフェーズへ移行する.
	/// </summary>
	public static void BattleStartDirection()
	{
		BattlePhase.ChangePhase(BattlePhase.Type.BATTLE_READY);
	}
	/// <summary>
	/// バトルマネージャの入力フェーズを開始する.
	/// </summary>
	public static void BattleStart()
	{
		// Runs the same start as a later turn: InputPhaseStart resets the throw key and picks
		// attack or defence input, the command phases are set, and the stage mission counters get
		// fresh arrays.
		Instance.InputPhaseStart();
		
		Instance.m_TeamManager.SetBattleCommandPhases();

		Instance.ResetStageMissionRuntimeData();


		// Tutorial help runs only on turns that TutorialBattle marks; TutorialBattleStep locks
		// input until its script has played.
		if(BattleData.isTutorial && TutorialBattle.InputPhaseTutorialHappen(BattlePhase.turnNum) == true)
		{
			TutorialBattleStep(Battle.TutorialTiming.INPUT_PHASE_START);
		}
	}

	/// <summary>
	/// ステージミッションのランタイムデータをリセットする. 
	/// </summary>
	public void ResetStageMissionRuntimeData()
	{
		// Fresh arrays of UNIT_MAX slots, one per unit number. AddStageMissionCount increments
		// BattleActivateSsCount by unit index, and UpdateTurnStartData saves these same
		// references.
		Cosmicball.RuntimeData.BattleActivateSsCount = new int[BattleConst.UNIT_MAX];
		Cosmicball.RuntimeData.BattleCurbCountList   = new int[BattleConst.UNIT_MAX];
		Cosmicball.RuntimeData.BattleCurbOpUnitId    = new List<int>();
	}

	/// <summary>
	/// すべてのユニットの初期振り向き方向を適応
	/// </summary>
	public static void SetInitialUnitsDirection()
	{
		BattleUnit tmpUnit = null;
		for(int tmpTeamKey=0; tmpTeamKey<BattleTeamManager.TEAM_NUM; ++tmpTeamKey)
		{
			for(int tmpUnitNo=0; tmpUnitNo<BattleTeamManager.UNIT_NUM; ++tmpUnitNo)
			{
				tmpUnit = BattleManager.GetUnit(tmpTeamKey, tmpUnitNo);
				if(tmpUnit.removed)
				{
					continue;
				}
				// Team 0 turns toward +x and team 1 toward -x with a vector 1.5 long; removed
				// units are left as they are.
				tmpUnit.TurnBegin(Vector3.right * 1.5f  * (tmpTeamKey == 0 ? 1f : -1f), 0, BattleTime.currentBattleFrame);
				tmpUnit.ClearEffectData();
			}
		}
	}
	
	/// <summary>
	/// Ends the turn only when BattleEndCheck returns something other than -1, clearing the ball
	/// throw frame data first, just as Update does.
	/// </summary>
	public static void CheckContinueBattleFinish()
	{
		if(BattleEndCheck() == -1)
		{
			return;
		}
		
		BattleBall.ResetBallThrowFrameInfo();

		Instance.m_BattleScene.TurnFinish();
	}

	/// <summary>
	/// ターン終了の監視
	/// </summary>
	private void Update()
	{
		// Runs every frame. Once the game is finished nothing more is checked; otherwise the turn
		// ends on the first frame TurnFinishCheck holds. The close key it needs is moved back to
		// -1 only by InputPhaseStart.
		if(BattlePhase.gameIsFinished == true)
		{
			return ;
		}

		if(TurnFinishCheck() == false)
		{
			return ;
		}

		BattleBall.ResetBallThrowFrameInfo();

		Instance.m_BattleScene.TurnFinish();
	}
	
	/// <summary>
	/// ターン終了したか?をチェックする.
	/// </summary>
	/// <returns>true:ターン終了か.</returns>
	private bool TurnFinishCheck()
	{
		// Every gate must pass: the ball is held, the throw sequence is closed, the result is not
		// a turn-change movie, the phase is ACTION_BALL with no scene sub-phase, and battle time
		// is not stopped.
		if(BattleBall.state != Battle.BallState.Possess)
		{
			return false;
		}
		if(m_ThrowUnitKeyNow != this.BALL_TRANSITION_CLOSE_KEY)
		{
			return false;
		}
		if(Cosmicball.RuntimeData.CurrentBattleResult == Battle.BattleResult.MOVIE_CHANGE_TURN)
		{
			return false;
		}

		if(BattlePhase.NowPhase != BattlePhase.Type.ACTION_BALL)
		{
			return false;
		}
		if(BattleScene.PhaseIsNone == false)
		{
			return false;
		}
		if(BattleTime.timeScale == 0)
		{ // タイムスケールが0の時はターン終了させない
			return false;
		}

		{
			// A unit with the death-warrant status whose checked limit entry reads 1 is executed
			// here, and if it holds the ball it loses it first. In that frame later moving units
			// are skipped and false is still returned, so the turn can end on a following frame at
			// the earliest.
			BattleUnit tmpUnit = null;
			bool tmpZankanTurnFinish = false; // 処理実施できたか
			for(int tmpTeam = 0; tmpTeam < BattleTeamManager.TEAM_NUM; ++tmpTeam)
			{
				for(int tmpUnitNo= 0; tmpUnitNo < BattleTeamManager.UNIT_NUM; ++tmpUnitNo)
				{
					tmpUnit = BattleManager.GetUnit(tmpTeam, tmpUnitNo);
					if(tmpUnit.removed)
					{
						continue;
					}
					if(tmpUnit.IsStatus(Battle.Status.Type.DEATH_WARRANT) && tmpUnit.statusLimitTurnList[8] == 1)
					{
						// リーサル発動
						if(BattleBall.IsBallOwner(tmpTeam * 10 + tmpUnitNo))
						{
							BattleLoseBall.Instance.HitLoseBallSpin(Battle.LoseBallType.DEATH_WARRANT);
						}
						tmpUnit.DeathWarrantRun();
						tmpZankanTurnFinish = true;
						continue;
					}
					// A unit still moving, being force-moved, out of Idle or in a curb state keeps
					// the turn open.
					if(tmpUnit.M_IsMoving || tmpUnit.forceMoveType != Battle.ForceMoveType.NONE || tmpUnit.state != Battle.UnitState.Idle || tmpUnit.curbType != Battle.CurbType.NONE)
					{
						if(tmpZankanTurnFinish)
						{ // 処理を発動したフレームだけはスルー
							continue;
						}
						return false;
					}
				}
			}
			if(tmpZankanTurnFinish)
			{
				return false;
			}
		}
		return true;
	}

	public static bool RaidBossLimitTimeCheck()
	{
		// Only a raid battle whose remaining limit time is 0 or less counts as timed out. The
		// result then becomes LOSE, the escape dialog is created, and true tells the caller to
		// stop its own processing.
		if(BattleData.isRaidBattle == false || 0 < BattleData.raidBossLimitTime)
		{
			return false;
		}

		Cosmicball.RuntimeData.CurrentBattleResult = Battle.BattleResult.LOSE;

		// コンテニューダイアログの生成
		BattleUiManager.CreatedDialogEscapeRaidBoss();
		return true;
	}

	/// <summary>
	/// バトルマネージャの入力フェーズを終了し,
	/// アクション(演出)フェーズに移行する.
	/// </summary>
	public static void ActionStart()
	{
		// Stage mission counts and the AI command are produced only outside multiplayer; the
		// mission count reads the player's reserved command before the AI command is stored.
		if(!BattleData.multiPlay){Instance.AddStageMissionCount();}	// NPC戦で実施

		if(BattleData.isTutorial)
		{
			TutorialBattle.ClearArrowRoot();
		}
		
		if(!BattleData.multiPlay){Instance.SetEnemyTeamBattleCommand(BattlePhase.NowPhase);}

		Instance.StartCoroutine(Instance.ActionStartCoroutine());
	}
	
	private IEnumerator ActionStartCoroutine()
	{
		// Waits for the menu to finish closing, then for every unit in play to stop moving,
		// checking once per frame. Only then does the action phase begin, and
		// CheckProceedActionPhase advances it as far as it can go without waiting.
		BattleUiManager.CloseMenuUI();

		while(true)
		{
			if(BattleUiManager.isClosingMenuUI)
			{
				yield return null;
			}
			else
			{
				break;
			}
		}
		bool allUnitIsNotMoving = false;
		BattleUnit[] myUnitList = BattleManager.GetUnitList(BattleTeamManager.MY_SIDE);
		BattleUnit[] opUnitList = BattleManager.GetUnitList(BattleTeamManager.OP_SIDE);

		while(true)
		{
			allUnitIsNotMoving = true;

			for(int ii=0; ii<BattleTeamManager.UNIT_NUM; ++ii)
			{
				if((!myUnitList[ii].removed && myUnitList[ii].M_IsMoving)
				|| (!opUnitList[ii].removed && opUnitList[ii].M_IsMoving))
				{
					allUnitIsNotMoving = false;
				}
			}
			if(allUnitIsNotMoving)
			{
				break;
			}
			yield return null;
		}
		BattlePhase.ChangePhase(BattlePhase.Type.ACTION_START);

		BattleManager.CheckProceedActionPhase();
	}

	/// <summary>
	/// ドロップアイテムに紐付く情報をセットする
	/// </summary>
	public static void SetDropTimeInfo()
	{
		BattleUnit[] opTeamUnitList = BattleManager.GetUnitList(BattleTeamManager.OP_SIDE);

		for(int ii=0; ii<BattleTeamManager.UNIT_NUM; ++ii)
		{
			// dropItemList is read by unit number, one entry per enemy slot, so it must hold at
			// least UNIT_NUM entries.
			opTeamUnitList[ii].SetDropItemInfo(BattleData.dropItemList[ii]);
		}
	}

	/// <summary>
	/// ステージミッションのカウントを進める
	/// 
	/// - 投球回数
	/// - 光彩使用回数
	/// - 配置変更回数
	/// </summary>
	private void AddStageMissionCount()
	{
		// The throw count kept is the largest seen so far, taken as the command's throw_unit_no
		// length minus 2; a 5-entry list stores 3 unless a larger value is already there.
		BattleCommand nextThrowTeamCommand = GetReservationCommand(BattleTeamManager.MY_SIDE);

		// 投球回数
		if(nextThrowTeamCommand.throw_unit_no != null && Cosmicball.RuntimeData.BattleStageMissionInfo[2] < nextThrowTeamCommand.throw_unit_no.Length - 2)
		{
			Cosmicball.RuntimeData.BattleStageMissionInfo[2] = nextThrowTeamCommand.throw_unit_no.Length - 2;
		}

		
		BattleUnit[] myUnitList = BattleManager.GetUnitList(BattleTeamManager.MY_SIDE);
		for(int ii=0; ii<BattleTeamManager.UNIT_NUM; ++ii)
		{
			if(myUnitList[ii].removed)
			{ // いない
				continue;
			}

			// 光彩使用回数
			if(0 < myUnitList[ii].injectFightingSpirit)
			{
				// One point per turn for each present unit that had fighting spirit injected;
				// InputPhaseStart later clears that amount with GetAndResetInjectFightingSpirit.
				Cosmicball.RuntimeData.BattleActivateSsCount[ii]++;
			}

			// 配置変更の数
			if(nextThrowTeamCommand.phase_id == (int)BattlePhase.Type.DEF_OPERATION
			&& myUnitList[ii].infield
			&& BattleInput.homePanelList(BattleTeamManager.MY_SIDE, ii) != nextThrowTeamCommand.home_panel_list[ii])
			{
				// In the defence input phase, each infield unit whose input home panel differs
				// from the commanded one counts as one placement change.
				Cosmicball.RuntimeData.BattleStageMissionInfo[(int)Battle.StageMission.Type.TOTAL_MOVE_COUNT]++;
			}
		}
	}

	/// <summary>
	/// 入力完了からアクションフェーズに入る直前のユニットの振り向きなどが終わった後に自動で動かされる.
	/// </summary>
	public static void CheckProceedActionPhase()
	{
		// Repeats ProceedActionPhase while it says the next phase can be handled at once. A false
		// return means a cut-in, a defence move or the ball transition is running;
		// PreserveProceedActionPhase calls this again after defence moves.
		while(true)
		{
			if(ProceedActionPhase() == false)
			{
				break;
			}
		}
	}

	/// <summary>
	/// ターンの終了処理を行う.
	/// </summary>
	public static void TurnFinish()
	{
		// A turn end that arrives while input is allowed is logged and dropped.
		if(BattlePhase.IsInputtablePhase)
		{
			BattleDebug.LogError("既に入力可能フェーズのはずなのにターン終了と判定されました(このエラーが出たら山本に教えてください).");
			return;
		}

		int result = BattleEndCheck();
		// WIN, LOSE and MOVIE_CHANGE_TURN finish the game. NONE opens the next input phase, and
		// any other value is logged and then also opens it.
		switch(result)
		{
		case Battle.BattleResult.WIN: // FALLTHROUGH
		case Battle.BattleResult.LOSE: // FALLTHROUGH
		case Battle.BattleResult.MOVIE_CHANGE_TURN:
			BattlePhase.ChangePhase(BattlePhase.Type.GAME_SET);
			return;
		case Battle.BattleResult.NONE: //FALLTHROUGH
			break;
		default:
			BattleDebug.LogError("不適切なResultです. " + result);
			break;
		}

		Instance.InputPhaseStart();

		if(BattleData.isTutorial && TutorialBattle.InputPhaseTutorialHappen(BattlePhase.turnNum) == true)
		{
			TutorialBattleStep(Battle.TutorialTiming.INPUT_PHASE_START);
		}
	}
	private void InputPhaseStart()
	{
		Instance.m_TeamManager.SetBattleCommandPhases();
		// -1 readies the sequence for BallTransitionStart, which rejects any other value. It also
		// moves the key off the close value, so TurnFinishCheck stops reporting a finished turn.
		Instance.m_ThrowUnitKeyNow = -1;

		BattleUiManager.ClearFightingSpirit();

		// The snapshot is written before the panel turn counts and per-unit status updates below
		// run.
		if(BattleData.comebackOkBattle == true)
		{
			Instance.UpdateTurnStartData(SaveType.INPUT_PHASE_START);
		}

		BattleStageManager.PanelStatusTurnCountCheck();

		BattleUnit	tmpUnit = null;
		for(int ii=0; ii<BattleTeamManager.TEAM_NUM; ++ii)
		{
			for(int jj=0; jj<BattleTeamManager.UNIT_NUM; ++jj)
			{
				tmpUnit = GetUnit(ii, jj);
				if(tmpUnit.removed)
				{
					continue;
				}
				tmpUnit.CheckTurnCureStatus();

				tmpUnit.PoisonDamageCheck();
				tmpUnit.TurnFinish();
				
				// Fighting spirit injected this turn is collected and reset for both teams, but
				// only the player's amount goes to the gauge UI.
				if(0 < tmpUnit.injectFightingSpirit)
				{
					switch(ii)
					{
					case BattleTeamManager.MY_SIDE:
						BattleUiManager.PreserveChangeFightingSpirit(ii, tmpUnit.GetAndResetInjectFightingSpirit());
						break;
					case BattleTeamManager.OP_SIDE:
						tmpUnit.GetAndResetInjectFightingSpirit(); // UIには影響しない処理
						break;
					}
				}
			}
		}

		// A ball owner with a clogs number below 10 is on team 0, so the player enters attack
		// input; otherwise the player defends.
		BattlePhase.Type tmpNextPhase = BattleBall.ownershipUnitClogsNo < 10 ? BattlePhase.Type.ATK_OPERATION : BattlePhase.Type.DEF_OPERATION;
		BattlePhase.ChangePhase(tmpNextPhase);
	}
	

	/// <summary>
	/// ターン開始時の復帰データを保存する
	/// </summary>
	private void UpdateTurnStartData(SaveType _saveType)
	{
		// 復帰データ保存
		var initData = SaveDataAccessor<SDBattleInitData>.Data;

		// コンティニュー応答直後のみ更新
		if(_saveType == SaveType.AFTER_CONTINUE_RESPONSE)
		{
			// AFTER_CONTINUE_RESPONSE counts the continue only if a request was pending, clears
			// the pending flag, and then goes on to the full snapshot below.
			if(initData.battleData.m_IsWaitResponse)
			{
				initData.battleData.m_ContinueNum++;
			}
			else
			{ // ありえないのでエラー
				BattleDebug.LogError("m_IsWaitResponse == false です.");
			}
			initData.battleData.m_IsWaitResponse = false;
		}

		// コンティニューフラグ上げ
		if(_saveType == SaveType.BEFORE_CONTINUE_REQUEST)
		{
			// BEFORE_CONTINUE_REQUEST only raises the pending flag and saves, keeping the previous
			// snapshot; CheckBattleReadyContinueNum reads this flag on restart.
			initData.battleData.m_IsWaitResponse = true;
			SaveDataAccessor<SDBattleInitData>.Data = initData;
			SaveDataAccessor.Save(typeof(SDBattleInitData));
			return;
		}

		if(initData.battleData.m_IsWaitResponse)
		{
			BattleDebug.LogError("m_IsWaitResponse == true です.");
		}

		// ターン開始時の状態を保存, 復帰時に利用する
		initData.battleData.m_CurrentBattleResult					= Cosmicball.RuntimeData.CurrentBattleResult;
		// Runtime lists and arrays are assigned to the save data as they are, not element by
		// element. The drop list, respawn lists and panel codes below are built as new
		// collections.
		initData.battleData.m_ActivityPointList 					= Cosmicball.RuntimeData.ActivityPointList;
		initData.battleData.m_BattleRecord 							= Cosmicball.RuntimeData.BattleRecord;
		initData.battleData.m_CurrentBattleIsTimeOut 				= Cosmicball.RuntimeData.CurrentBattleIsTimeOut;

		initData.battleData.battleTurnNum 							= Cosmicball.RuntimeData.BattleTurnNum;					// バトルターン数ミッション用
		initData.battleData.battleDropItemUnitList 					= Cosmicball.RuntimeData.BattleDropItemUnitList;		// ドロップしたユニットのミッション用
		initData.battleData.battleStageMissionInfo 					= Cosmicball.RuntimeData.BattleStageMissionInfo;		// ステージミッション格納用
		initData.battleData.battleActivateSsCount 					= Cosmicball.RuntimeData.BattleActivateSsCount;
		initData.battleData.battleCurbCountList                     = Cosmicball.RuntimeData.BattleCurbCountList;
		initData.battleData.battleCurbOpUnitId                      = Cosmicball.RuntimeData.BattleCurbOpUnitId;
		
		initData.battleData.highScoreEventList           			= Cosmicball.RuntimeData.BattleHighScoreEventInfo;

		initData.battleData.m_SuccessionPhase[BattleTeamManager.MY_SIDE] = BattlePhase.GetSuccessionPhase(0, true);
		initData.battleData.m_SuccessionPhase[BattleTeamManager.OP_SIDE] = BattlePhase.GetSuccessionPhase(0, false);

		initData.battleData.m_RealMoney								= Cosmicball.RuntimeData.RealMoney;

		initData.battleData.m_OldATKorDEF							= BattlePhase.oldATKorDEF;

		// Marks the saved data as resumable.
		initData.battleData.m_BattleReturn = true;

		// Records how many values each random generator has produced, so that BattleReturnInit can
		// draw the same number again.
		initData.battleData.m_UseRandomValue						= BattleUtil.useRandomValue;
		initData.battleData.m_UseRandomAIValue						= BattleUtil.useRandomAIValue;
		initData.battleData.m_TurnNum								= BattlePhase.turnNum;
		
		initData.battleData.m_BallOwnerUnitClogsNo					= BattleBall.ownershipUnitClogsNo;

		initData.battleData.m_BattleDropItemUnitList = new List<int>();
		initData.battleData.m_PanelStatueList = new int[(int)Battle.SidePanelData.MAX];
		for(int jj = 0; jj < BattleTeamManager.TEAM_NUM; ++jj)
		{
			for(int ii = 1; ii <= (int)Panel.Position.HOME5; ++ii)
			{ 
				// Packs one panel into an int at index team * 10 + panel, as status * 10000 +
				// panel turns * 100 + unit turns. Status 3 with 2 and 5 turns gives 30205; each
				// turn count must stay under 100 to unpack correctly.
				initData.battleData.m_PanelStatueList[jj * 10 + ii] = BattleStageManager.panelAilmentList[jj, ii].panelStatus * 10000 + BattleStageManager.panelAilmentList[jj, ii].turnNumPanel * 100 + BattleStageManager.panelAilmentList[jj, ii].turnNumUnit;
			}
		}
		
		
		for(int ii = 0; ii < Cosmicball.RuntimeData.BattleDropItemUnitList.Count; ++ii)
		{
			initData.battleData.m_BattleDropItemUnitList.Add(Cosmicball.RuntimeData.BattleDropItemUnitList[ii]);
		}
		
		int scoreValue = 0;
		BattleUnit tmpUnit = null;
		for(int jj = 0; jj < BattleTeamManager.TEAM_NUM; ++jj)
		{
			// Team 0 takes the left UI score and team 1 the right one.
			scoreValue = jj == BattleTeamManager.MY_SIDE ? BattleUiManager.GetScoreLeft() : BattleUiManager.GetScoreRight();
			if(initData.battleData.m_TeamData[jj] == null)
			{
				initData.battleData.m_TeamData[jj] = new SDBattleInitData.TurnStartTeamData();
			}

			int[] respawnList = BattleTeamManager.GetRespawnList(jj);
			initData.battleData.m_TeamData[jj].m_RespawnList = new int[respawnList.Length];
			for(int ii = 0; ii < respawnList.Length; ++ii)
			{
				initData.battleData.m_TeamData[jj].m_RespawnList[ii] = respawnList[ii];
			}

			initData.battleData.m_TeamData[jj].SetTeamData(scoreValue, BattleUiManager.GetCosmoValue(jj));
			for(int ii = 0; ii < BattleTeamManager.UNIT_NUM; ++ii)
			{
				tmpUnit = BattleManager.GetUnit(jj, ii);
				if(initData.battleData.m_TeamData[jj].m_UnitData[ii] == null)
				{
					initData.battleData.m_TeamData[jj].m_UnitData[ii] = new SDBattleInitData.TurnStartUnitData();
				}
				initData.battleData.m_TeamData[jj].m_UnitData[ii].SetUnitData(tmpUnit);
			}

			// Saves each continuing skill property of the team, so that BattleReturnInit can add
			// them back with AddContinuePropertyData.
			int size = this.m_CutEventManager.continuePropertyLists[jj].Count;
			initData.battleData.m_TeamData[jj].m_SkillData = new SDBattleInitData.TurnStartSkillData[size];
			for(int ii = 0; ii < size; ++ii)
			{
				initData.battleData.m_TeamData[jj].m_SkillData[ii] = new SDBattleInitData.TurnStartSkillData();
				initData.battleData.m_TeamData[jj].m_SkillData[ii].SetSkillData(this.m_CutEventManager.continuePropertyLists[jj][ii]);
			}
		}

		// セーブ
		SaveDataAccessor<SDBattleInitData>.Data = initData;
		SaveDataAccessor.Save(typeof(SDBattleInitData));
	}

	/// <summary>
	/// コンティニュー回数から復帰できるかを判定する
	/// </summary>
	public static Battle.ContinueNumCheckResult CheckBattleReadyContinueNum(int continueNum)
	{
		// Battles without continues always start normally. With a request pending, a count one
		// above the saved one means parameters are reset, an equal count starts normally, and
		// anything else is invalid; e.g. saved 2 gives reset for 3, start for 2, invalid for 4.
		// With no request pending, a match maps to enum value 0 and any mismatch to 1.
		if(!BattleData.enableContinue)
		{
			return Battle.ContinueNumCheckResult.BATTLE_START_OK;
		}

		var initData = SaveDataAccessor<SDBattleInitData>.Data;
		if(initData.battleData.m_IsWaitResponse)
		{ // コンティニューの応答待ちで保存されていた場合
			if(continueNum == initData.battleData.m_ContinueNum + 1)
			{
				// リクエスト完了時のコンティニュー回数は一つ多いので, パラメータもリセットしてバトル開始する
				return Battle.ContinueNumCheckResult.PARAM_RESET_BATTLE_START;
			}
			if(continueNum == initData.battleData.m_ContinueNum)
			{
				return Battle.ContinueNumCheckResult.BATTLE_START_OK;
			}
			return Battle.ContinueNumCheckResult.INVALID_BATTLE;
		}
		return (Battle.ContinueNumCheckResult)(continueNum == initData.battleData.m_ContinueNum ? 0 : 1);
	}

	// 最初のバトル開始時のみHPを初期値にする
	public static void CheckBattleStartHp() 
	{	
		BattleUnit[] tmpUnitList = null;
		for(int ii = 0; ii < BattleTeamManager.TEAM_NUM; ++ii)
		{
			tmpUnitList = BattleManager.GetUnitList(ii);
			for(int jj = 0; jj < BattleTeamManager.UNIT_NUM; ++jj)
			{
				if(BattleData.isRaidBattle && ii == BattleTeamManager.OP_SIDE && jj == 0)
				{
					// The raid boss, opposing unit 0, starts from its carried-over current_hp and
					// every other unit starts at full HP; later calls leave hpNow alone.
					tmpUnitList[jj].hpNow = Instance.m_FirstBattleStarted ? tmpUnitList[jj].hpNow : tmpUnitList[jj].unitParam.current_hp; // NOTE: hpNowを現在のHPに変更
				}
				else
				{
					tmpUnitList[jj].hpNow = Instance.m_FirstBattleStarted ? tmpUnitList[jj].hpNow : tmpUnitList[jj].hpMax;
				}
			}
		}

		Instance.m_FirstBattleStarted = true;
	}

	/// <summary>
	/// バトルから復帰するためにBattleスタートの一番最初で呼ばれるメソッドを実施
	/// セットしたデータが以降のコンティニューできちんと利用できることを確かめること!
	/// </summary>
	public void BattleReturnInit(SDBattleInitData.TurnStartBattleData turnStartBattleData)
	{
		// Restores the snapshot written by UpdateTurnStartData. Unit and skill data are read from
		// m_TurnStartBattleData, so that field must be set before this call, and
		// SetUnitParamBattleStart must run afterwards for the second half of the unit data.
		Instance.m_FirstBattleStarted = true;

		Cosmicball.RuntimeData.CurrentBattleResult   = turnStartBattleData.m_CurrentBattleResult;
		Cosmicball.RuntimeData.SetActivityPointList(turnStartBattleData.m_ActivityPointList);
		Cosmicball.RuntimeData.SetBattleRecord(turnStartBattleData.m_BattleRecord);
		Cosmicball.RuntimeData.CurrentBattleIsTimeOut= turnStartBattleData.m_CurrentBattleIsTimeOut;
		Cosmicball.RuntimeData.BattleTurnNum         = turnStartBattleData.battleTurnNum;
		Cosmicball.RuntimeData.BattleDropItemUnitList= turnStartBattleData.battleDropItemUnitList;
		Cosmicball.RuntimeData.BattleStageMissionInfo= turnStartBattleData.battleStageMissionInfo;
		Cosmicball.RuntimeData.BattleActivateSsCount = turnStartBattleData.battleActivateSsCount;
		Cosmicball.RuntimeData.BattleCurbCountList   = turnStartBattleData.battleCurbCountList;
		Cosmicball.RuntimeData.BattleCurbOpUnitId    = turnStartBattleData.battleCurbOpUnitId;
		Cosmicball.RuntimeData.BattleHighScoreEventInfo = turnStartBattleData.highScoreEventList;
		BattlePhase.SetSuccessionPhase(turnStartBattleData.m_SuccessionPhase[BattleTeamManager.MY_SIDE], turnStartBattleData.m_SuccessionPhase[BattleTeamManager.OP_SIDE]);

		Cosmicball.RuntimeData.RealMoney             = turnStartBattleData.m_RealMoney;

		BattlePhase.oldATKorDEF 					 = turnStartBattleData.m_OldATKorDEF;

		// 乱数の消費回数を再現する
		for(int ii = 0; ii < turnStartBattleData.m_UseRandomValue; ++ii)
		{
			// Draws and discards as many values as were used before saving, so later random
			// results continue the same sequence. The AI generator is advanced separately through
			// GetAIRandomValue.
			BattleUtil.GetRandomValue(2, 7);
		}

		for(int ii = 0; ii < turnStartBattleData.m_UseRandomAIValue; ++ii)
		{ // AIはGetAIRandomValueなので扱いに注意!
			BattleUtil.GetAIRandomValue(0, 1);
		}

		for(int ii = 0; ii < BattleTeamManager.TEAM_NUM; ++ii)
		{
			for(int jj = 1; jj <= (int)Panel.Position.HOME5; ++jj)
			{
				int panelValue = turnStartBattleData.m_PanelStatueList[ii * 10 + jj];
				// Zero marks an untouched panel. Other values unpack with the layout they were
				// packed with, e.g. 30205 gives status 3, 2 panel turns and 5 unit turns.
				if(0 < panelValue)
				{
					BattleStageManager.SetStatus(ii, jj,
					                             (panelValue/10000)%100, (panelValue/100)%100, panelValue%100, false);
				}
			}
		}

		BattlePhase.SetTurnNum(turnStartBattleData.m_TurnNum);
		
		BattleUnit[] tmpUnitList = null;
		for(int ii = 0; ii < BattleTeamManager.TEAM_NUM; ++ii)
		{
			tmpUnitList = BattleManager.GetUnitList(ii);
			for(int jj = 0; jj < BattleTeamManager.UNIT_NUM; ++jj)
			{
				if(tmpUnitList[jj] != null 
					&& Instance.m_TurnStartBattleData.m_TeamData[ii] != null
					&& Instance.m_TurnStartBattleData.m_TeamData[ii].m_UnitData[jj] != null)
				{
					tmpUnitList[jj].SetBattleReturnParamFirst(Instance.m_TurnStartBattleData.m_TeamData[ii].m_UnitData[jj]);
				}
			}
		}

		
		for(int ii=0; ii<BattleTeamManager.TEAM_NUM; ++ii)
		{
			int length = Instance.m_TurnStartBattleData.m_TeamData[ii].m_SkillData.Length;
			for(int jj = 0; jj < length; ++jj)
			{ // 常時スキル効果分
				this.m_CutEventManager.AddContinuePropertyData(ii, Instance.m_TurnStartBattleData.m_TeamData[ii].m_SkillData[jj]);
			}
		}

		// スコアの復元と配置の復元
		for(int ii = 0; ii < BattleTeamManager.TEAM_NUM; ++ii)
		{
			m_TeamManager.SetRespawnList(ii, turnStartBattleData.m_TeamData[ii].m_RespawnList);
			{
				// The score is set through a coroutine with a duration of 0, and the cosmo value
				// is applied with NORMAL_SET.
				StartCoroutine(m_TeamManager.SetScore(ii, turnStartBattleData.m_TeamData[ii].m_Score, 0f));
			}

			BattleUiManager.PreserveChangeFightingSpirit(ii, turnStartBattleData.m_TeamData[ii].m_Cosmo, 0f, Battle.CosmoChangeType.NORMAL_SET);
		}


		//--------------------------------------
		// ドロップアイテム情報
		//--------------------------------------
		BattleUnit drubanUnit = null;

		// Each saved enemy unit number adds its drop to the UI again. A resource string that does
		// not parse as an integer is logged and shown as type 0.
		Cosmicball.RuntimeData.BattleDropItemUnitList = new List<int>();
		for(int ii = 0; ii < turnStartBattleData.m_BattleDropItemUnitList.Count; ++ii)
		{

			drubanUnit = BattleManager.GetUnit(BattleTeamManager.OP_SIDE, turnStartBattleData.m_BattleDropItemUnitList[ii]);
			int dropItemType = -1;
			if(!int.TryParse(drubanUnit.dropItemResource, out dropItemType))
			{
				BattleDebug.LogError("tmpUnit.dropItemResource が null です.");
				dropItemType = 0;
			}

			BattleUiManager.AddDropItem(dropItemType, drubanUnit.M_UnitNo, Vector3.zero);
		}
	}

	/// <summary>
	/// 復帰データのユニットパラメータを戻して立ち上げるために利用する
	/// </summary>
	public static void SetUnitParamBattleStart()
	{
		BattleUnit[] tmpUnitList = null;
		// Second restore pass. It does nothing when no snapshot is pending and clears the snapshot
		// at the end, so each snapshot is applied once.
		if(Instance.m_TurnStartBattleData == null)
		{
			return;
		}

		for(int ii = 0; ii < BattleTeamManager.TEAM_NUM; ++ii)
		{
			tmpUnitList = BattleManager.GetUnitList(ii);
			for(int jj = 0; jj < BattleTeamManager.UNIT_NUM; ++jj)
			{
				if(tmpUnitList[jj] != null 
					&& Instance.m_TurnStartBattleData.m_TeamData[ii] != null
					&& Instance.m_TurnStartBattleData.m_TeamData[ii].m_UnitData[jj] != null)
				{
					tmpUnitList[jj].SetBattleReturnParamSecond(Instance.m_TurnStartBattleData.m_TeamData[ii].m_UnitData[jj]);
				}
			}
		}
		Instance.m_TurnStartBattleData = null;
	}
	
	///-------------------------------------------------------------
	///	<summary>
	///	  AIのコマンドを設定する.
	///	</summary>
	///-------------------------------------------------------------
	private void SetEnemyTeamBattleCommand(BattlePhase.Type _myPhase)
	{
		if(BattleData.multiPlay)
		{
			BattleDebug.LogError("BattleData.multiPlay == true");
			return ;
		}

		//-------------------------
		// チュートリアル
		//-------------------------
		if(BattleData.isTutorial)
		{
			BattleCommand tmpAICommand = TutorialBattle.GetEnemyCommand(BattlePhase.turnNum);
			m_TeamManager.SetBattleCommand(BattleTeamManager.OP_SIDE, tmpAICommand);
			return ;
		}

		//-------------------------
		// 通常
		//-------------------------
		if(m_AICtrl != null)
		{
			// The AI plays the side opposite to the player's input phase: player attack means AI
			// defence, and anything else means AI attack.
			BattlePhase.Type tmpAIPhase = (BattlePhase.Type)(_myPhase == BattlePhase.Type.ATK_OPERATION ?
					BattlePhase.Type.DEF_OPERATION : BattlePhase.Type.ATK_OPERATION);
			BattleCommand tmpAICommand = m_AICtrl.Run(
				tmpAIPhase,
				BattleData.userDatas[BattleTeamManager.OP_SIDE].ai_id,
				new List<BattleUnit>(BattleManager.GetUnitList(BattleTeamManager.OP_SIDE)),
				new List<BattleUnit>(BattleManager.GetUnitList(BattleTeamManager.MY_SIDE)),
				null);
			m_TeamManager.SetBattleCommand(BattleTeamManager.OP_SIDE, tmpAICommand);
			return ;
		}
	}

	/// <summary>
	///     オートバトル中であれば、入力フェーズをAIに設定させる。
	/// </summary>
	/// <param name="_myPhase">自チームの現在の状態</param>
	public static void ProceedAutoBattle(BattlePhase.Type _myPhase)
	{
		// Acts only while auto battle is on. The speed button is disabled and the reserved speed
		// applied before the AI runs, and a raid timeout ends the turn as a loss with no command
		// produced.
		if(!BattleUiManager.isAutoBattleCurrent || Instance.m_AICtrl == null)
		{
			return ;
		}

		// オート戦開始時にスピードボタン押しちゃうとだめ
		BattleUiManager.SetPlaySpeedButtonEnable(false);

		BattleManager.UpdateDefaultGameSpeed();

		// 制限時間が切れたときは負け扱いにする
		if(RaidBossLimitTimeCheck()){ return; }

		// The player's AI id is raised to at least 1 before running, and the resulting command is
		// then treated as confirmed input.
		BattleCommand tmpAICommand = Instance.m_AICtrl.Run(
			_myPhase,
			Mathf.Max(1,BattleData.userDatas[BattleTeamManager.MY_SIDE].ai_id),
			new List<BattleUnit>(BattleManager.GetUnitList(BattleTeamManager.MY_SIDE)),
			new List<BattleUnit>(BattleManager.GetUnitList(BattleTeamManager.OP_SIDE)),
			null);
		Instance.m_TeamManager.SetBattleCommand(BattleTeamManager.MY_SIDE, tmpAICommand);

		// オートの場合は勝手にコマンド入力完了とみなす
		SetCompleteInputCommand_After();
	}


	///-------------------------------------------------------------
	///	<summary>
	///	  勝敗の確認をし,決定していればその値を返します.
	///	  決まっていない場合,BATTLE_RESULT_UNKNOWNを返します.
	///	</summary>
	///-------------------------------------------------------------	
	public static int	BattleEndCheck()
	{
		// Once a result other than NONE is stored it is returned unchanged; only while it is NONE
		// does the team manager judge again, and its answer is stored.
		if(Cosmicball.RuntimeData.CurrentBattleResult != Battle.BattleResult.NONE)
		{
			return Cosmicball.RuntimeData.CurrentBattleResult;
		}
		Cosmicball.RuntimeData.CurrentBattleResult = Instance.m_TeamManager.BattleEndCheck();

		return Cosmicball.RuntimeData.CurrentBattleResult;
	}



	///-------------------------------------------------------------
	/// <summary>
	/// コンティニュー命令をサーバに出す.
	/// </summary>
	///-------------------------------------------------------------
	public static void RequestBattleContinue()
	{
		// The pending-continue flag is saved before the request goes out, so
		// CheckBattleReadyContinueNum can recognise a restart during the request.
		Instance.UpdateTurnStartData(SaveType.BEFORE_CONTINUE_REQUEST);
		Instance.m_BattleScene.RequestBattleContinue();
	}

	///-------------------------------------------------------------
	/// <summary>
	/// バトルのアクションフェーズを消化する.フェーズを変更して続けて処理できるならtrueを返す
	/// </summary>
	///-------------------------------------------------------------
	public static bool	ProceedActionPhase()
	{
		// Each case either changes phase and returns true so CheckProceedActionPhase continues at
		// once, or returns false when the next step must wait.
		switch(BattlePhase.NowPhase)
		{
		case BattlePhase.Type.ACTION_START:
			BattlePhase.ChangePhase(BattlePhase.Type.ACTION_SKILL);
			return true;
		case BattlePhase.Type.ACTION_SKILL:
			Battle.FightingSpiritActivateTiming airingTiming;
			BattleUnit tmpUnit = null;
			// For each team, units using a skill at their side's turn-start attack or defence
			// timing are gathered first, then those using one at the general turn-start timing;
			// one unit can be added under both.
			List<BattleUnit>[] tmpPropertyUnitLists = new List<BattleUnit>[BattleTeamManager.TEAM_NUM];
			tmpPropertyUnitLists[0] = new List<BattleUnit>();
			tmpPropertyUnitLists[1] = new List<BattleUnit>();
			for(int tmpTeamKey=0; tmpTeamKey<BattleTeamManager.TEAM_NUM; ++tmpTeamKey)
			{
				tmpPropertyUnitLists[tmpTeamKey].Clear();
				airingTiming = (Battle.FightingSpiritActivateTiming)(BattlePhase.GetAssignedPhaseTeamKey(BattlePhase.Type.ATK_OPERATION) == tmpTeamKey ?
						Battle.FightingSpiritActivateTiming.TURN_START_ATK : Battle.FightingSpiritActivateTiming.TURN_START_DEF);
				for(int tmpUnitNo=0; tmpUnitNo<BattleTeamManager.UNIT_NUM; ++tmpUnitNo)
				{
					tmpUnit = BattleManager.GetUnit(tmpTeamKey, tmpUnitNo);
					if(tmpUnit.removed || !BattleUtil.AttemptToUseSpecialSkill(tmpUnit, airingTiming))
					{ // 特技を使用しない.
						continue;
					}

					tmpPropertyUnitLists[tmpTeamKey].Add(tmpUnit);
				}

				airingTiming = Battle.FightingSpiritActivateTiming.TURN_START;
				for(int tmpUnitNo=0; tmpUnitNo<BattleTeamManager.UNIT_NUM; ++tmpUnitNo)
				{
					tmpUnit = BattleManager.GetUnit(tmpTeamKey, tmpUnitNo);
					if(tmpUnit.removed || !BattleUtil.AttemptToUseSpecialSkill(tmpUnit, airingTiming))
					{ // 特技を使用しない.
						continue;
					}

					tmpPropertyUnitLists[tmpTeamKey].Add(tmpUnit);
				}
			}

			// Any collected unit starts a single pre-action cut-in covering both teams, and the
			// phase stays where it is until the cut-in flow moves it on.
			if(tmpPropertyUnitLists[0].Count > 0 || tmpPropertyUnitLists[1].Count > 0)
			{ // 特技があるならそれが終わるまで気長に待機.
				Instance.m_CutEventManager.CutInStart(Battle.CutInType.PRE_ACTION, tmpPropertyUnitLists[0].ToArray(), tmpPropertyUnitLists[1].ToArray(), null);
				return false;
			}

			// タイミング特技はないのでフェーズをそのまま消化する.
			BattlePhase.ChangePhase(BattlePhase.Type.ACTION_MOVE);
			return true;

		case BattlePhase.Type.ACTION_SKILL_RUN:
			return true;
				
		case BattlePhase.Type.ACTION_MOVE:
			// DefenseTeamUnitMove returns false when it has started timed moves;
			// PreserveProceedActionPhase then moves on to ACTION_BALL later.
			if(!Instance.DefenseTeamUnitMove())
			{ // 移動がまだ完了していない.
				return false;
			}
			BattlePhase.ChangePhase(BattlePhase.Type.ACTION_BALL);
			return true;
			
		case BattlePhase.Type.ACTION_BALL:
			// Starting the ball transition always ends the loop, because the throws play out frame
			// by frame and Update ends the turn.
			Instance.BallTransitionStart();
			return false;

		default:
			BattleDebug.LogError("不適切なフェーズです. " + BattlePhase.NowPhase);
			return false;
		}
	}
	
	///-------------------------------------------------------------
	///	<summary>
	///	  特技カットインを開始.
	/// 
	///     【重要】 戻り値falseが帰ってきたら,待機処理が必ず必要になる! 
	///	</summary>
	///-------------------------------------------------------------	
	public static bool CutInStart(Battle.CutInType _type, BattleUnit unit)
	{
		return Instance.m_CutEventManager.CutInStart(_type, unit, null);
	}

	public static List<BattleUnit> CheckTarget(BattleUnit unit, BattleSpecialSkillTargetData targetData, bool reflectEnable)
	{
		return Instance.m_CutEventManager.CheckTarget(unit, targetData, reflectEnable, null);
	}

	///-------------------------------------------------------------
	///	<summary>
	///	  プロパティリストを生成
	///	</summary>
	///-------------------------------------------------------------	
	public static bool CreatePropertyList(Battle.FightingSpiritActivateTiming _timing, BattleUnit specialUnit = null, bool reflectEnable = true, bool addEnable = false)
	{
		return Instance.m_CutEventManager.CreatePropertyList(_timing, specialUnit, reflectEnable, addEnable);
	}

	public static void RunPropertyMaxHp()
	{
		Instance.m_CutEventManager.RunPropertyMaxHp();
	}

	/// <summary>
	/// パラメータ取得 
	/// </summary>
	public static Cosmicball.ParamData GetPropertyParam(Battle.SkillParamType _type, BattleUnit targetUnit, bool reflectEnable=true)
	{
		return Instance.m_CutEventManager.GetPropertyParam(_type, targetUnit, reflectEnable);
	}

	///-------------------------------------------------------------
	///	<summary>
	///	  PropertyListを実行する.
	///	</summary>
	///-------------------------------------------------------------	
	public static void RunPropertyList(Battle.FightingSpiritActivateTiming _timing)
	{
		Instance.m_CutEventManager.RunPropertyList(_timing);
	}

	public static void TurnChangePropertyList(bool changeAtk, bool changeDef)
	{
		Instance.m_CutEventManager.TurnChangePropertyList(changeAtk, changeDef);
	}

	///-------------------------------------------------------------
	///	<summary>
	///	  防御側チームが配置移動を開始する
	///	</summary>
	///-------------------------------------------------------------	
	private bool DefenseTeamUnitMove()
	{
		int defenseTeamKey = BattlePhase.GetAssignedPhaseTeamKey(BattlePhase.Type.DEF_OPERATION);
		if(!BattleUtil.Included(defenseTeamKey, 0, 1))
		{
			BattleDebug.LogError("防御チームがおかしいです. tmpDefenseTeamKey:" + defenseTeamKey);
			return true;
		}

		if(defenseTeamKey == 0 && !BattleUiManager.isAutoBattleCurrent)
		{ // 自動操作でない自チームの防御はここで移動しない
			return true;
		}

		BattleCommand tmpDefendCommand = Instance.m_TeamManager.GetReservationCommand(defenseTeamKey);
		// ユニットが移動したい距離を計算
		int[,,] tmpDistanceFromTargetList = BattleStageManager.GetShortestPathList(defenseTeamKey, true);
		int[] tmpTargetList = tmpDefendCommand.home_panel_list;
		float tmpWaitSec = 0f;

		int[] tmpStepList = null;
		Vector3[] tmpStepPositionList = null;
		int tmpDefTeamCosmo = BattleUiManager.GetCosmoValue(defenseTeamKey);
		BattleUnit[] tmpUnitList = BattleManager.GetUnitList(defenseTeamKey);
		// Counts outfield units told to change panel; such a swap is charged once for the whole
		// team.
		int tmpMoveOutfieldUnitNum = 0;
		for(int ii = 0; ii < BattleTeamManager.UNIT_NUM; ++ii)
		{
			if(!tmpUnitList[ii].removed && !tmpUnitList[ii].infield && tmpUnitList[ii].M_HomePanel != tmpTargetList[ii])
			{
				tmpMoveOutfieldUnitNum++;
			}
		}
		// コアを使い果たして場合に備えてログ出力と帳尻
		switch(tmpMoveOutfieldUnitNum)
		{
		// 0 costs nothing. 2 or 3 cost 100 cosmo in total, skipped with a log if that would fall
		// below FS_POINT_MIN. Any other count is logged and reset to 0, which also keeps outfield
		// units from moving below.
		case 0:
			break;
		case 2: // FALLTHROUGH
		case 3:
			if(tmpDefTeamCosmo - 100 <  BattleConst.FS_POINT_MIN)
			{ // Minと比較して光彩不足になるか
				BattleDebug.LogError("コズモが足りなくなるのに外野交換させようとしました.  defTeamCosmo: " + tmpDefTeamCosmo);
				break;
			}
			tmpDefTeamCosmo -= 100;
			BattleUiManager.PreserveChangeFightingSpirit(defenseTeamKey, -100);
			break;
		default:
			BattleDebug.LogError("moveOutfieldUnitNum:" + tmpMoveOutfieldUnitNum);
			tmpMoveOutfieldUnitNum = 0;
			break;
		}

		for(int ii = 0; ii < BattleTeamManager.UNIT_NUM; ++ii)
		{
			if(tmpUnitList[ii].removed || tmpUnitList[ii].M_HomePanel == tmpTargetList[ii])
			{ // 配置する必要がない
				continue;
			}

			if(tmpUnitList[ii].infield)
			{
				// Infield units pay 100 × cost × panels travelled, e.g. cost 2 over 3 panels is
				// 600. A non-positive distance or too little cosmo skips the unit with a log, and
				// it stays on its panel.
				if( tmpDistanceFromTargetList[ii, tmpTargetList[ii], 0] <= 0)
				{
					BattleDebug.LogError("経過必要パネル数:" + tmpDistanceFromTargetList[ii, tmpTargetList[ii], 0]);
					continue;
				}

				if(tmpDefTeamCosmo - 100 * tmpUnitList[ii].cost * tmpDistanceFromTargetList[ii, tmpTargetList[ii], 0] < 0)
				{
					BattleDebug.LogError("コズモが0未満になるのに移動しようとしました");
					continue;
				}
				tmpDefTeamCosmo -= 100 * tmpUnitList[ii].cost * tmpDistanceFromTargetList[ii, tmpTargetList[ii], 0];
				BattleUiManager.PreserveChangeFightingSpirit(defenseTeamKey, -100 * tmpUnitList[ii].cost * tmpDistanceFromTargetList[ii, tmpTargetList[ii], 0]);
			}


			if(tmpUnitList[ii].infield || (!tmpUnitList[ii].infield && 1 < tmpMoveOutfieldUnitNum))
			{ // 外野が2人以上いるのに移動が発生したなら、外野からの移動も認める.
				// Each panel takes 0.27 s and the phase waits for the longest move; 3 panels gives
				// 0.81 s.
				tmpWaitSec = Mathf.Max(tmpWaitSec, (tmpDistanceFromTargetList[ii, tmpTargetList[ii], 0]) * 0.27f);
				
				// The step list holds distance + 1 entries copied from path slots 1 onward, since
				// slot 0 of the path table is the distance itself.
				tmpStepList = new int[tmpDistanceFromTargetList[tmpUnitList[ii].M_UnitNo, tmpTargetList[ii], 0] + 1];
				for(int jj = 1; jj <= tmpStepList.Length; ++jj)
				{
					tmpStepList[jj - 1] = tmpDistanceFromTargetList[ii, tmpTargetList[ii], jj];
				}
				tmpStepPositionList = BattleUtil.GetDefUnitMoveCurveCtrlPtList(defenseTeamKey, tmpStepList);
				StartCoroutine(tmpUnitList[ii].DefenseMoveStart(tmpTargetList[ii], tmpStepPositionList, tmpDistanceFromTargetList[ii, tmpTargetList[ii], 0] * 0.27f));
			}
		}
		
		// 使用終了コマンドを登録
		ClearBattleCommand(defenseTeamKey, Battle.CommandType.MOVE_PANEL);

		// If no move started, the phase continues at once; otherwise a coroutine waits for the
		// longest move and then resumes the loop.
		if(tmpWaitSec == 0f)
		{
			return true;
		}
		Instance.StartCoroutine(Instance.PreserveProceedActionPhase(tmpWaitSec));

		return false;
	}
	private IEnumerator PreserveProceedActionPhase(float _sec)
	{
		// Dividing by the default speed shortens the wait at 2x, e.g. 0.81 s becomes 0.405 s.
		yield return new WaitForSeconds(_sec / DefaultGameSpeed);

		BattlePhase.ChangePhase(BattlePhase.Type.ACTION_BALL);
		BattleManager.CheckProceedActionPhase();
	}

	///-------------------------------------------------------------
	///	<summary>
	///	投げる予定のユニットのリストの消化を開始する.
	///		攻撃側のユニットがいない場合はfalse.
	///	</summary>
	///-------------------------------------------------------------	
	private bool	BallTransitionStart()
	{
		if(Instance.m_ThrowUnitKeyNow != -1)
		{
			// ここが検出された際は色々と処理が進行しているかもしれない点に注意.
			BattleDebug.LogError("意図しないタイミングでBallTransitionStartが呼ばれました " + Instance.m_ThrowUnitKeyNow);
			return false;
		}
		
		// The attacking team's reserved command supplies the sequence.
		int tmpCommandSourceKey = BattlePhase.GetAssignedPhaseTeamKey(BattlePhase.Type.ATK_OPERATION);
		BattleCommand tmpThrowCommand = m_TeamManager.GetReservationCommand(tmpCommandSourceKey);

		// The assigned panel is clamped to 0..9 and may be redirected by homing, using the
		// shooter, which is the second-last entry of throw_unit_no.
		m_LastThrowAssginPanel = Mathf.Clamp(tmpThrowCommand.last_throw_assgin_panel, 0, 9);
		CheckHomingTargetPanel(ref m_LastThrowAssginPanel, tmpCommandSourceKey, tmpThrowCommand.throw_unit_no[tmpThrowCommand.throw_unit_no.Length - 2]);
		// Panels are looked up as team * 100 + panel on the opposing side; team 1 attacking panel
		// 4 looks up 0 * 100 + 4 = 4.
		int tmpLastThrowUnitClogsNo = BattleManager.GetAssignedPanelUnitClogsNo((1 - tmpCommandSourceKey) * 100 + this.m_LastThrowAssginPanel);
		// With a panel target, an empty panel makes the final entry 17, a throw with no target
		// unit. An occupied panel turns the throw into a shot at that unit, written as unit number
		// + 10 in the attacker's numbering, and clears the panel.
		if(m_LastThrowAssginPanel > 0)
		{ // 最後にパネルを狙って投げる場合
			if(tmpLastThrowUnitClogsNo < 0)
			{ // そもそもいねえ
				tmpThrowCommand.throw_unit_no[tmpThrowCommand.throw_unit_no.Length - 1] = 17;
			}
			else
			{ // ユニットがいるのでそのユニットへ投げる
				m_LastThrowAssginPanel = 0;
				tmpThrowCommand.throw_unit_no[tmpThrowCommand.throw_unit_no.Length - 1] = tmpLastThrowUnitClogsNo % 10 + 10;
			}
		}
		
		// The command's own array is remapped in place and kept. The highest key is its length
		// minus 2, and the first ThrowBall call starts from key -1.
		Instance.m_ThrowUnitClogsNoSeq = AdjustThrowUnitNo(tmpThrowCommand.throw_unit_no, tmpCommandSourceKey);
		Instance.m_ThrowUnitKeyMax = Instance.m_ThrowUnitClogsNoSeq.Length - 2;

		BattleUnit tmpHaveBallUnit = BattleManager.GetUnit(BattleBall.ownershipUnitClogsNo / 10, BattleBall.ownershipUnitClogsNo % 10);
		tmpHaveBallUnit.hpNow = tmpHaveBallUnit.hpNow;
		if(tmpHaveBallUnit.removed)
		{
			BattleDebug.LogError("除外されたユニットが処理に参加しています.");
		}
		return ThrowBall(0);
	}

	private void CheckHomingTargetPanel(ref int _lastThrowAssginPanel, int teamKey, int unitNo)
	{
		// Finds the opposing unit whose input home panel equals the assigned panel. If it is in
		// play and infield, the shooter's homing param1 acts as a percent chance: 30 succeeds when
		// GetRandomValue(0, 100) returns below 30. The panel then becomes that unit's actual home
		// panel.
		BattleUnit conductUnit = BattleManager.GetUnit(teamKey, unitNo);

		int targetTeamKey = 1 - teamKey;
		int offenceUnitCloge = -1;
		for(int i=0; i<BattleTeamManager.UNIT_NUM; ++i)
		{
			if(BattleInput.homePanelList(targetTeamKey, i) == _lastThrowAssginPanel)
			{
				offenceUnitCloge = i;
				break;
			}
		}
		if(offenceUnitCloge < 0)
		{
			return;
		}
		BattleUnit offenceUnit = BattleManager.GetUnit(targetTeamKey, offenceUnitCloge);
		if(offenceUnit == null || offenceUnit.removed || !offenceUnit.infield)
		{ // 行動不能状態のやつはダメね
			BattleDebug.LogError("除外されたユニットが処理に参加しています.");
			return;
		}

		int param = BattleManager.GetPropertyParam(Battle.SkillParamType.HOMING, conductUnit).param1;
		if(param <= 0)
		{
			return;
		}
		// A random value is drawn only when the shooter has homing, and that draw is part of the
		// count saved by UpdateTurnStartData.
		if(param <= BattleUtil.GetRandomValue(0, 100))
		{
			return;
		}

		// 確率で成功したので, 変更する
		if(_lastThrowAssginPanel != offenceUnit.M_HomePanel)
		{
			_lastThrowAssginPanel = offenceUnit.M_HomePanel;
		}
	}

	/// <summary>
	/// Sentinel key for a finished throw sequence; it is above any real key, so ThrowBallState
	/// treats the list as used up.
	/// </summary>
	private readonly int BALL_TRANSITION_CLOSE_KEY = 1000;
	public static void	BallTransitionClose()
	{
		BattleManager.Instance.m_ThrowUnitKeyNow = BattleManager.Instance.BALL_TRANSITION_CLOSE_KEY;
	}

	///-------------------------------------------------------------
	///	<summary>
	///		ユニットがボールを投げる.
	///	</summary>
	///-------------------------------------------------------------	
	public static bool	ThrowBall(int _delay)
	{
		// Plays a throw only when one is due. None from ThrowBallState means the sequence ended or
		// a skill cut-in started, and false is returned with no throw.
		Battle.UnitState ballState = ThrowBallState(_delay);
		if(ballState != Battle.UnitState.None)
		{
			return ThrowBallMotion(_delay, ballState);
		}
		return false;
	}
	
	//-------------------------------------------------------------
	/// <summary>
	///	  ユニットがボールを投げる予定であるか確認し,投げる予定ならば投げる予定ボールの状態を返す.
	/// </summary>
	//-------------------------------------------------------------	
	public static Battle.UnitState	ThrowBallState(int _delay)
	{
		_delay = 0;

		int tmpCommandSourceTeamKey = BattlePhase.GetAssignedPhaseTeamKey(BattlePhase.Type.ATK_OPERATION);
		// The list is used up once the key reaches the highest key. The sequence, assigned panel
		// and ball command are then cleared and the close key is set, which lets TurnFinishCheck
		// end the turn.
		if(Instance.m_ThrowUnitKeyMax <= Instance.m_ThrowUnitKeyNow)
		{
			// リストを消化しきった
			Instance.m_ThrowUnitKeyMax = 0;
			BallTransitionClose();
			Instance.m_ThrowUnitClogsNoSeq = null;
			Instance.m_LastThrowAssginPanel = 0;

			BattleManager.ClearBattleCommand(tmpCommandSourceTeamKey, Battle.CommandType.BALL_TRANSITION);

			return Battle.UnitState.None;
		}

		// 投げる予定ユニットはまだいるので投げる

		Battle.UnitState tmpPromiseState = (Battle.UnitState)(Instance.m_ThrowUnitKeyMax == Instance.m_ThrowUnitKeyNow + 1 ? Battle.UnitState.Shot1 : Battle.UnitState.Pass1);
		// The last throw, where the highest key equals the next key, is a shot with PRE_SHOT
		// timing, and every earlier throw is a pass; with a highest key of 2, keys -1 and 0 give
		// passes and key 1 gives the shot.
		Battle.FightingSpiritActivateTiming tmpAiringTiming = (Battle.FightingSpiritActivateTiming)(tmpPromiseState == Battle.UnitState.Shot1 ? Battle.FightingSpiritActivateTiming.PRE_SHOT : Battle.FightingSpiritActivateTiming.PRE_PASS);

		// The next thrower is at key + 1 and its target at key + 2, because ThrowBallMotion
		// advances the key before reading them; a target of 17 has no unit.
		BattleUnit tmpUnit = BattleManager.GetUnit(tmpCommandSourceTeamKey, Instance.m_ThrowUnitClogsNoSeq[Instance.m_ThrowUnitKeyNow + 1] % 10);
		int targetClogsNo = Instance.m_ThrowUnitClogsNoSeq[Instance.m_ThrowUnitKeyNow + 2];
		BattleUnit tmpTargetUnit = null;
		if (targetClogsNo != 17)
		{
			tmpTargetUnit = GetUnit(targetClogsNo / 10, targetClogsNo % 10);
		}
		if(tmpUnit.removed || (tmpTargetUnit != null && tmpTargetUnit.removed))
		{
			BattleDebug.LogError("tmpUnit.removed || targetUnit.removed です!");
		}
		// A pre-shot or pre-pass skill starts a cut-in and returns None without advancing the key,
		// so the same throw is looked at again on the next ThrowBall call.
		if (BattleUtil.AttemptToUseSpecialSkill(tmpUnit, tmpAiringTiming))
		{
			// 特技使うタイミングのときは投げずにリターンして演出挿入
			Instance.m_CutEventManager.CutInStart(Battle.CutInType.PRE_SHOT, tmpUnit, tmpTargetUnit);
			return Battle.UnitState.None;
		}

		return tmpPromiseState;
	}

	public static bool		ThrowBallMotion(int _delay, Battle.UnitState tmpUnitState)
	{
		int tmpCommandSourceTeamKey = BattlePhase.GetAssignedPhaseTeamKey(BattlePhase.Type.ATK_OPERATION);
		// Advancing first makes the thrower the entry at the new key and the target the entry
		// after it.
		Instance.m_ThrowUnitKeyNow ++;

		if(tmpCommandSourceTeamKey != BattleTeamManager.MY_SIDE && tmpCommandSourceTeamKey != BattleTeamManager.OP_SIDE)
		{
			BattleDebug.LogError("攻撃側チーム取得に失敗しました.");
			return false;
		}

		// The thrower must own the ball and belong to the attacking team, or the throw is refused
		// with false.
		if(!BattleBall.IsBallOwner(Instance.m_ThrowUnitClogsNoSeq[Instance.m_ThrowUnitKeyNow]))
		{ // 投げるやつがボールの持ち主じゃない
			BattleDebug.LogError("ボール所有権を持っていないユニットが投げようとしました.   Key:" + Instance.m_ThrowUnitKeyNow + "  投げようとしたユニット:" + Instance.m_ThrowUnitClogsNoSeq[Instance.m_ThrowUnitKeyNow] + "  実際の所有権所持者:" + BattleBall.ownershipUnitClogsNo);
			return false;
		}

		if(tmpCommandSourceTeamKey != Instance.m_ThrowUnitClogsNoSeq[Instance.m_ThrowUnitKeyNow] / 10)
		{ // 攻撃側じゃないくせに処理に入りやがった...
			BattleDebug.LogError("攻撃側チームに属さないユニットがボールを投げようとしました." + Instance.m_ThrowUnitKeyNow + ":" + Instance.m_ThrowUnitKeyMax);
			return false;
		}
		
		int throwerClogsNo = Instance.m_ThrowUnitClogsNoSeq[Instance.m_ThrowUnitKeyNow];
		int targetClogsNo = Instance.m_ThrowUnitClogsNoSeq[Instance.m_ThrowUnitKeyNow + 1];

		BattleUnit tmpUnit = BattleManager.GetUnit(throwerClogsNo / 10, throwerClogsNo % 10);
		BattleUnit tmpTargetUnit = targetClogsNo == 17 ? null : BattleManager.GetUnit(targetClogsNo / 10, targetClogsNo % 10);
		if(tmpUnit.removed || (tmpTargetUnit != null && tmpTargetUnit.removed))
		{
			BattleDebug.LogError("除外されたユニットが処理に入っています.");
		}
		Instance.m_AttackUnit = tmpUnit;

		Vector3 tmpConductorPosition =  BattleStageManager.GetBattlePanelPosition(tmpUnit.M_TeamKey, tmpUnit.M_HomePanel);
		// A throw at no unit aims at the assigned panel on the defending side.
		Vector3 tmpTargetPosition = (targetClogsNo != 17) 
				? BattleStageManager.GetBattlePanelPosition(tmpTargetUnit.M_TeamKey, tmpTargetUnit.M_HomePanel) :BattleStageManager.GetBattlePanelPosition(1 - tmpCommandSourceTeamKey, lastThrowAssginPanel);

		// Flight frames are the thrower-to-target distance, rounded by ToHalfAdjust with 3, times
		// the state's ball speed; for instance 4.5 × 10 gives 45 frames.
		int tmpThrowFrame = (int)(BattleUtil.ToHalfAdjust((tmpConductorPosition - tmpTargetPosition).magnitude, 3) * BattleUtil.GetBallSpeed(tmpUnitState));
		
		// Cut-in throws scale the frames by the effect's ball speed. A positive
		// ballProportionConst then rescales them by that constant divided by the distance (at
		// least 1), so a constant of 6 at distance 3 doubles them.
		if(tmpUnitState == Battle.UnitState.CutIn)
		{
			BattleEffectData tmpEffectData = tmpUnit.GetEffectData();
			if(tmpEffectData != null)
			{
				tmpThrowFrame = (int)(tmpThrowFrame * tmpEffectData.ballSpeed);

				if(0 < tmpEffectData.ballProportionConst)
				{
					tmpThrowFrame = (int)(tmpThrowFrame * (tmpEffectData.ballProportionConst / Mathf.Max(1f, (tmpConductorPosition - tmpTargetPosition).magnitude)));
				}
			}
		}

		int tmpReleaseOwnerThrowerFrame = BattleUtil.GetReleaseFrame(tmpUnitState);
		Battle.BallState tmpBallState = BattleUtil.TransformUnitStateToBallState(tmpUnitState);

		// ボール投球情報をセットした後投球実行
		BattleBall.SetBallThrowFrameInfo(targetClogsNo, tmpUnitState, _delay, tmpThrowFrame);

		if(tmpCommandSourceTeamKey != throwerClogsNo / 10)
		{
			BattleDebug.LogError("攻撃ユニットが適切ではない可能性があります.");
		}

		// The frame is taken back by the delay, so every unit's turn starts on the throw's own
		// frame.
		int currentFrame = BattleTime.currentBattleFrame - _delay;
		BattleUnit[] tmpUnitlists = null;
		// The thrower turns to the target with its release frame, or 3 for cut-ins. The receiver
		// turns to the thrower, and all other units turn to the target with -1.
		for(int tmpKey = 0; tmpKey < BattleTeamManager.TEAM_NUM; ++tmpKey)
		{
			tmpUnitlists = BattleManager.GetUnitList(tmpKey);
			for(int jj = 0; jj < BattleTeamManager.UNIT_NUM; ++jj)
			{
				if(throwerClogsNo == tmpUnitlists[jj].clogsNo)
				{ // 投げる側
					tmpUnitlists[jj].TurnBegin(tmpTargetPosition, tmpUnitState == Battle.UnitState.CutIn ? 3 : tmpReleaseOwnerThrowerFrame, currentFrame);
				}
				else if(targetClogsNo == tmpUnitlists[jj].clogsNo)
				{ // 投げられた側
					tmpUnitlists[jj].TurnBegin(tmpConductorPosition, tmpReleaseOwnerThrowerFrame, currentFrame);
				}
				else
				{
					tmpUnitlists[jj].TurnBegin(tmpTargetPosition, -1, currentFrame);
				}
			}
		}

		// PassConnectInfo
		if(tmpUnitState == Battle.UnitState.Pass1)
		{
			BattleBall.UpdatePassConnectInfo(tmpUnit, tmpTargetUnit);
		}

		// 味方チームで行動したことを記録.
		switch(tmpUnitState)
		{
		case Battle.UnitState.Pass1: // FALLTHROUGH
		case Battle.UnitState.Pass2:
			{
				tmpUnit.VoicePlay(CharaVoiceList.EVoiceType.ePass);
				if(tmpUnit.M_TeamKey == BattleTeamManager.MY_SIDE)
				{ // 自チームが投げた
					Cosmicball.RuntimeData.AddBattleRecord(1);
				}
			}
			break;
		case Battle.UnitState.Shot1: // FALLTHROUGH
		case Battle.UnitState.Shot2: // FALLTHROUGH
		case Battle.UnitState.Shot3: // FALLTHROUGH
		case Battle.UnitState.Shot4:
			{
				tmpUnit.VoicePlay(CharaVoiceList.EVoiceType.eShot);
				if(tmpUnit.M_TeamKey == BattleTeamManager.MY_SIDE)
				{ // 自チームが投げた
					Cosmicball.RuntimeData.AddBattleRecord(0);
				}
			}
			break;
		case Battle.UnitState.CutIn:
			{
				if(tmpUnit.M_TeamKey == BattleTeamManager.MY_SIDE)
				{ // 自チームが投げた
					Cosmicball.RuntimeData.AddBattleRecord(0);
				}
			}
			break;
		}

		// 最後の投球以外はコズモを消費する
		if(Instance.m_ThrowUnitKeyNow < Instance.m_ThrowUnitKeyMax)
		{
			// Every throw except the last costs 100 cosmo, but only the opponent or the player
			// under auto battle is charged here.
			if(tmpCommandSourceTeamKey == BattleTeamManager.OP_SIDE || (tmpCommandSourceTeamKey == BattleTeamManager.MY_SIDE && BattleUiManager.isAutoBattleCurrent))
			{ // 相手チームかAUTO中のみ
				BattleUiManager.PreserveChangeFightingSpirit(tmpCommandSourceTeamKey, -100);
			}
		}

		// ボールの持つパラメータを逐一セット
		// 成否はここでは関係ない.
		if(!BattleBall.ThrowBall(tmpBallState, BattleUtil.GetUnitClogsNo(tmpUnit), targetClogsNo, _delay))
		{
			// If the ball refuses the throw, the unit's own throw motion is not started.
			return false;
		}

		// 投げる側
		return tmpUnit.ThrowBall(tmpUnitState, _delay);
	}

	private static int		[] AdjustThrowUnitNo(int[] _throwUnitNo, int _teamKey)
	{
		// コントローラーが味方チームの場合は記述がそのまま反映される.
		// コントローラーが相手チームの場合はチーム番号を付け替える
		if(_teamKey == BattleTeamManager.MY_SIDE)
		{ // 何もしない.
			return _throwUnitNo;
		}
		if(_teamKey != BattleTeamManager.OP_SIDE)
		{
			BattleDebug.LogError("_teamKeyが不適切です. _teamKey: " + _teamKey);
			return _throwUnitNo;
		}

		// チームを00から10に直す
		int length = _throwUnitNo.Length - 1;
		// The opponent writes commands as if it were team 0, so thrower entries get +10 and the
		// final target, written as team 1, gets -10 unless it is 17. For example [0, 2, 13]
		// becomes [10, 12, 3]. The passed array itself is changed and returned.
		for(int ii = 0; ii < length; ++ii)
		{
			_throwUnitNo[ii] = _throwUnitNo[ii] + 10;
		}

		if(_throwUnitNo[length] == 17)
		{
			// 誰もいない場所を狙ったコマンド
			return _throwUnitNo;
		}

		// チームを10から00に直す
		_throwUnitNo[length] = _throwUnitNo[length] - 10;
		return _throwUnitNo;
	}

	///-------------------------------------------------------------
	///	<summary>
	///		命令をされたbattleCommandを対象のBattleTeam型へセットする。
	///	</summary>
	///	<param Name="_teamKey">対象のチーム</param>
	///	<param Name="_battleCommand">コマンドデータ</param>
	///-------------------------------------------------------------	
	public static bool	SetBattleCommand(int _teamKey, BattleCommand _battleCommand)
	{
		return Instance.m_TeamManager.SetBattleCommand(_teamKey, _battleCommand);
	}


	///-------------------------------------------------------------
	///	<summary>
	///		パネル番号を指定して, そのパネルを守っているユニットのclogsNoを取得する.
	///	</summary>
	///	<returns>取得に失敗した場合は負の値, 成功した場合はclogsNo</returns>
	///-------------------------------------------------------------	
	public static	int		GetAssignedPanelUnitClogsNo(int _panelClogsNum)
	{
		return Instance.m_TeamManager.GetAssignedPanelUnitClogsNo(_panelClogsNum);
	}
	
	///-------------------------------------------------------------
	///	<summary>
	///	  各チームの入力命令の消去.
	///	</summary>
	///	<param Name="_teamKey">チームの指し示すキー 0:味方から見た自身</param>
	///	<param Name="_type">消去するコマンド</param>
	///-------------------------------------------------------------	
	public static bool	ClearBattleCommand(int _teamKey, Battle.CommandType _type)
	{
		return Instance.m_TeamManager.ClearBattleCommand(_teamKey, _type);
	}

	///-------------------------------------------------------------
	///	<summary>
	///		ターン開始前に作った投げる予定のリスト内, ユニットがボールを投げることに成功した数か取得.
	///	</summary>
	///-------------------------------------------------------------	
	public static int		SuccessiosnThrowNum(int _teamKey)
	{
		return Instance.m_TeamManager.SuccessiosnThrowNum(_teamKey);
	}

	///-------------------------------------------------------------
	///	<summary>
	///	  必要なユニットを持ってくる
	///	</summary>
	///-------------------------------------------------------------	
	public static	BattleUnit	GetUnit(int _teamKey, int _unitNo)
	{
		// Unit numbers outside 0..UNIT_MAX give null without a log, so callers that index past a
		// team must check for null.
		if(!BattleUtil.Included(_unitNo, 0, BattleConst.UNIT_MAX))
		{ // 範囲外はエラーにしない
			return null;
		}

		return Instance.m_TeamManager.GetUnit(_teamKey, _unitNo);
	}

	/// <summary>
	/// 不在ユニットを詰めて並んだとしたときのindex取得
	/// </summary>
	public static int	GetPackedUnitIndex(int _teamKey, int _unitNo)
	{
		// Counts present units up to and including _unitNo and subtracts one; with slot 0 absent
		// and slots 1 and 2 present, unit 2 gives 1. An absent unit gets the index of the last
		// present unit before it, or -1.
		int index = -1;
		BattleUnit[] tmpUnits = GetUnitList(_teamKey);
		for(int ii=0; ii<BattleTeamManager.UNIT_NUM; ++ii)
		{
			if(_unitNo < ii)
			{
				break;
			}
			if(tmpUnits[ii] != null && !tmpUnits[ii].absent)
			{ // 要求したユニット番号までを探し、いたユニット番号数をカウント
				index++;
			}
		}

		return index;
	}

	///-------------------------------------------------------------
	///	<summary>
	///	  目的のSEを遅らせて再生
	///	</summary>
	///	<param name="name">再生するSE名</param>
	///	<param name="volume">再生する音量</param>
	///	<param name="pitch">音程の比率</param>
	///	<param name="loop">ループするか</param>
	///	<param name="delay">ディレイ秒</param>
	///-------------------------------------------------------------	
	public static void		PreserveSE(string name, float volume = 1f, float pitch = 1f, bool loop = false, float delay = 0f)
	{
		Instance.StartCoroutine(Instance.PlaySeCoroutine(name, volume, pitch, loop, delay));
	}
	
	private IEnumerator		PlaySeCoroutine(string name, float volume, float pitch, bool loop, float delay)
	{
		// Polls once per frame against Time.time, so the sound plays on the first frame after the
		// delay has passed, and never on the calling frame, even for a delay of 0.
		float playSec = Time.time + delay;

		while(true)
		{
			if(playSec < Time.time)
			{
				break;
			}
			yield return null;
		} 

		ElveVia.SEPlayer.Play(name, volume, pitch, loop);
	}

	///-------------------------------------------------------------
	///	<summary>
	///	  目的の時間スロウします
	///	</summary>
	///-------------------------------------------------------------	
	public static	void		SetHitSlow(float _slowRate, float _slowSec)
	{
		Instance.StartCoroutine(Instance.HitSlowCoroutine(_slowRate, _slowSec));
	}
	
	private IEnumerator		HitSlowCoroutine(float _slowRate, float _slowSec)
	{
		// Overlapping slows are not stacked: each coroutine sets its own rate and sets speed back
		// to 1 when it ends, so the first to end restores normal speed.
		SetGameSpeed(_slowRate);

		float playSec = Time.time + _slowSec;

		while(true)
		{
			if(playSec < Time.time)
			{
				break;
			}
			yield return null;
		}
		SetGameSpeed(1f);
	}

	/// <summary>
	/// ゲーム全体の速さを変える
	/// (SLOWとか, マルチのブロッキングだけにしてください)
	/// </summary>
	public static void		SetGameSpeed(float _gameSpeed)
	{
		// Negative speeds are logged and treated as 0, which pauses battle time. timeScale is the
		// request times the default, e.g. a 0.5 slow at a 2x default gives 1.
		if(_gameSpeed < 0)
		{
			BattleDebug.LogError("_gameSpeed: " + _gameSpeed);
			_gameSpeed = 0;
		}
		BattleTime.pause = (_gameSpeed > 0f) ? false : true;
		
		BattleTime.timeScale = _gameSpeed * DefaultGameSpeed;

		if(0f < _gameSpeed)
		{ // スロウ中はそのフレームを記録しておく
			Instance.m_LastSlowFrame = (_gameSpeed < 1f) ? BattleTime.currentBattleFrameSec : 0;
		}

		float animationSpeed = BattleTime.timeScale;

		BattleUnit[] tmpUnitList = null;
		for(int ii = 0; ii < BattleTeamManager.TEAM_NUM; ++ii)
		{
			tmpUnitList = BattleManager.GetUnitList(ii);
			for(int jj=0; jj<BattleTeamManager.UNIT_NUM; ++jj)
			{
				if(tmpUnitList[jj].removed)
				{
					continue;
				}
				// Units still in play get their motion speed set to the same scale.
				tmpUnitList[jj].SetMotionSpeed(animationSpeed);
			}
		}
	}



	//-------------------------------------------------------------
	///	<summary>
	///	  チームのユニットリストを取得する.
	///	</summary>
	//-------------------------------------------------------------	
	public static BattleUnit[]	GetUnitList(int _teamKey)
	{
		return Instance.m_TeamManager.GetUnitList(_teamKey);
	}

	public static BattleUnit	GetUnitInfield(int _teamKey)
	{
		BattleUnit[] tmpUnits = Instance.m_TeamManager.GetUnitList(_teamKey);

		// Returns the first unit in play that is infield, in unit order, or null if none is.
		foreach(BattleUnit tmpUnit in tmpUnits)
		{
			if(tmpUnit.removed)
			{
				continue;
			}
			if(tmpUnit.infield)
			{
				return tmpUnit;
			}
		}
		return null;
	}
	public static int GetOutUnitNum(int teamKey)
	{
		int outUnitNum = 0;
		// Counts removed units, skipping those still in play.
		for(int ii = 0; ii < BattleTeamManager.UNIT_NUM; ++ii)
		{
			BattleUnit tmpUnit = BattleManager.GetUnit(teamKey, ii);
			
			if(!tmpUnit.removed)
			{
				continue;
			}
			outUnitNum++;
		}
		return outUnitNum;
	}

	/// <summary>
	/// プレイヤーのコマンド入力完了をバトルシーンに通知する
	/// </summary>
	public static bool SetCompleteInputCommand(bool isTimeOut = false)
	{
		// If the scene refuses, nothing below runs and the UI stays usable. Otherwise input is
		// shut off and the turn-start property list is built for the action phase.
		if(!Instance.m_BattleScene.SetCompleteInputCommand(isTimeOut))
		{
			BattleDebug.LogError("入力完了処理でエラー");
			return false;
		}

		BattleUiManager.EnableSwitch(false);
		BattleUiManager.SwitchFieldEffectNumber(false);
		BattleUiManager.ViewFieldEffectNumber(false);
		BattlePhase.SetIsInputtablePhase(false);
		BattleUiManager.EnableCosmoDragItem(false);
		BattleUiManager.SetCosmoGaugeEnable(BattleTeamManager.MY_SIDE, false);
		BattleUiManager.ViewTotalDamage(false);

		// コマンドをキャンセルさせない
		BattleInput.SetLastTouchOpUnit(null, Battle.BattleInputPositionTargetType.POS_TARGET_ME, 0);
		
		CreatePropertyList(Battle.FightingSpiritActivateTiming.TURN_START);

		return true;
	}

	public static void SetCompleteInputCommand_Before()
	{
		Instance.m_BattleScene.SetCompleteInputCommand_Before();
	}
	
	public static void SetCompleteInputCommand_After()
	{
		Instance.m_BattleScene.SetCompleteInputCommand_After();
	}



	/// <summary>
	/// コズモ封印の情報を更新する
	/// </summary>
	/// <param name="turnNum">ターン数</param>
	public static void UpdateCosmoSealInfo(int turnNum)
	{
		// A team is sealed when its points plus this turn's grant would fall below 0; 50 points
		// with a grant of -100 seals it. The UI also gets next turn's grant.
		int value = BattleUtil.GetTurnStartProvidedFsValue(turnNum);
		for(int ii = 0; ii < BattleTeamManager.TEAM_NUM; ++ii)
		{
			int setValue = GetFightingSpiritPoint(ii) + value;
			BattleTeamManager.SetCosmoSeal(ii, setValue < 0 ? true : false);
		}
		BattleUiManager.PreserveChargeFightingSpirit(value, BattleUtil.GetTurnStartProvidedFsValue(BattlePhase.turnNum + 1));

		BattleInput.SetTurnStartFsValue(GetFightingSpiritPoint(BattleTeamManager.MY_SIDE));
		
		Instance.m_BattleScene.SetCosmoSealInfo(BattleTeamManager.IsCosmoSeal(BattleTeamManager.MY_SIDE), BattleTeamManager.IsCosmoSeal(BattleTeamManager.OP_SIDE));
	}
	
	/// <summary>
	/// 光彩取得
	/// </summary>
	public static int GetFightingSpiritPoint(int _teamKey)
	{
		return Instance.m_BattleScene.GetFightingSpiritPoint(_teamKey);
	}

	public ParticleEffectManager.EffectData PlayEffect(string effectName, Transform parent, Vector3 localPosition = default(Vector3), Quaternion? localRotation = null, float aliveSec = 0f)
	{
		// A null parent falls back to DefaultEffectRoot, the effect goes into the particle sort
		// group, and no rotation means identity.
		if(parent == null)
		{
			parent = m_DefaultEffectRoot;
		}
		return m_EffectManager.CreateEffect(effectName, parent, localPosition, localRotation ?? Quaternion.identity, (int)SortGroup.TYPE.PARTICLE, -1, aliveSec);
	}
	public ParticleEffectManager.EffectData PlayEffect(GameObject effectObj, Transform parent, Vector3 localPosition, Quaternion localRotation, float aliveSec)
	{
		if(parent == null)
		{
			parent = m_DefaultEffectRoot;
		}
		return m_EffectManager.CreateEffect(effectObj, parent, localPosition, localRotation, (int)SortGroup.TYPE.PARTICLE, -1, aliveSec);
	}

	/// <summary>
	/// モーションリストを取ります!
	/// </summary>
	public static AnimationClip GetMotionList(int boneType, string motionName)
	{
		return Instance.m_MotionList.GetMotionList(boneType, motionName);
	}

	public static void PlayConditionEffect()
	{
		// Creates the team × unit table on first use, closes each unit's earlier effect, then
		// shows one effect for the highest condition index and another for condition 1.
		if(Instance.m_ConditionEffectList == null)
		{
			Instance.m_ConditionEffectList = new ParticleEffectManager.EffectData[BattleTeamManager.TEAM_NUM, BattleTeamManager.UNIT_NUM];
		}
		BattleUnit tmpUnit = null;
		for(int ii = 0; ii < BattleTeamManager.TEAM_NUM; ++ii)
		{
			for(int jj = 0; jj < BattleTeamManager.UNIT_NUM; ++jj)
			{
				tmpUnit = GetUnit(ii, jj);
				if(tmpUnit.removed)
				{
					continue;
				}
				
				// 既に存在しているパーティクルは消しておく!
				if(Instance.m_ConditionEffectList[ii, jj] != null)
				{
					Instance.m_ConditionEffectList[ii, jj].Close();
					Instance.m_ConditionEffectList[ii, jj] = null;
				}

				// 絶好調
				if(tmpUnit.unitParam.condition == BattleConst.CONDITION_RATE.Length - 1)
				{
					Instance.m_ConditionEffectList[ii, jj] = Instance.PlayEffect("ef_btl_favorable00", null, tmpUnit.transform.localPosition, Quaternion.identity, 0);
				}
				// 絶不調
				else if( tmpUnit.unitParam.condition == 1)
				{
					Instance.m_ConditionEffectList[ii, jj] = Instance.PlayEffect("ef_btl_fatigue01", null, tmpUnit.transform.localPosition, Quaternion.identity, 0);
				}
			}
		}
	}
	
	public static void CloseConditionEffect()
	{
		Instance.StartCoroutine(Instance.CloseConditionEffectCoroutine());
	}
	
	private IEnumerator CloseConditionEffectCoroutine()
	{
		// Effects close 1.35 s after the call, divided by the default speed, so 0.675 s at 2x.
		yield return new WaitForSeconds(1.35f / DefaultGameSpeed);

		CloseConditionEffectImmediate();
	}
	
	private void CloseConditionEffectImmediate()
	{
		if(Instance.m_ConditionEffectList == null)
		{
			BattleDebug.LogError("Instance.m_ConditionEffectList == null");
			return ;
		}
		for(int ii = 0; ii < BattleTeamManager.TEAM_NUM; ++ii)
		{
			for(int jj = 0; jj < BattleTeamManager.UNIT_NUM; ++jj)
			{
				if(Instance.m_ConditionEffectList[ii, jj] == null)
				{
					continue;
				}
				
				Instance.m_ConditionEffectList[ii, jj].Close();
				Instance.m_ConditionEffectList[ii, jj] = null;
			}
		}
	}

	/// <summary>
	/// 各パネルのパラメータをBattleStageManager.GetCfParameterから取得する
	/// </summary>
	public static int[] GetFieldNumbers(int team_key)
	{
		// Panels are numbered 1..9, so slot i holds panel i + 1, each read with the third argument
		// fixed at 2.
		int[] value = new int[9];
		for(int ii = 0; ii < 9; ++ii)
		{
			value[ii] = BattleStageManager.GetCfParameter(team_key, ii + 1, 2);
		}
		return value;
	}

	public static void SetAI(AI.AIInfo aiData)
	{
		if(Instance.m_AICtrl != null)
		{
			Instance.m_AICtrl.SetData(aiData);
		}
	}

	//-------------------------------------------------------------
	/// <summary>
	/// プレイヤーが使うボイスをリストで設定
	/// </summary>
	//-------------------------------------------------------------	
	public static void SetVoiceList(BattleVoiceList voiceList)
	{
		Instance.m_VoiceList = voiceList;
	}

	/// <summary>
	/// 指定ボイスを再生する
	/// </summary>
	public static void VoicePlay(BattleVoiceList.EVoiceType type)
	{
		if (Instance.m_VoiceList != null)
		{
			Instance.m_VoiceList.Play(type, -1, 4f);
		}
	}





	public static void StartContinueProccess()
	{
		Instance.m_Continue.StartContinueProccess();
	}


	public static void CreateAgeDialog()
	{
		Instance.m_BattleScene.CreateAgeDialog();
	}
	
	public bool ContinueBattleRestart()
	{
		// Continuing is solo only. The result and turn count are cleared, the opponent's score is
		// set to 0, and the player's cosmo is set to its team maximum times 100.
		if (BattleData.multiPlay)
		{
			BattleDebug.LogError("PVPなのにコンティニュー処理が呼ばれました");
			return false;
		}

		Cosmicball.RuntimeData.CurrentBattleResult = Battle.BattleResult.NONE;
		BattlePhase.SetTurnNum(0);
		BattleUiManager.OpenMainUI();
		BattlePhase.DestroyBattleResultGadget();

		SoundPlayer.BgmVolume = 1f * defaultBgmVolume;

		StartCoroutine(m_TeamManager.SetScore(BattleTeamManager.OP_SIDE, 0, 0f));

		BattleUiManager.PreserveChangeFightingSpirit(BattleTeamManager.MY_SIDE, BattleConst.FS_POINT_MAX[BattleTeamManager.MY_SIDE] * 100,  0f, Battle.CosmoChangeType.NORMAL_SET);
		// Player home panels 1..5 have their status cleared.
		for(int tmpPanelNo=1; tmpPanelNo<=(int)Panel.Position.HOME5; ++tmpPanelNo)
		{
			BattleStageManager.SetPanelStatus(BattleTeamManager.MY_SIDE, tmpPanelNo, 0, true);
		}


		BattleUnit[] tmpUnitList = GetUnitList(BattleTeamManager.MY_SIDE);
		List<int> noBonusPanel = new List<int>();
		// Home panels of infield units are collected and excluded, and
		// GetNonOverlapRandomValueList draws distinct panels from HOME1 to HOME5 for every unit
		// slot. Absent units keep their slot in the list but get no continue info.
		for(int ii=0; ii<BattleTeamManager.UNIT_NUM; ++ii)
		{
			if(tmpUnitList[ii].removed || !tmpUnitList[ii].infield || !BattleUtil.Included(tmpUnitList[ii].M_HomePanel, (int)Panel.Position.HOME1, (int)Panel.Position.HOME5))
			{
				continue;
			}
			noBonusPanel.Add(tmpUnitList[ii].M_HomePanel);
		}

		int[] notDuplicatedList = BattleUtil.GetNonOverlapRandomValueList(BattleConst.UNIT_MAX, (int)Panel.Position.HOME1, (int)Panel.Position.HOME5 + 1, noBonusPanel.ToArray());

		for(int ii=0; ii<BattleTeamManager.UNIT_NUM; ++ii)
		{
			if(!tmpUnitList[ii].absent)
			{
				tmpUnitList[ii].SetContinueInfo(notDuplicatedList[ii]);
			}
		}
		PlayConditionEffect();
		
		CloseConditionEffect();
		BattleBall.RendererEnable(true);
		// The ball goes to the player's team, and enemies still in play return to idle.
		BattleBall.ChangeOwnership(BattleTeamManager.MY_SIDE, true);

		tmpUnitList = GetUnitList(BattleTeamManager.OP_SIDE);
		for(int ii=0; ii<BattleTeamManager.UNIT_NUM; ++ii)
		{
			if(!tmpUnitList[ii].absent && !tmpUnitList[ii].removed)
			{
				tmpUnitList[ii].SetDefaultIdleState();
			}
		}

		BattleUiManager.UpdateScoreUI(BattleTeamManager.MY_SIDE);
		BattleUiManager.ViewTotalDamage(true);
		
		// Completes the continue that RequestBattleContinue began: it is counted and a fresh
		// snapshot is written.
		UpdateTurnStartData(BattleManager.SaveType.AFTER_CONTINUE_RESPONSE);
		return true;
	}
	
	public static void RequestTutorialPhase(int progress_id)
	{
		Instance.m_BattleScene.RequestTutorialPhase(progress_id);
	}

	private TutorialManager mng=null;
	private int tutorialStep=0;
	public static void TutorialBattleStep(Battle.TutorialTiming  timing)
	{
		Instance.StartCoroutine(Instance.BattleTutorialCoroutine(timing));
	}
	
	private IEnumerator BattleTutorialCoroutine(Battle.TutorialTiming timing)
	{
		// Locks input while a tutorial script plays. Scripts are picked by a counter that rises on
		// every call, so calls must come in script order. Shot-result timings pause the game
		// during the script and set speed 1 afterwards.
		TutorialBattle.ClearArrowRoot();
		BattleInput.SetLock(true);
		if(mng==null)
		{
			mng = TutorialManager.Load();
		}
		if(timing == Battle.TutorialTiming.INPUT_PHASE_START)
		{
			TutorialBattle.SetTurnStartHelpText(BattlePhase.turnNum);
			yield return new WaitForSeconds(1);
		}
		if(timing == Battle.TutorialTiming.SHOT_CATCH || timing == Battle.TutorialTiming.SHOT_HIT || timing == Battle.TutorialTiming.SHOT_MISS)
		{
			SetGameSpeed(0f);
		}
		tutorialStep++;
		yield return StartCoroutine(mng.Play("tutorial_battle_"+(tutorialStep).ToString()));

		if(timing == Battle.TutorialTiming.SHOT_CATCH || timing == Battle.TutorialTiming.SHOT_HIT || timing == Battle.TutorialTiming.SHOT_MISS)
		{
			SetGameSpeed(1f);
		}
		if(timing == Battle.TutorialTiming.INPUT_PHASE_START)
		{
			TutorialBattle.SetArrowRoot(BattlePhase.turnNum);
			TutorialBattle.SetLineSequence(BattlePhase.turnNum);
		}

		BattleInput.SetLock(false);

		if(BattlePhase.NowPhase == BattlePhase.Type.DEF_OPERATION)
		{
			// After the script, in the defence input phase, the decide button is enabled only when
			// TutorialBattle accepts the current defence input.
			BattleUiManager.SetDecideButtonCollider(TutorialBattle.DefInputAllOk());
		}
	}


	#endregion メソッド


	///-------------------------------------------------------------
	#region    サウンドメソッド    return なし
	///-------------------------------------------------------------

	public static void SetBgmData(ElveVia.SoundData _soundData)
	{
		// Accepts only the first non-null data; later or null calls are logged and ignored.
		if(Instance.m_BgmData != null || _soundData == null)
		{
			BattleDebug.LogError("m_BgmData:" + Instance.m_BgmData + "    _soundData :" + _soundData);
			return ;
		}

		Instance.m_BgmData = _soundData;
	}

	public static void SwitchToNpcBattle()
	{
		Instance.m_BattleScene.SwitchToNpcBattle();
	}

	public static void PlayBGM()
	{
		if(Instance.m_BgmData == null)
		{
			BattleDebug.LogError("Instance.m_BgmData == null");
			return ;
		}

		// An existing BGM object only gets its volume reset. A new one starts only when stage data
		// exists, using AppSystem's fade-out time when available and 1 s otherwise.
		if(Instance.m_BgmObj != null)
		{
			SoundPlayer.BgmVolume = 1f * defaultBgmVolume;
			return ;
		}

		if(Instance.m_StageData != null)
		{
			StopBgm();
			float fadeOutSec = 1.0f;
			if(AppSystem.Instance != null)
			{
				fadeOutSec = AppSystem.Instance.FadeOutTime;
			}
			Instance.m_BgmObj = ElveVia.BGMPlayer.Play(Instance.m_BgmData, true, 1, 1, fadeOutSec);
		}
	}

	public static void StopBgm()
	{
		if(Instance.m_BgmObj != null)
		{
			Instance.m_BgmObj.Stop();
		}
	}

	/// <summary>
	/// 復帰データを保存するタイミング
	/// </summary>
	private enum SaveType
 	{
		/// <summary>
		/// INPUT_PHASE_START writes the full snapshot, BEFORE_CONTINUE_REQUEST only raises the
		/// pending flag, and AFTER_CONTINUE_RESPONSE counts the continue and then writes the full
		/// snapshot.
		/// </summary>
		INPUT_PHASE_START = 0,
 		BEFORE_CONTINUE_REQUEST,
 		AFTER_CONTINUE_RESPONSE,
 	}
	#endregion サウンドメソッド ///// return なしのメソッド  
}
