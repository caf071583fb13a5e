/*
 * Defines integer and string constants for battle code: court region codes, room kinds, effect
 * asset names, status ailment kinds and parameter slot indices. Nothing here holds state or runs
 * logic, since every member is a compile-time const or an enum value. Several groups end with a
 * LENGTH value equal to their count, which lets callers size arrays and index them directly by the
 * other constants. BaseParam, UnitVar and ParamType all give the four base stats the values 2 to
 * 5.
 */
namespace Battle
{
	/// <summary>
	/// コート上の領域タイプ.
	/// </summary>
	public class FieldDetailType
	{
		/// <summary>
		/// NONE is 0, the default of an int, so an unset value reads as no region; INFIELD is 1 and
		/// the outfield is split into three bands, upper, middle and bottom, numbered 2 to 4 in
		/// that order.
		/// </summary>
		public const int NONE             = 0;
		public const int INFIELD          = 1;
		public const int OUTFIELD_UPPER   = 2;
		public const int OUTFIELD_MIDDLE  = 3;
		public const int OUTFIELD_BOTTOM  = 4;
	}

	/// <summary>
	/// ルームタイプ.
	/// </summary>
	public class RoomType
	{
		/// <summary>
		/// Numbering starts at 1, so a zero-initialized int matches no room type; values 1 to 6
		/// cover every kind defined here.
		/// </summary>
		public const int SINGLE      = 1;
		public const int RATING      = 2;
		public const int FREE        = 3;
		public const int FRIEND      = 4;
		public const int EVENT       = 5;
		public const int MONEY       = 6;
	}

	public class UnitLoopEffect
	{
		/// <summary>
		/// CATCH_BACK is index 0 and LENGTH is the entry count, 1; a new loop effect needs the next
		/// index and a raised LENGTH, or arrays sized by LENGTH will be too short for it.
		/// </summary>
		public const int CATCH_BACK = 0;
		public const int LENGTH = 1;
	}

