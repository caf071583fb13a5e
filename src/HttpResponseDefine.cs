/*
 * Names the integer response codes that calling code compares against as compile-time constants on
 * a class derived from ElveVia.HttpResponse, grouped by feature. Each value has six digits: the
 * first three pick the feature, the fourth usually picks a step within it, and the last two count
 * up inside that step. For example, 107202 reads as 107 (unit), then 2 (fusion), then 02 (second
 * code in that step). Because the members are const, their values are copied into every assembly
 * that uses them at compile time, so changing a number means rebuilding those assemblies as well.
 * Among the constants here no two share a value, so each number maps back to exactly one name.
 */
using ElveVia;

/// <summary>
/// HTTPレスポンスコード定義
/// </summary>
public class HttpResponseDefine : ElveVia.HttpResponse
{
	//---------------------------------------------------------------------------------------
	// 200:成功系レスポンスコード
	//---------------------------------------------------------------------------------------

	//アップデート中などによって変化するレスポンスコード
	public const int	CODE_MAINTENANCE						= 100001;		//メンテナンス中
	/// <summary>
	/// The 1000xx group describes the state of the service or account rather than a fault in one
	/// request; only the last digit separates full maintenance (100001) from the gacha-only
	/// (100005) and shop-only (100006) cases, so a caller must test each of those values to catch
	/// every kind of maintenance.
	/// </summary>
	public const int	CODE_ACCOUNT_STOP						= 100002;		//アカウント停止中
	public const int	CODE_VERSION_UP							= 100003;		//バージョンアップ中
	public const int	CODE_NEW_RESOURCE						= 100004;		//新バージョンリソースあり
	public const int	CODE_MAINTENANCE_GACHA					= 100005;		//ガチャのみメンテナンス中
	public const int	CODE_MAINTENANCE_SHOP					= 100006;		//ショップのみメンテナンス中

	/// <summary>
	/// Prefix 101 covers user authentication and is kept apart from the 102 user-data group, so a
	/// check on the first three digits can separate identity failures from profile failures.
	/// </summary>
	public const int	CODE_FAILED_AUTH_USER					= 101001;		//ユーザー情報認証失敗
	public const int	CODE_FAILED_INVALID_USER				= 101002;		//無効なユーザー

	/// <summary>
	/// Prefix 102 with fourth digit 0 covers game-name validation and user parameter updates; three
	/// different name-rule breaches (empty, banned word, too long) each get their own value, and
	/// the space rule sits later at 102009.
	/// </summary>
	public const int	CODE_FAILED_USER_NAME_EMPTY				= 102001;		// ゲームネーム：空にできません
	public const int	CODE_FAILED_USER_NAME_CONTAIN_NGWORD	= 102002;		// ゲームネーム：使用できない文字を含んでいます
	public const int	CODE_FAILED_USER_NAME_MAXLEN			= 102003;		// ゲームネーム：文字数オーバー
	public const int	CODE_FAILED_USER_DATA_NOTFOUND			= 102004;		// ユーザデータ取得失敗
	/// <summary>
	/// Parameter over-maximum (102005) and update failure (102006) are distinct values, so a caller
	/// can tell a rejected value from a failed write.
	/// </summary>
	public const int	CODE_FAILED_USER_PARAM_MAX_OVER			= 102005;		// パラメータが最大値を超えています。
	public const int	CODE_FAILED_USER_DATA_UPDATE			= 102006;		// パラメータ更新失敗
	public const int	CODE_FAILED_USER_LEVEL_MASTER_NOTFOUND	= 102007;		// ユーザーレベルマスター取得失敗
	public const int	CODE_FAILED_USER_STAMINA_FULL			= 102008;		// スタミナが最大のため回復できない
	public const int	CODE_FAILED_USER_NAME_CONTAIN_SPACE		= 102009;		// ゲームネーム：使用できない空白を含んでいます
	public const int	CODE_FAILED_USER_ROOKIEFLAG_UPDATE		= 102010;		// ROOKIEフラグ更新失敗

	/// <summary>
	/// Fourth digit 1 under prefix 102 marks the initial user-creation step; for example, 102104 is
	/// 102 (user), 1 (creation), 04 (team unit lookup).
	/// </summary>
	public const int	CODE_FAILED_USERCREATE_UNIT_DEFINE_NOTFOUND		= 102101;		//ユーザー初期生成失敗：ユニット情報取得失敗
	public const int	CODE_FAILED_USERCREATE_TEAM_DEFINE_NOTFOUND		= 102102;		//ユーザー初期生成失敗：チーム情報取得失敗
	public const int	CODE_FAILED_USERCREATE_TEAMFORM_DEFINE_NOTFOUND	= 102103;		//ユーザー初期生成失敗：チームフォーマット情報取得失敗
	public const int	CODE_FAILED_USERCREATE_TEAMUNIT_NOTFOUND		= 102104;		//ユーザー初期生成失敗：チームユニット情報取得失敗
	public const int	CODE_FAILED_USERCREATE_TEAM_NOTFOUND	= 102105;		//ユーザー初期生成失敗：チーム情報取得失敗

	/// <summary>
	/// Prefix 103 covers items; fourth digit 0 holds master lookups and consumable updates, and the
	/// inventory-full case (103003) is separate from the unit inventory-full code 107007.
	/// </summary>
	public const int	CODE_FAILED_ITEM_MASTER_NOTFOUND		= 103001;		//アイテムマスター取得失敗
	public const int	CODE_FAILED_ITEM_CATEGORY_INVALID		= 103002;		//アイテムカテゴリがダウンロードデータと異なる
	public const int	CODE_FAILED_ITEM_INVENTORY_FULL			= 103003;		//インベントリサイズオーバー
	public const int	CODE_FAILED_ITEM_CONSUMABLE_UPDATE		= 103004;		//消費アイテム更新失敗
	public const int	CODE_FAILED_ITEM_CONSUMABLE_USE			= 103005;		//消費アイテム使用失敗

	/// <summary>
	/// Within 1031xx each currency appears twice, three apart: master not found at 103101–103103
	/// and shortage at 103104–103106, in the same currency order; for example, friend points are
	/// 103102 and 103105.
	/// </summary>
	public const int	CODE_FAILED_ITEM_GMONEY_MASTER_NOTFOUND	= 103101;		//ジーマスター取得失敗
	public const int	CODE_FAILED_ITEM_FRIENDPT_MASTER_NOTFOUND	= 103102;		//フレンドポイントマスター取得失敗
	public const int	CODE_FAILED_ITEM_PHOTON_MASTER_NOTFOUND	= 103103;		//フェトンマスター取得失敗
	public const int	CODE_FAILED_ITEM_GMONEY_SHORTAGE		= 103104;		//ジーが足りない
	public const int	CODE_FAILED_ITEM_FRIENDPT_SHORTAGE		= 103105;		//フレンドポイントが足りない
	public const int	CODE_FAILED_ITEM_PHOTON_SHORTAGE		= 103106;		//フェトンが足りない
	/// <summary>
	/// Consumables follow the currencies with a shortage code (103107) and a count-over-limit code
	/// (103108), the two directions a quantity check can fail.
	/// </summary>
	public const int	CODE_FAILED_ITEM_CONSUMABLE_SHORTAGE	= 103107;		//消費アイテムが足りない
	public const int	CODE_FAILED_ITEM_CONSUMABLE_NUM_OVER	= 103108;		//消費アイテムの個数が上限を超えている

