/*
 * Holds the battle's shared vocabulary: integer constant sets for defaults, panel kinds,
 * directions, panel status codes, skill button states, recorded events, score categories, stage
 * missions, results, sound keys and camera modes, plus small data holders. InfieldRangeAttack
 * keeps three parallel ten-slot arrays. PanelStatusInfo stores a validated status with two clamped
 * turn counters and counts the panel counter down. ShotTargetInfo is filled once through Init and
 * then only read through getters. Every LENGTH member equals the number of codes declared before
 * it in its set, so it can size arrays or bound loops.
 */
using UnityEngine;
using System;
using Battle;

namespace Battle {
	/// バトルの既定値
	public class Constant{
		public const int DEFAULT_TURN_MAX = 100;
		public const int DEFAULT_INPUT_TIME = 60;
		public const int DEFAULT_CLOSE_POINT = 12;
		/// <summary>
		/// The FS point bounds run from -3 to 3, so both starting values of 0 sit inside that
		/// range.
		/// </summary>
		public const int DEFAULT_FS_POINT_MAX = 3;
		public const int DEFAULT_FS_POINT_MIN = -3;
		public const int DEFAULT_FS_POINT_START_FIRST = 0;
		public const int DEFAULT_FS_POINT_START_LAST = 0;
		public const int DEFAULT_FS_POINT_RATE = 100;
	}

	/* NBDで使うパネルの番号 */
	public class NbdPanelType{
		public const int INTER = 0;
		public const int UPPER = 1;
		public const int OUTER = 2;
		public const int LOWER = 3;
	}

	/* 相対方向 */
	public class RelativeDirection{
		/// <summary>
		/// The four directions take the codes 0 to 3, so adding 2 modulo 4 turns any direction into
		/// its opposite (FRONT 0 becomes BACK 2, RIGHT 1 becomes LEFT 3).
		/// </summary>
		public const int FRONT = 0;
		public const int RIGHT = 1;
		public const int BACK = 2;
		public const int LEFT = 3;
	}

	/// @brief 各ユニットに対する、ショットの当たり判定や、命中率を補正する為のデータ.
	public class InfieldRangeAttack
	{
		/// @brief パネルもしくは、カラーエフェクトに対するフィールドの衝突判定
		public bool[] in_range;
		/// @brief パネルもしくは、カラーエフェクトに対するフィールドのショットを当たり判定を補正するデータ.
		public int[] rate_attack;
		/// @brief パネルもしくは、カラーエフェクトに対するフィールドのショット命中率を補正するデータ.
		public int[] rate_hit;

		/// <summary>
		/// The three arrays share the same ten indices, so slot i of each describes the same panel
		/// or colour effect; until filled they hold false and 0.
		/// </summary>
		public InfieldRangeAttack(){
			in_range = new bool[10];
			rate_attack = new int[10];
			rate_hit = new int[10];
		}
	}

	// パネルの状態
	/// @brief それぞれのパネルが今どういう状態なのか+それが引き起こす効果＋効果の遷移ターンを返す.
	public class PanelStatus{
		// 関連＋補足
		public const int ISOLATED = -2;	// 孤立(移動プランニング時の負のパネル)
		/// <summary>
		/// These movement-planning codes are a separate group from the ST_ effect codes below, and
		/// MOVE_OK and ST_NONE are both 0, so the context decides which meaning a 0 has.
		/// </summary>
		public const int UNREACHABLE = -1;
		public const int MOVE_OK = 0;
		// 効果
		// 状態異常
		public const int ST_NONE = 0;	// なし
		public const int ST_BREAK = 1;	// パネルブレーク
		public const int ST_POISON = 2;	// 毒
		public const int ST_PARALYSIS = 3;	// 麻痺
		// 阻害効果
		public const int ST_DON_PASS = 4; 		// 阻害(パス)
		public const int ST_UNUSABLE_SKILL = 5;	// 阻害(スキル使用不可)
		public const int ST_DARKNESS = 6;		// 暗転
		public const int ST_BARRIR = 7;			// バリア

		public const int ST_DEATH_WARRANT = 8;	// アウト効果

		/// <summary>
		/// ST_LENGTH is one past ST_DEATH_WARRANT (8), the last valid status.
		/// </summary>
		public const int ST_LENGTH = 9;	// (for文で回す時用)
	}

