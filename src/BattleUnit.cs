/*
 * Runs one battle unit: its stats and HP, status ailments kept as a bitmask, skill enable flags,
 * and the frame-driven animation of moves, turns, jumps and out-of-field sequences. Initialize (or
 * SetAbsent for an absent unit) must run first, since it allocates the reservation, status and
 * skill arrays that the other members index; CreateUnitPrefab then builds the model and sets the
 * starting HP. Each Update starts any reserved XZ or vertical move whose start frame has come,
 * then steps the aerial state machine, the turn and the frame-based move. Moves, jumps and turns
 * store start and end frames and work out pose from BattleTime.currentBattleFrame. Defense moves
 * and out-of-field exits run as coroutines instead, and the stage, UI and ball managers are called
 * for panel positions, HP bars and ball ownership.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;
using System;
using System.Collections;
using System.Collections.Generic;

/** バトルに使用するユニットクラス */
public class BattleUnit : UnitBase
{
	/** チームクラス */
	private BattleTeam			m_BattleTeam;
	
	/** ユニットが所属しているチームのキー */
	private int					m_TeamKey;
	
	//闘魂
	/** 注入している値 */
	[SerializeField]
	[DisplayName("注入されている闘魂数")]
	private int					m_InjectFightingSpirit = 0;
	
	/** ユニット座標設定用トランスフォーム */
	[SerializeField]
	[DisplayName("座標設定用Transform表示")]
	private Transform			m_UnitPosition;
	
	/** ユニット上方向設定用トランスフォーム */
	[SerializeField]
	[DisplayName("上方向設定用Transform")]
	private Transform			m_UnitVertical;
	
	/** ユニットの方向トランスフォーム */
	[SerializeField]
	[DisplayName("方向設定用Transform")]
	protected Transform			m_UnitDirection;
	
	/** 自分のユニット番号 */
	private int					m_UnitNo;
	
	/** 内野にいるかどうか */
	private bool				m_Infield;	
	
	/** 待機位置を決める */
	private int					m_HomePanel;
	
	/** ユニットステータス */
	private int					m_Status;
	
	/** 移動フラグ */
	private bool				m_IsMoving;
	
	/** 強制移動タイプ */
	private Battle.ForceMoveType m_ForceMoveType;
	
	/** 回転フラグ */
	private bool				m_IsTurning;
	
	/** 移動時の効果音管理用 */
	private SoundObject[]		m_unitSoundList;
	
	//必殺技
	/** 発動可能状態フラグ */
	private bool[,]				m_PropertySkillEnables;
	
	/** 再計算対象外 */
	private bool[,]				m_PropertySkillNotReCalc;
	
	/** ターン効果発動可能状態フラグ */
	private bool[,]				m_PropertySkillTurnEnables;
	
	/** 到達後のターン数を計算するための変数 */
	private int[]				m_PropertySkillTurns;
	
	//特殊状態
	/** 特殊状態のon/off */
	private bool				m_IsSpecial;

	//落下アイテム
	/** ドロップアイテムの残り回数 */
	private int					m_DropTimeCount	= 0;
	
	/** ステータス */
	private BattleUnitParamData	m_UnitParam = null;
	
	/** 現在hp */
	private int					m_HpNow;

	// TORNADO関連
	private ParticleEffectManager.EffectData m_TornadoEffect;
	
	//方向転換系//
	//ユニットの最大旋回値(value/frame)
	private float m_TurnSpeed;
	//向きを計算するための変数
	private float	m_LookAngleSig = 0;		//回転方向の符号
	/// <summary>
	/// Angles use the SetDirection convention: 0 faces local +X and 90 faces +Z. TurnBegin may push
	/// the start angle below 0 or above 360 so that interpolation toward the target takes the short
	/// way round.
	/// </summary>
	private float	m_LookStartAngle = 0;	//初期地点
	private float	m_NowLookAngle	= 0;	//現在の角度
	/// <summary>
	/// Frame count for a quick turn; 0 or less selects the constant-speed turn at turnSpeed degrees
	/// per frame. Turn resets it to 0 when a turn ends.
	/// </summary>
	private int		m_QuickTurnFrame=0;
	/// <summary>
	/// Target angle in 0..360, produced by TurnBegin from acos plus a mirror for negative z.
	/// </summary>
	private float	m_LookTargetAngle = 0;	//目標角度
	
	//移動系//
	//移動時間の管理用	および　目標地点 
	private int m_MoveTakeFrm;
	/// <summary>
	/// Start and finish frames bracket a frame-driven move. DoMove maps the current battle frame
	/// between them to a 0–1 rate and lerps between the two stored positions. Both frames are
	/// zeroed when the move ends.
	/// </summary>
	private int m_MoveStartFrm;
	private int m_MoveFinishFrm;
	/// <summary>
	/// Both positions pass through the M_ setters, which force y to 0, so XZ movement carries no
	/// height; height is applied to the vertical transform instead.
	/// </summary>
	private Vector3 m_MoveStartPos;
	private Vector3 m_MoveFinishPos;
	//回転時間の管理用
	private int m_TurnStartFrm;

	//ジャンプ系//
	/* 放物線の開き具合 */
	private float m_DegreeOfOpen;

	// 行動前の予約系
	private bool[] m_AppointmentTranslation;
	/// <summary>
	/// Reservations use slot 0 for an XZ force move and slot 1 for a vertical move.
	/// TranslationStartAppointmentCheck polls both every Update and clears a slot once it fires.
	/// </summary>
	private int[] m_AppointmentTranslationStartFrame;
	private int m_AppointmentMoveTakeFrameXz;
	private Vector3 m_AppointmentMoveTargetPt;
	private Battle.ForceMoveType m_AppointmentForceMoveTypeXz;
	private Battle.AerialStatus m_AppointmentAerialStatus;
	private int m_AppointmentMoveAerialFrame;
	private float m_AppointmentMoveYmax;
	/// <summary>
	/// Frame offset from takeoff at which a reserved jump releases the ball; it becomes the release
	/// argument of SetJumpInfo.
	/// </summary>
	private int m_AppointmentBallReleaseFrame;

	// Curb関連
	private Battle.CurbType	m_CurbType;
	// 場外になった回数
	private int					m_OutCount = 0;
	// 場外効果中
	private bool				m_OutEnable = false;
	// absent
	private bool              m_Absent;
	// フィールドから消えているか
	private bool              m_Removed;
	
	/* ボイスリスト */
	private CharaVoiceList	m_VoiceList= null;
	
	/// <summary>
	/// m_UpdateYcoordinate decides whether AerialUpdate writes the parabola height, while
	/// m_IsInAerial decides whether AerialUpdate runs at all. The jump-prepare states run with the
	/// first false until takeoff.
	/// </summary>
	private bool	m_UpdateYcoordinate = false;
	private bool	m_IsInAerial = false;

	//状態異常
	/** 状態異常効果発動中のターン数. m_StatusAilmentEffectList と順として一致必須. */
	private int[] m_StatusLimitTurnList;
	/** 状態異常エフェクトリスト m_StatusLimitTurnList と順として一致必須. */
	private ParticleEffectManager.EffectData[] m_StatusAilmentEffectList;
	/** ループタイプのエフェクトリスト */
	private ParticleEffectManager.EffectData[] m_LoopEffectList;

	/** HP上昇系CF用補正値の集計結果 */
	public int addPropertyHpValue;

	// パネル状態変化の判定用
	private float m_PreFrameDivisionShow;
	/// <summary>
	/// Pending panel-status triggers for the current move, each tied to the move rate at which it
	/// fires; DoMove takes them from the front.
	/// </summary>
	private List<Battle.PanelStatusShift> m_PanelStShiftList;
	/// <summary>
	/// The five skill arrays share one index: 0 is the special skill and 1..n are the property
	/// skills in property_skill_ids order. CreateSkillData rebuilds them all.
	/// </summary>
	private BattleSpecialSkillData[] m_PropertySkillDatas;
	private BattleSpecialSkillConditionData[] m_PropertySkillConditions;
	private BattleSpecialSkillTargetData[] m_PropertySkillTargets;
	private BattleSpecialSkillEffectData[] m_PropertySkillEffects;
	private Cosmicball.SkillParamData[] m_PropertySkillParams;
	/** 予約されたrangeId */
	private int m_PreserveRangeId;
	/// <summary>
	/// Scratch value used only by GetBaseParam; no other member reads it.
	/// </summary>
	private int tmpInt;
	/// <summary>
	/// Frame from which the parabola height is measured; YcoordinateMoveStart sets it to the
	/// current frame minus any elapsed frames.
	/// </summary>
	private int m_AerialStartFrame;
	/// <summary>
	/// Total airborne frame count T of the current parabola.
	/// </summary>
	private int m_AerialFrame;
	private Battle.AerialStatus m_JumpState;
	/// <summary>
	/// Takeoff frame plus the catch, shot and landing motion frames. A value of 0 means unset, and
	/// SetJumpInfo logs an error if any is still nonzero when a new jump is set.
	/// </summary>
	private int m_TakeOffStartFrame;
	private int m_JumpCatchMotionPlayFrame;
	private int m_JumpShotMotionPlayFrame;
	private int m_JumpEndMotionPlayFrame;
	/// <summary>
	/// Frames already elapsed at takeoff, forwarded to YcoordinateMoveStart so the height resumes
	/// mid-arc.
	/// </summary>
	private int m_ElapsedFrame;

	// ディフェンス移動の進行割合
	private float m_DefMoveRate;
	// ディフェンス移動にかかる秒数
	private float m_DefMoveTakeSec;
	/// <summary>
	/// Rate, duration and control points of a defense move stay on the unit, so DefenseMoveReturn
	/// can run back along the curve from where DefenseMoveStart left off.
	/// </summary>
	private Vector3[] m_DefMoveCtrlPtList;

	// エフェクト系
	/** 試合中に再生したエフェクトと座標の情報を保持するリスト */
	private List<BattleEffectData> m_EffectData = new List<BattleEffectData>();

	/// <summary> キャラが次のパネルへ移動が終わったタイミングでパネルエフェクトを出す為のフラグ</summary>
	private bool m_CfEffectPlayAtNormalMoveEnd = true;
	/// <summary>
	/// Special power is 100 when no special state is active. SetSpecial overrides it, and
	/// EnableSpecialSkillPower(false) or TurnFinish put it back to 100.
	/// </summary>
	private int		m_SpecialPower = 100;

	/**
	 * ドロップアイテム
	 * 　戦闘パート情報のみ持ち、リザルトには直接反映させない仕組み
	 */
	private string m_DropItemResource = string.Empty;
	/**
	 * ドロップアイテムの残り回数
	 */
	public int dropTimeCount
	{
		get { return this.m_DropTimeCount; }
		set { this.m_DropTimeCount = value; }
	}
	/**
	 * ドロップアイテムリソースの名前
	 */
	public string dropItemResource
	{
		get { return this.m_DropItemResource; }
	}
	/**
	 * ドロップアイテムパラメータのセット
	 * @param dropItemInfo ドロップアイテム情報
	 */
	public void SetDropItemInfo(BattleDropItem dropItemInfo)
	{
		// A negative drop count is logged and then clamped to 0, so the stored count cannot go
		// below 0.
		if (dropItemInfo.drop_count < 0)
		{
			// 残存回数は0以上を受け取る
			BattleDebug.LogError("drop count: "+ dropItemInfo.drop_count);
		}
		// ドロップアイテムの残り回数
		this.m_DropTimeCount = Mathf.Max(0, dropItemInfo.drop_count);
		// ユニットのアイテムリソース名
		this.m_DropItemResource = dropItemInfo.icon_resource;
	}

	/* @brief 現在hp */
	public int hpNow
	{
		get
		{
			return m_HpNow;
		}
		set
		{
			// Assignments are clamped to [0, hpMax]: with hpMax 960, setting 1000 stores 960 and
			// setting -5 stores 0. Other members assign hpNow to itself to re-clamp after hpMax
			// changes and to refresh the idle pose and HP bar.
			m_HpNow = Mathf.Clamp(value, 0, hpMax);
			// The rate is read after the clamp, so the bar receives the stored value divided by
			// hpMax.
			float restHp = restHpRate;
			// @note 独立した状態変更は行わないように. 内部で必要な手順は完結させる.
			SetIdleState(false);
			BattleUiManager.SetBarValue(m_TeamKey, m_UnitNo, Battle.HpBarType.CURRENT_VALUE, restHp);
		}
	}

	/*
	 * 待機状態を現在のパラメータから再度検証する
	 * @param ignoreBallOwnership ボールの所持状態を無視するかのフラグ
	 */
	public void SetIdleState(bool ignoreBallOwnerShip)
	{
		// 既に居なくなっていた場合は何もしない
		if (this.absent == true)
		{
			return ;
		}
		// ボールを持っている場合
		if (ignoreBallOwnerShip == false && BattleBall.IsBallOwner(this.clogsNo))
		{
			// Idle blend value: 1 while holding the ball (unless the caller ignores ownership),
			// 0.5 for a unit in poor shape, and 0 otherwise. The first matching branch wins, so a
			// ball holder at low HP still gets 1.
			m_UnitState.SetIdleState(1f);
		}
		// 体調不良, hp50%以下, ドンパス状態の場合
		else if (unitParam.condition == 1
				|| restHpRate <= 0.5f
				|| IsStatus(Battle.Status.Type.DON_PASS))
		{
			m_UnitState.SetIdleState(0.5f);
		}
		else
		{
			m_UnitState.SetIdleState(0f);
		}
	}

	/* @brief 現在hpの割合 */
	public float restHpRate
	{
		// hpMax is at least 1, so this cannot divide by zero. With hpNow 480 and hpMax 960 the
		// rate is 0.5, which SetIdleState counts as low HP.
		get { return (float)hpNow / (float)hpMax; }
	}

	/* 現状BattleUnitにCut-InがあるためBattleUnit内で保持 */
	public Texture cutInTexture
	{
		get { return m_UnitState.cutInTexture; }
	}
	public Texture cutInTexture_alpha
	{
		get { return m_UnitState.cutInTexture_alpha; }
	}
	/* 回転開始角度 getter/setter*/
	private float M_LookStartAngle
	{
		get { return m_LookStartAngle; }
		set { m_LookStartAngle = value; }
	}
	/* 回転速度 getter/setter*/
	public float turnSpeed
	{
		get { return m_TurnSpeed; }
		set { m_TurnSpeed = value; }
	}
	/** カービングタイプ */
	public Battle.CurbType curbType
	{
		get { return m_CurbType; }
	}

	// 場外になった回数
	public int outCount
	{
		get { return m_OutCount; }
	}
	// 場外効果中
	public bool outEnable
	{
		get { return m_OutEnable; }
	}
	
	/** 不在のユニットか否か */
	public bool absent
	{
		get { return m_Absent; }
	}

	/** すでにフィールドから消えているか否か */
	public bool removed
	{
		// True for absent units as well as for units taken off the field, so one test covers both.
		get { return m_Absent || m_Removed;}
	}

	/* 移動フラグ */
	public bool M_IsMoving
	{
		get { return m_IsMoving; }
	}
	/* 移動開始地点Vector3 */
	private Vector3 M_MoveStartPos
	{
		get { return m_MoveStartPos; }
		set { m_MoveStartPos = value; m_MoveStartPos.y = 0f; }
	}
	/* 移動目標地点Vector3 */
	private Vector3 M_MoveFinishPos
	{
		get { return m_MoveFinishPos; }
		set { m_MoveFinishPos = value; m_MoveFinishPos.y = 0f; }
	}
	/** ユニットのあるチームに振ってあるキー属性getter */
	public int M_TeamKey { get { return m_TeamKey; } }
	/** このユニットのチーム内での番号参照getter */
	public int M_UnitNo { get { return m_UnitNo; } }
	/** 内野にいるかどうか setter/getter*/
	public bool infield
	{
		get  { return m_Infield; }
		private set { m_Infield = value; }
	}
	/** ユニットの現在のステータス */
	public int status { get { return m_Status; } }
	
