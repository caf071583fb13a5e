/*
 * Resolves a thrown ball into a hit or catch and plays out the result, in two modes: a
 * single-target shot and an area shot that fills a per-panel result table. For a single target,
 * SetShotInfo rolls the result and works out damage, curb state and the knockback target into
 * instance fields, then updates battle records. CheckAndPlayPreMotion and
 * CheckAndPlayContactMotion replay those fields as motions, effects and sound. GetAndResetDamage
 * hands out the damage, and both it and ResetResult must run before SetShotInfo accepts the next
 * shot. For an area shot, SetAreaAttackInfo fills m_ResultInfo either as a forecast that only
 * touches UI or as a committed shot; CheckAndPlayPreMotionArea and CheckAndPlayContactMotionArea
 * then play it and subtract HP. Both modes store the last pitcher, target and result per team,
 * which other code reads through the static properties.
 */
using System.Collections;
using ElveVia;
using Battle;
using Cosmicball;
using System.Collections.Generic;

//======================================================================
//        ボールショット
//======================================================================
public class BattleBallShot : ElveVia.CMNBehaviour<BattleBallShot>
{
	// ボールショットクラス
	//----------------------------------------------------------------------
	//					シュートのチェック結果
	public Battle.ShotResult m_ShotResult;
	/// <summary>
	/// Home panel code of the pitcher of the latest area shot. SetAreaAttackInfo stores it and uses
	/// it to choose the range shape; ResetResult does not clear it.
	/// </summary>
	private int m_PitcherHomePanelClogsNo = 0;


	// スキルでショットの対象決定する時使用
	private int m_Pitcher;
	/// <summary>
	/// Pitcher and catcher are held as combined codes, with team = code / CLOGS_NO_MAX_UNIT_NO and
	/// unit = code % CLOGS_NO_MAX_UNIT_NO. A value of -1 means none, which is what ResetResult
	/// writes and what SetShotInfo requires before it runs.
	/// </summary>
	private int m_Catcher;
	/// <summary>
	/// Knockback distance of the single-target shot. It is -1 after reset, set by SetShotInfo, and
	/// may then be rewritten by SetPanelBackInfo to the distance actually walked.
	/// </summary>
	private float m_MoveValue;
	/// <summary>
	/// Frame count of the knockback move, derived from the distance to m_knockBackClosePosion. It
	/// is -1 after reset.
	/// </summary>
	private int m_MoveFrame;
	/// <summary>
	/// Damage of the single-target shot. Only GetAndResetDamage sets it back to 0, and SetShotInfo
	/// refuses to run while it is nonzero.
	/// </summary>
	private int m_Damage;
	private Battle.CurbType m_CurbType;
	/// <summary>
	/// Unit number (x) and damage (y) of the biggest single damage dealt by the player's team so
	/// far. It is updated with &lt;=, so a tie moves the record to the newer pitcher.
	/// </summary>
	public static Vector2i myTeamMaxDamageInfo
	{
		get { return Instance.m_MyTeamMaxDamageInfo; }
	}
	public static Battle.ShotResult M_ShotResult
	{
		get { return Instance.m_ShotResult; }
	}
	/// <summary>
	/// World position of the catcher's ball-grab transform at the moment SetShotInfo ran.
	/// </summary>
	private UnityEngine.Vector3 m_ContactPos;
	private float m_PanelBackDist;
	/// <summary>
	/// Panel the catcher ends on after knockback, 0 after reset. It is paired with the field below,
	/// which holds the target position of the move.
	/// </summary>
	private int m_knockBackClosePanelNo = 0;
	private UnityEngine.Vector3 m_knockBackClosePosion = UnityEngine.Vector3.zero;
	private Vector2i m_MyTeamMaxDamageInfo = new Vector2i();	// 味方の中の自身以外の最大ダメージユニットの番号と値
	private bool m_IsSpecialShot = false;						// 必殺技によるボールショットか(落下グラフィックの生成タイミングを変えるために使用)

	//======================================================================
	//					範囲攻撃用
	//----------------------------------------------------------------------

	//パネル状態
	private class ShotResultInfo
	{
		/// <summary>
		/// Panel takes part in the current area shot. This is set for the center panel and, unless
		/// the center was caught, for every panel the range table flags.
		/// </summary>
		public bool m_Valid = false;
		/// <summary>
		/// Marks the panel the shot was aimed at. CheckAndPlayContactMotionArea finds the center by
		/// scanning for this flag.
		/// </summary>
		public bool m_IsCenter = false;
		/// <summary>
		/// Set by SetAttackRangeInfo from the range table's in_range flags and read by IsInRange.
		/// </summary>
		public bool m_InRange = false;
		/// <summary>
		/// Unit struck on this panel. It is null for the center when the shot has no target
		/// (IS_AERIAL), and null on in-range panels where no enemy infielder stands.
		/// </summary>
		public BattleUnit m_Unit;
		/// <summary>
		/// Percent chance to hit. The center's comes from GetHitProb; surrounding panels scale it
		/// by that panel's rate_hit.
		/// </summary>
		public int m_HitProb = 0;
		public int m_Damage = 0;
		public Battle.ShotResult m_ShotResult = Battle.ShotResult.NONE;
		public float m_MoveValue = 0.0f;
		/// <summary>
		/// Only ever reset to 0 in this class. CheckAndPlayContactMotionArea calls SetStatus for a
		/// valid panel whose value is -1.
		/// </summary>
		public int m_PanelStatus = 0;
		public int m_MoveFrame = 0;
		public int m_knockBackClosePanelNo = 0;
		public UnityEngine.Vector3 m_knockBackClosePosion = UnityEngine.Vector3.zero;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Reset()
		{
			// Returns every field to its default so nothing from a previous shot carries into the
			// next. ResetResultInfo calls this for panels 1 to MAX_FIELD_PANEL at the start of
			// each area shot.
			m_Valid = false;
			m_IsCenter = false;
			m_InRange = false;
			m_Unit = null;
			m_HitProb = 0;
			m_Damage = 0;
			m_ShotResult = Battle.ShotResult.NONE;
			m_MoveValue = 0.0f;
			m_PanelStatus = 0;
			m_MoveFrame = 0;
			m_knockBackClosePanelNo = 0;
			m_knockBackClosePosion = UnityEngine.Vector3.zero;
		}
	}
	/// 最後にショットをうったやつ
	private int[] m_OldPitcher;
	/// 最後にショットで狙ったやつ
	private int[] m_OldCatcher;
	/// ショットの結果
	private Battle.ShotResult[] m_OldShotResult;
	/// 最後にショットで反撃したユニット
	private int[] m_OldHitPitcher;
	/// 最後にショットで反撃されたユニット
	private int[] m_OldHitCatcher;

	/// <summary>パネル状態</summary>
	private ShotResultInfo[] m_ResultInfo;

	/// <summary>
	/// Combined code of the latest pitcher, -1 after ResetResult. SetAreaAttackInfo also writes it.
	/// </summary>
	public static int pitcherNo { get { return Instance.m_Pitcher; } }

	public static int catcherNo { get { return Instance.m_Catcher; } }

	public static int pitcherHomePanelClogsNo { get { return Instance.m_PitcherHomePanelClogsNo; } }

	/// <summary>
	/// 最後にショットをうったやつの番号（範囲攻撃で使用）
	/// （[0]は自陣、[1]は敵陣）
	/// </summary>
	public static int[] oldPitcherNo { get { return Instance.m_OldPitcher; } }

	/// <summary>
	/// 最後にショットで狙ったそいつの番号（技の処理で使用）
	/// （[0]は自陣、[1]は敵陣）
	/// </summary>
	public static int[] oldCatcherNo { get { return Instance.m_OldCatcher; } }

	/// <summary>
	/// ショットの結果
	/// （[0]は自陣、[1]は敵陣）
	/// </summary>
	public static Battle.ShotResult[] oldShotResult { get { return Instance.m_OldShotResult; } }

	/// <summary>
	/// 最後にショットで反撃したユニットの番号（技の処理で使用）
	/// （[0]は自陣、[1]は敵陣）
	/// </summary>
	public static int[] oldHitPitcherNo { get { return Instance.m_OldHitPitcher; } }

	/// <summary>
	/// 最後にショットで反撃されたユニットの番号（技の処理で使用）
	/// （[0]は自陣、[1]は敵陣）
	/// </summary>
	public static int[] oldHitCatcherNo { get { return Instance.m_OldHitCatcher; } }

	/// <summary>
	/// 攻撃範囲内のパネルか
	/// </summary>
	public static bool IsInRange(int panelNo)
	{
		// Indexes m_ResultInfo directly, so panelNo must be 1 to MAX_FIELD_PANEL. Slot 0 holds no
		// object and would throw a NullReferenceException.
		return Instance.m_ResultInfo[panelNo].m_InRange;
	}

	public static float panelBackDist
	{
		get { return Instance.m_PanelBackDist; }
		set { Instance.m_PanelBackDist = value; }
	}

	void Start()
	{
		m_MyTeamMaxDamageInfo = new Vector2i();

		// The table is 1-based. Slot 0 is left null, and every loop over it runs from 1 to
		// MAX_FIELD_PANEL inclusive.
		m_ResultInfo = new ShotResultInfo[BattleConst.MAX_FIELD_PANEL + 1];

		for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
		{
			m_ResultInfo[i] = new ShotResultInfo();
		}
		// Puts the single-shot fields into the state SetShotInfo demands; m_Damage already starts
		// at 0 as a field default.
		ResetResult();

		// History arrays are indexed by team key, and -1 or NONE means that team has not shot yet.
		// Only elements 0 and 1 are given those start values.
		m_OldPitcher = new int[BattleConst.NUM_TEAM];
		m_OldPitcher[0] = m_OldPitcher[1] = -1;
		m_OldCatcher = new int[BattleConst.NUM_TEAM];
		m_OldCatcher[0] = m_OldCatcher[1] = -1;
		m_OldShotResult = new Battle.ShotResult[BattleConst.NUM_TEAM];
		m_OldShotResult[0] = m_OldShotResult[1] = Battle.ShotResult.NONE;
		m_OldHitPitcher = new int[BattleConst.NUM_TEAM];
		m_OldHitPitcher[0] = m_OldHitPitcher[1] = -1;
		m_OldHitCatcher = new int[BattleConst.NUM_TEAM];
		m_OldHitCatcher[0] = m_OldHitCatcher[1] = -1;
	}

	public static void ResetResult()
	{
		// Restores the values the SetShotInfo guard checks for. m_Damage is not cleared here, so
		// GetAndResetDamage must also run before the next shot. m_IsSpecialShot and
		// m_PitcherHomePanelClogsNo keep their values.
		Instance.m_ShotResult = Battle.ShotResult.NONE;
		Instance.m_Pitcher = -1;
		Instance.m_Catcher = -1;
		Instance.m_MoveFrame = -1;
		Instance.m_MoveValue = -1;
		Instance.m_CurbType = Battle.CurbType.NONE;
		Instance.m_ContactPos = UnityEngine.Vector3.zero;
		Instance.m_knockBackClosePanelNo = 0;
		Instance.m_knockBackClosePosion = UnityEngine.Vector3.zero;
	}

