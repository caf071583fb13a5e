/*
 * Enumerations for the battle code: actions that add fighting spirit, aerial and ball states, AI
 * attack targets and defence patterns, cut-ins, hits, forced moves, frame markers and the results
 * of inject checks. Every member has an explicit value, so reordering the lines does not renumber
 * them. Where NONE or OK is 0, a zero-initialised field reads as that member.
 */
namespace Battle
{
	/// <summary>
	/// From 7 on, ATK_ and DEF_ members alternate in pairs, from ATK_REBOUND 7 and DEF_REBOUND 8 up
	/// to ATK_CURB 11 and DEF_CURB 12.
	/// </summary>
	public enum AddFightingSpiritType
	{
		NONE = 0,
		SHOT = 1,
		PASS = 2,
		PASS_CUT = 3,
		BLOCK = 4,
		DEF_CATCH = 5,
		DEF_RECIEVE = 6,
		ATK_REBOUND = 7,
		DEF_REBOUND = 8,
		ATK_HIT = 9,
		DEF_HIT = 10,
		ATK_CURB = 11,
		DEF_CURB = 12,
	}

	public enum AerialStatus
	{
		NONE = 0,
		JUMP_PREPARE = 1,
		START_ON_PANEL = 2,
		NEXT_IS_CATCH = 3,
		CATCH_YET_GET = 4,
		NEXT_IS_SHOT = 5,
		SHOT_YET_RELEASE = 6,
		NEXT_IS_LANDING = 7,
		ALREADY_LANDING = 8,
		HIT_BLOW_OFF = 9,
	}

	/// <summary>
	/// Each AIM_LOW_ member is its AIM_HIGH_ counterpart plus 7, e.g. AIM_HIGH_STR 3 and
	/// AIM_LOW_STR 10. AIM_SUP_COMP at 0 and MY_AUTO_AI at 15 have no pair.
	/// </summary>
	public enum AiTypeAttack
	{
		AIM_SUP_COMP = 0,
		AIM_HIGH_HP_MAX = 1,
		AIM_HIGH_HP_NOW = 2,
		AIM_HIGH_STR = 3,
		AIM_HIGH_DEX = 4,
		AIM_HIGH_AGI = 5,
		AIM_HIGH_VIT = 6,
		AIM_HIGH_COST = 7,
		AIM_LOW_HP_MAX = 8,
		AIM_LOW_HP_NOW = 9,
		AIM_LOW_STR = 10,
		AIM_LOW_DEX = 11,
		AIM_LOW_AGI = 12,
		AIM_LOW_VIT = 13,
		AIM_LOW_COST = 14,
		MY_AUTO_AI = 15,
	}

	public enum AiTypeDefense
	{
		DONT_MOVE = 0,
		/// <summary>
		/// STAYING_1 to STAYING_9 hold the values 1 to 9 named in them.
		/// </summary>
		STAYING_1 = 1,
		STAYING_2 = 2,
		STAYING_3 = 3,
		STAYING_4 = 4,
		STAYING_5 = 5,
		STAYING_6 = 6,
		STAYING_7 = 7,
		STAYING_8 = 8,
		STAYING_9 = 9,
		UP_AND_DOWN = 10,
		LEFT_AND_RIGHT = 11,
		CROSS = 12,
		INT_ROW = 13,
		MID_ROW = 14,
		OUT_ROW = 15,
		TOP_COLUMN = 16,
		MID_COLUMN = 17,
		BOT_COLUMN = 18,
		RECEDE_FROM_INF = 19,
	}

	public enum BallBoundState
	{
		IN_AERIAL = 0,
		CONTACT_NOT_YET_MAX = 1,
		BOUND_CLOSE = 2,
	}

