/*
 * Drives the battle ball reached through Instance. It keeps the owner, a five-slot table of frame
 * timings for the current throw and the two orbit end points, and each Update moves the shown ball
 * transform according to the current BallState. A throw runs in three steps. ThrowBall validates
 * it and sets a Pr state while the ball stays in the hand. SetBallThrowFrameInfo stores the target
 * and the frame timeline. ReleaseBall fixes the orbit and switches to the matching In state, in
 * which Update places the ball from the frame counter, starts the catch or shot pre-motion at
 * CATCH_START and resolves the catch, damage or empty shot at CATCH_CONTACT. Initialize, SetShadow
 * and CreateLinkPrefabBall must run before Update, since the arrays, shadow and ball transforms
 * are read there without null checks; unit numbers pack team and slot as team*10+slot.
 */
using UnityEngine;
using Battle;

/// <summary>
/// バトルボールクラス
/// </summary>
public class BattleBall : ElveVia.CMNBehaviour<BattleBall>
{

    /// <summary>ボール状態</summary>
	[SerializeField, DisplayName("ボール状態")]
    Battle.BallState m_State;

	//----------------------------------------------------------------
	// 共通変数
	//----------------------------------------------------------------
	/// <summary>ボール当たり判定処理</summary>
	[DisplayName("ボール当たり判定")]
	[SerializeField]
	BattleBallCollision m_Collision;

	/// <summary>ボールを持っている場所の情報</summary>
	private Transform m_GrabedHand;

	//----------------------------------------------------------------
	// ボール演出用座標リスト
	//----------------------------------------------------------------
	/// <summary>演出用座標情報</summary>
	private int[] m_BattleTimeFrameInfo;
	/// <summary>ボール軌道の終端開始位置データ</summary>
	private Vector3[] m_OrbitEndPtsShow;

	/// <summary>ユニット クロス番号</summary>
	private int m_OwnerClogsNo;
	/// <summary>ユニット クロス番号</summary>
	private int m_TargetClogsNo = -1;
	/// <summary>ボールオーナーのリング表示</summary>
	private BattleSelectMarker m_BallOwnerMark;
	/// <summary>クロスボールへのTransformオブジェクト</summary>
	private Transform m_BallShow;
	/// <summary>クロスボールの軌道を更に抜けた位置</summary>
	private Transform m_BallCore;
	/// <summary>BallShow直下の取得用変数</summary>
	private TrailRenderer m_Trail;
	/// <summary>ボール移動にキャッチモーション開始が並列で流れているか Update用変数</summary>
	private bool m_AlreadyPlayCatchMotion;

	/// <summary>Renderer.enabled用変数</summary>
	private bool m_RendererEnabled = true;

	/// <summary>パス回数のカウント用変数</summary>
	private int m_PassCount;
	/// <summary>パス回数のカウント用変数</summary>
	private int m_PassValueSum;
	/// <summary>パス回数のカウント用変数</summary>
	private int m_PassCompatibilitySum;

	/// <summary>影のTransform</summary>
	private Transform m_ShadowTf;

	/// <summary>ボール表示位置計算用のレート</summary>
	private float tmpRate;

	//----------------------------------------------------------------
	// プロパティ
	//----------------------------------------------------------------
	/// <summary>
	/// ボールのステータス
	/// </summary>
	public static Battle.BallState state
	{
		get
		{
			// Every static accessor in this class reads through Instance, so they all see the one
			// component reached that way.
			return Instance.m_State;
		}
	}

	/// <summary>
	/// ボールの所有権が現在ある相手のクロス番号
	/// </summary>
	public static int ownershipUnitClogsNo
	{
		get
		{
			return Instance.m_OwnerClogsNo;
		}
	}

	/// <summary>
	/// ボールの当たり判定用変数
	/// </summary>
	public static BattleBallCollision collision
	{
		get
		{
			return Instance.m_Collision;
		}
	}

	/// <summary>
	/// クロスボールに対するTransformオブジェクト
	/// </summary>
	public static Transform BallShow
	{
		get
		{
			return Instance.m_BallShow;
		}
	}

	/// <summary>
	/// クロスボールの軌道終端の先の位置のコア
	/// </summary>
	public static Transform BallCore
	{
		get
		{
			return Instance.m_BallCore;
		}
	}

	/// <summary>
	/// ボールの所有者のリング情報
	/// </summary>
	public static BattleSelectMarker ballOwnerMark
	{
		get
		{
			return Instance.m_BallOwnerMark;
		}
	}

	/// <summary>
	/// パスを行った回数リターン用
	/// </summary>
	public static int passCount
	{
		get
		{
			return Instance.m_PassCount;
		}
	}

	/// <summary>
	/// 影のTransform情報の取得
	/// </summary>
	public static void SetShadow(GameObject obj, Transform parent)
	{
		// Reparents the given object under parent, clears its rotation and scales it to 0.43;
		// Update and RendererEnable then only move its world position.
		Instance.m_ShadowTf = obj.transform;
		Instance.m_ShadowTf.parent = parent;
		Instance.m_ShadowTf.rotation = Quaternion.identity;
		Instance.m_ShadowTf.localScale = Vector3.one * 0.43f;
	}

	/// <summary>
	/// ユニットの所有権のあるリングをLinkPrefabの機能で取得
	/// </summary>
	public void CreateLinkPrefabBallOwnerMarker(LinkPrefab.SendParam _param)
	{
		// BattleStartBallPoccess, ChangeOwnership and SetBallOwnerRingEnable all use this marker
		// without a null check, so this must run first.
		m_BallOwnerMark = _param.gmo.transform.GetComponent<BattleSelectMarker>();
		m_BallOwnerMark.gameObject.SetActive(true);
	}