	/* 回転フラグ */
	public bool M_IsTurning { get { return m_IsTurning; } }

	/** ホームパネル番号を取得 */
	public int M_HomePanel { get { return m_HomePanel; } }

	/** チームキーを含めたホームパネル番号を取得 */
	public int homePanelClogsNo
	{
		// Puts the team in the hundreds: panel 5 of team 1 gives 105.
		get { return m_HomePanel + 100 * m_TeamKey; }
	}

	/** 座標設定用トランスフォームgetter */
	public Transform unitPosTf
	{
		get { return m_UnitPosition; }
	}
	/** 上方向設定用トランスフォームgetter */
	public Transform unitVertical
	{
		get { return m_UnitVertical; }
	}
	/** 方向設定用トランスフォームgetter */
	public Transform unitDirection
	{
		get { return m_UnitDirection; }
	}
	/** ボールを掴む箇所に設定しているトランスフォームgetter */
	public Transform ballGrabTf
	{
		get { return m_BallGrabTf; }
	}


	// 闘魂
	/** ユニットが注入している値を取得 */
	public int injectFightingSpirit { get { return m_InjectFightingSpirit; } }

	// 必殺技
	/** 必殺技 */
	public int specialSkillId { get { return m_UnitParam.special_skill_id; } }
	/** 必殺技の強さレベル */
	public int[] specialSkillLevel { get { return m_UnitParam.special_skill_level; } }
	/** 使用に必要な闘魂値を取得 */
	public int specialSkillFightSpirit { get { return GetNeedFightingSpiritValue(); } }
	/** 状態異常効果時間 */
	public int[] statusLimitTurnList { get { return m_StatusLimitTurnList; } }
	/** 特殊能力ID */
	public int[] propertySkillIds { get { return m_UnitParam.property_skill_ids; } }
	/** 特殊状態取得 */
	public bool isSpecial { get { return m_IsSpecial; } }
	/** 必殺技パワー取得 */
	public int specialPower { get { return this.m_SpecialPower; } }
	/** 特殊能力発動状態フラグ */
	public bool[,] propertySkillEnables { get { return m_PropertySkillEnables; } }
	/** 特殊能力再計算対象外フラグ */
	public bool[,] propertySkillNotReCalc { get { return m_PropertySkillNotReCalc; } }
	/** 特殊能力ターン発動可能状態フラグ */
	public bool[,] propertySkillTurnEnables { get { return m_PropertySkillTurnEnables; } }
	/** 特殊能力発動へのターン数 */
	public int[] propertySkillTurns { get { return m_PropertySkillTurns; } }

	// シュート/パスの威力
	public int shotPower { get { return 100; } }


	/* @brief hp最大値 体調補正と可変hpを反映後 */
	public int hpMax
	{
		get 
		{
			// The property HP bonus is dropped while TENSION or UNUSABLE_SKILL is active, then the
			// sum is scaled by the condition rate percentage. For example, hp 1000, bonus 200 and
			// a rate entry of 80 give 1200 * 80 / 100 = 960; with TENSION the result is 800. The
			// result is truncated and floored at 1.
			int result = (int)((m_UnitParam.hp + ((IsStatus(Battle.Status.Type.TENSION) || IsStatus(Battle.Status.Type.UNUSABLE_SKILL)) ? 0 : addPropertyHpValue)) * BattleConst.CONDITION_RATE[m_UnitParam.condition] / 100f);
			if (result < 1)
			{
				return 1;
			}
			return result;
		}
	}

	/* @brief str */
	public int str_add_condition { get { return m_UnitParam.str; } }

	/*
	 * @brief vit
	 */
	public int vit_add_condition { get { return m_UnitParam.vit; } }

	/*
	 * @brief agi
	 */
	public int agi_add_condition { get { return m_UnitParam.agi; } }

	/*
	 * @brief dex
	 */
	public int dex_add_condition { get { return m_UnitParam.dex; } }

	/** 移動中のパネル状態変化の判定を登録する */
	public void SetPanelStatusShift(float rate, int panelNo)
	{
		Battle.PanelStatusShift shift = new Battle.PanelStatusShift();
		shift.dividingRate = rate;
		shift.panelNo = panelNo;
		m_PanelStShiftList.Add(shift);
	}

	/** スキルデータ取得 */
	public BattleSpecialSkillData GetPropertySkillDataIndex(int index)
	{
		// A negative index yields null; a non-negative index must lie within the length built by
		// CreateSkillData.
		return index >= 0 ? m_PropertySkillDatas[index] : null;
	}
	/** 条件データ取得 */
	public BattleSpecialSkillConditionData GetPropertyConditionDataIndex(int index)
	{
		return index >= 0 ? m_PropertySkillConditions[index] : null;
	}
	/** 対象データ取得 */
	public BattleSpecialSkillTargetData GetPropertyTargetDataIndex(int index)
	{
		return index >= 0 ? m_PropertySkillTargets[index] : null;
	}
	/** 効果データ取得 */
	public BattleSpecialSkillEffectData GetPropertyEffectDataIndex(int index)
	{
		return index >= 0 ? m_PropertySkillEffects[index] : null;
	}
	/** スキルパラメータ取得 */
	public Cosmicball.SkillParamData GetPropertySkillParamDataIndex(int index)
	{
		return index >= 0 ? m_PropertySkillParams[index] : null;
	}

	/** カットインテクスチャ設定 */
	public void SetCutIntexture(Texture2D tex, Texture2D alpha)
	{
		m_UnitState.SetCutIntexture(tex, alpha);
	}

	/** 予約されたrangeId */
	public int preserveRangeId
	{
		get { return m_PreserveRangeId; }
	}

	/** rangeIdを予約する */
	public void PreserveRangeId(int rangeId)
	{
		// Only positive ids count as a reservation, so 0 means empty. A second reservation is
		// logged but still replaces the first.
		if (0 < m_PreserveRangeId)
		{
			BattleDebug.LogError("既にrangeIdが予約されているのに新規でrangeIdを登録しようとしました. (現在,新規) = (" + m_PreserveRangeId + "," + rangeId + ")");
		}
		m_PreserveRangeId = rangeId;
	}

	/** 予約されたrangeIdを取得してリセットする */
	public int GetAndResetPreserveRangeId()
	{
		// Read-and-clear: each reserved id is returned once, after which the slot holds 0 again.
		int rangeId = m_PreserveRangeId;
		m_PreserveRangeId = 0;
		return rangeId;
	}

	/** 不在ユニットとして設定する */
	public void SetAbsent(int _unitNo, BattleUnitParamData _unitParamData)
	{
		// An absent unit gets minimal state: the object is hidden, the home panel is set to 32,
		// and the flag and status arrays are allocated with 4 skill columns, so the skill and
		// status helpers can run without Initialize.
		m_UnitNo = _unitNo;
		gameObject.SafeActive(false);
		m_AppointmentTranslation = new bool[2];
		m_AppointmentTranslationStartFrame = new int[2];
		m_Absent = true;
		m_HomePanel = 32;
		m_UnitParam = _unitParamData;
		m_PropertySkillEnables = new bool[(int)Battle.PropertySkillEnable.MAX, 4];
		m_PropertySkillNotReCalc = new bool[(int)Battle.PropertySkillEnable.MAX, 4];
		m_PropertySkillTurnEnables = new bool[(int)Battle.PropertySkillEnable.MAX, 4];
		m_PropertySkillTurns = new int[4];
		m_StatusLimitTurnList = new int[(int)Battle.Status.Type.LENGTH];
		m_StatusAilmentEffectList = new ParticleEffectManager.EffectData[(int)Battle.Status.Type.LENGTH];
		m_LoopEffectList = new ParticleEffectManager.EffectData[1];
		CreateSkillData();
		CreateCFData();
	}

	/** パラメータ取得 */
	public int GetParam(int _unitVar, BattleUnit targetUnit, bool _isForecast = false)
	{
		// Parameter codes: 2–5 go to GetBaseParam (2 str, 3 vit, 4 dex, 5 agi), 6 is hpMax, 7
		// hpNow, 8 cost and 9 unit type. Unknown codes are logged and return 1.
		switch (_unitVar)
		{
			case 2:
			case 3:
			case 4:
			case 5:
				return GetBaseParam(_unitVar, targetUnit, _isForecast);
			case 6:
				return hpMax;
			case 7:
				return hpNow;
			case 8:
				return cost;
			case 9:
				return (int)m_UnitParam.unitType;
			default:
				BattleDebug.LogError("Invalid UnitVar:" + _unitVar);
				return 1;
		}
	}

	/** 補正込みの基本パラメータ取得 */
	public int GetBaseParam(int _baseParam, BattleUnit targetUnit, bool _isForecast = false)
	{
		Battle.SkillParamType paramType = Battle.SkillParamType.ALL_PRM;
		tmpInt = 0;
		switch (_baseParam)
		{
			case 2:
				tmpInt = str_add_condition;
				paramType = Battle.SkillParamType.STR_PRM;
				break;
			case 3:
				tmpInt = vit_add_condition;
				paramType = Battle.SkillParamType.VIT_PRM;
				break;
			case 5:
				tmpInt = agi_add_condition;
				paramType = Battle.SkillParamType.AGI_PRM;
				break;
			case 4:
				tmpInt = dex_add_condition;
				paramType = Battle.SkillParamType.DEX_PRM;
				break;
			default:
				BattleDebug.LogError("_baseParam: " + _baseParam);
				return 1;
		}
		// Property bonuses apply only when a target unit is given; the all-stat bonus and the
		// stat-specific bonus are then summed. The third argument passed is the negation of
		// _isForecast.
		int addValue = targetUnit == null ? 0 : BattleManager.GetPropertyParam(Battle.SkillParamType.ALL_PRM, this, !_isForecast).param1 + BattleManager.GetPropertyParam(paramType, this, !_isForecast).param1;
		// Condition scaling uses the same percentage table as hpMax. For example, agi 200 with a
		// +40 bonus and a rate entry of 100 gives 240, halved to 120 under DARKNESS.
		tmpInt = (int)((tmpInt + addValue) * BattleConst.CONDITION_RATE[m_UnitParam.condition] / 100f);
		// 暗闇状態ならagiを半減
		if (_baseParam == 5 && IsStatus(Battle.Status.Type.DARKNESS))
		{
			tmpInt = (int)(tmpInt * 0.5f);
		}
		return tmpInt;
	}

	/** 注入している闘魂を取得してリセットする */
	public int GetAndResetInjectFightingSpirit()
	{
		// Read-and-clear. InjectCosmo refuses a new injection until this call has zeroed the
		// value.
		int value = m_InjectFightingSpirit;
		m_InjectFightingSpirit = 0;
		return value;
	}

	/* BattleUnitが所属しているチーム取得 */
	public BattleTeam battleTeam { get { return m_BattleTeam; } }

	/* unit本体の座標取得 */
	public Vector3 unitPosition { get { return m_UnitPosition.localPosition; } }
	
	/* 生成時設定値へのリファレンス取得*/
	public BattleUnitParamData unitParam { get { return m_UnitParam; } }
	/* 現在のステート取得 */
	public Battle.UnitState state { get { return m_UnitState.state; } }
	
	/* 強制移動タイプ取得 */
	public Battle.ForceMoveType forceMoveType { get { return m_ForceMoveType; } }

	
	/* チームキーとユニット番号からなる番号 getter */
	public int clogsNo { get { return m_TeamKey * 10 + m_UnitNo; } }
	
	/* コスト取得 */
	public int cost
	{
		get
		{
			// The COSMO_MOVE bonus is integer-divided by 100 before it is added, then the total is
			// floored at 0. For example, cost 3 with a bonus of -250 gives 3 + (-2) = 1.
			int value = m_UnitParam.cost + BattleManager.GetPropertyParam(Battle.SkillParamType.COSMO_MOVE, this, true).param1 / 100;
			if (value < 0)
			{
				value = 0;
			}
			return value;
		}
	}

	/* 各Unit毎に初期化処理 */
	public void Initialize(BattleTeam _battleTeam, int _teamKey, int _UnitNo, BattleUnitParamData _unitParamData)
	{
		//チームキー
		m_TeamKey = _teamKey;

		//フィールド内にいるかどうか
		m_Infield = _UnitNo < 3 ? true : false;
		m_BattleTeam = _battleTeam;
		//ステータス/スペック設定
		m_UnitParam = _unitParamData;
		m_UnitNo = _UnitNo;
		// The home panel comes from the unit data, and the model is placed on it at once through
		// the stage's panel lookup.
		m_HomePanel = _unitParamData.home_panel;

		//モデルの名称と座標などを設定
		m_UnitPosition.name = _teamKey.ToString() + "_" + _UnitNo.ToString();
		m_UnitPosition.localPosition = BattleStageManager.GetPanelPosForUnit(_teamKey, m_HomePanel);
		m_UnitVertical.name = "Vertical_" + _teamKey.ToString() + "_" + _UnitNo.ToString();

		//初期フレームの回転の向きを設定
		M_LookStartAngle = 0f;
		m_LookAngleSig = 0f;
		// Constant-speed turns advance 7 degrees per battle frame unless turnSpeed is changed
		// later.
		this.turnSpeed = 7f;
		
		// 追加情報
		m_ForceMoveType = Battle.ForceMoveType.NONE;
		m_InjectFightingSpirit = 0;
		// The reservation arrays must exist before the first Update, since
		// TranslationStartAppointmentCheck indexes both slots there.
		m_AppointmentTranslation = new bool[2];
		m_AppointmentTranslationStartFrame = new int[2];

		// 状態異常
		m_StatusLimitTurnList = new int[(int)Battle.Status.Type.LENGTH];
		m_StatusAilmentEffectList = new ParticleEffectManager.EffectData[(int)Battle.Status.Type.LENGTH];
		m_LoopEffectList = new ParticleEffectManager.EffectData[1];

		m_PanelStShiftList = new List<Battle.PanelStatusShift>();
		// ユニットの向きを決定する
		SetDirection(M_LookStartAngle);

		// Two sound slots; slot 0 holds the movement loop started by NormalMoveBegin and
		// DefenseMoveStart.
		m_unitSoundList = new SoundObject[2];

		if (_unitParamData.property_skill_ids != null)
		{
			// Flag matrices are [flag type, skill index], with an extra column for the special
			// skill at index 0. They are allocated only when the id list exists.
			m_PropertySkillEnables = new bool[(int)Battle.PropertySkillEnable.MAX, _unitParamData.property_skill_ids.Length + 1];
			m_PropertySkillNotReCalc = new bool[(int)Battle.PropertySkillEnable.MAX, _unitParamData.property_skill_ids.Length + 1];
			m_PropertySkillTurnEnables = new bool[(int)Battle.PropertySkillEnable.MAX, _unitParamData.property_skill_ids.Length + 1];
			m_PropertySkillTurns = new int[_unitParamData.property_skill_ids.Length + 1];
		}

		// スキル初期化
		CreateSkillData();
		CreateCFData();
	}

