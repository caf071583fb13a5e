/*
 * Keeps one battle's settings in a singleton that Initialize fills from the battle-init response,
 * and static properties read back from it. Until Initialize runs, the fields keep their defaults:
 * stage 1, continue price 5, and first ball owner unit -1. Some values are derived rather than
 * stored as sent. Continue is blocked in multiplayer, the raid time counts down from when
 * Initialize ran, and damage rates fall back to 100 percent for two sides. In a tutorial the first
 * ball owner becomes the current user's unit 0.
 */
using UnityEngine;

/// <summary>
/// 対戦バトルデータ.
/// </summary>
public class BattleData : ElveVia.CMNBehaviour< BattleData > {
		int m_StageId = 1;						//ステージID

		private int m_BattleId = 0;				//バトルID
		private bool m_MultiPlay = false;		//マルチプレイ

		private int m_RoomType;					//ルームタイプ
		private int m_EventType;				//イベントタイプ
		private bool m_ComebackOkBattle;		//カムバック最適化フラグ

		private bool m_IsEnableContinue = false;//コンティニュー出来るか?
		private int m_ContinuePrice = 5;		//コンティニューの値段

		private bool m_SkipEffect = false;		//エフェクトスキップ
		private bool m_IsTutorial = false;		//チュートリアルか
		private bool m_OpExited = false;		//OPでスキップされた履歴があるかどうか

		private uint m_FirstBallOwnerUserId = 0;//ボールの初期保持者(User Id)
		private int m_FirstBallOwnerUnitNo = -1;//ボールの初期保持者(Unit No)

		private int m_Crystal_max;				//ボールのクリスタルの最大値
		private int m_Billing_amount = 0;		//初回課金調整値設定効率

		private int m_RaidBossLimitTime;		//湧きコシキョスターター討伐バトルの制限時間
		private int m_SetRaidBossTime;			//湧きコシキョスターター討伐バトルの開始時間

		private int[] m_DamageRate;				//ダメージ率(%管理)

		private BattleDropItem[] m_DropItemList;//ドロップ情報
		private BattleComment[] m_BattleComment; //対戦バトルのコメント
		private BattleEntryUserData[] m_UserDatas; //参加したユーザーのデータ

		/// <summary>
		/// Static rather than per-instance, and Initialize does not touch it, so it keeps its value
		/// across battles.
		/// </summary>
		public static bool isRaidBattle = false; //湧いてるコシキョ専用バトル中か

		/// <summary>
		/// 戦績(RuntimeData.BattleRecord)の項目. MAXは項目数(Battle.RecordData.LENGTH)
		/// </summary>
		public enum EVar {
			MAX = Battle.RecordData.LENGTH,
		}

		public const int SIDE_UNIT_ATTACK_TEAM = BattleConst.MY_TEAM_KEY;	//自チーム(勝った時の勝者)
		public const int SIDE_UNIT_DEFENSE_TEAM = BattleConst.OP_TEAM_KEY;	//敵チーム

		public static int battleID { get{ return Instance.m_BattleId; } }
		public static int stageID { get{ return Instance.m_StageId; } }
		public static bool multiPlay { get{ return Instance.m_MultiPlay; } }
		public static int roomType { get{ return Instance.m_RoomType; } }
		public static int eventType { get{ return Instance.m_EventType; } }
		public static bool comebackOkBattle { get{ return Instance.m_ComebackOkBattle; } }
		/// <summary>
		/// Both conditions must hold, so SwitchFromPvpToNpcBattle can make continue available
		/// without the server flag changing.
		/// </summary>
		public static bool enableContinue { get { return Instance.m_IsEnableContinue && !Instance.m_MultiPlay; } }
		public static int continuePrice { get{ return Instance.m_ContinuePrice; } set { Instance.m_ContinuePrice = value; } }
		public static bool skipEffect { get{ return Instance.m_SkipEffect; } set { Instance.m_SkipEffect = value; } }
		public static bool isTutorial { get{ return Instance.m_IsTutorial; } }
		public static bool opExited { get{ return Instance.m_OpExited; } set { Instance.m_OpExited = value; } }
		public static uint firstBallOwnerUuseId { get{ return Instance.m_FirstBallOwnerUserId; } set { Instance.m_FirstBallOwnerUserId = value; } }
		public static int firstBallOwnerUnitNo { get{ return Instance.m_FirstBallOwnerUnitNo; } set { Instance.m_FirstBallOwnerUnitNo = value; } }

		public static int crystalMax { get{ return Instance.m_Crystal_max; } }
		public static int billingAmount { get{ return Instance.m_Billing_amount; } }

		public static int raidBossLimitTime {
			get {
				// Remaining time is the limit minus the time elapsed since Initialize stored the
				// clock. For example, a limit of 300 set at 1000 gives 180 at 1120, and any
				// negative result is clamped to 0.
				int try_remain_time = Instance.m_RaidBossLimitTime - ( CMNUtil.nowTime - Instance.m_SetRaidBossTime );
				if ( try_remain_time < 0 ) {
					try_remain_time = 0;
				}
				return try_remain_time;
			}
		}

		public static int[] damageRate {
			get { return Instance.m_DamageRate; }
		}

