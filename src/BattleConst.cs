/*
 * Central store of battle tuning values. Most are compile-time constants, which are inlined into
 * every caller, so changing one means recompiling the code that uses it. The rest are static
 * properties with private setters. They hold their default 0 or null until Initialize copies them
 * from a BattleConstValueData, so code that reads them must run after that call. A block of
 * aliases gives other names to the team, unit and panel counts and keeps them equal to their
 * source constants.
 */
using UnityEngine;

public class BattleConst : ElveVia.CMNBehaviour< BattleConst >
{
	#region プレハブのパス

	public const string RESOURCE_PATH_BALL_OWNER_MARKER = "Prefabs/Battle/Ball/ch_select_01";

	#endregion

	#region エフェクトの共通

	public const string	DEFAULT_EFFECT_ROOT		= "DefaultEffectRoot";				// エフェクトが再生される親ルート
	public const string UNIT_BALL_GRAB_HAND		= "Ball_Attach";			// ボール状態時、ボールを待っている手
	public const string	UNIT_HEAD				= "Bn_Head";					// 頭のボーン

	#endregion	// エフェクトの共通

	public const int		SHOT_TARGET_ALIAS_UNIT_NO
		= 17;

	public const int	UI_SCORE_POINT_NUM = 3;

	public const int	DEF_LINE_DIVISION			= 20;	// 射線を引く際の分割数。射線をなめらかにするため大事。
	public const float	DEF_LINE_HOMOTOPY_SEC		= 0.2f;	// ロックオンが完了してから回転する時間

	public const float OP_EXIT_DECISION_TIME_BATTLE_READY = 20.0f;
	public const float OP_EXIT_DECISION_TIME_COMMAND_INPUT = 10.0f;
	public const float OP_EXIT_DECISION_TIME_TURN_FINISH = 15.0f;

	public const float GAME_START_DIRECTION_SEC_READY = 1.0f;
	public const float GAME_START_DIRECTION_SEC_FIGHT = 1.3f;
	public const float GAME_SET_DIRECTION_SEC = 2.0f;
	public const float COMMENT_DIRECTION_SEC = 2.0f;

	public const int DEFAULT_FONT_SIZE_REST_TIME = 32;

	public const float	DEATH_EXPLOSION_VIBRATION_TIME		= 0.8f;	// 死亡爆発時まで時間

	#region 数値定数

	// メインパート用の定数

	// 戻りジャンプできるUnit数
	public const int	DEFENSE_MOVE_UNIT = 1;

	/// <summary>
	/// Only Initialize sets this, so it reads 0 before that call.
	/// </summary>
	public static int GAME_SETTLEMENT_TURN						{ get; private set; }	// 試合決着ターン数

	public static float INPUT_LIMIT_TIME						{ get; private set; }	// 入力残り時間
	public static int PASS_LIMIT_NUM							{ get; private set; }	// パス上限数
	/// <summary>
	/// The pass speed is the fastest of the three ball speeds: 2.4, against 1.6 for shots and 1.0
	/// after a guard.
	/// </summary>
	public const float	PASS_BALL_SPEED							= 2.4f;					// ボール移動速度( pass )
	public const float	SHOT_BALL_SPEED							= 1.6f;					// ボール移動速度( shot )
	public const float	SPECIAL_BALL_SPEED						= 1.0f;					// ボール移動速度( after guard )
	public const float	UNIT_MOVE_SPEED_V2						= 0.27f;				// キャラ移動速度
	public const float	UNIT_MOVE_SPEED							= 10f;					// キャラ移動速度
	public const float	UNIT_TURN_SPEED							= 7f;					// キャラ回転速度
	public const float	BALL_RADIUS								= 0.15f;				// ボールの半径
	public const float	PANEL_SIZE								= 1f;					// パネルサイズ
	public const float	PANEL_OFFSET_POSX						= 0.5f;					// パネル個々のずれ合わせx( これを足すと右下に下がります )
	public const float	PANEL_OFFSET_POSY						= 0.0f;					// パネル個々のずれ合わせy
	public const float	PANEL_OFFSET_POSZ						= 0.0f;					// パネル個々のずれ合わせz
	public const int	AI_ATTACK_PROB_MAX						= 10000;				// 攻撃選択のときのダイスの最大値
	public const int	OP_TEAM_UNIT_CLOGS						= 10;					// 敵パネルが被った時にズラすオフセット値( ユニットに対して )
	public const int	OP_TEAM_PANEL_CLOGS						= 100;					// 敵パネルが被った時にズラすオフセット値( パネルに対して )
	public const int	REMOVE_UNIT_PANEL_NO					= 32;					// チーム別ユニット格納先( -1~-32は駄目 )

