/*
 * Holds build-time switches as a singleton settings asset: each bool flag carries an inspector
 * label and, in its Tooltip, an uppercase symbol name, and defineList collects further names that
 * are drawn through a custom editor method rather than as fixed fields.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ビルド設定
/// </summary>
public class BuildSetting : CMNScriptableObject<BuildSetting>
{
	[DisplayName("デバッグモード")]
	[Tooltip("BUILD_DEBUG")]
	public bool	debugMode	= false;

	/// <summary>
	/// This flag names the same BUILD_DEBUG symbol in its tooltip as debugMode, so both entries
	/// point at one name.
	/// </summary>
	[DisplayName("デバッグログの出力")]
	[Tooltip("BUILD_DEBUG")]
	public bool	outputDebugLog	= false;

    [DisplayName("レスポンスログの出力")]
    [Tooltip("OUTPUT_RESPONSE_LOG")]
    public bool outputResponseLog = false;

    [DisplayName("バトルログの出力")]
    [Tooltip("OUTPUT_BATTLE_LOG")]
    public bool outputBattleLog = false;

	[DisplayName("負荷検証シーンの使用")]
	[Tooltip("PERFORMANCE_TEST")]
	public bool	performanceTest	= false;

	[DisplayName("アセットバンドルの使用")]
	[Tooltip("USE_ASSETBUNDLE")]
	public bool	useAssetBundle	= false;

	[DisplayName("チュートリアル ダウンロード二段階")]
	[Tooltip("DOWNLOAD_DIVIDE")]
	public bool	downloadDivide	= false;

	[DisplayName("課金の使用")]
	[Tooltip("USE_PURCHASE")]
	public bool	usePurchase	= false;

	[DisplayName("SocialPlatformの使用")]
	[Tooltip("USE_SOCIALPLATFORM")]
	public bool	useSocialPlatform	= false;

	[DisplayName("Lobiの使用")]
	[Tooltip("USE_LOBI")]
	public bool	useLobi	= false;

	[DisplayName("Offerwall(Metaps)の使用")]
	[Tooltip("USE_OFFERWALL")]
	public bool	useOfferwall	= false;

	[DisplayName("楽天ストアを利用する")]
	[Tooltip("USE_RAKUTEN")]
	public bool	useRakuten	= false;

    [DisplayName("パス回数で必殺技発動")]
    [Tooltip("ACTIVATE_SKILL_BY_PASS_COUNT")]
    public bool avtivateSkillByPassCount = false;

	[DisplayName("パネル指定バトル")]
	[Tooltip("PANEL_TARGET_BATTLE")]
	public bool	panelTargetBattle	= false;

	[DisplayName("内野全滅バトル")]
	[Tooltip("GENOCIDE_BATTLE")]
	public bool	genocideBattle	= false;

	[DisplayName("コズモフィールド有効")]
	[Tooltip("CF_VALID")]
	public bool	cfValid	= false;

	/// <summary>
	/// Unlike the flags above, this one and usePictureBook default to true.
	/// </summary>
	[DisplayName("ストーリーモードON")]
	[Tooltip("PLAY_STORY_TEST")]
	public bool	playStoryTest	= true;

    [DisplayName("ヒーロー名鑑有効")]
    [Tooltip("USE_PICTURE_BOOK")]
    public bool usePictureBook = true;

	/// <summary>
	/// Free-form list for names not covered by a dedicated flag; it starts empty and is drawn by
	/// DrawDefineList instead of the default list view.
	/// </summary>
	[DisplayName("その他の定義リスト")]
	[CallEditor("DrawDefineList")]
	public List<string>			defineList	= new List<string>();
}