	public class EffectName
	{
		/// <summary>
		/// Asset names are plain strings and many constants share one value, so such effects cannot
		/// be told apart by the string alone, and two constants with equal values cannot both be
		/// case labels in one switch.
		/// </summary>
		public const string PANEL_ST_POISON                                           = "ef_btl_PanelAbnormal_Green_00";
		public const string PANEL_ST_RED                                              = "ef_btl_PanelAbnormal_Red_00";
		/// <summary>
		/// Every ON and OFF shift effect uses the green panel asset except paralysis, which uses
		/// the thunder one; the ON and OFF entries for the same ailment always hold the same value.
		/// </summary>
		public const string ST_SHIFT_ON__POISON                                       = "ef_btl_PanelAbnormal_Green_00";
		public const string ST_SHIFT_ON__PARALYSIS                                    = "ef_btl_PanelAbnormal_Thunder_00";
		public const string ST_SHIFT_ON__DON_PASS                                     = "ef_btl_PanelAbnormal_Green_00";
		public const string ST_SHIFT_ON__UNUSABLE_SKILL                               = "ef_btl_PanelAbnormal_Green_00";
		public const string ST_SHIFT_ON__DARKNESS                                     = "ef_btl_PanelAbnormal_Green_00";
		public const string ST_SHIFT_ON__BARRIR                                       = "ef_btl_PanelAbnormal_Green_00";
		public const string ST_SHIFT_ON__DEATH_WARRANT                                = "ef_btl_PanelAbnormal_Green_00";
		public const string ST_SHIFT_OFF_POISON                                       = "ef_btl_PanelAbnormal_Green_00";
		public const string ST_SHIFT_OFF_PARALYSIS                                    = "ef_btl_PanelAbnormal_Thunder_00";
		public const string ST_SHIFT_OFF_DON_PASS                                     = "ef_btl_PanelAbnormal_Green_00";
		public const string ST_SHIFT_OFF_UNUSABLE_SKILL                               = "ef_btl_PanelAbnormal_Green_00";
		public const string ST_SHIFT_OFF_DARKNESS                                     = "ef_btl_PanelAbnormal_Green_00";
		public const string ST_SHIFT_OFF_BARRIR                                       = "ef_btl_PanelAbnormal_Green_00";
		public const string ST_SHIFT_OFF_DEATH_WARRANT                                = "ef_btl_PanelAbnormal_Green_00";
		public const string CATCH_1                                                   = "ef_btl_catch01";
		public const string CATCH_2                                                   = "ef_btl_catch02";
		public const string CATCH_BACK                                                = "ef_btl_catchback01";
		public const string HIT_1                                                     = "ef_btl_hit01";
		public const string HIT_2                                                     = "ef_btl_hit02";
		public const string INTENSIVE_LINE                                            = "ef_btl_IntensiveLine01";
		public const string LANDING                                                   = "ef_btl_Landing01";
		public const string HIT_BLOW_OFF_LANDING                                      = "ef_btl_Landing02";
		public const string FIRE_BALL                                                 = "ef_btl_Fireball_red";
		public const string BALL_VANISH                                               = "ef_btl_ball_vanish";
		public const string BALL_APPEAR                                               = "ef_btl_ball_appear";
		public const string HIT_BLOW_OFF_TORNADO                                      = "ef_btl_tornado01";
		public const string WIN_CONGRATULATIONS                                       = "ef_btl_confetti01";
		public const string SPIN_ON_THE_GROUND                                        = "ef_btl_LooseBall";
		public const string RAPID_INPUT_BURST                                         = "ef_btl_TimeBurst";
		public const string RAPID_INPUT_FLY_LIGHT                                     = "ef_btl_toucon_Time";
		public const string HEEL_EFFECT                                               = "ef_btl_heel01";
		public const string PANEL_BREAK_CURE                                          = "ef_btl_PanelBreak10";
		/// <summary>
		/// The my-team and opponent-team score effects hold the same asset in both the fly and
		/// moment pairs, so any difference between the sides does not come from these names.
		/// </summary>
		public const string SCORE_ADD_FLY_MY_TEAM                                     = "ef_btl_ScoreAdds00";
		public const string SCORE_ADD_FLY_OP_TEAM                                     = "ef_btl_ScoreAdds00";
		public const string SCORE_ADD_MOMENT_MY_TEAM                                  = "ef_btl_ScoreAdds10";
		public const string SCORE_ADD_MOMENT_OP_TEAM                                  = "ef_btl_ScoreAdds10";
		public const string COSMO_GAUGE_UP                                            = "ef_btl_CosmoGaugeFlame00";
		public const string COSMO_GAUGE_TURN_DOWN                                     = "ef_btl_CosmoGaugeFlame10";
		public const string COSMO_GAUGE_DOWN                                          = "ef_btl_CosmoGaugeFlame20";
		public const string COSMO_GAUGE_PASS                                          = "ef_btl_CosmoGaugeFlame30";
		public const string COSMO_GAUGE_MAX                                           = "ef_btl_GaugeMax01";
		public const string COSMO_GAUGE_NEXT_ADD                                      = "ef_btl_CosmoGaugeStart";
		public const string COSMO_GAUGE_NEXT_ADD_END                                  = "ef_btl_CosmoGaugeEnd";
		public const string LINE_END                                                  = "ef_btl_BattleLineEnd";

