/*
 * Declares the enumerations the battle code shares: touch input phases, panel classes, effects and
 * statuses, skill conditions, parameters, ranges and targets, unit states and types, and tutorial
 * steps and results. Most members have implicit values that count up from zero in declaration
 * order, so inserting or reordering a member changes the number of every member after it. Other
 * enums set explicit numbers with gaps, grouping related codes into ranges. Several end in a
 * LENGTH or MAX member whose value equals the count of the members before it.
 */
namespace Battle
{
	/// <summary>
	/// Attack phases take 0 to 2 and defense phases take 3 to 5, each in touch down, touching,
	/// touch up order, so a defense value is the matching attack value plus 3.
	/// </summary>
	public enum InputPhaseType 
	{ 
		ATK_TOUCH_DOWN,
		ATK_TOUCHING,
		ATK_TOUCH_UP,
		DEF_TOUCH_DOWN,
		DEF_TOUCHING,
		DEF_TOUCH_UP,
	};
	/// <summary>
	/// None is 0, so a default-initialized field holds None; JumpBall is 1 and PassCut is 2.
	/// </summary>
	public enum JumpType     
	{
		None = 0,
		JumpBall,
		PassCut,
	};
	public enum LineType 
	{ 
		LINE_KEY_MOVE, 
		LINE_KEY_BALL, 
	};
	/// <summary>
	/// Shot hit, empty shot and curb each have an _NR and an _SP member (0 and 1, 2 and 3, 4 and
	/// 5), then BATTLE_START is 6 and DEATH_WARRANT is 7.
	/// </summary>
	public enum LoseBallType 
	{
		SHOT_HIT_NR, 
		SHOT_HIT_SP, 
		EMPTY_SHOT_NR, 
		EMPTY_SHOT_SP, 
		CURB_NR, 
		CURB_SP, 
		BATTLE_START,
		DEATH_WARRANT,
	};
	public enum MotionType      
	{
		NoLoopCatch,
		NoLoopDodge,
	};
	/// <summary>
	/// UNKNOWN is 0, the default value, and the four infield and outfield classes take 1 to 4.
	/// </summary>
	public enum PanelClass 
	{
		UNKNOWN,
		MY_INFIELD,
		MY_OUTFIELD,
		OP_INFIELD,
		OP_OUTFIELD,
	};
	/// <summary>
	/// LENGTH is 3, the count of VALID, DEFENSE_MOVE and INVALID, so NONE (4) and POP_UP (5) lie
	/// past it.
	/// </summary>
	public enum PanelEffectType 
	{ 
		VALID = 0,                     //！< 有効
		DEFENSE_MOVE = 1,                     //！< 繧ｿ繝ｼ繧ｲ繝・ヨ繝代ロ繝ｫ縺ｮ遘ｻ蜍・
		INVALID = 2,                     //！< 辟｡蜉ｹ
		LENGTH = 3,                     //！< 配列長
		NONE = 4,
		POP_UP = 5,                     //！< ポップ
	};
	/// <summary>
	/// Panel statuses as stored in PanelStatusInfo; the values are those of PanelStatus.ST_BREAK
	/// to ST_DEATH_WARRANT (1 to 8), and 0 is no status.
	/// </summary>
	public enum PanelStatusType
	{
		BREAK = 1,
		POISON = 2,
		MUMMY = 3,
		SLOW = 4,
		DOWN_ATTACK = 5,
		DOWN_SPEED = 6,
		RECOVERY = 7,
		EVIL_REMOVE = 8,
	};
	public enum PanelType 
	{ 
		Infield   =0,
		OutField  =1,
	};
	/// <summary>
	/// TimeOutError is 0, so an uninitialized result reads as a timeout, not as NothingToDo (4).
	/// </summary>
	public enum PollingCheckResult 
	{ 
		TimeOutError = 0,
		NowRequesting,
		PollingRequestOK,
		OpUserExit,
		NothingToDo,                
	};
	public enum PowerGadgetCorrectionArrowType              //!< 補正枠数矢印種別
	{
		UP,                                                 //！< 上昇
		DOWN,                                               //！< 下降
		/// <summary>
		/// LENGTH is 2, the count of UP and DOWN.
		/// </summary>
		LENGTH,                                             //！< 長さ
	};
	public enum PowerGadgetCorrectionType                   //!< ゲージの補正枠数の種別
	{
		POWER,                                              //!< パワー
		HIT_PROB,                                           //!< 命中率
		/// <summary>
		/// LENGTH is 2, the count of POWER and HIT_PROB.
		/// </summary>
		LENGTH,                                             //!< 配列の長さ
	};
	/// <summary>
	/// Because NON is -1, RUN becomes 0 and MAX becomes 11, the count of members from RUN to
	/// ST_DEATH_WARRANT, while NON stays below that range.
	/// </summary>
	public enum PropertySkillEnable 
	{
		NON = -1,
		RUN,
		HP,
		ST_POISON_AT,
		ST_PARALYSIS_AT,
		ST_TENSION_AT,
		ST_SEAL_AT,
		ST_DON_PASS_AT,
		COSMO_UP,
		PANEL_BACK,
		PANEL_BACK_OFF,
		ST_DEATH_WARRANT,
		MAX,
	};
	public enum PstTurnDisplayType 
	{ 
		DISABLE = 0, 
		COUNT_DOWN, 
		CLEAR, 
		SET 
	};
	public enum RadiusType 
	{ 
		NONE = 0,
		PASS_CUT,
		SHOT_BLOCK,
		SUPPORT,
	};
	public enum RangeInfoType 
	{ 
		IN_RANGE = 0, 
		ATTACK_RATE, 
		HIT_RATE, 
	};
	public enum ShotAreaType
	{
		ONE_PANEL,                      //!< ｷｬﾗｸﾀｰのいるパネル
	};
	public enum ShotResult  
	{ 
		NONE = 0, 
		IS_HIT, 
		IS_CATCH, 
		IS_RECEIVE, 
		IS_AERIAL, 
	};       
	/// <summary>
	/// Values run implicitly from NON (0) to MYSELF_CATCH (39), so adding a member anywhere but the
	/// end renumbers every member after it.
	/// </summary>
	public enum SkillConditionType 
	{ 
		NON = 0, 
		TRUE, 
		MYSELF_OUT, 
		PASS, 
		MOVE, 
		STATE_ERR, 
		HP_RATE, 
		MY_SCORE, 
		OP_SCORE, 
		MY_COSMO, 
		OP_COSMO, 
		PANEL, 
		PANEL_AT, 
		PANEL_DF, 
		OUT_FIELD, 
		IN_FIELD, 
		CHARACTER, 
		COND_UP, 
		COND_DOWN, 
		TURN_UP, 
		TURN_DOWN, 
		MY_OUT, 
		OP_OUT, 
		OP_HP_RATE, 
		RACE, 
		SEX, 
		UNIT_TYPE,
		AT_TURN,
		DF_TURN,
		BREAK_P_UP,
		BREAK_P_DOWN,
		MY_SCORE_DOWN,
		OP_SCORE_DOWN,
		MYSELF_SHOT,
		MYSELF_PASS,
		MYSELF_SHOT_OUTFIELD,
		MYSELF_PASS_OUTFIELD,
		MYSELF_SHOT_INFIELD,
		MYSELF_PASS_INFIELD,
		MYSELF_CATCH,
	};        
	public enum SkillMotionType { NONE = 0, };         //!<単純ボタン押下で扱うもの
	/// <summary>
	/// Codes are grouped by range: 1 to 5 and their _PRM forms at 11 to 15, the _AT status codes at
	/// 21 to 27 and the _DF ones at 31 to 37 (each pair 10 apart, as ST_POISON_AT 22 and
	/// ST_POISON_DF 32), and panel statuses at 101 to 108. Numbers in the gaps, such as 6 to 10 or
	/// 44 to 50, name no member.
	/// </summary>
	public enum SkillParamType
	{
		ALL      = 1,
		STR      = 2,
		VIT      = 3,
		DEX      = 4,
		AGI      = 5,
		ALL_PRM  = 11,
		STR_PRM  = 12,
		VIT_PRM  = 13,
		DEX_PRM  = 14,
		AGI_PRM  = 15,
		MAX_HP   = 16,
		HP       = 17,
		DMG_RATE = 18,
		DMG_RATE_CUT = 19,
		ST_ERR_AT = 21, 
		ST_POISON_AT = 22, 
		ST_PARALYSIS_AT = 23,
		ST_TENSION_AT = 24,
		ST_SEAL_AT = 25,
		ST_DON_PASS_AT = 26,
		ST_DEATH_WARRANT_AT = 27,
		ST_ERR_DF = 31, 
		ST_POISON_DF = 32, 
		ST_PARALYSIS_DF = 33,
		ST_TENSION_DF = 34,
		ST_SEAL_DF = 35,
		ST_DON_PASS_DF = 36,
		ST_DEATH_WARRANT_DF = 37, 
		STATUS_CLEAR    = 40,
		PANEL_BACK      = 41,
		PANEL_BACK_OFF  = 42,
		COSMO_UP = 43,
		PANEL_PLUS  = 51,
		PANEL_MINUS = 52,
		PANEL_ZERO  = 53,
		PANEL_MUL   = 54,
		DMG_RATE_ENE     = 55,
		DMG_RATE_CUT_ENE = 56, 
		HOMING = 57,
		DEATH_SENTENCE = 58,
		INSTANT_DEATH = 59,
		NON_DEATH = 60,
		DEATH_AND_REVIVAL = 61,
		SELF_DESTRUCT = 62,
		REVIVAL = 63,
		PANEL_STATUS_CLEAR = 64,
		PANEL_BREAK_CLEAR = 65,
		DMG_HP_RATE = 66,
		DMG_UP_PASS_CNT = 67,
		COSMO_SP = 68,
		COSMO_MOVE = 69,
		PANEL_ST_BREAK = 101,
		PANEL_ST_POISON = 102,
		PANEL_ST_PARALYSIS = 103,
		PANEL_ST_DON_PASS = 104,
		PANEL_ST_UNUSABLE_SKILL = 105,
		PANEL_ST_DARKNESS = 106,
		PANEL_ST_BARRIR = 107,
		PANEL_ST_DEATH_WARRANT = 108,
		/// <summary>
		/// PANEL_ST_LENGTH is 109, one past PANEL_ST_DEATH_WARRANT, so it bounds the panel status
		/// codes rather than naming one.
		/// </summary>
		PANEL_ST_LENGTH = 109,
	};
	/// <summary>
	/// Range of units a skill condition or target looks at (a param of the condition or target
	/// data). Any other value, such as 0, means the skill owner's own team.
	/// </summary>
	public enum SkillRange
	{
		PITCHER = 1,                        //!< 投手のみ
		CATCHER = 2,                        //!< 捕手のみ
		OP_TEAM = 3,                        //!< 相手チーム
		BOTH_TEAM = 4,                      //!< 両チーム
		SELF_ONLY = 5,                      //!< 自分のみ
	};
	/// <summary>
	/// Target codes sit in two blocks: 0 to 21, and the RANGE_SHOT codes 101 to 111, with the
	/// RELATIVE names at 101 to 106 and the ABSOLUTE names at 107 to 111.
	/// </summary>
	public enum SkillTargetType
	{
		NON = 0,
		TARGET = 1,
		MYSELF = 2,
		RACE = 3,
		SEX = 4,
		UNIT_TYPE = 5,
		MY_PANEL = 6,
		OP_PANEL = 7,
		PANEL = 8,
		COST_UP = 9,
		COST_DOWN = 10,
		RARITY = 11,
		COND_UP = 12, 
		COND_DOWN = 13,
		GROUP = 14,
		MY_TEAM = 15,
		OP_TEAM = 16,
		ALL = 17,
		OP_HP = 18,
		STATUS = 19,	/* 対象 状態異常を持つキャラ*/
		DBUF_TARGET = 20,
		DBUF_MYSELF = 21,
		RANGE_SHOT_RELATIVE_FRONT = 101,
		RANGE_SHOT_RELATIVE_BACK = 102,
		RANGE_SHOT_RELATIVE_RIGHT = 103,
		RANGE_SHOT_RELATIVE_LEFT = 104,
		RANGE_SHOT_RELATIVE_HORIZONTAL = 105,
		RANGE_SHOT_RELATIVE_VERTICAL = 106,
		RANGE_SHOT_ABSOLUTE_HORIZONTAL = 107,
		RANGE_SHOT_ABSOLUTE_VERTICAL = 108,
		RANGE_SHOT_ABSOLUTE_CROSS = 109,
		RANGE_SHOT_ABSOLUTE_SALTIRE = 110,
		RANGE_SHOT_ABSOLUTE_OP_ALL = 111,
	};
	public enum SupportedType               //!< 補佐種別
	{
		NONE,                               //!< 補佐無し
		HIT_BACK,                           //!< 補佐に入る(ヒット)
		CATCH_BACK,                         //!< 補佐に入る(キャッチ)
	};
	public enum TutorialAttackUiDisplay                     //!< チュートリアルで操作した場合のボタンの表示
	{
		COLLECTING,                                         //!< 集まる中
		INJECTABLE,                                         //!< 入射可能
		INJECTED,                                           //!< 集まった
		DISABLE_INJECT,                                     //!< 絶対入れさせない
	};
	/// <summary>
	/// Turns of the tutorial battle that show a turn-start help text (turns 1 to 8).
	/// </summary>
	public enum TutorialEffectTurnNum
	{
		/// <summary>
		/// Only the bounds 1 and 8 are named, so the turns between them have no member of their
		/// own.
		/// </summary>
		_01 = 1,
		_08 = 8,
	};
	/// <summary>
	/// The three SUCCESS results take 0 to 2, and the ERROR_ results take 3 to 8, with
	/// ERROR_UNKNOWN last.
	/// </summary>
	public enum TutorialInputResult                         //!< チュートリアルで操作した場合の結果
	{
		SUCCESS,                                            //!< 対象キャラを触った
		SUCCESS_SHOT_PANEL,                                 //!< 指定されたパネルに集まった
		SUCCESS_PASS_UNIT,                                  //!< 指定されたキャラに集まった
		ERROR_ATK_DOWN_DIFFERENT_UNIT,                      //!< 対象キャラじゃないキャラを触った
		ERROR_ATK_NEXT_PASS_UNIT_DIFF,                      //!< 遷移候補以外のキャラに集まった
		ERROR_ATK_SHOT_PANEL_IS_DIFF,                       //!< 指定されていないパネルに集まった
		ERROR_DEF_DOWN_DIFFERENT_UNIT,                      //!< 対象キャラがいないパネルに預けた
		ERROR_DEF_DIFFERENT_PANEL,                          //!< 遷移候補キャラがいないパネルに預けた
		ERROR_UNKNOWN,                                      //!< 不明なエラー
	};
	public enum TutorialTiming                              //!< チュートリアルの実行タイミング
	{
		INPUT_PHASE_START,                                  //!< 入力フェーズ開始
		SHOT_HIT,                                           //!< シュートかパスが成功
		SHOT_CATCH,                                         //!< キャッチ・スルーが成功
		SHOT_MISS,                                          //!< シュート・パスが失敗
	};
	/// <summary>
	/// LENGTH is 3, the count of SAME, SUP and INF.
	/// </summary>
	public enum TypeCompatibility                          //!< タイプ相性
	{
		SAME,
		SUP,
		INF,
		LENGTH,
	};
	/// <summary>
	/// None is the last member (35), not 0, while Idle is 0, so a default-initialized UnitState
	/// reads as Idle, not None.
	/// </summary>
	public enum UnitState
	{
		Idle,
		Move,
		Shot1,
		Shot2,
		Shot3,
		Shot4,
		Pass1,
		Pass2,
		PickUp,
		LoseBallMove,
		WinLoop,
		LoseLoop,
		Doping,
		Dodge1,
		Dodge2,
		PrePassCatching,
		InPassCatching,
		PreShotCatching,
		HitStart,
		HitAerialLoop,
		HitLanding ,
		JumpPrepare ,
		InJumping ,
		CatchBack,
		HitBack,
		ReceivePre,
		ReceiveStay,
		ReceiveBack,
		PassCutMove,
		ShotBlockCatchUp,
		CurbRespawnToIn ,
		CurbRespawnToOut ,
		CutIn,
		UpEffect,
		DownEffect,
		None,
	};
	/// <summary>
	/// NONE is 0 and the three types take 1 to 3, so a zero value matches none of them.
	/// </summary>
	public enum UnitType 
	{ 
		NONE = 0,
		ROCK = 1,
		SCISSORS = 2,
		PAPER = 3,
    };
}