	/// <summary>
	/// Holds one panel status with two independent turn counters: one for how long the effect stays
	/// on the panel, and one for how long a unit is affected.
	/// </summary>
	public class PanelStatusInfo{
		private int m_PanelStatus;
		private int m_TurnNumPanel;	// PanelEffect側での時間
		private int m_TurnNumUnit;	// 実際にダメージを受けるための時間

		public PanelStatusInfo(int _panelStatus, int _turnNumPanel, int _turnNumUnit){
			// The constructor goes through Set, so an invalid status leaves every field at 0
			// instead of storing it.
			Set(_panelStatus, _turnNumPanel, _turnNumUnit);
		}
		/// パネル状態を返します.
		public int panelStatus{
			get{ return m_PanelStatus; }
		}
		/// パネル上の効果持続ターンを返す
		public int turnNumPanel{
			get{ return m_TurnNumPanel; }
		}
		/// バトルユニットが効果を受光ターンを返す
		public int turnNumUnit{
			get{ return m_TurnNumUnit; }
		}
		/// @brief 引数でパネル情報をセットする.
		/// @param _panelStatus パネル状態
		/// @param _turnNumPanel パネル上の効果持続ターン
		/// @param _turnNumUnit バトルユニットが効果を受光ターン
		public void Set(int _panelStatus, int _turnNumPanel, int _turnNumUnit){
			// Valid statuses run from ST_NONE to ST_DEATH_WARRANT; on any other value the error is
			// logged and the previous field values are kept.
			if(BattleUtil.Included(_panelStatus, PanelStatus.ST_NONE, PanelStatus.ST_DEATH_WARRANT) == false){
				BattleDebug.LogError("引数がおかしいです. (panelStatus,turnNumPanel,turnNumUnit) = ("+_panelStatus+","+_turnNumPanel+","+_turnNumUnit+")");
				return;
			}
			this.m_PanelStatus = _panelStatus;
			// Both counters are clamped to 0..99, so -5 is stored as 0 and 150 as 99.
			this.m_TurnNumPanel = Mathf.Clamp(_turnNumPanel, 0, 99);
			this.m_TurnNumUnit = Mathf.Clamp(_turnNumUnit, 0, 99);
		}

		/// パネル上の効果持続ターンをカウントダウンさせます.
		public bool CountDownTurnNum()
		{
			// Only the panel counter changes. It returns true just on the call that takes it from
			// 1 to 0: from 2 it returns false (now 1), then true (now 0), and then false on every
			// later call with no change.
			if(m_TurnNumPanel < 1){
				return false;
			}
			this.m_TurnNumPanel --;
			return (m_TurnNumPanel==0);
		}
	}

	public class PanelStatusShift{
		public float dividingRate;
		public int panelNo;
	}
	public class PanelStShiftEffectInfo
	{
		public string effectName = string.Empty;
		public string soundName = string.Empty;
		public float offset = 0f;
	}

	/// @brief ゲーム中で使用するスキルボタンの状態
	public class SkillButtonStatus
	{
		/// <summary>
		/// The codes step from hidden, to attacking but unable to place, to placeable with
		/// activation off, to placeable with activation on, and then the tutorial variant.
		/// </summary>
		public const int HIDE = 0;						// 非表示(暗転中に戻す)
		public const int ATK_DISABLE = 1;				// 攻撃中＆設置不可
		public const int ATK_ENABLE_ACTIVATE_OFF = 2;	// 攻撃中＆設置可能＋発動不可
		public const int ATK_ENABLE_ACTIVATE_ON = 3;	// 攻撃中＆設置可能＋発動可
		public const int ATK_ACTIVATE_ON_TUTORIAL = 4;	// チュートリアル突入直後の攻撃中＆設置可能＋発動可能
		public const int LENGTH = 5;

	}

	/// @brief 記録を監視する全てのイベント
	public class RecordData {
		public const int SHOT = 0;
		public const int PASS = 1;
		public const int CATCH = 2;
		public const int CURB = 3;
		public const int SPECIAL = 4;
		public const int LENGTH = 5;
	}

	/// @brief スコアの評価種別
	public class HighScoreEvent {
		/// <summary>
		/// The fourteen score categories are indexed 0 to 13, with LENGTH 14 for sizing
		/// per-category arrays.
		/// </summary>
		public const int ENEMY_STRENGTH = 0;
		public const int PASSED_TURN = 1;
		public const int PASSED_TIME = 2;
		public const int OP_DAMAGE = 3;
		public const int MY_DAMAGE = 4;
		public const int ENEMY_INFIELD_NUM = 5;
		public const int MY_OUT_COUNT = 6;
		public const int PANELBACK_COUNT = 7;
		public const int OP_STATUS_AILMENT_COUNT = 8;
		public const int MY_STATUS_AILMENT_COUNT = 9;
		public const int WIN = 10;
		public const int ALL_HIT = 11;
		public const int ALL_CATCH = 12;
		public const int SKILL_FINISH = 13;
		public const int LENGTH = 14;
	}