	/// <summary>
	/// This is a public static field, not a const, so any code can change the poison damage rate at
	/// runtime, and every later reader sees the new value.
	/// </summary>
	public static float	POISION_DAMAGE_RATE						= 0.1f;					// 毒ダメージ率

	public const int	COSMO_SEAL_THRESHOLD					= 0;
	/// <summary>
	/// The pass, move and outfield-move cosmo costs are all stored as negative amounts of 100.
	/// </summary>
	public const int	COSMO_DECREASE_PASS						= -100;
	public const int	COSMO_DECREASE_MOVE						= -100;
	public const int	COSMO_DECREASE_OUTFIELD_MOVE				= -100;

	public const int	NORMAL_SHOT_HIT_EFFECT_CHANGE_DAMAGE_THRESHOLD
																= 1000;

	public const int	CF_INVALID_TURN							= 1;		// Battle終了まで待未入力の場合のデフォルトターン
	public const int	TURN_START_FS_NULL = -1000;							// FS取得前

	public const int	ACTIVITY_POINT_CURB						= 10;		// 防衛貢献度： 食らいつき
	public const int	ACTIVITY_POINT_HIT						= 1;		// 防衛貢献度： 打撃
	public const int	ACTIVITY_POINT_CATCH					= 3;		// 防衛貢献度： 捕球
	public const int	ACTIVITY_POINT_MAX_DAMAGE				= 10;		// 防衛貢献度： 最大ダメージにおけるポイント
	public const int	ACTIVITY_POINT_WIN						= 10;		// 防衛貢献度： 勝利ボーナスポイント

	public const int	RANGE_ATTACK_CENTER_KEY					= 12;		// 射程計算の原点

	/// <summary>
	/// Team keys 0 and 1 index per-team arrays of length TEAM_KEY_MAX_NUM, such as the FS_POINT_MAX
	/// array built in Initialize.
	/// </summary>
	public const int	MY_TEAM_KEY								= 0;		// チームの識別キー( 自 )
	public const int	OP_TEAM_KEY								= 1;		// チームの識別キー( 敵 )
	public const int	TEAM_KEY_MAX_NUM						= 2;		// 最大チーム数

	public const int	PANEL_NUM_INFIELD						= 9;
	public const int	PANEL_NUM_OUTFIELD						= 11;

	public const int	TEAM_MAX_NUM_INFIELD					= 3;
	public const int	TEAM_MAX_NUM_OUTFIELD					= 3;
	/// <summary>
	/// The value 6 equals 3 infield plus 3 outfield, but it is written as a literal rather than
	/// computed from them.
	/// </summary>
	public const int	TEAM_MAX_NUM							= 6;

	// 上の定数の別名(呼び出し側の名前)
	public const int	ATK_TEAM_KEY							= MY_TEAM_KEY;				// 自チーム(攻撃側の表示)
	/// <summary>
	/// Like ATK_TEAM_KEY above, each alias is a const bound to a source constant and resolves to
	/// the same value at compile time. To keep them in step, change the source constant and not the
	/// alias.
	/// </summary>
	public const int	DEF_TEAM_KEY							= OP_TEAM_KEY;				// 敵チーム(守備側の表示)
	public const int	player_team_key							= MY_TEAM_KEY;
	public const int	enemy_team_key							= OP_TEAM_KEY;
	public const int	TEAM_NUM								= TEAM_KEY_MAX_NUM;
	public const int	NUM_TEAM								= TEAM_KEY_MAX_NUM;
	public const int	UNIT_MAX								= TEAM_MAX_NUM;
	public const int	UNIT_NUM_IN_TEAM						= TEAM_MAX_NUM;
	public const int	UNIT_NUM_OF_TEAM						= TEAM_MAX_NUM;
	public const int	NUM_TEAM_UNIT							= TEAM_MAX_NUM;
	public const int	OF_FIELD_ID_NUM							= TEAM_MAX_NUM;				// ユニット番号の数
	public const int	UNIT_NUM_IN_FIELD						= TEAM_MAX_NUM_INFIELD;
	public const int	MAX_FIELD_PANEL							= PANEL_NUM_INFIELD;		// 内野パネルの最大番号
	/// <summary>
	/// Using the formula in the comment, team 1 and unit 2 give clog number 1 * 10 + 2 = 12.
	/// </summary>
	public const int	CLOGS_NO_MAX_UNIT_NO					= OP_TEAM_UNIT_CLOGS;		// クロッグ番号 = チーム * 10 + ユニット番号
	/// <summary>
	/// This evaluates to 1 * 3 = 3.0, which meets the 2.5 minimum given in the comment.
	/// </summary>
	public const float	BATTLE_PANEL_DISTANCE					= PANEL_SIZE * 3;			// 内野の奥行き(パネル3つ分): 場外のユニットが飛ばされる距離(2.5以上: 場外判定コライダーへ届くトルネード)

