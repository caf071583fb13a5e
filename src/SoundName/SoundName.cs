/*
 * Name constants for sound effects (SE) and background music (BGM). Each value is spelled exactly
 * like its identifier, so callers such as SEPlayer.PlayOneShot(SoundName.SE.se_008_cancel) pass a
 * fixed name string instead of a literal. Because these are const, the strings are copied into
 * calling code at compile time.
 */
namespace SoundName
{
	// SE名の一覧
	public class SE
	{
		// バトル結果
		public const string jingle_001_battle_win	= "jingle_001_battle_win";
		/// <summary>
		/// Jingles are grouped by outcome: battle win and lose, then league up and down.
		/// </summary>
		public const string jingle_002_battle_lose	= "jingle_002_battle_lose";
		public const string jingle_003_league_up	= "jingle_003_league_up";
		public const string jingle_004_league_down	= "jingle_004_league_down";

		// バトルカットスルー(レベルアップ、スキルGET、リーグアップ時のSE)結果
		public const string se_002_expget			= "se_002_expget";
		/// <summary>
		/// SE numbering is not contiguous inside a group: these sit between se_001 and se_005,
		/// which are listed under the next group.
		/// </summary>
		public const string se_003_levelup			= "se_003_levelup";
		public const string se_004_skillget			= "se_004_skillget";

		// その他
		public const string se_001_notice			= "se_001_notice";				// 全ページ共通 通知アイコン用
		/// <summary>
		/// Each value is the name handed to the player. Editing a string changes what callers
		/// request, while the identifier they use stays the same.
		/// </summary>
		public const string se_005_moneyget			= "se_005_moneyget";			// 獲得ポイント用
		public const string se_006_ok_light			= "se_006_ok_light";			// Yes、OKボタン用
		public const string se_007_ok_heavy			= "se_007_ok_heavy";			// ガチャダイアログ用
		public const string se_008_cancel			= "se_008_cancel";				// Noボタン用
		public const string se_009_unitsell			= "se_009_unitsell";			// 雪ダルマ売却用
		public const string se_010_fusion_success	= "se_010_fusion_success";		// 雪ダルマ合体
		public const string se_011_condition_heal	= "se_011_condition_heal";		// コンディション回復用
		public const string se_012_matching_success	= "se_012_matching_success";	// マッチング時用
		public const string se_013_battle_vs		= "se_013_battle_vs";			// バトル開始時のVSの売り口上
		public const string se_014_battle_throw		= "se_014_battle_throw";		// バトル開始時のTHROW
		public const string se_015_battle_flyngball1	= "se_015_battle_flyngball1";	// バトル開始時のBALL(ボール演出１部分)
		public const string se_016_battle_flyngball2	= "se_016_battle_flyngball2";	// バトル開始時のBALL(ボール演出２部分)
		public const string se_017_battle_catch_path	= "se_017_battle_catch_path";	// キャッチング成功時(パスのみ)
		public const string se_018_battle_catch_shot	= "se_018_battle_catch_shot";	// キャッチング成功時(シュートもしくはパスやシュート後のキャッチング)
		public const string se_019_battle_hit1			= "se_019_battle_hit1";			// 動くボールが当たった時: 人(人雪)
		public const string se_020_battle_hit2			= "se_020_battle_hit2";			// 動くボールが当たった時: 人(ゴーペ)
		public const string se_021_battle_hit_mecha1	= "se_021_battle_hit_mecha1";	// 動くボールが当たった時: メカ(リキドー)
		public const string se_022_battle_hit_mecha2	= "se_022_battle_hit_mecha2";	// 動くボールが当たった時: メカ(ブンダー)
		public const string se_023_battle_catch_and_back= "se_023_battle_catch_and_back";	// キャッチングで掴みながら帰ってくるボールの音
		public const string se_024_battle_out			= "se_024_battle_out";			// ボールが落ちた時
		public const string se_025_battle_char_move		= "se_025_battle_char_move";	// 残像キャラが横を通った時(アセットに２種類あるので、状況に応じて使い分けて)
		public const string se_026_battle_char_float	= "se_026_battle_char_float";	// ジャンプで残像を使用してキャラが浮かんだ時
		public const string se_027_battle_char_move_robo= "se_027_battle_char_move_robo";	// 残像キャラが横を通った時のロボ関連キャラ専用SE
		public const string se_028_battle_char_respawn	= "se_028_battle_char_respawn";	// キャラがリスポーンした時の光
		public const string se_029_battle_scoreget		= "se_029_battle_scoreget";		// 獲得ポイントを合計した後のキラキラした音
		/// <summary>
		/// Three landing variants share number 030. The base name and the a and b suffixes are
		/// separate strings.
		/// </summary>
		public const string se_030_battle_char_landing	= "se_030_battle_char_landing";
		public const string se_030a_battle_char_landing	= "se_030a_battle_char_landing";
		public const string se_030b_battle_char_landing	= "se_030b_battle_char_landing";
		public const string se_031_battle_skillselect	= "se_031_battle_skillselect";	// スキル選択時
		public const string se_032_battle_skillinput	= "se_032_battle_skillinput";	// コマンド入力時
		public const string se_033_battle_skillrun		= "se_033_battle_skillrun";		// スキル発動時の光の筋を出す時
		public const string se_034_battle_line_pull		= "se_034_battle_line_pull";	// ライン引く音
		public const string se_035_battle_line_connect	= "se_035_battle_line_connect";	// ラインで敵を結んだときの光
		public const string se_036_battle_gaya_s		= "se_036_battle_gaya_s";		// SEスキルでラインを引かれなかった対象キャラを包む感じの光（小）
		public const string se_037_battle_gaya_l		= "se_037_battle_gaya_l";		// SEスキルでラインを引いたキャラ達を包む感じの光（大）
		public const string se_038_battle_timelimit_count	= "se_038_battle_timelimit_count";	// 残り１０秒からの音
		public const string se_039_battle_timelimit_over	= "se_039_battle_timelimit_over";	// ０になった時の音
		public const string se_040_battle_jump				= "se_040_battle_jump";				// ノーマルジャンプ時
		public const string se_041_battle_ballbound			= "se_041_battle_ballbound";		// ボールが跳ね返った時の音
		public const string se_042_battle_cozmoup_flyngball	= "se_042_battle_cozmoup_flyngball";// 上昇を使った時の飛んで行く感じの音
		/// <summary>
		/// Numbering jumps from 042 to 044; no constant numbered 043 is defined in this class.
		/// </summary>
		public const string se_044_battle_cfchange			= "se_044_battle_cfchange";			// 攻守交代の音