	/// <summary>
	/// シュートの結果を設定
	/// </summary>
	/// <param name="_delay">遅延時間</param>
	/// <returns>シュートの種類</returns>
	public static Battle.ShotResult SetShotInfo(int _pitcherUnitClogsNo, int _catcherUnitClogsNo, int _delay, int _blockPanelNo, bool _isSpecialShot)
	{
		// Runs only if every single-shot field still holds its reset value, which forces
		// ResetResult and GetAndResetDamage to run between shots. On failure it logs and returns
		// NONE without changing any state.
		if (Instance.m_ShotResult != Battle.ShotResult.NONE || Instance.m_Pitcher != -1 || Instance.m_Catcher != -1 || Instance.m_MoveFrame != -1 || Instance.m_MoveValue != -1 || Instance.m_Damage != 0 || Instance.m_CurbType != Battle.CurbType.NONE || Instance.m_ContactPos != UnityEngine.Vector3.zero || Instance.m_knockBackClosePanelNo != 0 || Instance.m_knockBackClosePosion != UnityEngine.Vector3.zero)
		{
			BattleDebug.LogError("SetShotInfo:初期化されていません.");

			return ShotResult.NONE;
		}

		// グローバル変数に値を保持しておく
		Instance.m_IsSpecialShot = _isSpecialShot;

		Instance.m_Pitcher = _pitcherUnitClogsNo;
		Instance.m_Catcher = _catcherUnitClogsNo;
		// Splits each combined code into team and unit number to fetch the two units.
		BattleUnit tmpPitcher = BattleManager.GetUnit(Instance.m_Pitcher / BattleConst.CLOGS_NO_MAX_UNIT_NO, Instance.m_Pitcher % BattleConst.CLOGS_NO_MAX_UNIT_NO);
		BattleUnit tmpCatcher = BattleManager.GetUnit(Instance.m_Catcher / BattleConst.CLOGS_NO_MAX_UNIT_NO, Instance.m_Catcher % BattleConst.CLOGS_NO_MAX_UNIT_NO);

		// A removed unit or an already curbed catcher is only logged; the shot still goes ahead.
		if (tmpPitcher.removed || tmpCatcher.removed)
		{
			BattleDebug.LogError("除外されたユニットが選択されています");
		}
		if (tmpCatcher.curbType != Battle.CurbType.NONE)
		{
			BattleDebug.LogError("tmpCatcher.curbType: " + tmpCatcher.curbType);
		}

		// CheckShot picks hit or catch, counting the pass bonus, and GetShotDamage prices the shot
		// for that result before the instant-death roll below.
		Instance.m_ShotResult = BattleUtil.CheckShot(tmpPitcher, tmpCatcher, BattleBall.addedHitProbByPass);
		Instance.m_Damage = BattleUtil.GetShotDamage(tmpPitcher, tmpCatcher, Instance.m_ShotResult);

		// 確殺技が発動したら必ずヒットにする
		int instantDeathProb = BattleManager.GetPropertyParam(SkillParamType.INSTANT_DEATH, tmpCatcher).param1;

		// The catcher's INSTANT_DEATH param1 acts as a percent. For example, 30 forces a hit
		// whenever the random value comes out below 30.
		if (instantDeathProb > BattleUtil.GetRandomValue(0, 100)) 
		{
			Instance.m_ShotResult = Battle.ShotResult.IS_HIT;
		}

		if (Instance.m_ShotResult == Battle.ShotResult.IS_HIT)
		{
			// Remaining HP fraction after the hit, floored at 0. For example, hpNow 300, damage
			// 500 and hpMax 1000 give max(0, -200) / 1000 = 0. GetCurbType maps that fraction to
			// the catcher's curb state.
			float restHpRate = (float)UnityEngine.Mathf.Max(0, tmpCatcher.hpNow - Instance.m_Damage) / (float)tmpCatcher.hpMax;
			tmpCatcher.SetCurbType(BattleUtil.GetCurbType(restHpRate));
			// 外野の11番パネルからの攻撃でHPが0になったら上方向へ飛ばす(UPPER_DIRECTION)
			if (restHpRate <= 0.0f && !tmpPitcher.infield && tmpPitcher.M_HomePanel == 11)
			{
				// An outfield pitcher on home panel 11 that empties the catcher's HP overrides the
				// curb type. CheckAndPlayContactMotion then calls CurbDirection instead of booking
				// the usual knockback.
				tmpCatcher.SetCurbType(Battle.CurbType.UPPER_DIRECTION);
			}
		}

		// Builds the property list for the PRE_CATCH or PRE_HIT timing. The pitcher is passed only
		// while the ball is in the InSShot state and null otherwise; any other result is only
		// logged.
		switch (Instance.m_ShotResult)
		{
			case Battle.ShotResult.IS_CATCH:
				BattleUnit catchActivatePitcherOrNull = null;
				if (BattleBall.state == Battle.BallState.InSShot)	// スキルの投球中でない場合は攻撃時発動の戦姫花は発動しない
				{
					catchActivatePitcherOrNull = tmpPitcher;
				}

				// 攻撃時発動の戦姫花を作成
				BattleManager.CreatePropertyList(Battle.FightingSpiritActivateTiming.PRE_CATCH, catchActivatePitcherOrNull);
				break;
			case Battle.ShotResult.IS_HIT:
				BattleUnit hitActivatePitcherOrNull = null;
				if (BattleBall.state == Battle.BallState.InSShot)	// スキルの投球中でない場合は攻撃時発動の戦姫花は発動しない
				{
					hitActivatePitcherOrNull = tmpPitcher;
				}

				// 攻撃時発動の戦姫花を作成
				BattleManager.CreatePropertyList(Battle.FightingSpiritActivateTiming.PRE_HIT, hitActivatePitcherOrNull);
				break;
			default:
				BattleDebug.LogError("Invallid ShotResult: " + Instance.m_ShotResult);
				break;
		}

		// A curbed catcher is always pushed the battle panel distance. Otherwise the push depends on
		// the damage.
		switch (tmpCatcher.curbType)
		{
			// curbType here already reflects the SetCurbType calls above, so a hit that curbs the
			// catcher takes the fixed distance.
			case Battle.CurbType.NONE:
				{
					// ダメージを受けた結果、バックする距離をチェック
					Instance.m_MoveValue = BattleUtil.GetPanelBackDistanse(tmpPitcher, tmpCatcher, Instance.m_Damage);
					break;
				}
			default:
				{
					Instance.m_MoveValue = BattleConst.BATTLE_PANEL_DISTANCE;
					break;
				}
		}

		// 自軍がキャッチした時の記録
		if (Instance.m_ShotResult == Battle.ShotResult.IS_CATCH
			&& tmpCatcher.M_TeamKey == BattleConst.player_team_key)
		{
			// Catches by the player's team are counted as SHOT_CATCH records.
			RuntimeData.AddBattleRecord((int)RuntimeData.BATTLE_RECORD.SHOT_CATCH);
		}

		// ノックバック先の情報
		if (tmpCatcher.curbType == Battle.CurbType.NONE)
		{
			// For an uncurbed catcher, SetPanelBackInfo starts from the home panel and may rewrite
			// m_MoveValue to the distance it could really walk. Everything after this reads the
			// adjusted value.
			Instance.SetPanelBackInfo(ref Instance.m_knockBackClosePanelNo, ref Instance.m_knockBackClosePosion, ref Instance.m_MoveValue, tmpCatcher, Instance.m_ShotResult);
		}
		else
		{
			// A curbed catcher keeps its home panel. Its target is the battle panel distance straight
			// away from the pitcher on the XZ plane.
			Instance.m_knockBackClosePanelNo = tmpCatcher.M_HomePanel;
			// For example, with the catcher at (3,0,4) and the pitcher at (3,2,0), the XZ
			// projection (0,0,4) normalises to (0,0,1). The target is therefore one panel distance
			// further along +Z.
			Instance.m_knockBackClosePosion = tmpCatcher.unitPosition + BattleUtil.ProjectToXzPlane3(tmpCatcher.unitPosition - tmpPitcher.unitPosition).normalized * BattleConst.BATTLE_PANEL_DISTANCE;
		}

		// 相手をバックさせた時
		if (tmpCatcher.M_TeamKey == BattleConst.enemy_team_key && tmpCatcher.curbType == Battle.CurbType.NONE && BattleConst.BATTLE_PANEL_DISTANCE * 0.1f <= Instance.m_MoveValue)
		{
			// Counts a knockback on an enemy when the adjusted m_MoveValue reaches at least a
			// tenth of a panel distance.
			RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.OPPONENT_CURB_RATE]++;
		}

		// The frame count depends on the straight-line distance from the catcher to the knockback
		// target and on the result.
		Instance.m_MoveFrame = BattleUtil.GetShotResultmoveFrame((tmpCatcher.unitPosition - Instance.m_knockBackClosePosion).magnitude, Instance.m_ShotResult);

		Instance.m_ContactPos = tmpCatcher.ballGrabTf.position;