	/// <summary>
	/// Fourth digit 9 under prefix 103 is used on its own for the acquired-item split failure, away
	/// from the lookup and shortage steps.
	/// </summary>
	public const int	CODE_FAILED_ITEM_ACQUIREITEM_SPLIT	= 103901;		//獲得アイテム情報の分割に失敗

	/// <summary>
	/// Prefix 104 covers mail; the 1040xx codes describe lookups and invalid input, and the 1041xx
	/// codes below describe failed writes when receiving.
	/// </summary>
	public const int	CODE_FAILED_MAIL_RECEIVABLE_MAIL_NOTFOUND	= 104001;	// 受信可能なメール一覧取得失敗
	public const int	CODE_FAILED_MAIL_INVALID_PARAM				= 104002;	// 入力パラメータ異常
	public const int	CODE_FAILED_MAIL_INVALID_RECEIVEUSERID		= 104003;	// 対象とするユーザー情報異常
	public const int	CODE_FAILED_MAIL_INVALID_SENDMAILDATA		= 104004;	// 送信済みメール情報異常
	public const int	CODE_FAILED_MAIL_INVALID_MAILDATA			= 104005;	// 対象メール情報異常
	public const int	CODE_FAILED_MAIL_INVALID_RECEIVE_USERDATA	= 104006;	// 受信者情報異常
	public const int	CODE_FAILED_MAIL_NOTFOUND					= 104007;	// 送信済みメール情報が見つからない
	/// <summary>
	/// 104008 reports that every receivable mail has already been taken, separate from the
	/// not-found case 104007.
	/// </summary>
	public const int	CODE_FAILED_MAIL_RECEIVE_ALL				= 104008;	// すべての受け取りを終えている

	/// <summary>
	/// Fourth digit 1 under prefix 104 is the receive-write step, with insert (104101) and update
	/// (104102) failing separately.
	/// </summary>
	public const int	CODE_FAILED_MAIL_RECEIVE_INSERT	= 104101;	//メール受け取り登録失敗
	public const int	CODE_FAILED_MAIL_RECEIVE_UPDATE	= 104102;	//メール受け取り更新失敗

	/// <summary>
	/// Prefix 105 with fourth digit 0 covers checks made before a battle can run: battle ID, room,
	/// opponent, cost, reward state, team make-up, helper unit, stage master and room type.
	/// </summary>
	public const int	CODE_FAILED_INVALID_BATTLE_ID				= 105001;		//無効なバトルID
	public const int	CODE_FAILED_BATTLE_ROOM_MEMBER_FULL			= 105002;		//バトルルームメンバー満員
	public const int	CODE_FAILED_BATTLE_ENEMY_NOTFOUND			= 105003;		//対戦相手が見つからない
	public const int	CODE_FAILED_BATTLE_INSUFFICIENT_COST			= 105004;		//使用コストが少なすぎる
	public const int	CODE_FAILED_BATTLE_INSUFFICIENT_COST_OTHER	= 105005;		//他のプレイヤーが少なすぎる
	public const int	CODE_FAILED_BATTLE_ALREADY_RECEIVED_REWARD	= 105006;		//既にバトルの報酬を受け取っている
	public const int	CODE_FAILED_BATTLE_RECORD_LOST				= 105007;		//戦績データが無い
	public const int	CODE_FAILED_BATTLE_INSUFFICIENCY_TEAM_MEMBER	= 105008;		//バトルチームメンバーが満員稼働していない
	public const int	CODE_FAILED_BATTLE_PLAYER_DATA_NOTFOUND		= 105009;		//プレーヤデータが不正
	public const int	CODE_FAILED_BATTLE_TEAMMEMBER_SHORTAGE		= 105010;		//バトルチームメンバーが足りない
	/// <summary>
	/// A unit busy in training (105011) and one entered in a money match (105012) get separate
	/// values; the same split appears for fusion, fusion reset, limit break and team formation, so
	/// the client can name which activity blocks the unit.
	/// </summary>
	public const int	CODE_FAILED_BATTLE_TRAINING_TEAM			= 105011;		//バトルチームにトレーニング中のユニットがいる
	public const int	CODE_FAILED_BATTLE_MONEY_MATCH_TEAM			= 105012;		//バトルチームにマネーマッチ出走中のユニットがいる
	public const int	CODE_FAILED_BATTLE_HELPER_UNIT_NOTFOUND		= 105013;		//バトルユニットにヘルパーが見つからない
	public const int	CODE_FAILED_BATTLE_STAGE_MASTER_NOTFOUND	= 105014;		//バトルステージのマスターが見つからない
	public const int	CODE_FAILED_BATTLE_INVALID_ROOM_TYPE		= 105015;		//バトルルームタイプが不正


    /// <summary>
    /// Fourth digit 1 under prefix 105 covers resources spent to start a battle: boost
    /// availability, boost cost and stamina.
    /// </summary>
    public const int	CODE_FAILED_BATTLE_BOOST_UNAVAILABLE				= 105101;		//今回のバトルでコスイツを使用できない
	public const int	CODE_FAILED_BATTLE_BOOST_COST_SHORTAGE			= 105102;		//コスイツ使用に必要なアイテムが足りない
	public const int	CODE_FAILED_BATTLE_STAMINA_SHORTAGE				= 105103;		//バトルの開始に必要なスタミナが足りない

	//アルバム
	public const int	CODE_FAILED_ALBUM_UNIT_NEW_FLAG_UPDATE	= 106001;		//ユニットNEWフラグの更新に失敗
	/// <summary>
	/// Prefix 106 is the album group; fourth digit 0 holds the unit NEW flag and fourth digit 1 the
	/// ability update.
	/// </summary>
	public const int	CODE_FAILED_ALBUM_ABILITY_UPDATE			= 106101;		//アビリティの更新に失敗

	//管理ユニット
	public const int	CODE_FAILED_UNIT_MASTER_NOTFOUND		= 107001;		//ユニットマスター取得失敗
	/// <summary>
	/// Prefix 107 with fourth digit 0 covers the unit management table and unit inventory; create,
	/// lookup and update each fail with their own value, as with 107005, 107006 and 107008 for the
	/// inventory.
	/// </summary>
	public const int	CODE_FAILED_UNIT_MANAGE_CREATE			= 107002;		//ユニット管理テーブル生成失敗
	public const int	CODE_FAILED_UNIT_MANAGE_NOTFOUND		= 107003;		//ユニット管理テーブル取得失敗
	public const int	CODE_FAILED_UNIT_MANAGE_UPDATE			= 107004;		//ユニット管理テーブル更新失敗
	public const int	CODE_FAILED_UNIT_INVENTORY_CREATE		= 107005;		//ユニットインベントリ生成失敗
	public const int	CODE_FAILED_UNIT_INVENTORY_NOTFOUND		= 107006;		//ユニットインベントリ取得失敗
	public const int	CODE_FAILED_UNIT_INVENTORY_FULL			= 107007;		//ユニットインベントリサイズオーバー
	public const int	CODE_FAILED_UNIT_INVENTORY_UPDATE		= 107008;		//ユニットインベントリ更新失敗
	/// <summary>
	/// Slot extension has two separate limits: the overall maximum (107009) and the maximum for
	/// each kind (107010).
	/// </summary>
	public const int	CODE_FAILED_UNIT_SLOT_EXTEND_MAX		= 107009;		//ユニット所属スロット拡張上限
	public const int	CODE_FAILED_UNIT_SLOT_EXTEND_TYPE_MAX	= 107010;	//ユニット記憶スロット拡張種類上限