	/* ユニットPrefabをインスタンス化 */
	public bool CreateUnitPrefab(GameObject _unitPrefab, Color color)
	{
		//既にユニットPrefabがある状態はPrefabをインスタンス化しない
		if (m_UnitDirection.childCount != 0) {return false;}

		// The model is built under the direction transform, so the turns and Z spin applied to
		// that transform move it. A failed build returns false before any motion or HP setup.
		GameObject model = CreateUnitPrefab(_unitPrefab, m_UnitDirection, color, m_UnitParam.bone_type, m_UnitParam.ModelSize);

		if (model == null)
		{
			return false;
		}

		// 必殺技がある場合はモーション置き換え
		if (0 < specialSkillId)
		{
			// Both skill shot motion slots are replaced with the special skill's motion resource
			// for this bone type, using level index 0.
			BattleSpecialSkillData skillData = BattleSpecialSkill.GetSkillData(specialSkillId, specialSkillLevel[0]);
			if (skillData != null)
			{
				ChangeMotion("SkillShot01",
					BattleManager.GetMotionList(m_UnitParam.bone_type, skillData.motion_resource));
				ChangeMotion("SkillShot02",
					BattleManager.GetMotionList(m_UnitParam.bone_type, skillData.motion_resource));
			}
		}
			
		//HP表示位置を更新
		BattleUiManager.SetPositionTotalDamage(this);
		//初期の向きを設定
		TurnBegin(Vector3.right * 1.5f * (m_TeamKey == 0? 1f : -1f), 5, BattleTime.currentBattleFrame);

		// HP is set last, after the model exists. In a raid battle the unit with clogsNo 10 (team
		// 1, unit 0) starts at its stored current_hp and every other unit at hpMax; the setter
		// clamps either value.
		hpNow = BattleData.isRaidBattle && clogsNo == 10 ? this.m_UnitParam.current_hp : hpMax;

		return true;
	}

	/* 必殺技・特殊能力のデータを作成 */
	public void CreateSkillData()
	{
		// Slot count is one special skill plus one per property skill id; for example, two
		// property ids give 3 slots.
		int length = 1;
		if (propertySkillIds != null)
		{
			length += propertySkillIds.Length;
		}
		m_PropertySkillDatas = new BattleSpecialSkillData[length];
		m_PropertySkillConditions = new BattleSpecialSkillConditionData[length];
		m_PropertySkillTargets = new BattleSpecialSkillTargetData[length];
		m_PropertySkillEffects = new BattleSpecialSkillEffectData[length];
		m_PropertySkillParams = new SkillParamData[length];
		for (int loop = 0; loop < length; loop++)
		{
			if (loop == 0)
			{
				// Slot 0 uses the special skill id with level index 0, and slot i uses property id
				// i-1 with level index i, so specialSkillLevel needs at least as many entries as
				// there are slots.
				m_PropertySkillDatas[loop] = BattleSpecialSkill.GetSkillData(specialSkillId, specialSkillLevel[0]);
			}
			else
			{
				m_PropertySkillDatas[loop] = BattleSpecialSkill.GetSkillData(propertySkillIds[loop - 1], specialSkillLevel[loop]);
			}
			if (m_PropertySkillDatas[loop] != null)
			{
				// Condition, target, effect and parameter data are looked up only when skill data
				// was found; missing skill data leaves all four null for that slot.
				m_PropertySkillConditions[loop] = BattleSpecialSkill.GetConditionData(m_PropertySkillDatas[loop].condition_id);
				m_PropertySkillTargets[loop] = BattleSpecialSkill.GetTargetData(m_PropertySkillDatas[loop].target_id);
				m_PropertySkillEffects[loop] = BattleSpecialSkill.GetEffectData(m_PropertySkillDatas[loop].effect_id);
				m_PropertySkillParams[loop] = BattleSpecialSkill.GetSkillParamData(m_PropertySkillDatas[loop].condition_param_id);
			}
			else
			{
				m_PropertySkillConditions[loop] = null;
				m_PropertySkillTargets[loop] = null;
				m_PropertySkillEffects[loop] = null;
				m_PropertySkillParams[loop] = null;
			}
		}

		// slotArray on the unit data is rebuilt from scratch on each call whether or not the
		// lookups succeeded; only the name and description depend on the found skill data.
		m_UnitParam.slotArray = new Cosmicball.SkillSlotData[length];
		for (int loop = 0; loop < length; ++loop)
		{
			m_UnitParam.slotArray[loop] = new Cosmicball.SkillSlotData();
			m_UnitParam.slotArray[loop].skill = new Cosmicball.SkillData();
			BattleSpecialSkillData skillData;

			if (loop == 0)
			{
				skillData = this.GetPropertySkillDataIndex(loop);
				m_UnitParam.slotArray[loop].slot_type = 1;
				m_UnitParam.slotArray[loop].skill_id = this.specialSkillId;
				m_UnitParam.slotArray[loop].skill.skill_id = this.specialSkillId;
				m_UnitParam.slotArray[loop].number = loop;
			}
			else
			{
				skillData = this.GetPropertySkillDataIndex(loop);
				// Slot 0 gets slot_type 1. A property slot gets 2 when its unique_flag_list entry
				// is true and 3 otherwise.
				m_UnitParam.slotArray[loop].slot_type = m_UnitParam.unique_flag_list[loop - 1] ? 2 : 3;
				m_UnitParam.slotArray[loop].skill_id = this.propertySkillIds[loop - 1];
				m_UnitParam.slotArray[loop].skill.skill_id = this.propertySkillIds[loop - 1];
				m_UnitParam.slotArray[loop].number = loop;
			}
			
			if(skillData != null)
			{
				m_UnitParam.slotArray[loop].skill.name = skillData.skill_name;
				m_UnitParam.slotArray[loop].skill.description = skillData.short_description;
			}
		}
	}

	/** CFデータ作成 */
	void CreateCFData()
	{
		// The first panel_param_ids entry is skipped: an id list of length 4 yields three entries
		// built from ids[1] to ids[3]. With a null list or a length of 1 or less, panelArray is
		// left as it was.
		int length = m_UnitParam.panel_param_ids != null ? m_UnitParam.panel_param_ids.Length - 1 : 0;
		if (0 < length)
		{
			m_UnitParam.panelArray = new SkillParamData[length];
			for (int loop = 0; loop < length; loop++)
			{
				m_UnitParam.panelArray[loop] = BattleSpecialSkill.GetSkillParamData(m_UnitParam.panel_param_ids[loop + 1]);
			}
		}
	}

	/* 使用可能状態フラグ設定 */
	public void SetPropertySkillEnable(int index, bool enable)
	{
		// Valid indices run from 0 (the special skill) to property_skill_ids.Length; any other
		// index is ignored.
		if (index < 0 || index >= (m_UnitParam.property_skill_ids.Length + 1))
		{
			return;
		}
		for (int loop = 0; loop < (int)Battle.PropertySkillEnable.MAX; loop++)
		{
			// Enabling or disabling sets the flag and its not-recalculate twin for every flag
			// type. Enabling also restarts the turn counter that ClearTurnPropertySkillEnable
			// checks.
			m_PropertySkillEnables[loop, index] = enable;
			m_PropertySkillNotReCalc[loop, index] = enable;
		}
		if (enable == true)
		{
			m_PropertySkillTurns[index] = 0;
		}
	}

	/* 使用可能状態フラグ取得 */
	public bool GetPropertySkillEnable(int no, int index)
	{
		// A negative index means no skill slot and counts as enabled; an index past the last slot
		// counts as disabled.
		if (index < 0)
		{
			return true;
		}
		else if (index < (m_UnitParam.property_skill_ids.Length + 1))
		{
			return m_PropertySkillEnables[no, index];
		}
		return false;
	}

	/* 計算で使用可能状態フラグ取得 */
	public bool CheckPropertySkillEnable(int no, int index)
	{
		if (index < 0)
		{
			return true;
		}
		if (index >= (m_UnitParam.property_skill_ids.Length + 1))
		{
			return false;
		}
		// A skill passes only while it is enabled and still marked not-to-recalculate. After
		// SetPropertySkillReCalc this returns false, while GetPropertySkillEnable still returns
		// true.
		if (m_PropertySkillEnables[no, index] == true)
		{
			return m_PropertySkillNotReCalc[no, index];
		}

		return false;
	}

	/* 再計算対象のものに設定する */
	public void SetPropertySkillReCalc(int index)
	{
		if (index >= (m_UnitParam.property_skill_ids.Length + 1))
		{
			return;
		}
		for (int loop = 0; loop < (int)Battle.PropertySkillEnable.MAX; loop++)
		{
			m_PropertySkillNotReCalc[loop, index] = false;
		}
	}

	/* 使用可能状態フラグ設定 */
	public void SetPropertySkillEnable(Battle.SkillParamType _type, int index, bool enable)
	{
		// Only the listed parameter types have their own flag row; any other type maps to the NON
		// row.
		Battle.PropertySkillEnable type = Battle.PropertySkillEnable.NON;
		switch (_type)
		{
			case Battle.SkillParamType.HP:
				type = Battle.PropertySkillEnable.HP;
				break;
			// 状態異常
			case Battle.SkillParamType.ST_POISON_AT:
				type = Battle.PropertySkillEnable.ST_POISON_AT;
				break;
			case Battle.SkillParamType.ST_PARALYSIS_AT:
				type = Battle.PropertySkillEnable.ST_PARALYSIS_AT;
				break;
			case Battle.SkillParamType.ST_TENSION_AT:
				type = Battle.PropertySkillEnable.ST_TENSION_AT;
				break;
			case Battle.SkillParamType.ST_DON_PASS_AT:
				type = Battle.PropertySkillEnable.ST_DON_PASS_AT;
				break;
			case Battle.SkillParamType.ST_SEAL_AT:
				type = Battle.PropertySkillEnable.ST_SEAL_AT;
				break;
			//コスモゲージ上昇
			case Battle.SkillParamType.COSMO_UP:
				type = Battle.PropertySkillEnable.COSMO_UP;
				break;
			case Battle.SkillParamType.PANEL_BACK:
				type = Battle.PropertySkillEnable.PANEL_BACK;
				break;
			case Battle.SkillParamType.PANEL_BACK_OFF:
				type = Battle.PropertySkillEnable.PANEL_BACK_OFF;
				break;
			default:
				break;
		}
		if (0 <= index && index < (m_UnitParam.property_skill_ids.Length + 1))
		{
			// When a flag that is currently enabled is changed, the turn-enable flag is latched
			// first, so ClearTurnPropertySkillEnable can turn it back on until the skill's turn
			// limit is passed.
			if (m_PropertySkillEnables[(int)type, index] == true)
			{
				m_PropertySkillTurnEnables[(int)type, index] = true;
			}
			m_PropertySkillEnables[(int)type, index] = enable;
		}
	}

	/* フラグを全部クリアする */
	public void ClearPropertySkillEnable(bool specialEnable, bool normalEnable)
	{
		if (m_PropertySkillEnables != null)
		{
			for (int loop = 0; loop < (m_UnitParam.property_skill_ids.Length + 1); loop++)
			{
				// specialEnable selects slot 0 and normalEnable selects the property slots;
				// passing both as false clears nothing.
				if (specialEnable == false && loop == 0)
				{
					continue;
				}
				if (normalEnable == false && loop != 0)
				{
					continue;
				}
				for (int sub = 0; sub < (int)Battle.PropertySkillEnable.MAX; sub++)
				{
					m_PropertySkillEnables[sub, loop] = false;
					m_PropertySkillNotReCalc[sub, loop] = false;
					m_PropertySkillTurnEnables[sub, loop] = false;
				}
				m_PropertySkillTurns[loop] = 0;
			}
		}
	}

	/* ターン計算が達成したものをクリアする */
	public void ClearTurnPropertySkillEnable(bool specialEnable, bool normalEnable)
	{
		if (m_PropertySkillEnables != null)
		{
			for (int loop = 0; loop < (m_UnitParam.property_skill_ids.Length + 1); loop++)
			{
				if (specialEnable == false && loop == 0)
				{
					continue;
				}
				if (normalEnable == false && loop != 0)
				{
					continue;
				}

				BattleSpecialSkillData data = this.GetPropertySkillDataIndex(loop);
				// A slot with no skill data, or whose counter exceeds turn_num, is cleared
				// entirely. For example, with turn_num 2 the counter starts at 0 when enabled and
				// reaches 3 after three AddCountTurnPropertySkill calls, so the slot clears; at 1
				// or 2 the latched turn-enable flags are copied back into the enable flags.
				if (data == null || this.m_PropertySkillTurns[loop] > data.turn_num)
				{
					for (int sub = 0; sub < (int)Battle.PropertySkillEnable.MAX; sub++)
					{
						m_PropertySkillEnables[sub, loop] = false;
						m_PropertySkillNotReCalc[sub, loop] = false;
						m_PropertySkillTurnEnables[sub, loop] = false;
					}
					m_PropertySkillTurns[loop] = 0;
				}
				else
				{
					for (int sub = 0; sub < (int)Battle.PropertySkillEnable.MAX; sub++)
					{
						if (m_PropertySkillTurnEnables[sub, loop] == true)
						{
							m_PropertySkillEnables[sub, loop] = true;
						}
					}
				}
			}
		}
	}

	/** ターン数を加算していく */
	public void AddCountTurnPropertySkill()
	{
		if (m_PropertySkillEnables != null)
		{
			for (int loop = 0; loop < (m_UnitParam.property_skill_ids.Length + 1); loop++)
			{
				// Every slot counts up, enabled or not; counters go back to 0 when a slot is
				// enabled or cleared.
				m_PropertySkillTurns[loop]++;
			}
		}
	}

	/* 使用可能状態フラグ取得 */
	public bool CheckSkillEnable(Battle.SkillParamType _type, int index)
	{
		Battle.PropertySkillEnable type = Battle.PropertySkillEnable.NON;
		switch (_type)
		{
			case Battle.SkillParamType.HP:
				type = Battle.PropertySkillEnable.HP;
				break;
			// 状態異常
			case Battle.SkillParamType.ST_POISON_AT:
				type = Battle.PropertySkillEnable.ST_POISON_AT;
				break;
			case Battle.SkillParamType.ST_PARALYSIS_AT:
				type = Battle.PropertySkillEnable.ST_PARALYSIS_AT;
				break;
			case Battle.SkillParamType.ST_TENSION_AT:
				type = Battle.PropertySkillEnable.ST_TENSION_AT;
				break;
			case Battle.SkillParamType.ST_DON_PASS_AT:
				type = Battle.PropertySkillEnable.ST_DON_PASS_AT;
				break;
			case Battle.SkillParamType.ST_SEAL_AT:
				type = Battle.PropertySkillEnable.ST_SEAL_AT;
				break;
			case Battle.SkillParamType.COSMO_UP:
				type = Battle.PropertySkillEnable.COSMO_UP;
				break;
			case Battle.SkillParamType.PANEL_BACK:
				type = Battle.PropertySkillEnable.PANEL_BACK;
				break;
			case Battle.SkillParamType.PANEL_BACK_OFF:
				type = Battle.PropertySkillEnable.PANEL_BACK_OFF;
				break;
			default:
				// Unlike SetPropertySkillEnable, an unlisted type returns true here instead of
				// mapping to NON.
				return true;
		}
		if (index < 0)
		{
			return true;
		}
		if (index < (m_UnitParam.property_skill_ids.Length + 1))
		{
			return m_PropertySkillEnables[(int)type, index];
		}
		return false;
	}

	//ボイス設定
	public void SetVoiceList(CharaVoiceList voiceList)
	{
		m_VoiceList = voiceList;
		voiceList.SetEffect(m_UnitParam.voice_type);
	}
	
	//ボイスの再生
	public void VoicePlay(CharaVoiceList.EVoiceType type)
	{
		if (null != m_VoiceList) {
			m_VoiceList.Play(type, -1, 4f);
		}
	}

