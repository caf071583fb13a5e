/*
 * Gathers the app's shared fixed values in one class: sort-direction flags, recording settings,
 * the 960x1136 layout size, display limits, platform identifier strings, Resources-relative prefab
 * and sound folders, and relative web paths, some with string.Format placeholders. Every member is
 * a const except AssetBundlePath, which is built from the storage path each time it is read.
 */
namespace AppDefine
{
    /** 定数定義
     */
    public class Constant
    {
        /** ソートタイプ: Asc */
        public const bool SORT_ASC  = true;

        /** ソートタイプ: Desc */
        public const bool SORT_DESC = false;

        /// <summary>
        /// The recording values are grouped here: capture frame, microphone and game volumes, and
        /// the wipe offset and size. The float ones take integer literals such as -470, which C#
        /// converts to float implicitly.
        /// </summary>
        public const int REC_CAPTURE_FRAME = 2;             // 録画時のキャプチャフレーム
        public const float REC_MIC_VOLUME = 1.0f;           // 録画時のマイク音量
        public const float REC_GAME_VOLUME = 1.0f;          // 録画時のゲームの音量
        public const float REC_WIPE_POS_X = -470;           // 録画のワイプの座標
        public const float REC_WIPE_POS_Y = 200;            // 録画のワイプの座標
        public const float REC_WIPE_SIZE = 100;             // 録画のワイプのサイズ倍

        /** 960x1136 */
        public const float MAX_WIDTH = 960.0f;
        /// <summary>
        /// The half sizes are separate literals, not computed: 480 and 568 are exactly 960/2 and
        /// 1136/2, so a new layout size means editing all four values together.
        /// </summary>
        public const float MAX_HEIGHT = 1136.0f;
        public const float HALF_WIDTH = 480.0f;
        public const float HALF_HEIGHT = 568.0f;

        /// <summary>
        /// Stored as an int, so integer code that divides by it truncates; for example 15 / 10
        /// gives 1, not 1.5.
        /// </summary>
        public const int PERCENTAGE_CONVERSION = 10;        // 万分率変換

        public const int BANNER_CHANGE_TIME = 5;            // 広告バナーを切り替える時間

        public const int MAIL_MAX_SHOW = 10;                // メールメニュー画面の最大表示数

        public const int NOTICE_WAIT_TIME = 2;              // 次の通知表示までの待ち時間

        public const int VIP_MAX_LEVEL = 8;                 // VIPレベルの上限

        /// <summary>
        /// 99 is the largest two-digit number, so a badge count held to this cap never needs a
        /// third digit.
        /// </summary>
        public const int MAX_BADGE_NUM = 99;                // バッジ表示数の最大値

        public const int HERO_SLOT_EXTEND_NUM = 5;          // ヒーロースロット拡張数

        public const int GACHA_PRIZE_MAX = 10;              // ガチャコンプリート対象数

        public const int EVENT_ID_NUM = 10;                 // イベント数

        public const int STAMINA_RECOVER_ITEM_COST = 1;     // スタミナ回復のアイテム消費数

		/// <summary>
		/// Identifiers are lower-case strings, and C# string equality is ordinal and
		/// case-sensitive, so "iOS" would not equal PLATFORM_IOS.
		/// </summary>
		public const string PLATFORM_NONE				= "none";
		public const string PLATFORM_IOS				= "ios";
		public const string PLATFORM_ANDROID			= "android";
        public const string PLATFORM_RAKUTEN            = "rakuten";
		public const string PLATFORM_OTHER				= "other";

        // AssetBundle格納先ディレクトリ
        public static string AssetBundlePath
        {
            // Built on each read by appending /Cache/ to FileAccessor.StoragePath, so it follows
            // that runtime value and cannot be a const; the trailing slash lets a file name be
            // appended directly.
            get{ return FileAccessor.StoragePath + "/Cache/"; }
        }


        /** 汎用プレハブパス */
        public const string PATH_PREFAB_COMMON             = "Prefabs/Common/";
        
        /** ポップアッププレハブパス */
        public const string PATH_PREFAB_DIALOG             = "Prefabs/Dialog/";