	public enum BallState
	{
		Null = 0,
		Possess = 1,
		/// <summary>
		/// For the N and S pass and shot states, each In member is its Pr member plus 4, e.g.
		/// PrNPass 2 and InNPass 6. The cut and blocked states pair at plus 2, e.g. PrCuttedNPass
		/// 10 and InCuttedNPass 12.
		/// </summary>
		PrNPass = 2,
		PrSPass = 3,
		PrNShot = 4,
		PrSShot = 5,
		InNPass = 6,
		InSPass = 7,
		InNShot = 8,
		InSShot = 9,
		PrCuttedNPass = 10,
		PrCuttedSPass = 11,
		InCuttedNPass = 12,
		InCuttedSPass = 13,
		InRepeledPass = 14,
		PrBlockedNShot = 15,
		PrBlockedSShot = 16,
		InBlockedNShot = 17,
		InBlockedSShot = 18,
		HitBallFalling = 19,
		CatchPossesRage = 20,
		RecievePossesRage = 21,
		InBounding = 22,
		LastBounding = 23,
		InTeleporting = 24,
		RecieveAerial = 25,
		SpinAerial = 26,
		SpinGround = 27,
		SpinPass = 28,
		SpinCatched = 29,
	}

	public enum BoneType
	{
		NONE = 0,
		HUMAN = 1,
		BEAST_MAN = 2,
		HEAVY_WEGHIT = 3,
		FLOATING = 4,
		MULTI_LEG = 5,
		SNAKE_MAN = 6,
		HORSE_HUMAN = 7,
		BOUND_MOTION = 8,
		FLOAT_HUMAN = 9,
		/// <summary>
		/// LENGTH is 10, the count of the members from NONE to FLOAT_HUMAN.
		/// </summary>
		LENGTH = 10,
	}

	public enum BreakPanelClearType
	{
		CURB = 0,
	}

	public enum CUT_EVENT
	{
		NONE = 0,
		CUT_IN = 1,
		CUT_SCENE = 2,
	}

	public enum CfEffectType
	{
		NONE = 0,
		BLUE = 1,
		RED = 2,
	}

	/// <summary>
	/// Second index of a panel's cosmo field parameters (6 per panel). PARAMETER2 holds the signed
	/// field effect: positive is attack, negative is defence.
	/// </summary>
	public enum CfType
	{
		PARAMETER2 = 2,
	}

	public enum CommandType
	{
		MOVE_PANEL = 0,
		BALL_TRANSITION = 1,
		/// <summary>
		/// COUNT is 2, the number of members before it.
		/// </summary>
		COUNT = 2,
	}

	public enum ContinueNumCheckResult
	{
		BATTLE_START_OK = 0,
		INVALID_BATTLE = 1,
		PARAM_RESET_BATTLE_START = 2,
	}

	public enum CorrectionType
	{
		NONE = 0,
		PASS_CUT = 1,
		SHOT_BLOCK = 2,
	}

	public enum CosmoChangeType
	{
		/// <summary>
		/// Even values add and odd values set. The LIMIT_OVER_ pair repeats NORMAL_ADD and
		/// NORMAL_SET two higher.
		/// </summary>
		NORMAL_ADD = 0,
		NORMAL_SET = 1,
		LIMIT_OVER_ADD = 2,
		LIMIT_OVER_SET = 3,
	}

	public enum CurbType
	{
		NONE = 0,
		HIT_BACK = 1,
		CATCH_BACK = 2,
		UPPER_DIRECTION = 3,
	}

	public enum CurveType
	{
		LINEAR = 0,
		QUADRATIC = 1,
		CUBIC = 2,
		CUBIC_PRIME = 3,
	}

	public enum CutInType
	{
		NONE = 0,
		PRE_ACTION = 1,
		PRE_PASS = 2,
		PRE_SHOT = 3,
		SHOT_REACH = 4,
		PRE_CURB = 5,
	}

	public enum DeathExplosionType
	{
		FRONT = 0,
		BACK = 1,
		RIGHT = 2,
		LEFT = 3,
	}

	public enum DistanceCorrectionType
	{
		NONE = 0,
		PASS_CUT = 1,
		SHOT = 2,
		REBOUND = 3,
		BLOCK = 4,
	}