	/// <summary>
	/// Fourth digit 1 under prefix 107 covers reads and writes on a unit the user already holds,
	/// such as level, experience, protection, selling and condition.
	/// </summary>
	public const int	CODE_FAILED_UNIT_LEVEL_UNKNOWN			= 107101;		//管理中ユニットのレベル取得失敗
	public const int	CODE_FAILED_UNIT_DATA_NOTFOUND			= 107102;		//管理中ユニットのデータ取得失敗
	public const int	CODE_FAILED_UNIT_ID_EMPTY				= 107103;		//管理中ユニットの指定箇所にIDが設定されていない
	public const int	CODE_FAILED_UNIT_PROTECTED				= 107104;		//プロテクトされているユニット
	public const int	CODE_FAILED_UNIT_SELL_FORMEDUNIT		= 107105;		//編成中のユニットを選択された
	public const int	CODE_FAILED_UNIT_LEVEL_NOTFOUND			= 107106;		//ユニットレベル取得失敗
	public const int	CODE_FAILED_UNIT_LEVEL_UPDATE			= 107107;		//ユニットレベル更新失敗
	public const int	CODE_FAILED_UNIT_INVENTORY_EXTEND_LIMIT	= 107108;		//インベントリ拡張制限
	public const int	CODE_FAILED_UNIT_EXP_UNKNOWN			= 107109;		//ユニット経験値取得失敗
	/// <summary>
	/// Selling has its own limit on how many units can go in one request (107110), apart from the
	/// formed-unit refusal 107105.
	/// </summary>
	public const int	CODE_FAILED_UNIT_SELL_ONCE_NUM_OVER		= 107110;		//一度に売却可能なユニット数を超えている
	public const int	CODE_FAILED_UNIT_DATA_UPDATE			= 107111;		//ユニットデータの更新に失敗
	public const int	CODE_FAILED_UNIT_DATA_LIST_NOT_FOUND	= 107112;		//ユニットデータリストが見つからない
    public const int	CODE_FAILED_UNIT_CONDITION_FULL			= 107113;		//コンディションが最大のため、

	//ユニット融合
	public const int	CODE_FAILED_UNIT_FUSION_MASTER_NOTFOUND			= 107201;		//融合用マスタ取得失敗
	/// <summary>
	/// Fourth digit 2 under prefix 107 is unit fusion; the codes run through rights, base and
	/// material selection, currency, busy units, ability inheritance, the base update and logging.
	/// </summary>
	public const int	CODE_FAILED_UNIT_FUSION_NO_RIGHT				= 107202;		//融合の権限がない
	public const int	CODE_FAILED_UNIT_FUSION_BASE_NOTFOUND			= 107203;		//経験値吸収されるユニットがいない
	public const int	CODE_FAILED_UNIT_FUSION_MATERIAL_NOTFOUND		= 107204;		//経験値吸収用ユニットが選択されていない
	public const int	CODE_FAILED_UNIT_FUSION_BASE_EXISTS_IN_MATERIAL	= 107205;		//経験値吸収用のユニットに、経験値吸収されるユニットが含まれている
	public const int	CODE_FAILED_UNIT_FUSION_UNIT_TYPE_INVALID		= 107206;		//選択された経験値吸収されるユニットが融合可能なユニットタイプ(配役ID)ではない
	public const int	CODE_FAILED_UNIT_FUSION_MATERIAL_INVALID		= 107207;		//選択された経験値吸収用のユニットが不正
	public const int	CODE_FAILED_UNIT_FUSION_COUNT_OVER				= 107208;		//既に一度機能解放で増やされたユニット
	/// <summary>
	/// Fusion pays in the game currency (107209), while the fusion reset below pays in VMONEY
	/// (107303).
	/// </summary>
	public const int	CODE_FAILED_UNIT_FUSION_GMONEY_SHORTAGE			= 107209;		//ジーが足りない
	public const int	CODE_FAILED_UNIT_FUSION_FORMED_MATERIAL			= 107210;		//トレーニング中のユニットを指定された
	public const int	CODE_FAILED_UNIT_FUSION_TRAINING_BASE			= 107211;		//トレーニング中のユニットを指定された
	public const int	CODE_FAILED_UNIT_FUSION_ALREADY_ABILITY_LEARNED	= 107212;		//既に習得済みのアビリティが選択された
	public const int	CODE_FAILED_UNIT_FUSION_INHERIT_ABILITY_NOTFOUND= 107213;		//引継ぐアビリティ取得に失敗
	/// <summary>
	/// 107214 (ability inherit count not updated) and 107305 (reset count not updated) are raised
	/// for the same condition, a successful feature unlock, in two different steps.
	/// </summary>
	public const int	CODE_FAILED_UNIT_FUSION_COUNT_INVALID			= 107214;		//ユニットの機能解放が成功しているため引継ぐアビリティ習得回数が更新されていない
	public const int	CODE_FAILED_UNIT_FUSION_BASE_UPDATE				= 107215;		//ベースユニットの更新に失敗
	public const int	CODE_FAILED_UNIT_FUSION_LOG_INSERT				= 107216;		//ログの送信に失敗
	public const int	CODE_FAILED_UNIT_FUSION_ABILITY_MASTER_NOTFOUND	= 107217;		//ユニット融合アビリティマスタ取得に失敗
	/// <summary>
	/// The money-match check for fusion sits at the end of its step (107218), apart from the
	/// training checks 107210 and 107211.
	/// </summary>
	public const int	CODE_FAILED_UNIT_FUSION_MONEYMATCH_BASE			= 107218;		//マネーマッチに出走させているユニットを指定された