	/// <summary>
	/// バトルで用いるボールのTransformをLinkPrefabの機能で取得(実体は一つのみ)
	/// </summary>
	public void CreateLinkPrefabBall(LinkPrefab.SendParam _param)
	{
		// A second call only logs; the transforms below are still replaced.
		if (m_BallShow != null)
		{
			BattleDebug.LogError("m_BallShow != null");
		}
		m_BallShow = _param.gmo.transform;
		// Takes the first TrailRenderer among the children, inactive ones included; indexing [0]
		// throws if there is none. Its transform doubles as m_BallCore.
		m_Trail = m_BallShow.GetComponentsInChildren<TrailRenderer>( true )[ 0 ];
		m_BallCore = m_Trail.transform;

		// Starts hidden; BattleStartBallPoccess shows it again.
		RendererEnable(false);
	}

	/// <summary>
	/// ボールのトレイル演出用変数のOn/Off
	/// </summary>
	/// <param name="_enabled">適応したいか</param>
	public static void SetTrailEnabled(bool _enabled)
	{
		// While the ball is hidden by RendererEnable(false), trail requests are ignored, so
		// ChangeBallState cannot turn the trail back on for a hidden ball.
		if (BattleBall.Instance.m_RendererEnabled == true)
		{
			Instance.m_Trail.enabled = _enabled;
		}
	}

	/// <summary>
	/// ボールの表示非表示
	/// </summary>
	/// <param name="enable">適応したいか</param>
	public static void RendererEnable(bool enable)
	{
		// Enumerating a Transform yields only its direct children, so renderers deeper in the
		// hierarchy are not toggled here; the trail is set separately below.
		foreach (Transform _tf in BattleBall.Instance.m_BallShow)
		{
			if (_tf.renderer != null)
			{
				_tf.renderer.enabled = enable;
			}
		}
		Instance.m_Trail.enabled = enable;
		Instance.m_RendererEnabled = enable;
		if (Instance.m_ShadowTf != null)
		{
			// When hidden, the shadow is parked 20 units along +X rather than disabled; when shown
			// it jumps to ProjectToXzPlane3 of the ball position.
			Instance.m_ShadowTf.position = (enable) ? BattleUtil.ProjectToXzPlane3(Instance.m_BallShow.position) : (Vector3.right * 20.0f);
		}
	}

	/// <summary>
	/// ボールインスタンスのGameObjectの表示非表示
	/// </summary>
	public static void SetActive(bool _enabled)
	{
		Instance.gameObject.SetActive(_enabled);
		if (Instance.m_ShadowTf != null)
		{
			// The shadow is toggled explicitly because SetShadow may have placed it under a parent
			// other than the ball.
			Instance.m_ShadowTf.gameObject.SetActive(_enabled);
		}
	}

	/// <summary>
	/// ボールのパス回数情報のアップデート
	/// </summary>
	public static void UpdatePassConnectInfo(BattleUnit _passPitcher, BattleUnit _passCatcher)
	{
		// Only the pass count changes here; m_PassValueSum and m_PassCompatibilitySum keep the
		// values ResetPassConnectInfo gave them.
		Instance.m_PassCount++;
	}

	/// <summary>
	/// ボールのパス回数情報のリセット
	/// </summary>
	public static void ResetPassConnectInfo()
	{
		Instance.m_PassCount = 0;
		// Both sums start at 100, so addedShotPassCorrection gives 100 * 100 / 100 = 100 right
		// after a reset; before the first reset both are 0 and it gives 0.
		Instance.m_PassValueSum = 100;
		Instance.m_PassCompatibilitySum = 100;
	}

	/// <summary>
	/// パス回数からアディショナルヒット確率の値を返す
	/// </summary>
	public static int addedHitProbByPass
	{
		get
		{
			// Two points per pass: three passes since the last reset give 6.
			return Instance.m_PassCount * 2;
		}
	}

	/// <summary>
	/// パス回数からシュート係数を返す
	/// </summary>
	public static int addedShotPassCorrection
	{
		get
		{
			// The product is divided as a float and then truncated: 100 and 100 give 100; 120 and
			// 90 would give 10800 / 100 = 108.
			return (int)(Instance.m_PassValueSum * Instance.m_PassCompatibilitySum / 100.0f );
		}
	}

	/// <summary>
	/// バトル内で使用する演出タイミングの設定
	/// </summary>
	public static void SetBattleTimeFrame(Battle.FrameType _type, int _frame)
	{
		// The index is the FrameType cast to int, so it must fall in 0..4 for the array made by
		// Initialize; before Initialize the array is null and this throws.
		Instance.m_BattleTimeFrameInfo[(int)_type] = _frame;
	}

	/// <summary>
	/// バトル内で使用する演出タイミングの取得
	/// </summary>
	public static int GetBattleTimeFrame(Battle.FrameType _type)
	{
		return Instance.m_BattleTimeFrameInfo[(int)_type];
	}

