/*
 * Holds the client's session-wide state as static fields: user identity, currencies, list filter
 * and sort choices, tutorial flags, per-battle tallies and battle data caches. The name, currency,
 * stamina and level setters store the value first. They then push it to the CaptionWidget or
 * UserInfoWidget if WidgetEngine returns one at that moment, so a widget created later is not
 * refreshed from here until the property is set again. Battle counters live in fixed-size arrays
 * and lists that ResetBattleRuntimeData replaces with fresh ones. The battle id, helper data,
 * VsData and the caches survive that reset and are cleared by their own members.
 */
using System.Collections.Generic;

using UnityEngine;

using ElveVia;
using ElveVia.Extension;

namespace Cosmicball
{
	public class RuntimeData
	{
		//--------------------------------------------------------------------------------------------------------------
		// 静的プロパティ
		//--------------------------------------------------------------------------------------------------------------
		private static uint				m_UserId			= 0;
		public static uint UserId
		{
			get{ return m_UserId; }
			set{ m_UserId = value; }
		}
		private static string			m_UserName			= string.Empty;
		/// <summary>
		/// The setter turns null into an empty string, so with the empty initial value the getter
		/// never returns null. The stored name is then copied into the CaptionWidget's ClubName
		/// when that widget exists.
		/// </summary>
		public static string UserName
		{
			get{ return m_UserName; }
			set{
				m_UserName = value ?? string.Empty;
				CaptionWidget widget = WidgetEngine.GetWidget<CaptionWidget>();
				if( widget != null ){
					widget.ClubName = m_UserName;
				}
			}
		}
		private static string			m_AuthToken			= string.Empty;
		public static string AuthToken
		{
			get{ return m_AuthToken; }
			set{ m_AuthToken = value; }
		}
		private static int				m_GameMoney			= 0;
		/// <summary>
		/// Each set stores the balance and then forwards it to the UserInfoWidget if one is found;
		/// when no widget exists the value is only stored. RealMoney and ExchangeMoney below work
		/// the same way with their own widget fields.
		/// </summary>
		public static int GameMoney
		{
			get{ return m_GameMoney; }
			set{
				m_GameMoney = value;
				UserInfoWidget widget = WidgetEngine.GetWidget<UserInfoWidget>();
				if( widget != null ){
					widget.GameMoney = m_GameMoney;
				}
			}
		}
		private static int				m_RealMoney			= 0;
		public static int RealMoney
		{
			get{ return m_RealMoney; }
			set{
				m_RealMoney = value;
				UserInfoWidget widget = WidgetEngine.GetWidget<UserInfoWidget>();
				if( widget != null ){
					widget.RealMoney = m_RealMoney;
				}
			}
		}

		/// <summary>
		/// Compares without changing anything: it is true only when value is strictly greater than
		/// the current RealMoney. For example, 100 against a balance of 80 gives true, and 80
		/// against 80 gives false.
		/// </summary>
		public static bool CheckRealMoney( int value )
		{
			return value > m_RealMoney;
		}

		private static int				m_ExchangeMoney			= 0;
		public static int ExchangeMoney
		{
			get{ return m_ExchangeMoney; }
			set{
				m_ExchangeMoney = value;
				UserInfoWidget widget = WidgetEngine.GetWidget<UserInfoWidget>();
				if( widget != null ){
					widget.ExchangeMoney = m_ExchangeMoney;
				}
			}
		}
		private static StaminaData		m_StaminaData		= new StaminaData();
		/// <summary>
		/// Only replacing the whole StaminaData instance reaches the CaptionWidget. Changing fields
		/// inside the instance returned by the getter bypasses this setter and updates no widget.
		/// Level below behaves the same way.
		/// </summary>
		public static StaminaData Stamina
		{
			get{ return m_StaminaData; }
			set{
				m_StaminaData = value;
				CaptionWidget captionWidget = WidgetEngine.GetWidget<CaptionWidget>();
				if( captionWidget != null ){
					captionWidget.Stamina = m_StaminaData;
				}
			}
		}
		
		private static LevelData		m_LevelData			= new LevelData();
		public static LevelData Level
		{
			get{ return m_LevelData; }
			set{
				m_LevelData = value;
				CaptionWidget captionWidget = WidgetEngine.GetWidget<CaptionWidget>();
				if( captionWidget != null ){
					captionWidget.Level = m_LevelData;
				}
			}
		}
		