	public enum DisturbType
	{
		NONE = 0,
		PASS_CUT = 1,
		SHOT_BLOCK = 2,
	}

	public enum EffectCloseTiming
	{
		/// <summary>
		/// No member has the value 0, so a default EffectCloseTiming names no member.
		/// </summary>
		SHOT_FINISH = 1,
	}

	public enum FightingSpiritActivateTiming
	{
		NONE = 0,
		/// <summary>
		/// TURN_START and PRE_SHOT are the only members that carry a DisplayName attribute.
		/// </summary>
		[DisplayName("ターン開始")]
		TURN_START = 1,
		TURN_START_ATK = 2,
		TURN_START_DEF = 3,
		PRE_PASS = 4,
		[DisplayName("ショット時")]
		PRE_SHOT = 5,
		SHOT_REACH = 6,
		PRE_RECEIVE = 7,
		PRE_CATCH = 8,
		PRE_HIT = 9,
		IS_CURB = 10,
		PPRE_OUT = 11,
		PRE_TURN = 12,
		ALL = 13,
		/// <summary>
		/// BATTLE_START comes after ALL, so ALL is not the highest value.
		/// </summary>
		BATTLE_START = 14,
	}

	public enum ForceMoveType
	{
		NONE = 0,
		CATCH_BACK = 1,
		LOSE_BALL_CATCH_BACK = 2,
		CURB_DEFINED = 3,
		HIT_AERIAL_TORNADO_ON = 4,
		HIT_AERIAL_TORNADO_OFF = 5,
		HIT_BEND_BACK = 6,
		HIT_LANDING = 7,
		RECEIVE_STAY = 8,
		RECEIVE_BACK = 9,
		PASS_CUT = 10,
		REBOUND = 11,
		SHOT_BLOCK_DASH = 12,
		SHOT_BLOCK_CATCH_UP_RETURN_OK = 13,
		SHOT_BLOCK_CATCH_UP_RETURN_NG = 14,
		MOVE_RETURN = 15,
		CURB_OUT_TO_IN = 16,
		DEF_MOVE = 17,
	}

	public enum FrameType
	{
		THROW_START = 0,
		RELEASE_BALL = 1,
		CATCH_START = 2,
		CATCH_CONTACT = 3,
		CATCH_END = 4,
		/// <summary>
		/// COUNT is 5, the number of markers from THROW_START to CATCH_END.
		/// </summary>
		COUNT = 5,
	}

	public enum HitType
	{
		NONE = 0,
		BEND_BACK = 1,
		BLOW_OFF = 2,
	}

	public enum HpBarType
	{
		CURRENT_VALUE = 0,
		FORCAST_VALUE = 1,
	}

	public enum InjectState
	{
		/// <summary>
		/// OK is 0, so a default InjectState reads as OK.
		/// </summary>
		OK = 0,
		NG_REMOVED_UNIT = 1,
		NG_OUTFIELD = 2,
		NG_PHASE_DISAGREE = 3,
		NG_NOT_SHOOTER = 4,
		/// <summary>
		/// NG_COSMO_SHORTAGE is 5 here and 4 in InjectStatus, so the two enums cannot be converted
		/// into each other by value.
		/// </summary>
		NG_COSMO_SHORTAGE = 5,
		NG_SEAL_STATUS = 6,
		NG_UNKNOWN = 7,
	}

	public enum InjectStatus
	{
		/// <summary>
		/// Unlike InjectState, 0 here is a failure member, so a default InjectStatus reads as
		/// NG_NO_PITCHER.
		/// </summary>
		NG_NO_PITCHER = 0,
		NG_REMOVED = 1,
		NG_SEAL = 2,
		ALREADY_INJECTED = 3,
		NG_COSMO_SHORTAGE = 4,
		NOW_INJECT = 5,
		NOT_INJECTED = 6,
	}
}
