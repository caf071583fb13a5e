using Cosmicball;
using ElveVia;
using UnityEngine;
using Xunit;

/// <summary>The result scene, started as the battle hands on to it.</summary>
public abstract class ResultSceneTest : GameTest
{
	protected ResultScene m_Scene;

	/// <summary>The result scene (entered with that menu) after its request answers res.</summary>
	protected void StartResult(ResponseData_ResultInit res, int menu = 0)
	{
		// What the battle leaves for the result.
		RuntimeData.BattleHighScoreEventInfo = new int[Battle.HighScoreEvent.LENGTH];
		res.userData = res.userData ?? new UserData();
		res.vmoney_data = new ShopVMoneyData();
		res.team = res.team ?? new TeamData();
		Server.Answer("result/Init", res);
		Server.Answer("result/CreateTutorialResult", res);
		m_Scene = LoadScene<ResultScene>(SceneName.Result, menu: menu);
		Assert.True(StepUntil(() => AppScene.IsScene, 60));
	}

	/// <summary>The scene the game changed to, and the menu it was given.</summary>
	protected static int ChangedMenu(string scene)
	{
		Assert.True(StepUntil(() => AppScene.ActiveSceneName == scene));
		return ((AppScene)SceneBase.Instance).GetSceneParamMenuId();
	}
}

/// <summary>The result scene (result/Init, its menus, point, rank, exp and club exp steps, the way back).</summary>
public class ResultTests : ResultSceneTest
{
	[Fact]
	public void PvpWinShowsPointsRankUpThenClubLevelUpAndGoesBackToPvp()
	{
		RuntimeData.CurrentBattleId = 77;
		RuntimeData.CurrentBattleResult = RequestData_ResultInit.BATTLE_RESULT_WIN;
		RuntimeData.Level = new LevelData { level = 3, exp = 150, exp_from = 100, exp_to = 300 };
		RuntimeData.Stamina = new StaminaData { stamina_max = 50 };
		StartResult(new ResponseData_ResultInit {
			win = true, roomType = 2, transID = 3, exp = 200,
			rankData = new ResultRankData { before_rank = 1, current_rank = 2, before_point = 10, current_point = 30 },
			userData = new UserData { stamina_data = new StaminaData { stamina_max = 52 } },
			after_level_data = new ResultUserLevelData { level = 4, exp = 350, exp_from = 300, exp_to = 600, process_exp_from = new[] { 100, 300 }, process_exp_to = new[] { 300, 600 } } });
		Assert.Contains("\"battle_id\":77,\"helper_id\":0,\"result\":1", Server.Sent("result/Init")[0]);
		Assert.Equal((int)ResultScene.EMenu.ePoint, m_Scene.MenuId);

		Find<ResultPointController>().OnClickScreen();
		Assert.True(StepUntil(() => m_Scene.MenuId == (int)ResultScene.EMenu.eRank, 30));
		var rank = Find<ResultRankController>();
		Assert.True(StepUntil(() => { rank.OnClickScreen(); return m_Scene.MenuId == (int)ResultScene.EMenu.eExp; }, 300));
		Assert.True((bool)Get(rank, "m_RankUp"));

		var exp = Find<ResultExpController>();
		Assert.True(StepUntil(() => Get(exp, "m_LevelUpDialog") != null, 300));
		Assert.Equal(4, RuntimeData.Level.level);
		Assert.Equal(52, RuntimeData.Stamina.stamina_max);
		((AppDialog)Get(exp, "m_LevelUpDialog")).OnClickButtonClose();
		var back = (GameObject)Get(exp, "m_objReturnButton");
		Assert.True(StepUntil(() => { exp.OnClickScreen(); return back.activeSelf; }, 300));
		exp.OnClickReturn();
		Assert.Equal((int)ColosseumScene.EMenu.ePvp, ChangedMenu(SceneName.Colosseum));
	}