		private static int				m_PlayGachaID		= 0;
		public static int PlayGachaID
		{
			get{ return m_PlayGachaID; }
			set{ m_PlayGachaID = value; }
		}
		private static int				m_PlayGachaButtonID		= 0;
		public static int PlayGachaButtonID
		{
			get{ return m_PlayGachaButtonID; }
			set{ m_PlayGachaButtonID = value; }
		}
		private static bool				m_StampLook			= false;
		public static bool StampLook
		{
			get{ return m_StampLook; }
			set{ m_StampLook = value; }
		}
		private static int				m_UnitFilter		= 0;
		public static int UnitFilter
		{
			get{ return m_UnitFilter; }
			set{ m_UnitFilter = value; }
		}
		private static int				m_UnitLimitBreakFilter		= 0;
		public static int UnitLimitBreakFilter
		{
			get{ return m_UnitLimitBreakFilter; }
			set{ m_UnitLimitBreakFilter = value; }
		}
		
		/// <summary>
		/// Resets both filters to the same default mask, with bits 2 through 9 set and bits 0 and 1
		/// clear: 4+8+16+32+64+128+256+512 = 1020. Assigning 0 first drops any other bits left from
		/// earlier choices.
		/// </summary>
		public static void ClearUnitFilter()
		{
			UnitFilter = 0;
			UnitFilter |= 1 << 2;
			UnitFilter |= 1 << 3;
			UnitFilter |= 1 << 4;
			UnitFilter |= 1 << 5;
			UnitFilter |= 1 << 6;
			UnitFilter |= 1 << 7;
			UnitFilter |= 1 << 8;
			UnitFilter |= 1 << 9;

			UnitLimitBreakFilter = 0;
			UnitLimitBreakFilter |= 1 << 2;
			UnitLimitBreakFilter |= 1 << 3;
			UnitLimitBreakFilter |= 1 << 4;
			
			UnitLimitBreakFilter |= 1 << 5;
			UnitLimitBreakFilter |= 1 << 6;
			UnitLimitBreakFilter |= 1 << 7;
			UnitLimitBreakFilter |= 1 << 8;

			UnitLimitBreakFilter |= 1 << 9;
		}

		private static bool				m_UnitOrder			= true;
		public static bool UnitOrder
		{
			get{ return m_UnitOrder; }
			set{ m_UnitOrder = value; }
		}
		private static int				m_UnitSort			= 0;
		public static int UnitSort
		{
			get{ return m_UnitSort; }
			set{ m_UnitSort = value; }
		}

		private static bool				m_EmblemOrder			= true;
		public static bool EmblemOrder
		{
			get{ return m_EmblemOrder; }
			set{ m_EmblemOrder = value; }
		}
		private static int				m_EmblemSort			= 0;
		public static int EmblemSort
		{
			get{ return m_EmblemSort; }
			set{ m_EmblemSort = value; }
		}
		
		private static int				m_TrainingFilter		= 0;
		public static int TrainingFilter
		{
			get{ return m_TrainingFilter; }
			set{ m_TrainingFilter = value; }
		}
		/// <summary>
		/// Unlike ClearUnitFilter, this sets no default bits: the training filter becomes 0.
		/// TrainingOrder and TrainingSort keep their values.
		/// </summary>
		public static void ClearTrainingFilter()
		{
			TrainingFilter = 0;
		}
		private static bool				m_TrainingOrder			= true;
		public static bool TrainingOrder
		{
			get{ return m_TrainingOrder; }
			set{ m_TrainingOrder = value; }
		}
		private static int				m_TrainingSort			= 0;
		public static int TrainingSort
		{
			get{ return m_TrainingSort; }
			set{ m_TrainingSort = value; }
		}
		
