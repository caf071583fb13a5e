/*
 * Key strings under which settings and flags are stored in Unity PlayerPrefs, kept as constants so
 * every reader and writer uses the same key.
 */
using UnityEngine;

/// <summary>
/// PlayerPrefsKey.
/// </summary>
public class PlayerPrefsKey
{
	public const string APP_VERSION             = "ApplicationVersion"; // アプリケーションのバージョン
	public const string SE_VOLUME               = "SEVolume";           // SE音量
	public const string BGM_VOLUME              = "BGMVolume";          // BGM音量
	public const string PURCHASE_TRANSACTION    = "PurchaseTransaction";// 最後に購入処理したBillingのTransactionID
	public const string FACEBOOK_REGISTERED     = "FacebookRegistered"; // Facebookの連携済フラグ
	public const string TWITTER_REGISTERED      = "TwitterRegistered";  // Twitterの連携済フラグ
	public const string ACHIEVEMENT_STACK       = "AchievementStack";   // アチーブメントを解除したもの次どのレースでポップアップを表示するためのスタック
	public const string VIBRATE_ACTIVE          = "VibrateActive";      // 振動を有効化
	public const string NOTICE_REGISTER_ID      = "NoticeRegisterId";   // 一度でも通知登録したか.
}