	// ベジェ曲線の制御点(始点、中間、終点)
	public const int	CTRL_PT_START							= 0;
	public const int	CTRL_PT_MIDDLE							= 1;
	public const int	CTRL_PT_END								= 2;
	/// <summary>
	/// The count of three control points matches the three points that
	/// BattleCurveBezier.SetCurveInfo copies for its quadratic curve.
	/// </summary>
	public const int	CONTROL_POINT_NUM						= 3;

	public const int	PVP_INPUT_TIME_OUT_LIMIT				= 4;		// 対人戦の入力タイムアウト上限

	public const  int	HP_GAUGE_COLOR_CHANGE_THRESHOLD_1		= 50;		// ゲージの色を変更する閾値

	public const float	SCORE_EFFECT_FLY_SEC					= 1.15f;	// エフェクトのトータル飛翔時間


	// 連携関係
	public const int	SUCCESSION_MAX							= 2;		// 連携の上限

	// 各ターンの最初に加算されるコスモ
	public const int	SUCCESSION_COSMO						= 200;

	// 各種計算に使われる数値定数
	public const float	UNIT_JUMP_POWER							= 0.008f;	// 跳躍力

	// 各行動毎のボール反発値
	public const int	CUTTED_BALL_REPEL_FRAME					= 30;		// ボールがインカットされた場合のリピール
	public const int	RECIEVE_BALL_REPEL_FRAME				= 30;		// ボールを受けた場合のリピール
	public const float	RECIEVE_NOCK_BACK_INF					= 0f;		// ノックバック無しの数値

	// ボール消失
	public const float	LOSE_BALL_G_HIT_FALL					= -20f;	// ボールを打たれた場合の重力
	public const float	LOSE_BALL_G_RECIEVE						= -10f;	// ボールを受けた場合の重力
	public const float	LOSE_BALL_G_CATCH						= -0.8f;	// ボールがキャッチされた場合の重力
	public const float	LOSE_BALL_G_LAST_BOUNDING				= -15f;	// ボールが地面で二度目のバウンド時の重力
	/// <summary>
	/// The upward launch forces pair with the gravities above case by case: a hit gets 3 upward
	/// against -20 gravity, and a catch gets 5 upward against -0.8.
	/// </summary>
	public const float	LOSE_BALL_Y_HIT_FALL					= 3f;	// ボールを打たれた場合の打ち上がる方向への力
	public const float	LOSE_BALL_Y_RECIEVE						= 5f;	// ボールを受けた場合の打ち上がる方向への力
	public const float	LOSE_BALL_Y_CATCH						= 5f;	// ボールがキャッチされた場合の打ち上がる方向への力

	// モーション開始からのフレーム数( 当該行動毎の開示に揃えて下さい )
	// シュート
	public const int	MOTION_FRAME_SHOT1_RELEASE_BALL			= 16;	// 全体16フレームのモーション
	/// <summary>
	/// Like SHOT1 above, every shot variant releases the ball at frame 16, which the comments give
	/// as the last frame of a 16-frame motion.
	/// </summary>
	public const int	MOTION_FRAME_SHOT2_RELEASE_BALL			= 16;	// 全体16フレームのモーション
	public const int	MOTION_FRAME_SHOT3_RELEASE_BALL			= 16;	// 全体16フレームのモーション
	public const int	MOTION_FRAME_SHOT4_RELEASE_BALL			= 16;	// 全体16フレームのモーション