		/// <summary>
		/// Bits 0 to 23 start set, so IsSubTutorialView reports every type whose value is below 24
		/// as already viewed until the SubTutorialFlag setter loads a real mask.
		/// </summary>
		private static int				m_SubTutorialFlag			= 0xFFFFFF;// 最初は 0xFFFFFF で init
		/// <summary>
		/// Write-only: the whole mask is replaced here, and single bits are read through
		/// IsSubTutorialView and set through SubTutorialViewEnd.
		/// </summary>
		public static int SubTutorialFlag
		{
			set{ m_SubTutorialFlag = value; }
		}
		/// <summary>
		/// Tests the bit at the enum's numeric position. For example, type 3 gives the mask 1
		/// &lt;&lt; 3 = 8, and the result is true when bit 3 of the flag is set.
		/// </summary>
		public static bool IsSubTutorialView( SubTutorialManager.EType type )
		{
			int decision = 1 << (int)type;
			return (m_SubTutorialFlag & decision) != 0;
		}
		/// <summary>
		/// ORs the type's bit into the mask, so calling it twice changes nothing. A bit can be
		/// cleared only by replacing the whole mask through SubTutorialFlag.
		/// </summary>
		public static void SubTutorialViewEnd( SubTutorialManager.EType type )
		{
			int decision = 1 << (int)type;
			m_SubTutorialFlag |= decision;
		}
		
		//--------------------------------------------------------------------------------------------------------------
		// 静的変数(バトル関係)
		//--------------------------------------------------------------------------------------------------------------
		private static int				m_CurrentBattleId			= 0;	// 最後に指定されたステージ・タワー・ガチャ1・ガチャ2 のいずれかの battle_id
		private static int				m_HelperUserId				= 0;	// バトルに設定した ヘルパー の user_id
		private static int				m_HelperUnitId				= 0;	// バトルに設定した ヘルパー の unit_id
		
		/// <summary>
		/// Public and not touched by ResetBattleRuntimeData; the BATTLE_HIGH_SCORE_EVENT constants
		/// below name its indexes.
		/// </summary>
		public static int[] BattleHighScoreEventInfo;	// エフェクト再生イベント(バトルハイスコア用)
		public static RadarChartParam radarChartParam;
		private static UnitData			m_HelperUnit				= null;
		/// <summary>
		/// A value of -1 means no result is stored. ResetBattleRuntimeData puts it back to -1.
		/// </summary>
		private static int				m_CurrentBattleResult		= -1;
		/// <summary>
		/// Six slots, indexed by the unitNo passed to AddActivityPoint.
		/// </summary>
		private static int[]			m_ActivityPointList			= new int[6];
		private static int[]			m_BattleRecord				= new int[5];	//総攻撃回数、総受傷回数、SS使用回数、ジャネス発動回数、ジャスガ回避回数
		private static bool				m_CurrentBattleIsTimeOut	= false;
		private static int				battleTurnNum				= 0;			// 経過ターン数
		private static List<int>		battleDropItemUnitList		= new List<int>();
		private static int[]			battleStageMissionInfo		= new int[6];	// バトルのミッション情報（0=フレンドチャレンジ1=NormalSS3=NormalJS4=NormalCurb5=NormalActivity）
		private static int[]			battleActivateSsCount		= new int[6];	// SSを使った回数を保持
		private static int[]			battleCurbCountList			= new int[6];	// クロッグ回避回数を保持
		private static List<int>		battleCurbOpUnitId			= new List<int>();	// クロッグ回避対象unitId保持

		//--------------------------------------------------------------------------------------------------------------
		// バトル画面処理関係 静的プロパティ(テンポラリ)
		//--------------------------------------------------------------------------------------------------------------
		private static VsScreenData		vsData						= null;
		
		// ---------------------------------------------------------------------------------------------------------
		// バトルキャッシュ処理関係 静的プロパティ(テンポラリ)
		// ---------------------------------------------------------------------------------------------------------
		public static Dictionary<int, TeamData> dictTeamDataCache	= null;
		/// <summary>
		/// No method in this class assigns these caches anything but null.
		/// </summary>
		public static Dictionary<int, UnitData> dictUnitDataCache	= null;
		public static Dictionary<SkillDataKey, SkillData> dictSkillDataCache = null;
		public static Dictionary<int, SkillParamData> dictSkillParamDataCache = null;
		
		//--------------------------------------------------------------------------------------------------------------
		// 静的メソッド処理関係 (バトル関係)		
		//--------------------------------------------------------------------------------------------------------------
		public static void ResetBattleRuntimeData()
		{
			// Fresh arrays and lists are allocated instead of being cleared in place. A reference
			// taken earlier from ActivityPointList, BattleRecord or the other battle getters
			// therefore keeps the previous battle's values. CurrentBattleId, the helper fields,
			// VsData, BattleHighScoreEventInfo, radarChartParam and the caches are left as they
			// are.
			m_CurrentBattleResult = -1;
			m_ActivityPointList = new int[6];
			m_BattleRecord = new int[5];
			m_CurrentBattleIsTimeOut = false;
			battleTurnNum = 0;
			battleDropItemUnitList = new List<int>();
			battleStageMissionInfo = new int[6];
			battleActivateSsCount = new int[6];
			battleCurbCountList = new int[6];
			battleCurbOpUnitId = new List<int>();
		}
		
