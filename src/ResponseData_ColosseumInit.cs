/*
 * Reply to colosseum/Init carrying voice and colosseum lists, team, unit and skill data, team
 * cost, money match, training, condition, unit limit, menu cost and banner information. Its team
 * and unit fields, from teamArray through teamMenuCost, match the names and types of the
 * corresponding fields in ResponseData_HomeInit.
 */
using System;
using Cosmicball;

/// <summary>
/// コロシアム初期化 レスポンス (colosseum/Init): teamArray が null ならチームキャッシュを使う
/// </summary>
[Serializable]
public class ResponseData_ColosseumInit : ResponseData_Base
{
	public VoiceData[] voiceArray;
	public ColosseumData[] colosseumArray;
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
	public ColosseumBannerData[] bannerInfo;
	public int defaultSelect;
}
