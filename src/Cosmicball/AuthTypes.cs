/*
 * Declares serializable data shapes for player state: level, stamina, settings, profile, items,
 * emblems, serial code groups and gacha listings. Most types only carry fields filled from
 * outside. The StaminaData, UserSystemData and ItemData constructors set defaults, so their nested
 * objects and strings start non-null. SerialCodeGroupData holds the logic: a countdown measured
 * against Time.realtimeSinceStartup from the moment Init is called, and receive-limit states
 * derived from input_count and input_count_limit.
 */
using UnityEngine;
using System;

namespace Cosmicball {
    // ユーザーレベルデータ
    [Serializable]
    public class LevelData {
        // id
        public int id;

        // 現在のレベル
        public int level;

        // 現在の経験値
        public int exp;

        // 現在のレベルになる為の経験値
        public int exp_from;

        // 次のレベルになる為の経験値
        public int exp_to;

        /// <summary>
        /// Looks only at the argument and never at this instance's fields, returning true just when
        /// the caller passes 0; for example CheckLevelMax(exp_to) is true when exp_to is 0.
        /// </summary>
        public bool CheckLevelMax( int exp_next ) {
            return ( exp_next == 0 );
        }
    }

    // スタミナデータ
    [Serializable]
    public class StaminaData {
        // スタミナ現在値
        public int stamina;
        // スタミナ最大値
        public int stamina_max;
        // 自然回復までの残り時間（秒）
        public int recover_time;
        // 自然回復（1スタミナあたり）にかかる時間
        public int recover_interval;
        // スタミナ全回復アイテム
        public ItemData max_item;
        // スタミナ半分回復アイテム
        public ItemData half_item;
        // スタミナアイテム
        public ShopStoreProduct shop_item;

        /// <summary>
        /// Starts every count at zero and the recovery interval at 300 seconds per stamina point.
        /// It also creates the three item objects, so a fresh instance never has null item
        /// references.
        /// </summary>
        public StaminaData() {
            stamina = 0;
            stamina_max = 0;
            recover_time = 0;
            recover_interval = 300;
            shop_item = new ShopStoreProduct();
            max_item = new ItemData();
            half_item = new ItemData();
        }
    }

    // ユーザー設定データ
    [Serializable]
    public class UserSystemData {
        // ユーザーID
        public uint userID;
        // パスフレーズ
        public string passPhrase;
        // ユーザー名
        public string userName;
        // BGM音量 ( 0.0f ～ 1.0f )
        public float bgmVolume;
        // SE音量 ( 0.0f ～ 1.0f )
        public float seVolume;
        // VOICE音量 ( 0.0f ～ 1.0f )
        public float voiceVolume;
        // エフェクト表示フラグ
        public bool effectFlag;
        // プッシュ通知フラグ
        public bool pushFlag;
        // スタミナ自動回復フラグ
        public bool staminaAllRecover;
        // スタート時に実行予定のチュートリアル番号
        public int tutorialNo;

        /// <summary>
        /// Like mic and userPhot, this has no comment of its own; the constructor sets all three to
        /// false.
        /// </summary>
        public bool recording;
        public bool mic;
        public bool userPhot;

        /// <summary>
        /// Volumes start at full (1.0f) and effects start on, while push is off. staminaAllRecover
        /// is not assigned here, so it keeps the bool default of false.
        /// </summary>
        public UserSystemData() {
            userID = 0;
            passPhrase = string.Empty;
            userName = string.Empty;
            bgmVolume = 1.0f;
            seVolume = 1.0f;
            voiceVolume = 1.0f;
            tutorialNo = 0;

            pushFlag = false;
            effectFlag = true;
            recording = false;
            mic = false;
            userPhot = false;
        }
    }