	/** ジャンプ処理開始 */
	public void YcoordinateMoveStart(int _elapsedFrame = 0)
	{
		// Backdating the start by _elapsedFrame lets the height formula continue mid-arc instead
		// of restarting from the ground.
		m_AerialStartFrame = BattleTime.currentBattleFrame - _elapsedFrame;
		m_IsInAerial = true;
		m_UpdateYcoordinate = true;
		if (this.forceMoveType == Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON
			|| this.forceMoveType == Battle.ForceMoveType.CURB_DEFINED)
		{
			// The tornado effect is attached to the direction transform, so it follows the Z spin
			// applied in AerialUpdate. It is stopped on blow-off landing, in ForceMoveClose and in
			// the curb handlers.
			this.m_TornadoEffect = ElveVia.CMNBehaviour<BattleManager>.Instance.PlayEffect("ef_btl_tornado01", this.unitDirection, Vector3.zero, Quaternion.LookRotation(Vector3.forward));
		}
	}

	//ユニット側の状態推移処理
	protected void Update()
	{
		// Reservations are checked first, so a move or jump due this frame has started before the
		// aerial, turn and move steps run in the same frame. DEF_MOVE is skipped for movement
		// because the defense coroutines set the position themselves.
		TranslationStartAppointmentCheck();
		// 宙にいる場合の処理
		if (m_IsInAerial) { AerialUpdate(); }
		// 各Unitの回転処理
		if(m_IsTurning){ Turn(); }
		// 各Unitの移動処理
		if (m_IsMoving && m_ForceMoveType != Battle.ForceMoveType.DEF_MOVE) { DoMove(); }
	}

	// ジャンプ処理
	private void AerialUpdate()
	{
		//状態推移
		switch(m_JumpState)
		{
			// A jump runs JUMP_PREPARE, then START_ON_PANEL, then the catch and shot states in the
			// order GetNextJumpState picks, then NEXT_IS_LANDING and ALREADY_LANDING. A blow-off
			// enters HIT_BLOW_OFF directly from a Y reservation.
			case Battle.AerialStatus.JUMP_PREPARE:
				// The jump pose begins 5 frames before takeoff; the reservation check starts jumps
				// 5 frames early to leave room for it.
				if (m_TakeOffStartFrame - 5 <= BattleTime.currentBattleFrame)
				{
					if (this.state == Battle.UnitState.CurbRespawnToIn)
					{
						//ジャンプ音
						SEPlayer.Play("se_040_battle_jump", 1f, 1f, false);
					}
					m_JumpState = Battle.AerialStatus.START_ON_PANEL;
					m_UnitState.SetBool("InJumpLoop", true);
					LimitedChangeState(Battle.UnitState.InJumping);
				}
				break;
			case Battle.AerialStatus.START_ON_PANEL:
				if(m_TakeOffStartFrame <= BattleTime.currentBattleFrame)
				{
					// Height starts changing at takeoff, using the elapsed frames recorded by
					// SetJumpInfo.
					m_JumpState = this.GetNextJumpState();
					//Ycoordinate移動開始
					YcoordinateMoveStart(m_ElapsedFrame);
				}
				break;
			case Battle.AerialStatus.NEXT_IS_CATCH:
				// キャッチモーション開始
				if(m_JumpCatchMotionPlayFrame <= BattleTime.currentBattleFrame)
				{
					m_UnitState.SetBool("InJumpCatch", true);
					m_JumpState = Battle.AerialStatus.CATCH_YET_GET;
				}
				break;
			case Battle.AerialStatus.CATCH_YET_GET:
				// The catch pose runs 3 frames. SetJumpInfo starts it 3 frames before the ball is
				// reached, so this branch finishes at takeoff plus the catch offset.
				if(m_JumpCatchMotionPlayFrame + 3 <= BattleTime.currentBattleFrame)
				{
					m_UnitState.SetBool("InJumpCatch", false);
					m_JumpCatchMotionPlayFrame = 0;
					m_JumpState = this.GetNextJumpState();
				}
				break;
			case Battle.AerialStatus.NEXT_IS_SHOT:
				// シュートモーション開始
				if(m_JumpShotMotionPlayFrame <= BattleTime.currentBattleFrame)
				{
					m_UnitState.SetBool("InJumpShot", true);
					m_JumpState = Battle.AerialStatus.SHOT_YET_RELEASE;
				}
				break;
			case Battle.AerialStatus.SHOT_YET_RELEASE:
				// The shot pose runs 5 frames, matching the 5-frame lead set in SetJumpInfo, so
				// ownership is released at takeoff plus the release offset.
				if(m_JumpShotMotionPlayFrame + 5 <= BattleTime.currentBattleFrame)
				{
					m_UnitState.SetBool("InJumpShot", false);
					m_JumpShotMotionPlayFrame = 0;
					m_JumpState = this.GetNextJumpState();
					// ボールの所持を解除
					int mClogs = this.M_TeamKey * 10 + this.M_UnitNo;
					BattleBall.ChangeOwnership(mClogs, false);
					BattleBall.SetRepelPassCutBallOrbit();
					BattleLoseBall.ForceReset();
				}
				break;
			case Battle.AerialStatus.NEXT_IS_LANDING:
				// 着地
				if(m_JumpEndMotionPlayFrame + 1 <= BattleTime.currentBattleFrame)
				{
					// The landing frame is the stored end frame plus 1, which is takeoff plus the
					// airborne frame count, when the parabola height returns to 0.
					m_JumpState = Battle.AerialStatus.ALREADY_LANDING;
					m_UnitState.SetBool("InJumpLoop", false);
					ElveVia.CMNBehaviour<BattleManager>.Instance.PlayEffect("ef_btl_Landing01", null, this.unitPosition, Quaternion.identity);
					m_UpdateYcoordinate = false;
					unitVertical.SetLocalPositionY(0f);
					// A unit coming back from out of field refreshes the team's cosmo field and
					// plays its effects and sounds on touchdown.
					if(this.forceMoveType == Battle.ForceMoveType.CURB_OUT_TO_IN)
					{
						BattleStageManager.UpdateCosmoField(m_TeamKey);
						BattleStageManager.ViewFieldEffect(true);
						BattleStageManager.PlayCosmoFieldEffect(m_TeamKey);

						SEPlayer.PlayOneShot("se_028_battle_char_respawn", 1f, 1f);
						SEPlayer.PlayOneShot("se_044_battle_cfchange", 1f, 1f);
					}
					// トルネード
					if (this.forceMoveType == Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON
						|| this.forceMoveType == Battle.ForceMoveType.HIT_AERIAL_TORNADO_OFF)
					{
						ElveVia.CMNBehaviour<BattleManager>.Instance.PlayEffect("ef_btl_Landing02", null, this.unitPosition, Quaternion.identity);
					}
				}
				break;
			case Battle.AerialStatus.ALREADY_LANDING:
				// 着地モーションは数フレーム行う.
				if(m_JumpEndMotionPlayFrame + 10 <= BattleTime.currentBattleFrame)
				{
					// The landing pose lasts until 10 frames after the end frame. The jump fields
					// are then cleared to 0, as SetJumpInfo expects, and the unit walks to its
					// home panel without a final facing change.
					m_TakeOffStartFrame = 0;
					m_JumpEndMotionPlayFrame = 0;
					m_JumpState = Battle.AerialStatus.NONE;
					this.m_IsInAerial = false;
					this.NormalMoveBegin(this.M_HomePanel, false, false);
				}
				break;
			case Battle.AerialStatus.HIT_BLOW_OFF:
				// 吹き飛ばされ終了時 着地処理.
				if (this.m_UpdateYcoordinate && this.m_TakeOffStartFrame + this.m_AerialFrame <= BattleTime.currentBattleFrame)
				{
					// A blow-off ends at takeoff plus T frames, resetting height, Z spin and the
					// tornado effect. It starts no return move; HitGetUpFinish does that.
					this.m_JumpState = Battle.AerialStatus.NONE;
					this.m_TakeOffStartFrame = 0;
					this.m_IsInAerial = false;
					this.m_UpdateYcoordinate = false;
					// 高さ復帰
					this.unitVertical.SetLocalPositionY(0f);
					// 軸回転を戻す
					this.unitDirection.SetLocalEulerAnglesZ(0f);
					if(this.m_TornadoEffect != null)
					{
						this.m_TornadoEffect.Stop();
						this.m_TornadoEffect = null;
					}
				}
				break;
			default:
				BattleDebug.LogError("JumpState: "+ m_JumpState);
				break;
		}
		// 高さの更新
		if(this.m_UpdateYcoordinate)
		{
			// Height is k * t * (T - t), where t is frames since m_AerialStartFrame and k is
			// m_DegreeOfOpen, so it peaks at T/2. At a non-default time scale the same formula
			// uses BattleTime.currentBattleFrameSec in place of the frame count.
			float time = (BattleManager.DefaultGameSpeed == BattleTime.timeScale) ? (BattleTime.currentBattleFrame - m_AerialStartFrame) * (m_AerialFrame - BattleTime.currentBattleFrame + m_AerialStartFrame) : (BattleTime.currentBattleFrameSec - m_AerialStartFrame) * (m_AerialFrame - BattleTime.currentBattleFrameSec + m_AerialStartFrame);
			
			// 設定した時間に従って放物線移動を行う
			unitVertical.SetLocalPositionY(m_DegreeOfOpen * time);

			if (this.forceMoveType == Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON
				|| this.forceMoveType == Battle.ForceMoveType.CURB_DEFINED)
			{
				// Spin speed is scaled by the current height, so the unit spins fastest at the top
				// of the arc and stops spinning at the ground.
				unitDirection.AddLocalEulerAnglesZ(m_DegreeOfOpen * time * Time.deltaTime * 3000f * BattleTime.timeScale);
			}
		}
		
		BattleUiManager.SetPositionTotalDamage(this);
	}
	
	/** XZ方向の強制移動を予約する */
	public void AppointmentForceMoveXZ(int _moveStartFrame, int _takeFrame, Vector3 _finishPos, Battle.ForceMoveType _moveType)
	{
		// A second XZ reservation is logged but still overwrites the first, whereas the Y
		// reservation below keeps the first one and returns.
		if (m_AppointmentTranslation[0]) { BattleDebug.LogError("既に予約済みでした"); }

		m_AppointmentTranslation[0] = true;
		m_AppointmentTranslationStartFrame[0] = _moveStartFrame;
		m_AppointmentMoveTakeFrameXz = _takeFrame;
		m_AppointmentMoveTargetPt = _finishPos;
		m_AppointmentForceMoveTypeXz = _moveType;
	}
	
	/** Y方向の移動を予約する */
	public void AppointmentForceMoveY(int _takeOffFrame, int _aerialFrame, float _heightMax, int _ballRepelFrame, Battle.AerialStatus _preserveAerialStatus)
	{
		if (m_AppointmentTranslation[1])
		{
			BattleDebug.LogError("既に予約済みでした");
			return ;
		}

		// TranslationStartAppointmentCheck acts only on JUMP_PREPARE and HIT_BLOW_OFF; any other
		// status stays reserved.
		m_AppointmentTranslation[1] = true;
		m_AppointmentTranslationStartFrame[1] = _takeOffFrame;
		m_AppointmentMoveYmax = _heightMax;
		m_AppointmentMoveAerialFrame = _aerialFrame;
		m_AppointmentBallReleaseFrame = _ballRepelFrame;
		m_AppointmentAerialStatus = _preserveAerialStatus;
	}

	private void TranslationStartAppointmentCheck()
	{
		// NO0 XZの移動 NO1 Yの移動
		for (int loop = 0; loop < 2; loop++)
		{
			if (m_AppointmentTranslation[loop] == false)
			{
				continue;
			}
			if (loop == 0 && m_AppointmentTranslationStartFrame[0] <= BattleTime.currentBattleFrame)
			{
				if (m_AppointmentForceMoveTypeXz == Battle.ForceMoveType.CURB_DEFINED
					|| m_AppointmentForceMoveTypeXz == Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON
					|| m_AppointmentForceMoveTypeXz == Battle.ForceMoveType.HIT_AERIAL_TORNADO_OFF
					|| m_AppointmentForceMoveTypeXz == Battle.ForceMoveType.HIT_BEND_BACK)
				{
					// Hit-type moves finish the hit start motion before the force move changes the
					// state.
					m_UnitState.HitStartMotionFinish();
				}
				// The XZ slot is cleared after the move starts, so each reservation fires once.
				ForceMoveBegin(m_AppointmentMoveTakeFrameXz, m_AppointmentMoveTargetPt, m_AppointmentForceMoveTypeXz);
				m_AppointmentMoveTakeFrameXz = 0;
				m_AppointmentMoveTargetPt = Vector3.zero;
				m_AppointmentForceMoveTypeXz = Battle.ForceMoveType.NONE;
				m_AppointmentTranslation[loop] = false;
				m_AppointmentTranslationStartFrame[loop] = 0;
			}
			else if (loop == 1)
			{
				// 吹き飛ばされ
				if (m_AppointmentAerialStatus == Battle.AerialStatus.HIT_BLOW_OFF
					&& m_AppointmentTranslationStartFrame[1] <= BattleTime.currentBattleFrame)
				{
					// A blow-off takes off at its reserved frame with no jump pose, and the
					// parabola starts at once.
					this.SetParabolaInfo(m_AppointmentTranslationStartFrame[1], m_AppointmentMoveAerialFrame, m_AppointmentMoveYmax);
					m_JumpState = m_AppointmentAerialStatus;
					YcoordinateMoveStart();
					ResetAppointmentInfoY();
				}
				// ジャンプ
				else if (m_AppointmentAerialStatus == Battle.AerialStatus.JUMP_PREPARE
					&& m_AppointmentTranslationStartFrame[1] <= (BattleTime.currentBattleFrame + 5))
				{
					// Jumps fire up to 5 frames before takeoff so that JUMP_PREPARE in
					// AerialUpdate gets its 5-frame lead. No catch offset is passed, only the
					// reserved release frame.
					SetJumpInfo(m_AppointmentTranslationStartFrame[loop], 0, m_AppointmentBallReleaseFrame, m_AppointmentMoveAerialFrame, m_AppointmentMoveYmax, m_AppointmentAerialStatus);
					ResetAppointmentInfoY();
				}
			}
		}
	}

	/** 放物線パラメータをセットする */
	private void SetParabolaInfo(int _takeOffStartFrame, int _unitAerialFrame, float _heightMax, int _elapsedFrame = 0)
	{
		m_TakeOffStartFrame = _takeOffStartFrame;
		m_AerialFrame = _unitAerialFrame;
		// k = 4h / T² makes the peak of k * t * (T - t) equal h at t = T/2. For example, T 25 and
		// h 2.5 give k 0.016, and 0.016 * 12.5 * 12.5 = 2.5.
		m_DegreeOfOpen = (4 * _heightMax) / Mathf.Pow(_unitAerialFrame, 2f);
		m_ElapsedFrame = _elapsedFrame;
	}

	/** Y方向の予約情報をリセットする */
	private void ResetAppointmentInfoY()
	{
		m_AppointmentTranslationStartFrame[1] = 0;
		m_AppointmentMoveYmax = 0f;
		m_AppointmentMoveAerialFrame = 0;
		m_AppointmentBallReleaseFrame = 0;			
		m_AppointmentTranslation[1] = false;
		m_AppointmentTranslationStartFrame[1] = 0;
		m_AppointmentAerialStatus = Battle.AerialStatus.NONE;
	}