		public static int CurrentBattleId
		{
			get{ return m_CurrentBattleId; }
			set{ m_CurrentBattleId = value; }
		}
		
		public static int HelperUserId
		{
			get{ return m_HelperUserId; }
			set{ m_HelperUserId = value; }
		}
		
		public static int HelperUnitId
		{
			get{ return m_HelperUnitId; }
			set{ m_HelperUnitId = value; }
		}
		
		public static UnitData HelperUnit
		{
			get{ return m_HelperUnit; }
			set{ m_HelperUnit = value; }
		}
		
		public static int CurrentBattleResult
		{
			get{ return m_CurrentBattleResult; }
			set{ m_CurrentBattleResult = value; }
		}
		
		/// <summary>
		/// Returns the live array rather than a copy, so entries written through it change the
		/// stored tallies directly.
		/// </summary>
		public static int[] ActivityPointList
		{
			get{ return m_ActivityPointList; }
		}
		
		/// <summary>
		/// Allocates the same fresh six-slot array as the full battle reset, without touching the
		/// other counters.
		/// </summary>
		public static void ResetActivityPointList()
		{
			m_ActivityPointList = new int[6];
		}

		/// <summary>
		/// Adds to the slot for the given unit, so a negative addPoint lowers that slot's total. A
		/// unitNo outside 0 to length-1 throws IndexOutOfRangeException; with the default array the
		/// valid range is 0 to 5.
		/// </summary>
		public static void AddActivityPoint( int unitNo, int addPoint )
		{
			m_ActivityPointList[unitNo] += addPoint;
		}

		/// <summary>
		/// Stores the caller's array itself, not a copy. Later AddActivityPoint calls therefore
		/// write into that array, and its length sets the valid unitNo range.
		/// </summary>
		public static void SetActivityPointList( int[] _activityPointList )
		{
			m_ActivityPointList = _activityPointList;
		}
		
		public static int[] BattleRecord
		{
			get{ return m_BattleRecord; }
		}
		
		public static void ResetBattleRecord()
		{
			m_BattleRecord = new int[5];
		}
		
		/// <summary>
		/// Adds one to a single counter. recordDataKey must lie inside the array bounds, which is 0
		/// to 4 for the default array, or the increment throws IndexOutOfRangeException.
		/// </summary>
		public static void AddBattleRecord( int recordDataKey )
		{
			m_BattleRecord[recordDataKey]++;
		}

		/// <summary>
		/// Keeps the given array reference, so its length replaces the five-slot default for
		/// AddBattleRecord.
		/// </summary>
		public static void SetBattleRecord( int[] _battleRecord )
		{
			m_BattleRecord = _battleRecord;
		}

		/// <summary>
		/// 戦績(BattleRecord)の添字. 値はBattle.RecordDataのもの.
		/// </summary>
		public class BATTLE_RECORD
		{
			public const int SHOT_CATCH = Battle.RecordData.CATCH;	// シュートを捕球した
			public const int SHOT_CURB = Battle.RecordData.CURB;	// シュートで場外にした
		}

		/// <summary>
		/// 戦績(BattleRecord)の添字(演出から記録する物). 値はBattle.RecordDataのもの.
		/// </summary>
		public class BattleRecordId
		{
			public const int CUTIN = Battle.RecordData.SPECIAL;	// 必殺技のカットイン
		}

		/// <summary>
		/// 行動で得る貢献度(AddActivityPointの加算値). 値はBattleConst.ACTIVITY_POINT_～のもの.
		/// </summary>
		public class BATTLE_ACTIVITYPOINT
		{
			public const int SAVE = BattleConst.ACTIVITY_POINT_CATCH;	// 捕球
			public const int HIT = BattleConst.ACTIVITY_POINT_HIT;		// 打撃
			public const int CURB = BattleConst.ACTIVITY_POINT_CURB;	// 場外にした
		}