	/// @brief マップステージのミッション
	public class StageMission {
		/// <summary>
		/// The mission kinds are numbered 0 to 5 explicitly, and Length 6 counts them.
		/// </summary>
		public enum Type{
			/// 自分チームの合計得点
			MY_TEAM_POINT = 0,
			/// 相手チームの合計得点
			OP_TEAM_POINT = 1,
			/// 1ターン内のパス回数
			ONE_TURN_PASS_COUNT_MAX = 2,
			/// 最終ターンはスペシャルショットで終了する
			LAST_ATTACK_IS_SPECIAL = 3,
			/// 自分チームの合計移動回数
			TOTAL_MOVE_COUNT = 4,
			/// チームの誰かが最大ダメージ
			MY_UNIT_MAX_DAMAGE = 5,
			Length = 6,
		}
	}

	/// @brief 対象に与えるダメージ
	public class ShotTargetInfo{
		/// <summary>
		/// Until Init is called, the compatibility reads TypeCompatibility.LENGTH and the integer
		/// fields read 0.
		/// </summary>
		private TypeCompatibility m_Compatibility = TypeCompatibility.LENGTH;
		private int m_damage;
		private int m_HitProb;
		private int m_Distance;
		private int m_HomePanel;

		public TypeCompatibility compatibility{
			get{ return m_Compatibility; }
		}
		public int damage{
			get{ return m_damage; }
		}
		public int hitProb{
			get{ return m_HitProb; }
		}
		public int distance{
			get{ return m_Distance; }
		}
		public int homePanel{
			get{ return m_HomePanel; }
		}

		/// <summary>
		/// All five values are set in a single call, and the getters expose them read-only
		/// afterwards.
		/// </summary>
		public void Init(TypeCompatibility comp, int dmg, int prob, int dist, int homePanel){
			this.m_Compatibility = comp;
			// ダメージ
			this.m_damage = dmg;
			// ヒット率
			this.m_HitProb = prob;
			// 距離
			this.m_Distance = dist;
			// ホームパネル
			this.m_HomePanel = homePanel;
		}
	}

	/// @brief ユニットに対するサウンドデータのディレクトリキー.
	public class UnitSoundKey{
		public const int MOVE_FOOTSTEP = 0;
		public const int HIT_BLOW = 1;
		public const int LENGTH = 2;
	}

	/// @brief 敗北勝利引き分けを判定します.
	public class BattleResult{
		/// <summary>
		/// These codes match the values BattleTeamManager.BattleEndCheck returns: -1 to continue, 0
		/// for a loss, 1 for a win.
		/// </summary>
		public const int NONE = -1;
		public const int LOSE = 0;
		public const int WIN = 1;
		/// ムービーでターンが切り替わる(勝敗と同じくバトルフェーズを終える)
		public const int MOVIE_CHANGE_TURN = 2;
		public const int RETIRE = 3;
	}

	/// @brief LARRYのExp増加に着目する操作種別
	public class LarryAddType{
		public const int PASS_CUT = 0;
		public const int CATCH = 1;
		public const int RECIEVE = 2;
		public const int LENGTH = 3;
	}

	public class PassRouteType{
		public const int NONE = 0;
		public const int SAME_FIELD = 1;
		public const int SIDE_FIELD = 2;
		public const int BACK_FIELD = 3;
		public const int LENGTH = 4;
	}

	/// @brief 入力位置の対象種別(SetLastTouchOpUnitの値). 自分を指した時は予測ダメージなし.
	public class BattleInputPositionTargetType{
		public const int POS_TARGET_ME = 0;
	}

	/// @brief 両サイドのパネルデータ(サイド毎に10枠、パネル番号1～9を使う)の格納数.
	public class SidePanelData{
		public const int MAX = 20;
	}

	/// <summary>
	/// Three camera modes, numbered 0 to 2.
	/// </summary>
	public class CameraType{
		public const int DEFAULT = 0;
		public const int INPUT_PHASE = 1;
		public const int UNIT_FOCUS = 2;
	}
}