	/* ジャンプ情報の設定
	 *	@param _jumpTakeOffFrame: ジャンプ開始フレーム
	 *	@param _takeFrameBallGet: ボールを取るまでのフレーム数, ない場合0
	 *	@param _takeFrameBallRelease: ボールを放すまでのフレーム数, ない場合0
	 *	@param _unitAerialFrame: 滞空時間(フレーム数)
	 *	@param _heightMax: 最大高度
	 *	@param _status: ジャンプ状態
	 *  @param _elapsedFrame: 経過フレーム
	 */
	public void SetJumpInfo(
		int _jumpTakeOffFrame, int _takeFrameBallGet, int _takeFrameBallRelease, int _unitAerialFrame, 
		float _heightMax, Battle.AerialStatus _status, int _elapsedFrame = 0)
	{
		// 経過フレーム分開始フレームを前倒し
		_jumpTakeOffFrame -= _elapsedFrame;
		// Jump frames are reset to 0 on landing, so a nonzero value here means the previous jump
		// had not finished; this is logged and then overwritten.
		if (0 < m_TakeOffStartFrame || 0 < m_JumpCatchMotionPlayFrame || 0 < m_JumpShotMotionPlayFrame || 0 < m_JumpEndMotionPlayFrame)
		{
			BattleDebug.LogError(
				"Not yet resetted. " + m_TakeOffStartFrame + " : "
					+ m_JumpCatchMotionPlayFrame + " : " + m_JumpShotMotionPlayFrame + " : " + m_JumpEndMotionPlayFrame);
		}
		// When both offsets are set, the release must come at least 24 frames after the catch;
		// otherwise an error is logged, and the values are still used.
		if (0 < _takeFrameBallGet * _takeFrameBallRelease && _takeFrameBallRelease - _takeFrameBallGet < 24)
		{
			BattleDebug.LogError("Frames are improper. " + _takeFrameBallGet + " : " + _takeFrameBallRelease);
		}

		this.SetParabolaInfo(_jumpTakeOffFrame, _unitAerialFrame, _heightMax, _elapsedFrame);

		// The end frame is one before takeoff plus T; AerialUpdate lands on the next frame.
		m_JumpEndMotionPlayFrame = _jumpTakeOffFrame + _unitAerialFrame - 1;
		
		// 経過フレーム分の高さを反映
		if (0 < _elapsedFrame)
		{
			unitVertical.SetLocalPositionY(m_DegreeOfOpen * (_elapsedFrame*_elapsedFrame));
		}

		// キャッチモーション開始フレーム
		if(0 < _takeFrameBallGet)
		{
			// The catch pose leads the ball by 3 frames but starts no earlier than takeoff plus 1.
			// For example, takeoff 100 with a catch offset of 10 gives frame 107, and the pose
			// runs from 107 to 110.
			m_JumpCatchMotionPlayFrame = Mathf.Max((_jumpTakeOffFrame + _takeFrameBallGet) - 3, (_jumpTakeOffFrame + 5) - 3 - 1);
		}
		// シュートモーション開始フレーム
		if(0 < _takeFrameBallRelease)
		{
			// The shot pose leads the release by 5 frames, floored at takeoff minus 1. For
			// example, takeoff 100 with a release offset of 40 gives 135, and the release happens
			// at 140.
			m_JumpShotMotionPlayFrame = Mathf.Max((_jumpTakeOffFrame + _takeFrameBallRelease) - 5, (_jumpTakeOffFrame + 5) - 5 - 1);
		}
		m_JumpState = _status;

		m_IsInAerial = true;
	}
	/** 次のジャンプ状態を取得する */
	private Battle.AerialStatus GetNextJumpState()
	{
		// Frames below 1 mean no pending pose. Each pose resets its frame to 0 when done, so
		// repeated calls step through the remaining catch and shot in frame order and then to
		// landing.
		if (m_JumpCatchMotionPlayFrame < 1
			&& m_JumpShotMotionPlayFrame < 1)
		{
			return Battle.AerialStatus.NEXT_IS_LANDING;
		}
		// シュートのみ
		else if (m_JumpCatchMotionPlayFrame < 1
			&& m_JumpShotMotionPlayFrame > 0)
		{
			return Battle.AerialStatus.NEXT_IS_SHOT;
		}
		// キャッチのみ
		else if (m_JumpCatchMotionPlayFrame > 0
			&& m_JumpShotMotionPlayFrame < 1)
		{
			return Battle.AerialStatus.NEXT_IS_CATCH;
		}
		// 両方存在する場合は先に来る方
		return (m_JumpCatchMotionPlayFrame < m_JumpShotMotionPlayFrame ? Battle.AerialStatus.NEXT_IS_CATCH : Battle.AerialStatus.NEXT_IS_SHOT);
	}

	/** リザルトのモーション開始 */
	public void BattleResultMotionStart(Battle.UnitState _state)
	{
		if(gameObject.activeSelf)
		{
			StartCoroutine(m_UnitState.BattleResultMotionStart(_state, m_UnitNo));
		}
	}

	public IEnumerator ReturnHomePanel(float _wait)
	{
		// _wait is divided by BattleManager.DefaultGameSpeed before waiting.
		yield return new WaitForSeconds(_wait / BattleManager.DefaultGameSpeed);
		NormalMoveBegin(m_HomePanel, false);
	}

	/** 投げるモーションを再生する */
	public bool ThrowBall(Battle.UnitState _unitState, int _delay)
	{
		m_UnitState.SetOneShotMotion(_unitState, _delay);
		return true;
	}

	public void SetOneShotMotion(Battle.UnitState _unitState, int _delay = 0)
	{
		m_UnitState.SetOneShotMotion(_unitState, _delay);
	}
	
	private void PlayLoopEffect(int unitLoopEffect, Vector3 effectDirection)
	{
		// Only index 0 (catch back) is accepted, and any effect already in that slot is stopped
		// first, so the slot holds one effect at a time.
		if (!BattleUtil.Included(unitLoopEffect, 0, 0))
		{
			BattleDebug.LogError("Invalid unitLoopEffect: " + unitLoopEffect);
			return;
		}
		StopLoopEffect(unitLoopEffect);
		switch (unitLoopEffect)
		{
			case 0:
				// キャッチバック
				Quaternion quaternion = Quaternion.LookRotation(effectDirection);
				m_LoopEffectList[unitLoopEffect] = ElveVia.CMNBehaviour<BattleManager>.Instance.
					PlayEffect("ef_btl_catchback01",
						unitVertical, Vector3.zero, quaternion);
				break;
		}
	}

	private void StopLoopEffect(int unitLoopEffect)
	{
		if (m_LoopEffectList[unitLoopEffect] == null)
		{
			return;
		}
		m_LoopEffectList[unitLoopEffect].Stop();
		m_LoopEffectList[unitLoopEffect] = null;
	}

	/* 通常移動の開始 */
	public bool NormalMoveBegin(int _seqPanel, bool _isExchange, bool _angleEnable = true)
	{
		// Accepted panels are 1 to 9 and 11 to 13; 0, 10 and values above 13 are rejected.
		if (_seqPanel < 1 || _seqPanel == 10 || 13 < _seqPanel)
		{
			BattleDebug.LogError("不適切な_seqPanelが引数です. Panel: "+ _seqPanel);
			return false;
		}
		// A panel already held as home by another unit is rejected unless this is an exchange.
		int assignedUnitNo = m_BattleTeam.GetHomePanelAssignedUnitNo(_seqPanel);
		// 入れ替えなら既に使用済みでも使える.
		if(!_isExchange && 0 <= assignedUnitNo && assignedUnitNo != this.m_UnitNo)
		{
			BattleDebug.LogError("Panel: "+ _seqPanel+ "をホームにしているユニットが既に居ます.");
			return false;
		}
		// 既にホームパネルの位置にいる場合は待機状態にする
		if(m_HomePanel == _seqPanel
			&& m_UnitPosition.localPosition == BattleStageManager.GetPanelPosForUnit(m_TeamKey, m_HomePanel))
		{
			// When the unit is already at its home position, no move starts: the unit idles and,
			// unless facing is disabled, faces 0 or 180 depending on its team and whether it is in
			// the field.
			LimitedChangeState(Battle.UnitState.Idle);
			if (_angleEnable)
			{
				SetDirection((m_TeamKey == 0 && this.infield) || (m_TeamKey == 1 && !this.infield) ? 0f : 180f);
			}
			return true;
		}
		if (m_ForceMoveType == Battle.ForceMoveType.MOVE_RETURN)
		{
			// Starting a normal move cancels a MOVE_RETURN force type, so DoMove paces the move
			// linearly and ends it with the normal idle handling.
			m_ForceMoveType = Battle.ForceMoveType.NONE;
		}

		// The home panel changes before the move completes, so panel lookups during the move
		// already see the destination.
		this.m_HomePanel = _seqPanel;
		
		M_MoveFinishPos = BattleStageManager.GetPanelPosForUnit(m_TeamKey, _seqPanel);
		M_MoveStartPos = m_UnitPosition.localPosition;
		
		//移動開始フレームを登録
		m_MoveStartFrm = BattleTime.currentBattleFrame;
		
		//回転に必要な情報を計算する
		Vector2 distVec = BattleUtil.ProjectToXzPlane(M_MoveFinishPos - M_MoveStartPos);
		// The facing is set at once to the travel direction; Atan2 of the XZ delta uses the same
		// 0-at-+X convention as SetDirection.
		float angle = Mathf.Atan2(distVec.y, distVec.x) * Mathf.Rad2Deg;
		M_LookStartAngle = angle;
		m_LookTargetAngle = angle;
		//向きをセット
		SetDirection(M_LookStartAngle);
		//移動する距離を計算して、移動時間を算出する
		m_MoveTakeFrm = (int)(10f * BattleUtil.ToHalfAdjust(distVec.magnitude, 2));
		// Duration is 10 frames per unit of rounded distance, with a minimum of 5. A rounded
		// distance of 1.5 takes 15 frames, while 0.3 would give 3, which is raised to 5.
		m_MoveTakeFrm = Mathf.Max(5, m_MoveTakeFrm);
		//移動地点に着くまでのフレーム数を保管
		m_MoveFinishFrm = m_MoveStartFrm + m_MoveTakeFrm;
		
		//状態推移
		m_UnitState.LimitedChangeState(Battle.UnitState.Move);
		m_IsMoving = true;

		PlayUnitLoopSound(0);
		
		return true;
	}
	
	/* 移動時のループ音を再生する */
	private void PlayUnitLoopSound(int unitSoundKey)
	{
		// 既に再生していたものを止める
		StopUnitLoopSound(unitSoundKey);

		// The sound name depends on bone type and slot. Any loop already in the slot is stopped
		// first, so a slot holds one loop at a time.
		System.String uSeName = BattleUtil.GetUnitSeName(boneType, unitSoundKey);
		m_unitSoundList[unitSoundKey] = SEPlayer.Play(uSeName, 1f, 1f, true);
	}
	
	/* 移動時のループ音を停止する */
	private void StopUnitLoopSound(int unitSoundKey)
	{
		if (m_unitSoundList[unitSoundKey] == null)
		{
			return;
		}
		m_unitSoundList[unitSoundKey].Stop();
		m_unitSoundList[unitSoundKey] = null;
	}

	/*
	 * @brief 強制移動 (_takeFrame 目標地点にたどり着くまでの時間), (_finishPos 目標地点) */
	public bool ForceMoveBegin(int _takeFrame, Vector3 _finishPos, Battle.ForceMoveType _moveType)
	{
		m_ForceMoveType = _moveType;
		// The target is flattened onto the XZ plane, and the setter also zeroes y; the duration is
		// used as given, with no minimum.
		M_MoveFinishPos = BattleUtil.ProjectToXzPlane3(_finishPos);
		M_MoveStartPos = m_UnitPosition.localPosition;
		
		//移動開始フレームを登録
		m_MoveStartFrm = BattleTime.currentBattleFrame;
		//移動地点に着くまでのフレーム数を保管
		m_MoveTakeFrm = _takeFrame;
		m_MoveFinishFrm = m_MoveStartFrm + m_MoveTakeFrm;
		
		//状態推移
		m_IsMoving = true;
		switch (_moveType)
		{
			case Battle.ForceMoveType.RECEIVE_STAY:
				// Each move type picks the unit state shown during the move; HIT_BEND_BACK,
				// PASS_CUT, REBOUND and CURB_OUT_TO_IN keep the current state.
				m_UnitState.SetRecieveStayInfo(_takeFrame);
				break;
			case Battle.ForceMoveType.RECEIVE_BACK:
				m_UnitState.LimitedChangeState(Battle.UnitState.ReceiveBack);
				break;
			case Battle.ForceMoveType.LOSE_BALL_CATCH_BACK:
				m_UnitState.LimitedChangeState(Battle.UnitState.CatchBack);
				break;
			case Battle.ForceMoveType.CATCH_BACK:
				m_UnitState.LimitedChangeState(Battle.UnitState.CatchBack);
				// The catch-back loop effect faces along the move vector.
				PlayLoopEffect(0, this.m_MoveFinishPos - this.m_MoveStartPos);
				break;
			case Battle.ForceMoveType.CURB_DEFINED:
			case Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON:
			case Battle.ForceMoveType.HIT_AERIAL_TORNADO_OFF:
				m_UnitState.LimitedChangeState(Battle.UnitState.HitAerialLoop);
				break;
			case Battle.ForceMoveType.HIT_BEND_BACK:
			case Battle.ForceMoveType.PASS_CUT:
			case Battle.ForceMoveType.REBOUND:
				break;
			case Battle.ForceMoveType.SHOT_BLOCK_CATCH_UP_RETURN_OK:
			case Battle.ForceMoveType.SHOT_BLOCK_CATCH_UP_RETURN_NG:
				m_UnitState.LimitedChangeState(Battle.UnitState.ShotBlockCatchUp);
				break;
			case Battle.ForceMoveType.SHOT_BLOCK_DASH:
			case Battle.ForceMoveType.MOVE_RETURN:
				m_UnitState.LimitedChangeState(Battle.UnitState.Move);
				break;
			case Battle.ForceMoveType.CURB_OUT_TO_IN:
				break;
			default:
				BattleDebug.LogError("処理が抜けています.ForceMoveType: " + _moveType);
				break;
		}

		return true;
	}
	