		/// <summary>
		/// ハイスコアイベント情報(BattleHighScoreEventInfo)の添字. 値はBattle.HighScoreEventのもの.
		/// </summary>
		public class BATTLE_HIGH_SCORE_EVENT
		{
			public const int DAMAGE = Battle.HighScoreEvent.OP_DAMAGE;					// 与えたダメージの合計
			public const int TAKED_DAMAGE = Battle.HighScoreEvent.MY_DAMAGE;			// 受けたダメージの合計
			public const int CURB_RATE = Battle.HighScoreEvent.MY_OUT_COUNT;			// 味方が場外にされた回数
			public const int OPPONENT_CURB_RATE = Battle.HighScoreEvent.PANELBACK_COUNT;	// 相手をバックさせた回数
			public const int IS_LAST_CURB = Battle.HighScoreEvent.ENEMY_INFIELD_NUM;	// 場外にした時に残っている相手内野の数
			public const int ONE_PUNCH_REV = Battle.HighScoreEvent.ALL_HIT;				// シュートがすべてヒット(外すと0)
			public const int ONE_CATCH_REV = Battle.HighScoreEvent.ALL_CATCH;			// 相手のシュートをすべて捕球(捕れないと0)
			public const int IS_LASTCURB_LASTSKILL = Battle.HighScoreEvent.SKILL_FINISH;	// 必殺技で最後の相手を場外にした
		}
		
		public static bool CurrentBattleIsTimeOut
		{
			get{ return m_CurrentBattleIsTimeOut; }
			set{ m_CurrentBattleIsTimeOut = value; }
		}
		
		public static int BattleTurnNum
		{
			get{ return battleTurnNum; }
			set{ battleTurnNum = value; }
		}
		
		/// <summary>
		/// If null was assigned, reading this property creates an empty list, so this getter never
		/// returns null. The other battle array and list getters return whatever was stored,
		/// including null.
		/// </summary>
		public static List<int> BattleDropItemUnitList
		{
			get{
				if (battleDropItemUnitList == null) {
					battleDropItemUnitList = new List<int>();
				}
				return battleDropItemUnitList;
			}
			set{ battleDropItemUnitList = value; }
		}
		
		public static int[] BattleStageMissionInfo
		{
			get{ return battleStageMissionInfo; }
			set{ battleStageMissionInfo = value; }
		}
		
		public static int[] BattleActivateSsCount
		{
			get{ return battleActivateSsCount; }
			set{ battleActivateSsCount = value; }
		}
		
		public static int[] BattleCurbCountList
		{
			get{ return battleCurbCountList; }
			set{ battleCurbCountList = value; }
		}
		
		public static List<int> BattleCurbOpUnitId
		{
			get{ return battleCurbOpUnitId; }
			set{ battleCurbOpUnitId = value; }
		}
		
		public static VsScreenData VsData
		{
			get{ return vsData; }
			set{ vsData = value; }
		}
		
		// --------------------------------------------------------------------------------------------------------------
		// 静的メソッド処理関係 (バトルキャッシュ処理)		
		// --------------------------------------------------------------------------------------------------------------
		public static bool IsExistsCacheTeamData
		{
			// True as soon as the team cache is non-null, whether or not the unit, skill and
			// skill-param caches are filled.
			get{ return dictTeamDataCache != null; }
		}
		/// <summary>
		/// Nulls all four caches together. IsExistsCacheTeamData then reads false, and stale unit
		/// and skill entries are dropped along with the team entries.
		/// </summary>
		public static void ClearCacheTeamData()
		{
			dictTeamDataCache = null;	
			dictUnitDataCache = null;
			dictSkillDataCache = null;
			dictSkillParamDataCache = null;
		}

		private static int requestFriendNum = 0;
		public static int RequestFriendNum
		{
			get{ return requestFriendNum; }
			set{ requestFriendNum = value; }
		}

		/******************************************************
		* Myページ
		******************************************************/
		private static bool freeGacha = false;
		public static bool FreeGacha {
			get { return freeGacha; }
			set { freeGacha = value; }
		}

		private static HomeBannerData[] menuBannerData = null;
		public static HomeBannerData[] MenuBannerData {
			get { return menuBannerData; }
			set { menuBannerData = value; }
		}

		private static bool lobiBreak = false;
		public static bool LobiBreak {
			get { return lobiBreak; }
			set { lobiBreak = value; }
		}

	}
}
