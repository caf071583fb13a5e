/*
 * Holds a snapshot of battle state taken at the start of a turn. The data is nested as one battle
 * record, two team records, and six unit records for each team, plus skill entries for each team.
 * The constructor chain fills the fixed-size slots: SDBattleInitData creates a
 * TurnStartBattleData, that creates two TurnStartTeamData, and each of those creates six
 * TurnStartUnitData. SetUnitData, SetSkillData and SetTeamData copy values in from live battle
 * objects. initData, m_RespawnList and m_SkillData are not created here and stay null unless
 * assigned.
 */
using System;
using System.Collections.Generic;

//============================================
/// <summary>
/// バトル初期データ用セーブデータコンテナ.
/// </summary>
public class SDBattleInitData : SaveDataBase
{
	// アプリバージョン.
	public string	appVersion	= string.Empty;

	// バトル初期化情報データ.
	public ResponseData_BattleInit		initData;
	/// <summary>
	/// Only this field is created by the constructor, so initData starts out null.
	/// </summary>
	public TurnStartBattleData		battleData;

	public SDBattleInitData()
	{
		this.battleData = new TurnStartBattleData();
	}

	//--------------------------------------------
	/// <summary>
	/// バトルターン開始時バトルデータクラス.
	/// </summary>
	public class TurnStartBattleData : SaveDataBase
	{
		public int				m_CurrentBattleResult = -1;
		public bool				m_IsWaitResponse;
		public int				m_ContinueNum;
		public bool				m_CurrentBattleIsTimeOut;
		public int				battleTurnNum;
		public int				m_RealMoney;
		public BattlePhase.Type	m_OldATKorDEF;
		public bool				m_BattleReturn;
		public int				m_UseRandomValue;
		public int				m_UseRandomAIValue;
		public int[]			m_ActivityPointList = new int[6];
		public int[]			m_BattleRecord = new int[5];
		public int				m_TurnNum;
		public int				m_BallOwnerUnitClogsNo;

		public List<int>		battleDropItemUnitList = new List<int>();
		public int[]			battleStageMissionInfo = new int[6];
		public int[]			battleActivateSsCount = new int[6];
		public int[]			battleCurbCountList = new int[6];
		public List<int>		battleCurbOpUnitId = new List<int>();
		public int[]			highScoreEventList = new int[14];
		public int[]			m_SuccessionPhase = new int[2];
		/// <summary>
		/// This field has no initializer; the constructor gives it 20 entries.
		/// </summary>
		public int[]			m_PanelStatueList;
		public List<int>		m_BattleDropItemUnitList = new List<int>();
		public TurnStartTeamData[]	m_TeamData = new TurnStartTeamData[2];

		public TurnStartBattleData()
		{
			// highScoreEventList, m_BattleDropItemUnitList and m_TeamData already have field
			// initializers, so these lines replace those instances with new ones of the same size.
			this.highScoreEventList = new int[14];
			this.m_BattleDropItemUnitList = new List<int>();
			this.m_PanelStatueList = new int[20];
			this.m_TeamData = new TurnStartTeamData[ 2 ];
			// Fills both team slots, so m_TeamData[0] and m_TeamData[1] are non-null right after
			// construction.
			for( int i = 0; i < 2; ++i ) {
				this.m_TeamData[ i ] = new TurnStartTeamData();
			}
		}
	}



	//--------------------------------------------
	/// <summary>
	/// ターン開始時チームデータクラス.
	/// </summary>
	public class TurnStartTeamData : SaveDataBase
	{
		public int						m_Score;
		public int						m_Cosmo;
		/// <summary>
		/// Unlike m_UnitData, the constructor does not allocate m_RespawnList or m_SkillData.
		/// </summary>
		public int[]					m_RespawnList;
		public TurnStartUnitData[]		m_UnitData;
		public TurnStartSkillData[]		m_SkillData;

		public TurnStartTeamData()
		{
			// Each team has six unit slots, and every slot gets its own instance.
			this.m_UnitData = new TurnStartUnitData[ 6 ];
			for( int i = 0; i < 6; ++i ) {
				this.m_UnitData[ i ] = new TurnStartUnitData();
			}
		}