	//ユニット融合リセット
	public const int	CODE_FAILED_UNIT_FUSION_RESET_NO_RIGHT			= 107301;		//クラスアップ実行権限がない
	/// <summary>
	/// Fourth digit 3 under prefix 107 is the fusion reset; it repeats the rights, currency,
	/// busy-unit and update checks of fusion with its own numbers.
	/// </summary>
	public const int	CODE_FAILED_UNIT_FUSION_RESET_ALREADY_RESET		= 107302;		//クラスアッブリセット出来ない状態
	public const int	CODE_FAILED_UNIT_FUSION_RESET_VMONEY_SHORTAGE	= 107303;		//VMONEYが足りない
	public const int	CODE_FAILED_UNIT_FUSION_RESET_TRAINING_UNIT		= 107304;		//トレーニング中のユニットが選択されている
	public const int	CODE_FAILED_UNIT_FUSION_RESET_COUNT_INVALID		= 107305;		//ユニットの機能解放が成功しているためクラスアッブリセット回数が更新されていない
	public const int	CODE_FAILED_UNIT_FUSION_RESET_UNIT_UPDATE		= 107306;		//ベースユニットの更新に失敗
	public const int	CODE_FAILED_UNIT_FUSION_RESET_MONEYMATCH_UNIT	= 107307;		//マネーマッチに出走させているユニットが選択されている



	//ユニットアビリティ忘却
	public const int	CODE_FAILED_UNIT_UNLEARN_NO_RIGHT				= 107401;		//ユニット忘却実行権限がない
	/// <summary>
	/// Fourth digit 4 under prefix 107 is ability unlearning; it fails on rights, unit lookup,
	/// ability lookup, game-currency cost or the final write.
	/// </summary>
	public const int	CODE_FAILED_UNIT_UNLEARN_UNIT_NOTFOUND			= 107402;		//ユニット情報取得失敗
	public const int	CODE_FAILED_UNIT_UNLEARN_ABILITY_NOTFOUND		= 107403;		//ユニットアビリティ取得失敗
	public const int	CODE_FAILED_UNIT_UNLEARN_GMONEY_SHORTAGE		= 107404;		//ジーが足りない
	public const int	CODE_FAILED_UNIT_UNLEARN_UNIT_DATA_UPDATE		= 107405;		//ユニットアビリティ割り当て失敗

	//ユニットリミット突破
	public const int	CODE_FAILED_UNIT_LIMITBREAK_UNITDATA_NOTFOUND		= 107501;		//ユニットデータ取得失敗
	/// <summary>
	/// Fourth digit 5 under prefix 107 is limit break; material shortage (107505) and game-currency
	/// shortage (107506) are separate, so the client can say which resource is missing.
	/// </summary>
	public const int	CODE_FAILED_UNIT_LIMITBREAK_COUNT_MAX				= 107502;		//レアリティのリミット突破最大数を超えている
	public const int	CODE_FAILED_UNIT_LIMITBREAK_MASTER_NOTFOUND			= 107503;		//突破合成成功率マスターの取得失敗
	public const int	CODE_FAILED_UNIT_LIMITBREAK_MATERIAL_MASTER_NOTFOUND	= 107504;		//突破素材組合せマスターの取得失敗
	public const int	CODE_FAILED_UNIT_LIMITBREAK_MATERIAL_SHORTAGE		= 107505;		//素材が足りない
	public const int	CODE_FAILED_UNIT_LIMITBREAK_GAMEMONEY_SHORTAGE		= 107506;		//ジーが足りない
	public const int	CODE_FAILED_UNIT_LIMITBREAK_TRAINING_UNIT			= 107507;		//トレーニング中のユニットを指定された
	public const int	CODE_FAILED_UNIT_LIMITBREAK_COUNT_UPDATE			= 107508;		//リミット突破回数の更新に失敗
	public const int	CODE_FAILED_UNIT_LIMITBREAK_LOG_INSERT				= 107509;		//ログの送信に失敗
	public const int	CODE_FAILED_UNIT_LIMITBREAK_MONEYMATCH_UNIT			= 107510;		//マネーマッチに出走させているユニットを指定された


	//育成チーム
	public const int	CODE_FAILED_TEAM_SLOT_CREATE			= 109001;		//チームスロット生成失敗
	/// <summary>
	/// Prefix 109 covers teams; 10900x is the slot table and 10901x the formation table, each with
	/// its own create, update and not-found values.
	/// </summary>
	public const int	CODE_FAILED_TEAM_SLOT_UPDATE			= 109002;		//チームスロット更新失敗
	public const int	CODE_FAILED_TEAM_SLOT_NOTFOUND			= 109003;		//チームスロット取得失敗
	public const int	CODE_FAILED_TEAM_FORMATION_CREATE		= 109011;		//チームフォーメーション生成失敗
	public const int	CODE_FAILED_TEAM_FORMATION_UPDATE		= 109012;		//チームフォーメーション更新失敗
	public const int	CODE_FAILED_TEAM_FORMATION_NOTFOUND		= 109013;		//チームフォーメーション取得失敗
	/// <summary>
	/// The 1091xx step checks the units placed in a formation: training, units already assigned,
	/// duplicate units or items, missing units and money-match entries.
	/// </summary>
	public const int	CODE_FAILED_TEAM_FORMATION_TRAINGING	= 109103;		//トレーニング中のユニットを指定された
	public const int	CODE_FAILED_TEAM_FORMATION_ASSIGNED_UNIT= 109104;		//既に部隊が配属されているユニットを割り当てられた
	public const int	CODE_FAILED_TEAM_TRAINGING_UPDATE		= 109105;		//トレーニング中情報更新失敗
	public const int	CODE_FAILED_TEAM_FORMATION_UNIT_DUPLICATE	= 109106;		//部隊データにユニットが重複して配置されていた
	public const int	CODE_FAILED_TEAM_FORMATION_ITEM_DUPLICATE	= 109107;		//部隊データに道具が重複して配置されていた
	public const int	CODE_FAILED_TEAM_FORMATION_UNIT_NOTFOUND	= 109108;		//部隊データに指定されているユニットが見つからなかった
	public const int	CODE_FAILED_TEAM_FORMATION_MONEY_MATCH	= 109109;		//マネーマッチ出走中のユニットを指定された
	/// <summary>
	/// 109110 is raised when writing the money-match state fails.
	/// </summary>
	public const int	CODE_FAILED_TEAM_MONEY_MATCH_UPDATE		= 109110;		//マネーマッチ状態の更新に失敗したため、無限トレーニングルームの利用に不都合が発生した

	/// <summary>
	/// Fourth digit 2 under prefix 109 holds a single code: breaking up a team that still has units
	/// is refused.
	/// </summary>
	public const int CODE_FAILED_TEAM_FORMATION_BREAKUP_FORBIDDEN = 109201; // ユニットのいるチームは部隊を解体できない

	//チームフォーメーション更新
	public const int	CODE_FAILED_TEAM_FORMATION_POSITION_DUPLICATE	= 109301;	//位置情報が重複している
	/// <summary>
	/// Fourth digit 3 under prefix 109 validates formation positions: duplicate, invalid, over the
	/// field limit, over the distinct-unit limit, a forbidden unit, or every position empty
	/// (109306).
	/// </summary>
	public const int	CODE_FAILED_TEAM_FORMATION_POSITION_INVALID		= 109302;	//位置情報として不正な情報が指定された
	public const int	CODE_FAILED_TEAM_FORMATION_FIELD_ASSIGN_OVER	= 109303;	//フィールドの配置制限数を超えた
	public const int	CODE_FAILED_TEAM_FORMATION_UNIT_ASSIGN_OVER		= 109304;	//重複しないユニットの配置制限数を超えた
	public const int	CODE_FAILED_TEAM_FORMATION_ASSIGN_UNIT_EMPTY	= 109305;	//配置禁止のユニットが配置されていた
	public const int	COCE_FAILED_TEAM_FORMATION_INCOMPLETE_FORMATION	= 109306;	//パラメータがすべて POSITION.EMPTYの状態

