/*
 * Reply to home/Init that bundles the home screen's starting state in one packet. It holds user
 * data and currencies, and a team and unit block whose fields match ColosseumInit's by name and
 * type. It also carries mail, missions, stamps and banners, the news time and friend request
 * counts, club, rating and VIP data, and boost, training item and training arrays for the training
 * ground.
 */
using System;
using Cosmicball;

/// <summary>
/// ホーム初期化 レスポンス (home/Init)
/// </summary>
[Serializable]
public class ResponseData_HomeInit : ResponseData_Base
{
	public UserData userData;
	public ShopVMoneyData vmoney_data;
	public GMoneyData gmoney_data;
	public VoiceData[] voiceArray;
	// チーム・ユニット(useTeamCache でキャッシュがある時は null)
	public TeamData[] teamArray;
	public UnitData[] unitArray;
	public SkillData[] skillArray;
	public SkillParamData[] skillParamArray;
	public int teamLimitCost;
	public int avatar_unit_id;
	public MoneyMatchTeamInfo teamMoneyMatch;
	public TeamTrainingUpdateData[] teamTraining;
	public UnitConditionUpdateData[] unitCondition;
	public int unitLimit;
	public TeamMenuWidgetPayCost teamMenuCost;
	// ホーム
	public MailBoxData mailData;
	public MissionListData missionData;
	public StampData stampData;
	public HomeBannerData[] bannerData;
	public int latest_news_time;
	public bool pvp_warning;
	public int guerrilla_sec;
	public int request_friend_num;
	public bool free_gacha;
	// 既読サブチュートリアル(ビットフラグ)
	public int sub_tutorial_flag;
	public HomeBannerData[] menuBannerData;
	// クラブ情報
	public ClubData clubData;
	public RatingRankData ratingRankData;
	public int allRatingPt;
	public int friendNum;
	public int friendMaxNum;
	public UserVipData user_vip_data;
	public string friendID;
	public string clubID;
	// 修練場
	public BoostData[] boostArray;
	public TrainingItemData[] trainingItemArray;
	public TrainingData[] trainingArray;
}