	// パス
	public const int	MOTION_FRAME_PASS1_RELEASE_BALL			= 9;	// 全体16フレームのモーション
	public const int	MOTION_FRAME_PASS2_RELEASE_BALL			= 9;	// 全体16フレームのモーション
	public const int	MOTION_FRAME_NONLOOP_CATCH				= 9;	// パス待機モーション

	// ボールキャッチ
	public const int	MOTION_FRAME_BALL_CATCH					= 3;	// 全体8フレームのモーション

	//パスカット
	public const int	MOTION_FRAME_PASS_CUT_CATCH				= 5;	// 全体36フレームのモーション

	// PICKUP
	public const int	MOTION_FRAME_PICK_UP_ALL				= 15;	// 全体15フレームのモーション
	public const int	MOTION_FRAME_PICK_UP_CATCH				= 10;	// ボールを持って着地

	// JUMP_START
	public const int	MOTION_FRAME_JUMP_START_TOTAL			= 5;	// 全体20フレームのモーション
	public const int	MOTION_FRAME_JUMP_START_TAKE_OFF		= 5;	// 離陸

	// JUMP_END
	public const int	MOTION_FRAME_JUMP_END_TOTAL				= 10;	// 全体20フレームのモーション
	public const int	MOTION_FRAME_JUMP_END_LANDING			= 1;	// 着地

	// CatchJumpMotion
	public const int	MOTION_FRAME_JUMP_CATCH_TOTAL			= 22;	// 全体22フレームのモーション
	public const int	MOTION_FRAME_JUMP_CATCH_GET				= 3;	// ボールを持ち空中で待つ

	// ShotJumpMotion
	public const int	MOTION_FRAME_JUMP_SHOT_TOTAL			= 15;	// 全体15フレームのモーション
	public const int	MOTION_FRAME_JUMP_SHOT_RELEASE			= 5;	// ボールを持ち空中で待つ

	// HITMotion
	public const int	MOTION_FRAME_HIT_START_TOTAL			= 2;				// 全体2フレームのモーション
	public const int	MOTION_FRAME_HIT_START_MOVE_START_XZ	= 2;				// XZ方向の目標に移動を開始( ダッシュモーション開始 )
	public const int	MOTION_FRAME_HIT_START_MOVE_START_Y		= 2;				// Y方向の目標に移動を開始

	// HITLANDING
	public const int	MOTION_FRAME_HIT_LANDING_TOTAL			= 20;			// 全体20フレームのモーション
	public const int	MOTION_FRAME_HIT_LANDING_MOVE_CLOSE_XZ	= 20;			// XZ方向の目標に移動を停止( ダッシュモーション終了 )
	public const int	MOTION_FRAME_HIT_LANDING_MOVE_CLOSE_Y	= 0;			// Y方向の目標への移動を開始

	// スロー再生率
	public const float	SLOW_PLAY_RATE_CURB					= 0.0f;
	/// <summary>
	/// Curb above and catch below both use 0.0, and hit uses 0.2; each rate lasts for the 0.3 s set
	/// just below.
	/// </summary>
	public const float	SLOW_PLAY_RATE_HIT					= 0.2f;
	public const float	SLOW_PLAY_RATE_CATCH				= 0.0f;

	// スロー再生時間
	// 必殺技とは違いプログラムからの制御になるので、上記参照モーションの長さではなく実時間で設定する。
	public const float	SLOW_PLAY_SEC_CURB					= 0.3f;
	public const float	SLOW_PLAY_SEC_HIT					= 0.3f;
	public const float	SLOW_PLAY_SEC_CATCH					= 0.3f;

	// リワードエフェクト時間
	public const float	DROP_ITEM_NUMBER_DELAY = 2f;

	public const int	DROP_ITEM_PLAY_ANIMATION_RARITY_INF	= 2;		// N = 0, R = 1, SR = 2, SSR = 3 であるアイテムについてこの値以上のアイテムならエフェクトとして見えるようにする