	//ガチャ
	public const int	CODE_FAILED_GACHA_MASTER_NOTFOUND			= 110001;		//ガチャマスター取得失敗
	/// <summary>
	/// Prefix 110 covers gacha, in roughly the order of a draw: masters, prize list draw, prize
	/// draw, VIP level, play counts, payment, then the data update, logs and reward grant.
	/// </summary>
	public const int	CODE_FAILED_GACHA_PAYMENT_MASTER_NOTFOUND	= 110002;		//ガチャ消費アイテムリストマスター取得失敗
	public const int	CODE_FAILED_GACHA_PRIZE_TABLE_MASTER_NOTFOUND	= 110003;		//ガチャ景品テーブルマスター取得失敗
	public const int	CODE_FAILED_GACHA_PRIZE_LIST_DRAW			= 110004;		//ガチャ景品リスト抽選失敗
	public const int	CODE_FAILED_GACHA_PRIZE_LIST_MASTER_NOTFOUND= 110005;		//ガチャ景品リスト取得失敗
	public const int	CODE_FAILED_GACHA_PRIZE_DRAW				= 110006;		//ガチャ景品抽選失敗
	public const int	CODE_FAILED_GACHA_PRIZE_NOTFOUND			= 110007;		//ガチャ景品取得失敗
	public const int	CODE_FAILED_GACHA_VIPLEVEL_NOTENOUGH		= 110008;		//ユーザーの利用可能VIPレベル不足
	/// <summary>
	/// The total limit (110009) and the daily limit (110010) are separate values, so the client can
	/// say whether waiting a day helps.
	/// </summary>
	public const int	CODE_FAILED_GACHA_PLAYCOUNT_OVER_TOTAL		= 110009;		//ガチャ利用回数オーバー(累計)
	public const int	CODE_FAILED_GACHA_PLAYCOUNT_OVER_DAILY		= 110010;		//ガチャ利用回数オーバー(日付)
	public const int	CODE_FAILED_GACHA_PAYITEM_SHORTAGE			= 110011;		//ガチャ消費アイテム不足
	public const int	CODE_FAILED_GACHA_PLAYCOUNT_INVALID		= 110012;		//ガチャ利用回数不正
	public const int	CODE_FAILED_GACHA_PLAY_DATA_UPDATE			= 110013;		//ガチャプレイデータ更新失敗
	public const int	CODE_FAILED_GACHA_LOG_INSERT				= 110014;		//ガチャ報酬履歴親情報インサート失敗
	public const int	CODE_FAILED_GACHA_LOG_DETAIL_INSERT		= 110015;		//ガチャ報酬履歴詳細情報インサート失敗
	public const int	CODE_FAILED_GACHA_ITEM_GIVE				= 110016;		//ガチャ報酬獲得失敗
	/// <summary>
	/// 110017 covers the master for the ten-draw count, apart from the main gacha masters at 110001
	/// to 110003.
	/// </summary>
	public const int	CODE_FAILED_GACHA_DRAWCOUNT_MASTER_NOTFOUND= 110017;		//10連引回数マスター取得失敗
	public const int	CODE_FAILED_GACHA_SCHEDULE_NOTFOUND		= 110018;		//開催中のガチャがない
	public const int	CODE_FAILED_GACHA_POSTER_RESOURCE_EMPTY	= 110019;		//リソースIDがセットされていない


	//VISIONマネー
	public const int	CODE_FAILED_VMONEY_INSERT				= 111001;		//VMONEY INSERT失敗
	/// <summary>
	/// Prefix 111 holds both currencies: fourth digit 0 is VMONEY and fourth digit 1 is GMONEY,
	/// with insert, update and shortage at the same last digits (01, 02, 03) in each.
	/// </summary>
	public const int	CODE_FAILED_VMONEY_UPDATE				= 111002;		//VMONEY UPDATE失敗
	public const int	CODE_FAILED_VMONEY_SHORTAGE				= 111003;		//VMONEY不足

	//ゲームマネー
	public const int	CODE_FAILED_GMONEY_INSERT				= 111101;		//GMONEY INSERT失敗
	public const int	CODE_FAILED_GMONEY_UPDATE				= 111102;		//GMONEY UPDATE失敗
	public const int	CODE_FAILED_GMONEY_SHORTAGE				= 111103;		//GMONEY不足
	/// <summary>
	/// Only GMONEY has a creation-failure code (111104).
	/// </summary>
	public const int	CODE_FAILED_GMONEY_CREATE				= 111104;		//GMONEY作成失敗

	//PVP(ランキング戦)
	public const int	CODE_FAILED_PVP_NO_RATING_MATCH_SCHEDULE= 112001;		//開催中のマッチングがない
	/// <summary>
	/// Prefix 112 covers ranked matches: schedule, matching type, stage master, and separate reward
	/// grants for a period (112004) and a season (112005).
	/// </summary>
	public const int	CODE_FAILED_PVP_INVALID_MATCHING_TYPE	= 112002;		//マッチングタイプが不正
	public const int	CODE_FAILED_PVP_NO_STAGE_MASTER			= 112003;		//ステージマスターが取得出来ない
	public const int	CODE_FAILED_PVP_PERIOD_RESULT_REWARD_INSERT = 112004;		//期間結果報酬の付与に失敗
	public const int	CODE_FAILED_PVP_SEASON_RESULT_REWARD_INSERT = 112005;		//シーズン結果報酬の付与に失敗