	/* @purpose Unitの移動行程 */
	private void DoMove()
	{
		// The rate is 0 at the start frame and 1 at the finish frame; at a non-default time scale
		// the currentBattleFrameSec clock is used instead of the frame count.
		float devideRate = 0f;
		
		//座標移動処理
		if( BattleManager.DefaultGameSpeed == BattleTime.timeScale)
		{
			// 0-1の割合に変換
			devideRate = (float)(BattleTime.currentBattleFrame - m_MoveStartFrm) / (float)(m_MoveFinishFrm - m_MoveStartFrm);
		}
		else
		{
			devideRate = (BattleTime.currentBattleFrameSec - m_MoveStartFrm) / (float)(m_MoveFinishFrm - m_MoveStartFrm);
		}

		// 以下の移動タイプ以外は減速させる
		switch(m_ForceMoveType)
		{
			case Battle.ForceMoveType.NONE:
			case Battle.ForceMoveType.CURB_DEFINED:
			case Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON:
			case Battle.ForceMoveType.HIT_AERIAL_TORNADO_OFF:
			case Battle.ForceMoveType.PASS_CUT:
			case Battle.ForceMoveType.CURB_OUT_TO_IN:
				break;
			default:
				// Types not listed here ease out with 1 - (1 - r)², so r 0.5 becomes 0.75 and the
				// unit slows as it nears the target.
				devideRate = -(1 - devideRate) * (1 - devideRate) + 1;
				break;
		}

		if(m_MoveFinishFrm <= BattleTime.currentBattleFrame)
		{
			// Reaching the finish frame snaps the rate to 1, so the move ends this frame even if
			// frames were skipped.
			devideRate = 1;
			m_IsMoving = false;
		}

		// At most one panel trigger fires per frame: the first queued entry fires when its rate is
		// at least the previous frame's rate and below this frame's rate.
		if (0 < m_PanelStShiftList.Count && m_PanelStShiftList[0].dividingRate >= m_PreFrameDivisionShow && m_PanelStShiftList[0].dividingRate < devideRate)
		{
			BattleStageManager.PanelStatusInfectCheck(this, m_PanelStShiftList[0].panelNo);
			m_PanelStShiftList.RemoveAt(0);
		}
		m_PreFrameDivisionShow = devideRate;

		//現在フレームから移動位置を算出して座標セット
		m_UnitPosition.localPosition = Vector3.Lerp(M_MoveStartPos, M_MoveFinishPos, devideRate);
		
		// HP表示更新
		BattleUiManager.SetPositionTotalDamage(this);

		// The end-of-move steps below run only on the frame the move finishes.
		if (m_IsMoving) { return; }
        
		// 移動終了後の処理.
		int delay = BattleTime.currentBattleFrame - m_MoveFinishFrm;
		M_MoveFinishPos = Vector3.zero;
		m_MoveStartFrm = 0;
		m_MoveFinishFrm = 0;
		
		// A force move hands over to ForceMoveClose. A normal move goes idle, stops the movement
		// loop sound and plays the panel CF effect unless that effect was suppressed.
		if (m_ForceMoveType != Battle.ForceMoveType.NONE)
		{
			// 強制移動だったら終了処理
			ForceMoveClose(delay);
		}
		else
		{
			//そうでなかったら待機状態に
			m_UnitState.LimitedChangeState(Battle.UnitState.Idle);
			// 移動時の音を停止する
			StopUnitLoopSound(0);
			// フラグがtrueの時だけパネルのCF演出を呼ぶ
			if (m_CfEffectPlayAtNormalMoveEnd)
			{
				// Suppression lasts for one move only, since the flag is set back to true right
				// after.
				BattleStageManager.PlayCfEffect(m_TeamKey, this.m_HomePanel, BattleStageManager.GetCfEffectType(m_TeamKey, this.m_HomePanel));
			}
			// 戻す
			m_CfEffectPlayAtNormalMoveEnd = true;
		}
	}
	/// <summary> 通常移動終了時にCF演出を行うかの設定</summary>
	public void SetCfEffectPlayAtNormalMoveEnd(bool enable)
	{
		m_CfEffectPlayAtNormalMoveEnd = enable;
	}

	private void ForceMoveClose(int _delay)
	{
		// ForceMoveTypeを初期化
		Battle.ForceMoveType preForceMoveType = m_ForceMoveType;
		// The type is cleared before the switch, so NormalMoveBegin and any state changes called
		// from the cases see NONE.
		m_ForceMoveType = Battle.ForceMoveType.NONE;
		// 移動効果の終了
		BattleEffectClose.CheckCloseEffect(Battle.EffectCloseTiming.SHOT_FINISH);

		//強制移動の種類によって次の行動が変わる
		switch(preForceMoveType)
		{
			case Battle.ForceMoveType.LOSE_BALL_CATCH_BACK:
				BattleBall.ChangeBallState(Battle.BallState.Possess);
				NormalMoveBegin(this.m_HomePanel, false, true);
				break;
			// キャッチバック終了
			case Battle.ForceMoveType.CATCH_BACK:
				// Missing ownership is logged, but the possess state is set only when the unit
				// really owns the ball.
				if (!BattleBall.IsBallOwner(m_TeamKey * 10 + m_UnitNo))
				{
					BattleDebug.LogError("キャッチバック終了時,ボールを持っていません.");
				}
				BattleStageManager.PanelStatusInfectCheck(this, this.m_HomePanel);
				StopLoopEffect(0);
				if(BattleBall.IsBallOwner(clogsNo))
				{
					BattleBall.ChangeBallState(Battle.BallState.Possess);
				}
				this.NormalMoveBegin(this.m_HomePanel, false, true);
				break;
			case Battle.ForceMoveType.HIT_BEND_BACK:

				break;
			// 吹き飛ばされ
			case Battle.ForceMoveType.CURB_DEFINED:
			case Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON:
			case Battle.ForceMoveType.HIT_AERIAL_TORNADO_OFF:

				if (m_TornadoEffect != null)
				{
					m_TornadoEffect.Stop();
					m_TornadoEffect = null;
				}
				BattleStageManager.PanelStatusInfectCheck(this, this.m_HomePanel);
				// 軸回転を戻す
				this.unitDirection.SetLocalEulerAnglesZ(0f);
				this.LimitedChangeState(Battle.UnitState.HitLanding);
				// For HIT_AERIAL_TORNADO_ON, the end of the move also runs CurbProcess directly
				// after logging.
				if(preForceMoveType == Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON)
				{
					BattleDebug.LogError("場外判定コライダーをすり抜けたので直接CurbProcessを呼出します");
					this.CurbProcess();
				}
				break;

			case Battle.ForceMoveType.RECEIVE_BACK:
			case Battle.ForceMoveType.REBOUND:
			this.NormalMoveBegin(this.m_HomePanel, false, true);
				break;
			// カットした
			case Battle.ForceMoveType.PASS_CUT:
				this.NormalMoveBegin(this.m_HomePanel, false, true);
				break;
			case Battle.ForceMoveType.SHOT_BLOCK_CATCH_UP_RETURN_NG:
				break;
			// 移動取り消し
			case Battle.ForceMoveType.MOVE_RETURN:
				// A cancelled move goes idle and erases this unit's move line.
				this.LimitedChangeState(Battle.UnitState.Idle);
                BattleInput.ElaseMoveLineEffect(this.m_UnitNo, 0);
				break;
			case Battle.ForceMoveType.SHOT_BLOCK_DASH:
			case Battle.ForceMoveType.CURB_OUT_TO_IN:
				this.LimitedChangeState(Battle.UnitState.Idle);
				break;

			default:
				BattleDebug.LogError("不適切なForceMoveTypeです. "+ preForceMoveType);
				break;
		}
	}

	/** 吹き飛ばされた後の起き上がり終了時. 場外でなければホームに戻る */
	public void HitGetUpFinish()
	{
		// Units with a curb type set do not return home here.
		if (m_CurbType == Battle.CurbType.NONE)
		{
			StartCoroutine(this.ReturnHomePanel(0.1f));
		}
	}

	/** 場外タイプ設定 */
	public void SetCurbType(Battle.CurbType _type)
	{
		m_CurbType = _type;

		// 場外になった場合
		if (m_CurbType != Battle.CurbType.NONE)
		{
			// カウント
			this.m_OutCount++;
			// Each non-NONE type adds one to the out count, and outEnable stays true until
			// TurnFinish. Setting NONE clears only the type.
			m_OutEnable = true;
		}
	}
	/** ホームのパネル更新 */
	public void SetHomePanel(int _panelNo)
	{
		m_HomePanel = _panelNo;
	}
	/**
	 * フラグとパネル番号の設定
	 */
	public void SetHomePanelInfield(int _panelNo)
	{
		// Panels below 10 count as in the field: panel 9 is inside and 11 is outside.
		m_Infield = _panelNo < 10? true: false;
		m_HomePanel = _panelNo;
	}
	
	/* カットイン演出終了時 */
	public void CutInReturnToIdle()
	{
		BattlePhase.ChangePhase(BattlePhase.Type.ACTION_MOVE);
		BattleManager.CheckProceedActionPhase();
	}

	/** カットイン中の効果発動 */
	public void CutInImpact()
	{
		//カットイン中のみ有効
		if (Battle.UnitState.CutIn == state)
		{
			// Only the special skill in slot 0 is used; its targets are fetched and each one gets
			// the support effect.
			BattleSpecialSkillData skill = this.GetPropertySkillDataIndex(0);
			if (skill != null)
			{
				System.Collections.Generic.List<BattleUnit> list = BattleManager.CheckTarget(this, BattleSpecialSkill.GetTargetData(skill.target_id), true);
				foreach (BattleUnit mate in list)
				{
					// The flag passed as motionEnable is false only for this unit itself.
					bool isNocchi = true;
					if (mate.M_TeamKey == this.M_TeamKey && mate.M_UnitNo == this.M_UnitNo)
					{
						isNocchi = false;
					}
					this.PlayEffect(BattleEffectData.TYPE.SUPPORT, mate, Vector3.zero, Quaternion.identity, isNocchi);
				}
				// The TURN_START property list runs once, and only when skill data exists.
				BattleManager.RunPropertyList(Battle.FightingSpiritActivateTiming.TURN_START);
			}
		}
	}
    /** 
     * 場外処理
     */
    public bool CurbProcess()
    {
        // Order: try special skills timed for going out, build the pre-out property list, close
        // the ball transition, then set the ball state according to the curb type.
        BattleUtil.AttemptToUseSpecialSkill(this, Battle.FightingSpiritActivateTiming.IS_CURB);
        BattleManager.CreatePropertyList(Battle.FightingSpiritActivateTiming.PPRE_OUT,null, true, false);
        BattleManager.BallTransitionClose();

        switch (m_CurbType)
        {
            case Battle.CurbType.CATCH_BACK:
                // Only CATCH_BACK sets the ball to the possess state; HIT_BACK changes nothing
                // here, and other types are logged.
                BattleBall.ChangeBallState(Battle.BallState.Possess);
                break;
            case Battle.CurbType.HIT_BACK:
                break;
            default:
                BattleDebug.LogError("m_CurbType:"+ m_CurbType);
                break;
        }
        Quaternion quaternion = Quaternion.LookRotation(Vector3.up, (BattleStageManager.GetBattlePanelPosition(m_TeamKey, m_HomePanel) - this.unitPosition));
        ElveVia.CMNBehaviour<BattleManager>.Instance.PlayEffect(
            "ef_btl_death01", null, this.unitVertical.position, quaternion, 3f);
        // 振動
        BattleCameraManager.VibrationStart(0.15f, 0.8f);
        // The in-to-out coroutine moves the unit away, marks it removed and deactivates it.
        StartCoroutine(FieldChangeCoroutineInToOut());
        return true;
    }
    /** コンティニューなどでユニットを元の状態に戻す */
    public void SetContinueInfo(int homePanelNo)
    {
        // フィールドから消えていたかどうか
        bool isPrevRemoved = m_Removed;
        // フィールドから消えていた場合はホームを更新させる
        if(isPrevRemoved)
        {
            // A removed unit re-enters at the given panel and in the field; a unit still on the
            // field keeps its panel.
            SetHomePanel(homePanelNo);
            // 内野にする
            m_Infield = true;
        }

        // ステータスを初期状態に戻す
        unitParam.condition = BattleConst.CONDITION_RATE.Length - 1;
        // Condition was just set to the last CONDITION_RATE index, and ailments are cured before
        // HP is refilled, so hpMax already reflects the restored rate and the cleared TENSION
        // bonus rule.
        CureAllStatusAilment();
        SetDefaultIdleState();
        hpNow = hpMax;
        m_IsInAerial = false;
        m_IsMoving = false;
		m_IsTurning = false;

        m_Removed = false;
        // SetCurbType(NONE) clears the type without changing the out count.
        SetCurbType(Battle.CurbType.NONE);
        
        // フィールドから消えていなかった場合は状態戻しだけ
        if(!isPrevRemoved) { return; }
        
        unitPosTf.localPosition = BattleStageManager.GetBattlePanelPosition(m_TeamKey, homePanelNo);
        
        m_UnitDirection.localEulerAngles = Vector3.zero;
        this.SetDirection(0f);

		// ジャンプして戻る
		var aerialFrame = 25;
		// The return jump takes off 10 frames from now and stays airborne for 25 frames, with a
		// peak of 2.5 (25 / 10).
		this.SetJumpInfo((BattleTime.currentBattleFrame + 10), 0, 0, aerialFrame, aerialFrame / 10f, Battle.AerialStatus.JUMP_PREPARE);
		ElveVia.CMNBehaviour<BattleManager>.Instance.PlayEffect("ef_btl_respawn00", null, unitPosTf.localPosition, Quaternion.identity);
        
        // set active back.
        gameObject.SetActive(true);
        
        // HP表示位置更新
        BattleUiManager.SetPositionTotalDamage(this);
		// The shadow hidden by the upper-direction sequence is shown again.
		m_ShadowTf.gameObject.SafeActive(true);
    }

	/** 場外から内野に戻る */
	private IEnumerator FieldChangeCoroutineOutToIn(int _homePanel)
	{
		LimitedChangeState(Battle.UnitState.CurbRespawnToIn); 

		// After a 0.6 s pause the voice and the return effect play, and then the jump is set.
		yield return new WaitForSeconds(0.6f);
		VoicePlay(CharaVoiceList.EVoiceType.eIn);

		// 戻ってきたエフェクトを再生.
		ElveVia.CMNBehaviour<BattleManager>.Instance.PlayEffect("ef_btl_catch02", null, this.m_UnitPosition.localPosition, Quaternion.identity);

		Vector3 movePanelPos = BattleStageManager.GetBattlePanelPosition(m_TeamKey, _homePanel);
		// Airborne frames are 5 per unit of rounded distance, and the peak is a tenth of that: a
		// rounded distance of 4 gives 20 frames and a height of 2.
		var aerialFrame = (int)(5f * BattleUtil.ToHalfAdjust((unitPosition - movePanelPos).magnitude, 2));
		this.SetJumpInfo((BattleTime.currentBattleFrame + 5), 0, 0, aerialFrame, aerialFrame / 10f, Battle.AerialStatus.JUMP_PREPARE);
		// The home panel is set before the move, so the return move started after landing targets
		// the new panel.
		SetHomePanel(_homePanel);
		// The XZ reservation starts at the takeoff frame and lasts as many frames as the jump, so
		// the horizontal move ends as the unit lands on the panel.
		this.AppointmentForceMoveXZ(BattleTime.currentBattleFrame + 5, aerialFrame, movePanelPos, Battle.ForceMoveType.CURB_OUT_TO_IN);
	}
    
    /** 場外演出 */
    public void CurbDirection()
    {
        switch (curbType)
        {
			// Only the upper-direction style has a sequence; other types are logged.
			case Battle.CurbType.UPPER_DIRECTION:
				StartCoroutine(CurbUpperDirectionCoroutine()); 
				break;
			default:
			BattleDebug.LogError("this.curbType:"+ this.curbType);
            break;
		}
	}
	
	/** 場外共通処理1 */
	private void CurbCommonProcess1()
	{
		// 軸回転処理を戻す
		m_UnitDirection.SetLocalEulerAnglesZ(0f);
		m_UnitState.ResetLoopInfo();
		if(m_TornadoEffect != null)
		{
			m_TornadoEffect.Stop();
            m_TornadoEffect = null;
		}
		
		SEPlayer.PlayOneShot("se_036_battle_gaya_s", 1f, 1f);
		SEPlayer.PlayOneShot("se_024_battle_out", 1f, 1f);
		
		// 画面外へ移動
		this.m_UnitPosition.localPosition = Vector3.up * 10;
		
		// The unit is parked 10 units up before switching to the out state.
		LimitedChangeState(Battle.UnitState.CurbRespawnToOut);
	}
	
	/** 場外共通処理2 */
	private void CurbCommonProcess2()
	{
		// 状態異常解除
		CureAllStatusAilment();
		
		m_ForceMoveType = Battle.ForceMoveType.NONE;
		m_CurbType = Battle.CurbType.NONE;
		// Removal state: home panel 32, which SetBattleReturnParamFirst also treats as removed,
		// together with m_Removed set to true.
		m_HomePanel = 32;
		m_IsMoving = false;
		m_Removed = true;
		
		// スコア更新
		BattleUiManager.UpdateScoreUI(m_TeamKey);
	}