        /** バトルで使用するプレハブパス */
        public const string PATH_PREFAB_BATTLE             = "Prefabs/Battle/";
        /// <summary>
        /// The battle sub-folders repeat the PATH_PREFAB_BATTLE prefix as literal text instead of
        /// concatenating it, so renaming the battle folder means editing each of these too.
        /// </summary>
        public const string PATH_PREFAB_BATTLE_UI          = "Prefabs/Battle/BattleUI/";
        public const string PATH_PREFAB_BATTLE_EFFECT      = "Prefabs/Battle/Effect/";
        public const string PATH_PREFAB_BATTLE_EFFECT_DATA = "Prefabs/Battle/EffectData/";

        // ボイスパス
        public const string PATH_PREFAB_VOICE_BATTLE    = "Sounds/VOICE/Battle/";
        /// <summary>
        /// Like the prefab paths, every voice folder ends in a slash so that a clip name can be
        /// appended directly.
        /// </summary>
        public const string PATH_PREFAB_VOICE_CHARA     = "Sounds/VOICE/Character/";
        public const string PATH_PREFAB_VOICE_SYSTEM    = "Sounds/VOICE/System/";

        /// <summary>
        /// Tutorial and Story live under the Common prefab folder but repeat its prefix as a
        /// literal; StoryManager loads its window prefab from a full literal path that starts with
        /// this folder.
        /// </summary>
        public const string PATH_PREFAB_TUTORIAL           = "Prefabs/Common/Tutorial/";

        public const string PATH_PREFAB_STORY              = "Prefabs/Common/Story/";
        
        /** シングルモードのプレハブパス */
        public const string PATH_PREFAB_SINGLEMODE         = "Prefabs/SingleMode/";
        
        /** ヘルプ連携のURL */
        public const string URL_HELP                = "resource/help/";                                      // 初級者講座
        public const string URL_HELP_WEEKLY         = "resource/help/weekly/index.html";                     // マルチ週間ランキング報酬表
        public const string URL_HELP_EVENT          = "resource/help/event/";                                // イベント攻略法

        /** お知らせ連携のURL */
        public const string URL_INFO                = "info/Index/";
        /// <summary>
        /// {0} is filled through string.Format with the file value. Like the other URL constants
        /// this is a relative path with no host part.
        /// </summary>
        public const string URL_INFO_DETAIL         = "info/Detail/?file={0}";

        /** サポート連携のURL */
        public const string URL_SUPPORT             = "support/Support/";
 
        /** 各種連携のURL */
        public const string URL_SCTL                = "resource/sctl/";                                      // 特定商取引
        public const string URL_AOS                 = "resource/aos/";
        public const string URL_LAW                 = "resource/law/";                                       // 法律遵守
        public const string URL_AGREEMENT           = "resource/agreement/";                                 // 使用許諾

        /** ガチャ連携のURL */
        public const string URL_GACHA               = "gacha/ViewRateList/";                                 // ガチャ確率表
        public const string URL_GACHA_BANNER        = "gacha/ViewPoster/";                                   // ガチャ告知バナー

        /** ランキング報酬連携のURL */
        public const string URL_RATING_RANKING      = "colosseum/ViewRating/?request_type=1&user_id={0}";    // マルチ現在ランキング
        /// <summary>
        /// request_type=1 is the current ranking and request_type=2 the reward list, matching the
        /// trailing comments; {0} takes the user id.
        /// </summary>
        public const string URL_RATING_REWARD       = "colosseum/ViewRating/?request_type=2&user_id={0}";    // マルチ累積ランキング報酬
        /// <summary>
        /// Two placeholders: {0} is the event id and {1} the user id, so the format arguments must
        /// be passed in that order.
        /// </summary>
        public const string URL_EVENT_RANKING       = "event/ViewRanking/?request_type=1&event_id={0}&user_id={1}"; // イベントランキング
        public const string URL_EVENT_REWARD        = "event/ViewRanking/?request_type=2&event_id={0}&user_id={1}"; // イベントランキング報酬

        /** 宝箱獲得品目一覧画面URL */
        public const string URL_SHOP_GIFT_BOX        = "shop/ViewGiftBox/";            // 宝箱獲得品目一覧画面
        
        // 公式ページURL
        public const string URL_OFFICIAL = "http://www.game-official.example/";// 公式

        /** ロンチ公開鍵 */
        public const string publicKey = "YOUR_LICENSE_PUBLIC_KEY";
        
        // ロビー設定
        public const string LOBI_GAME_ID = "YOUR_LOBI_GAME_ID";
        public const string LOBI_BACK_SCHEME = "cosmicball://";

        //オファーウォール
        public const string OFFERWALL_SPOTCODE = "YOUR_OFFERWALL_SPOTCODE";
    }
}