	//友達
	public const int	CODE_FAILED_FRIEND_SLOT_MAX_UPDATE		= 114001;		//友達枠数更新失敗
	/// <summary>
	/// Prefix 114 covers friends, split by fourth digit: 0 for storage writes, 1 for sending a
	/// request, 2 for accepting, 3 for removal, 4 for support.
	/// </summary>
	public const int	CODE_FAILED_FRIEND_REQUEST_UPDATE		= 114002;		//友達申請情報更新失敗
	public const int	CODE_FAILED_FRIEND_LIST_UPDATE			= 114003;		//友達リスト更新失敗
	public const int	CODE_FAILED_FRIEND_REQUEST_DELETE		= 114004;		//友達申請情報削除失敗
	public const int	CODE_FAILED_FRIEND_DELETE				= 114005;		//友達削除失敗
	public const int	CODE_FAILED_FRIEND_REQUEST_IMPOSSIBLE	= 114101;		//申請不可能な相手に申請した
	/// <summary>
	/// A full friend list is reported from either side, with separate values for the sender
	/// (114102) and the receiver (114103); acceptance repeats this at 114202 and 114203.
	/// </summary>
	public const int	CODE_FAILED_FRIEND_REQUEST_MYFRIEND_FULL= 114102;		//申請した側の友達がいっぱいだったので申請出来なかった
	public const int	CODE_FAILED_FRIEND_REQUEST_OPFRIEND_FULL= 114103;		//申請された側の友達がいっぱいだったので申請出来なかった
	public const int	CODE_FAILED_FRIEND_REQUEST_ALREADY_EXIST= 114104;		//申請済みなのに申請しようとした
	public const int	CODE_FAILED_FRIEND_REQUEST_ALREADY_FRIENDS = 114105;		//お互いフレンドなのに申請しようとした
	public const int	CODE_FAILED_FRIEND_ACCEPT_REQUEST_NOTFOUND = 114201;		//承認対象の申請が無い
	public const int	CODE_FAILED_FRIEND_ACCEPT_MYFRIEND_FULL = 114202;		//承認した側の友達がいっぱいだったので申請出来なかった
	public const int	CODE_FAILED_FRIEND_ACCEPT_OPFRIEND_FULL = 114203;		//承認された側の友達がいっぱいだったので申請出来なかった
	public const int	CODE_FAILED_FRIEND_DELETE_FRIEND_NOTFOUND = 114301;		//友達解除対象のフレンドが見つからない
	/// <summary>
	/// The support step (1144xx) reaches into training time and mail, so a shortening failure
	/// (114403) or mail failure (114404) can come from a friend action.
	/// </summary>
	public const int	CODE_FAILED_FRIEND_SUPPORT_FRIEND_NOTFOUND = 114401;		//支援対象のフレンドが取得できない
	public const int	CODE_FAILED_FRIEND_SUPPORT_SUPPORTTIME_UPDATE = 114402;		//支援時間の更新に失敗
	public const int	CODE_FAILED_FRIEND_SUPPORT_SHORTEN_TRAININGTIME = 114403;		//トレーニング時間短縮に失敗
	public const int	CODE_FAILED_FRIEND_SUPPORT_SEND_MAIL = 114404;		//メールの送信に失敗

	//ログインボーナス
	public const int	CODE_FAILED_LOGIN_DATE_CREATE			= 115001;		//ログインデータ生成失敗
	/// <summary>
	/// Prefix 115 is the login bonus: creating the login record, updating it, and granting the
	/// reward, in that order of values.
	/// </summary>
	public const int	CODE_FAILED_LOGIN_UPDATE				= 115002;		//ログインデータ更新失敗
	public const int	CODE_FAILED_LOGIN_REWARD_ACQUIRE		= 115003;		//ログイン報酬獲得失敗

	//シリアルコード
	public const int	CODE_FAILED_SERIALCODE_GROUP_MASTER_NOTFOUND	= 116001;		//対象グループのシリアルコード情報なし
	/// <summary>
	/// Prefix 116 covers serial codes; 116002 covers both an empty code and one shorter than the
	/// required digit count, and the daily input limit is 116003.
	/// </summary>
	public const int	CODE_FAILED_SERIALCODE_EMPTY_CODE		= 116002;		//入力コードが空か規定桁数より少ない
	public const int	CODE_FAILED_SERIALCODE_INPUTCOUNT_OVER	= 116003;		//1日の入力回数オーバー
	public const int	CODE_FAILED_SERIALCODE_MASTER_NOTFOUND	= 116004;		//対象のシリアルコード情報がない
	/// <summary>
	/// Entering a code already used gives 116005, while the two write steps fail separately at
	/// 116007 for the input record and 116008 for the reward.
	/// </summary>
	public const int	CODE_FAILED_SERIALCODE_ALREADY_INPUT		= 116005;		//入力済みコード
	public const int	CODE_FAILED_SERIALCODE_PRIZE_NOTFOUND	= 116006;		//対象のシリアルコード報酬がない
	public const int	CODE_FAILED_SERIALCODE_INSERT			= 116007;		//入力データ更新に失敗
	public const int	CODE_FAILED_SERIALCODE_INSERT_PRIZE		= 116008;		//報酬データ更新に失敗

	//VIP
	public const int	CODE_FAILED_VIP_MASTER_NOTFOUND			= 118001;		//VIPマスター取得失敗
	/// <summary>
	/// Prefix 118 is VIP, with only a master lookup and an experience update.
	/// </summary>
	public const int	CODE_FAILED_VIP_EXP_UPDATE				= 118002;		//VIP経験値更新失敗

	//アチーブメント
	public const int	CODE_FAILED_ACHIEVEMENT_UPDATE			= 119001;		//達成データ更新失敗
	/// <summary>
	/// Prefix 119 is achievements; fourth digit 0 is data and master access, and fourth digit 1 is
	/// reward claiming with not cleared, already received and failed grant.
	/// </summary>
	public const int	CODE_FAILED_ACHIEVEMENT_MASTER_NOTFOUND	= 119002;		//アチーブメントマスター取得失敗
	public const int	CODE_FAILED_ACHIEVEMENT_DATA_NOTFOUND	= 119003;		//達成データ取得失敗
	public const int	CODE_FAILED_ACHIEVEMENT_REWARD_NOTCLEARED = 119101;		//達成報酬：未クリア
	public const int	CODE_FAILED_ACHIEVEMENT_REWARD_ALREADY_RECEIVED = 119102;		//達成報酬：受け取り済み
	public const int	CODE_FAILED_ACHIEVEMENT_REWARD_RECEIVE	= 119103;		//達成報酬：受け取り失敗

	//エンブレム
	public const int	CODE_FAILED_EMBLEM_MASTER_NOTFOUND		= 120001;		//エンブレムマスター取得失敗
	/// <summary>
	/// Prefix 120 is emblems: master, user data and the selected ID update.
	/// </summary>
	public const int	CODE_FAILED_EMBLEM_DATA_NOTFOUND		= 120002;		//エンブレムデータ取得失敗
	public const int	CODE_FAILED_EMBLEM_ID_UPDATE			= 120003;		//エンブレム更新失敗

	//ショップ
	public const int	CODE_FAILED_SHOP_PRODUCT_MASTER_NOTFOUND= 121001;		//商品マスター取得失敗
	/// <summary>
	/// Prefix 121 covers the shop with the same shape as gacha: masters, buy count, VIP level,
	/// total and daily limits, payment item, then the purchase write, grant and log.
	/// </summary>
	public const int	CODE_FAILED_SHOP_BUYITEM_MASTER_NOTFOUND = 121002;		//購入アイテムマスター取得失敗
	public const int	CODE_FAILED_SHOP_PAYITEM_MASTER_NOTFOUND = 121003;		//支払いアイテムマスター取得失敗
	public const int	CODE_FAILED_SHOP_BUYNUM_INVALID			= 121004;		//不正な購入数
	public const int	CODE_FAILED_SHOP_VIPLEVEL_NOTENOUGH		= 121005;		//ユーザーの利用可能VIPレベル不足
	public const int	CODE_FAILED_SHOP_BUYCOUNT_OVER_TOTAL	= 121006;		//購入回数オーバー(累計)
	public const int	CODE_FAILED_SHOP_BUYCOUNT_OVER_DAILY	= 121007;		//購入回数オーバー(日付)
	public const int	CODE_FAILED_SHOP_PAYITEM_SHORTAGE		= 121008;		//支払いアイテム不足
	public const int	CODE_FAILED_SHOP_BOUGHT_DATA_UPDATE	= 121009;		//購入データ更新失敗
	public const int	CODE_FAILED_SHOP_ITEM_GIVE				= 121010;		//ショップ報酬獲得失敗
	/// <summary>
	/// 121011 reports a wrong payment ID on a shop request; the store receipt codes themselves are
	/// under prefix 124.
	/// </summary>
	public const int	CODE_FAILED_SHOP_PAYMENTID_INVALID = 121011;		//ショップの課金IDの指定に誤りがある
	public const int	CODE_FAILED_SHOP_SCHEDULE_INVALID		= 121012;		//開催中のイベントがない
	public const int	CODE_FAILED_SHOP_LOG_INSERT				= 121013;		//ガチャ報酬履歴親情報インサート失敗

