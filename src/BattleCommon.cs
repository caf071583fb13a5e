using System;
using Cosmicball;

/// <summary>
/// バトルスタジオシーン リクエスト定義クラス
/// </summary>
[System.Serializable]
public class RequestData_BattleTutorialStep : RequestData_Base
{
	/// <summary>
	/// バトル途中経過ID
	/// </summary>
	public int battle_progress_id = 0;
}

/// <summary>
/// バトルスタジオシーン レスポンス定義クラス
/// </summary>
[System.Serializable]
public class ResponseData_BattleTutorialStep : ResponseData_Base
{
}

/// <summary>
/// バトル初期化 リクエスト定義クラス
/// </summary>
[System.Serializable]
public class RequestData_BattleInit : RequestData_Base
{
	/// <summary>
	/// ルームタイプ (ResponseData_BattleInit.room_type): 2=レート 3=フリー 5=イベント
	/// </summary>
	public enum RoomType
	{
		PVP = 2,
		FREE = 3,
		EVENT = 5,
		MONEY = 6,
		TOWER = 7,
	}

	/// <summary>
	/// クライアントが生成したバトルID
	/// </summary>
	public int battle_id = 0;
}

/// <summary>
/// バトル初期化 レスポンス定義クラス
/// </summary>
[System.Serializable]
public class ResponseData_BattleInit : ResponseData_Base
{
	/// <summary>
	/// チュートリアルバトル？
	/// </summary>
	public bool	is_tutorial;

	/// <summary>
	/// 戦闘ID
	/// </summary>
	public int	battle_id;

	/// <summary>
	/// 乱数生成シード値
	/// </summary>
	public uint	random_seed;

	/// <summary>
	/// マルチプレイ？
	/// </summary>
	public bool	is_multi_play;

	/// <summary>
	/// コンティニュー可能？（1回だけtrue、ショップ回数制限に達するとfalse)
	/// </summary>
	public bool	continue_enable;

	/// <summary>
	/// コンティニュー金額
	/// </summary>
	public int	continue_price;

	/// <summary>
	/// サーブ権ユーザー
	/// </summary>
	public uint	first_ball_owner_user_id;

	/// <summary>
	/// サーブユニットNo
	/// </summary>
	public int	first_ball_owner_unit_no;

	/// <summary>
	/// ルームタイプ (-1=デバッグ、0:ストーリー、0以上…ルームタイプ(enum RoomType)で判別する)
	/// </summary>
	public int	room_type;

	/// <summary>
	/// イベントタイプ
	/// </summary>
	public int	event_type;

	/// <summary>
	/// サマリーを出せなくする時間
	/// </summary>
	public int	event_sum_up_close_time;

	/// <summary>
	/// シーズンが切り替わったことによりリザルト報酬を受け取れなかったことを知らせるテキスト
	/// </summary>
	public int	event_close_comeback_text_id;

	/// <summary>
	/// シーズンが切り替わったことによりバトルが続行できなかったことを知らせるテキスト
	/// </summary>
	public int	event_battle_retire_text_id;

	/// <summary>
	/// リザルトを受け取れるかどうか
	/// </summary>
	public bool	comeback_ok_battle;

	/// <summary>
	/// バトルドロップアイテム情報
	/// </summary>
	public BattleDropItem[] drop_item_list;

	/// <summary>
	/// クリスタル上限（カスタムゲームで使用）
	/// </summary>
	public int	crystal_max;

	/// <summary>
	/// 課金額
	/// </summary>
	public int	billing_amount;

	/// <summary>
	/// 所持ビジョン数
	/// </summary>
	public ShopVMoneyData	vmoney_data;

	/// <summary>
	/// ステージミッション固有情報
	/// </summary>
	public StageMissionData	stage_mission_data;

	/// <summary>
	/// 制限時間（これを過ぎるとレイドバトルは終了になる）
	/// </summary>
	public int raid_boss_limit_time;

	/// <summary>
	/// ダメージ倍率（ステージ情報として見るべきもののような気がする）
	/// </summary>
	public int[] damage_rate_list;


	/// <summary>
	/// バトルコメント
	/// </summary>
	public BattleComment[] battle_comment;

	/// <summary>
	/// ステージ情報
	/// </summary>
	public BattleStageData	stage_data;

	/// <summary>
	/// バトルエントリーユーザー定義情報
	/// </summary>
	public BattleEntryUserData[] entry_users = null;

	/// <summary>
	/// 自軍ユニットリスト
	/// </summary>
	public BattleUnitParamData[] my_team_unit_list = null;

	/// <summary>
	/// 敵ユニットリスト
	/// </summary>
	public BattleUnitParamData[] op_team_unit_list = null;

	/// <summary>
	/// 定数マスター定義情報
	/// </summary>
	public BattleConstValueData				const_values;

	/// <summary>
	/// 特殊なスキル発動パターンリスト定義情報
	/// </summary>
	public BattleSpecialSkillData[]			special_skills;

	/// <summary>
	/// 必殺記念日にアクセス？
	/// </summary>
	public BattleSpecialSkillSceneData[]	special_skill_scenes;

	/// <summary>
	/// 必殺記念日条件にアクセス？
	/// </summary>
	public BattleSpecialSkillConditionData[]	special_skill_conditions;

	/// <summary>
	/// 必殺記念日対象にアクセス
	/// </summary>
	public BattleSpecialSkillTargetData[]	special_skill_targets;

	/// <summary>
	/// 必殺記念日効果にアクセス
	/// </summary>
	public BattleSpecialSkillEffectData[]	special_skill_effects;

	/// <summary>
	/// 必殺記念日パラメータにアクセス
	/// </summary>
	public SkillParamData[]					special_skill_params;
}

/// <summary>
/// バトルドロップ情報
/// </summary>
[Serializable]
public class BattleDropItem
{
	/// <summary>
	/// ドロップ個数
	/// </summary>
	public int drop_count = 0;

	/// <summary>
	///  アイコンのリソース
	/// </summary>
	public string icon_resource = string.Empty;
}