		/// <summary>
		/// Status visuals overlap as well: SEAL and DARKNESS share one asset, and TENSION,
		/// UNUSABLE_SKILL and DEATH_WARRANT share another.
		/// </summary>
		public const string STATUS_POISON                                             = "ef_btl_poison01";
		public const string STATUS_PARALYSIS                                          = "ef_btl_numbness01";
		public const string STATUS_TENSION                                            = "ef_btl_fear01";
		public const string STATUS_DON_PASS                                           = "ef_btl_swoon00";
		public const string STATUS_SEAL                                               = "ef_btl_seal01";
		public const string STATUS_DARKNESS                                           = "ef_btl_seal01";
		public const string STATUS_BARRIR                                             = "ef_btl_Barrier00";
		public const string STATUS_UNUSABLE_SKILL                                     = "ef_btl_fear01";
		public const string STATUS_DEATH_WARRANT                                      = "ef_btl_fear01";
		public const string ATK_LINE_CONNECT_1                                        = "ef_btl_chain";
		public const string ATK_LINE_CONNECT_2                                        = "ef_btl_chain02";
		public const string ATK_LINE_CONNECT_3                                        = "ef_btl_chain03";
		public const string ATK_LINE_CONNECT_ENEMY                                    = "ef_btl_chain50";

		public const string DEAD_EXPLOSION                                            = "ef_btl_death01";
		/// <summary>
		/// JUMP_LANDING has the same value as LANDING.
		/// </summary>
		public const string JUMP_LANDING                                              = "ef_btl_Landing01";

		public const string MY_FS_POINT_FLY                                           = "ef_btl_toucon01";
		public const string OP_FS_POINT_FLY                                           = "ef_btl_toucon50";
		public const string CURB_IN_TO_OUT                                            = "ef_btl_toucon60";
		public const string CURB_OUT_TO_IN                                            = "ef_btl_toucon10";
		public const string APPEARANCE                                                = "ef_btl_respawn00";

		public const string CF_BLUE                                                   = "ef_btl_PanelCF_BlueUp";
		public const string CF_RED                                                    = "ef_btl_PanelCF_RedUp";

		public const string CONDITION_MAX                                             = "ef_btl_favorable00";
		public const string CONDITION_MIN                                             = "ef_btl_fatigue01";
	}

	public class Status
	{
		/// <summary>
		/// Values run 0 to 8 without gaps, so an ailment can index an array of size LENGTH; LENGTH
		/// itself is 9, the count, and is not an ailment.
		/// </summary>
		public enum Type
		{
			POISON         = 0,
			PARALYSIS      = 1,
			TENSION        = 2,
			DON_PASS       = 3,
			SEAL           = 4,
			DARKNESS       = 5,
			BARRIR         = 6,
			UNUSABLE_SKILL = 7,
			DEATH_WARRANT  = 8,
			/// <summary>
			/// A new ailment must take value 9 and move LENGTH to 10, or loops and arrays bounded
			/// by LENGTH leave it out.
			/// </summary>
			LENGTH         = 9,
		};
	}

	/// <summary>
	/// Through inheritance UnitVar.STR to UnitVar.AGI give 2 to 5, and the values here continue at
	/// 6 to 9, so indices 2 to 9 form one range with no overlap.
	/// </summary>
	public class UnitVar : BaseParam
	{
		/// <summary>
		/// HP_MAX and HP_NOW are slot numbers, not hit point amounts.
		/// </summary>
		public const int HP_MAX = 6;
		public const int HP_NOW = 7;
		public const int COST = 8;
		public const int COMP = 9;
	}

	/// <summary>
	/// STR to AGI are 2 to 5; slots 0 and 1 have no name here, and UnitVar continues this numbering
	/// from 6.
	/// </summary>
	public class BaseParam
	{
		public const int STR = 2;
		public const int VIT = 3;
		public const int DEX = 4;
		public const int AGI = 5;
	}

	public class ParamType
	{
		/// <summary>
		/// ALL is 1 and the four stats reuse BaseParam's numbers, so a ParamType stat value equals
		/// the BaseParam index for the same stat.
		/// </summary>
		public const int ALL = 1;
		public const int STR = 2;
		public const int VIT = 3;
		public const int DEX = 4;
		public const int AGI = 5;
		/// <summary>
		/// LENGTH is one past AGI, so an array of 6 can be indexed by every value here; slot 0 has
		/// no name.
		/// </summary>
		public const int LENGTH = 6;
	}

}