	//シングル
	public const int	CODE_FAILED_SINGLE_WORLD_MASTER_NOTFOUND	= 122001;		//ワールドマスター取得失敗
	/// <summary>
	/// Prefix 122 is single-player progress: the world, map, area and stage masters in that order,
	/// then the first-reward record and action history, each with a lock failure before its insert
	/// failure.
	/// </summary>
	public const int	CODE_FAILED_SINGLE_MAP_MASTER_NOTFOUND	= 122002;		//マップマスター取得失敗
	public const int	CODE_FAILED_SINGLE_AREA_MASTER_NOTFOUND	= 122003;		//エリアマスター取得失敗
	public const int	CODE_FAILED_SINGLE_STAGE_MASTER_NOTFOUND	= 122004;		//ステージマスター取得失敗
	public const int	CODE_FAILED_SINGLE_USER_REWARD_RECODE_LOCK	= 122005;		//ユーザー初回報酬獲得記録の排他ロック失敗
	public const int	CODE_FAILED_SINGLE_USER_REWARD_RECODE_ADD	= 122006;		//ユーザー初回報酬獲得記録の挿入失敗
	public const int	CODE_FAILED_SINGLE_USER_ACTION_HISTORY_LOCK= 122007;		//ユーザーアクション履歴の排他ロック失敗
	public const int	CODE_FAILED_SINGLE_USER_ACTION_HISTORY_ADD= 122008;		//ユーザーアクション履歴の挿入失敗
	public const int	CODE_FAILED_SINGLE_USER_LAST_ACTION_UPDATE= 122009;		//ユーザー最終アクションステージ情報の更新失敗
	public const int	CODE_FAILED_SINGLE_USER_STAGE_MISSION_UPDATE = 122010;		//ステージミッション状態更新失敗
	public const int	CODE_FAILED_SINGLE_STAGE_MISSION_REWARD	= 123020;		//ステージミッション報酬受け取りに失敗
	public const int	CODE_FAILED_SINGLE_STAGE_INVALID_SCHEDULE	= 123021;		//発行しようとしたステージが指定期間をすぎている


	//マップ探索
	public const int	CODE_FAILED_TRAINING_MASTER_NOTFOUND		= 123001;		//探索マスター取得失敗
	/// <summary>
	/// Prefix 123 with fourth digit 0 covers map exploration from start conditions through the end
	/// check, user records, logs, history, cost, salary, combo master and the money-match conflict.
	/// </summary>
	public const int	CODE_FAILED_TRAINING_CHANGE_CONDITION_NOTFOUND	= 123002;		//探索開始条件処理：判定失敗
	public const int	CODE_FAILED_TRAINING_ACQUIRE_ABILITY_NOTFOUND	= 123003;			//探索終了条件処理：判定失敗
	public const int	CODE_FAILED_TRAINING_NO_ACTION_A_TEAM	= 123004;			//現在探索は行っていない
	public const int	CODE_FAILED_TRAINING_TARGET_TEAM_NOTFOUND= 123005;			//対象となるチーム情報が取得出来ない
	public const int	CODE_FAILED_TRAINING_TARGET_TEAM_THERUGIST= 123006;			//対象となるチームの担当ユニットが見つからない
	public const int	CODE_FAILED_TRAINING_PAST_HOPE			= 123007;		//成長可能アビリティを習得されてしまった
	public const int	CODE_FAILED_TRAINING_EMPTY					= 123008;		//探索終了条件：処理されなかった
	public const int	CODE_FAILED_TRAINING_NOT_MATCH				= 123009;		//探索終了条件：開始条件として指定したステータスと終了条件として指定したステータスが不一致
	public const int	CODE_FAILED_TRAINING_USER_RECORD_ADD			= 123010;		//マップ探索ユーザー情報の追加に失敗
	public const int	CODE_FAILED_TRAINING_USER_RECORD_UPDATE		= 123011;		//マップ探索ユーザー情報の更新に失敗
	public const int	CODE_FAILED_TRAINING_USER_RECORD_LOG_INSERT= 123012;		//マップ探索ログ情報の挿入に失敗
	public const int	CODE_FAILED_TRAINING_USER_RECORD_NOTFOUND	= 123013;		//マップ探索ユーザー情報の取得に失敗
	public const int	CODE_FAILED_TRAINING_USER_HISTORY_ADD		= 123014;		//ユーザー行動履歴に追加する事が出来なかった
	public const int	CODE_FAILED_TRAINING_COST_CONNOT_PAY		= 123015;		//探索開始条件として指定しているゲーム内リソースが支払い出来なかった
	public const int	CODE_FAILED_TRAINING_SALARY					= 123016;		//探索給料の取得に失敗
	public const int	CODE_FAILED_TRAINING_COMBO_MASTER_NOTFOUND	= 123017;		//探索コンボマスター参照に失敗
	public const int	CODE_FAILED_TRAINING_TARGET_TEAM_MONEY_MATCH = 123018;		//探索開始に指定したチームがマネーマッチ出走中

	//育成効率化アイテム
	public const int	CODE_FAILED_TRAINING_ITEM_UPDATE				= 123101;		//　　トレーニング中効率化アイテムクールタイムデータ更新失敗
	/// <summary>
	/// Fourth digit 1 under prefix 123 covers items that speed up training, with one code for the
	/// cooldown data write and one for shortage.
	/// </summary>
	public const int	CODE_FAILED_TRAINING_ITEM_SHORTAGE				= 123102;		//　　　アイテムが足りない

	//育成費用倍化
	public const int	CODE_FAILED_TRAINING_BOOST_UNAVAILABLE					= 123201;		//　　　今回のトレーニングでコスイツを使用できない