	/// <summary>
	/// バトルスタート時のボールの処理
	/// </summary>
	public static void BattleStartBallPoccess()
	{
		// The lose-ball handling runs first, then the ball is made visible and the owner ring is
		// recentred under its parent.
		BattleLoseBall.Instance.HitLoseBallSpin(Battle.LoseBallType.BATTLE_START);

		RendererEnable(true);
		Instance.m_BallOwnerMark.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// アプリ立ち上がり時に一度だけ初期化されるもの用
	/// </summary>
	public static void Initialize()
	{
		// Five slots, one per FrameType this class uses; two orbit points, [0] the start and [1]
		// the end.
		Instance.m_BattleTimeFrameInfo = new int[5];
		Instance.m_OrbitEndPtsShow = new Vector3[2];
	}

	/// <summary>
	/// MonoBehaviour.Update
	/// </summary>
	private void Update()
	{
		switch (m_State)
		{
			case Battle.BallState.Null:
				break;

			case Battle.BallState.Possess:
				// While held, the ball follows the owner's grab transform.
				m_BallShow.position = m_GrabedHand.position;
				// モーションキャンセルのタイミング
				if (0 < GetBattleTimeFrame(Battle.FrameType.CATCH_END) && GetBattleTimeFrame(Battle.FrameType.CATCH_END) <= BattleTime.currentBattleFrame)
				{
					// A CATCH_END above 0 marks a pending follow-up throw. Once it is reached, it
					// is cleared to 0 before ThrowBall so the throw fires only once, and the
					// number of late frames is passed on. Example: CATCH_END 131 reached at frame
					// 133 passes 2.
					int battleFrame = GetBattleTimeFrame(Battle.FrameType.CATCH_END);
					SetBattleTimeFrame(Battle.FrameType.CATCH_END, 0);
					BattleManager.ThrowBall(BattleTime.currentBattleFrame - battleFrame);
				}
				break;
			case Battle.BallState.CatchPossesRage:
				// Shakes the ball around the hand by up to 0.02 on each axis, with three cosine
				// rates of Time.time so the axes drift out of step.
				m_BallShow.position = m_GrabedHand.position + new Vector3(Mathf.Cos(Time.time * 100.0f), Mathf.Cos(Time.time * 50.0f), Mathf.Cos(Time.time * 4.0f)) * 0.02f;
				break;
			case Battle.BallState.RecievePossesRage:
				m_BallShow.position = m_GrabedHand.position + new Vector3(Mathf.Cos(Time.time * 100.0f), Mathf.Cos(Time.time * 50.0f), Mathf.Cos(Time.time * 4.0f)) * 0.02f;
				break;

			case Battle.BallState.PrNPass:
			case Battle.BallState.PrSPass:
			case Battle.BallState.PrNShot:
			case Battle.BallState.PrSShot:
			case Battle.BallState.PrCuttedNPass:
			case Battle.BallState.PrCuttedSPass:
			case Battle.BallState.PrBlockedNShot:
			case Battle.BallState.PrBlockedSShot:
			case Battle.BallState.SpinCatched:	// ライトニングキャッチ判定モジュールが反映され、ボールが移動するまでの判定カラー表示用( キャッチ位置に固定 )
				// Before release, every Pr state and SpinCatched pin the ball to m_GrabedHand;
				// ReleaseBall clears that hand when it switches to the In states.
				m_BallShow.position = m_GrabedHand.position;
				break;

			case Battle.BallState.InNShot:
			case Battle.BallState.InBlockedNShot:
			case Battle.BallState.InBlockedSShot:
				// Normal and blocked shots share the straight path; only InSShot takes the special
				// path with per-effect curves.
				CheckShotBehavior(false);
				break;

			case Battle.BallState.InSShot:
				CheckShotBehavior(true);
				break;

			case Battle.BallState.InNPass:
			case Battle.BallState.InSPass:
			case Battle.BallState.InRepeledPass:
				// The catch flag orders the two checks below: the catcher motion starts once at
				// CATCH_START, and contact at CATCH_CONTACT is handled only after that, which
				// resets the flag for the next throw. Both can pass in the same frame, because the
				// first sets the flag before the second reads it.
				m_BallShow.position = GetBallShowPosition();
				if (m_AlreadyPlayCatchMotion == false && CheckCatcherMotionIsPlay() == true)
				{
					m_AlreadyPlayCatchMotion = true;
					// m_TargetClogsNo splits into team and slot; for example, 12 is team 1, slot
					// 2.
					BattleManager.GetUnit(m_TargetClogsNo / 10, m_TargetClogsNo % 10).PlayCatcherMotion(0, Battle.UnitState.PrePassCatching);
				}
				if (m_AlreadyPlayCatchMotion == true && CheckBallIsContact() == true)
				{
					m_AlreadyPlayCatchMotion = false;
					BattleUnit ownUnit = BattleManager.GetUnit(m_TargetClogsNo / 10, m_TargetClogsNo % 10);
					// Repelled and normal passes both put the catcher in the in-pass catching
					// state.
					Battle.UnitState unitState = Battle.UnitState.InPassCatching;
					ownUnit.LimitedChangeState(unitState);
					// With _isGrab true, the target becomes owner, takes m_GrabedHand, and the
					// state moves to Possess, so this branch does not run again on later frames.
					ChangeOwnership(m_TargetClogsNo, true);
					ElveVia.SEPlayer.Play("se_017_battle_catch_path");
					BattleManager.Instance.PlayEffect("ef_btl_catch01", null, ownUnit.unitPosTf.position);
				}
				break;
			case Battle.BallState.InCuttedNPass:
			case Battle.BallState.InCuttedSPass:
				// Cut passes only travel along the orbit; this switch gives them no catch
				// handling.
				m_BallShow.position = GetBallShowPosition();
				break;
			case Battle.BallState.LastBounding:
				// The ball teleports to a nearby unit once BattleLoseBall.ResetCheck passes, and
				// otherwise follows the lose-ball position.
				if (BattleLoseBall.ResetCheck())
				{
					BattleLoseBall.TeleportToCloseUnit(true);
				}
				else
				{
					m_BallShow.position = BattleLoseBall.GetLoseBallPos();
				}
				break;
			case Battle.BallState.InTeleporting:
				break;
			case Battle.BallState.RecieveAerial:
				// An airborne receive follows the lose-ball position; a passing ResetCheck here is
				// only logged.
				m_BallShow.position = BattleLoseBall.GetLoseBallPos();
				if (BattleLoseBall.ResetCheck())
				{
					BattleDebug.LogError("RecieveAerial frame is too long");
				}
				break;
			// Spin and teleport states do not move the ball here; only the shadow update below
			// runs.
			case Battle.BallState.SpinAerial:
			case Battle.BallState.SpinGround:
			case Battle.BallState.SpinPass:
				break;
			default:
				BattleDebug.LogError("Invalid state: " + m_State);
				break;
		}
		if (m_RendererEnabled == true)
		{
			// The shadow follows the ball each frame only while the ball is shown; m_ShadowTf is
			// read without a null check, so SetShadow must have run by then.
			m_ShadowTf.position = BattleUtil.ProjectToXzPlane3(m_BallShow.position);
		}
	}

	/// <summary>
	/// ボールのシュートステートの時の処理を纏めています
	/// </summary>
	/// <param name="isSpecialShot"></param>
	private void CheckShotBehavior(bool isSpecialShot)
	{
		//-------------
		// 攻撃ユニット情報
		//-------------
		BattleUnit ownUnit = null; // isSpecialShotの時だけ設定
		// The team is the tens digit of the owner number and the slot the ones digit.
		int ownTeamKey = m_OwnerClogsNo / 10;

		if (isSpecialShot)
		{
			// ownUnit stays null for normal shots, and each use below is inside an isSpecialShot
			// branch.
			ownUnit = BattleManager.GetUnit( ownTeamKey, m_OwnerClogsNo % 10 );
		}


		//----------------------
		// ボールの位置を更新
		//----------------------
		if (isSpecialShot)
		{
			//-------------
			// ボール表示位置の決定
			//-------------
			// 現在表示位置
			Vector3 currentBallShowPos = new Vector3( m_OrbitEndPtsShow[0].x, 0.0f, m_OrbitEndPtsShow[0].z );
			// Distances from the orbit start are measured on the XZ plane and counted in 0.4
			// steps, before and after the ball moves this frame. Example: 1.0 before and 1.3 after
			// give counts 2 and 3, so PlayEffect receives 3 and 4.
			int currentDistanceNum =
				(int)(new Vector3( m_BallShow.position.x - currentBallShowPos.x, 0.0f,
				m_BallShow.position.z - currentBallShowPos.z).magnitude / 0.4f);
			//現在ボール位置の修正
			m_BallShow.position = GetBallShowPositionSpecial( ownUnit );

			//-------------
			// ボール表示位置を基にした演出の表示
			//-------------
			Vector3 directionVec = new Vector3( m_BallShow.position.x - currentBallShowPos.x, 0.0f,
				m_BallShow.position.z - currentBallShowPos.z );
			int directionVecNum = (int)(directionVec.magnitude / 0.4f);

			// directionVec.y is always 0, so the effect plays only when the new position differs
			// from the orbit start on X or Z.
			if(directionVec.x != 0.0f || directionVec.y != 0.0f || directionVec.z != 0.0f )
			{
				ownUnit.PlayEffect( BattleEffectData.TYPE.ATTACK_2, null, currentBallShowPos, directionVec.normalized,
					currentDistanceNum + 1, directionVecNum + 1);
			}
		}
		else
		{
			m_BallShow.position = GetBallShowPosition();
		}

		// ボールの挙動を反映して見る
		m_BallShow.LookAt( m_OrbitEndPtsShow[1] );

		// モーション開始のタイミングチェック
		if (m_AlreadyPlayCatchMotion == false && CheckCatcherMotionIsPlay() == true)
		{
			// blockUnitClogsNo is always -1 here.
			int blockUnitClogsNo = -1;
			m_AlreadyPlayCatchMotion = true;
			// A lastThrowAssginPanel below 1 is the unit-target shot: the shot info is set with
			// the frames elapsed since CATCH_START, and its pre-motion plays. Otherwise, for an
			// owner on team 0, entry 11 of BattleHighScoreEventInfo is set to 0.
			if (BattleManager.lastThrowAssginPanel < 1)
			{
				BattleBallShot.SetShotInfo(m_OwnerClogsNo, m_TargetClogsNo, BattleTime.currentBattleFrame - GetBattleTimeFrame(Battle.FrameType.CATCH_START), blockUnitClogsNo, isSpecialShot);
				BattleBallShot.CheckAndPlayPreMotion(BattleTime.currentBattleFrame - GetBattleTimeFrame(Battle.FrameType.CATCH_START));
			}
			else
			{
				if (m_OwnerClogsNo < 10)
				{
					// イノセントランパート解禁のフラグ
					Cosmicball.RuntimeData.BattleHighScoreEventInfo[11] = 0;
				}
			}
		}

		//-------------
		// キャッチフレーム
		//-------------
		// キャッチフレームなってからのタイミングチェック
		if (m_AlreadyPlayCatchMotion == true && CheckBallIsContact() == true)
		{
			if (isSpecialShot)
			{
				if (ownUnit == null)
				{
					BattleDebug.LogError("ownUnit == null");
				}

				// ボール表示を初期化
				RendererEnable(true);

				// 演出で表示した攻撃を終了
				BattleEffectData effectData = ownUnit.GetEffectData();
				// An effect with hitDetachEnable is detached from the unit before the ATTACK_1
				// effect started in ReleaseBall is closed.
				if(effectData != null && effectData.hitDetachEnable == true)
				{
					ownUnit.DetachPlayEffect(BattleEffectData.TYPE.ATTACK_1);
				}
				ownUnit.ClosePlayEffect(BattleEffectData.TYPE.ATTACK_1);
			}

			m_AlreadyPlayCatchMotion = false;
			// For the unit-target shot, the contact motion plays, BattleBallShot's stored damage
			// is taken from the target's hpNow and reset, and the UI total is refreshed.
			if (BattleManager.lastThrowAssginPanel < 1)
			{
				BattleBallShot.CheckAndPlayContactMotion();
				BattleUnit ballTargetUnit = BattleManager.GetUnit(m_TargetClogsNo / 10, m_TargetClogsNo % 10);
				ballTargetUnit.hpNow -= BattleBallShot.GetAndResetDamage();
				BattleUiManager.ChangeTotalDamage(ballTargetUnit);
			}
			else
			{
				// A panel shot drops the ball as a lose-ball spin whose type follows the shot
				// kind.
				BattleLoseBall.Instance.HitLoseBallSpin( (isSpecialShot == true) ? Battle.LoseBallType.EMPTY_SHOT_SP : Battle.LoseBallType.EMPTY_SHOT_NR );
				if (isSpecialShot == true)
				{
					// A special shot sets the panel on the opposing team (1 - ownTeamKey, so team
					// 0 targets team 1) and plays an impact on the XZ projection, rotated to face
					// along the line from the shooter to the ball.
					BattleStageManager.SetPanelStatus(1 - ownTeamKey, BattleManager.lastThrowAssginPanel, -1, true);
					Quaternion rot = Quaternion.LookRotation(BallShow.position - ownUnit.unitPosition);
					ownUnit.PlayEffect(BattleEffectData.TYPE.IMPACT, null, BattleUtil.ProjectToXzPlane3(BallShow.position), rot);
					// 新スピリット追加処理
					BattleManager.CreatePropertyList(FightingSpiritActivateTiming.PRE_CATCH, ownUnit, true);
				}
				else
				{
					BattleManager.PlayPreservedPanelStatus();
				}
			}
		}
	}

	/// <summary>
	/// ボール表示位置の決定
	/// </summary>
	private Vector3 GetBallShowPosition()
	{
		//-------------
		// ボールの表示位置を決定する。
		//-------------
		if (BattleTime.timeScale == BattleManager.DefaultGameSpeed)
		{
			// The rate is the frames elapsed since RELEASE_BALL divided by the flight length.
			// Example: release 105, contact 125 and frame 115 give 10/20 = 0.5. CATCH_CONTACT must
			// differ from RELEASE_BALL, or the float division gives infinity or NaN. Off the
			// default game speed, currentBattleFrameSec is read instead of currentBattleFrame.
			tmpRate = (float)(BattleTime.currentBattleFrame - GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL))
				/ (GetBattleTimeFrame(Battle.FrameType.CATCH_CONTACT) - GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL));
		}
		else
		{
			tmpRate = (float)(BattleTime.currentBattleFrameSec - GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL))
				/ (GetBattleTimeFrame(Battle.FrameType.CATCH_CONTACT) - GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL));
		}
		// Vector3.Lerp clamps the rate to 0..1, so the path stops at the end point, while the arc
		// height below takes the rate unclamped.
		Vector3 showPosition = Vector3.Lerp(m_OrbitEndPtsShow[0], m_OrbitEndPtsShow[1], tmpRate);
		// At rate 0.5, a default throw lifts the ball by 0.5 * 0.5 * 3 = 0.75.
		showPosition += Vector3.up * GetThrowBallHeight(tmpRate, state);
		return showPosition;
	}
	
	/// <summary>
	/// 必殺技用
	/// ボール表示位置の決定
	/// </summary>
	private Vector3 GetBallShowPositionSpecial(BattleUnit ownUnit)
	{
		//-------------
		// ボールの表示位置を決定する。
		//-------------
		if (BattleTime.timeScale == BattleManager.DefaultGameSpeed)
		{
			// This is the same rate as in GetBallShowPosition; tmpRate is a shared field, so the
			// last call of either method sets it.
			tmpRate = (float)(BattleTime.currentBattleFrame - GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL))
				/ (GetBattleTimeFrame(Battle.FrameType.CATCH_CONTACT) - GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL));
		}
		else
		{
			tmpRate = (float)(BattleTime.currentBattleFrameSec - GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL))
				/ (GetBattleTimeFrame(Battle.FrameType.CATCH_CONTACT) - GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL));
		}
		float curveRate = tmpRate;

		BattleEffectData effectData = ownUnit.GetEffectData();

		// 各演出ごとの時間関数線に変更
		if(effectData != null && effectData.ballCurveTime != null)
		{
			// An effect's ballCurveTime remaps time to path progress; the vertical and horizontal
			// offsets below still sample the raw tmpRate.
			curveRate = effectData.ballCurveTime.Evaluate(tmpRate);
		}

		// This hand-written blend does not clamp, so a curve value above 1 or below 0 carries the
		// ball past an orbit end.
		Vector3 showPosition =	(m_OrbitEndPtsShow[0] * (1.0f - curveRate)) + (m_OrbitEndPtsShow[1] * curveRate);

		// 各演出ごとの加算値
		if (effectData != null && effectData.verticalPos != null)
		{
			showPosition += Vector3.up * effectData.verticalPos.Evaluate(tmpRate);
		}
		if (effectData != null && effectData.horizontalPos != null)
		{
			// Cross(direction, up) is horizontal and perpendicular to the start-to-end line, so
			// horizontalPos swings the ball sideways off the straight path.
			showPosition += effectData.horizontalPos.Evaluate(tmpRate) * Vector3.Cross((m_OrbitEndPtsShow[1] - m_OrbitEndPtsShow[0]).normalized, Vector3.up);
		}

		return showPosition;
	}

	/// <summary>
	/// シュートボールの高さをレートに合わせて返す
	/// </summary>
	public float GetThrowBallHeight(float _rate, Battle.BallState _state)
	{
		// The parabola rate*(1-rate) is 0 at both ends and 0.25 at rate 0.5; the factor sets the
		// peak height: 0 for normal and blocked normal shots, 0.25 for repelled passes, and 0.75
		// otherwise.
		switch(_state)
		{
			case Battle.BallState.InNShot:
			case Battle.BallState.InBlockedNShot:
				return 0.0f;
			case Battle.BallState.InRepeledPass:	// リピールで戻る場合はアーチを抑える
				return _rate * (1.0f - _rate) * 1.0f;
		}
		return _rate * (1.0f - _rate) * 3.0f;
	}

	/// <summary>
	/// モーションの切り替えタイミングチェック
	/// </summary>
	private bool CheckCatcherMotionIsPlay()
	{
		// After ResetBallThrowFrameInfo zeroes the table, this is true at any frame at or past 0.
		return ( GetBattleTimeFrame(Battle.FrameType.CATCH_START) <= BattleTime.currentBattleFrame ) ? true : false;
	}
	
	/// <summary>
	/// キャッチフレームチェック
	/// </summary>
	private bool CheckBallIsContact()
	{
		// Contact counts from the frame equal to CATCH_CONTACT onward.
		return (GetBattleTimeFrame(Battle.FrameType.CATCH_CONTACT) <= BattleTime.currentBattleFrame) ? true : false;
	}

	/// <summary>
	/// ボール投げる処理
	/// </summary>
	public static bool ThrowBall(Battle.BallState _state, int _pitcherUnitClogsNo, int _targetUnitClogsNo, int _delay)
	{
		// Each check logs and returns false without changing anything: only the current owner can
		// throw, it must hold the ball, the target must be non-negative, and the state must be one
		// of the eight Pr states.
		if (_pitcherUnitClogsNo != Instance.m_OwnerClogsNo)
		{
			BattleDebug.LogError("投げるユニットが所有権を持っていません.");
			return false;
		}
		if (Instance.m_GrabedHand == null)
		{
			BattleDebug.LogError("m_GrabedHand == null");
			return false;
		}
		if (_targetUnitClogsNo < 0)
		{
			BattleDebug.LogError("_targetUnitClogsNo: " + _targetUnitClogsNo);
			return false;
		}
		if (_state != Battle.BallState.PrNPass && _state != Battle.BallState.PrNShot
			&& _state != Battle.BallState.PrSPass && _state != Battle.BallState.PrSShot
			&& _state != Battle.BallState.PrCuttedNPass && _state != Battle.BallState.PrCuttedSPass
			&& _state != Battle.BallState.PrBlockedNShot && _state != Battle.BallState.PrBlockedSShot)
		{
			BattleDebug.LogError("_state: " + _state);
			return false;
		}

		// Only the Pr state is set here; the frames come from SetBallThrowFrameInfo, and the
		// flight starts in ReleaseBall.
		ChangeBallState(_state);	// ステートを変更
		return true;
	}

	/// <summary>
	/// ボール投げ時のフレーム情報をリセット
	/// </summary>
	public static void ResetBallThrowFrameInfo()
	{
		// Zeroing CATCH_END also disarms the throw check in Update's Possess branch, which needs a
		// value above 0.
		SetBattleTimeFrame(Battle.FrameType.THROW_START, 0);	// 投げモーションスタート
		SetBattleTimeFrame(Battle.FrameType.RELEASE_BALL, 0);	// ボール移動
		SetBattleTimeFrame(Battle.FrameType.CATCH_START, 0);	// 受けキャッチモーションスタート
		SetBattleTimeFrame(Battle.FrameType.CATCH_CONTACT, 0);	// ボール着弾
		SetBattleTimeFrame(Battle.FrameType.CATCH_END, 0);		// 待機モーションに戻る
	}

	/// <summary>
	/// ボール投げ時のエフェクト情報の作成
	/// </summary>
	public static void SetBallThrowFrameInfo(int _targetUnitClogsNo, Battle.UnitState _unitState, int _delay, int _ballAerialFrame)
	{
		Instance.m_TargetClogsNo = _targetUnitClogsNo;

		// Each line reads the frame set just before it, so the order must stay. Example: frame
		// 100, delay 5, a release frame of 10 for _unitState and 20 aerial frames give THROW_START
		// 95, RELEASE_BALL 105, CATCH_START 122, CATCH_CONTACT 125 and CATCH_END 131.
		SetBattleTimeFrame(Battle.FrameType.THROW_START, BattleTime.currentBattleFrame - _delay);	// 投げモーションスタート
		SetBattleTimeFrame(Battle.FrameType.RELEASE_BALL, GetBattleTimeFrame(Battle.FrameType.THROW_START) + BattleUtil.GetReleaseFrame(_unitState));	// ボール移動
		SetBattleTimeFrame(Battle.FrameType.CATCH_START, GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL) + _ballAerialFrame - 3);	// 受けキャッチモーションスタート
		SetBattleTimeFrame(Battle.FrameType.CATCH_CONTACT, GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL) + _ballAerialFrame);	// ボール着弾
		SetBattleTimeFrame(Battle.FrameType.CATCH_END, GetBattleTimeFrame(Battle.FrameType.CATCH_START) + 9);	// 待機モーションに戻る
	}

	/// <summary>
	/// 投げたボールの移動エフェクトのみ最初から 現在ボール投げ演出中以外使用不可
	/// </summary>
	public static void OverwriteBallThrowFrameInfo()
	{
		// Keeps the flight length and restarts the flight from the current frame, leaving
		// THROW_START unchanged. Example: release 105 and contact 125 give 20; at frame 110 the
		// new values are 110, 127, 130 and 136.
		int ballAerialFrame = GetBattleTimeFrame(Battle.FrameType.CATCH_CONTACT)
			- GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL);
		SetBattleTimeFrame(Battle.FrameType.RELEASE_BALL, BattleTime.currentBattleFrame);
		SetBattleTimeFrame(Battle.FrameType.CATCH_START, GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL) + ballAerialFrame - 3);
		SetBattleTimeFrame(Battle.FrameType.CATCH_CONTACT, GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL) + ballAerialFrame);
		SetBattleTimeFrame(Battle.FrameType.CATCH_END, GetBattleTimeFrame(Battle.FrameType.CATCH_START) + 9);
	}

	/// <summary>
	/// 投げたボールを離して、移動開始させる
	/// _delay ... ボールをリリースするまでのフレーム数
	/// </summary>
	public static void ReleaseBall(int _delay)
	{
		// Clearing the hand ends hand-following; the In states set below position the ball from
		// the orbit instead.
		Instance.m_GrabedHand = null;
		BattleUnit ownUnit = BattleManager.GetUnit(Instance.m_OwnerClogsNo / 10, Instance.m_OwnerClogsNo % 10);

		// Target 17 is treated as no unit; the orbit then ends 0.15 above the opposing team's
		// panel at lastThrowAssginPanel.
		BattleUnit targetUnit = (Instance.m_TargetClogsNo == 17 ) ? null : BattleManager.GetUnit(Instance.m_TargetClogsNo / 10, Instance.m_TargetClogsNo % 10);
		if (ownUnit.removed || (targetUnit != null && targetUnit.removed))
		{
			BattleDebug.LogError("除外されたユニットが投げるorターゲット" + ownUnit.removed + " : " + (targetUnit != null && targetUnit.removed));
		}
		// Both orbit ends are fixed here, so hands that move during the flight do not change the
		// path.
		Instance.m_OrbitEndPtsShow[0] = ownUnit.ballGrabTf.position;
		Instance.m_OrbitEndPtsShow[1] = (Instance.m_TargetClogsNo == 17) ? BattleStageManager.GetBattlePanelWorldPosition((1 - ownUnit.M_TeamKey), BattleManager.lastThrowAssginPanel) + 0.15f * Vector3.up : targetUnit.ballGrabTf.position;

		ownUnit.ClosePlayEffect(BattleEffectData.TYPE.MOTION);
		ownUnit.PlayEffect(BattleEffectData.TYPE.ATTACK_1, ownUnit, Vector3.zero, Instance.m_OrbitEndPtsShow[1], true);

		// Each Pr state maps to its In counterpart. Only normal and special passes and shots also
		// play sounds or build the spirit property lists, and a special shot with an OFF_HAND
		// effect hides the ball until CheckShotBehavior shows it at contact.
		switch (Instance.m_State)
		{
			case Battle.BallState.PrNPass:
				ChangeBallState(Battle.BallState.InNPass);
				ElveVia.SEPlayer.PlayOneShot("se_014_battle_throw");
				ElveVia.SEPlayer.PlayOneShot((int)Time.time % 2 == 1 ? "se_015_battle_flyngball1" : "se_015_battle_flyngball1");
				// 新スピリット追加処理
				BattleManager.CreatePropertyList(FightingSpiritActivateTiming.PRE_PASS, null, true);
				break;
			case Battle.BallState.PrNShot:
				ChangeBallState(Battle.BallState.InNShot);
				ElveVia.SEPlayer.PlayOneShot("se_014_battle_throw");
				ElveVia.SEPlayer.PlayOneShot("se_016_battle_flyngball2");
				// 新スピリット追加処理
				BattleManager.CreatePropertyList(FightingSpiritActivateTiming.PRE_SHOT, null, true);
				break;
			case Battle.BallState.PrSPass:
				ChangeBallState(Battle.BallState.InSPass);
				// 新スピリット追加処理
				BattleManager.CreatePropertyList(FightingSpiritActivateTiming.PRE_PASS, null, true);
				break;
			case Battle.BallState.PrSShot:
				ChangeBallState(Battle.BallState.InSShot);
				BattleEffectData ownEffectData = ownUnit.GetEffectData();
				if (ownEffectData != null && ownEffectData.ballViewType == BattleEffectData.BALL_VIEW_TYPE.OFF_HAND)
				{
					RendererEnable(false);
				}
				// 新スピリット追加処理
				BattleManager.CreatePropertyList(FightingSpiritActivateTiming.PRE_SHOT, ownUnit, true);
				break;
			case Battle.BallState.PrCuttedNPass:
				ChangeBallState(Battle.BallState.InCuttedNPass);
				break;
			case Battle.BallState.PrCuttedSPass:
				ChangeBallState(Battle.BallState.InCuttedSPass);
				break;
			case Battle.BallState.PrBlockedNShot:
				ChangeBallState(Battle.BallState.InBlockedNShot);
				break;
			case Battle.BallState.PrBlockedSShot:
				ChangeBallState(Battle.BallState.InBlockedSShot);
				break;
			default:
				BattleDebug.LogError("不適切なStateです:" + Instance.m_State);
				break;
		}
	}

	/// <summary>
	/// ボール所有者決定
	/// </summary>
	public static void SetBattleStartBallOwnerShip(int _unitClogsNo)
	{
		// Sets the owner directly, without the grab hand, ring or state changes that
		// ChangeOwnership makes.
		Instance.m_OwnerClogsNo = _unitClogsNo;
	}

	/// <summary>
	/// ボール所有者変更
	/// </summary>
	public static bool ChangeOwnership(int _unitClogsNo, bool _isGrab)
	{
		BattleUnit battleUnit;
		// 一つ前の所有権があったユニットのstateを一度更新しておく
		battleUnit = BattleManager.GetUnit(Instance.m_OwnerClogsNo / 10, Instance.m_OwnerClogsNo % 10);
		Instance.m_OwnerClogsNo = _unitClogsNo;
		battleUnit.hpNow = battleUnit.hpNow;

		battleUnit = BattleManager.GetUnit(Instance.m_OwnerClogsNo / 10, Instance.m_OwnerClogsNo % 10);
		battleUnit.hpNow = battleUnit.hpNow;

		// A removed unit only logs; ownership still moves to it.
		if (battleUnit.removed)
		{
			BattleDebug.LogError("バトルから除外されたユニットにボール所有権が渡りました.");
		}
		
		// Update follows this hand in Possess and the Pr states, and the owner ring is moved to
		// the unit.
		Instance.m_GrabedHand = battleUnit.ballGrabTf;
		Instance.m_BallOwnerMark.SetTarget(battleUnit.unitPosTf);

		if (_isGrab == true)
		{
			ChangeBallState(Battle.BallState.Possess);
		}

		return true;
	}

	/// <summary>
	/// ボールマーカー描写OnOff
	/// </summary>
	public static void SetBallOwnerRingEnable(bool enable)
	{
		Instance.m_BallOwnerMark.SetEnable(enable);
	}

	/// <summary>
	/// ボールの状態変更
	/// </summary>
	static public void ChangeBallState(Battle.BallState _state)
	{
		// The state is stored even when the switch reaches default, so an unexpected state is
		// logged but still applied. The listed states only decide the trail, and SetTrailEnabled
		// ignores that while the ball is hidden.
		switch (_state)
		{
			case Battle.BallState.Null:
				break;

			case Battle.BallState.Possess:
			case Battle.BallState.CatchPossesRage:
			case Battle.BallState.RecievePossesRage:
				SetTrailEnabled(false);
				if (Instance.m_GrabedHand == null)
				{
					BattleDebug.LogError("m_GrabedHand == null");
				}
				break;

			case Battle.BallState.PrNPass:
			case Battle.BallState.PrSPass:
			case Battle.BallState.PrNShot:
			case Battle.BallState.PrSShot:
			case Battle.BallState.PrCuttedNPass:
			case Battle.BallState.PrCuttedSPass:
			case Battle.BallState.PrBlockedNShot:
			case Battle.BallState.PrBlockedSShot:
			case Battle.BallState.InTeleporting:
			case Battle.BallState.RecieveAerial:
			case Battle.BallState.SpinGround:
				SetTrailEnabled(false);
				break;

			case Battle.BallState.InNPass:
			case Battle.BallState.InSPass:
			case Battle.BallState.InNShot:
			case Battle.BallState.InSShot:
			case Battle.BallState.InCuttedNPass:
			case Battle.BallState.InCuttedSPass:
			case Battle.BallState.InRepeledPass:
			case Battle.BallState.InBlockedNShot:
			case Battle.BallState.InBlockedSShot:
			case Battle.BallState.HitBallFalling:
			case Battle.BallState.InBounding:
			case Battle.BallState.LastBounding:
			case Battle.BallState.SpinAerial:
			case Battle.BallState.SpinPass:
			case Battle.BallState.SpinCatched:
				SetTrailEnabled(true);
				break;

			default:
				BattleDebug.LogError("_state: " + _state);
				break;
		}

		Instance.m_State = _state;
	}

	/// <summary>
	/// カット、リピール用のボールの軌道
	/// </summary>
	public static void SetRepelPassCutBallOrbit()
	{
		BattleManager.BallTransitionClose();

		int nearestClogsNo = 11;	// 最近 クロス番号
		int delayFrame = 0;			// アーチフレーム
		// The defaults 11 and 0 remain if GetRepelBallOrbitInfo leaves the refs unchanged.
		Instance.m_Collision.GetRepelBallOrbitInfo(Instance.m_BallShow.position, ref nearestClogsNo, ref delayFrame);

		// The new flight starts where the ball is now and ends at the chosen unit's hand, using
		// the Pass1 release frame and a delay of 5 for the timeline.
		Instance.m_OrbitEndPtsShow[0] = Instance.m_BallShow.position;	// ボールの軌道開始位置
		Instance.m_OrbitEndPtsShow[1] = BattleManager.GetUnit( nearestClogsNo / 10, nearestClogsNo % 10 ).ballGrabTf.position;

		// 投げフレーム初期化と、キャッチモーションのタイミング決定
		SetBallThrowFrameInfo(nearestClogsNo, Battle.UnitState.Pass1, 5, delayFrame);
		Instance.m_AlreadyPlayCatchMotion = false;	// モーションタイミングの未設定判定
		ChangeBallState(Battle.BallState.InRepeledPass);	// 移動状態のみセット
	}

	/// <summary>
	/// 現在ボールから最も近いユニットのクロス番号取得
	/// _excptUnitClogsList: 例外させたいクロス番号リスト
	/// </summary>
	public static int GetCloseUnitClogsNo(int[] _excptUnitClogsList)
	{
		// Only units within 100 of the ball on the XZ plane can win; if every unit is excluded,
		// removed or farther away, 0 is returned. On ties the earlier unit stays, with team 0
		// before team 1 and lower slots first.
		int closeUnitClogsNo = 0;	// 最もボールに近いユニットのクロス番号の初期化
		float closeDistance = 100.0f;	// 最もボールに近かったユニットの位置

		float unitToBallDistance = 100.0f;
		Vector2 ballProjectVec2 = BattleUtil.ProjectToXzPlane( BallShow.position );
		for (int teamKey = 0; teamKey < 2; ++teamKey)
		{
			for (int j = 0; j < 6; ++j)
			{
				// A non-negative result from ArrayContain is treated as the number being in the
				// exclusion list.
				if (0 <= BattleUtil.ArrayContain(teamKey * 10 + j, _excptUnitClogsList))
				{
					continue;
				}

				BattleUnit battleUnit = BattleManager.GetUnit(teamKey, j);
				if (battleUnit.removed)
				{
					continue;
				}

				// ボールに近いユニットを判定
				unitToBallDistance = Vector2.Distance(BattleUtil.ProjectToXzPlane(battleUnit.unitPosition), ballProjectVec2);
				if (unitToBallDistance < closeDistance)
				{
					closeUnitClogsNo = teamKey * 10 + j;
					closeDistance = unitToBallDistance;
				}
			}
		}
		return closeUnitClogsNo;
	}

	//----------------------------------------------------------------
	// アクセサ
	//----------------------------------------------------------------
	/// <summary>
	/// 引数ユニットのクロス番号が現在所有権あるクロス番号かのチェック
	/// </summary>
	public static bool IsBallOwner(int _unitClogsNo)
	{
		return (Instance.m_OwnerClogsNo == _unitClogsNo) ? true : false;
	}
}