		/// <summary>
		/// ダメージ率を取得
		/// </summary>
		/// <param name="index">参照位置</param>
		/// <returns>ダメージ率</returns>
		public static float GetDamageRate( int index ) {
			// The array holds percentages, so a stored 150 returns 1.5. A null or empty array, or
			// an index past its end, returns 0.
			if ( Instance.m_DamageRate != null && 0 < Instance.m_DamageRate.Length && index < Instance.m_DamageRate.Length ) {
				return ( float )( Instance.m_DamageRate[index] ) / 100.0f;
			}
			return 0;
		}

		public static BattleDropItem[] dropItemList {
			get { return Instance.m_DropItemList; }
		}

		public static BattleEntryUserData[] userDatas {
			get { return Instance.m_UserDatas; }
		}


		/// <summary>
		/// Only the multiplay flag changes. Values Initialize derived from it are not recomputed,
		/// so skipEffect stays false if it was forced off.
		/// </summary>
		public static void SwitchFromPvpToNpcBattle() {
			Instance.m_MultiPlay = false;
		}

		//-----------------------------------------------------------------------------------------------
		// 取得
		//-----------------------------------------------------------------------------------------------

		/// <summary>
		/// [ゲッタ]対戦バトルのコメント取得
		/// </summary>
		/// <param name="item_id">アイテムID</param>
		/// <returns>対戦バトルのコメント</returns>
		public static BattleComment GetBattleComment( int item_id ) {
			// Returns the first comment whose item_id matches.
			if ( Instance.m_BattleComment != null ) {
				for ( int i=0; i<Instance.m_BattleComment.Length; i++ ) {
					if ( Instance.m_BattleComment[i].item_id == item_id ) {
						return Instance.m_BattleComment[i];
					}
				}
			}
			// On a miss, the method logs and builds a new placeholder with fixed text. The
			// placeholder is not stored, so every later miss logs again and returns a fresh
			// object.
			BattleDebug.LogError( "コメントデータがありません. item_id: " + item_id );
			BattleComment battleComment = new BattleComment {
				item_id = item_id,
				battle_start_comment = "バトル開始時コメント",
				battle_win_comment = "バトル勝利時コメント",
			};

			return battleComment;
		}

		//-----------------------------------------------------------------------------------------------
		// 操作
		//-----------------------------------------------------------------------------------------------

		/// <summary>
		/// [オペレーション]初期化処理 By BattleInit.
		/// </summary>
		/// <param name="data">データ</param>
		public static void Initialize( ResponseData_BattleInit data ) {
			// A null response leaves every value from the previous battle in place.
			if ( data == null ) {
				BattleDebug.LogError( "ResponseData_BattleInit == null" );
				return;
			}
			// Missing comments are only logged; the empty data is still stored, and lookups then
			// fall back to placeholders.
			if ( data.battle_comment == null || data.battle_comment.Length == 0 ) {
				BattleDebug.LogError( "There is no comment data" );
			}
			
			Instance.m_BattleComment = data.battle_comment;
			Instance.m_BattleId = data.battle_id;
			Instance.m_MultiPlay = data.is_multi_play;
			Instance.m_RoomType = data.room_type;
			Instance.m_EventType = data.event_type;
			Instance.m_ComebackOkBattle = data.comeback_ok_battle;
			// Stores the current clock as the reference that raidBossLimitTime subtracts from.
			Instance.m_SetRaidBossTime = CMNUtil.nowTime;
			Instance.m_RaidBossLimitTime = data.raid_boss_limit_time;

			//ダメージ率(%管理)
			Instance.m_DamageRate = new int[] { 100, 100 }; //初期化
			// Only positive entries replace the default. For example, {0, 80} gives {100, 80}, a
			// one-entry list leaves the second side at 100, and entries past the second are
			// ignored.
			for ( int i=0; i < 2; i++ ) {
				if ( data.damage_rate_list != null && i < data.damage_rate_list.Length && 0 < data.damage_rate_list[i] ) {
					Instance.m_DamageRate[i] = data.damage_rate_list[i];
				}
			}
			
			Instance.m_UserDatas = data.entry_users;
			Instance.m_FirstBallOwnerUserId = data.first_ball_owner_user_id;
			Instance.m_FirstBallOwnerUnitNo = data.first_ball_owner_unit_no;
			Instance.m_DropItemList = data.drop_item_list;
			Instance.m_IsEnableContinue = data.continue_enable;
			Instance.m_ContinuePrice = data.continue_price;
			Instance.m_Crystal_max = data.crystal_max;
			Instance.m_Billing_amount = data.billing_amount;

			SDUserData userData = SaveDataAccessor<SDUserData>.Data;
			// Skipping is the inverse of the user's effect flag, and it is false when there is no
			// save data.
			Instance.m_SkipEffect = ( userData != null ) ? !userData.user.effectFlag : false;

			// オンラインはスキップ不可
			if ( Instance.m_MultiPlay ) {
				Instance.m_SkipEffect = false;
			}

			Instance.m_IsTutorial = data.is_tutorial;
			// This runs after the server's first ball owner was assigned, so in a tutorial it
			// replaces that owner with the current user's unit 0.
			if ( Instance.m_IsTutorial ) {
				Instance.m_FirstBallOwnerUserId = Cosmicball.RuntimeData.UserId;
				Instance.m_FirstBallOwnerUnitNo = 0;
			}
		}
}