	[Theory]
	[InlineData(1, true, 1, 1, 0, 3)]	// single mode win, a mission left: missions
	[InlineData(1, true, 1, 1, 1, 0)]	// every mission cleared before: experience
	[InlineData(1, false, 0, 0, 0, 0)]	// lost
	[InlineData(2, true, 0, 0, 0, 0)]	// pvp while rankings are closed (no rank data)
	public void FirstScreenFollowsRoomAndOutcome(int room, bool win, int m1, int m2, int m3, int menu)
	{
		StartResult(new ResponseData_ResultInit { roomType = room, win = win, stage_mission = new ResultStageMissionData { clear_mission_flg_1 = m1, clear_mission_flg_2 = m2, clear_mission_flg_3 = m3 } });
		Assert.Equal(menu, m_Scene.MenuId);
	}

	[Theory]
	[InlineData(5, 0, (int)SingleModeScene.EMenu.eStage, 9, 0)]		// event stage: back to the event's stages
	[InlineData(1, 2, (int)SingleModeScene.EMenu.eStage, 0, 2)]		// guerrilla stage
	public void ReturnFromStageGoesBackToItsStages(int room, int schedule, int menu, int eventId, int scheduleType)
	{
		StartResult(new ResponseData_ResultInit { roomType = room, transID = 1, stageID = 32, scheduleType = schedule, event_data = new ResultEventData { event_id = 9 } });
		Find<ResultExpController>().OnClickReturn();
		Assert.Equal(menu, ChangedMenu(SceneName.SingleMode));
		var param = (SingleModeScene.SingleModeCtrlParam)((AppScene)SceneBase.Instance).GetSceneParamCtrl();
		Assert.Equal(new[] { eventId, scheduleType, 32 }, new[] { param.eventId, (int)param.scheduleType, param.eventStageId });
	}

	/// A unit dropped in single mode: the exp screen hands on to the drop list, which shows the unit's new-unit reveal.
	[Fact]
	public void DroppedUnitGetsItsNewUnitShow()
	{
		StartResult(new ResponseData_ResultInit { roomType = 1, win = true, stage_mission = new ResultStageMissionData { clear_mission_flg_1 = 1, clear_mission_flg_2 = 1, clear_mission_flg_3 = 1 },
			rewardArray = new[] { new ResultItemData { reason_id = ResultScene.REASON_ID_SINGLE_NPC_DROP, category = 200, unit_data = new UnitData { character_id = 105, rarity = 2 } } } });
		var exp = Find<ResultExpController>();
		Assert.True(StepUntil(() => { exp.OnClickScreen(); return m_Scene.MenuId == (int)ResultScene.EMenu.eNewUnit; }, 300));
		Assert.Equal(105, ((UnitData)Get(Find<GachaNewUnitContoroller>(), "m_UnitData")).character_id);
	}

	[Theory]
	[InlineData(150, 3, "150", false)]	// no exp gained: the bar stays
	[InlineData(250, 3, "50", false)]	// within the level: 50 left to the next
	[InlineData(700, 5, "100", true)]	// two levels up
	public void ClubExpBarRunsToTheNewLevel(int exp, int level, string rest, bool levelUp)
	{
		RuntimeData.Level = new LevelData { level = 3, exp = 150, exp_from = 100, exp_to = 300 };
		RuntimeData.Stamina = new StaminaData { stamina_max = 50 };
		var next = new ResultUserLevelData { level = level, exp = exp, exp_from = level == 3 ? 100 : 600, exp_to = level == 3 ? 300 : 800,
			process_exp_from = new[] { 100, 300, 600 }, process_exp_to = new[] { 300, 600, 800 } };
		StartResult(new ResponseData_ResultInit { after_level_data = next });
		var screen = Find<ResultExpController>();
		// The club bar runs first; the unit bars follow once it ends (a level up first opens its dialog).
		Assert.True(StepUntil(() => Get(screen, "m_LevelUpDialog") != null || (ResultExpController.RUN_MODE)Get(screen, "m_RunMode") > ResultExpController.RUN_MODE.LEVEL_EXP, 300));
		var club = (ResultClubExp)Get(screen, "m_expClub");
		Assert.Equal(level.ToString(), ((CMNUILabel)Get(club, "m_uiLevel")).text);
		Assert.Equal(rest, ((CMNUILabel)Get(club, "m_uiStateNextExp")).text);
		Assert.Equal(levelUp, club.CheckLevelUp());
	}
}