		// カースを当てられた時
		if (tmpPitcher.M_TeamKey == BattleConst.enemy_team_key && tmpCatcher.curbType != Battle.CurbType.NONE)
		{
			// Counts enemy shots that left a player unit curbed.
			RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.CURB_RATE]++;
		}

		// ラストカース発生時
		if (tmpPitcher.M_TeamKey == BattleConst.player_team_key && tmpCatcher.curbType != Battle.CurbType.NONE)
		{
			// Counts enemy units that are not removed, stand in the infield and are not the
			// catcher, so 0 means this curb took the last one. If the pitcher is then in special
			// state with a PRE_SHOT-timed special skill, the last-skill flags are set.
			int _count = 0;
			BattleUnit[] _enemy = BattleManager.GetUnitList(BattleConst.enemy_team_key);
			for (int i = 0; i < BattleConst.NUM_TEAM_UNIT; i++)
			{
				if (_enemy[i].removed) continue;
				if (_enemy[i].infield && tmpCatcher.M_UnitNo != i)
				{
					_count++;
				}
			}
			RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.IS_LAST_CURB] = _count;
			if (_count == 0 && tmpPitcher.isSpecial)
			{
				if (BattleSpecialSkill.GetSkillData(tmpPitcher.specialSkillId, tmpPitcher.specialSkillLevel[0]).activate_timing == (int)Battle.FightingSpiritActivateTiming.PRE_SHOT)
				{
					RuntimeData.BattleStageMissionInfo[3] = 1;
					RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.IS_LASTCURB_LASTSKILL] = 1;
				}
			}
			RuntimeData.AddBattleRecord((int)RuntimeData.BATTLE_RECORD.SHOT_CURB);
			// The pitcher's item id is appended to the curb list, and its per-unit curb counter
			// goes up by one.
			RuntimeData.BattleCurbOpUnitId.Add(tmpPitcher.unitParam.item_id);
			RuntimeData.BattleCurbCountList[tmpPitcher.M_UnitNo] += 1;
		}
		// 成否でAPを加算
		switch (Instance.m_ShotResult)
		{
			// Activity points go to the player unit that caught (SAVE), or to the player unit that
			// hit (HIT, plus CURB when the hit curbed).
			case Battle.ShotResult.IS_CATCH:
				// キャッチ時
				if (tmpCatcher.M_TeamKey == BattleConst.player_team_key)
				{
					RuntimeData.AddActivityPoint(tmpCatcher.M_UnitNo, (int)RuntimeData.BATTLE_ACTIVITYPOINT.SAVE);
				}
				break;
			case Battle.ShotResult.IS_HIT:
				// ヒット時
				if (tmpPitcher.M_TeamKey == BattleConst.player_team_key)
				{
					RuntimeData.AddActivityPoint(tmpPitcher.M_UnitNo, (int)RuntimeData.BATTLE_ACTIVITYPOINT.HIT);
					if (tmpCatcher.curbType != Battle.CurbType.NONE)
					{
						RuntimeData.AddActivityPoint(tmpPitcher.M_UnitNo, (int)RuntimeData.BATTLE_ACTIVITYPOINT.CURB);
					}
				}
				break;
		}


		// BattleStageMissionInfo[5] keeps the largest single damage the player's team has dealt.
		if (RuntimeData.BattleStageMissionInfo[5] < Instance.m_Damage && tmpPitcher.M_TeamKey == BattleConst.player_team_key)
		{
			RuntimeData.BattleStageMissionInfo[5] = Instance.m_Damage;
		}
		// Ties replace the record, so the most recent pitcher with equal damage is stored.
		if (tmpPitcher.M_TeamKey == BattleConst.player_team_key
			&& Instance.m_MyTeamMaxDamageInfo.y <= Instance.m_Damage)
		{
			Instance.m_MyTeamMaxDamageInfo.x = tmpPitcher.M_UnitNo;
			Instance.m_MyTeamMaxDamageInfo.y = Instance.m_Damage;
		}
		// Damage adds to DAMAGE when an enemy was targeted and to TAKED_DAMAGE otherwise, whether
		// the shot hit or was caught.
		if (tmpCatcher.M_TeamKey == BattleConst.enemy_team_key)
		{
			RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.DAMAGE] += Instance.m_Damage;
		}
		else
		{
			RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.TAKED_DAMAGE] += Instance.m_Damage;
		}

		// 逆ワンパンチェック
		if (tmpCatcher.M_TeamKey == BattleConst.enemy_team_key && Instance.m_ShotResult != Battle.ShotResult.IS_HIT)
		{
			// Resets the ONE_PUNCH_REV counter to 0 when an enemy target was not hit, and
			// ONE_CATCH_REV when a player target did not catch.
			RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.ONE_PUNCH_REV] = 0;
		}
		if (tmpCatcher.M_TeamKey == BattleConst.player_team_key && Instance.m_ShotResult != Battle.ShotResult.IS_CATCH)
		{
			RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.ONE_CATCH_REV] = 0;
		}

		BattleManager.BallTransitionClose();


		// ショット相手を更新
		if (Instance.m_ShotResult == Battle.ShotResult.IS_HIT)
		{
			// Only the unit part of each code is stored, indexed by the pitcher's team. The hit
			// pair changes on hits only; the last pitcher, target and result change on every shot.
			Instance.m_OldHitPitcher[tmpPitcher.M_TeamKey] = Instance.m_Pitcher % BattleConst.CLOGS_NO_MAX_UNIT_NO;
			Instance.m_OldHitCatcher[tmpPitcher.M_TeamKey] = Instance.m_Catcher % BattleConst.CLOGS_NO_MAX_UNIT_NO;
		}
		Instance.m_OldPitcher[tmpPitcher.M_TeamKey] = Instance.m_Pitcher % BattleConst.CLOGS_NO_MAX_UNIT_NO;
		Instance.m_OldCatcher[tmpPitcher.M_TeamKey] = Instance.m_Catcher % BattleConst.CLOGS_NO_MAX_UNIT_NO;
		// ショットの結果を記憶
		Instance.m_OldShotResult[tmpPitcher.M_TeamKey] = Instance.m_ShotResult;

		return Instance.m_ShotResult;
	}

	/// <summary>
	/// パネルバック情報を設定
	/// </summary>
	private void SetPanelBackInfo(ref int _knockBackClosePanelNo, ref UnityEngine.Vector3 _knockBackClosePosion, ref float _moveValue, BattleUnit catcher, Battle.ShotResult shotResult)
	{
		// Works out where a knocked-back catcher lands. It starts at the catcher's home panel and,
		// for a move below 1, simply offsets the position. Otherwise it walks panel by panel with
		// downward raycasts, rebuilds the move value from what it actually walked, and books the
		// new panel on the unit. The pitcher is read from m_Pitcher, so that field must already be
		// set.
		BattleUnit pitcher = BattleManager.GetUnit(Instance.m_Pitcher / BattleConst.CLOGS_NO_MAX_UNIT_NO, Instance.m_Pitcher % BattleConst.CLOGS_NO_MAX_UNIT_NO);
		if (pitcher.removed || catcher.removed)
		{
			BattleDebug.LogError("除外されたユニットが選択されています");
		}

		_knockBackClosePanelNo = catcher.M_HomePanel;
		_knockBackClosePosion = BattleStageManager.GetBattlePanelPosition(catcher.M_TeamKey, catcher.M_HomePanel);

		// 移動しないなら
		if (_moveValue <= 0.0f)
		{
			return;
		}

		// 移動方向
		UnityEngine.Vector3 moveValue = UnityEngine.Vector3.zero;
		// パネルベクトル値
		UnityEngine.Vector3 panelVector = UnityEngine.Vector3.zero;
		// Direction comes from the pitcher's field detail type: types 1 and 3 push along world X,
		// flipped by team, and types 2 and 4 along world Z. moveValue is the unit offset
		// direction; panelVector is the step between panel centres used for the rays. An unknown
		// type logs and leaves both at zero.
		switch (BattleUtil.GetFieldDetailType(pitcher.M_HomePanel))
		{
			case 1:
				{
					moveValue = (pitcher.M_TeamKey == BattleConst.player_team_key) ? UnityEngine.Vector3.right : -UnityEngine.Vector3.right;
					panelVector = (pitcher.M_TeamKey == BattleConst.player_team_key) ? BattleStageManager.toRightPanelVetor : -BattleStageManager.toRightPanelVetor;
					break;
				}
			case 2:
				{
					moveValue = -UnityEngine.Vector3.forward;
					panelVector = new UnityEngine.Vector3(0, 0, -(BattleStageManager.toRightPanelVetor).x);
					break;
				}
			case 4:
				{
					moveValue = UnityEngine.Vector3.forward;
					panelVector = new UnityEngine.Vector3(0, 0, (BattleStageManager.toRightPanelVetor).x);
					break;
				}
			case 3:
				{
					moveValue = (pitcher.M_TeamKey == BattleConst.player_team_key) ? -UnityEngine.Vector3.right : UnityEngine.Vector3.right;
					panelVector = (pitcher.M_TeamKey == BattleConst.player_team_key) ? -BattleStageManager.toRightPanelVetor : BattleStageManager.toRightPanelVetor;
					break;
				}
			default:
				{
					BattleDebug.LogError("pitcher.M_HomePanel: " + pitcher.M_HomePanel);
					break;
				}
		}

		// 移動1未満ならユニットのすり抜けを考慮しない
		if (_moveValue < 1.0f)
		{
			// A move below 1 skips the walk. For example, 0.6 offsets the home position by 0.6
			// along moveValue and keeps _moveValue at 0.6.
			_knockBackClosePosion = _knockBackClosePosion + (moveValue * _moveValue);
			return;
		}

		UnityEngine.RaycastHit Raycast = new UnityEngine.RaycastHit();
		UnityEngine.Ray Ray = new UnityEngine.Ray();
		// The walk covers whole panels only, so 2.7 becomes 2 steps and _moveValue is rebuilt from
		// 0. Each free panel entered adds 1 and a block adds 0.5, so 2.7 can come back as 2.0,
		// 1.5, 0.5, 1.0 or 0.
		int moveValueInt = UnityEngine.Mathf.FloorToInt(_moveValue);
		_moveValue = 0.0f;

		// 起点
		UnityEngine.Vector3 worldPosition = BattleStageManager.GetBattlePanelWorldPosition(catcher.M_TeamKey, catcher.M_HomePanel);

		// 移動分確認していく
		for (int i = 1; i <= moveValueInt; i++)
		{
			// Each ray starts one unit above the centre of the i-th panel beyond the start and
			// looks down 2 units.
			Ray = new UnityEngine.Ray(worldPosition + (panelVector * i) + UnityEngine.Vector3.up, UnityEngine.Vector3.down);

			// MaxPawしか無い
			if (UnityEngine.Physics.Raycast(Ray, out Raycast, 2f, 131072))
			{
				// A hit on the first layer mask ends the walk 0.5 along moveValue past the last
				// position reached.
				_knockBackClosePosion = _knockBackClosePosion + 0.5f * moveValue;
				_moveValue += 0.5f;
				break;
			}
			// パネル上の障害オブジェクトで弾かれない用に分けて判定
			else if (UnityEngine.Physics.Raycast(Ray, out Raycast, 2f, 32768))
			{
				// Hits on the second mask carry a BattlePanel, whose team, type and status decide
				// whether the catcher may enter.
				BattlePanel battlePanel = Raycast.transform.GetComponent<BattlePanel>();

				// 違うチーム or ステージパネルじゃない、その場所で終了
				if (battlePanel.M_TeamNum != catcher.M_TeamKey || battlePanel.M_PanelType != Battle.PanelType.Infield)
				{
					// Another team's panel or a non-infield panel ends the walk 0.5 past the last
					// panel entered.
					_knockBackClosePosion = _knockBackClosePosion + 0.5f * moveValue;
					_moveValue += 0.5f;
					break;
				}

				// すでにユニットがいたら、その場所で終了
				if (BattleStageManager.IsStatus(battlePanel.M_TeamNum, battlePanel.M_PanelNum, 1))
				{
					// A panel whose status 1 is set, as IsStatus reports, ends the walk the same
					// way.
					_knockBackClosePosion = _knockBackClosePosion + 0.5f * moveValue;
					_moveValue += 0.5f;
					break;
				}

				// パネルのローカル座標を移動先にする
				_knockBackClosePosion = battlePanel.transform.localPosition;
				_moveValue += 1.0f;

				_knockBackClosePanelNo = battlePanel.M_PanelNum;
				// バックフレームによりパネルに設置予約を行う
				if (shotResult == Battle.ShotResult.IS_CATCH)
				{
					switch (moveValueInt)
					{
						case 1:
							{
								catcher.SetPanelStatusShift(BattleConst.CATCH_BACK_PST_CHECK_RATE[0], _knockBackClosePanelNo);
								break;
							}
						case 2:
							{
								catcher.SetPanelStatusShift(BattleConst.CATCH_BACK_PST_CHECK_RATE[i], _knockBackClosePanelNo);
								break;
							}
						default:
							{
								break;
							}
					}
				}
				else
				{
					switch (moveValueInt)
					{
						case 1:
							{
								catcher.SetPanelStatusShift(BattleConst.HIT_BACK_PST_CHECK_RATE[0], _knockBackClosePanelNo);
								break;
							}
						case 2:
							{
								catcher.SetPanelStatusShift(BattleConst.HIT_BACK_PST_CHECK_RATE[i], _knockBackClosePanelNo);
								break;
							}
						default:
							{
								break;
							}
					}
				}
			}
			// パネルが無いならそこで終了
			else
			{
				// No panel under the ray ends the walk at the last panel entered, with no half
				// step added.
				break;
			}
		}
	}

	/// <summary>
	/// ダメージ取得 & 内部のダメージ初期化
	/// </summary>
	public static int GetAndResetDamage()
	{
		// Hands over the single-shot damage and clears it. Until this runs, SetShotInfo's guard
		// rejects the next shot.
		int ret = Instance.m_Damage;
		Instance.m_Damage = 0;
		return ret;
	}

	/// <summary>
	///  事前モーション設定.
	/// </summary>
	/// <param name="_delay">遅延時間</param>
	public static void CheckAndPlayPreMotion(int _delay)
	{
		// Only catch-type results play a pre-contact motion, timed by m_MoveFrame: IS_CATCH uses
		// PreShotCatching and IS_RECEIVE uses ReceivePre. IS_HIT plays nothing here, and any other
		// value is logged.
		switch (Instance.m_ShotResult)
		{
			case Battle.ShotResult.IS_HIT:
				break;
			case Battle.ShotResult.IS_CATCH:
				Battle.UnitState catcherMotion = (Instance.m_ShotResult == Battle.ShotResult.IS_CATCH) ? Battle.UnitState.PreShotCatching : Battle.UnitState.ReceivePre;
				BattleManager.GetUnit(Instance.m_Catcher / BattleConst.CLOGS_NO_MAX_UNIT_NO, Instance.m_Catcher % BattleConst.CLOGS_NO_MAX_UNIT_NO)
										.PlayCatcherMotion(Instance.m_MoveFrame, catcherMotion);
				break;
			case Battle.ShotResult.IS_RECEIVE:
				Battle.UnitState defenderMotion = (Instance.m_ShotResult == Battle.ShotResult.IS_CATCH) ? Battle.UnitState.PreShotCatching : Battle.UnitState.ReceivePre;
				BattleManager.GetUnit(Instance.m_Catcher / BattleConst.CLOGS_NO_MAX_UNIT_NO, Instance.m_Catcher % BattleConst.CLOGS_NO_MAX_UNIT_NO)
										.PlayCatcherMotion(Instance.m_MoveFrame, defenderMotion);
				break;
			default:
				BattleDebug.LogError("Instance.m_ShotResult: " + Instance.m_ShotResult);
				break;
		}
	}

	/// <summary>
	/// Plays the moment of contact of a single-target shot from the fields SetShotInfo filled, so
	/// it must run after SetShotInfo and before ResetResult. It handles sound, voice, effects,
	/// knockback or bend-back, the home panel change, ball ownership, hit-slow and the delayed
	/// damage popup. HP itself is not changed here.
	/// </summary>
	public static void CheckAndPlayContactMotion()
	{
		// 投球演出中、ボール表示を中断する
		BattleBall.ResetBallThrowFrameInfo();

		// 攻撃を受ける側ユニット
		BattleUnit hitUnit = BattleManager.GetUnit(Instance.m_Catcher / BattleConst.CLOGS_NO_MAX_UNIT_NO, Instance.m_Catcher % BattleConst.CLOGS_NO_MAX_UNIT_NO);
		// 攻撃した側ユニット
		BattleUnit hittedUnit = BattleManager.GetUnit(Instance.m_Pitcher / BattleConst.CLOGS_NO_MAX_UNIT_NO, Instance.m_Pitcher % BattleConst.CLOGS_NO_MAX_UNIT_NO);
		if (hittedUnit.removed || hitUnit.removed)
		{
			BattleDebug.LogError("除外されたユニットが選択されています");
		}

		// 移動用種別
		Battle.ForceMoveType forceMoveType = Battle.ForceMoveType.NONE;

		// エフェクト用回転値
		UnityEngine.Quaternion effectRoatate = UnityEngine.Quaternion.LookRotation(hitUnit.unitPosition - hittedUnit.unitPosition);

		switch (Instance.m_ShotResult)
		{
			// ヒットなら
			case Battle.ShotResult.IS_HIT:
				// SE
				TypeCompatibility typeCompatibility = BattleUtil.GetTypeCompatibilityCorrection(hittedUnit, hitUnit);
				// The sound follows the pitcher's type compatibility against the catcher; any
				// other value plays no sound.
				switch (typeCompatibility)
				{
					case TypeCompatibility.SUP:
						SEPlayer.Play("se_052_battle_shot_hit1");
						break;
					case TypeCompatibility.SAME:
						SEPlayer.Play("se_021_battle_hit_mecha1");
						break;
					case TypeCompatibility.INF:
						SEPlayer.Play("se_053_battle_shot_hit2");
						break;
				}
				// ボイス
				hitUnit.VoicePlay(CharaVoiceList.EVoiceType.eDamageS);
				// 戦姫花
				if (BattlePhase.GetSuccessionPhase(hittedUnit.M_TeamKey) < 2)
				{
					// Fighting spirit goes to the hit unit only while the pitcher team's
					// succession phase is below 2.
					BattleUiManager.SetFightingSpirit(hitUnit, AddFightingSpiritType.ATK_HIT);
				}

				// ボールの所有権を奪われたことにする
				BattleBall.ChangeOwnership(Instance.m_Catcher, false);

				// ヒットエフェクト
				bool play = false;
				// The pitcher's own IMPACT effect is tried only during a skill shot. If it does
				// not play, a generic effect is used, the stronger one for damage of 1000 or more.
				if (BattleBall.state == Battle.BallState.InSShot)
				{
					play = hittedUnit.PlayEffect(BattleEffectData.TYPE.IMPACT, null, hitUnit.unitPosTf.localPosition, effectRoatate);
				}
				// エフェクト再生できないなら固定エフェクト再生
				if (!play)
				{
					BattleManager.Instance.PlayEffect((Instance.m_Damage >= 1000) ? "ef_btl_hit02" : "ef_btl_hit01", null, BattleBall.BallShow.position, effectRoatate);
				}

				// ライン外に移動させる用の強制モーション設定
				if (Instance.m_MoveFrame > 0 && Instance.m_MoveValue > 0.0f)
				{
					// 高さ用の移動量算出(最大2m)
					float knockMoveHeight = UnityEngine.Mathf.Min(2.0f, Instance.m_MoveValue * 0.5f);
					// Height is half the move, capped at 2: a move of 3 gives 1.5 and a move of 5
					// gives 2. Moves of 2.5 or more use TORNADO_ON, which also selects the
					// stronger hit-slow.
					forceMoveType = (Instance.m_MoveValue >= 2.5f) ? Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON : Battle.ForceMoveType.HIT_AERIAL_TORNADO_OFF;

					// ノックバックSEを予約(被弾ユニットの骨格種別による)
					string BackSeName = BattleUtil.GetUnitSeName(hitUnit.boneType, (int)BattleUtil.SEType.EMOTION);
					BattleManager.PreserveSE(BackSeName);

					// 上方向に飛ばされる場合
					if (hitUnit.curbType == Battle.CurbType.UPPER_DIRECTION)
					{
						hitUnit.CurbDirection();
					}
					else
					{
						// The horizontal move is booked 2 frames ahead and lasts m_MoveFrame + 20
						// frames; the vertical arc lasts m_MoveFrame frames. Blow-off state covers
						// 2 + m_MoveFrame frames.
						hitUnit.AppointmentForceMoveXZ(BattleTime.currentBattleFrame + 2, (Instance.m_MoveFrame + 20), Instance.m_knockBackClosePosion, forceMoveType);
						hitUnit.AppointmentForceMoveY(BattleTime.currentBattleFrame + 2, Instance.m_MoveFrame, knockMoveHeight, 0, Battle.AerialStatus.HIT_BLOW_OFF);
						hitUnit.SetBlowOffInfo(2 + (int)(Instance.m_MoveFrame), Battle.HitType.BLOW_OFF);
					}

					// バック後のパネルに移動
					if (hitUnit.M_HomePanel != Instance.m_knockBackClosePanelNo)
					{
						hitUnit.SetHomePanel(Instance.m_knockBackClosePanelNo);
					}
					else
					{
						// パネル移動しないのでHPバー以外のエフェクトを再開させる
						hitUnit.SetCfEffectPlayAtNormalMoveEnd(false);
					}

					// ボール追尾移動状態へ変更
					BattleBall.ChangeBallState(Battle.BallState.CatchPossesRage);

					// ロストボール
					BattleLoseBall.Instance.HitLoseBallSpin((Instance.m_IsSpecialShot) ? LoseBallType.SHOT_HIT_SP : LoseBallType.SHOT_HIT_NR);

					// ドロップアイテム発生
					if (!BattleData.multiPlay && hitUnit.M_TeamKey == BattleConst.enemy_team_key)
					{
						// Drops count down only for curbed enemies in single-player, while the
						// unit still has drops and is not in BattleDropItemUnitList. Each curbing
						// hit lowers dropTimeCount and the item spawns at 0, so a count of 2 needs
						// two such hits.
						if (hitUnit.curbType != Battle.CurbType.NONE && 0 < hitUnit.dropTimeCount && !RuntimeData.BattleDropItemUnitList.Contains(hitUnit.M_UnitNo))
						{
							hitUnit.dropTimeCount -= 1;
							if (hitUnit.dropTimeCount == 0)
							{
								int itemType = -1;
								// The resource string doubles as the item type. If it fails to
								// parse, type 0 is used, but the prefab path is still built from
								// the raw string.
								if (int.TryParse(hitUnit.dropItemResource, out itemType) == false)
								{
									BattleDebug.LogError("hitUnit.dropItemResource が null です.");
									itemType = 0;
								}

								// アイテム生成
								var asset = CMNUtil.InstantiatePrefub("Prefabs/Battle/Item/DropItem00" + hitUnit.dropItemResource, "DropItem00" + hitUnit.dropItemResource, BattleManager.defaultEffectRoot);
								if (asset == null)
								{
									BattleDebug.LogError("ドロップアイテムのキューブプレハブがありません");
								}
								else
								{
									// ユニットの位置に置く
									asset.transform.localPosition = hitUnit.unitPosTf.localPosition;

									// UIに追加する
									BattleUiManager.AddDropItem(itemType, hitUnit.M_UnitNo, hitUnit.unitVertical.position + UnityEngine.Vector3.up * 0.5f);
								}
							}
						}
					}
				}
				else
				{
					// With no knockback, any leftover positive frame or move count is logged and
					// zeroed. A bend-back is then booked 4 frames ahead at the unit's current
					// position.
					if (Instance.m_MoveFrame > 0 || Instance.m_MoveValue > 0)
					{
						// ここまで来てやってはいけない
						BattleDebug.LogError("バックフレーム数:" + Instance.m_MoveFrame + "  移動量:" + Instance.m_MoveValue + "です.本来ならどちらも0のはず.");
						Instance.m_MoveFrame = 0;
						Instance.m_MoveValue = 0.0f;
					}

					// 移動して無い時
					hitUnit.AppointmentForceMoveXZ(BattleTime.currentBattleFrame + 2 + 2, 0, hitUnit.unitPosition,
			Battle.ForceMoveType.HIT_BEND_BACK);
					hitUnit.SetBlowOffInfo(0, Battle.HitType.BEND_BACK);
					// ロストボール
					BattleLoseBall.Instance.HitLoseBallSpin((Instance.m_IsSpecialShot) ? LoseBallType.SHOT_HIT_SP : LoseBallType.SHOT_HIT_NR);
				}
				break;

			// キャッチなら
			case Battle.ShotResult.IS_CATCH:
				// SE
				SEPlayer.Play("se_018_battle_catch_shot");
				SEPlayer.Play("se_023_battle_catch_and_back", 4f);
				// ボイス
				hitUnit.VoicePlay(CharaVoiceList.EVoiceType.eCatch);

				// バック処理が必要なら
				// ライン外に移動させる用の強制モーション設定
				if (Instance.m_MoveFrame > 0 && Instance.m_MoveValue > 0.0f)
				{
					// キャッチしたエフェクト再生
					BattleManager.Instance.PlayEffect("ef_btl_Landing02", null, BattleUtil.ProjectToXzPlane3(BattleBall.BallShow.position), effectRoatate);

					// A catch starts its knockback move at once instead of booking it for later
					// frames.
					hitUnit.ForceMoveBegin(Instance.m_MoveFrame, Instance.m_knockBackClosePosion, Battle.ForceMoveType.CATCH_BACK);
					// バック後のパネルに移動
					if (hitUnit.M_HomePanel != Instance.m_knockBackClosePanelNo)
					{
						hitUnit.SetHomePanel(Instance.m_knockBackClosePanelNo);
					}
					else
					{
						// パネル移動しないのでHPバー以外のエフェクトを再開させる
						hitUnit.SetCfEffectPlayAtNormalMoveEnd(false);
					}

					// ボールの所有権を確率に従って剥奪する
					BattleBall.ChangeOwnership(Instance.m_Catcher, true);
					forceMoveType = Battle.ForceMoveType.CATCH_BACK;

					// ボールと共に移動状態へ
					BattleBall.ChangeBallState(Battle.BallState.CatchPossesRage);
				}
				else
				{
					if (Instance.m_MoveFrame > 0 || Instance.m_MoveValue > 0)
					{
						// ここまで来てやってはいけない
						BattleDebug.LogError("なのにバックフレーム数:" + Instance.m_MoveFrame + "  移動量:" + Instance.m_MoveValue + "です.本来ならどちらも0のはず.");
					}

					// ボールの所有権を確率に従って剥奪する
					BattleBall.ChangeOwnership(Instance.m_Catcher, true);
					// Without knockback the catcher returns to Idle and a catch effect plays at
					// the ball.
					hitUnit.LimitedChangeState(Battle.UnitState.Idle);

					// ボールキャッチエフェクト
					BattleManager.Instance.PlayEffect("ef_btl_catch02", null, BattleBall.BallShow.position, effectRoatate);
				}
				break;

			default:
				BattleDebug.LogError("不適切なshotResultです. " + Instance.m_ShotResult);
				break;
		}

		// チュートリアルは例外的に発動させる
		if ((BattleData.isTutorial && TutorialBattle.IsHitSlow(BattlePhase.turnNum)) || (!BattleData.isTutorial && forceMoveType != Battle.ForceMoveType.NONE))
		{
			// Hit-slow applies to any shot that set a force-move type, and in the tutorial only on
			// the turns TutorialBattle selects.
			Instance.SetGameSpeedByShotResult(forceMoveType);
		}

		// The popup delay is chosen from the force-move type and then divided by the default game
		// speed inside PopUpDamageDelay.
		float popUpDelay = BattleUtil.GetDamagePopUpDelay(forceMoveType);
		// 遅延表示コルーチン
		Instance.StartCoroutine(Instance.PopUpDamageDelay(hitUnit, Instance.m_Damage, popUpDelay));

		if (BattleData.isTutorial && TutorialBattle.ShotReachTutorialHappen(BattlePhase.turnNum))
		{
			BattleManager.TutorialBattleStep((Instance.m_ShotResult == Battle.ShotResult.IS_HIT)
				? TutorialTiming.SHOT_HIT : TutorialTiming.SHOT_CATCH);
		}
	}


	/// <summary>
	/// ダメージ表示コルーチン
	/// </summary>
	private System.Collections.IEnumerator PopUpDamageDelay(BattleUnit hitUnit, int damage, float delay)
	{
		// Waits the delay divided by DefaultGameSpeed, so 0.3 at speed 2 waits 0.15 s.
		// WaitForSeconds counts scaled time.
		yield return new UnityEngine.WaitForSeconds(delay / BattleManager.DefaultGameSpeed);

		BattleUiManager.Instance.ViewDamagePopup(hitUnit, DamagePopup.PopupType.Damage, damage);
	}

	/// <summary>
	/// 回復ポップアップ表示用処理
	/// </summary>
	public void PopUpRecovery(BattleUnit targetUnit, int value)
	{
		// Shows a recovery popup 0.3 s (divided by DefaultGameSpeed) later, running the coroutine
		// on Instance.
		Instance.StartCoroutine(Instance.PopUpRecoveryDelay(targetUnit, value, 0.3f));
	}
	//回復ポップアップ  delay分ズレ
	private System.Collections.IEnumerator PopUpRecoveryDelay(BattleUnit targetUnit, int value, float delay)
	{
		yield return new UnityEngine.WaitForSeconds(delay / BattleManager.DefaultGameSpeed);

		BattleUiManager.Instance.ViewDamagePopup(targetUnit, DamagePopup.PopupType.Recovery, value);
	}
	/// <summary>
	/// シュートの結果から、ゲーム進行速度を調整
	/// </summary>
	private void SetGameSpeedByShotResult(Battle.ForceMoveType forceMoveType)
	{
		// Tornado-on hits and catch knockbacks pass 0.0 as the first SetHitSlow argument and
		// tornado-off hits pass 0.2, all with 0.3 as the second. NONE and any other type are
		// logged.
		switch (forceMoveType)
		{
			case Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON:
				BattleManager.SetHitSlow(0.0f, 0.3f);
				break;
			case Battle.ForceMoveType.HIT_AERIAL_TORNADO_OFF:
				BattleManager.SetHitSlow(0.2f, 0.3f);
				break;
			case Battle.ForceMoveType.CATCH_BACK:
				BattleManager.SetHitSlow(0.0f, 0.3f);
				break;
			default:
				BattleDebug.LogError("Invalid forceMoveType: " + forceMoveType);
				break;
		}
	}

	//======================================================================
	//					範囲攻撃用
	//----------------------------------------------------------------------

	/// <summary>
	/// 攻撃範囲の情報を設定（中心と逆相性は外部から設定必須）
	/// </summary>
	private void SetAttackRangeInfo
	(
		int _shotCenterPanelNo,
		bool _isSpecialShot,
		bool _isForcast,
		Battle.InfieldRangeAttack _infieldRangeAttack
	)
	{
		// A caught center shot stays a single-panel result, so only the center set by
		// SetAreaAttackInfo is valid. Otherwise every panel flagged in in_range becomes valid and
		// in range; if that includes the center, it keeps m_IsCenter.
		if (m_ResultInfo[_shotCenterPanelNo].m_ShotResult == Battle.ShotResult.IS_CATCH)
		{
			return;
		}
		for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
		{

			if (_infieldRangeAttack.in_range[i] == false)
			{
				continue;
			}
			Instance.m_ResultInfo[i].m_Valid = true;
			Instance.m_ResultInfo[i].m_InRange = true;
		}
	}

	/// <summary>
	/// 周辺パネルの情報を設定（中心は外部から設定必須）
	/// </summary>
	private void SetCircumferencePanelInfo
	(
		BattleUnit _pitcher,
		int _shotCenterPanelNo,
		bool _isSpecialShot,
		bool _isForcast,
		Battle.InfieldRangeAttack _infieldRangeAttack
	)
	{
		// Fills in the enemy infielders standing on valid panels. Non-center panels in range
		// become hits with a scaled hit chance and range-scaled damage. Every hit panel, center
		// included, then gets its curb type from the HP left, except in a forecast. A center
		// result other than catch, hit or aerial is logged and nothing is filled.
		switch (m_ResultInfo[_shotCenterPanelNo].m_ShotResult)
		{
			case Battle.ShotResult.IS_CATCH:
				break;
			case Battle.ShotResult.IS_HIT:
			case Battle.ShotResult.IS_AERIAL:
				break;
			default:
				BattleDebug.LogError("不適切なshotResultです.  " + m_ResultInfo[_shotCenterPanelNo].m_ShotResult);
				return;
		}

		// The target team is the other key: 1 - 0 = 1 and 1 - 1 = 0.
		int enemy = 1 - _pitcher.M_TeamKey;
		for (int i = 0; i < BattleConst.NUM_TEAM_UNIT; i++)
		{
			BattleUnit unit = BattleManager.GetUnit(enemy, i);

			// 除外されていない && 内野にいるなら
			if (unit.removed == false && unit.infield == true)
			{
				// 内野なのだからHomePanelは内野パネルのはず
				if (BattleUtil.Included(unit.M_HomePanel, 1, BattleConst.MAX_FIELD_PANEL) == false)
				{
					BattleDebug.LogError("内野ユニットのHomePanelが不適切です. パネル番号:" + unit.M_HomePanel);
					continue;
				}
				if (m_ResultInfo[unit.M_HomePanel].m_Valid == false)
				{
					continue;
				}
				// 中心パネル以外で範囲内ならヒットさせる
				if ((m_ResultInfo[unit.M_HomePanel].m_IsCenter == false) && (m_ResultInfo[unit.M_HomePanel].m_InRange == true))
				{
					// Surrounding hit chance scales the center's: center 80 with rate_hit 50 gives
					// (int)(80 * 50 / 100f) = 40. With no center unit (an aerial shot) it is 100.
					int updateHitRate = m_ResultInfo[_shotCenterPanelNo].m_Unit != null ? (int)(m_ResultInfo[_shotCenterPanelNo].m_HitProb * _infieldRangeAttack.rate_hit[unit.M_HomePanel] / 100f) : 100;
					m_ResultInfo[unit.M_HomePanel].m_Unit = unit;
					m_ResultInfo[unit.M_HomePanel].m_HitProb = updateHitRate;
					m_ResultInfo[unit.M_HomePanel].m_ShotResult = Battle.ShotResult.IS_HIT;
					// Damage is recomputed for each unit, passing that panel's rate_attack to
					// GetShotDamage.
					m_ResultInfo[unit.M_HomePanel].m_Damage = BattleUtil.GetShotDamage(_pitcher, unit, m_ResultInfo[unit.M_HomePanel].m_ShotResult, false, _infieldRangeAttack.rate_attack[unit.M_HomePanel]);
				}
				// ヒットしたユニットのカース状態を更新する
				if ((m_ResultInfo[unit.M_HomePanel].m_Unit != null) && (m_ResultInfo[unit.M_HomePanel].m_ShotResult == Battle.ShotResult.IS_HIT))
				{
					float restHpRate = (float)UnityEngine.Mathf.Max(0, m_ResultInfo[unit.M_HomePanel].m_Unit.hpNow - m_ResultInfo[unit.M_HomePanel].m_Damage) / (float)m_ResultInfo[unit.M_HomePanel].m_Unit.hpMax;
					// 予報の場合はSetCurbTypeしない
					if (_isForcast)	continue;
					m_ResultInfo[unit.M_HomePanel].m_Unit.SetCurbType(BattleUtil.GetCurbType(restHpRate));
					// 外野の11番パネルからの攻撃でHPが0になったら上方向へ飛ばす(UPPER_DIRECTION)
					if (restHpRate <= 0.0f && !_pitcher.infield && _pitcher.M_HomePanel == 11)
					{
						m_ResultInfo[unit.M_HomePanel].m_Unit.SetCurbType(Battle.CurbType.UPPER_DIRECTION);
					}
				}
			}
		}
	}

	/// <summary>
	/// True when any panel holds a hit or a catch. An aerial center shot triggers hit-slow only
	/// when this is true.
	/// </summary>
	private bool IsThereHitOrCatchUnit
	{
		get
		{
			for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
			{
				if (m_ResultInfo[i].m_ShotResult == ShotResult.IS_CATCH || m_ResultInfo[i].m_ShotResult == ShotResult.IS_HIT)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Resolves an area shot into m_ResultInfo. The center panel is filled first; the range table
	/// then picks which panels count, SetCircumferencePanelInfo puts the units there, and move
	/// targets are worked out. With _isForcast it only updates forecast HP bars and panel
	/// highlights; otherwise it updates records and the per-team history. A _catcherUnitClogsNo of
	/// -1 means no target and gives an IS_AERIAL center.
	/// </summary>
	public static void SetAreaAttackInfo
	(
		int _pitcherUnitClogsNo,
		int _catcherUnitClogsNo,
		int _delay,
		int _shotCenterPanelNo,
		bool _isSpecialShot,
		bool _isForcast
	)
	{
		// リセット処理
		ResetResultInfo();

		// 投手
		BattleUnit pitcher = BattleManager.GetUnit(_pitcherUnitClogsNo / BattleConst.CLOGS_NO_MAX_UNIT_NO, _pitcherUnitClogsNo % BattleConst.CLOGS_NO_MAX_UNIT_NO);
		// Unlike SetShotInfo there is no reset check. m_Pitcher is overwritten, and m_Catcher
		// keeps whatever it held.
		Instance.m_Pitcher = _pitcherUnitClogsNo;
		Instance.m_PitcherHomePanelClogsNo = pitcher.homePanelClogsNo;
		// 捕手（-1は外野が相手）
		BattleUnit catcher = (_catcherUnitClogsNo < 0) ? null : BattleManager.GetUnit(_catcherUnitClogsNo / BattleConst.CLOGS_NO_MAX_UNIT_NO, _catcherUnitClogsNo % BattleConst.CLOGS_NO_MAX_UNIT_NO);

		Instance.m_ResultInfo[_shotCenterPanelNo].m_Valid = true;	// 強制的にシュート中心パネルをVALIDに
		Instance.m_ResultInfo[_shotCenterPanelNo].m_IsCenter = true;
		Instance.m_ResultInfo[_shotCenterPanelNo].m_Unit = catcher;
		// ヒット確率
		Instance.m_ResultInfo[_shotCenterPanelNo].m_HitProb = (catcher == null) ? 0 : BattleUtil.GetHitProb(pitcher, catcher, false);
		// シュート結果
		Instance.m_ResultInfo[_shotCenterPanelNo].m_ShotResult = Instance.GetCenterShotResult(catcher, Instance.m_ResultInfo[_shotCenterPanelNo].m_HitProb, _isForcast);
		// 予備でダメージだけ計算しておく
		Instance.m_ResultInfo[_shotCenterPanelNo].m_Damage = (catcher == null) ? 0 : BattleUtil.GetShotDamage(pitcher, catcher, Instance.m_ResultInfo[_shotCenterPanelNo].m_ShotResult);

		// 広さ決定
		int preserveInfieldRangeId = pitcher.GetAndResetPreserveRangeId();
		// The range shape comes from the pitcher's home panel code, the center panel and the
		// pitcher's preserved range id, which is fetched on every call, forecast included.
		Battle.InfieldRangeAttack infieldRangeAttack = BattleUtil.GetInfieldRangeAttack(Instance.m_PitcherHomePanelClogsNo, _shotCenterPanelNo, preserveInfieldRangeId);

		// 攻撃範囲の設定
		Instance.SetAttackRangeInfo(_shotCenterPanelNo, _isSpecialShot, _isForcast, infieldRangeAttack);

		// 範囲周辺パネルの設定
		Instance.SetCircumferencePanelInfo(pitcher, _shotCenterPanelNo, _isSpecialShot, _isForcast, infieldRangeAttack);

		// The center result builds the same PRE_CATCH or PRE_HIT property list as a single shot;
		// an aerial shot builds none.
		switch (Instance.m_ResultInfo[_shotCenterPanelNo].m_ShotResult)
		{
			case Battle.ShotResult.IS_CATCH:
				BattleUnit catchActivatePitcherOrNull = null;
				if (BattleBall.state == Battle.BallState.InSShot)
				{
					// スキルの投球中でない場合は攻撃時発動の戦姫花は発動しない
					catchActivatePitcherOrNull = pitcher;
				}

				// 攻撃時発動の戦姫花を作成
				BattleManager.CreatePropertyList(Battle.FightingSpiritActivateTiming.PRE_CATCH, catchActivatePitcherOrNull);
				break;
			case Battle.ShotResult.IS_HIT:
				BattleUnit hitActivatePitcherOrNull = null;
				if (BattleBall.state == Battle.BallState.InSShot)
				{
					// スキルの投球中でない場合は攻撃時発動の戦姫花は発動しない
					hitActivatePitcherOrNull = pitcher;
				}

				// 攻撃時発動の戦姫花を作成
				BattleManager.CreatePropertyList(Battle.FightingSpiritActivateTiming.PRE_HIT, hitActivatePitcherOrNull);
				break;
			case Battle.ShotResult.IS_AERIAL:
				break;
			default:
				BattleDebug.LogError("Invallid ShotResult: " + Instance.m_ResultInfo[_shotCenterPanelNo].m_ShotResult);
				break;
		}

		// Position of the center panel on the target side, used as the push origin for surrounding
		// units.
		UnityEngine.Vector3 shotCenterPos = BattleStageManager.GetBattlePanelPosition(1 - pitcher.M_TeamKey, _shotCenterPanelNo);

		// 移動情報の取得
		Instance.SetMoveValues(pitcher, shotCenterPos);

		// ----- ------ ------
		if (_isForcast)
		{
			// 残HPゲージ
			BattleUnit tmpUnit = null;
			// First, each non-null enemy infielder's forecast bar is set back to its current HP
			// rate, so units out of range show no drop.
			for (int i = 0; i < BattleConst.NUM_TEAM_UNIT; i++)
			{
				tmpUnit = BattleManager.GetUnit(1 - pitcher.M_TeamKey, i);
				if (tmpUnit == null || tmpUnit.infield == false)
				{
					continue;
				}

				// 予報HPゲージの更新
				BattleUiManager.SetBarValue(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo, Battle.HpBarType.FORCAST_VALUE, tmpUnit.restHpRate);
			}

			// 予測演出パネルの登録
			for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
			{
				// Valid panels that are in range or are the center get the POP_UP highlight; all
				// other panels are cleared to NONE.
				if (Instance.m_ResultInfo[i].m_Valid)
				{
					if (Instance.m_ResultInfo[i].m_InRange || Instance.m_ResultInfo[i].m_IsCenter)
					{
						BattleStageManager.SetRangeAttackPanelStatus(1, shotCenterPos, i, Battle.PanelEffectType.POP_UP);
						continue;
					}
				}
				BattleStageManager.SetRangeAttackPanelStatus(1, shotCenterPos, i, Battle.PanelEffectType.NONE);
			}

			// 予報HPゲージ値調整
			for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
			{
				tmpUnit = Instance.m_ResultInfo[i].m_Unit;
				if (tmpUnit == null)
				{
					continue;
				}

				if (Instance.m_ResultInfo[i].m_Valid)
				{
					if (Instance.m_ResultInfo[i].m_InRange || Instance.m_ResultInfo[i].m_IsCenter)
					{
						// Units taking damage show the forecast bar at the remaining fraction
						// clamped to 0..1: hpNow 800, damage 300 and hpMax 1000 give 0.5, while
						// damage 900 gives 0.
						if (Instance.m_ResultInfo[i].m_Damage > 0)
						{

							// 予報HPゲージの更新
							BattleUiManager.SetBarValue(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo, Battle.HpBarType.FORCAST_VALUE, UnityEngine.Mathf.Clamp01((float)(tmpUnit.hpNow - Instance.m_ResultInfo[i].m_Damage) / (float)tmpUnit.hpMax));
						}
					}
				}
			}
		}
		else
		{
			// A committed shot updates records and then stores history as SetShotInfo does. With
			// no target the stored catcher is -1, because -1 % CLOGS_NO_MAX_UNIT_NO stays -1 in
			// C#.
			Instance.UpdateRecordInfo(pitcher, _shotCenterPanelNo);

			BattleManager.BallTransitionClose();


			// ショット相手を更新
			if (Instance.m_ResultInfo[_shotCenterPanelNo].m_ShotResult == ShotResult.IS_HIT)
			{
				Instance.m_OldHitPitcher[pitcher.M_TeamKey] = Instance.m_Pitcher % BattleConst.CLOGS_NO_MAX_UNIT_NO;
				Instance.m_OldHitCatcher[pitcher.M_TeamKey] = _catcherUnitClogsNo % BattleConst.CLOGS_NO_MAX_UNIT_NO;
			}
			Instance.m_OldPitcher[pitcher.M_TeamKey] = Instance.m_Pitcher % BattleConst.CLOGS_NO_MAX_UNIT_NO;
			Instance.m_OldCatcher[pitcher.M_TeamKey] = _catcherUnitClogsNo % BattleConst.CLOGS_NO_MAX_UNIT_NO;
			// ショットの結果を記憶
			Instance.m_OldShotResult[pitcher.M_TeamKey] = Instance.m_ResultInfo[_shotCenterPanelNo].m_ShotResult;
		}
	}

	/// <summary>
	/// リセット処理(Result情報)
	/// </summary>
	public static void ResetResultInfo()
	{
		// Clears panels 1 to MAX_FIELD_PANEL; slot 0 is never touched.
		for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
		{
			Instance.m_ResultInfo[i].Reset();
		}
	}

	/// <summary>
	/// No target gives IS_AERIAL, and a forecast assumes IS_HIT so previews show hit damage.
	/// Otherwise the shot hits when the random value is at most the hit chance. For example, a
	/// chance of 70 hits on any roll up to 70 and is caught above it.
	/// </summary>
	private Battle.ShotResult GetCenterShotResult(BattleUnit _targetUnit, int _hitProb, bool _isForcast)
	{
		if (_targetUnit == null)
		{
			// ターゲットが居ない時
			return Battle.ShotResult.IS_AERIAL;
		}

		// ForcastならShotResult.IS_HITを返す
		if (_isForcast)
		{
			return Battle.ShotResult.IS_HIT;
		}

		return (BattleUtil.GetRandomValue(0, 100) <= _hitProb) ? ShotResult.IS_HIT : ShotResult.IS_CATCH;
	}

	/// <summary>
	/// 移動情報の取得
	/// </summary>
	private void SetMoveValues(BattleUnit _pitcher, UnityEngine.Vector3 _shotCenterPos)
	{
		// Computes the knockback target and frames for each valid panel with an infield unit. Only
		// an uncurbed center unit gets the damage-based distance and the panel walk of
		// SetPanelBackInfo. The rest are pushed straight away on the XZ plane, by 0.5 if uncurbed
		// or one panel distance if curbed, and keep their home panel.
		for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
		{
			if (m_ResultInfo[i].m_Valid == false ||
				m_ResultInfo[i].m_Unit == null ||
				m_ResultInfo[i].m_Unit.infield == false)
			{
				continue;
			}

			if (m_ResultInfo[i].m_IsCenter && m_ResultInfo[i].m_Unit.curbType == CurbType.NONE)
			{
				// ダメージを受けた結果、バックする距離をチェック
				m_ResultInfo[i].m_MoveValue = BattleUtil.GetPanelBackDistanse(_pitcher, m_ResultInfo[i].m_Unit, m_ResultInfo[i].m_Damage);
				SetPanelBackInfo(ref m_ResultInfo[i].m_knockBackClosePanelNo, ref m_ResultInfo[i].m_knockBackClosePosion, ref m_ResultInfo[i].m_MoveValue, m_ResultInfo[i].m_Unit, m_ResultInfo[i].m_ShotResult);
			}
			else
			{
				UnityEngine.Vector3 shotXzPos = m_ResultInfo[i].m_IsCenter ? _pitcher.unitPosition : _shotCenterPos;
				m_ResultInfo[i].m_MoveValue = (m_ResultInfo[i].m_Unit.curbType == Battle.CurbType.NONE) ? 0.5f : BattleConst.BATTLE_PANEL_DISTANCE;
				m_ResultInfo[i].m_knockBackClosePanelNo = m_ResultInfo[i].m_Unit.M_HomePanel;
				// The push starts from the pitcher for a curbed center and from the shot center
				// for the others. For example, an uncurbed unit at (2,0,1) with the shot center at
				// (0,0,1) gets direction (1,0,0) and target (2.5,0,1).
				m_ResultInfo[i].m_knockBackClosePosion = m_ResultInfo[i].m_Unit.unitPosition + BattleUtil.ProjectToXzPlane3(m_ResultInfo[i].m_Unit.unitPosition - shotXzPos).normalized * m_ResultInfo[i].m_MoveValue;
			}

			m_ResultInfo[i].m_MoveFrame = BattleUtil.GetShotResultmoveFrame((m_ResultInfo[i].m_Unit.unitPosition - m_ResultInfo[i].m_knockBackClosePosion).magnitude, m_ResultInfo[i].m_ShotResult);

		}
	}
	/// <summary>
	/// レコード情報の更新
	/// </summary>
	private void UpdateRecordInfo(BattleUnit _pitcher, int _shotCenterPanelNo)
	{
		// はずれなら、加点リセット
		if (_pitcher.M_TeamKey == BattleConst.enemy_team_key)
		{
			// Records for a committed area shot. When the enemy pitched, a caught center adds a
			// SHOT_CATCH record and any other result resets ONE_CATCH_REV. When the player
			// pitched, a center that was not hit resets ONE_PUNCH_REV.
			if (m_ResultInfo[_shotCenterPanelNo].m_ShotResult == ShotResult.IS_CATCH)
			{
				RuntimeData.AddBattleRecord((int)RuntimeData.BATTLE_RECORD.SHOT_CATCH);
			}
			else
			{
				RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.ONE_CATCH_REV] = 0;
			}
		}

		if (_pitcher.M_TeamKey == BattleConst.player_team_key)
		{
			if (m_ResultInfo[_shotCenterPanelNo].m_ShotResult != ShotResult.IS_HIT)
			{
				RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.ONE_PUNCH_REV] = 0;
			}
		}


		// 相手をバックさせた時
		if (_pitcher.M_TeamKey == BattleConst.player_team_key
			&& m_ResultInfo[_shotCenterPanelNo].m_Unit != null
			&& m_ResultInfo[_shotCenterPanelNo].m_Unit.curbType == Battle.CurbType.NONE
			&& m_ResultInfo[_shotCenterPanelNo].m_MoveValue >= (float)BattleConst.BATTLE_PANEL_DISTANCE * 0.1f)
		{
			// Counts a knockback only when the player's center target is uncurbed and pushed at
			// least a tenth of a panel distance. Surrounding units are not counted.
			RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.OPPONENT_CURB_RATE]++;
		}



		if (_pitcher.M_TeamKey == BattleConst.enemy_team_key)
		{
			// Enemy shot: each affected player infielder adds its damage to TAKED_DAMAGE, catches
			// earn SAVE points, and curbed units count towards CURB_RATE.
			for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
			{
				// 記録用情報を取得
				if (m_ResultInfo[i].m_Valid == false ||
					m_ResultInfo[i].m_Unit == null ||
					m_ResultInfo[i].m_Unit.infield == false)
				{
					continue;
				}
				RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.TAKED_DAMAGE] += m_ResultInfo[i].m_Damage;

				// 成否でAPを加算
				if (m_ResultInfo[i].m_ShotResult == ShotResult.IS_CATCH)
				{
					RuntimeData.AddActivityPoint(m_ResultInfo[i].m_Unit.M_UnitNo, (int)RuntimeData.BATTLE_ACTIVITYPOINT.SAVE);
				}
				if (m_ResultInfo[i].m_Unit.curbType != CurbType.NONE)
				{
					RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.CURB_RATE]++;
				}
			}
		}
		else
		{
			// Counts enemy infielders left uncurbed, inside the area and outside it. Zero means the
			// shot curbed the last of them.
			int _count = 0;
			for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
			{
				// 生存数
				if (m_ResultInfo[i].m_Valid &&
					m_ResultInfo[i].m_Unit != null &&
					m_ResultInfo[i].m_Unit.infield &&
					m_ResultInfo[i].m_Unit.curbType == Battle.CurbType.NONE)
				{
					_count++;
				}

				// 記録用情報を取得
				if (m_ResultInfo[i].m_Valid == false ||
					m_ResultInfo[i].m_Unit == null ||
					m_ResultInfo[i].m_Unit.infield == false)
				{
					continue;
				}

				// Player shot: damage totals, the largest single damage, the team max record and
				// HIT points are credited per unit hit, all to the one pitcher. Each curbed hit
				// also adds a SHOT_CURB record and CURB points.
				RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.DAMAGE] += m_ResultInfo[i].m_Damage;


				// 最大ダメージ
				if (RuntimeData.BattleStageMissionInfo[5] < m_ResultInfo[i].m_Damage)
				{
					RuntimeData.BattleStageMissionInfo[5] = m_ResultInfo[i].m_Damage;
				}
				// Uses <= as SetShotInfo does, so among equal damages the later panel wins; x is
				// always this pitcher.
				if (m_MyTeamMaxDamageInfo.y <= m_ResultInfo[i].m_Damage)
				{
					m_MyTeamMaxDamageInfo.x = _pitcher.M_UnitNo;
					m_MyTeamMaxDamageInfo.y = m_ResultInfo[i].m_Damage;
				}

				// 成否でAPを加算
				if (m_ResultInfo[i].m_ShotResult == ShotResult.IS_HIT)
				{
					RuntimeData.AddActivityPoint(_pitcher.M_UnitNo, (int)RuntimeData.BATTLE_ACTIVITYPOINT.HIT);
					if (m_ResultInfo[i].m_Unit.curbType != CurbType.NONE)
					{
						RuntimeData.AddBattleRecord((int)RuntimeData.BATTLE_RECORD.SHOT_CURB);
						RuntimeData.BattleCurbOpUnitId.Add(_pitcher.unitParam.item_id);
						RuntimeData.BattleCurbCountList[_pitcher.M_UnitNo] += 1;
						RuntimeData.AddActivityPoint(_pitcher.M_UnitNo, (int)RuntimeData.BATTLE_ACTIVITYPOINT.CURB);
					}
				}
			}

			// Enemy infielders outside the area are left on the field as well.
			foreach (BattleUnit _enemy in BattleManager.GetUnitList(BattleConst.enemy_team_key))
			{
				if (!_enemy.removed && _enemy.infield && !m_ResultInfo[_enemy.M_HomePanel].m_Valid)
				{
					_count++;
				}
			}

			// 範囲攻撃の場合は、一気に処理する
			RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.IS_LAST_CURB] = _count;
			// The last-skill flags follow the same rule as SetShotInfo: every enemy infielder
			// curbed and a PRE_SHOT special skill.
			if (_count == 0 && _pitcher.isSpecial)
			{
				if (BattleSpecialSkill.GetSkillData(_pitcher.specialSkillId, _pitcher.specialSkillLevel[0]).activate_timing == (int)Battle.FightingSpiritActivateTiming.PRE_SHOT)
				{
					RuntimeData.BattleStageMissionInfo[3] = 1;
					RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.IS_LASTCURB_LASTSKILL] = 1;
				}
			}
		}
	}

	public static void CheckAndPlayPreMotionArea(int _delay)
	{
		// Surrounding panels are only ever set to IS_HIT, so this plays at most the center unit's
		// catch motion.
		for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
		{
			if (Instance.m_ResultInfo[i].m_Valid == false ||
				Instance.m_ResultInfo[i].m_Unit == null ||
				Instance.m_ResultInfo[i].m_Unit.infield == false ||
				Instance.m_ResultInfo[i].m_ShotResult != ShotResult.IS_CATCH)
			{
				continue;
			}

			Instance.m_ResultInfo[i].m_Unit.PlayCatcherMotion(Instance.m_ResultInfo[i].m_MoveFrame, Battle.UnitState.PreShotCatching);
		}
	}

	/// <summary>
	/// Plays the contact of an area shot from m_ResultInfo and applies its damage. It finds the
	/// center, plays a hit or catch motion per unit, sets ball state from the center result and
	/// applies hit-slow. It then pops up and subtracts damage for every valid panel, so here,
	/// unlike the single-target path, HP is reduced directly.
	/// </summary>
	public static void CheckAndPlayContactMotionArea()
	{
		// シュート中心パネルを探す
		int shotCenterPanelNo = 0;
		for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
		{
			if (Instance.m_ResultInfo[i].m_IsCenter)
			{
				shotCenterPanelNo = i;
				break;
			}
		}
		// With no center panel flagged since the last ResetResultInfo, it logs and does nothing.
		if (shotCenterPanelNo == 0)
		{
			BattleDebug.LogError("shotCenterPanelNo == 0");
			return;
		}

		// 投球演出中、ボール表示を中断する
		BattleBall.ResetBallThrowFrameInfo();

		// 投手側ユニット
		BattleUnit pitcher = BattleManager.GetUnit(Instance.m_Pitcher / BattleConst.CLOGS_NO_MAX_UNIT_NO, Instance.m_Pitcher % BattleConst.CLOGS_NO_MAX_UNIT_NO);

		if (Instance.m_ResultInfo[shotCenterPanelNo].m_ShotResult == ShotResult.IS_HIT)
		{
			// 戦姫花
			if (BattlePhase.GetSuccessionPhase(pitcher.M_TeamKey) < 2)
			{
				// Fighting spirit goes to the center unit on a center hit, under the same
				// phase-below-2 rule as single shots.
				BattleUiManager.SetFightingSpirit(Instance.m_ResultInfo[shotCenterPanelNo].m_Unit, AddFightingSpiritType.ATK_HIT);
			}
		}

		for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
		{
			if (Instance.m_ResultInfo[i].m_Valid == false ||
				Instance.m_ResultInfo[i].m_Unit == null ||
				Instance.m_ResultInfo[i].m_Unit.infield == false)
			{
				continue;
			}

			// An aerial center has a null unit and was skipped by the check above; NONE entries
			// play nothing.
			switch (Instance.m_ResultInfo[i].m_ShotResult)
			{
				case ShotResult.IS_HIT:
					Instance.PlayHitMotionArea(pitcher, i);
					break;
				case ShotResult.IS_CATCH:
					Instance.PlayCatchMotionArea(pitcher, i);
					break;
				case ShotResult.NONE:
					break;
				default:
					BattleDebug.LogError(Instance.m_ResultInfo[i].m_ShotResult);
					break;
			}
		}

		// 移動用種別
		Battle.ForceMoveType forceMoveType = Battle.ForceMoveType.NONE;
		switch (Instance.m_ResultInfo[shotCenterPanelNo].m_ShotResult)
		{
			case ShotResult.IS_HIT:
				// A center hit uses TORNADO_ON only when the center unit was curbed; the per-unit
				// motion instead goes by move value.
				forceMoveType = (Instance.m_ResultInfo[shotCenterPanelNo].m_Unit.curbType != Battle.CurbType.NONE) ? Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON : Battle.ForceMoveType.HIT_AERIAL_TORNADO_OFF;
				// ボールの所有権を奪われたことにする
				BattleBall.ChangeOwnership(Instance.m_ResultInfo[shotCenterPanelNo].m_Unit.clogsNo, false);
				// ボール追尾移動状態へ変更
				BattleBall.ChangeBallState(Battle.BallState.CatchPossesRage);
				// ロストボール
				BattleLoseBall.Instance.HitLoseBallSpin((Instance.m_IsSpecialShot) ? LoseBallType.SHOT_HIT_SP : LoseBallType.SHOT_HIT_NR);
				break;
			case ShotResult.IS_CATCH:
				forceMoveType = Battle.ForceMoveType.CATCH_BACK;
				// ボールの所有権を確率に従って剥奪する
				BattleBall.ChangeOwnership(Instance.m_ResultInfo[shotCenterPanelNo].m_Unit.clogsNo, true);
				// ボールと共に移動状態へ
				BattleBall.ChangeBallState(Battle.BallState.CatchPossesRage);
				break;
			case ShotResult.IS_AERIAL:
				// An aerial center with nobody hit or caught gets no force-move type, and so no
				// hit-slow outside the tutorial.
				forceMoveType = (Instance.IsThereHitOrCatchUnit) ? Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON : Battle.ForceMoveType.NONE;
				// ロストボール
				BattleLoseBall.Instance.HitLoseBallSpin((Instance.m_IsSpecialShot) ? LoseBallType.EMPTY_SHOT_SP : LoseBallType.EMPTY_SHOT_NR);

				break;
			default:
				BattleDebug.LogError("m_ShotResult: " + Instance.m_ResultInfo[shotCenterPanelNo].m_ShotResult);
				break;
		}

		// チュートリアルは例外的に発動させる
		if ((BattleData.isTutorial && TutorialBattle.IsHitSlow(BattlePhase.turnNum)) || (!BattleData.isTutorial && forceMoveType != Battle.ForceMoveType.NONE))
		{
			Instance.SetGameSpeedByShotResult(forceMoveType);
		}

		// All area popups use a fixed 0.3 delay, whatever the force-move type.
		float popUpDelay = 0.3f;
		for (int i = 1; i <= BattleConst.MAX_FIELD_PANEL; i++)
		{
			if (Instance.m_ResultInfo[i].m_Valid == false)
			{
				continue;
			}
			// 必ず呼ばれるようにすることだけ優先
			if (Instance.m_ResultInfo[i].m_PanelStatus == -1)
			{
				BattleStageManager.SetStatus(1 - pitcher.M_TeamKey, i, 1, 0/*dummy*/, 0/*dummy*/, true);
			}

			// Damage is shown after the delay but subtracted from hpNow at once, and the HP bar
			// total is then refreshed.
			if (Instance.m_ResultInfo[i].m_Unit != null && Instance.m_ResultInfo[i].m_Damage > 0)
			{
				// popup
				Instance.StartCoroutine(Instance.PopUpDamageDelay(Instance.m_ResultInfo[i].m_Unit, Instance.m_ResultInfo[i].m_Damage, popUpDelay));

				// damage
				Instance.m_ResultInfo[i].m_Unit.hpNow -= Instance.m_ResultInfo[i].m_Damage;

				// 残HPゲージ
				BattleUiManager.ChangeTotalDamage(Instance.m_ResultInfo[i].m_Unit);
			}
		}

		if (BattleData.isTutorial && TutorialBattle.ShotReachTutorialHappen(BattlePhase.turnNum))
		{
			BattleManager.TutorialBattleStep((Instance.m_ResultInfo[shotCenterPanelNo].m_ShotResult == Battle.ShotResult.IS_HIT)
				? TutorialTiming.SHOT_HIT : TutorialTiming.SHOT_CATCH);
		}
	}

	private void PlayHitMotionArea(BattleUnit pitcher, int panelNo)
	{
		// Hit presentation for one unit of an area shot, following the single-shot hit branch but
		// with no check for a zero move. Move and height are applied even for small pushes, such
		// as the 0.5 push of surrounding units, which gives a height of 0.25.
		BattleUnit hitUnit = m_ResultInfo[panelNo].m_Unit;
		// ヒットSE
		TypeCompatibility typeCompatibility = BattleUtil.GetTypeCompatibilityCorrection(pitcher, hitUnit);
		switch (typeCompatibility)
		{
			case TypeCompatibility.SUP:
				SEPlayer.Play("se_052_battle_shot_hit1");
				break;
			case TypeCompatibility.SAME:
				SEPlayer.Play("se_021_battle_hit_mecha1");
				break;
			case TypeCompatibility.INF:
				SEPlayer.Play("se_053_battle_shot_hit2");
				break;
		}
		// ボイス
		hitUnit.VoicePlay(CharaVoiceList.EVoiceType.eDamageS);


		// ヒットエフェクト
		bool play = false;
		UnityEngine.Quaternion effectRoatate = UnityEngine.Quaternion.LookRotation(hitUnit.unitPosition - pitcher.unitPosition);
		if (BattleBall.state == Battle.BallState.InSShot)
		{
			// The impact effect comes from the pitcher's data during a skill shot; otherwise the
			// generic hit effect is chosen by damage.
			play = pitcher.PlayEffect(BattleEffectData.TYPE.IMPACT, null, hitUnit.unitPosTf.localPosition, effectRoatate);
		}
		// エフェクト再生できないなら固定エフェクト再生
		if (!play)
		{
			BattleManager.Instance.PlayEffect((m_ResultInfo[panelNo].m_Damage >= 1000) ? "ef_btl_hit02" : "ef_btl_hit01", null, BattleBall.BallShow.position, effectRoatate);
		}

		// 高さ用の移動量算出(最大2m)
		float knockMoveHeight = UnityEngine.Mathf.Min(2.0f, m_ResultInfo[panelNo].m_MoveValue * 0.5f);

		// ノックバックSEを予約(被弾ユニットの骨格種別による)
		string BackSeName = BattleUtil.GetUnitSeName(hitUnit.boneType, (int)BattleUtil.SEType.EMOTION);
		BattleManager.PreserveSE(BackSeName);

		// 上方向に飛ばされる場合
		if (hitUnit.curbType == Battle.CurbType.UPPER_DIRECTION)
		{
			hitUnit.CurbDirection();
		}
		else
		{
			Battle.ForceMoveType forceMoveType = (m_ResultInfo[panelNo].m_MoveValue >= 2.5f) ? Battle.ForceMoveType.HIT_AERIAL_TORNADO_ON : Battle.ForceMoveType.HIT_AERIAL_TORNADO_OFF;
			hitUnit.AppointmentForceMoveXZ(BattleTime.currentBattleFrame + 2, (m_ResultInfo[panelNo].m_MoveFrame + 20), m_ResultInfo[panelNo].m_knockBackClosePosion, forceMoveType);
			hitUnit.AppointmentForceMoveY(BattleTime.currentBattleFrame + 2, m_ResultInfo[panelNo].m_MoveFrame, knockMoveHeight, 0, Battle.AerialStatus.HIT_BLOW_OFF);
			hitUnit.SetBlowOffInfo(2 + (int)(m_ResultInfo[panelNo].m_MoveFrame), Battle.HitType.BLOW_OFF);
		}

		// ホームパネルの移動予約を行う
		if (BattleUtil.Included(m_ResultInfo[panelNo].m_knockBackClosePanelNo, 1, BattleConst.MAX_FIELD_PANEL))
		{
			// The home panel is reassigned whenever the target is a field panel, even when it
			// equals the current one.
			hitUnit.SetHomePanel(m_ResultInfo[panelNo].m_knockBackClosePanelNo);
		}

		// ドロップアイテム発生
		if (!BattleData.multiPlay && hitUnit.M_TeamKey == BattleConst.enemy_team_key)
		{
			// Same drop rule as single-target hits: curbed enemies only, single-player only, the
			// counter lowered on each curbing hit, and the item spawned at 0.
			if (hitUnit.curbType != Battle.CurbType.NONE && 0 < hitUnit.dropTimeCount && !RuntimeData.BattleDropItemUnitList.Contains(hitUnit.M_UnitNo))
			{
				hitUnit.dropTimeCount -= 1;
				if (hitUnit.dropTimeCount == 0)
				{
					int itemType = -1;
					if (int.TryParse(hitUnit.dropItemResource, out itemType) == false)
					{
						BattleDebug.LogError("hitUnit.dropItemResource が null です.");
						itemType = 0;
					}

					// アイテム生成
					var asset = CMNUtil.InstantiatePrefub("Prefabs/Battle/Item/DropItem00" + hitUnit.dropItemResource, "DropItem00" + hitUnit.dropItemResource, BattleManager.defaultEffectRoot);
					if (asset == null)
					{
						BattleDebug.LogError("ドロップアイテムのキューブプレハブがありません");
					}
					else
					{
						// ユニットの位置に置く
						asset.transform.localPosition = hitUnit.unitPosTf.localPosition;

						// UIに追加する
						BattleUiManager.AddDropItem(itemType, hitUnit.M_UnitNo, hitUnit.unitVertical.position + UnityEngine.Vector3.up * 0.5f);
					}
				}
			}
		}
	}
	private void PlayCatchMotionArea(BattleUnit pitcher, int panelNo)
	{
		// Catch presentation for a unit that caught an area shot. It starts the catch-back move at
		// once and changes the home panel if the walk ended elsewhere;
		// CheckAndPlayContactMotionArea handles ball ownership.
		BattleUnit hitUnit = m_ResultInfo[panelNo].m_Unit;

		// SE
		SEPlayer.Play("se_018_battle_catch_shot");
		SEPlayer.Play("se_023_battle_catch_and_back", 4f);
		// ボイス
		hitUnit.VoicePlay(CharaVoiceList.EVoiceType.eCatch);

		// 回転情報取得
		UnityEngine.Quaternion effectRoatate = UnityEngine.Quaternion.LookRotation(hitUnit.unitPosition - pitcher.unitPosition);

		// キャッチしたエフェクト再生
		BattleManager.Instance.PlayEffect("ef_btl_Landing02", null, BattleUtil.ProjectToXzPlane3(BattleBall.BallShow.position), effectRoatate);

		hitUnit.ForceMoveBegin(m_ResultInfo[panelNo].m_MoveFrame, m_ResultInfo[panelNo].m_knockBackClosePosion, Battle.ForceMoveType.CATCH_BACK);
		if (hitUnit.M_HomePanel != m_ResultInfo[panelNo].m_knockBackClosePanelNo)
		{
			hitUnit.SetHomePanel(m_ResultInfo[panelNo].m_knockBackClosePanelNo);
		}
	}
}