    // ユーザー情報データ
    [Serializable]
    public class UserData {
        // プレイヤー名
        public string name;
        // ゲーム内通貨の数
        public int game_money;
        // 現金の数
        public int real_money;
        // 換金額
        public int exchange_money;
        // スタミナ
        // 名前こんなので合ってました、もうやだ
        public StaminaData stamina_data;
        // レベルデータ
        public LevelData level_data;
        // 拠点所持フレンド数
        public int frined_max;
        // ガチャポイント数
        public int gacha_point;
        // ユニット保管上限数
        public int unit_storage_max;
    }

    /// <summary>USER_RECORD(ユーザーレコード情報)</summary>
    [Serializable]
    public class UserRecord {
    }

    /// <summary>ITEM_DATA(アイテム情報)</summary>
    [Serializable]
    public class ItemData {
        /// <summary>item_id(アイテムID)</summary>
        public int item_id;
        /// <summary>name(アイテム名)</summary>
        public string name;
        /// <summary>short_name(アイテム短縮名)</summary>
        public string short_name;
        /// <summary>level(レベル)</summary>
        public int level;
        /// <summary>category(カテゴリ)</summary>
        public int category;
        /// <summary>rarity(ユニットレアリティ(1:N,2:R,3:SR,4:UR))</summary>
        public int rarity;
        /// <summary>description(アイテム説明)</summary>
        public string description;
        /// <summary>resource(アイテム識別キー)</summary>
        public string resource;
        /// <summary>num_max(保持上限数)</summary>
        public int num_max;
        /// <summary>num(保持数)</summary>
        public int num;
        /// <summary>protect(保護中(true)／未保護(false))</summary>
        public bool protect;
        /// <summary>sell_price(売り値)</summary>
        public int sell_price;
        /// <summary>新着フラグ</summary>
        public bool isNew;

        /// <summary>
        /// Text fields start as the "未設定" placeholder and resource starts empty, so display code
        /// never sees null. Level starts at 1; counts, price and rarity start at 0.
        /// </summary>
        public ItemData() {
            item_id = 0;
            name = "未設定";
            short_name = "未設定";
            level = 1;
            category = 0;
            rarity = 0;
            description = "未設定";
            resource = string.Empty;
            num_max = 0;
            num = 0;
            protect = false;
            sell_price = 0;
            isNew = false;
        }

        /// <summary>
        /// These three properties are virtual so subclasses such as EmblemData can report state
        /// differently, while the base versions just expose the raw fields.
        /// </summary>
        public virtual bool IsProtect { get { return protect; } }
        public virtual bool IsNew { get { return isNew; } }
        /// <summary>
        /// The test is strictly greater than 1, so with the 1:N,2:R,3:SR,4:UR scale in the rarity
        /// comment, R and above count as high. The default rarity of 0 does not.
        /// </summary>
        public virtual bool IsHighRarity { get { return rarity > 1; } }
    }
    /// <summary>ポイント交換で受け取る報酬アイテム</summary>
    [Serializable]
    public class PointRewardItem : ResultItemData {
        /// <summary>アイテム必要ポイント</summary>
        public int point;
    }

    // エンブレムデータ
    [Serializable]
    public class EmblemData : ItemData {
        // エンブレムID
        public int emblem_id;
        // 表示順
        public int order_no;
        // キャプション
        public string emblem_message;
        // リソースKEY1
        public string emblem_resource1;
        // リソースKEY2
        public string emblem_resource2;
        // リソースKEY3
        public string emblem_resource3;
    }

     /// <summary>シリアルコードグループ情報</summary>
    [Serializable]
    public class SerialCodeGroupData {
        /// <summary>プレゼントコードグループ(serial_code_group_id)</summary>
        public int serial_code_group_id;
        /// <summary>プレゼントコードグループ名(name)</summary>
        public string name;
        /// <summary>プレゼント表示順(order_no)</summary>
        public int order_no;
        /// <summary>受け取り上限回数</summary>
        public int input_count_limit;
        /// <summary>有効期限(yyyy-MM-dd hh:mm)</summary>
        public string valid_from;
        /// <summary>配布終了日時</summary>
        public string valid_to;
        /// <summary>プレゼント配布終了時間表示</summary>
        public string remain_time_str;
        /// <summary>プレゼント受け取りカウント</summary>
        public int input_count;
        // 期限LIMIT時間
        public int time_limit_sec;
        // 情報を取得した時間
        public int get_time;