	/** 上方向へ飛ばされる場外演出 */
	private IEnumerator CurbUpperDirectionCoroutine()
	{
		// The first yield lets the calling frame finish; the loop then waits for the default game
		// speed before animating.
		yield return null;
		// 通常速度になるまで待つ
		while (true)
		{
			if (BattleManager.DefaultGameSpeed == BattleTime.timeScale)
			{
				break;
			}
			yield return null;
		}

		Vector3 startPos = unitPosTf.position;
		Vector3 closePos = BattleCameraManager.unitCamera.transform.position + Vector3.up * 0.5f;
		float rate = 0f;

		if (startPos == Vector3.zero)
		{
			// A world start position of exactly zero is replaced by the home panel's position.
			startPos = BattleStageManager.GetPanelTf(m_TeamKey, m_HomePanel).position;
		}

		BattleManager.CreatePropertyList(Battle.FightingSpiritActivateTiming.PPRE_OUT,null, true, false);
		
		// カメラ方向に向ける
		Vector3 tmpLookDir = BattleUtil.ProjectToXzPlane3(closePos - startPos);
		// The facing is the XZ bearing toward the camera minus 180 degrees.
		this.SetDirection(Mathf.Rad2Deg * Mathf.Atan2(tmpLookDir.z, tmpLookDir.x) - 180);

		// ユニットのドロップシャドウを非活性
		m_ShadowTf.gameObject.SafeActive(false);
		
		SetBlowOffInfo(22, Battle.HitType.BLOW_OFF);

		if (m_TornadoEffect != null)
		{
			m_TornadoEffect.Stop();
            m_TornadoEffect = null;
		}
		m_TornadoEffect = ElveVia.CMNBehaviour<BattleManager>.Instance.PlayEffect("ef_btl_tornado01", this.unitDirection, Vector3.zero, Quaternion.LookRotation(Vector3.forward));
	
		while(true)
		{
			if(rate > 1){ break; }
			// The rate grows by deltaTime times the default game speed, so the flight lasts about
			// 1 / DefaultGameSpeed seconds. Position lerps by rate² (slow start, fast finish),
			// plus an upward bump of rate * (1 - rate) that peaks at 0.25 when the rate is 0.5.
			rate += Time.deltaTime * BattleManager.DefaultGameSpeed;
				
			// ダメージ表示を閉じる
			ElveVia.CMNBehaviour<BattleUiManager>.Instance.m_CtrlTotalDamageList[m_TeamKey, m_UnitNo].Close(false);
			// 移動処理
			unitPosTf.position = Vector3.Lerp(startPos, closePos, rate * rate) + Vector3.up * rate * (1 - rate);
			//軸回転処理
			unitDirection.AddLocalEulerAnglesZ(Time.deltaTime * 3000f * BattleTime.timeScale);
				
			yield return null;
		}
		
		Quaternion quaternion = Quaternion.LookRotation(Vector3.up, (BattleStageManager.GetBattlePanelPosition(m_TeamKey, m_HomePanel) - this.unitPosition));
		ElveVia.CMNBehaviour<BattleManager>.Instance.PlayEffect(
			"ef_btl_death01", null, closePos + Vector3.down * 2, quaternion, 3f);
		BattleCameraManager.VibrationStart(0.3f, 0.6f);
		
		// Common step 1 runs after the flight, and step 2 waits 1 / DefaultGameSpeed seconds, so
		// the removal and score update come after the exit effects.
		CurbCommonProcess1();
		
		yield return new WaitForSeconds(1f / BattleManager.DefaultGameSpeed);
		
		CurbCommonProcess2();
		
		VoicePlay(CharaVoiceList.EVoiceType.eOut);
		SetDefaultIdleState();
		gameObject.SafeActive(false);
	}
	
	/** 内野から場外へ */
	private IEnumerator FieldChangeCoroutineInToOut()
	{
		// Here both common steps run at once; only the voice, the idle reset and the deactivation
		// wait.
		CurbCommonProcess1();
		CurbCommonProcess2();
		
		yield return new WaitForSeconds(1f / BattleManager.DefaultGameSpeed);

		VoicePlay(CharaVoiceList.EVoiceType.eOut);
		SetDefaultIdleState();
		gameObject.SafeActive(false);
	}
	
	/* 方向転換開始 */
	public bool TurnBegin(Vector3 _lookPosition, int _quickTurnFrame, int _turnStartFrame)
	{
		m_TurnStartFrm = _turnStartFrame;
		m_QuickTurnFrame = Mathf.Max(0, _quickTurnFrame);
		
		//回転計算
		M_LookStartAngle = 90f - m_UnitDirection.localEulerAngles.y;
		if(M_LookStartAngle < 0f)	//開始地点が-の場合は360を加算
		{
			M_LookStartAngle += 360f;
		}
		// 現在の向きと目標方向の外積で左右判定
		Vector3		startVec = new Vector3(Mathf.Cos(M_LookStartAngle * Mathf.Deg2Rad), 0f, Mathf.Sin(M_LookStartAngle * Mathf.Deg2Rad));
		Vector3		targetvec = (_lookPosition - unitPosition).normalized;
		// The Y component of the cross product picks the turn sign: +1 turns toward increasing
		// angle and -1 toward decreasing angle.
		m_LookAngleSig = startVec.x * targetvec.z - startVec.z * targetvec.x >= 0 ? 1f : -1f;
		// 目標角度
		m_LookTargetAngle = Mathf.Acos(Vector3.Dot((_lookPosition - unitPosition).normalized, Vector3.right)) * Mathf.Rad2Deg;
		// acos gives 0 to 180; for a target with negative z it is mirrored to 360 minus that
		// value, so 30 becomes 330.
		if (0 > (_lookPosition - unitPosition).normalized.z)
		{
			m_LookTargetAngle += (180 - m_LookTargetAngle) * 2;
		}
		//もう向いてる場合は実行しない
		if ((int)(m_LookTargetAngle - M_LookStartAngle) % 360 == 0)
		{
			// An integer difference divisible by 360 counts as already facing the target, and no
			// turn starts.
			M_LookStartAngle = m_LookTargetAngle;
			m_IsTurning = false;
			return true;
		}
		// 0度/360度をまたぐ場合の補正
		if (0f < m_LookAngleSig && 180f < M_LookStartAngle && m_LookTargetAngle <= 180f)
		{
			// Crossing 0/360: with sign +1, start 350 and target 10, the start becomes -10 and the
			// angle rises to 10. With sign -1, start 10 and target 350, the start becomes 370 and
			// the angle falls.
			M_LookStartAngle -= 360;
		}
		else if (0f > m_LookAngleSig && 180f > M_LookStartAngle && m_LookTargetAngle >= 180f)
		{
			M_LookStartAngle += 360;
		}
		m_IsTurning = true;
		return true;
	}
	
	/* 回転自体のループ処理 */
	private void Turn()
	{
		float turnAngle;
		// Constant-speed example: turnSpeed 7, start 0 and target 90 reach 91 after 13 frames,
		// which is snapped to 90. Quick turns interpolate linearly over m_QuickTurnFrame frames.
		if (m_QuickTurnFrame <= 0)
		{
			// 一定速度で回転
			turnAngle = (M_LookStartAngle + m_LookAngleSig * (BattleTime.currentBattleFrame - m_TurnStartFrm) * this.turnSpeed);
		}
		else
		{
			// 指定フレームで回転
			float rate = Mathf.Clamp01((float)(BattleTime.currentBattleFrame - m_TurnStartFrm) / m_QuickTurnFrame);
			turnAngle = (1f - rate) * M_LookStartAngle + rate * m_LookTargetAngle;
		}
		// 目標角度に到達したら終了
		if((0f < m_LookAngleSig && m_LookTargetAngle <= turnAngle)
			|| (0f > m_LookAngleSig && m_LookTargetAngle >= turnAngle)
			|| (0 < m_QuickTurnFrame && m_TurnStartFrm + m_QuickTurnFrame <= BattleTime.currentBattleFrame))
		{
			// On completion the target becomes the new start, so a later TurnBegin measures from
			// it.
			turnAngle = m_LookTargetAngle;
			M_LookStartAngle = turnAngle;
			m_QuickTurnFrame = 0;
			m_IsTurning = false;
		}
		//回転値をユニットに送る
		this.SetDirection(turnAngle);
	}

	/*
	 *	向きを設定する
	 */
	public override void SetDirection(float _angle) 
	{
		// Angle 0 faces +X and 90 faces +Z, since a local Y rotation of 0 faces +Z in Unity.
		m_UnitDirection.SetLocalEulerAnglesY(90f - _angle);
	}
	
	//現在向いてる方角を取得する
	public override float GetDirection() 
	{
		// Inverse of SetDirection; the result can be negative, because eulerAngles.y lies in
		// 0..360.
		return (90f - m_UnitDirection.localRotation.eulerAngles.y);
	}
	
	/*
	 * キャッチ待ちのモーションを設定する
	 */
	public void PlayCatcherMotion(int _loopFrame, Battle.UnitState _state)
	{
		switch (_state)
		{
			case Battle.UnitState.PrePassCatching:
			case Battle.UnitState.PreShotCatching:
			case Battle.UnitState.ReceivePre:
				m_UnitState.SetLoopMotionInfo(_loopFrame, _state);
				break;
			default:
				BattleDebug.LogError("不適なstateです."+ _state);
				break;
		}
	}

	/** ユニットを吹っ飛ばす */
	public void SetBlowOffInfo(int _loopFrame0, Battle.HitType _hitType)
	{
		m_UnitState.SetBlowOffInfo(_loopFrame0, _hitType);
	}

	public bool PoisonDamageCheck()
	{
		if (!IsStatus(Battle.Status.Type.POISON))
		{
			return false;
		}
		// Damage is hpMax times the poison rate, rounded up. The hpNow setter clamps HP at 0, and
		// the popup appears after 0.8 s divided by DefaultGameSpeed.
		int damage = Mathf.CeilToInt(hpMax * BattleConst.POISION_DAMAGE_RATE);
		hpNow -= damage;
		StartCoroutine(DamagePopUpDelay(damage, 0.8f));
		return true;
	}
	private IEnumerator DamagePopUpDelay(int value, float delay)
	{
		yield return new WaitForSeconds(delay / BattleManager.DefaultGameSpeed);
		ElveVia.CMNBehaviour<BattleUiManager>.Instance.ViewDamagePopup(this, DamagePopup.PopupType.Damage, value);
	}

	/** 状態異常をすべて解除する */
	public void CureAllStatusAilment()
	{
		// Every status index is cleared through SetStatus, so effects, turn limits and HP are
		// updated too.
		for (int i = 0; i < m_StatusAilmentEffectList.Length; i++)
		{
			this.SetStatus((Battle.Status.Type)i, false);
		}
	}
	
	/* 指定の状態か. 内野ではパネルの状態も参照する */
	public bool IsStatus(Battle.Status.Type _checkStatus)
	{
		// In the field, for statuses other than TENSION and SEAL, a status on the home panel also
		// counts; otherwise only the unit's own bit is tested.
		if (infield && !this.removed && _checkStatus != Battle.Status.Type.TENSION
            && _checkStatus != Battle.Status.Type.SEAL
            && BattleStageManager.IsStatus(m_TeamKey, m_HomePanel, BattleUtil.ConvertUnitStToPanelSt(_checkStatus)))
		{
			return true;
		}
		return (0 < (m_Status & (0x01 << (int)_checkStatus)));
	}

	/** 状態を設定する
	 * @param _type 状態
	 * @param _doActive 有効にするか
	 * @param _addHighScoreCount ハイスコアイベントのカウントを行うか
	 * @return 設定できたか
	 */
	public bool SetStatus(Battle.Status.Type _type, bool _doActive, bool _addHighScoreCount = true)
	{
		// 外野はドンパスにできない
		if (_doActive && !infield && _type == Battle.Status.Type.DON_PASS)
		{
			BattleDebug.LogError("外野ユニットをDON_PASSにしようとしました.");
			return false;
		}
		// ステータスビット
		if (_doActive)
		{
			// Each status is one bit, with the index masked to 0–31, so type 3 sets bit value 8.
			m_Status |= (0x01 << ((int)_type & 0x1F));
		}
		else
		{
			m_Status &= ~(0x01 << ((int)_type & 0x1F));
		}

        if (_type == Battle.Status.Type.TENSION
            || _type == Battle.Status.Type.UNUSABLE_SKILL
            )
		{
			if (0 != this.addPropertyHpValue)
			{
				// These statuses switch the HP bonus inside hpMax on or off. Reassigning hpNow
				// clamps it to the new maximum: at rate 100, 1100 of 1200 becomes 800 of 800 when
				// TENSION removes a 400 bonus.
				this.hpNow = this.hpNow; // hp最大値の変化を反映
			}
		}

		// 状態異常エフェクト
		if(_doActive && m_StatusAilmentEffectList[(int)_type] == null)
		{
			// One effect per status: it is created only if none exists and is stopped on clear, so
			// repeated activation does not stack effects.
			System.String stAniResourceName = BattleUtil.GetStatusAilmentEffectName(_type);

			Transform effectParent = GetStatusEffectParentTransform(_type);

			m_StatusAilmentEffectList[(int)_type] = ElveVia.CMNBehaviour<BattleManager>.Instance.PlayEffect(stAniResourceName, effectParent, Vector3.zero, Quaternion.identity);

		}
		else if (!_doActive && m_StatusAilmentEffectList[(int)_type] != null)
		{
			m_StatusAilmentEffectList[(int)_type].Stop();
			m_StatusAilmentEffectList[(int)_type] = null;
		}

		if (_doActive == false)
		{
			// Clearing a status also drops any remaining turn limit.
			m_StatusLimitTurnList[(int)_type] = 0;
		}

		if (_type == Battle.Status.Type.SEAL
            || _type == Battle.Status.Type.UNUSABLE_SKILL
            )
		{
			if (_doActive && 0 < this.injectFightingSpirit)
			{
				// Sealing a unit that has injected spirit hands the spirit back through the UI
				// manager.
				BattleUiManager.ReturnCosmo(this);
			}
		}

		// hp表示更新
		hpNow = hpNow;

		// ハイスコアイベント
		if (_addHighScoreCount && _doActive)
		{
			// Activations with the flag set bump a per-team high-score counter; team keys other
			// than 0 and 1 count nothing.
			switch (this.M_TeamKey)
			{
				case 0:
					Cosmicball.RuntimeData.BattleHighScoreEventInfo[9]++;
					break;
				case 1:
					Cosmicball.RuntimeData.BattleHighScoreEventInfo[8]++;
					break;
			}
		}

		return true;
	}

	/** 状態異常エフェクトの親Transformを取得する */
	private Transform GetStatusEffectParentTransform(Battle.Status.Type _type)
	{
		switch (_type)
		{
			case Battle.Status.Type.PARALYSIS:
			case Battle.Status.Type.SEAL:
			case Battle.Status.Type.BARRIR:
			case Battle.Status.Type.UNUSABLE_SKILL:
				// Body effects attach to the spine bone and head effects to the head bone; unknown
				// types are logged and use the head.
				return this.bnSpine;
			case Battle.Status.Type.POISON:
			case Battle.Status.Type.TENSION:
			case Battle.Status.Type.DON_PASS:
			case Battle.Status.Type.DARKNESS:
			case Battle.Status.Type.DEATH_WARRANT:
				return this.bnHead;
			default:
				BattleDebug.LogError("Invalid status: "+ _type);
				return this.bnHead;
		}
	}
	