	//支払い
	public const int	CODE_FAILED_PAYMENT_INVALID_PLATFORM			= 124001;		//無効なプラットフォーム
	/// <summary>
	/// Prefix 124 with fourth digit 0 holds payment checks shared by every platform: platform,
	/// empty receipt or signature, receipt ID and status, product lookup, delivery and logs.
	/// </summary>
	public const int	CODE_FAILED_PAYMENT_RECEIPT_STRING_EMPTY		= 124002;		//レシート文字データが空
	public const int	CODE_FAILED_PAYMENT_SIGNATURE_STRING_EMPTY= 124003;		//署名文字データが空
	public const int	CODE_FAILED_PAYMENT_RECEIPT_LOG_INSERT		= 124004;		//レシート情報のログインサートに失敗
	public const int	CODE_FAILED_PAYMENT_RECEIPT_ID_INVALID		= 124005;		//レシートIDが不正
	public const int	CODE_FAILED_PAYMENT_RECEIPT_STATUS_UPDATE	= 124006;			//レシート情報のステータス更新に失敗
	/// <summary>
	/// 124007 means the receipt status was already updated, separate from the update failure
	/// 124006.
	/// </summary>
	public const int	CODE_FAILED_PAYMENT_RECEIPT_STATUS_ALREADY_DONE= 124007;		//ステータス更新済み
	public const int	CODE_FAILED_PAYMENT_SHOP_PRODUCT_NOTFOUND	= 124008;		//ショップの商品情報取得に失敗
	public const int	CODE_FAILED_PAYMENT_SHOP_GOODS_NOTFOUND	= 124009;		//ショップのグッズ情報取得に失敗
	public const int	CODE_FAILED_PAYMENT_ITEM_SEND				= 124010;		//アイテム送信に失敗
	public const int	CODE_FAILED_PAYMENT_LOG_INSERT				= 124011;			//受け取り履歴のログインサートに失敗
	public const int	CODE_FAILED_PAYMENT_MONTHLY_BILLING_UPDATE= 124012;		//月額課金データの更新に失敗
	public const int	CODE_FAILED_PAYMENT_WAIT_LOG_INSERT		= 124013;		//承認待ちログのインサートに失敗

	//支払い：iOS
	public const int	CODE_FAILED_PAYMENT_IOS_FAMILY_SHARE_WAIT	= 124101;		//ファミリー共有 承認待ち
	/// <summary>
	/// Fourth digit 1 under prefix 124 is specific to iOS: a family-sharing approval wait, the App
	/// Store receipt verification call, receipt status and transaction ID.
	/// </summary>
	public const int	CODE_FAILED_PAYMENT_IOS_VERIFY_RECEIPT	= 124102;		//AppStoreへのレシート検証通信に失敗
	public const int	CODE_FAILED_PAYMENT_IOS_RECEIPT_STATUS_INVALID = 124103;		//無効なレシートステータス
	public const int	CODE_FAILED_PAYMENT_IOS_TRANSACTION_ID_NOTFOUND= 124104;		//トランザクションID情報が取得出来ない

	//支払い：Android
	public const int	CODE_FAILED_PAYMENT_ANDROID_INVALID_SIGNEDDATA= 124201;		//不正なsigned_data(署名確認済みの署名付きデータ)
	/// <summary>
	/// Fourth digit 2 under prefix 124 is specific to Android: signed data, signature check, order
	/// ID and storing the verified receipt.
	/// </summary>
	public const int	CODE_FAILED_PAYMENT_ANDROID_SIGNATURE_CHECK_ERROR= 124202;		//signnature(署名)の確認に失敗した
	public const int	CODE_FAILED_PAYMENT_ANDROID_ORDER_ID_NOTFOUND	= 124203;		//オーダーID情報が取得出来ない
	public const int	CODE_FAILED_PAYMENT_ANDROID_INSERT_VERIFIEDRECEIPTDATA_FAILURE	= 124204;		//検証済みレシートデータ挿入に失敗

    //支払い：楽天
    public const int	CODE_FAILED_PAYMENT_RAKUTEN_PRODUCTID_EMPTY		    = 124301;		//不正な商品ID
	/// <summary>
	/// Fourth digit 3 under prefix 124 is the third store: product ID, signature, purchase state
	/// and token checks, then storing the verified receipt as 124306, mirroring the Android 124204.
	/// </summary>
	public const int	CODE_FAILED_PAYMENT_RAKUTEN_SIGNATURE_CHECK_ERROR	= 124302;		//signnature(署名)の確認に失敗した
	public const int	CODE_FAILED_PAYMENT_RAKUTEN_PURCHASE_STATE_INVALID 	= 124303;		//無効な購入ステータス
	public const int	CODE_FAILED_PAYMENT_RAKUTEN_PURCHASE_TOKEN_EMPTY	    = 124304;		//購入トークン情報が取得出来ない
	public const int	CODE_FAILED_PAYMENT_RAKUTEN_TOKEN_CHECK_FAILURE = 124305;		//トークンチェックに失敗
	public const int	CODE_FAILED_PAYMENT_RAKUTEN_INSERT_VERIFIEDRECEIPTDATA_FAILURE	= 124306;		//検証済みレシートデータ挿入に失敗

    //引継ぎコード
    public const int CODE_FAILED_TRANSFER_CODE_CREATE = 125001;		//引継ぎコード生成失敗
	/// <summary>
	/// Prefix 125 is account transfer: code creation, lookup and reuse first, then the user lookup,
	/// code deletion and device ID update.
	/// </summary>
	public const int CODE_FAILED_TRANSFER_CODE_NOTFOUND = 125002;		//引継ぎコード認証失敗
    public const int CODE_FAILED_TRANSFER_CODE_ALREADY_USED = 125003;     //引継済みの引継ぎコードで引継を行おうとした

    public const int CODE_FAILED_TRANSFER_USER_NOTFOUND = 125004;		//対象のユーザが見つからない
	public const int CODE_FAILED_TRANSFER_CODE_DELETE = 125005;		//引継ぎコードの削除失敗
	public const int CODE_FAILED_TRANSFER_DEVICEID_UPDATE = 125006;		//デバイスIDの更新失敗


    //マネーマッチ
    public const int	CODE_FAILED_MONEY_MATCH_STAGE_MASTER_NOTFOUND = 126001;		//ステージマスターが取得出来ない
	/// <summary>
	/// Prefix 126 is the money match; the prize pool (126003) and challenge fee (126004) shortages
	/// are separate, and 126005 reports that the team is not placed in a money match.
	/// </summary>
	public const int	CODE_FAILED_MONEY_MATCH_ALREADY_OPENED = 126002;		//マネーマッチ解放済み
	public const int	CODE_FAILED_MONEY_MATCH_POOL_MONEY_SHORTAGE= 126003;		//賞金不足
	public const int	CODE_FAILED_MONEY_MATCH_CHALLENGE_MONEY_SHORTAGE= 126004;		//挑戦金不足
	public const int	CODE_FAILED_MONEY_MATCH_NO_ACTION_A_TEAM	= 126005;		//マネーマッチにこのチーム配置してないよ

	//イベント
	public const int	CODE_FAILED_EVENT_INVALID_SCHEDULE		= 127001;		//開催中のイベントがない

	//エンドレス系ハイスコア
	public const int	CODE_FAILED_EVENT_HIGH_SCORE_REQUEST_PARAM_SHORTAGE = 127101;		// エンドレス系ハイスコアのリクエストパラメータが不足

	//NHC
	public const int	CODE_FAILED_EVENT_HEAVENS_TICKET_SHORTAGE		= 127202;		//チケットが足りない
}