		/// <summary>
		/// These two and the item-drop pair below carry a STAGE note in their comments and continue
		/// the battle numbering from 045.
		/// </summary>
		public const string se_045_battle_line_cursor		= "se_045_battle_line_cursor";		// STAGE周りの処理-線引いている時にカーソルが当たった時の音
		public const string se_046_battle_atk_line_connect	= "se_046_battle_atk_line_connect";	// STAGE周りの処理-線を引いて敵を返る時の光演出

		public const string se_047_battle_item_drop_normal	= "se_047_battle_item_drop_normal";	// STAGE周りの処理-専スイーツ専用 レア度のしょぼい方
		public const string se_048_battle_item_drop_rare	= "se_048_battle_item_drop_rare";	// STAGE周りの処理-専スイーツ専用 レア度のすごい方
		public const string se_049_battle_turn_change		= "se_049_battle_turn_change";	    // ターン開始の音
		public const string se_050_battle_start				= "se_050_battle_start";	        // 対戦開始の音
		public const string se_051_batlte_finish			= "se_051_batlte_finish";	        // 対戦終了の音
		public const string se_052_battle_shot_hit1			= "se_052_battle_shot_hit1";	    // ターゲットに当たったときの効果音１
		public const string se_053_battle_shot_hit2			= "se_053_battle_shot_hit2";	    // ターゲットに当たったときの効果音２
		public const string se_054_battle_unit_move			= "se_054_battle_unit_move";	    // ユニット移動時の音
		public const string se_055_battle_touch_to_invalid_panel = "se_055_battle_touch_to_invalid_panel";	        // タッチ不可能なエリアをタッチしたときの音
		/// <summary>
		/// From here some names drop the battle_ part, e.g. the result, condition, rebirth and
		/// warning sounds.
		/// </summary>
		public const string se_056_touch_to_pass_unit			= "se_056_touch_to_pass_unit";	        // タッチ可能な状態でゆきだるまをタッチしたとき
		public const string se_057_result_box_open				= "se_057_result_box_open";	        //リザルトボックスが開く時(詳細結果)
		public const string se_058_mission_clear				= "se_058_mission_clear";	        //リザルトボックスが開く時(詳細結果)+ミッションクリア
		public const string se_059_result_success				= "se_059_result_success";	        // リザルト成功時
		public const string se_060_condition_down				= "se_060_condition_down";	        // コンディションが下がった時
		public const string se_061_rebirth						= "se_061_rebirth";	        // リーバス転生時
		public const string se_062_warning						= "se_062_warning";	        // いま操作やめると仕事なくなるプンプン！的なやつ
		public const string se_063_money_get_count				= "se_063_money_get_count";	// 魔石得点カウント
		public const string se_064_money_match_win_lose			= "se_064_money_match_win_lose";	// 魔石対戦得点結果
		public const string se_065_money_match_result			= "se_065_money_match_result";	    // 魔石対戦得点結果
		public const string se_066_battle_gaya_loop				= "se_066_battle_gaya_loop";	// ゲームオーバーのときのループ効果音
		public const string se_067_singlearea_open = "se_067_singlearea_open";	// 一人円演出の音

