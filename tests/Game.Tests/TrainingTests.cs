/*
 * Opens the training scene with a home/Init answer built from maps (teams and units come from
 * TeamEditTests' helpers) and then calls the controller's click methods and named dialogs. The
 * tests check the posted JSON arrays and the RuntimeData caches. OpenTop must run first: it sets
 * m_Scene and m_Top, which every test uses.
 */
using System.Collections.Generic;
using Cosmicball;
using UnityEngine;
using Xunit;
using static TeamEditTests;

/// <summary>Training, from the scene's course list through training/GoTraining and FinishTraining.</summary>
public class TrainingTests : GameTest
{
	TrainingScene m_Scene;
	TrainingController m_Top;

	/// <summary>Team 1 (units 1, 2) and team 2 (unit 3); course 10 costs 100 game money, quick 2 crystals a minute.</summary>
	void OpenTop(int gameMoney = 500, int realMoney = 30, Dictionary<string, object> teamTwo = null)
	{
		// teamTwo lets a test replace team 2, for example with a team already in training.
		Server.Answer("home/Init", Map(
			"userData", Map("game_money", gameMoney),
			"vmoney_data", Map("vmoney_total", realMoney),
			"teamLimitCost", 40,
			"unitArray", new object[] { Unit(1, 11, 5, "level", 3), Unit(2, 12, 6, "level", 4), Unit(3, 13, 7, "level", 5) },
			"teamArray", new object[] { Team(1, 1, 2), teamTwo ?? Team(2, 3) },
			"trainingArray", new object[] { Map("training_id", 10, "name", "course", "cost_type", 101, "cost", 100) },
			"teamMenuCost", Map("quick_cost", Map("unit_sec", 60, "unit_cost", 2))));
		// Returns only once home/Init has been handled.
		m_Scene = LoadScene<TrainingScene>(SceneName.Training, "home/Init");
		// Also waits until the scene no longer locks input before any click is made.
		Assert.True(StepUntil(() => Find<TrainingController>()?.IsOpen == true && !m_Scene.IsLockInput()));
		m_Top = Find<TrainingController>();
	}

	[Fact]
	public void StartAndFinishPutTheTeamInTrainingAndBackWithItsUnitsTrained()
	{
		OpenTop();
		Server.Answer("training/GoTraining", Map("complete_sec", 600, "game_money", 400));
		// Team 2 holds only unit 3, the unit checked below.
		m_Top.OnClickSortieButton(RuntimeData.dictTeamDataCache[2]);
		Dialog("TrainingDialogConfirm").OnClickButtonYes();
		// The first two values are team 2 and course 10.
		Assert.Equal("[2,10,[]]", Posted("training/GoTraining"));

		TeamData team = RuntimeData.dictTeamDataCache[2];
		Assert.Equal(10, team.training_id);
		Assert.Equal(UnitData.EUnitTeamStatus.TrainingNow, RuntimeData.dictUnitDataCache[3].team_status);
		// The 400 comes from the answer's game_money, not from subtracting the cost in the client.
		Assert.Equal(400, RuntimeData.GameMoney);

		// Clears the remaining time so the result button finishes the training.
		team.CompleteTime = 0;
		Server.Answer("training/FinishTraining", Map("get_exp", 50, "afterArray", new object[] {
			Unit(3, 13, 7, "level", 6, "exp", 120, "process_exp_from", new int[] { 0 }, "process_exp_to", new int[] { 100 }) }));
		m_Top.OnClickButtonResult();
		// FinishTraining sends the course id before the team id, the reverse of GoTraining.
		Assert.Equal("[10,2]", Posted("training/FinishTraining"));
		Assert.Equal(0, team.training_id);
		Assert.Equal(UnitData.EUnitTeamStatus.Normal, RuntimeData.dictUnitDataCache[3].team_status);
		EngineLoop.Step(2);

		// The unit's new level and exp are checked once the exp screen is left.
		Find<ResultExpController>().OnClickReturn();
		Assert.Equal(6, RuntimeData.dictUnitDataCache[3].level);
		Assert.Equal(120, RuntimeData.dictUnitDataCache[3].exp);
	}

	[Theory]
	[InlineData(99, (int)TrainingScene.EMenu.eTop)]
	[InlineData(100, (int)TrainingScene.EMenu.eTeamSelect)]
	public void ChallengeNeedsTheCourseMoneyBeforeATeamIsChosen(int gameMoney, int menu)
	{
		OpenTop(gameMoney);
		m_Top.OnClickButtonChallenge();
		Assert.Equal(menu, m_Scene.MenuId);
		// eTop is 0, so only the 99 case expects the short-money dialog; 99 is one below the
		// course cost of 100.
		Assert.Equal(menu == 0, Dialog("ShortOfGameMoney")?.IsOpen == true);
	}

	[Theory]
	[InlineData(4, true)]
	[InlineData(3, false)]
	public void QuickFinishCostsTwoCrystalsForEachStartedMinuteLeft(int crystals, bool sent)
	{
		Dictionary<string, object> training = Team(2, 3);
		training["training_id"] = 10;
		// 90 seconds left spans 2 started minutes of 60 seconds; at 2 crystals each that is 4, so
		// 4 crystals are enough and 3 are short.
		training["training_complete_sec"] = 90;
		OpenTop(500, crystals, training);
		m_Top.OnClickButtonQuick();
		Dialog("DialogQuick").OnClickButtonYes();
		EngineLoop.Step(5);
		Assert.Equal(sent, Server.Count("training/QuickTraining") > 0);
		Assert.Equal(!sent, Dialog("ShortOfRealMoney")?.IsOpen == true);
	}
}
