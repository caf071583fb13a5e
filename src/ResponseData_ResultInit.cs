/*
 * Reply to result/Init and result/CreateTutorialResult carrying what the result screens need:
 * updated user and currency data, the win flag and room type, the team and the units' state after
 * battle, rewards, rank and stage mission data, experience and bonuses, event data, several title
 * and tag strings, story, level-up data and helper info.
 */
using System;
using Cosmicball;

/// <summary>
/// リザルト レスポンス (result/Init, result/CreateTutorialResult)
/// </summary>
[Serializable]
public class ResponseData_ResultInit : ResponseData_Base
{
	public UserData userData;
	public ShopVMoneyData vmoney_data;
	public bool win;
	public int roomType;
	public TeamData team;
	public ResultAfterUnitData[] nextUnitArray;
	public ResultItemData[] rewardArray;
	public ResultRankData rankData;
	public ResultStageMissionData stage_mission;
	public int exp;
	public int expBonus;
	public int moneyBonus;
	public int transID;
	public int stageID;
	public int levelLimit;
	public int scheduleType;
	public int mvp_unit_seq;
	public ResultEventData event_data;
	public string lobi_title;
	public string lobi_category;
	public string lobi_tag;
	public string release_area_name;
	public TalkStoryData story;
	public ResultUserLevelData after_level_data;
	public FriendData helperInfo;
}