	// ディスターブパネルの確率
	public const int	DISTURB_PANEL_PROP_ONE				= 100;
	/// <summary>
	/// Starting from ONE above at 100, each step halves the one before: 100, 50 and 25.
	/// </summary>
	public const int	DISTURB_PANEL_PROP_TWO				= 50;
	public const int	DISTURB_PANEL_PROP_THREE			= 25;

	// ボールブロックから次のパネルに届くまでの時間を設定する
	public const int	BLOCKED_BALL_REACH_FRAME			= 10;

	public const int	DAMAGE_TIRED_THRESHOLD_VALUE		= 100;
	public const float	INPUT_COUND_DOWN_START_SEC			= 10f;

	public const int	TURN_DISPLAY_MAX					= 999;

	/// <summary>
	/// Initialize fixes these to (0.5, 0.4, 0.8) and (0.5, 0.4, 0.95). They differ only in z and
	/// are not read from the data.
	/// </summary>
	public static Vector3 CATCH_BACK_PST_CHECK_RATE			{ get; private set; }
	public static Vector3 HIT_BACK_PST_CHECK_RATE			{ get; private set; }

	public static int BATTLE_START_POINT					{ get; private set; }	// バトル開始時のポイント
	public static int BATTLE_CLOSE_POINT					{ get; private set; }	// バトル終了条件ポイント

	public static int FS_PROVIDE_TYPE						{ get; private set; }	// FSの付与タイプ
	public static int[] FS_POINT_MAX						{ get; private set; }	// FSポイント最大数 [0]=>自分、[1]=>敵
	public static int FS_POINT_MIN							{ get; private set; }	// FSポイント最小数
	public static int FS_POINT_START_FIRST					{ get; private set; }	// ゲーム開始時に持っている数値
	public static int FS_POINT_START_LAST					{ get; private set; }	// 最後のゲーム開始時に持っている数値

	public static string VOICE_RESOURCE						{ get; private set; }   // 技ボイスのリソース

	public static int[] CONDITION_RATE						{ get; private set; }	// コンディションによる補正値
	public static int MULTI_RETIRE_OK_TURN					{ get; private set; }	// 多人数戦において脱落可能になるターン

	/// <summary>
	/// Calling this again overwrites every property, except that CONDITION_RATE keeps its old value
	/// when the new data has no condition table.
	/// </summary>
	public static void Initialize( BattleConstValueData data )
	{
		// データが見当たらない
		if( data == null )
		{
			// With no data, every property keeps its earlier value, 0 or null on a first call, and
			// the only effect is a logged error.
			BattleDebug.LogError( "BattleConstValueData == null" );
			return;
		}

		GAME_SETTLEMENT_TURN		= data.turn_max;
		INPUT_LIMIT_TIME			= data.input_limit_time;

		// The pass limit is fixed at 99 here and is not read from the data.
		PASS_LIMIT_NUM				= 99;
		BATTLE_START_POINT			= data.battle_start_point;
		BATTLE_CLOSE_POINT			= data.battle_close_point;

		FS_PROVIDE_TYPE				= data.fs_provide_type;
		FS_POINT_MIN				= data.fs_point_min;
		// Index 0 is the player's own side and index 1 the opponent, matching MY_TEAM_KEY and
		// OP_TEAM_KEY. A new array is built on every call.
		FS_POINT_MAX				= new int[] { data.my_fs_point_max, data.op_fs_point_max };
		FS_POINT_START_FIRST		= data.fs_point_start_first;
		FS_POINT_START_LAST			= data.fs_point_start_last;

		VOICE_RESOURCE				= data.voice_resource;

		CATCH_BACK_PST_CHECK_RATE	= new Vector3(	0.5f,
													0.4f,
													0.8f );

		HIT_BACK_PST_CHECK_RATE		= new Vector3(	0.5f,
													0.4f,
													0.95f );

		MULTI_RETIRE_OK_TURN = 0;

		// コンディション数値補正が見当たらない
		if( data.condition_correction_info == null )
		{
			// By the time of this early return everything above is already assigned, so only
			// CONDITION_RATE stays unchanged.
			BattleDebug.LogError( "data.condition_correction_info == null" );
			return;
		}

		// The array reference is stored without copying, so later changes to the data's array show
		// through CONDITION_RATE.
		CONDITION_RATE = data.condition_correction_info;
	}
	#endregion	// 数値定数

}