		/// <summary>
		/// Three line-connect sounds, split by the kind of link named in their comments: Inf, Same
		/// and Sup.
		/// </summary>
		public const string se_068_line_connect_inf = "se_068_line_connect_inf";	// 敵をInfで結んだときの音
		public const string se_069_line_connect_same	 = "se_069_line_connect_same";	// 敵をSameで結んだときの音
		public const string se_070_line_connect_sup = "se_070_line_connect_sup";	// 敵をSupで結んだときの音

		/// <summary>
		/// Gacha sounds use step numbers of their own instead of the shared sequence. The gate rise
		/// and gate rotation each have a normal and a rare variant, and steps 7 to 9 have no
		/// constant here.
		/// </summary>
		public const string se_gacha_1_befor = "se_gacha_1_befor";
		public const string se_gacha_2a_gateopen = "se_gacha_2a_gateopen";
		public const string se_gacha_3_gateup_normal = "se_gacha_3_gateup_normal";
		public const string se_gacha_4_gateup_rare = "se_gacha_4_gateup_rare";
		public const string se_gacha_5_gaterotation_normal = "se_gacha_5_gaterotation_normal";
		public const string se_gacha_6_gaterotation_rare = "se_gacha_6_gaterotation_rare";
		public const string se_gacha_10_pushStart = "se_gacha_10_pushStart";

		/// <summary>
		/// The sp_ prefix starts its own numbering, separate from the se_0xx series.
		/// </summary>
		public const string se_sp_020_hit_common1 = "se_sp_020_hit_common1";	    																// 相手にあたった時の効果音（汎用）
		public const string se_sp_021_hit_common2 = "se_sp_021_hit_common2";	    																// 相手にあたった時の効果音（汎用）
		public const string se_sp_028_support_reset = "se_sp_028_support_reset";	    																// サポートリセット：魔石対戦で相手サポートのリセット時の音
	}

	// BGM名の一覧
	public class BGM
	{
		/// <summary>
		/// Background music names. The four battle tracks 004 to 007 are separate strings, so a
		/// caller picks one explicitly.
		/// </summary>
		public const string bgm_001_maintheme	= "bgm_001_maintheme";
		public const string bgm_002_menu		= "bgm_002_menu";
		public const string bgm_003_arena		= "bgm_003_arena";
		public const string bgm_004_battle		= "bgm_004_battle";
		public const string bgm_005_battle		= "bgm_005_battle";
		public const string bgm_006_battle		= "bgm_006_battle";
		public const string bgm_007_battle		= "bgm_007_battle";

		/// <summary>
		/// Numbered 010 after the battle tracks; its comment links it to bgm_006 as a looping
		/// version.
		/// </summary>
		public const string bgm_010_result = "bgm_010_result";		// bgm_006のループ対応
	}
}