		public void SetTeamData( int _score, int _cosmo )
		{
			this.m_Score = _score;
			this.m_Cosmo = _cosmo;
		}
	}



	//--------------------------------------------
	/// <summary>
	///　ターン開始時ユニットデータクラス.
	/// </summary>
	public class TurnStartUnitData : SaveDataBase
	{
		public int		m_Condition;
		public int		m_HpNow;
		public int		m_PanelNo;
		public int		m_Status;
		public int		m_DropTimeCount;
		public int[]	m_StatusLimitTurnList;
		public bool		m_Removed;
		public int		m_PropertySkillNum;
		public bool[]	m_PropertySkillEnables;
		public bool[]	m_PropertySkillNotReCalc;
		public bool[]	m_PropertySkillTurnEnables;
		public int[]	m_PropertySkillTurns;

		public TurnStartUnitData() { }

		public void SetUnitData( BattleUnit _unit )
		{
			m_Condition				= _unit.unitParam.condition;
			m_HpNow					= _unit.hpNow;
			m_PanelNo				= _unit.M_HomePanel;
			m_Status				= _unit.status;
			m_DropTimeCount			= _unit.dropTimeCount;
			// The array reference is assigned, not copied, so later changes to the unit's array
			// also show up in this record.
			m_StatusLimitTurnList	= _unit.statusLimitTurnList;
			m_Removed				= _unit.removed;

			// プロパティスキルの数
			this.m_PropertySkillNum = _unit.propertySkillEnables.GetLength( 1 );

			// Flattens the unit's two-dimensional [type, page] arrays into one-dimensional arrays
			// of length 11 * pages, in row-major order at index type * m_PropertySkillNum + page.
			// For example, with 3 pages, [2, 1] lands at 2 * 3 + 1 = 7. The loop reads types 0
			// through 10, so the source arrays need at least 11 rows or the indexing throws.
			this.m_PropertySkillEnables		= new bool[ 11 * this.m_PropertySkillNum ];
			this.m_PropertySkillNotReCalc	= new bool[ 11 * this.m_PropertySkillNum ];
			this.m_PropertySkillTurnEnables	= new bool[ 11 * this.m_PropertySkillNum ];
			for( int type = 0; type < 11; ++type ) {
				for( int page = 0; page < this.m_PropertySkillNum; ++page ) {
					this.m_PropertySkillEnables[ type * this.m_PropertySkillNum + page ]		= _unit.propertySkillEnables[ type, page ];
					this.m_PropertySkillNotReCalc[ type * this.m_PropertySkillNum + page ]	= _unit.propertySkillNotReCalc[ type, page ];
					this.m_PropertySkillTurnEnables[ type * this.m_PropertySkillNum + page ]	= _unit.propertySkillTurnEnables[ type, page ];
				}
			}
			// Unlike the flags above, this array is stored as-is and shares the unit's reference.
			m_PropertySkillTurns	= _unit.propertySkillTurns;
		}
	}



	//--------------------------------------------
	/// <summary>
	/// ターン開始時スキルデータクラス.
	/// </summary>
	public class TurnStartSkillData : SaveDataBase
	{
		public int		teamKey;
		public int		unitNo;
		public int		index;
		public bool		special;
		public bool		debuf;
		public int		parentTeamKey;
		public int		parentUnitNo;
		public int		parentIndex;
		public int		count;

		public TurnStartSkillData() { }

		/// <summary>
		/// Stores team key and unit number for both the unit and its parent instead of object
		/// references. data.unit and data.parentUnit must both be non-null, or this throws
		/// NullReferenceException.
		/// </summary>
		public void SetSkillData( BattleCutEventManager.ContinuePropertyData data )
		{
			this.teamKey		= data.unit.M_TeamKey;
			this.unitNo			= data.unit.M_UnitNo;
			this.index			= data.index;
			this.special		= data.special;
			this.debuf			= data.debuf;
			this.parentTeamKey	= data.parentUnit.M_TeamKey;
			this.parentUnitNo	= data.parentUnit.M_UnitNo;
			this.parentIndex	= data.parentIndex;
			this.count			= data.count;
		}
	}
}
