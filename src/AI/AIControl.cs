/*
 * Builds the computer side's command for one battle turn. On attack the command is a chain of
 * throwing units that ends at an enemy unit or a panel. On defence it is a list of home-panel
 * moves paid for in fighting-spirit points. Run maps the turn number to a rule set in the AIInfo
 * tables, checks each action's judge through the Cnd dispatch table, and runs the action's linked
 * jobs through the Job dispatch table; the first chain whose last job returns true supplies the
 * command, and otherwise DefaultAI or DefaultAINon builds a random one. Jobs share state only
 * through m_ThrowUnitNo, m_PanelShot, m_HomePanelList and m_UseSkill. ClearCommand resets that
 * state before each attempt, and CreateAttackCommand or CreateDefenseCommand copies it into the
 * single reused BattleCommand.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Battle;

// ----------------------------------------------------------------------
// AI制御クラス
// ----------------------------------------------------------------------
namespace AI
{
	/// <summary>
	/// One instance serves repeated Run calls. SetData must supply the rule tables before Run can
	/// do more than its default behaviour, because a null m_AIData skips every rule. All groups,
	/// caches and command lists are fields, so calls on one instance must not overlap.
	/// </summary>
	public class AIControl
	{
		/// <summary>
		/// Holds the one BattleCommand that Run returns. Run creates it on the first call and
		/// overwrites its fields on every later call, so a caller that keeps a returned command
		/// will see it change on the next Run.
		/// </summary>
		public class AIAction
		{
			public BattleCommand	moveData;
		};

		// 戦気を消費する行動の単位
		public const int FIGHT_SPIRIT_SMALL = 100;
		/// <summary>
		/// One unit of points is 100. GetFightingSpiritPoint charges this much for each throw added
		/// after the ball holder. A move costs path length × unit cost × this value, so a two-step
		/// move for a cost-1 unit costs 200.
		/// </summary>
		public const int FIGHT_SPIRIT_SMALL_SP = FIGHT_SPIRIT_SMALL;
		public const int FIGHT_SPIRIT_ENABLE_SP	= FIGHT_SPIRIT_SMALL; // テンションガードができる値

		// 戦略タイプ
		private const int STRATEGY_TYPE_ATK = 1;	// 攻撃時のAI行動で利用
		/// <summary>
		/// DefaultAINon, DefaultAI, JobRun and the defence jobs compare m_StrategyType with the
		/// literal 1 instead of STRATEGY_TYPE_ATK, so these two values must stay as they are.
		/// </summary>
		private const int STRATEGY_TYPE_DEF = 2;	// 防御時のAI行動で利用

		/// <summary>
		/// Rule tables that Run and the runners read by index: strategyInfos by strategy number,
		/// then actInfos, judgeInfos, conds and jobs by the index stored in each record. If this is
		/// null, Run uses only the default behaviour.
		/// </summary>
		private AIInfo			m_AIData;			// AIパラメータ
		/// <summary>
		/// Replaced on every Run. The code mixes list slots and M_UnitNo values
		/// (CreateDefenseCommand, CheckMoveField_Panel, the movers), so slot i must hold unit
		/// number i. Element 0 supplies the own team key everywhere.
		/// </summary>
		private List<BattleUnit>m_MyGroup;
		/// <summary>
		/// Target side for the attack jobs. Its element 0 supplies the team key that is passed to
		/// GetRandomPanel and the other panel pickers.
		/// </summary>
		private List<BattleUnit>m_EnemyGroup;
		private AIAction		m_AIAction;			// AIアクション

		/// <summary>
		/// Throw chain for the current attempt. Values under 10 are own unit numbers, and 10 + n
		/// means enemy unit n as the target. On attack ClearCommand puts the ball holder first.
		/// Example: [2, 4, 13] is holder 2 passing to 4, who then throws at enemy 3.
		/// </summary>
		private List<int>		m_ThrowUnitNo = new List<int>();
		/// <summary>
		/// Own unit numbers that SetSpecial accepted for a special skill during this attempt.
		/// ClearCommand clears it with the rest of the command state.
		/// </summary>
		private List<int>		m_UseSkill = new List<int>();
		/// <summary>
		/// Queued defensive moves. CheckMoveField_Panel and CheckMoveField_Unit read it so that two
		/// units do not take one panel or one unit is not queued twice, and GetFightingSpiritPoint
		/// subtracts each entry's cost from the own budget.
		/// </summary>
		private List<AIPanelData>	m_HomePanelList = new List<AIPanelData>();
		/// <summary>
		/// Odd numbers select attack rule sets and even numbers select defence rule sets; Run
		/// derives the number from its no argument.
		/// </summary>
		private int				m_StrategyNo;		// 現在の法則の番号
		private int				m_StrategyType;		// 攻撃か防御か判定に使う
		/// <summary>
		/// 0 means no panel target. GetRandomPanel also returns 0 when every panel is flagged, and
		/// CreateAttackCommand appends its trailing entry only when this is above 0.
		/// </summary>
		private int				m_PanelShot;		// 投球先のパネル

		/// <summary>
		/// Dispatch tables indexed by AIConditionData.condNo and AIJobData.jobNo. Rule data
		/// therefore names methods purely by number, and the constructor's ordering is what gives
		/// each number its meaning.
		/// </summary>
		private CndFunc[]		m_CndFunc;
		private JobFunc[]		m_JobFunc;

		// 指定されたキャッチャーの移動可能パネルリスト
		private int[,,] m_ShortesPathList_MY = null;
		/// <summary>
		/// GetShortesPathList fills these lazily for team keys 0 and 1, and Run drops them at the
		/// start of each call so a table from an earlier turn is not reused. Entries are read as
		/// [unitNo, panelNo, 0], and the movers treat a value of 0 or less as unreachable.
		/// </summary>
		private int[,,] m_ShortesPathList_OP = null;

		public AIControl()
		{
			// Slots 0–29 hold Cnd000–Cnd029 in order. The tail is padded with Cnd000, which
			// returns true, so a condition number in the padded range always passes, while a
			// number past the end of the array throws IndexOutOfRangeException.
			m_CndFunc	= new CndFunc[]
			{
				Cnd000, Cnd001, Cnd002, Cnd003, Cnd004, Cnd005, Cnd006, Cnd007, Cnd008, Cnd009, Cnd010,
				Cnd011, Cnd012, Cnd013, Cnd014, Cnd015, Cnd016, Cnd017, Cnd018, Cnd019, Cnd020, Cnd021, Cnd022, Cnd023, Cnd024, Cnd025, Cnd026, Cnd027, Cnd028, Cnd029,
				Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000,
				Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000, Cnd000,
			};

			// Each named JobNNN sits at index NNN. The gaps at 42–50, 68–70 and from 87 up hold
			// Job000, which returns false. A new job has to go in at its own number so that the
			// jobNo values in rule data keep pointing at the right methods.
			m_JobFunc	= new JobFunc[]
			{
				Job000, Job001, Job002, Job003, Job004, Job005, Job006, Job007, Job008, Job009, Job010, Job011, Job012, Job013, Job014, Job015, Job016, Job017, Job018,
				Job019, Job020, Job021, Job022, Job023, Job024, Job025, Job026, Job027, Job028, Job029, Job030, Job031, Job032, Job033, Job034, Job035, Job036, Job037,
				Job038, Job039, Job040, Job041, Job000, Job000, Job000, Job000, Job000, Job000, Job000, Job000, Job000, Job051, Job052, Job053, Job054, Job055, Job056,
				Job057, Job058, Job059, Job060, Job061, Job062, Job063, Job064, Job065, Job066, Job067, Job000, Job000, Job000,
				Job071, Job072, Job073, Job074, Job075, Job076, Job077, Job078, Job079, Job080, Job081, Job082, Job083, Job084, Job085, Job086,
				Job000, Job000, Job000, Job000, Job000, Job000, Job000, Job000, Job000, Job000, Job000, Job000, Job000
			};
		}

        /// <summary>
        /// Remainder with truncation toward zero, so the result has the sign of x: fmodf(7, 3) = 7
        /// − 2·3 = 1, and fmodf(−7, 3) = −7 − (−2)·3 = −1. The quotient is truncated through an int
        /// cast, so x / y must fit in an int.
        /// </summary>
        public float fmodf(float x, float y) {
            return x - (int)(x / y) * y;
        }

        // 計算範囲を[-PI, PI]とした剰余です. 引数xにPIを引き値域とした剰余計算後
        // それからPIを足してます.
        public float fmodfPI(float x) {
            x -= Mathf.PI;
            // Shifting by PI before the remainder and back after it wraps any angle into [-PI,
            // PI]. Example x = 4: 4 − PI ≈ 0.858 is positive, fmodf leaves 0.858, and subtracting
            // PI gives ≈ −2.28, which equals 4 − 2·PI. For x = 0 the shifted −PI takes the other
            // branch and comes back as 0.
            return x > 0.0f ? fmodf(x, Mathf.PI * 2) - Mathf.PI : fmodf(x, Mathf.PI * 2) + Mathf.PI;
        }

		// ------------------------------------------------------------
		//AIのパラメータをセットする
		//
		// 引　数：aiData = AIデータが格納された構造体
		// 戻り値：なし
		// ------------------------------------------------------------
		public virtual void SetData( AIInfo ai )
		{
			// Stores the reference as given. With null here, Run still makes its point check and
			// then goes straight to DefaultAI.
			m_AIData = ai;
		}

		// ------------------------------------------------------------
		// AIを起動する
		//
		// 引　数：my_group  = 自軍キャラクター
		//         enemy_group = 敵軍キャラクター
		//         enemy_cmd = 敵軍コマンド(評価処理で使用。nullの場合は最後の投球コマンドなし)
		// 戻り値：行動コマンド
		// ------------------------------------------------------------
		public virtual BattleCommand Run( BattlePhase.Type phase, int no, List<BattleUnit> myGroup, List<BattleUnit> enemyGroup, BattleCommand enemyCmd = null )
		{
			// Both groups are kept for the whole call because every condition, job and helper
			// reads them through these fields instead of through parameters.
			m_MyGroup = myGroup;
			m_EnemyGroup = enemyGroup;

			// AIアクションの生成
			if ( m_AIAction == null ) {
				m_AIAction = new AIAction();
				m_AIAction.moveData = new BattleCommand();
			}

			// 攻撃か防御か特定
			m_StrategyType = (phase == BattlePhase.Type.ATK_OPERATION) ? STRATEGY_TYPE_ATK : STRATEGY_TYPE_DEF;
			// 一度通って2打席目でクリアになってはだめなので、ここでクリアする.
			m_ShortesPathList_MY = null;
			m_ShortesPathList_OP = null;

			// 現在の法則を使っても良いか計算する
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// A no of 0 or less gives −1 here, or 0 on the defence branch. The check below
				// sends that to DefaultAI, so strategyInfos is only ever indexed from 1 upward.
				m_StrategyNo = 1 + (no-1) * 2;			// 1 → 1, 2 → 3, 3 → 5
			} else {
				m_StrategyNo = 1 + (no-1) * 2 + 1;		// 1 → 2, 2 → 4, 3 → 6
			}

			// AIのアクションデータを設定
			m_AIAction.moveData.user_id			= 0;			// AIはユーザーIDなし
			m_AIAction.moveData.phase_id		= (int)phase;
			m_AIAction.moveData.turn_start_fs_for_op	= 0;		// AIは使わない
			// ClearCommand has to run after m_StrategyType is set, because on attack it seeds the
			// throw chain with the current ball holder.
			ClearCommand();

			// 法則がないのでデフォルトの動作
			if ( m_StrategyNo <= 0 ) {
				return DefaultAI();
			}

			// コズモが少ない時は, 投球した時の行動全てが禁止です.
			int cosmo = BattleManager.GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
			// This gate reads the team's raw points, not the adjusted figure, and it applies even
			// when rule tables exist. Below 100 points no rule is tried, and DefaultAINon builds
			// the command.
			if (cosmo < FIGHT_SPIRIT_SMALL) {
				return DefaultAINon();
			}
			// AIのアクション条件をチェックする
			if ( m_AIData != null ) {
				// Each action pairs one judge, which ANDs a run of conditions, with the head of a
				// job chain. Actions are tried in table order, and the first action whose judge
				// passes and whose chain ends in true supplies the command.
				AIStrategyInfo	strategy = m_AIData.strategyInfos[m_StrategyNo];

				// 条件に合う残りの行動をとる
				for ( int i = 0; i < strategy.actNum; i++ ) {
					AIActInfo		act = m_AIData.actInfos[strategy.actIndex + i];

					// 判定を実行
					if ( CheckJudgeInfo( m_AIData.judgeInfos[act.judgeIndex] ) == false ) {
						continue;
					}
					// AIの行動決定
					if ( JobRun( m_AIData.jobs[act.jobIndex], m_AIAction ) == true ) {
						return m_AIAction.moveData;
					}
					// A failed chain may have left throws, moves or skills behind. Clearing here
					// keeps them out of the next action's attempt, and on attack it puts the ball
					// holder back as the first entry.
					ClearCommand();
				}
			}

			// デフォルトの動作
			return DefaultAI();
		}

		// 最後に行う行動(投球、移動)を作る
		private void CreateAttackCommand()
		{
			// The entry 17 is appended only when a panel target exists. GetNowSpecialNo skips it
			// because it is 10 or more.
			if ( m_PanelShot > 0 ) {
				m_ThrowUnitNo.Add(17);		// 最後に投球キャラを入れる
			}

			// BattleCommand作成し関数を抜ける
			m_AIAction.moveData.phase_id	= 3;
			m_AIAction.moveData.throw_unit_no = m_ThrowUnitNo.ToArray();
			m_AIAction.moveData.last_throw_assgin_panel	= m_PanelShot;
			m_AIAction.moveData.home_panel_list = null;

			// defaultAIと同等の処理を行う.
			if (m_AIAction.moveData.last_throw_assgin_panel == 0 &&
			    m_AIAction.moveData.throw_unit_no.Length == 0) {
				BattleDebug.Log("AIでショットの条件が揃わなかったのでdefaultが実行されます。");
				m_AIAction.moveData.last_throw_assgin_panel = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
			}
		}

		// 移動キャラを作る
		private void CreateDefenseCommand()
		{
			// BattleCommand作成し関数を抜ける
			m_AIAction.moveData.phase_id				= 4;
			// A defence command carries no throws, so the array is nulled instead of being left
			// over from an earlier attack call.
			m_AIAction.moveData.throw_unit_no			= null;
			m_AIAction.moveData.home_panel_list			= new int[6];
			// Every unit starts at its current home panel, so units that were not picked stay
			// where they are. Queued moves then overwrite their slot, and if one unit were queued
			// twice the later entry would win. At least six units are required in m_MyGroup.
			for ( int i=0; i<6; i++ ) {
				m_AIAction.moveData.home_panel_list[i]	= m_MyGroup[i].M_HomePanel;
			}
			foreach ( AIPanelData data in m_HomePanelList ) {
				m_AIAction.moveData.home_panel_list[data.unitNo]	= data.panelNo;
			}
		}

		// ----------------------
		// コマンド一式リセット
		// ----------------------
		private void ClearCommand()
		{
			m_ThrowUnitNo.Clear();
			m_UseSkill.Clear();
			m_HomePanelList.Clear();
			m_PanelShot = 0;

			// 攻撃時は現在のボール所有者を投球リストに入れる
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// ownershipUnitClogsNo packs team × 10 + unit, so % 10 keeps the unit number: 13
				// becomes unit 3.
				m_ThrowUnitNo.Add(BattleBall.ownershipUnitClogsNo % 10);
			}
		}
		// 今回投げて良い番号を取る
		private int GetNowLastThrowNo()
		{
			// Throws on an empty chain, and on defence the chain is empty, so only attack paths
			// may call this. The % 10 turns an enemy target code such as 12 into 2.
			return m_ThrowUnitNo[m_ThrowUnitNo.Count-1] % 10;
		}
		// 一つ前に投げた番号を取る
		private int GetNowReturnThrowNo()
		{
			// Returns the entry before the last one, or −1 when the chain holds a single entry.
			// Filters that compare against this value therefore exclude nothing on the first pass.
			// Example: [2, 5] gives 2.
			int tmpReturn = m_ThrowUnitNo.Count-2;
			if ( tmpReturn >= 0 ) {
				return m_ThrowUnitNo[tmpReturn] % 10;
			}
			return -1;
		}

		// 必殺技を使用する番号を取る
		private int GetNowSpecialNo()
		{
			// Scans backward for the newest own unit, meaning a code under 10, and skips enemy
			// targets: [3, 12] gives 3. With no own unit in the chain it returns 0, which
			// SetSpecial then reads as slot 0.
			for ( int i = m_ThrowUnitNo.Count - 1; i >= 0; i-- ) {
				if ( m_ThrowUnitNo[i] < 10 ) {
					return m_ThrowUnitNo[i];
				}
			}
			return 0;
		}

		// コズモが足りないので発動もさせません
		// defaultAIと同等の処理が呼ばれる.
		private BattleCommand DefaultAINon()
		{
			BattleDebug.Log( "コズモが足りないので行動できません。: StrategyType = " + m_StrategyType + " : StrategyNo = " + m_StrategyNo );

			// On defence the move list was already emptied by ClearCommand in Run, so the command
			// simply keeps every unit on its home panel.
			if ( m_StrategyType == 1 ) {
				ClearCommand();
				m_PanelShot			= GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				CreateAttackCommand();
			} else {
				CreateDefenseCommand();
			}

			return m_AIAction.moveData;
		}

		// AIのデフォルト行動
		private BattleCommand DefaultAI()
		{
			BattleDebug.Log( "AIの行動チェックで条件がそろわなかったのでdefaultが実行されます。: StrategyType = " + m_StrategyType + " : StrategyNo = " + m_StrategyNo );

			int myTeamKey = m_MyGroup[0].M_TeamKey;
			if ( m_StrategyType == 1 ) {
				// Read before ClearCommand, which rebuilds the chain from the same ball holder.
				int nowPichterUnitNo = BattleBall.ownershipUnitClogsNo % 10;

				ClearCommand();

				// コズモが十分にある場合的な行動の計算
				if ( BattleManager.GetFightingSpiritPoint(myTeamKey) >= FIGHT_SPIRIT_SMALL ) {
					int no1, no2, noSPS;
					// no1 defaults to slot 0, and no2 to −1, meaning no second pass. noSPS ends up
					// as the last unit added to the chain and becomes the special-skill candidate.
					no1 = noSPS = 0;
					no2 = -1;
					// An infield holder passes to an outfielder. Each eligible outfielder in slot
					// order replaces no1, and a random draw of 40 or less stops the scan early, so
					// unless a draw stops it the last eligible slot wins.
					if ( m_MyGroup[nowPichterUnitNo].infield ) {
						for ( int i = 0; i < m_MyGroup.Count; i++ ) {
							if ( m_MyGroup[i].removed )
								continue;
							if ( m_MyGroup[i].IsStatus(Battle.Status.Type.DON_PASS) )
								continue;
							if ( m_MyGroup[i].infield == false ) {
								no1 = i;
								if ( BattleUtil.GetAIRandomValue(0, 100) <= 40 )
									break;
							}
						}
						// The second pass goes to an infielder other than the holder, chosen the
						// same way with a stop threshold of 30.
						if ( BattleManager.GetFightingSpiritPoint(myTeamKey) >= FIGHT_SPIRIT_SMALL * 2 ) {
							for ( int i = 0; i < m_MyGroup.Count; i++ ) {
								if ( nowPichterUnitNo == i )
									continue;
								if ( m_MyGroup[i].removed )
									continue;
								if ( m_MyGroup[i].IsStatus(Battle.Status.Type.DON_PASS) )
									continue;
								if ( m_MyGroup[i].infield ) {
									no2 = i;
									if ( BattleUtil.GetAIRandomValue(0, 100) <= 30 )
										break;
								}
							}
						}
					} else {
						// An outfield holder passes to an infielder instead, and the scan stops
						// early on a draw of 50 or less.
						for ( int i = 0; i < m_MyGroup.Count; i++ ) {
							if ( m_MyGroup[i].removed )
								continue;
							if ( m_MyGroup[i].IsStatus(Battle.Status.Type.DON_PASS) )
								continue;
							if ( m_MyGroup[i].infield ) {
								no1 = i;
								if ( BattleUtil.GetAIRandomValue(0, 100) <= 50 )
									break;
							}
						}
					}

					// The chain becomes holder → no1 → no2, or holder → no1. The shot panel is
					// drawn on team 1 − myTeamKey, which relies on team keys being 0 and 1.
					if ( no2 >= 0 ) {
						m_ThrowUnitNo.Add(no1);
						m_ThrowUnitNo.Add(no2);
						m_PanelShot = GetRandomPanel(1 - myTeamKey);
						noSPS = no2;
					} else {
						m_ThrowUnitNo.Add(no1);
						m_PanelShot = GetRandomPanel(1 - myTeamKey);
						noSPS = no1;
					}

					// 戦気が十分にあって必殺技を打てる時は確率で打つ
					if ( m_MyGroup[noSPS].infield && BattleManager.GetFightingSpiritPoint(myTeamKey) - m_MyGroup[noSPS].specialSkillFightSpirit >= BattleConst.FS_POINT_MIN*100 && BattleUtil.GetAIRandomValue(0, 100) <= 40 ) {
						SetSpecial(noSPS);
					}
				} else {
					// With under 100 points there is no pass. The holder throws at a random panel
					// and has its own draw of 20 or less for a special.
					m_PanelShot = GetRandomPanel(1 - myTeamKey);
					if ( m_MyGroup[nowPichterUnitNo].infield && BattleManager.GetFightingSpiritPoint(myTeamKey) - m_MyGroup[nowPichterUnitNo].specialSkillFightSpirit >= BattleConst.FS_POINT_MIN*100 && BattleUtil.GetAIRandomValue(0, 100) <= 20 ) {
						SetSpecial(nowPichterUnitNo);
					}
				}

				CreateAttackCommand();

			} else {
				// HPが50%以下のキャラを最短距離のパネルへ移動させる
				CalcMoveDist( -1, AIControl.MOVE_COND_TYPE.HP_DOWN, 0.5f );

				CreateDefenseCommand();
			}

			return m_AIAction.moveData;
		}

		// 指定したチームユニットで一番コストパフォーマンスが良いショット先を指定
		private int GetShotTarget()
		{
			// Ties keep the earlier slot. If no enemy is infield the result is 0, even though slot
			// 0 may not be eligible. Scores are stage parameter type 2 at the panel that
			// BattleInput reports for each unit.
			int shotTargetNo = 0;
			int costPerformance = Int32.MinValue;
			for ( int i = 0; i < 6; i++ ) {
				BattleUnit tmpUnit = m_EnemyGroup[i];
				if (tmpUnit.removed) {
					continue;
				}
				if ( tmpUnit.infield ) {
					int homePanel		= BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo);
					int cfParam2		= BattleStageManager.GetCfParameter(tmpUnit.M_TeamKey, homePanel, 2);
					if ( cfParam2 > costPerformance ) {
						shotTargetNo	= i;
						costPerformance	= cfParam2;
					}
				}
			}

			return shotTargetNo;
		}

		// 指定されたチームキャッチャーの移動可能パネルリスト
		private int[,,] GetShortesPathList(int teamKey)
		{
			int[,,]	list = null;
			// Team key 0 uses one cache and any other key uses the second, so only keys 0 and 1
			// are told apart. Each table is built on first use within a Run call.
			if (0 == teamKey) {
				if (null == m_ShortesPathList_MY) {
					m_ShortesPathList_MY = BattleStageManager.GetShortestPathList(0, true);
				}
				list = m_ShortesPathList_MY;
			} else {
				if (null == m_ShortesPathList_OP) {
					m_ShortesPathList_OP = BattleStageManager.GetShortestPathList(1, true);
				}
				list = m_ShortesPathList_OP;
			}
			return list;
		}

		// ------------------------------------
		// 戦気消費行動は戦気を足りない時呼ばないようにする.
		// ------------------------------------
		private int GetFightingSpiritPoint(int teamKey)
		{
			int cosmo = BattleManager.GetFightingSpiritPoint(teamKey);
			// Other teams get their raw points, because pending spending only applies to the side
			// whose command is being built.
			if (m_MyGroup[0].M_TeamKey != teamKey) {
				return cosmo;
			}

			switch(m_StrategyType) {
			case STRATEGY_TYPE_ATK: {
				if (m_ThrowUnitNo.Count > 0) {
				// Every chain entry after the ball holder costs 100, enemy target codes included.
				// Example: 500 points with chain [2, 4, 13] leave 500 − 2 × 100 = 300.
				cosmo -= (m_ThrowUnitNo.Count - 1) * FIGHT_SPIRIT_SMALL;
				}
				break;
			}
			case STRATEGY_TYPE_DEF: {
					// Each queued move subtracts its own path-based cost. Example: 600 points with
					// moves costing 200 and 100 leave 300.
					foreach ( AIPanelData data in m_HomePanelList ) {
					cosmo -= data.fightingSpiritPoint;
					}
				break;
			}
			}

			return cosmo;
		}

		// ------------------------------------------------------------
		// 防御AI汎用関数  cfPoint ソート Best3を移動へ
		//
		// 引　数：panelType => 移動パネルのタイプ(攻撃:Attack/防御:Defence)
		//         condType  => 移動条件のタイプ(値の条件を使わない場合はsta)
		//         condParam => 条件に指定する値
		//         paramType => CalcにおけるCF値の種類
		//         moveNum   => 最大でいくつまで移動させるか
		// ------------------------------------------------------------
		protected void CalcMove(MOVE_PANEL_TYPE panelType, MOVE_COND_TYPE condType, float condParam, int paramType, int moveNum = 3)
		{
			// This spends from a local copy of the points. Each accepted move takes off a flat 100
			// regardless of its real path cost; CalcMoveUnit checks the real cost, which sits in the
			// queued AIPanelData, against the points left.
			int myTeamKey = m_MyGroup[0].M_TeamKey;
			int cosmo     = GetFightingSpiritPoint(myTeamKey);	// 現在のコズモ
			// Counts accepted CalcMoveUnit calls, including calls that return true without queuing
			// a move.
			int moveCount = 0;									// 移動させたキャラの数

			// 移動先パネルリストを作成
			List<AIPanelField> cfData = CreateSortCF(myTeamKey, paramType);

			// パネル移動キャラを抽選開始
			for ( int i = 0; i < 6; i++ ) {

				BattleUnit tmpUnit = m_MyGroup[i];
				if (tmpUnit.removed) {
					continue;
				}
				if ( tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ) {		// 麻痺キャラは移動しない
					continue;
				}
				// The local budget falls by 100 for each accepted move, and once it drops under
				// 100 every remaining unit is skipped. Example: 250 points allow at most two moves
				// (250, 150, then 50).
				if ( cosmo < FIGHT_SPIRIT_SMALL ) {							// コズモがMin未満なら移動させない
					continue;
				}

				// 指定したユニットが移動リストの移動条件と合っていれば自分の移動に置き換える.
				if ( CalcMoveUnit( tmpUnit, panelType, condType, condParam, paramType, cfData) == true ) {
					cosmo -= FIGHT_SPIRIT_SMALL;
					moveCount++;
				}

				// 移動しているキャラの数で判断
				if ( moveCount >= moveNum ) {
					break;
				}
			}
		}

		// ------------------------------------------------------------
		// 防御AI汎用関数 指定したユニットが総合順位内にいて移動条件に合っていたら移動先をセットする
		//
		// 引　数：unitNo    => 指定したユニットNo
		//         panelType => 移動パネルのタイプ(攻撃:Attack/防御:Defence/独自パネル:Unsest)
		//         condType  => 移動条件のタイプ(値の条件を使わない場合はsta)
		//         condParam => 条件に指定する値
		// 戻り値：true  = 移動可能(移動パネルにセットした)
		//         false = 移動不可
		// ------------------------------------------------------------
		protected bool CalcMoveUnit( BattleUnit tmpUnit, MOVE_PANEL_TYPE panelType, MOVE_COND_TYPE condType, float condParam, int paramType, List<AIPanelField>cfData )
		{
			// 移動しなくキャラは弾く
			if ( tmpUnit.removed ) {
				return false;
			}
			if ( tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ) {
				return false;
			}
			if ( tmpUnit.infield == false ) {
				return false;
			}

			MOVE_PANEL_TYPE	tmpPanelType = panelType;
			// The unit's current panel score under paramType is the bar a new panel must clear:
			// higher for AT, lower for DF.
			int paramPanelPoint	= BattleStageManager.GetCfParameter(tmpUnit.M_TeamKey, tmpUnit.M_HomePanel, paramType);

			// 指定した条件がOKか判定
			switch ( condType ) {
			case MOVE_COND_TYPE.VALID:
				break;
			// restHpRate is compared with condParam as a fraction, so callers pass percent / 100.
			// HP_UD never rejects a unit; it swaps AT and DF for units below the threshold.
			case MOVE_COND_TYPE.HP_UP:
				if ( tmpUnit.restHpRate >= condParam ) {
				} else {
					return false;
				}
				break;
			case MOVE_COND_TYPE.HP_DOWN:
				if ( tmpUnit.restHpRate <= condParam ) {
				} else {
					return false;
				}
				break;
			case MOVE_COND_TYPE.HP_UD:
				if ( tmpUnit.restHpRate >= condParam ) {
					// OKならそのまま
				} else {
					// NGなら反対の処理
					tmpPanelType = (panelType == MOVE_PANEL_TYPE.AT ? MOVE_PANEL_TYPE.DF : MOVE_PANEL_TYPE.AT );
				}
				break;
			}

			// キャラの移動パネルを入れる
			switch ( tmpPanelType ) {
			case MOVE_PANEL_TYPE.AT:
				// Tries the three best-scoring panels in order. The first free panel that scores
				// above the current one ends the search. If its path is positive and affordable
				// the move is queued; an unaffordable path moves on to the next panel; a path
				// entry of 0 or less returns true with nothing queued.
				for ( int j = 0; j < 3; j++ ) {
					if ( CheckMoveField_Panel(tmpUnit.M_TeamKey, cfData[j].panelNo) &&
							paramPanelPoint < cfData[j].cfPoint ) {
						int[,,]	shortesPathList = GetShortesPathList(tmpUnit.M_TeamKey);
						if ( shortesPathList[tmpUnit.M_UnitNo, cfData[j].panelNo, 0] > 0 ) {
							// Cost is path length × unit cost × 100. Two steps for a cost-2 unit
							// is 400, checked against the budget net of moves already queued.
							int fightingSpiritPoint = shortesPathList[tmpUnit.M_UnitNo, cfData[j].panelNo, 0] * tmpUnit.cost * FIGHT_SPIRIT_SMALL;
							if ( GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey) < fightingSpiritPoint ) {
								continue;
							}
							m_HomePanelList.Add( new AIPanelData( tmpUnit.M_UnitNo, cfData[j].panelNo, fightingSpiritPoint ) );	// 移動パネルリストへ追加
						}
						return true;
					}
				}
				break;
			case MOVE_PANEL_TYPE.DF:
				for ( int j = 0; j < 3; j++ ) {
					// DF walks the ranking from the bottom (indices 8, 7 and 6 of the nine panels)
					// and looks for a free panel that scores below the current one.
					int listNo = cfData.Count - 1 - j;
					if ( CheckMoveField_Panel(tmpUnit.M_TeamKey, cfData[listNo].panelNo ) &&
					        paramPanelPoint > cfData[listNo].cfPoint ) {
						int[,,] shortesPathList = GetShortesPathList(tmpUnit.M_TeamKey);
						if ( shortesPathList[tmpUnit.M_UnitNo, cfData[listNo].panelNo, 0] > 0 ) {
							int fightingSpiritPoint = shortesPathList[tmpUnit.M_UnitNo, cfData[listNo].panelNo, 0] * tmpUnit.cost * FIGHT_SPIRIT_SMALL;
							if ( GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey) < fightingSpiritPoint ) {
								continue;
							}
							m_HomePanelList.Add( new AIPanelData( tmpUnit.M_UnitNo, cfData[listNo].panelNo, fightingSpiritPoint ) );
						}
						return true;
					}
				}
				break;
			}
			return false;
		}

		// ------------------------------------------------------------
		// 防御AI汎用関数　移動可能範囲に指定条件を満たすキャラクターがいれば移動させる
		//
		// 引　数：distPanelNum = 移動さえたいパネル番号　-1=移動限界値、0=その場、1～9=進めたいパネル番号
		//         condType   => 移動条件のタイプ(値の条件を使わない場合はsta)
		//         condParam  => 条件に指定する値
		// 戻り値：誰かを移動させたらtrue
		// ------------------------------------------------------------
		protected bool CalcMoveDist( int distPanelNum, MOVE_COND_TYPE condType, float condParam )
		{
			bool isMove = false;
			// Every eligible unit gets its own attempt, so several units may move. Each success
			// lowers the budget that later units see through GetFightingSpiritPoint.
			for ( int i = 0; i < 6; i++ ) {
				BattleUnit tmpUnit = m_MyGroup[i];
				if (tmpUnit.removed) {
					continue;
				}
				if ( tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ) {
					continue;
				}
				if ( tmpUnit.infield == false ) {
					continue;
				}
				if ( CalcMoveUnitDist( tmpUnit, distPanelNum, condType, condParam ) == true ) {
					isMove = true;
				}
			}
			return isMove;
		}

		// ------------------------------------------------------------
		// 防御AI汎用関数 移動可能範囲に指定したキャラクターがおり、条件を満たしていたら移動させる
		//
		// 引　数：unitNo     => 自分のユニットNo
		//         distPanelNum = 移動さえたいパネル番号　-1=移動限界値、0=その場、1～9=進めたいパネル番号
		//         condType   => 移動条件のタイプ(値の条件を使わない場合はsta)
		//         condParam  => 条件に指定する値
		// 戻り値：true  = 移動成功(移動パネルにセットした)
		//         false = 移動失敗
		// ------------------------------------------------------------
		protected bool CalcMoveUnitDist( BattleUnit tmpUnit, int distPanelNum, MOVE_COND_TYPE condType, float condParam )
		{
			// 移動しなくキャラは弾く
			if ( tmpUnit == null ) {
				return false;
			}
			if ( tmpUnit.removed ) {
				return false;
			}
			if ( tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ) {
				return false;
			}
			if ( tmpUnit.infield == false ) {
				return false;
			}
			// A unit already in m_HomePanelList is not queued a second time.
			if ( CheckMoveField_Unit(tmpUnit.M_UnitNo) ) {	// AIが移動にセットしているキャラだったらNG
				return false;
			}

			// 指定した条件がOKか判定
			switch ( condType ) {
			case MOVE_COND_TYPE.VALID:
				break;
			case MOVE_COND_TYPE.HP_UP:
				if ( tmpUnit.restHpRate >= condParam ) {
				} else {
					return false;
				}
				break;
			case MOVE_COND_TYPE.HP_DOWN:
				if ( tmpUnit.restHpRate <= condParam ) {
				} else {
					return false;
				}
				break;
			}


			int[,,] shortesPathList = GetShortesPathList(tmpUnit.M_TeamKey);


			// 移動可能なパネルを抽出し距離が近い順へソート
			List<int> moveList = new List<int>();
			int maxLen = Int32.MaxValue;
			// Panels 1–9 are scanned in order. A panel becomes a candidate only if it is free and
			// its path entry is positive.
			for ( int paramPanelNo=1; paramPanelNo<=9; paramPanelNo++ ) {
				// 先に指定したキャラが入っているならパス
				if (CheckMoveField_Panel(tmpUnit.M_TeamKey, paramPanelNo) == false) {
					continue;
				}
				// 移動限界値を超えているならパス
				if (shortesPathList[tmpUnit.M_UnitNo, paramPanelNo, 0] <= 0) {
					continue;
				}
				// With distPanelNum below 0 only the shortest positive distance counts. A shorter
				// panel resets maxLen and empties the list before its cost is checked, so if the
				// nearest panels are unaffordable no farther panel is taken. Example: lengths 3,
				// 1, 1 leave candidates only from the two length-1 panels.
				if (distPanelNum < 0) {		// 移動距離の条件が-1以下だったら移動可能距離が短いパネルを詰める
					if (maxLen > shortesPathList[tmpUnit.M_UnitNo, paramPanelNo, 0]) {
						maxLen = shortesPathList[tmpUnit.M_UnitNo, paramPanelNo, 0];
						moveList.Clear();
					}
						int fightingSpiritPoint = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
						if ( maxLen == shortesPathList[tmpUnit.M_UnitNo, paramPanelNo, 0] && fightingSpiritPoint >= ( shortesPathList[tmpUnit.M_UnitNo, paramPanelNo, 0] * tmpUnit.cost ) * FIGHT_SPIRIT_SMALL ) {
						moveList.Add(paramPanelNo);
					}
				}else if (shortesPathList[tmpUnit.M_UnitNo, paramPanelNo, 0] == distPanelNum) {
					int fightingSpiritPoint = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
					if ( fightingSpiritPoint >= ( shortesPathList[tmpUnit.M_UnitNo, paramPanelNo, 0] * tmpUnit.cost ) * FIGHT_SPIRIT_SMALL ) {
						moveList.Add( paramPanelNo );
					}
				}
			}

			if ( moveList.Count > 0 ) {
				// 移動できそうなパネルをランダムで1つ移動
				int movePanel = BattleUtil.GetAIRandomValue( 0, moveList.Count );
				int fightingSpiritPoint = shortesPathList[tmpUnit.M_UnitNo, moveList[movePanel], 0] * tmpUnit.cost * FIGHT_SPIRIT_SMALL;
				m_HomePanelList.Add( new AIPanelData( tmpUnit.M_UnitNo, moveList[movePanel], fightingSpiritPoint ) );
				return true;
			}

			return false;
		}


		// ------------------------------------------------------------
		// 防御AI汎用関数 移動可能範囲に指定条件を満たすキャラクターがいれば移動させる
		//
		// 引　数：distPanelSide = 移動させたいパネルの辺  0=マウンド、1=しゅび1つ目、2=しゅび2つ目、3=しゅび3つ目( 防御専用 )
		//         condType      => 移動条件のタイプ(値の条件を使わない場合はsta)
		//         condParam     => 条件に指定する値
		// 戻り値：誰かを移動させたらtrue
		// ------------------------------------------------------------
		protected bool CalcMoveSide( int distPanelNum, MOVE_COND_TYPE condType, float condParam )
		{
			// Same per-unit loop as CalcMoveDist, with the first parameter passed on as the side
			// number.
			bool isMove = false;
			for ( int i = 0; i < 6; i++ ) {
				BattleUnit tmpUnit = m_MyGroup[i];
				if (tmpUnit.removed) {
					continue;
				}
				if ( tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ) {
					continue;
				}
				if ( tmpUnit.infield == false ) {
					continue;
				}
				if ( CalcMoveUnitSide( tmpUnit, distPanelNum, condType, condParam ) == true ) {
					isMove = true;
				}
			}
			return isMove;
		}

		// ------------------------------------------------------------
		// 防御AI汎用関数 指定した条件のキャラクターがいれば指定した辺パネルへ移動させる( 防御専用 )
		//
		// 引　数：unitNo       => 自分のユニットNo
		//         distPanelSide = 移動させたいパネルの辺  0=マウンド、1=しゅび1つ目、2=しゅび2つ目、3=しゅび3つ目
		//         condType     => 移動条件のタイプ(値の条件を使わない場合はsta)
		//         condParam    => 条件に指定する値
		// 戻り値：true  = 移動成功(移動パネルにセットした)
		//         false = 移動失敗
		// ------------------------------------------------------------
		protected bool CalcMoveUnitSide( BattleUnit tmpUnit, int distPanelSide, MOVE_COND_TYPE condType, float condParam )
		{
			// 移動しなくキャラは弾く
			if ( tmpUnit == null ) {
				return false;
			}
			if ( tmpUnit.removed ) {
				return false;
			}
			if ( tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ) {
				return false;
			}
			if ( tmpUnit.infield == false ) {
				return false;
			}
			if ( CheckMoveField_Unit(tmpUnit.M_UnitNo) ) {	// AIが移動にセットしているキャラだったらNG
				return false;
			}

			// 指定した条件がOKか判定
			switch ( condType ) {
			case MOVE_COND_TYPE.VALID:
				break;
			case MOVE_COND_TYPE.HP_UP:
				if ( tmpUnit.restHpRate >= condParam ) {
				} else {
					return false;
				}
				break;
			case MOVE_COND_TYPE.HP_DOWN:
				if ( tmpUnit.restHpRate <= condParam ) {
				} else {
					return false;
				}
				break;
			}


			int[,,] shortesPathList = GetShortesPathList(tmpUnit.M_TeamKey);


			// 移動可能なパネルを抽出
			List<int> moveList = new List<int>();
			int[] tmpPanelSide = new int[3];
			// Side 1 means panels 1–3, side 2 means 4–6 and side 3 means 7–9. Any other value
			// leaves the array at zeros, which the loop skips, so nothing moves and false is
			// returned.
			if ( distPanelSide == 1 ) {
				tmpPanelSide[0] = 1;
				tmpPanelSide[1] = 2;
				tmpPanelSide[2] = 3;
			} else if (distPanelSide == 2) {
				tmpPanelSide[0] = 4;
				tmpPanelSide[1] = 5;
				tmpPanelSide[2] = 6;
			} else if ( distPanelSide == 3 ) {
				tmpPanelSide[0] = 7;
				tmpPanelSide[1] = 8;
				tmpPanelSide[2] = 9;
			}
			for ( int i = 0; i < tmpPanelSide.Length; i++ ) {
				int paramPanelNo = tmpPanelSide[i];
				if ( paramPanelNo <= 0 ) {
					continue;
				}
				// 先に指定したキャラが入っているならパス
				if ( CheckMoveField_Panel(m_MyGroup[0].M_TeamKey, paramPanelNo) == false ) {
					continue;
				}
				// 移動限界値を超えているならパス
				if ( shortesPathList[tmpUnit.M_UnitNo, paramPanelNo, 0] <= 0 ) {
					continue;
				}
				int fightingSpiritPoint = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
				if ( fightingSpiritPoint >= shortesPathList[tmpUnit.M_UnitNo, paramPanelNo, 0] * tmpUnit.cost*FIGHT_SPIRIT_SMALL ) {
					moveList.Add( paramPanelNo );
				}
			}

			if ( moveList.Count > 0 ) {
				// 移動できそうなパネルをランダムで1つ移動
				int movePanel = BattleUtil.GetAIRandomValue( 0, moveList.Count );
				int fightingSpiritPoint = shortesPathList[tmpUnit.M_UnitNo, moveList[movePanel], 0] * tmpUnit.cost*FIGHT_SPIRIT_SMALL;
				m_HomePanelList.Add( new AIPanelData( tmpUnit.M_UnitNo, moveList[movePanel], fightingSpiritPoint ) );
				return true;
			}

			return false;
		}

		// ------------------------------------------------------------
		// 防御AI汎用関数 移動可能範囲に指定条件を満たすキャラクターがいれば指定したパネルに移動させる
		//
		// 引　数：panelNo = 移動さえたいパネル番号　-1=移動限界値、0=その場、1～9=進めたいパネル番号
		// 戻り値：誰かを移動させたらtrue
		// ------------------------------------------------------------
		protected bool CalcMovePanel( int panelNo )
		{
			bool isMove = false;
			// All units aim at the same panel, so at most one of them is queued. Once an entry
			// targets the panel CheckMoveField_Panel rejects the rest, and a unit already standing
			// there that is not queued to move also blocks it.
			for ( int i = 0; i < 6; i++ ) {
				BattleUnit tmpUnit = m_MyGroup[i];
				if (tmpUnit.removed) {
					continue;
				}
				if ( tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ) {
					continue;
				}
				if ( tmpUnit.infield == false ) {
					continue;
				}
				if ( CalcMoveUnitPanel( tmpUnit, panelNo ) == true ) {
					isMove = true;
				}
			}
			return isMove;
		}

		// ------------------------------------------------------------
		// 防御AI汎用関数 指定したキャラクターのユニットが指定したパネルに移動可能であれば移動させる
		//
		// 引　数：unitNo       => 自分のユニットNo
		//         distPanelNum = 移動さえたいパネル番号　-1=移動限界値、0=その場、1～9=進めたいパネル番号
		// 戻り値：true  = 移動成功(移動パネルにセットした)
		//         false = 移動失敗
		// ------------------------------------------------------------
		protected bool CalcMoveUnitPanel( BattleUnit tmpUnit, int panelNo )
		{
			// 移動しなくキャラは弾く
			if ( tmpUnit == null ) {
				return false;
			}

			// Unlike the other single-unit movers, this one does not check removed, paralysis or
			// infield itself; CalcMovePanel filters those before calling it.
			if ( CheckMoveField_Unit(tmpUnit.M_UnitNo) ) {	// AIが移動にセットしているキャラだったらNG
				return false;
			}

			int[,,] shortesPathList = GetShortesPathList(tmpUnit.M_TeamKey);

			if ( CheckMoveField_Panel(tmpUnit.M_TeamKey, panelNo) == false ) {
				return false;
			}
			// A path entry of 0 or less returns true without queuing anything, so CalcMovePanel
			// can report a move when none was added.
			if ( shortesPathList[tmpUnit.M_UnitNo, panelNo, 0] <= 0 ) {
				return true;
			}

			// コズモチェック
			int fightingSpiritPoint = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
			int moveFightingSpiritPoint = ( shortesPathList[tmpUnit.M_UnitNo, panelNo, 0] * tmpUnit.cost ) * FIGHT_SPIRIT_SMALL;
			if ( fightingSpiritPoint < moveFightingSpiritPoint ) {
				return false;
			}
			m_HomePanelList.Add( new AIPanelData( tmpUnit.M_UnitNo, panelNo, moveFightingSpiritPoint ) );
			return true;
		}

		// 指定したチームのCFデータを作る
		private List<AIPanelField> CreateSortCF(int teamKey, int paramType)
		{
			// パネル毎のCFポイントを収集
			List<AIPanelField> cfData = new List<AIPanelField>();
			// Scores panels 1–9 for the given team with stage parameter paramType and keeps the
			// panel number with each score.
			for ( int i = 0; i < 9; i++ ) {
				int cfPoint = BattleStageManager.GetCfParameter(teamKey, i+1, paramType);
				cfData.Add( new AIPanelField( i+1, cfPoint ) );
			}
			// CFの多い順にソート
			cfData.Sort( delegate(AIPanelField a, AIPanelField b) {
			   	return b.cfPoint - a.cfPoint;
			} );

			return cfData;
		}

		private bool CheckMoveField_Panel(int teamKey, int movePanelNo)
		{
			// 到達できないパネルはパス
			if ( BattleStageManager.IsStatus(teamKey, movePanelNo, 1) ) {
				return false;
			}

			// 現在誰もいないパネルかチェック
			for ( int i=0; i<6; i++ ) {
				if ( m_MyGroup[i].M_HomePanel == movePanelNo && CheckMoveField_Unit(i) == false ) {
					// 現在誰かがいるが、移動予定ならOK
					return false;
				}
			}

			// 既に誰かを移動させる予定のパネルかチェック
			foreach ( AIPanelData data in m_HomePanelList ) {
				if ( data.panelNo == movePanelNo ) {
					return false;
				}
			}
			return true;
		}

		private bool CheckMoveField_Unit(int unitNo)
		{
			foreach ( AIPanelData data in m_HomePanelList ) {
				if ( data.unitNo == unitNo ) {
					return true;
				}
			}
			return false;
		}

		protected bool CheckJudgeInfo( AIJudgeInfo info )
		{
			// ANDs condNum consecutive conditions starting at condIndex, and a condNum of 0
			// passes. The first failure stops the loop, so later conditions, some of which draw
			// random numbers, are not evaluated.
			bool		isCndOk = true;						// 条件へのチェック結果

			for ( int i=0; i<info.condNum; i++ )
			{
				int		condIndex = info.condIndex + i;

				if ( CheckCondition(m_AIData.conds[condIndex]) == false )
				{
					isCndOk	= false;
					break;
				}
			}
			return isCndOk;
		}


		// ------------------------------------------------------------
		// 行動条件の確認( 各キャラクターの状態を確認する )
		//
		// 引　数：data     = 条件情報
		// 戻り値：条件を満たしていたらtrue
		// ------------------------------------------------------------
		protected bool CheckCondition( AIConditionData data )
		{
			// condNo indexes m_CndFunc directly, so a value past the end of the table throws.
			bool	isOk	= m_CndFunc[data.condNo]( data );		// 条件が適合しているかチェックする
			return isOk;
		}

		// ------------------------------------------------------------
		// ジョブ情報から各処理を呼び出す
		//
		// 引　数：job      = 各処理の情報
		//         action   = キャラ行動
		// 戻り値：行動を決定したらtrue
		// ------------------------------------------------------------
		protected virtual bool JobRun( AIJobData job, AIAction action )
		{
			// Jobs run along the jobNext links until a link is negative. Only the last job's
			// return value decides success, so jobs that merely add a pass return false and depend
			// on a later job in the chain.
			bool	isJobRun = false;		// 処理を行ったか
			bool	isRun = true;
			int		loop = 0;

			do {
				isJobRun = m_JobFunc[job.jobNo]( job, action );
				if ( job.jobNext >= 0 ) {
					job = m_AIData.jobs[job.jobNext];
				} else {
					isRun = false;
				}

				// The guard is checked before the counter moves, so at most 257 jobs run before
				// the break; loop is 256 during the 257th call.
				if ( loop > 255 ) {
					BattleDebug.Log( "AIが無限ループしています。 loop回数 = " + loop + "に達したので強制的に抜けます。" );
					break;
				}
				loop++;
			} while ( isRun );

			// The command is built only on success. On failure Run clears the lists before the
			// next rule.
			if ( isJobRun == true ) {
				if ( m_StrategyType == 1 ) {
					CreateAttackCommand();
				} else {
					CreateDefenseCommand();
				}
			}

			return isJobRun;
		}

		// 条件にあった値の高いキャラを選択する
		//
		// type  : 評価種類 1=HP 2=STR 3=VIT 4=DEX 5=AGI 6=相性 7=体調
		// field : フィールドの条件 (内野:INFIELD / 外野:OUTFIELD / 指定なし:ALL)
		// passEnable : 前投球キャラ/ピッチャーを無視するかどうか
		// 戻り値 : 該当キャラクター
		private BattleUnit SearchTargetUnitBigParam(int type, FIELD field, List<BattleUnit> group, bool passEnable)
		{
			// 初期値は初めのキャラ
			BattleUnit retUnitNo = group[0];
			// Starts at slot 0 with a bar of 0, and only a strictly higher value replaces the
			// pick, so ties keep the earlier unit. If no eligible unit beats 0, or type is outside
			// 1–7, the result is group[0] even when it was filtered out. Null is never returned,
			// so callers check removed on the result.
			int compareValue = 0;

			// 全キャラの条件をチェックする
			foreach ( BattleUnit tmpUnit in group ) {
				if (tmpUnit.removed) {
					continue;					// 不参加未登録はダメ
				}
				// On attack with passEnable, the current last thrower and the one before it are
				// excluded. On defence, units already queued to move are excluded.
				if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
					if ( passEnable ) {			// 一回でも投げるなら確認
						if ( tmpUnit.M_UnitNo == GetNowLastThrowNo() ) {
							continue;
						}
						if ( tmpUnit.M_UnitNo == GetNowReturnThrowNo() ) {
							continue;
						}
					}
				} else {
					if ( CheckMoveField_Unit(tmpUnit.M_UnitNo) ) {	// AIが移動にセットしているキャラだったらNG
						continue;
					}
				}

				switch ( field ) {
				case FIELD.INFIELD:						// フィールド内
					if ( tmpUnit.infield == false ) {
						continue;
					}
					break;
				case FIELD.OUTFIELD:					// フィールド外
					if ( tmpUnit.infield == true ) {
						continue;
					}
					break;
				}

				switch ( type ) {
				case 1:									// HP
					if ( tmpUnit.hpNow > compareValue ) {
						compareValue	= tmpUnit.hpNow;
						retUnitNo		= tmpUnit;
					}
					break;
				case 2:									// パワー
					if ( tmpUnit.unitParam.str > compareValue ) {
						compareValue	= tmpUnit.unitParam.str;
						retUnitNo		= tmpUnit;
					}
					break;
				case 3:									// スタミナ
					if ( tmpUnit.unitParam.vit > compareValue ) {
						compareValue	= tmpUnit.unitParam.vit;
						retUnitNo		= tmpUnit;
					}
					break;
				case 4:									// テクニック
					if ( tmpUnit.unitParam.dex > compareValue ) {
						compareValue	= tmpUnit.unitParam.dex;
						retUnitNo		= tmpUnit;
					}
					break;
				case 5:									// スピード
					if ( tmpUnit.unitParam.agi > compareValue ) {
						compareValue	= tmpUnit.unitParam.agi;
						retUnitNo		= tmpUnit;
					}
					break;
				case 6:									// 相性
					if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
						// On attack, type 6 scores only units whose team key is 1, using the hit
						// chance of the current last thrower against each of them.
						if ( tmpUnit.M_TeamKey == 1 ) {	// 相性の場合キャッチャーvsバッターの相性で決める(ターゲット内と言う条件で現投球キャラ)
							int judg = BattleUtil.GetHitProb(m_MyGroup[GetNowLastThrowNo()], tmpUnit, false);
							if ( judg > compareValue ) {
								compareValue	= judg;
								retUnitNo		= tmpUnit;
							}
						}
					}
					break;
				case 7:									// 体調
					if ( tmpUnit.unitParam.condition > compareValue ) {
						compareValue	= tmpUnit.unitParam.condition;
						retUnitNo		= tmpUnit;
					}
					break;
				}
			}
			return retUnitNo;
		}

		// 条件にあった値の低いキャラを選択する
		//
		// type  : 評価種類 1=HP 2=STR 3=VIT 4=DEX 5=AGI 6=相性 7=体調
		// field : フィールドの条件 (内野:INFIELD / 外野:OUTFIELD / 指定なし:ALL)
		// passEnable : 前投球キャラ/ピッチャーを無視するかどうか
		// 戻り値 : 該当キャラクター
		private BattleUnit SearchTargetUnitSmallParam(int type, FIELD field, List<BattleUnit> group, bool passEnable)
		{
			BattleUnit retUnitNo = group[0];
			// Mirror of the high search. The bar starts at int.MaxValue and only strictly lower
			// values replace the pick, so ties keep the earlier unit, and group[0] is the result
			// when nothing eligible is found.
			int compareValue = int.MaxValue;

			// 全キャラの条件をチェックする
			foreach ( BattleUnit tmpUnit in group ) {

				if (tmpUnit.removed) {
					continue;
				}

				if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
					if ( passEnable ) {			// 一回でも投げるなら確認
						if ( tmpUnit.M_UnitNo == GetNowLastThrowNo() ) {
							continue;
						}
						if ( tmpUnit.M_UnitNo == GetNowReturnThrowNo() ) {
							continue;
						}
					}
				} else {
					if ( CheckMoveField_Unit(tmpUnit.M_UnitNo) ) {	// AIが移動にセットしているキャラだったらNG
						continue;
					}
				}

				switch ( field ) {
				case FIELD.INFIELD:						// フィールド内
					if ( tmpUnit.infield == false ) {
						continue;
					}
					break;
				case FIELD.OUTFIELD:					// フィールド外
					if ( tmpUnit.infield == true ) {
						continue;
					}
					break;
				}

				switch ( type ) {
				case 1:									// HP
					if ( tmpUnit.hpNow < compareValue ) {
						compareValue	= tmpUnit.hpNow;
						retUnitNo		= tmpUnit;
					}
					break;
				case 2:									// パワー
					if ( tmpUnit.unitParam.str < compareValue ) {
						compareValue	= tmpUnit.unitParam.str;
						retUnitNo		= tmpUnit;
					}
					break;
				case 3:									// スタミナ
					if ( tmpUnit.unitParam.vit < compareValue ) {
						compareValue	= tmpUnit.unitParam.vit;
						retUnitNo		= tmpUnit;
					}
					break;
				case 4:									// テクニック
					if ( tmpUnit.unitParam.dex < compareValue ) {
						compareValue	= tmpUnit.unitParam.dex;
						retUnitNo		= tmpUnit;
					}
					break;
				case 5:									// スピード
					if ( tmpUnit.unitParam.agi < compareValue ) {
						compareValue	= tmpUnit.unitParam.agi;
						retUnitNo		= tmpUnit;
					}
					break;
				case 6:									// 相性
					if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
						// Here type 6 scores every eligible unit in the group, with no team-key
						// filter.
						int judg = BattleUtil.GetHitProb(m_MyGroup[GetNowLastThrowNo()], tmpUnit, false);
						if ( judg < compareValue ) {
							compareValue	= judg;
							retUnitNo		= tmpUnit;
						}
					}
					break;
				case 7:									// 体調
					if ( tmpUnit.unitParam.condition < compareValue ) {
						compareValue	= tmpUnit.unitParam.condition;
						retUnitNo		= tmpUnit;
					}
					break;
				}
			}
			return retUnitNo;
		}

		private bool CheckSpecial(int strategyType, BattleUnit unit)
		{
			if ( unit.removed ) {
				return false;
			}
			if ( unit.infield == false ) {	// 内野に入っていないと必殺技は無効
				return false;
			}
			// Only the skill at property index 0 is looked at. Attack needs activate_timing 5, and
			// defence accepts 1, 2 or 3.
			BattleSpecialSkillData skillData = unit.GetPropertySkillDataIndex(0);

			if ( strategyType == STRATEGY_TYPE_ATK ) {
				if (skillData.activate_timing == 5) {
					return true;
				}
			} else {
				if ( skillData.activate_timing == 1 ||
						skillData.activate_timing == 2 ||
						skillData.activate_timing == 3 ) {
					return true;
				}
			}

			return false;
		}

		// 必殺技をセットする
		private void SetSpecial(int no)
		{
			// no is an index into m_MyGroup. A skill that fails CheckSpecial is dropped without
			// any notice to the caller.
			if ( CheckSpecial(m_StrategyType, m_MyGroup[no]) ) {
				m_UseSkill.Add(no);
			}
		}

		// パネルをセットする
		private void SetPanelShot(int panelNo)
		{
			m_PanelShot	= panelNo;
		}

		/// <summary>
		/// The numeric values matter, because Job004 casts jobParam1 straight to this enum.
		/// </summary>
		public enum FIELD		// フィールド条件
		{
			INFIELD	= 1,		// 内野
			OUTFIELD,			// 外野
			ALL,				// 制限無し
		}

		// 投げていいリストへ入れるキャラ一覧を返す
		private List<int> SearchThrowList(BattleUnit unit, FIELD field = FIELD.ALL )
		{
			List<int> throwList = new List<int>();
			// An infield thrower asking for infield receivers gets an empty list. For an outfield
			// thrower the INFIELD case filters nothing, so every remaining candidate is returned.
			if ( unit.infield && field == FIELD.INFIELD ) {
				return throwList;
			}

			// 投げるキャラ
			foreach ( BattleUnit tmpUnit in m_MyGroup ) {
				if (tmpUnit.removed) {
					continue;
				}
				if ( tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) ) {	// ドンパスを連続して投げてはいけない
					continue;
				}
				if ( tmpUnit.M_UnitNo == unit.M_UnitNo ) {	// 自分と同じは入り込まない
					continue;
				}
				// On the first pass GetNowReturnThrowNo is −1, so this filter only takes effect
				// once the chain has two entries.
				if ( tmpUnit.M_UnitNo == GetNowReturnThrowNo() ) {	// 投球が1度だけならピッチャーと同じは入り込まない
					continue;
				}
				switch ( field ) {
				case FIELD.INFIELD:		// 内野指定
					break;
				case FIELD.OUTFIELD:	// 外野指定
					if ( tmpUnit.infield ) {	// 内野キャラは除外
						continue;
					}
					break;
				case FIELD.ALL:			// 指定なし
				default:
					break;
				}
				// 条件に合うキャラをリストに入れる
				if ( unit.infield && tmpUnit.infield ) {	// 投げるユニットが内野ならば内野に入っているユニットは排除
					continue;
				}
				throwList.Add( tmpUnit.M_UnitNo );
			}
			return throwList;
		}

		// 未使用のパネル番号を取得する
		private int GetRandomPanel(int teamKey)
		{
			// 未使用パネルのリストを作る
			List<int> remainingPanel = new List<int>();
			// Panels 1–9 without stage status flag 1 are eligible, and one is drawn at random. The
			// result 0 means none, which callers treat as no panel target.
			for ( int i = 0; i < 9; i++ ) {
				int panelNo = i + 1;

				// 投げられないパネルチェック
				if ( BattleStageManager.IsStatus(teamKey, panelNo, 1) ) {
					continue;
				}

				// OKならリストに入れる
				remainingPanel.Add( panelNo );
			}

			// ランダムでパネルを返す
			if ( remainingPanel.Count > 0 ) {
				int panelNo = BattleUtil.GetAIRandomValue( 0, remainingPanel.Count );
				return remainingPanel[panelNo];
			}

			// 無いなら投げない
			return 0;
		}

		// 指定したパネルの上下左右からパネルを取得する
		private int GetRandomAroundPanel(int teamKey, int referPanelNo)
		{
			List<int> remainingPanelNo = new List<int>();
			int panelNo = 0;

			// 指定パネルに基づき取る 上
			panelNo = BattleUtil.GetNbdPanel(referPanelNo, 0);
			// Neighbour numbers of 0 or less are skipped along with flagged panels. The result is
			// one random survivor, or 0 when none remain.
			if ( panelNo > 0 && !BattleStageManager.IsStatus(teamKey, panelNo, 1) ) {
				remainingPanelNo.Add(panelNo);
			}
			// 下
			panelNo = BattleUtil.GetNbdPanel(referPanelNo, 1);
			if ( panelNo > 0 && !BattleStageManager.IsStatus(teamKey, panelNo, 1) ) {
				remainingPanelNo.Add(panelNo);
			}
			// 左
			panelNo = BattleUtil.GetNbdPanel(referPanelNo, 2);
			if ( panelNo > 0 && !BattleStageManager.IsStatus(teamKey, panelNo, 1) ) {
				remainingPanelNo.Add(panelNo);
			}
			// 右
			panelNo = BattleUtil.GetNbdPanel(referPanelNo, 3);
			if ( panelNo > 0 && !BattleStageManager.IsStatus(teamKey, panelNo, 1) ) {
				remainingPanelNo.Add(panelNo);
			}
			if ( remainingPanelNo.Count > 0 ) {
				int cnt = BattleUtil.GetAIRandomValue(0, remainingPanelNo.Count);
				return remainingPanelNo[cnt];
			}
			return 0;
		}

		/// <summary>
		/// A condition receives only its record; all other state is read from the fields that Run
		/// set.
		/// </summary>
		public delegate	bool	CndFunc( AIConditionData data );

		//! 指定条件のない条件
        protected bool	Cnd000( AIConditionData info ) {
			// Passes unconditionally, which is also why it fills the unused table slots.
			return true;
		}

		//! まとめ = 指定数以上のチェック
        protected bool	Cnd001( AIConditionData info ) {
			bool		isCndOk = true;						// 条件へのチェック結果

			// Calls CheckCondition on condParam2 entries starting at condParam1, ANDed with an
			// early stop, so rule data can group conditions into nested blocks.
			for ( int i=0; i<info.condParam2; i++ ) {
				int		condIndex = info.condParam1 + i;
				if ( CheckCondition(m_AIData.conds[condIndex]) == false ) {
					isCndOk	= false;
					break;
				}
			}
			return isCndOk;
		}

		//! 指定確率(％)で成立
        protected bool	Cnd002( AIConditionData info ) {
			// Passes when condParam1 is greater than the random draw, so a larger condParam1
			// passes more often.
			return info.condParam1 > BattleUtil.GetAIRandomValue( 0, 99 );
		}

		//! 現在のボールの所有者が内野にいるか
        protected bool	Cnd003( AIConditionData info ) {
			// Decodes the ball holder as team = code / 10 and unit = code % 10. Code 13 is team 1,
			// unit 3, on whichever side that team is.
			int		teamKey			= BattleBall.ownershipUnitClogsNo / 10;
			int		tmpUnitNo		= BattleBall.ownershipUnitClogsNo % 10;
			BattleUnit tmpUnit		= BattleManager.GetUnit(teamKey, tmpUnitNo);
			return tmpUnit.infield;
		}

		//! 現在のボールの所有者が外野にいるか
        protected bool	Cnd004( AIConditionData info ) {
			int		teamKey			= BattleBall.ownershipUnitClogsNo / 10;
			int		tmpUnitNo		= BattleBall.ownershipUnitClogsNo % 10;
			BattleUnit tmpUnit		= BattleManager.GetUnit(teamKey, tmpUnitNo);
			return (tmpUnit.infield == false);
		}

		//! HPのどれかが 条件HP(％) 以下
        protected bool	Cnd005( AIConditionData info ) {
			// On attack only the ball holder is checked. On defence any non-removed infield own
			// unit at or below the rate passes. condParam1 is a percent, so 30 tests 0.30.
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				int		teamKey		= BattleBall.ownershipUnitClogsNo / 10;
				int		tmpUnitNo	= BattleBall.ownershipUnitClogsNo % 10;
				float	hpRate		= BattleManager.GetUnit(teamKey, tmpUnitNo).restHpRate;
				if ( hpRate <= info.condParam1 / 100.0f ) {
					return true;
				}
			} else {
				// 条件に合致した者が一人でもいれば条件成立
				for ( int i=0; i<6; i++ ) {
					BattleUnit tmpUnit = m_MyGroup[i];
					if (tmpUnit.removed) {
						continue;
					}
					if ( tmpUnit.infield && tmpUnit.restHpRate <= (info.condParam1 / 100f) ) {
						return true;
					}
				}
			}
			return false;
		}

		//! HPのどれかが 条件HP(％) 以上
        protected bool	Cnd006( AIConditionData info ) {
			// Same split as Cnd005 but at or above: condParam1 60 passes a holder at 0.75 and
			// fails one at 0.50.
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				int		teamKey		= BattleBall.ownershipUnitClogsNo / 10;
				int		tmpUnitNo	= BattleBall.ownershipUnitClogsNo % 10;
				float	hpRate		= BattleManager.GetUnit(teamKey, tmpUnitNo).restHpRate;
				if ( hpRate >= info.condParam1 / 100.0f ) {
					return true;
				}
			} else {
				// 条件に合致した者が一人でもいれば条件成立
				for ( int i=0; i<6; i++ ) {
					BattleUnit tmpUnit = m_MyGroup[i];
					if (tmpUnit.removed) {
						continue;
					}
					if ( tmpUnit.infield && tmpUnit.restHpRate >= (info.condParam1 / 100f) ) {
						return true;
					}
				}
			}
			return false;
		}

		//! ボールの所有者、または自軍のどれかのキャラが状態異常か？
        protected bool	Cnd007( AIConditionData info ) {
			int	conditionType = 2;
			// On attack the scope comes from condParam1: 1 means the ball holder, and any other
			// value means the whole own team. Defence always checks the whole team. SEAL is not in
			// this status set, unlike the set used by Job025 and Job026.
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				conditionType	= info.condParam1;	// 攻撃は条件パラメータで判定
			} else {
				conditionType	= 2;				// 防御は自軍全体
			}

			if (conditionType == 1) {
				int		teamKey		= BattleBall.ownershipUnitClogsNo / 10;
				int		tmpUnitNo	= BattleBall.ownershipUnitClogsNo % 10;
				BattleUnit tmpUnit = BattleManager.GetUnit(teamKey, tmpUnitNo);
				if (tmpUnit.removed) {
					return false;
				}

				if ( tmpUnit.IsStatus(Battle.Status.Type.POISON) == true
					|| tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) == true
					|| tmpUnit.IsStatus(Battle.Status.Type.TENSION) == true
					|| tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) == true ) {
					return true;
				}
			} else {
				for ( int i = 0; i < 6; ++i ) {
					BattleUnit tmpUnit = m_MyGroup[i];
					if (tmpUnit.removed) {
						continue;
					}
					if ( tmpUnit.IsStatus(Battle.Status.Type.POISON) == true
						 || tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) == true
						 || tmpUnit.IsStatus(Battle.Status.Type.TENSION) == true
						 || tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) == true ) {
						return true;
					}
				}
			}
			return false;
		}

		//! 指定キャラが内野にいるか？
        protected bool	Cnd008( AIConditionData info ) {
			// condParam1 is 1-based, so 1 means slot 0, and any value outside 1–6 fails.
			int		no			= info.condParam1 - 1;	// ユニットNo
			if ( no < 0 || no > 5 ) {
				return false;
			}
			BattleUnit tmpUnit = m_MyGroup[no];
			if (tmpUnit.removed) {
				return false;
			}
			return tmpUnit.infield;
		}

		//! 指定キャラが外野にいるか？
        protected bool	Cnd009( AIConditionData info ) {
			int		no			= info.condParam1 - 1;	// ユニットNo
			if ( no < 0 || no > 5 ) {
				return false;
			}

			BattleUnit tmpUnit = m_MyGroup[no];
			if (tmpUnit.removed) {
				return false;
			}
			return (tmpUnit.infield == false);
		}

		//! 指定キャラがボールを持っているか？
        protected bool	Cnd010( AIConditionData info ) {
			int		no			= info.condParam1 - 1;	// ユニットNo
			if ( no < 0 || no > 5 ) {
				return false;
			}
			BattleUnit tmpUnit = m_MyGroup[no];
			if (tmpUnit.removed) {
				return false;
			}

			// Both the team key and the unit number must match the decoded ball holder.
			int		teamKey		= BattleBall.ownershipUnitClogsNo / 10;
			int		tmpUnitNo	= BattleBall.ownershipUnitClogsNo % 10;
			if (tmpUnit.M_TeamKey == teamKey &&
			    tmpUnit.M_UnitNo == tmpUnitNo) {
				return true;
			}
			return false;
		}

		//! 指定パネルNo防御までの距離以内か?
        //!	現在ターゲットになっているキャラクター
        protected bool	Cnd011( AIConditionData info ) {

			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				if ( info.condParam1 <= 0 || info.condParam1 > 9 ) {		// パネル1-9のみ
					return false;
				}
				int		teamKey		= BattleBall.ownershipUnitClogsNo / 10;
				int		tmpUnitNo	= BattleBall.ownershipUnitClogsNo % 10;
				BattleUnit tmpUnit = BattleManager.GetUnit(teamKey, tmpUnitNo);
				if (tmpUnit.removed) {
					return false;
				}

				// Reads stage parameter type 2 at the holder's home panel and passes when it is at
				// least condParam1. On defence this always fails.
				int nowCF = BattleStageManager.GetCfParameter(tmpUnit.M_TeamKey, tmpUnit.M_HomePanel, 2);
				if ( nowCF >= info.condParam1 ) {
					return true;
				}
			} else {
				return false;
			}
			return false;
		}

		//! 指定パネルNo防御より遠いか？
        protected bool	Cnd012( AIConditionData info ) {

			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				if ( info.condParam1 <= 0 || info.condParam1 > 9 ) {		// パネル1-9のみ
					return false;
				}
				int		teamKey		= BattleBall.ownershipUnitClogsNo / 10;
				int		tmpUnitNo	= BattleBall.ownershipUnitClogsNo % 10;
				BattleUnit tmpUnit = BattleManager.GetUnit(teamKey, tmpUnitNo);
				if (tmpUnit.removed) {
					return false;
				}

				int nowCF = BattleStageManager.GetCfParameter(tmpUnit.M_TeamKey, tmpUnit.M_HomePanel, 2);
				// Passes for values from 1 up to condParam1; 0 and negative values fail.
				if ( nowCF >= 1 && nowCF <= info.condParam1 ) {
					return true;
				}
			} else {
				return false;
			}
			return false;
		}

		//! 指定パネルNo攻撃までの距離以内か?
        //!	現在ターゲットになっているキャラクター
        protected bool	Cnd013( AIConditionData info ) {

			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				if ( info.condParam1 <= 0 || info.condParam1 > 9 ) {		// パネル1-9のみ
					return false;
				}
				int		teamKey		= BattleBall.ownershipUnitClogsNo / 10;
				int		tmpUnitNo	= BattleBall.ownershipUnitClogsNo % 10;
				BattleUnit tmpUnit		= BattleManager.GetUnit(teamKey, tmpUnitNo);
				if (tmpUnit.removed) {
					return false;
				}

				int nowCF = BattleStageManager.GetCfParameter(tmpUnit.M_TeamKey, tmpUnit.M_HomePanel, 2);
				// Only negative values count, compared by magnitude: −3 passes for condParam1 2 or
				// 3 and fails for 4.
				if ( nowCF >= 0 ) {
					return false;
				}
				if ( Math.Abs(nowCF) >= info.condParam1 ) {
					return true;
				}
			} else {
				return false;
			}
			return false;
		}

		//! 指定パネルNo攻撃より遠いか？
        protected bool	Cnd014( AIConditionData info ) {

			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				if ( info.condParam1 <= 0 || info.condParam1 > 9 ) {		// パネル1-9のみ
					return false;
				}
				int		teamKey		= BattleBall.ownershipUnitClogsNo / 10;
				int		tmpUnitNo	= BattleBall.ownershipUnitClogsNo % 10;
				BattleUnit tmpUnit = BattleManager.GetUnit(teamKey, tmpUnitNo);
				if (tmpUnit.removed) {
					return false;
				}
				int nowCF = BattleStageManager.GetCfParameter(tmpUnit.M_TeamKey, tmpUnit.M_HomePanel, 2);
				if ( nowCF >= 0 ) {
					return false;
				}
				// Negative values whose magnitude is at most condParam1 pass, so −3 passes for
				// condParam1 3 or more. This is the complement of Cnd013 within the negative
				// range, with the exact magnitude passing both.
				if ( Math.Abs(nowCF) <= info.condParam1 ) {
					return true;
				}
			} else {
				return false;
			}
			return false;
		}

		//! 自軍の戦気残ポイント以下か?
        protected bool	Cnd015( AIConditionData info ) {
			// Uses the adjusted own budget, so throws or moves already queued count. condParam1
			// 300 passes with 500 points and two passes queued, because 500 − 200 = 300.
			if ( info.condParam1 <= GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey) ) {
				return true;
			}
			return false;
		}

		//! 自軍の戦気残ポイント以上か?
        protected bool	Cnd016( AIConditionData info ) {
			// Passes when the adjusted own budget is at or below condParam1.
			if ( info.condParam1 >= GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey) ) {
				return true;
			}
			return false;
		}


		//! 敵軍の戦気残ポイント以下か?
        protected bool	Cnd017( AIConditionData info ) {
			int		tmpPoint	= info.condParam1;
			int		tmpTeam;
			// Key 0 maps to 1 and any other key maps to 0. For that side GetFightingSpiritPoint
			// returns raw points with no deductions.
			if ( m_MyGroup[0].M_TeamKey == 0 ) {
				tmpTeam		= 1;
			} else {
				tmpTeam		= 0;
			}
			if ( tmpPoint <= GetFightingSpiritPoint(tmpTeam) ) {
				return true;
			}
			return false;
		}

		//! 敵軍の戦気残ポイント以上か?
        protected bool	Cnd018( AIConditionData info ) {
			int		tmpPoint	= info.condParam1;
			int		tmpTeam;
			if ( m_MyGroup[0].M_TeamKey == 0 ) {
				tmpTeam		= 1;
			} else {
				tmpTeam		= 0;
			}
			if ( tmpPoint >= GetFightingSpiritPoint(tmpTeam) ) {
				return true;
			}
			return false;
		}

		//! ターン開始に自軍につく戦気
        protected bool	Cnd019( AIConditionData info ) {
			// Passes when the points handed out at the start of the next turn (turnNum + 1) are at
			// most condParam1.
			if ( info.condParam1 >= BattleUtil.GetTurnStartProvidedFsValue(BattlePhase.turnNum+1) ) {
				return true;
			}
			return false;
		}

		//! 次のターン開始に自軍についた時の戦気
        protected bool	Cnd020( AIConditionData info ) {
			// Adds next turn's hand-out to the adjusted own budget and passes when the total is at
			// most condParam1. Example: 300 plus 200 is 500, which passes for condParam1 500 or
			// above.
			int tmpPoint = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
			tmpPoint += BattleUtil.GetTurnStartProvidedFsValue(BattlePhase.turnNum+1);
			if ( info.condParam1 >= tmpPoint ) {
				return true;
			}
			return false;
		}

		//! 次のターン開始に敵軍についた時の戦気
        protected bool	Cnd021( AIConditionData info ) {
			int		tmpTeam;
			if ( m_MyGroup[0].M_TeamKey == 0 ) {
				tmpTeam		= 1;
			} else {
				tmpTeam		= 0;
			}
			// Same as Cnd020 but using the other side's raw points.
			int tmpPoint = GetFightingSpiritPoint(tmpTeam);
			tmpPoint += BattleUtil.GetTurnStartProvidedFsValue(BattlePhase.turnNum+1);
			if ( info.condParam1 >= tmpPoint ) {
				return true;
			}
			return false;
		}

		//! 戦気ポイントが発動条件コスト以上
        protected bool	Cnd022( AIConditionData info ) {
			// 戦気が足りないなら必殺技を使用できない
			if ( GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey) < FIGHT_SPIRIT_SMALL ) {
				return false;
			}

			// On attack the ball holder's skill decides. On defence the first non-removed infield
			// unit in slot order decides, and later units are not looked at.
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				int teamKey		= BattleBall.ownershipUnitClogsNo / 10;
				int tmpUnitNo	= BattleBall.ownershipUnitClogsNo % 10;
				BattleUnit tmpUnit = BattleManager.GetUnit(teamKey, tmpUnitNo);

				if (tmpUnit.removed) {
					return false;
				}

				return CheckSpecial( m_StrategyType, tmpUnit );
			} else {
				for ( int i = 0; i < 6; ++i ) {
					BattleUnit tmpUnit = m_MyGroup[i];
					if (tmpUnit.removed) {
						continue;
					}
					if (tmpUnit.infield) {
						return CheckSpecial( m_StrategyType, tmpUnit );
					}
				}
			}
			return false;
		}

		//! 戦気ポイントが発動コスト未満
        protected bool	Cnd023( AIConditionData info ) {

			// 戦気が足りないなら必殺技を使用できない
			if ( GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey) < FIGHT_SPIRIT_SMALL ) {
				// This is the inverse of Cnd022 for the low-points case. Past that early exit,
				// it returns the inverse of CheckSpecial.
				return true;
			}
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				int teamKey		= BattleBall.ownershipUnitClogsNo / 10;
				int tmpUnitNo	= BattleBall.ownershipUnitClogsNo % 10;
				BattleUnit tmpUnit = BattleManager.GetUnit(teamKey, tmpUnitNo);
				if (tmpUnit.removed) {
					return true;
				}

				return !CheckSpecial( m_StrategyType, tmpUnit );
			} else {
				for ( int i = 0; i < 6; ++i ) {
					BattleUnit tmpUnit = m_MyGroup[i];
					if (tmpUnit.removed) {
						continue;
					}
					if (tmpUnit.infield) {
						return !CheckSpecial( m_StrategyType, tmpUnit );
					}
				}
			}
			// Also reached on defence when no own unit is infield, which counts as the skill being
			// unavailable.
			return true;
		}

		//! ターン数==指定
        protected bool	Cnd024( AIConditionData info ) {
			// Cnd024–Cnd026 compare BattlePhase.turnNum directly with condParam1.
			if ( BattlePhase.turnNum == info.condParam1 ) {
				return true;
			}
			return false;
		}

		//! ターン数>=指定
        protected bool	Cnd025( AIConditionData info ) {
			if ( BattlePhase.turnNum >= info.condParam1 ) {
				return true;
			}
			return false;
		}

		//! ターン数<=指定
        protected bool	Cnd026( AIConditionData info ) {
			if ( BattlePhase.turnNum <= info.condParam1 ) {
				return true;
			}
			return false;
		}

		//! 法則の連続フラグが有効化(ターン初めに判定されるフラグ)
        protected bool	Cnd027( AIConditionData info ) {
			// Passes when this team's succession count is above 1 under either value of the flag.
			if ( BattlePhase.GetSuccessionPhase(m_MyGroup[0].M_TeamKey, true) > 1 ) {
				return true;
			}
			if ( BattlePhase.GetSuccessionPhase(m_MyGroup[0].M_TeamKey, false) > 1 ) {
				return true;
			}

			return false;
		}
		//! 指定「ターン数/条件パラメータ1」の余りが0
        protected bool	Cnd028( AIConditionData info ) {
			// A divisor below 1 is rejected first, which keeps % from dividing by zero. Turn 6
			// with condParam1 3 passes, and turn 7 fails.
			if ( info.condParam1 < 1 ) {
				BattleDebug.LogError( "ターン数指定が不適切." + info.condParam1 );
				return false;
			}
			return ( BattlePhase.turnNum % info.condParam1 == 0 ) ? true : false;
		}

		//! 相手の移動パネル状態
        protected bool	Cnd029( AIConditionData info ) {
			// Passes when the other side's panel condParam1 lacks stage status flag 1. A number
			// rejected by BattleUtil.Included logs an error and fails.
			if ( !BattleUtil.Included(info.condParam1, 1, 9) ) {
				BattleDebug.LogError( "パネル指定が不適切.  パネル番号: " + info.condParam1 );
				return false;
			}
			return !BattleStageManager.IsStatus(
				1 - m_MyGroup[0].M_TeamKey,
				info.condParam1/*パネル番号*/,
				1);
		}

		/// <summary>
		/// One panel and its score under a chosen stage parameter, as produced and ranked by
		/// CreateSortCF.
		/// </summary>
		public class AIPanelField
		{
			public int	panelNo;							// パネルNo
			public int	cfPoint;							// パネル毎のポイント

			public AIPanelField( int _no, int _point )
			{
				panelNo		= _no;
				cfPoint		= _point;
			}
		};

		/// <summary>
		/// A queued move: the unit number, the destination, and the cost that
		/// GetFightingSpiritPoint subtracts. Because it is a struct, each Add copies it into the
		/// list.
		/// </summary>
		public struct AIPanelData
		{
			public int	unitNo;								// ユニットNo
			public int	panelNo;							// 移動先パネルNo
			public int	fightingSpiritPoint;				// 移動に使う戦気

			public AIPanelData( int _unitNo, int _panelNo, int _cosmo )
			{
				unitNo				= _unitNo;
				panelNo				= _panelNo;
				fightingSpiritPoint	= _cosmo;
			}
		};

		// 各クエストの制御に利用する共通処理一覧
		public delegate	bool	JobFunc( AIJobData job, AIAction action );

		// 行動の処理を埋める
        protected bool	Job000( AIJobData info, AIAction action ) {
			// Fails without side effects, so a chain that ends here never yields a command.
			return false;
		}

		//! 指定パネルNo投球( 選択肢1つ。残り2つは全部ランダムの1投球目条件を満たしたキャラで1打者目 )
        protected bool	Job001( AIJobData info, AIAction action ) {

			// Picks a random position among the enemy infielders, counted 1-based in slot order,
			// and targets that unit as code 10 + unit. When the draw matches no position, a random
			// enemy panel is used instead. Both outcomes end the chain successfully.
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				int		no1 = BattleUtil.GetAIRandomValue( 0, 2 );
				int		cnt	= 0;
				foreach ( BattleUnit tmpUnit in m_EnemyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if ( tmpUnit.infield == true ) {
						cnt++;
						if ( no1 == cnt ) {
							m_ThrowUnitNo.Add( 10 + tmpUnit.M_UnitNo );	// 相手キャラの投球
							return true;
						}
					}
				}
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 戦気数値に余裕があれば投げるキャラを入れる
        protected bool	Job002( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				int cosmo = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
				if ( cosmo < FIGHT_SPIRIT_SMALL ) {
					return false;
				}

				// 今投げたキャラによって
				bool infield = m_MyGroup[GetNowLastThrowNo()].infield;
				// 抽出開始
				List<int> throwInfield = SearchThrowList(m_MyGroup[GetNowLastThrowNo()], infield ? FIELD.OUTFIELD : FIELD.ALL );

				// 投げる場所があるなら抽選
				if ( throwInfield.Count > 0 ) {
					int cnt = BattleUtil.GetAIRandomValue( 0, throwInfield.Count );
					m_ThrowUnitNo.Add( throwInfield[cnt] );
				}
				return false;
			}
			return false;
		}
		//! 戦気1の番号を指定箇所3～5投球( 戦気足りない場合はランダム抽選 )
        protected bool	Job003( AIJobData info, AIAction action ) {

			bool	ret = false;
			int		cosmo = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// On attack this returns Job000's false and only tags the newest own thrower for a
				// special. On defence the enemy unit's number is passed to SetSpecial, which looks
				// it up in the own group; the job still returns false.
				ret = Job000(info, action);
				if ( cosmo >= FIGHT_SPIRIT_SMALL ) {
					SetSpecial( GetNowSpecialNo() );
				}
			} else {
				if ( cosmo >= FIGHT_SPIRIT_SMALL ) {

					int		no1 = BattleUtil.GetAIRandomValue( 0, 2 );
					int		cnt	= 0;
					foreach ( BattleUnit tmpUnit in m_EnemyGroup ) {
						if (tmpUnit.removed) {
							continue;
						}
						if ( tmpUnit.infield == true ) {
							cnt++;
							if ( no1 == cnt ) {
								SetSpecial( tmpUnit.M_UnitNo );
								break;
							}
						}
					}
				}
			}
			return ret;
		}

		//! 戦気数値に余裕があればObjectに対して投げるキャラを入れる
        protected bool	Job004( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				int cosmo = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
				if ( cosmo < FIGHT_SPIRIT_SMALL ) {
					return false;
				}

				// 内野ユニット
				List<int> throwInfield = SearchThrowList(m_MyGroup[GetNowLastThrowNo()], (FIELD)info.jobParam1);

				// 投げる場所があるなら抽選
				if ( throwInfield.Count > 0 ) {
					int cnt = BattleUtil.GetAIRandomValue( 0, throwInfield.Count );
					m_ThrowUnitNo.Add( throwInfield[cnt] );
				}
				return false;
			}
			return false;
		}

		//! 条件にあった値の高いキャラを選択する
        protected bool	Job005( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// SearchTargetUnitBigParam never returns null. The random-panel fallback therefore
				// runs only when the result is removed, which happens when no eligible enemy
				// cleared the bar and slot 0 is out.
				BattleUnit tmpUnit = SearchTargetUnitBigParam(info.jobParam1, FIELD.INFIELD, m_EnemyGroup, false );
				// targetを見つけた
				if ( tmpUnit != null && tmpUnit.removed == false ) {
					// jobParam2 0 aims at the target's home panel. Any other value adds the target
					// to the chain as enemy code 10 + unit.
					if ( info.jobParam2 == 0 ) {
						// 相手キャラでヒットシーンがない場合はパネルを指定
						SetPanelShot( BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
					} else {
						m_ThrowUnitNo.Add( 10 + tmpUnit.M_UnitNo );	// 相手キャラの投球
					}
					return true;
				}
				// 見つからなかったらランダムに先頭キャラ投球
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 条件にあった値の低いキャラを選択する
        protected bool	Job006( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// Same as Job005 but with the lowest value.
				BattleUnit tmpUnit = SearchTargetUnitSmallParam(info.jobParam1, FIELD.INFIELD, m_EnemyGroup, false);
				// targetを見つけた
				if ( tmpUnit != null && tmpUnit.removed == false ) {
					if ( info.jobParam2 == 0 ) {
						// 相手キャラでヒットシーンがない場合はパネルを指定
						SetPanelShot( BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
					} else {
						m_ThrowUnitNo.Add( 10 + tmpUnit.M_UnitNo );	// 相手キャラの投球
					}
					return true;
				}
				// 見つからなかったらランダムに先頭キャラ投球
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 条件にあった値の高いキャラを選択し自軍内野から外野へ移動
        protected bool	Job007( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {

			// 内野をキープならパス
			if (m_MyGroup[GetNowLastThrowNo()].infield) {
				return false;
			}

				BattleUnit tmpUnit = SearchTargetUnitBigParam(info.jobParam1, FIELD.INFIELD, m_MyGroup, true);

						// targetを見つけてしかも1回投げる以上なら
				if ( tmpUnit != null && tmpUnit.removed == false && tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) == false ) {
					m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
				}
				return false;
			}
			return false;
		}

		//! 条件にあった値の低いキャラを選択し自軍内野から外野へ移動
        protected bool	Job008( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {

				// 内野をキープならパス
				if (m_MyGroup[GetNowLastThrowNo()].infield) {
					return false;
				}

				// Lowest-value counterpart of Job007.
				BattleUnit tmpUnit = SearchTargetUnitSmallParam(info.jobParam1, FIELD.INFIELD, m_MyGroup, true);

						// targetを見つけてしかも1回投げる以上なら
				if ( tmpUnit != null && tmpUnit.removed == false && tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) == false ) {
					m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
				}
				return false;
			}
			return false;
		}

		//! 条件にあった値の高いキャラを選択(外野)し次に投げるキャラとして入れる
        protected bool	Job009( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// Picks an own outfielder by jobParam1, skipping the last two throwers. group[0]
				// can come back when nobody qualifies, which is why the removed and DON_PASS
				// checks follow.
				BattleUnit tmpUnit = SearchTargetUnitBigParam(info.jobParam1, FIELD.OUTFIELD, m_MyGroup, true);

						// targetを見つけてしかも1回投げる以上なら
				if ( tmpUnit != null && tmpUnit.removed == false && tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) == false ) {
					m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
				}
				return false;
			}
			return false;
		}

		//! 条件にあった値の低いキャラを選択(外野)し次に投げるキャラとして入れる
        protected bool	Job010( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				BattleUnit tmpUnit = SearchTargetUnitSmallParam(info.jobParam1, FIELD.OUTFIELD, m_MyGroup, true);

						// targetを見つけてしかも1回投げる以上なら
				if ( tmpUnit != null && tmpUnit.removed == false && tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) == false ) {
					m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
				}
				return false;
			}
			return false;
		}

		//! 条件にあった値の高いキャラを選択し次に投げるキャラ次に指定パネルへ投げるキャラとセット
        protected bool	Job011( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// Runs Job005 and, when 100 points remain, tags the newest own unit in the chain
				// for a special. Job012, Job015, Job016, Job021, Job024, Job027 and Job030 wrap
				// their base jobs the same way.
				if ( Job005(info, action) == true ) {
					int cosmo = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
					if ( cosmo >= FIGHT_SPIRIT_SMALL ) {
						SetSpecial( GetNowSpecialNo() );
					}
					return true;
				}
				return false;
			}
			return false;
		}

		//! 条件にあった値の低いキャラを選択し次に投げるキャラ次に指定パネルへ投げるキャラとセット
        protected bool	Job012( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				if ( Job006(info, action) ) {
					int cosmo = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
					if ( cosmo >= FIGHT_SPIRIT_SMALL ) {
						SetSpecial( GetNowSpecialNo() );
					}
					return true;
				}
				return false;
			}
			return false;
		}

		//! 相手キャラの 必殺技を使うならば内野キャラを指定パネルへ投げるキャラとセット
        protected bool	Job013( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// Targets the first enemy infielder in slot order whose skill has timing 5. If
				// none has one, a random enemy panel is used.
				foreach ( BattleUnit tmpUnit in m_EnemyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if (tmpUnit.infield == false) {
						continue;
					}
					BattleSpecialSkillData skillData = tmpUnit.GetPropertySkillDataIndex(0);
					// 投球中に発動する必殺技をチェック
					if ( (skillData.activate_timing == 5) ) {
						if ( info.jobParam2 == 0 ) {
							// 相手キャラでヒットシーンがない場合はパネルを指定
							SetPanelShot( BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
						} else {
							m_ThrowUnitNo.Add( 10 + tmpUnit.M_UnitNo );	// 相手キャラの投球
						}
						return true;
					}
				}
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 相手キャラの 必殺技を使うならば内野キャラを指定パネルへ投げるキャラとセット　必殺技発動タイミングが展開の場合はダメ
        protected bool	Job014( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// Same scan as Job013, looking for timings 1–3.
				foreach ( BattleUnit tmpUnit in m_EnemyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if (tmpUnit.infield == false) {
						continue;
					}

					BattleSpecialSkillData skillData = tmpUnit.GetPropertySkillDataIndex(0);
					// パス・シュート・移動タイミングで発動する必殺技をチェック
					if ( (skillData.activate_timing == 1) ||
							(skillData.activate_timing == 2) ||
							(skillData.activate_timing == 3) ) {
						if ( info.jobParam2 == 0 ) {
							// 相手キャラでヒットシーンがない場合はパネルを指定
							SetPanelShot( BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
						} else {
							m_ThrowUnitNo.Add( 10 + tmpUnit.M_UnitNo );	// 相手キャラの投球
						}
						return true;
					}
				}
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 相手キャラの 必殺技を使うならば内野キャラを指定パネルへ投げるキャラとセット 戦気足りない場合はなし
        protected bool	Job015( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				if ( Job013(info, action) == true ) {
					int cosmo = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
					if ( cosmo >= FIGHT_SPIRIT_SMALL ) {
						SetSpecial( GetNowSpecialNo() );
					}
					return true;
				}
				return false;
			}
			return false;
		}
		//! 相手キャラの 必殺技を使うならば内野キャラを指定パネルへ投げるキャラとセット 戦気足りない場合はなし 必殺技発動タイミングが展開の場合はダメ
        protected bool	Job016( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				if ( Job014(info, action) ) {
					int cosmo = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
					if ( cosmo >= FIGHT_SPIRIT_SMALL ) {
						SetSpecial( GetNowSpecialNo() );
					}
					return true;
				}
				return false;
			}
			return false;
		}

		//! 自軍キャラの 必殺技を使うならば外野キャラを指定パネルへ投げるキャラとセット
        protected bool	Job017( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {

				// 外野をキープならパス
				if (m_MyGroup[GetNowLastThrowNo()].infield) {
					return false;
				}

				foreach ( BattleUnit tmpUnit in m_MyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if ( tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) )	{	// ドンパスを連続して投げてはいけない
						continue;
					}
					if ( tmpUnit.M_UnitNo == GetNowLastThrowNo() ) {		// 自分と同じは入り込まない
						continue;
					}
					if ( tmpUnit.M_UnitNo == GetNowReturnThrowNo() ) {		// 投球が1度だけならピッチャーと同じは入り込まない
						continue;
					}

					if ( tmpUnit.infield == false ) {
						continue;	// 外野に選手がいる
					}

					BattleSpecialSkillData skillData = tmpUnit.GetPropertySkillDataIndex(0);
					// 投球中に発動する必殺技をチェック
					if ( (skillData.activate_timing == 5) ) {
						m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
						return false;
					}
				}
				return false;
			}
			return false;
		}
		//! 自軍キャラの 必殺技を使うならば外野キャラを指定パネルへ投げるキャラとセット 必殺技発動タイミングが展開の場合はダメ
        protected bool	Job018( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {

				// 外野をキープならパス
				if (m_MyGroup[GetNowLastThrowNo()].infield) {
					return false;
				}

				foreach ( BattleUnit tmpUnit in m_MyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if ( tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) )	{	// ドンパスを連続して投げてはいけない
						continue;
					}
					if ( tmpUnit.M_UnitNo == GetNowLastThrowNo() ) {		// 自分と同じは入り込まない
						continue;
					}
					if ( tmpUnit.M_UnitNo == GetNowReturnThrowNo() ) {		// 投球が1度だけならピッチャーと同じは入り込まない
						continue;
					}

					if ( tmpUnit.infield == false ) {
						continue;	// 外野に選手がいる
					}
					BattleSpecialSkillData skillData = tmpUnit.GetPropertySkillDataIndex(0);
					// パス・シュート・移動タイミングで発動する必殺技をチェック
					if ( (skillData.activate_timing == 1) ||
							(skillData.activate_timing == 2) ||
							(skillData.activate_timing == 3) ) {
						m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
						return false;
					}
				}
				return false;
			}
			return false;
		}

		//! 相と自軍キャラの相性が指定項目と合致するならば投げるキャラとして入れる
        protected bool	Job019( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// Compatibility is measured from the current last thrower, and jobParam1 values 1,
				// 2 and 3 select SUP, SAME and INF. The first enemy infielder that matches is
				// targeted. Other jobParam1 values match nobody and fall through to a random
				// panel.
				BattleUnit catcher = m_MyGroup[GetNowLastThrowNo()];

				foreach ( BattleUnit tmpUnit in m_EnemyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if (tmpUnit.infield == false) {
						continue;
					}

					switch ( info.jobParam1 ) {
					case 1:	//	有利な相性ならば
						if ( BattleUtil.GetTypeCompatibilityCorrection(catcher, tmpUnit) == Battle.TypeCompatibility.SUP ) {
							if ( info.jobParam2 == 0 ) {
								// 相手キャラでヒットシーンがない場合はパネルを指定
								SetPanelShot( BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
							} else {
								m_ThrowUnitNo.Add( 10 + tmpUnit.M_UnitNo );	// 相手キャラの投球
							}
							return true;
						}
						break;
					case 2:	//	普通の相性ならば
						if ( BattleUtil.GetTypeCompatibilityCorrection(catcher, tmpUnit) == Battle.TypeCompatibility.SAME ) {
							if ( info.jobParam2 == 0 ) {
								// 相手キャラでヒットシーンがない場合はパネルを指定
								SetPanelShot( BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
							} else {
								m_ThrowUnitNo.Add( 10 + tmpUnit.M_UnitNo );	// 相手キャラの投球
							}
							return true;
						}
						break;
					case 3:	//	不利な相性ならば
						if ( BattleUtil.GetTypeCompatibilityCorrection(catcher, tmpUnit) == Battle.TypeCompatibility.INF ) {
							if ( info.jobParam2 == 0 ) {
								// 相手キャラでヒットシーンがない場合はパネルを指定
								SetPanelShot( BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
							} else {
								m_ThrowUnitNo.Add( 10 + tmpUnit.M_UnitNo );	// 相手キャラの投球
							}
							return true;
						}
						break;
					}
				}
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 自軍内野キャラ(カッチャ除く)と相手キャラの相性が指定項目と合致するならば投げるキャラとして入れる
        protected bool	Job020( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// Adds the first own unit whose compatibility with the current last thrower
				// matches jobParam1. Unlike SearchThrowList, it does not filter receivers by
				// infield or outfield.
				BattleUnit catcher = m_MyGroup[GetNowLastThrowNo()];

				foreach ( BattleUnit tmpUnit in m_MyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if ( tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) )	{	// ドンパスを連続して投げてはいけない
						continue;
					}
					if ( tmpUnit.M_UnitNo == GetNowLastThrowNo() ) {		// 自分と同じは入り込まない
						continue;
					}
					if ( tmpUnit.M_UnitNo == GetNowReturnThrowNo() ) {		// 投球が1度だけならピッチャーと同じは入り込まない
						continue;
					}
					switch ( info.jobParam1 ) {
					case 1:	//	有利な相性ならば
						if ( BattleUtil.GetTypeCompatibilityCorrection(catcher, tmpUnit) == Battle.TypeCompatibility.SUP ) {
							m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
							return false;
						}
						break;
					case 2:	//	普通の相性ならば
						if ( BattleUtil.GetTypeCompatibilityCorrection(catcher, tmpUnit) == Battle.TypeCompatibility.SAME ) {
							m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
							return false;
						}
						break;
					case 3:	//	不利な相性ならば
						if ( BattleUtil.GetTypeCompatibilityCorrection(catcher, tmpUnit) == Battle.TypeCompatibility.INF ) {
							m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
							return false;
						}
						break;
					}
				}
				return false;
			}
			return false;
		}

		//! 条件にあった相性相手キャラを選択し次に投げるキャラ次に指定パネルへ投げるキャラとセット
        protected bool	Job021( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				if ( Job019(info, action) ) {
					int cosmo = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
					if ( cosmo >= FIGHT_SPIRIT_SMALL ) {
						SetSpecial( GetNowSpecialNo() );
					}
					return true;
				}
				return false;
			}
			return false;
		}

		//! 相手キャラの種族が 条件種族 と一致する誰かを投球キャラに入れる
        protected bool	Job022( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				foreach ( BattleUnit tmpUnit in m_EnemyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if (tmpUnit.infield == false) {
						continue;
					}
					// 種族一致
					if ( tmpUnit.unitParam.race == info.jobParam1 ) {
						if ( info.jobParam2 == 0 ) {
							// 相手キャラでヒットシーンがない場合はパネルを指定
							SetPanelShot( BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
						} else {
							m_ThrowUnitNo.Add( 10 + tmpUnit.M_UnitNo );	// 相手キャラの投球
						}
						return true;
					}
				}
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 自軍キャラの種族が 条件種族 と一致する誰かを投球キャラに入れる
        protected bool	Job023( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				foreach ( BattleUnit tmpUnit in m_MyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if ( tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) ) {	// ドンパスを連続して投げてはいけない
						continue;
					}
					if ( tmpUnit.M_UnitNo == GetNowLastThrowNo() ) {		// 自分と同じは入り込まない
						continue;
					}
					if ( tmpUnit.M_UnitNo == GetNowReturnThrowNo() ) {		// 投球が1度だけならピッチャーと同じは入り込まない
						continue;
					}

					// 種族一致
					if ( tmpUnit.unitParam.race == info.jobParam1 ) {
						m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
						return false;
					}
				}
				return false;
			}
			return false;
		}

		//! 条件にあった種族を持つ相手キャラを選択し次に投げるキャラ次に指定パネルへ投げるキャラとセット
        protected bool	Job024( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				if ( Job022(info, action) ) {
					int cosmo = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
					if ( cosmo >= FIGHT_SPIRIT_SMALL ) {
						SetSpecial( GetNowSpecialNo() );
					}
					return true;
				}
				return false;
			}
			return false;
		}

		//! 相手キャラの状態が 条件状態 異常なら指定パネルへ投げるキャラとセット
		// 1=状態異常のキャラ　2=状態異常でないキャラ
        protected bool	Job025( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				foreach ( BattleUnit tmpUnit in m_EnemyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if (tmpUnit.infield == false) {
						continue;
					}
					// jobParam1 1 targets the first enemy infielder that has any of the five
					// statuses, and 2 targets the first that has none. Other values fall through
					// to a random panel.
					if ( info.jobParam1 == 1 ) {	// 状態異常判定
						if ( tmpUnit.IsStatus(Battle.Status.Type.POISON) ||
								tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ||
								tmpUnit.IsStatus(Battle.Status.Type.TENSION) ||
								tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) ||
								tmpUnit.IsStatus(Battle.Status.Type.SEAL) ) {
							if ( info.jobParam2 == 0 ) {
								// 相手キャラでヒットシーンがない場合はパネルを指定
								SetPanelShot( BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
							} else {
								m_ThrowUnitNo.Add( 10 + tmpUnit.M_UnitNo );	// 相手キャラの投球
							}
							return true;
						}
					} else if ( info.jobParam1 == 2 ) {
						if ( tmpUnit.IsStatus(Battle.Status.Type.POISON) ||
								tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ||
								tmpUnit.IsStatus(Battle.Status.Type.TENSION) ||
								tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) ||
								tmpUnit.IsStatus(Battle.Status.Type.SEAL) ) {
							continue;
						}
						if ( info.jobParam2 == 0 ) {
							// 相手キャラでヒットシーンがない場合はパネルを指定
							SetPanelShot( BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
						} else {
							m_ThrowUnitNo.Add( 10 + tmpUnit.M_UnitNo );	// 相手キャラの投球
						}
						return true;
					}
				}
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 自軍キャラの状態が 条件状態 と合致するなら投げるキャラとして追加する
        protected bool	Job026( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				foreach ( BattleUnit tmpUnit in m_MyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if ( tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) ) {	// ドンパスを連続して投げてはいけない
						continue;
					}
					if ( tmpUnit.M_UnitNo == GetNowLastThrowNo() ) {		// 自分と同じは入り込まない
						continue;
					}
					if ( tmpUnit.M_UnitNo == GetNowReturnThrowNo() ) {		// 投球が1度だけならピッチャーと同じは入り込まない
						continue;
					}
					// Same split applied to own units; it adds a receiver and returns false.
					if ( info.jobParam1 == 1 ) {	// 状態異常判定
						if ( tmpUnit.IsStatus(Battle.Status.Type.POISON) ||
								tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ||
								tmpUnit.IsStatus(Battle.Status.Type.TENSION) ||
								tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) ||
								tmpUnit.IsStatus(Battle.Status.Type.SEAL) ) {
							m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
							return false;
						}
					} else if ( info.jobParam1 == 2 ) {
						if ( tmpUnit.IsStatus(Battle.Status.Type.POISON) ||
								tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ||
								tmpUnit.IsStatus(Battle.Status.Type.TENSION) ||
								tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) ||
								tmpUnit.IsStatus(Battle.Status.Type.SEAL) ) {
							continue;
						}
						m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
						return false;
					}
				}
				return false;
			}
			return false;
		}

		//! 条件にあった状態異常を持つ相手キャラを選択し次に投げるキャラ次に指定パネルへ投げるキャラとセット
        protected bool	Job027( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				if ( Job025(info, action) ) {
					int cosmo = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
					if ( cosmo >= FIGHT_SPIRIT_SMALL ) {
						SetSpecial( GetNowSpecialNo() );
					}
					return true;
				}
				return false;
			}
			return false;
		}

		//! 指定キャラ投球
        protected bool	Job028( AIJobData info, AIAction action ) {

			// jobParam1 is a 1-based enemy slot. An out-of-range value fails before the phase
			// check, and a removed or outfield target falls back to a random panel.
			if ( info.jobParam1 <= 0 || info.jobParam1 > 6 ) {		// 番号1-6のみ
				return false;
			}
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				BattleUnit tmpUnit = m_EnemyGroup[info.jobParam1-1];
				if ( tmpUnit.removed == false ) {
					if ( tmpUnit.infield ) {
						if ( info.jobParam2 == 0 ) {
							// 相手キャラでヒットシーンがない場合はパネルを指定
							SetPanelShot( BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
						} else {
							m_ThrowUnitNo.Add( 10 + tmpUnit.M_UnitNo );	// 相手キャラの投球
						}
						return true;
					}
				}
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 条件に合った自軍キャラを外野へ投げるキャラとセット
        protected bool	Job029( AIJobData info, AIAction action ) {

			if ( info.jobParam1 <= 0 || info.jobParam1 > 6 ) {		// 番号1-6のみ
				return false;
			}
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				BattleUnit catcher = m_MyGroup[GetNowLastThrowNo()];

				BattleUnit tmpUnit = m_MyGroup[info.jobParam1-1];
				if (tmpUnit.removed) {
					return false;
				}
				if ( tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) ) {	// ドンパスを連続して投げてはいけない
					return false;
				}
				if ( tmpUnit.M_UnitNo == GetNowLastThrowNo() ) {		// 自分と同じは入り込まない
					return false;
				}
				if ( tmpUnit.M_UnitNo == GetNowReturnThrowNo() ) {		// 投球が1度だけならピッチャーと同じは入り込まない
					return false;
				}
				// 内外野の差がなければ投げさせない
				if ( catcher.infield && tmpUnit.infield ) {
					return false;
				}
				m_ThrowUnitNo.Add( tmpUnit.M_UnitNo );
				return true;
			}
			return false;
		}

		//! 指定キャラ or 相手選手を優先しつつ指定キャラなら必殺技を使うなら投げるキャラとして入れる
        protected bool	Job030( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				if ( Job028(info, action) ) {
					int cosmo = GetFightingSpiritPoint(m_MyGroup[0].M_TeamKey);
					if ( cosmo >= FIGHT_SPIRIT_SMALL ) {
						SetSpecial( GetNowSpecialNo() );
					}
					return true;
				}
				return false;
			}
			return false;
		}
		//! 抽選したキャラの周囲のパネルへ投球
        protected bool	Job031( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// Uses the same random infielder pick as Job001, but the shot goes to a random
				// neighbour of that unit's home panel. If there is no free neighbour, a random
				// enemy panel is used.
				int no1 = BattleUtil.GetAIRandomValue( 0, 2 );
				int cnt	= 0;
				foreach ( BattleUnit tmpUnit in m_EnemyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if ( tmpUnit.infield == true ) {
						cnt++;
						if ( no1 == cnt ) {
							int panel = GetRandomAroundPanel( tmpUnit.M_TeamKey, BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
							if ( panel > 0 ) {
								SetPanelShot(panel);
								return true;
							}
						}
					}
				}
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 条件にあった値の高いキャラを選択する
        protected bool	Job032( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// Aims at a free neighbour of the highest-value enemy infielder, or at a random
				// panel if none exists.
				BattleUnit tmpUnit = SearchTargetUnitBigParam(info.jobParam1, FIELD.INFIELD, m_EnemyGroup, false );
				// targetを見つけた
				if ( tmpUnit != null && tmpUnit.removed == false ) {
					int panel = GetRandomAroundPanel( tmpUnit.M_TeamKey, BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
					if ( panel > 0 ) {
						SetPanelShot(panel);
						return true;
					}
				}
				// 見つからなかったらランダムに先頭キャラ投球
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 有利なキャラを抽選
        protected bool	Job033( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// Compatibility counterpart of Job019 that aims at a neighbouring panel. A match
				// with no free neighbour lets the scan go on to later enemies.
				BattleUnit catcher = m_MyGroup[GetNowLastThrowNo()];

				foreach ( BattleUnit tmpUnit in m_EnemyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if (tmpUnit.infield == false) {
						continue;
					}

					switch ( info.jobParam1 ) {
					case 1:	//	有利な相性ならば
						if ( BattleUtil.GetTypeCompatibilityCorrection(catcher, tmpUnit) == Battle.TypeCompatibility.SUP ) {
							int panel = GetRandomAroundPanel( tmpUnit.M_TeamKey, BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
							if ( panel > 0 ) {
								SetPanelShot(panel);
								return true;
							}
						}
						break;
					case 2:	//	普通の相性ならば
						if ( BattleUtil.GetTypeCompatibilityCorrection(catcher, tmpUnit) == Battle.TypeCompatibility.SAME ) {
							int panel = GetRandomAroundPanel( tmpUnit.M_TeamKey, BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
							if ( panel > 0 ) {
								SetPanelShot(panel);
								return true;
							}
						}
						break;
					case 3:	//	不利な相性ならば
						if ( BattleUtil.GetTypeCompatibilityCorrection(catcher, tmpUnit) == Battle.TypeCompatibility.INF ) {
							int panel = GetRandomAroundPanel( tmpUnit.M_TeamKey, BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
							if ( panel > 0 ) {
								SetPanelShot(panel);
								return true;
							}
						}
						break;
					}
				}
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 異常なキャラを抽選
        protected bool	Job034( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				foreach ( BattleUnit tmpUnit in m_EnemyGroup ) {
					if (tmpUnit.removed) {
						continue;
					}
					if (tmpUnit.infield == false) {
						continue;
					}
					// Status counterpart of Job033, with the same jobParam1 split as Job025.
					if ( info.jobParam1 == 1 ) {	// 状態異常判定
						if ( tmpUnit.IsStatus(Battle.Status.Type.POISON) ||
								tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ||
								tmpUnit.IsStatus(Battle.Status.Type.TENSION) ||
								tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) ||
								tmpUnit.IsStatus(Battle.Status.Type.SEAL) ) {
							int panel = GetRandomAroundPanel( tmpUnit.M_TeamKey, BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
							if ( panel > 0 ) {
								SetPanelShot(panel);
								return true;
							}
						}
					} else if ( info.jobParam1 == 2 ) {
						if ( tmpUnit.IsStatus(Battle.Status.Type.POISON) ||
								tmpUnit.IsStatus(Battle.Status.Type.PARALYSIS) ||
								tmpUnit.IsStatus(Battle.Status.Type.TENSION) ||
								tmpUnit.IsStatus(Battle.Status.Type.DON_PASS) ||
								tmpUnit.IsStatus(Battle.Status.Type.SEAL) ) {
							continue;
						}
						int panel = GetRandomAroundPanel( tmpUnit.M_TeamKey, BattleInput.homePanelList(tmpUnit.M_TeamKey, tmpUnit.M_UnitNo) );
						if ( panel > 0 ) {
							SetPanelShot(panel);
							return true;
						}
					}
				}
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! ランダムナパネルNo設定
        protected bool	Job035( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				List<int> retPanel = new List<int>();
				for ( int i = 0; i < 9; i++ ) {
					int panelNo = i + 1;
					// Candidates are panels 1–9 that pass CheckMoveField_Panel for the enemy team
					// key. A random candidate is set, or GetRandomPanel is used when there are
					// none.
					if ( CheckMoveField_Panel(m_EnemyGroup[0].M_TeamKey, panelNo ) ) {
						retPanel.Add( panelNo );
					}
				}

				// ランダムでパネルを返す
				if ( retPanel.Count > 0 ) {
					int panelNo = BattleUtil.GetAIRandomValue( 0, retPanel.Count );
					SetPanelShot( retPanel[panelNo] );
					return true;
				}

				// 見つからなかったらランダムに投球
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! ランダムナパネルNo設定(指定エリア内)
        protected bool	Job036( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				List<int> retPanel = new List<int>();
				int[] tmpPanelSide = new int[3];
				// jobParam1 values 1, 2 and 3 limit the draw to panels 1–3, 4–6 and 7–9.
				if ( info.jobParam1 == 1 ) {
					tmpPanelSide[0] = 1;
					tmpPanelSide[1] = 2;
					tmpPanelSide[2] = 3;
				} else if ( info.jobParam1 == 2 ) {
					tmpPanelSide[0] = 4;
					tmpPanelSide[1] = 5;
					tmpPanelSide[2] = 6;
				}	else if ( info.jobParam1 == 3 ) {
					tmpPanelSide[0] = 7;
					tmpPanelSide[1] = 8;
					tmpPanelSide[2] = 9;
				}

				for ( int i = 0; i < tmpPanelSide.Length; i++ ) {
					int panelNo = tmpPanelSide[i];
					if ( CheckMoveField_Panel(m_EnemyGroup[0].M_TeamKey, panelNo ) ) {
						retPanel.Add( panelNo );
					}
				}

				// ランダムでパネルを返す
				if ( retPanel.Count > 0 ) {
					int panelNo = BattleUtil.GetAIRandomValue( 0, retPanel.Count );
					SetPanelShot( retPanel[panelNo] );
					return true;
				}

				// 見つからなかったらランダムに投球
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 最後に打ったキャラのパネルへ投げる 打撃がなければランダム
        protected bool	Job037( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				int shotedPanel = 0;
				// 直近に打った所にパネル指定投げ
				if ( BattleBallShot.oldHitCatcherNo[m_MyGroup[0].M_TeamKey] >= 0 ) {
					shotedPanel = BattleBallShot.oldHitCatcherNo[m_MyGroup[0].M_TeamKey] % 10;
					if ( m_EnemyGroup[shotedPanel].removed || m_EnemyGroup[shotedPanel].infield == false ) {
						m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
						return true;
					}
				} else {
					m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
					return true;
				}
				int homePanel = BattleInput.homePanelList(m_EnemyGroup[shotedPanel].M_TeamKey, m_EnemyGroup[shotedPanel].M_UnitNo);
				if (homePanel > 0 &&
				    !BattleStageManager.IsStatus(m_EnemyGroup[shotedPanel].M_TeamKey, homePanel, 1)) {
					SetPanelShot( homePanel );
					return true;
				}
				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		//! 最後に打ったキャラの周囲のパネルのどれか抽選投げ
        protected bool	Job038( AIJobData info, AIAction action ) {
			if ( m_StrategyType == STRATEGY_TYPE_ATK ) {
				// 直近に打った所がなければランダム
				if ( BattleBallShot.oldHitCatcherNo[m_MyGroup[0].M_TeamKey] < 0 ) {
					m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
					return true;
				}
				var shotedPanel = BattleBallShot.oldHitCatcherNo[m_MyGroup[0].M_TeamKey] % 10;
				if ( m_EnemyGroup[shotedPanel].removed || m_EnemyGroup[shotedPanel].infield == false ) {
					m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
					return true;
				}
				int panel = GetRandomAroundPanel( m_EnemyGroup[shotedPanel].M_TeamKey, BattleInput.homePanelList(m_EnemyGroup[shotedPanel].M_TeamKey, m_EnemyGroup[shotedPanel].M_UnitNo) );
				if ( panel > 0 ) {
					SetPanelShot(panel);
					return true;
				}

				m_PanelShot = GetRandomPanel(m_EnemyGroup[0].M_TeamKey);
				return true;
			}
			return false;
		}

		// ドンパスを再投球します.
        protected bool	Job039( AIJobData info, AIAction action ) {
			var my_team_key = m_MyGroup[0].M_TeamKey;

			int tmpNextPassUnitNo = -1;
			var cosmo = GetFightingSpiritPoint(my_team_key);
			bool enablePass = false;

			var passToCatchableCatchUnitUnitNoList = new List<int>();
			const int kPass_loop = 3;

			// passNum runs from 0 to 3, but passing is allowed only while passNum < 3, so the last
			// round has to settle on a panel. enablePass also needs team key 1, at least 100
			// adjusted points and at least one catcher.
			for ( int passNum = 0; passNum <= kPass_loop; ++passNum ) {
				tmpNextPassUnitNo = -1;
				// The budget is read again every round, so each added pass costs 100. With 250
				// points, rounds 0 and 1 may pass (250, then 150), and in round 2 the 50 left rule
				// out a pass.
				cosmo = GetFightingSpiritPoint(my_team_key);

				// Catchers are recomputed for the newest thrower every round, so after a pass to
				// an outfielder, infield catchers become eligible again.
				passToCatchableCatchUnitUnitNoList = GetPassCatchUnitNoList(my_team_key, m_MyGroup[GetNowLastThrowNo()].infield);
				enablePass = my_team_key == 1
					         && passNum < kPass_loop
					         && FIGHT_SPIRIT_SMALL <= cosmo
					         && 0 < passToCatchableCatchUnitUnitNoList.Count;

				var re =  BattleUtil.GetMostHighPriorityPanelNo(
					m_MyGroup[GetNowLastThrowNo()], enablePass);
				// When passing is allowed and the draw exceeds re.y, a pass is added. Otherwise
				// re.x is tried as the panel: a positive panel ends the loop, and a non-positive
				// one falls back to a pass if passing is allowed.
				if (enablePass &&
					re.y < BattleUtil.GetAIRandomValue(0, 10000)) {
					tmpNextPassUnitNo = BattleUtil.GetNextPassUnitNo(my_team_key, passToCatchableCatchUnitUnitNoList.ToArray());
					if (tmpNextPassUnitNo < 0) {
						BattleDebug.LogError("tmpNextPassUnitNo: " + tmpNextPassUnitNo);
						m_PanelShot = 0;
						break;
					}
					m_ThrowUnitNo.Add(tmpNextPassUnitNo);
				} else {
					m_PanelShot = re.x;
					// パネル指定投球確率なら返ります.
					if (0 < m_PanelShot ) {
						break;
					}
					if (!enablePass) {
						BattleDebug.LogError("!enablePassなのにパスしようとしてました.");
						break;
					}
					tmpNextPassUnitNo = BattleUtil.GetNextPassUnitNo(my_team_key, passToCatchableCatchUnitUnitNoList.ToArray());
					// 取れたなら投げます.
					if (0 <= tmpNextPassUnitNo) {
						m_ThrowUnitNo.Add(tmpNextPassUnitNo);
					} else {
						BattleDebug.LogError("tmpNextPassUnitNo: " + tmpNextPassUnitNo);
						break;
					}
				}
			}


			// A panel below 1 after the loop is replaced by BattleUtil.GetShotPanelNo for the last
			// thrower.
			if (m_PanelShot < 1) {
				BattleDebug.LogError("呼ばれない筈の処理が呼ばれました. " + m_MyGroup[GetNowLastThrowNo()].M_UnitNo);
				// パネルが決まらなかった場合は自動で決める.
				m_PanelShot = BattleUtil.GetShotPanelNo(m_MyGroup[GetNowLastThrowNo()], false);
			}

			// With team key 1, jobParam1 is the chance out of 100 that InjectCosmo runs on the
			// final thrower. The job returns true whatever happened above.
			if (my_team_key == 1 && BattleUtil.GetAIRandomValue(0, 100) < info.jobParam1) {
				m_MyGroup[GetNowLastThrowNo()].InjectCosmo();
			}


			return true;
		}

        /// <summary>
        /// Collects pass receivers for Job039. An infield pitcher gets outfield catchers only, and
        /// DON_PASS units and the last two throwers are left out.
        /// </summary>
        private List<int> GetPassCatchUnitNoList(int teamKey, bool isPitcherInfield)
		{
			var catchableUnitNoList = new List<int>();
			foreach ( var tmpUnit in m_MyGroup ) {
				if (tmpUnit.removed) {
					continue;
				}

				// 投手が内野なら内野のキャラは含まない.
				if (isPitcherInfield &&
					tmpUnit.infield) {
					continue;
				}

				// ドンパス中・投球中のunitNoは含まない.
				if (tmpUnit.IsStatus(Battle.Status.Type.DON_PASS)) {
					continue;
				}
				if (tmpUnit.M_UnitNo == GetNowLastThrowNo()) {
					continue;
				}
				if (tmpUnit.M_UnitNo == GetNowReturnThrowNo()) {
					continue;
				}

				catchableUnitNoList.Add(tmpUnit.M_UnitNo);
			}

			return catchableUnitNoList;

		}

		//! 自軍内野キャラを移動できる所へ移動させる
        protected bool	Job040( AIJobData info, AIAction action ) {
			// Has no phase check. Each movable infielder moves only if its probability entry is at
			// least a random draw. BattleUtil trims the candidate panels against the path table
			// and the current adjusted budget, and the chosen panel must still be free before it
			// is queued.
			int myTeamKey = m_MyGroup[0].M_TeamKey;
			int cosmo = GetFightingSpiritPoint(myTeamKey);
			int[,,] shortesPathList = GetShortesPathList(myTeamKey);
			int[] probList = BattleUtil.GetMoveProbalityList(myTeamKey);
			int[] unitMoveNoList = null;
			int moveFightingSpiritPoint = 0;
			int panelNo = 0;
			for ( int unitNo=0; unitNo<6; unitNo++ ) {
				if ( m_MyGroup[unitNo].removed || !m_MyGroup[unitNo].infield || m_MyGroup[unitNo].IsStatus(Battle.Status.Type.PARALYSIS) ) {
					continue;
				}

				if ( probList[unitNo] < BattleUtil.GetAIRandomValue(0, 100) ) {
					continue;	// 移動確率より小さい
				}

				// Reading the budget again for each unit makes every queued move reduce what later
				// units can reach.
				cosmo			= GetFightingSpiritPoint(myTeamKey);	// 現在のコズモ
				unitMoveNoList	= BattleUtil.GetMovePanelNoCand( m_MyGroup[unitNo] );
				BattleUtil.DeleteUnreachPanel( ref unitMoveNoList, shortesPathList, unitNo, cosmo, m_MyGroup[unitNo].cost * FIGHT_SPIRIT_SMALL );

				panelNo			= BattleUtil.GetMovePanel(unitMoveNoList);
				if ( panelNo < 1 ) {
					continue;
				}

				if ( !CheckMoveField_Panel(myTeamKey, panelNo) )	{
					continue;
				}

				moveFightingSpiritPoint = shortesPathList[unitNo, panelNo, 0] * m_MyGroup[unitNo].cost * FIGHT_SPIRIT_SMALL;
				m_HomePanelList.Add( new AIPanelData( unitNo, panelNo, moveFightingSpiritPoint) );
			}

			return true;
		}
		 
		//! パネルショット
        protected bool	Job041( AIJobData info, AIAction action ) {
			// Sets the shot panel straight from jobParam1 with no range check and passes jobParam2
			// to PreserveRangeId on own slot 0. Succeeds in either phase.
			m_PanelShot		= info.jobParam1;
			m_MyGroup[0].PreserveRangeId( info.jobParam2 );
			return true;
		}



		//! 移動パネルをリセット
        protected bool	Job051( AIJobData info, AIAction action ) {
			// Fails on attack. On defence it drops every queued move and succeeds, so a chain can
			// start its movement plan afresh.
			if (m_StrategyType == 1)
				return false;
			m_HomePanelList.Clear();
			return true;
		}

		//! 確率処理
        protected bool	Job052( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			// jobParam1 is the move limit. Job052–Job055 differ only in AT or DF and stage
			// parameter 2 or 3.
			CalcMove( MOVE_PANEL_TYPE.AT, MOVE_COND_TYPE.VALID, 0, 2, info.jobParam1 );
			return true;
		}

		//! 確率処理
        protected bool	Job053( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMove( MOVE_PANEL_TYPE.DF, MOVE_COND_TYPE.VALID, 0, 2, info.jobParam1 );
			return true;
		}

		//! 確率処理
        protected bool	Job054( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMove( MOVE_PANEL_TYPE.DF, MOVE_COND_TYPE.VALID, 0, 3, info.jobParam1 );
			return true;
		}

		//! 確率処理
        protected bool	Job055( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMove( MOVE_PANEL_TYPE.AT, MOVE_COND_TYPE.VALID, 0, 3, info.jobParam1 );
			return true;
		}

		//! 確率処理
        protected bool	Job056( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			// jobParam1 is an HP percent (40 becomes 0.40), and at most three units move.
			// Job056–Job063 cover HP_UP or HP_DOWN × AT or DF × parameter 2 or 3.
			CalcMove( MOVE_PANEL_TYPE.AT, MOVE_COND_TYPE.HP_UP, (float)info.jobParam1/100, 2, 3 );
			return true;
		}

		//! 確率処理
        protected bool	Job057( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMove( MOVE_PANEL_TYPE.DF, MOVE_COND_TYPE.HP_UP, (float)info.jobParam1/100, 2, 3 );
			return true;
		}

		//! 確率処理
        protected bool	Job058( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMove( MOVE_PANEL_TYPE.DF, MOVE_COND_TYPE.HP_UP, (float)info.jobParam1/100, 3, 3 );
			return true;
		}

		//! 確率処理
        protected bool	Job059( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMove( MOVE_PANEL_TYPE.AT, MOVE_COND_TYPE.HP_UP, (float)info.jobParam1/100, 3, 3 );
			return true;
		}

		//! 確率処理
        protected bool	Job060( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMove( MOVE_PANEL_TYPE.AT, MOVE_COND_TYPE.HP_DOWN, (float)info.jobParam1/100, 2, 3 );
			return true;
		}

		//! 確率処理
        protected bool	Job061( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMove( MOVE_PANEL_TYPE.DF, MOVE_COND_TYPE.HP_DOWN, (float)info.jobParam1/100, 2, 3 );
			return true;
		}

		//! 確率処理
        protected bool	Job062( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMove( MOVE_PANEL_TYPE.DF, MOVE_COND_TYPE.HP_DOWN, (float)info.jobParam1/100, 3, 3 );
			return true;
		}

		//! 確率処理
        protected bool	Job063( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMove( MOVE_PANEL_TYPE.AT, MOVE_COND_TYPE.HP_DOWN, (float)info.jobParam1/100, 3, 3 );
			return true;
		}



		//! 指定キャラ移動
        protected bool	Job064( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			if ( info.jobParam1 <= 0 || info.jobParam1 > 6 ) {		// 番号1-6のみ
				return false;
			}

			// The ranking is always built from stage parameter 3, while the unit's current score
			// uses the paramType passed on (2 here and in Job065, 3 in Job066 and Job067).
			// jobParam1 is a 1-based own slot, and the job succeeds whatever CalcMoveUnit returns.
			List<AIPanelField> panelData = CreateSortCF( m_MyGroup[0].M_TeamKey, 3 );
			CalcMoveUnit( m_MyGroup[info.jobParam1-1], MOVE_PANEL_TYPE.AT, MOVE_COND_TYPE.VALID, 0, 2, panelData );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job065( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			if ( info.jobParam1 <= 0 || info.jobParam1 > 6 ) {		// 番号1-6のみ
				return false;
			}

			List<AIPanelField> panelData = CreateSortCF( m_MyGroup[0].M_TeamKey, 3 );
			CalcMoveUnit( m_MyGroup[info.jobParam1-1], MOVE_PANEL_TYPE.DF, MOVE_COND_TYPE.VALID, 0, 2, panelData );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job066( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			if ( info.jobParam1 <= 0 || info.jobParam1 > 6 ) {		// 番号1-6のみ
				return false;
			}
			List<AIPanelField> panelData = CreateSortCF( m_MyGroup[0].M_TeamKey, 3 );
			CalcMoveUnit( m_MyGroup[info.jobParam1-1], MOVE_PANEL_TYPE.DF, MOVE_COND_TYPE.VALID, 0, 3, panelData );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job067( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			if ( info.jobParam1 <= 0 || info.jobParam1 > 6 ) {		// 番号1-6のみ
				return false;
			}
			List<AIPanelField> panelData = CreateSortCF( m_MyGroup[0].M_TeamKey, 3 );
			CalcMoveUnit( m_MyGroup[info.jobParam1-1], MOVE_PANEL_TYPE.AT, MOVE_COND_TYPE.VALID, 0, 3, panelData );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job071( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			// 打ったキャラがいない場合は返す
			if ( BattleBallShot.oldHitCatcherNo[m_EnemyGroup[0].M_TeamKey] < 0 ) {
				return false;
			}
			// 打撃の結果がヒットでない場合は返す
			if ( BattleBallShot.oldShotResult[m_EnemyGroup[0].M_TeamKey] != Battle.ShotResult.IS_HIT ) {
				return false;
			}
			var shotedPanel = BattleBallShot.oldHitCatcherNo[m_EnemyGroup[0].M_TeamKey] % 10;
			if ( m_MyGroup[shotedPanel].removed || !m_MyGroup[shotedPanel].infield ) {
				return false;
			}
			CalcMoveUnitDist( m_MyGroup[shotedPanel], -1, MOVE_COND_TYPE.VALID, 0f );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job072( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;
			// 打ったキャラがいない場合は返す
			if ( BattleBallShot.oldHitCatcherNo[m_EnemyGroup[0].M_TeamKey] < 0 ) {
				return false;
			}
			// 打撃の結果がヒットでない場合は返す
			if ( BattleBallShot.oldShotResult[m_EnemyGroup[0].M_TeamKey] != Battle.ShotResult.IS_HIT ) {
				return false;
			}
			var shotedPanel = BattleBallShot.oldHitCatcherNo[m_EnemyGroup[0].M_TeamKey] % 10;
			if ( m_MyGroup[shotedPanel].removed || !m_MyGroup[shotedPanel].infield ) {
				return false;
			}
			// Moves that same unit to a panel exactly jobParam1 steps away.
			CalcMoveUnitDist( m_MyGroup[shotedPanel], info.jobParam1, MOVE_COND_TYPE.VALID, 0f );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job073( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			// 打ったキャラがいない場合は返す
			if ( BattleBallShot.oldHitCatcherNo[m_EnemyGroup[0].M_TeamKey] < 0 ) {
				return false;
			}
			// 打撃の結果がヒットでない場合は返す
			if ( BattleBallShot.oldShotResult[m_EnemyGroup[0].M_TeamKey] != Battle.ShotResult.IS_HIT ) {
				return false;
			}
			var shotedPanel = BattleBallShot.oldHitCatcherNo[m_EnemyGroup[0].M_TeamKey] % 10;
			if ( m_MyGroup[shotedPanel].removed || !m_MyGroup[shotedPanel].infield ) {
				return false;
			}
			// Moves that same unit to a panel on side jobParam1.
			CalcMoveUnitSide( m_MyGroup[shotedPanel], info.jobParam1, MOVE_COND_TYPE.VALID, 0.0f );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job074( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			// Every infield unit at or above jobParam1 percent HP moves to its nearest affordable
			// panel; Job075 does the same at or below.
			CalcMoveDist( -1, MOVE_COND_TYPE.HP_UP, (float)info.jobParam1/100 );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job075( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMoveDist( -1, MOVE_COND_TYPE.HP_DOWN, (float)info.jobParam1/100 );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job076( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			// jobParam2 gives the exact step count, and jobParam1 is the HP percent for Job076 and
			// Job077.
			CalcMoveDist( info.jobParam2, MOVE_COND_TYPE.HP_UP, (float)info.jobParam1/100);
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job077( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMoveDist( info.jobParam2, MOVE_COND_TYPE.HP_DOWN, (float)info.jobParam1/100);
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job078( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			// jobParam2 names side 1–3, and jobParam1 is the HP percent for Job078 and Job079.
			CalcMoveSide( info.jobParam2, MOVE_COND_TYPE.HP_UP, (float)info.jobParam1/100 );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job079( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			CalcMoveSide( info.jobParam2, MOVE_COND_TYPE.HP_DOWN, (float)info.jobParam1/100);
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job080( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			// Picks the own infielder highest in jobParam1's value. Because the search can fall
			// back to slot 0, CalcMoveUnitDist's own checks decide whether anything moves.
			// Job081–Job085 vary the search direction and the mover.
			BattleUnit tmpUnit = SearchTargetUnitBigParam(info.jobParam1, FIELD.INFIELD, m_MyGroup, false );
			CalcMoveUnitDist( tmpUnit, -1, MOVE_COND_TYPE.VALID, 0.0f );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job081( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			BattleUnit tmpUnit = SearchTargetUnitSmallParam(info.jobParam1, FIELD.INFIELD, m_MyGroup, false );

			CalcMoveUnitDist( tmpUnit, -1, MOVE_COND_TYPE.VALID, 0.0f );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job082( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			BattleUnit tmpUnit = SearchTargetUnitBigParam(info.jobParam1, FIELD.INFIELD, m_MyGroup, false );

			CalcMoveUnitDist( tmpUnit, info.jobParam2, MOVE_COND_TYPE.VALID, 0.0f );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job083( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			BattleUnit tmpUnit = SearchTargetUnitSmallParam(info.jobParam1, FIELD.INFIELD, m_MyGroup, false );
			CalcMoveUnitDist( tmpUnit, info.jobParam2, MOVE_COND_TYPE.VALID, 0.0f );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job084( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			BattleUnit tmpUnit = SearchTargetUnitBigParam(info.jobParam1, FIELD.INFIELD, m_MyGroup, false );
			CalcMoveUnitSide( tmpUnit, info.jobParam2, MOVE_COND_TYPE.VALID, 0.0f );
			return true;
		}

		//! 指定キャラ移動
        protected bool	Job085( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			BattleUnit tmpUnit = SearchTargetUnitSmallParam(info.jobParam1, FIELD.INFIELD, m_MyGroup, false );
			CalcMoveUnitSide( tmpUnit, info.jobParam2, MOVE_COND_TYPE.VALID, 0.0f );
			return true;
		}

		//! ボールの移動先だけ移動させます.
        protected bool	Job086( AIJobData info, AIAction action ) {
			if (m_StrategyType == 1)
				return false;

			// ショットパネルを指定している法則時は. パネル指定方式
			var command = BattleManager.GetReservationCommand(m_EnemyGroup[0].M_TeamKey);
			if (0 < command.last_throw_assgin_panel) {
				CalcMovePanel(command.last_throw_assgin_panel);
			}

			return true;
		}

		// 移動パネルのタイプ
		public	enum	MOVE_PANEL_TYPE
		{
			AT = 1,							// 攻撃寄り
			DF,								// 防御寄り
		}

		/// <summary>
		/// Only CalcMoveUnit acts on HP_UD; the distance and side movers treat it as VALID.
		/// </summary>
		public	enum	MOVE_COND_TYPE
		{
			VALID = 0,						// 条件なし
			HP_UP,							// HPが指定値以上
			HP_DOWN,						// HPが指定値以下
			HP_UD,							// 指定値以上ならそのまま、未満なら反対のパネルタイプ
		}
	}
}