        // 初期化処理 ※最初に移動したページ対策
        public void Init() {
            // The start is truncated to whole seconds. TimeLimit subtracts from this stamp, so
            // Init must run before TimeLimit is read, or the countdown is measured from
            // application start (get_time 0).
            get_time = (int)Time.realtimeSinceStartup;
        }

        /// <summary>
        /// 残りの期限時間
        /// </summary>
        public int TimeLimit {
            get {
                // Gives remaining seconds as the limit minus the seconds elapsed since Init. For
                // example, a limit of 600, get_time 100 and a current time of 250 give 600 - 150 =
                // 450. The result is not clamped, so it drops below zero once the limit has
                // passed.
                return time_limit_sec - ( (int)Time.realtimeSinceStartup - get_time );
            }
        }

        /// <summary>
        /// 受取済み制限を使用していて受け取っているか
        /// </summary>
        public bool IsReceived {
            // Only meaningful when a limit is set. A limit of 3 with 3 or more inputs reports
            // received; a limit of 0 reports not received whatever input_count holds.
            get {
                if ( IsEnableCountLimit == false ) {
                    return false;
                }
                return input_count >= input_count_limit;
            }
        }

        /// <summary>
        /// 受取済み制限を使用しているか
        /// </summary>
        public bool IsEnableCountLimit {
            // A limit of zero or less means receiving is unlimited. Every other property here
            // branches on this first.
            get { return input_count_limit > 0; }
        }

        /// <summary>
        /// 受取り制限を使用していて、まだ受け取れる枠があるか
        /// </summary>
        public bool IsEnableInputCount {
            // Without a limit it always allows another input. With a limit of 3 and 1 input it
            // returns true (3 - 1 = 2 > 0); with 3 inputs it returns false.
            get {
                if ( IsEnableCountLimit == false ) {
                    return true;
                }
                return ( input_count_limit - input_count ) > 0;
            }
        }

        /// <summary>
        /// 受取済み制限を使用していて、残りの数を表示できるか
        /// </summary>
        public bool IsEnableCountView {
            // Shows a remaining count only for limited groups that still have room. Unlimited
            // groups return false even though enableCount reports 1 for them.
            get {
                if ( IsEnableCountLimit == false ) {
                    return false;
                }
                return enableCount > 0;
            }
        }
        /// <summary>
        /// Remaining receives, kept at zero or above. Unlimited groups report 1, so a "more than
        /// zero" check still passes. With a limit of 3 and 5 inputs, IsEnableInputCount is false
        /// and this returns 0 rather than -2.
        /// </summary>
        public int enableCount {
            get {
                if ( IsEnableCountLimit == false ) {
                    return 1;
                }
                if ( IsEnableInputCount == false ) {
                    return 0;
                }
                return input_count_limit - input_count;
            }
        }
        /// <summary>
        /// An exact string match on the display text, so any other wording or surrounding spaces
        /// counts as having a deadline.
        /// </summary>
        public bool IsIndefinite { get { return remain_time_str == "無期限"; } }
    }

    // シリアル入力レスポンス
    [Serializable]
    public class SerialCodeResult {
        // 入力
        public int input_count;
        // アイテム
        public ItemData item;
    }

    /// <summary>SHOP_DATA(ショップ情報)</summary>
    [Serializable]
    public class ShopData {
       
    }

    // 仮想通貨
    public class VMoneyData {
        // 課金仮想ゲーム内通貨
        public int vmoney_charge;

        // 無償仮想ゲーム内通貨
        public int vmoney_free;