	/* 続行時のユニットの状態 */
	public void SetBattleReturnParamFirst(SDBattleInitData.TurnStartUnitData _turnStartUnitData)
	{
		// 続行時ユニットの状態回復
		unitParam.condition = _turnStartUnitData.m_Condition;
		hpNow = _turnStartUnitData.m_HpNow;
		m_DropTimeCount = _turnStartUnitData.m_DropTimeCount;
		m_Removed = _turnStartUnitData.m_Removed;
		m_StatusLimitTurnList = _turnStartUnitData.m_StatusLimitTurnList;

		m_HomePanel = _turnStartUnitData.m_PanelNo;
		// Restored panels of 9 or below count as in the field.
		m_Infield = m_HomePanel <= 9;
		
		for (int loop = 0; loop < (int)Battle.PropertySkillEnable.MAX; loop++)
		{
			for (int sub = 0; sub < _turnStartUnitData.m_PropertySkillNum; sub++)
			{
				// The saved flags are flattened row by row: with 3 skills, flag type 2 and skill 1
				// read index 2 * 3 + 1 = 7.
				m_PropertySkillEnables[loop,sub] = _turnStartUnitData.m_PropertySkillEnables[(loop * _turnStartUnitData.m_PropertySkillNum) + sub];
				m_PropertySkillNotReCalc[loop,sub] = _turnStartUnitData.m_PropertySkillNotReCalc[(loop * _turnStartUnitData.m_PropertySkillNum) + sub];
				m_PropertySkillTurnEnables[loop,sub] = _turnStartUnitData.m_PropertySkillTurnEnables[(loop * _turnStartUnitData.m_PropertySkillNum) + sub];
			}
		}
		m_PropertySkillTurns = _turnStartUnitData.m_PropertySkillTurns;

		// Panel 32 or a saved removed flag hides the unit; otherwise it is placed on its panel and
		// turned to its start facing over 2 frames.
		if (m_Removed || m_HomePanel == 32)
		{
			m_Removed = true;
			m_IsMoving = false;
			gameObject.SafeActive(false);
			m_HomePanel = 32;
			BattleUiManager.UpdateScoreUI(m_TeamKey);
		}
		else
		{
			m_UnitPosition.localPosition = BattleStageManager.GetPanelPosForUnit(m_TeamKey, m_HomePanel);
			TurnBegin(Vector3.right * 1.5f * (m_TeamKey == 0? 1f : -1f), 2, BattleTime.currentBattleFrame);
			//HP表示
			BattleUiManager.SetPositionTotalDamage(this);
		}
	}
	
	/* 続行時のユニットの状態 */
	public void SetBattleReturnParamSecond(SDBattleInitData.TurnStartUnitData _turnStartUnitData)
	{
		// Runs after SetBattleReturnParamFirst and relies on the removed flag and home panel
		// restored there. The whole bitmask is restored first, then each set bit goes back through
		// SetStatus to recreate its effect and HP adjustment.
		m_Status = _turnStartUnitData.m_Status;

		if (removed || m_HomePanel == 32)
		{
			return;
		}
		// ステータスの更新
		for (int loop = 0; loop < (int)Battle.Status.Type.LENGTH; loop++)
		{
			if (0 < (m_Status & (0x01 << loop)))
			{
				this.SetStatus((Battle.Status.Type)loop, true, true);
			}
		}
	}

	/* ステータスの継続ターンを設定する */
	public bool SetTurnStatus(Battle.Status.Type _type, int _addTurnNum)
	{
		if (_addTurnNum < 1)
		{
			BattleDebug.LogError("引数がおかしいです. _addTurnNum:" + _addTurnNum);
			return false;
		}

		// The turn limit is written before SetStatus so CheckTurnCureStatus can count it down;
		// SetStatus zeroes it only on deactivation.
		m_StatusLimitTurnList[(int)_type] = _addTurnNum;
		return this.SetStatus(_type, true);
	}

	/** ターン経過で状態異常を回復する */
	public void CheckTurnCureStatus()
	{
		for (int loop = 0; loop < m_StatusLimitTurnList.Length; loop++)
		{
			// Zero means no limit, so statuses set without a turn count are not cured here. For
			// example, a limit of 2 becomes 1 after one call, and the second call clears the
			// status.
			if (m_StatusLimitTurnList[loop] == 0)
			{
				continue;
			}

			m_StatusLimitTurnList[loop]--;

			if (m_StatusLimitTurnList[loop] == 0)
			{
				SetStatus((Battle.Status.Type)loop, false);
			}
		}
	}

	
	/** 死の宣告の発動 */
	public void DeathWarrantRun()
	{
		// The curb type is set first so CurbDirection picks the upper-direction sequence; that
		// sequence yields a frame before animating, and the ailments are cured in the meantime.
		SetCurbType(Battle.CurbType.UPPER_DIRECTION);
		CurbDirection();

		// 状態異常をすべて解除する
		this.CureAllStatusAilment();
	}

	/** 闘魂を注入する. */
	public int InjectCosmo()
	{
		// One injection at a time; the value must be taken with GetAndResetInjectFightingSpirit
		// before another injection.
		if (this.m_InjectFightingSpirit != 0)
		{
			BattleDebug.LogError("もう闘魂注入されています."+ this.m_InjectFightingSpirit);
			return 0;
		}

		if (this.IsStatus(Battle.Status.Type.SEAL) || this.IsStatus(Battle.Status.Type.UNUSABLE_SKILL))
		{
			return 0;
		}

		// ステータス値取得
		int		fightingSpirit = GetNeedFightingSpiritValue();
		// コスモポイントが足りない場合は注入出来ない
		int cosmo = BattleUiManager.GetCosmoValue(this.m_TeamKey);
		// The team must keep at least 100 * FS_POINT_MIN after paying. With a minimum of 1, cosmo
		// 350 and a cost of 200 leave 150, which is enough.
		if (cosmo - fightingSpirit < 100 * BattleConst.FS_POINT_MIN)
		{
			return 0;
		}
		m_InjectFightingSpirit = fightingSpirit;
		return fightingSpirit;
	}

	/** 必殺技に必要な闘魂値を取得する. 最低100 */
	private int GetNeedFightingSpiritValue()
	{
		// The cost is the base cost for the special skill's level plus the COSMO_SP bonus, raised
		// to 100 if lower: base 150 with a bonus of -80 gives 70, which is returned as 100.
		int baseValue = BattleSpecialSkill.GetNeedFightingSpiritValue(specialSkillId, specialSkillLevel[0]);
		int allAdd = BattleManager.GetPropertyParam(Battle.SkillParamType.COSMO_SP, this, true).param1;
		int retValue = baseValue + allAdd;
		if (100 > retValue)
		{
			return 100;
		}
		return retValue;
	}
	
	/**
	 * @param use
	 */
	public void EnableSpecialSkillPower(bool use)
	{
        if (use)
        {
            // Uses the special power from slot 0's skill data, which must be present.
            SetSpecial(m_PropertySkillDatas[0].special_power);
        }
        else
        {
            m_IsSpecial = false;
            m_SpecialPower = 100;
        }
    }

	public void SetSpecial(int special_power)
	{
		m_IsSpecial = true;
		m_SpecialPower = special_power;
	}

	/** ターン終了時のみ使用する. */
	public void TurnFinish()
	{
		// Clears the special state and the out flag at the end of a turn.
		m_IsSpecial = false;
		m_SpecialPower = 100;
		m_OutEnable = false;
	}

	
	/// @return ユニットデータ
	public Cosmicball.UnitData ConvertUnitData()
	{		
		return this.unitParam;
	}

	/** 試合中に再生したエフェクトと座標の情報を保持するリストへの追加 */
	public void AddEffectData(BattleEffectData data)
	{
		m_EffectData.Add(data);
	}

	/** リストから削除しエフェクトを削除 */
	public void ClearEffectData()
	{
		// Each stored effect's game object is destroyed before the list is emptied.
		foreach (BattleEffectData data in m_EffectData)
		{
			Destroy(data.gameObject);
		}
		m_EffectData.Clear();
	}

	public bool PlayEffect(BattleEffectData.TYPE tp, Transform trans, Vector3 pos, Quaternion rot)
	{
		bool retVal = false;
		// Every stored effect entry is asked to play, and the result is true if at least one did.
		foreach (BattleEffectData data in m_EffectData)
		{
			if (data.PlayEffect(tp, trans, pos, rot))
			{
				retVal = true;
			}
		}
		return retVal;
	}
	public bool PlayEffect(BattleEffectData.TYPE tp, Transform trans, Vector3 pos, Vector3 targetPos)
	{
		bool retVal = false;
		foreach (BattleEffectData data in m_EffectData)
		{
			if (data.PlayEffect(tp, trans, pos, targetPos))
			{
				retVal = true;
			}
		}
		return retVal;
	}
	public bool PlayEffect(BattleEffectData.TYPE tp, BattleUnit unit, Vector3 pos, Quaternion rot, bool motionEnable = true)
	{
		bool retVal = false;
		foreach (BattleEffectData data in m_EffectData)
		{
			if (data.PlayEffect(tp, unit, pos, rot, motionEnable))
			{
				retVal = true;
			}
		}
		return retVal;
	}
	public bool PlayEffect(BattleEffectData.TYPE tp, BattleUnit unit, Vector3 pos, Vector3 targetPos, bool motionEnable = true)
	{
		bool retVal = false;
		foreach (BattleEffectData data in m_EffectData)
		{
			if (data.PlayEffect(tp, unit, pos, targetPos, motionEnable))
			{
				retVal = true;
			}
		}
		return retVal;
	}
	public bool PlayEffect(BattleEffectData.TYPE tp, Transform trans, Vector3 pos, Vector3 targetNormalize, int no, int num, Quaternion rot = default(Quaternion))
	{
		bool retVal = false;
		// Plays once per index from no up to num - 1, offsetting the target by targetNormalize
		// times the index: no 1 and num 3 give offsets of 1x and 2x.
		for (int loop = no; loop < num; loop++)
		{
			foreach (BattleEffectData data in m_EffectData)
			{
				if (data.PlayEffect(tp, trans, pos, (targetNormalize * loop), rot))
				{
					retVal = true;
				}
			}
		}
		return retVal;
	}
	public void ClosePlayEffect(BattleEffectData.TYPE tp)
	{
		foreach (BattleEffectData data in m_EffectData)
		{
			data.ClosePlayEffect(tp);
		}
	}

	public void DetachPlayEffect(BattleEffectData.TYPE tp)
	{
		foreach (BattleEffectData data in m_EffectData)
		{
			// Effects are re-parented to the default effect root, so they stop following this
			// unit's transforms.
			data.SetParentPlayEffect(tp, BattleManager.defaultEffectRoot);
		}
	}

	public BattleEffectData GetEffectData()
	{
		foreach(BattleEffectData data in m_EffectData)
		{
			// Returns the first stored entry, or null when the list is empty.
			return data;
		}
		return null;
	}

    /// <summary> ディフェンス移動開始 </summary>
    public IEnumerator DefenseMoveStart(int panelNo, Vector3[] ptList, float takeSec)
    {
		// Captured before the move: the panel infect check at the end runs only if the move
		// started outside an input phase.
		bool panelStatusInfectCheck = !BattlePhase.IsInputtablePhase;

		m_IsMoving = true; 
        m_ForceMoveType = Battle.ForceMoveType.DEF_MOVE;

        m_DefMoveRate = 0.0f;
        // The duration is divided by the default speed and each step is multiplied by it again, so
        // the move takes takeSec / DefaultGameSpeed² seconds; 1 s at speed 2 gives 0.25 s.
        m_DefMoveTakeSec = takeSec / BattleManager.DefaultGameSpeed;
        m_DefMoveCtrlPtList = ptList;

        LimitedChangeState(Battle.UnitState.Move);
        SetHomePanel(panelNo);
        PlayUnitLoopSound(0);
        
        while (true)
        {
            m_DefMoveRate += (Time.deltaTime / m_DefMoveTakeSec) * BattleManager.DefaultGameSpeed;

			// The facing is aimed at the next curve point before yielding, and the position moves
			// onto that point when the coroutine resumes, so the unit turns before it steps.
			Vector3 lookPos = BattleUtil.GetUnitMoveCurvePoint(m_DefMoveRate, m_DefMoveCtrlPtList);
			float angle = Mathf.Atan2(lookPos.z - this.unitPosTf.localPosition.z, lookPos.x - this.unitPosTf.localPosition.x);
			// A NaN angle skips the frame without moving, although the rate has already advanced.
			if (float.IsNaN(angle))
			{
				yield return null;
				continue;
			}
			SetDirection(Mathf.Rad2Deg * angle);
			yield return null;

			this.unitPosTf.localPosition = lookPos;
			// HP表示更新
			BattleUiManager.SetPositionTotalDamage(this);
			// The loop ends after the unit is placed at the point for a rate of 1 or more.
			if (1.0f <= m_DefMoveRate)
			{
				break;
			}
		}
		if (panelStatusInfectCheck)
		{
			BattleStageManager.PanelStatusInfectCheck(this, m_HomePanel);
		}
        m_IsMoving = false;
        m_ForceMoveType = Battle.ForceMoveType.NONE;
        LimitedChangeState(Battle.UnitState.Idle);
        StopUnitLoopSound(0);
    }

    /// <summary> ディフェンス移動開始(元の位置に戻る場合) </summary>
    public IEnumerator DefenseMoveReturn(int returnPanelNo, Vector3[] ctrlPtList)
    {
		// Requires control points left by an earlier DefenseMoveStart; the list is then replaced
		// by the return curve.
		if (null == m_DefMoveCtrlPtList || m_DefMoveCtrlPtList.Length < 1)
        {
            Debug.LogError("m_DefMoveCtrlPtList");
            yield break;
        }
		
        m_DefMoveCtrlPtList = ctrlPtList;
        m_IsMoving = true;
        m_ForceMoveType = Battle.ForceMoveType.DEF_MOVE;

        SetHomePanel(returnPanelNo);
        LimitedChangeState(Battle.UnitState.Move);

        float currentRate = 0f;
        Vector3 lookPos = Vector3.zero;
        // secondCoef normalises the cubic, so the curve rate starts at r0² for a start rate r0.
        // With r0 = 1 it runs as r³, giving 0.125 at r = 0.5.
        float secondCoef = 1f / m_DefMoveRate;

        while (true)
        {
            // ここでは減算処理を行います
            m_DefMoveRate -= ((Time.deltaTime / m_DefMoveTakeSec) * 2f) * BattleManager.DefaultGameSpeed;
            // The rate falls at twice the forward speed, so a full return takes half the forward
            // time.
            currentRate = m_DefMoveRate * m_DefMoveRate * m_DefMoveRate * secondCoef;

            lookPos = BattleUtil.GetUnitMoveCurvePoint(currentRate, m_DefMoveCtrlPtList);
			// The angle uses the vector from the curve point back to the unit, so the unit faces
			// away from its direction of travel.
			float angle = Mathf.Atan2(-lookPos.z + this.unitPosTf.localPosition.z, -lookPos.x + this.unitPosTf.localPosition.x);
			if (float.IsNaN(angle))
			{
				yield return null;
				continue;
			}
            this.SetDirection(Mathf.Rad2Deg * angle);
            
            yield return null;

            this.unitPosTf.localPosition = lookPos;
            // HP表示更新
            BattleUiManager.SetPositionTotalDamage(this);
            if (m_DefMoveRate <= 0f)
            {
                break;
            }
		}
        m_IsMoving = false;
        m_ForceMoveType = Battle.ForceMoveType.NONE;
        StopUnitLoopSound(0);
        LimitedChangeState(Battle.UnitState.Idle);
    }
}