        // 仮想ゲーム内通貨の合計
        public int vmoney_total;
    }

    // Gコイン
    public class GMoneyData {
        // 課金Gコイン
        public int gmoney_charge;

        // 無償Gコイン
        public int gmoney_free;

        // Gコインの合計
        public int gmoney_total;
    }

    /// <summary>
    /// ガチャ情報
    /// </summary>
    [Serializable]
    public class GachaData {
        // DB用ID(MASTER)
        public int gacha_schedule_id;
        // GACHA_TITLE_ID
        public int gacha_payment_group_id;
        // 並び順 (PRODUCT)
        public int order_no;
        // 有効開始日時(YYYY-MM-DD hh:mm:ss)
        public string valid_from;
        // 有効終了日時(YYYY-MM-DD hh:mm:ss)
        public string valid_to;

        // 有効な複数のBANNER情報
        public GachaBannerData[] banner_list;

        // バナーID(後で未透過版使うためIDで保持)
        public int banner_id;
        // ガチャタイトル(name)
        public string gacha_name;

        // ※文言は省略（描画タイプの判定で内部分岐、引数指定はNG！）
        //制限効果表示文(subject)
        public string subject;

        // ※文言は省略（描画タイプの判定で内部分岐、引数指定はNG！）
        // 制限付きガチャに遷移時のポップアップ本文(body)
        public string body;

        // リソースキー
        public string resource;

        /// <summary>レアリティ出現率情報</summary>
        public LotteryProbability[] lottery_probability;

        // 利用可能なボタン情報
        public GachaButton[] available_button;

        // 排出が選出されるユニット情報
        public GachaUnit available_unit;

        /// <summary>
        /// ボタン情報
        /// </summary>
        public class GachaButton {
            // GACHAID
            public int gacha_id;

            // 支払い情報ID
            public int payment_id;

            // ボーナスガチャフラグ(true=ボーナス,false=ボーナスじゃない)
            public bool gacha_bonus;

            // 購入不可理由
            // 0: 購入回数制限無し
            // 1: 購入回数制限 通常:制限到達
            // 2: 購入回数制限 ボーナス:制限到達
            // 3: 購入回数制限 ボーナス:必要ガチャ未購入
            public int unavailable_reason;

            // ※購入する場合はpayment_idを送って下さい
            // 購入に必要アイテム情報
            public ItemData item;

            // 購入に必要なアイテム数
            public int price;

            // 現在所持アイテム数
            public int has_num;

            // 購入回数(通常,ボーナス問わず)の上限
            public int play_count_max;

            // 通常であれば０、ボーナスの場合、必要な回数により1以上
            public int play_count_min;

            // 1回の購入で引ける回数(除け回数)
            public int draw_count;

            // ガチャ残り回数(ALL)
            public int limit_count_total;

            // ガチャ残り回数(DAILY)
            public int limit_count_daily;

            // ゲームプレイヤーがこのガチャを引いた累計回数
            public int count_total;

            // ゲームプレイヤーがこのガチャを本日引いた回数
            public int count_daily;

            // 当該PLAYERのこのガチャの累計使用回数
            public int play_count;
        }

        /// <summary>
        /// ガチャUNIT情報
        /// </summary>
        public class GachaUnit {
            // ガチャに設定されている対象ユニットID
            public UnitData[] unit;

            // ガチャスケジュールID(GACHA_LIST: gacha_schedule_id)が所属するガチャのガチャID一覧
            public int[] establishment;

            // レアリティID一覧   
            public int rarity;
        }
    }
    /// <summary>
    /// バナー情報
    /// </summary>
    [Serializable]
    public class GachaBannerData {
        /// <summary>
        /// Plain strings for one banner: a resource key plus two text fields, listed in
        /// GachaData.banner_list.
        /// </summary>
        public string resource;
        public string text;
        public string market_text;
    }
}
