/*
 * Drives the single mode scene against scripted server answers. Helpers build teams, units,
 * stages, areas and worlds, and StartSingleMode answers home/Init and singlemode/GetWorld before
 * loading the scene. OpenStage, TapStage and Sortie then tap through the planet, stage select,
 * team edit and confirmation. Tests check the JSON sent to singlemode/RegulationCheck, CreateRoom
 * and GetStory, which menu the scene reaches, and which dialog opens. m_Param is handed to the
 * scene on load, so values set on it beforehand steer where the scene opens, and the scene's
 * chosen area and stage are read back from it.
 */
using System;
using System.Collections.Generic;
using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>Single mode (scene, world, stage select, regulation check, matching) and story.</summary>
public class SingleModeTests : GameTest
{
	/// <summary>
	/// Passed to LoadScene as the scene's control parameter; tests read selStage and selArea back
	/// from it after the taps.
	/// </summary>
	readonly SingleModeScene.SingleModeCtrlParam m_Param = new SingleModeScene.SingleModeCtrlParam();
	SingleModeScene m_Scene;

	/// <summary>A full team as the server sends it: unit ids id*10+slot, a helper (-1) in slot 0 if asked.</summary>
	static TeamData Team(int id, bool helper = false)
	{
		var team = new TeamData { team_id = id };
		// For example, Team(2, true) gives unit ids -1, 21, 22, 23, 24, 25. formations is indexed
		// here without being allocated, so TeamData must already hold at least six entries.
		for (int i = 0; i < 6; i++) team.formations[i].unit_id = (helper && i == 0) ? -1 : id * 10 + i;
		return team;
	}

	static UnitData[] Units(params int[] teams)
	{
		var list = new List<UnitData>();
		// Uses the same id*10+slot numbering as Team, so Units(1, 2) covers every non-helper unit
		// of Team(1) and Team(2).
		foreach (int t in teams) for (int i = 0; i < 6; i++) list.Add(new UnitData { unit_id = t * 10 + i });
		return list.ToArray();
	}

	static StoryCommandData Cmd(int command, string p1, string text = "") { return new StoryCommandData { command = command, param1 = p1, text = text }; }

	static TalkStoryData Story(string left, string right)
	{
		// The left and right texts ride on commands 1 and 2 with param1 A and B, with a command 20
		// of 0.1 between them; tests read them back from the first two StoryMessageWindows.
		return new TalkStoryData { commands = new[] { Cmd(1, "A", left), Cmd(20, "0.1"), Cmd(2, "B", right) } };
	}

	static StageData Stage(int id, bool cleared = false)
	{
		// story_id is always id + 100, so stage 12 asks GetStory for story 112. Every stage needs
		// 12 stamina and fights NPC team 9.
		return new StageData { stage_id = id, story_id = id + 100, is_story = true, clear_flg = cleared, need_stamina = 12, stage_mission_data = new StageMissionData(),
			npc_team_data = new ClubData { emblems = new[] { new EmblemData() }, team = new TeamData { team_id = 9, unitArray = Units(9) } } };
	}

	static AreaData Area(int id, params StageData[] stages) { return new AreaData { area_id = id, name = "area" + id, stage_list = stages }; }

	static WorldData World(int id, int maps)
	{
		var list = new MapData[maps];
		// Map ids are id*100 + index, so World(1, 3) holds maps 100, 101 and 102, and World(2, 2)
		// holds 200 and 201. Each map has a single area holding stage 11.
		for (int i = 0; i < maps; i++) list[i] = new MapData { map_id = id * 100 + i, name = "map" + i, area_list = new[] { Area(i + 1, Stage(11)) } };
		return new WorldData { world_id = id, map_list = list };
	}

	/// <summary>The first world with its first map (the map the views hold in 3D) of that one area.</summary>
	static ResponseData_SingleModeGetWorld World(AreaData area)
	{
		return new ResponseData_SingleModeGetWorld { world = new WorldData { world_id = 1, map_list = new[] { new MapData { map_id = 1, name = "map", area_list = new[] { area } } } } };
	}

	/// <summary>
	/// The single mode scene after home/Init (teams 1 and 2, the stamina given) and singlemode/GetWorld.
	/// </summary>
	void StartSingleMode(ResponseData_SingleModeGetWorld world, StaminaData stamina = null, int menu = 0, bool helper = false)
	{
		// Both answers are queued before the scene loads, so its requests find them.
		Server.Answer("singlemode/GetWorld", world);
		Server.Answer("home/Init", new ResponseData_HomeInit {
			clubData = new ClubData(), teamArray = new[] { Team(1), Team(2, helper) }, unitArray = Units(1, 2),
			userData = new UserData { stamina_data = stamina ?? new StaminaData { stamina = 50, stamina_max = 50 } } });
		// menu picks the menu the scene opens at. With eStage, the stage shown comes from
		// m_Param's area or event fields.
		m_Scene = LoadScene<SingleModeScene>(SceneName.SingleMode, menu: menu, param: m_Param);
		Assert.True(StepUntil(() => AppScene.IsScene, 60));
	}

	/// <summary>A tap on the area's planet, then the area's OK: its stage select, then a tap on that stage of its list (if given).</summary>
	SingleModeStageSelectController OpenStage(AreaData area, StageData stage)
	{
		// Finds the 3D planet whose areaData matches the area and invokes its click handler by
		// name, as a mouse release on it would.
		var planet = Array.Find(UnityEngine.Object.FindObjectsOfType<SingleMode3DAreaObject>(), a => a.areaData?.area_id == area.area_id);
		Call(planet, "OnMouseUpAsButton");
		EngineLoop.Step(40);	// the camera moves to the planet
		Find<SingleModeAreaController>().OnClickOK();
		EngineLoop.Step(3);
		// With null, the stage select keeps the stage it picked on its own, which the last-played
		// fallback test relies on.
		if (stage != null) TapStage(stage);
		return Find<SingleModeStageSelectController>();
	}

	/// <summary>A tap on the stage in the stage select's list.</summary>
	static void TapStage(StageData stage)
	{
		Array.Find(UnityEngine.Object.FindObjectsOfType<SingleModeStageSelectItem>(), i => i.ItemData.data.stage_id == stage.stage_id).OnClickItem();
	}

	/// <summary>That team chosen in the team drawer, the stage's team edit, its sortie, then Yes on the final confirmation.</summary>
	void Sortie(SingleModeStageSelectController ctrl, int team)
	{
		// The team comes from the cache keyed by team id, so only the ids that home/Init loaded (1
		// and 2) can be chosen.
		WidgetEngine.GetWidget<TeamMenuWidget>().SetSelectTeam(RuntimeData.dictTeamDataCache[team]);
		ctrl.OnClickButtonTeamEdit();
		EngineLoop.Step(3);
		Find<TeamEditController>().OnClickSortie();
		((AppDialog)Get(ctrl, "m_ConfirmationDialog")).OnClickButtonYes();
		EngineLoop.Step(3);
	}

	static string Text(StoryMessageWindow w) { return ((UILabel)Get(w, "m_LabelMessage")).text; }

	/// <summary>Taps through the story until the menu changes.</summary>
	void TapUntilMenu(int menu)
	{
		// Each step taps the story once and then checks the menu, for up to 300 steps; a story
		// that needs more taps fails the assertion.
		Assert.True(StepUntil(() => { StoryManager.Instance.OnClick(); return m_Scene.MenuId == menu; }, 300));
	}

	[Fact]
	public void StageSelectChecksRegulationPlaysStoryAndCreatesRoom()
	{
		Server.Answer("singlemode/RegulationCheck", new ResponseData_SingleModeRegulationCheck { participation = true, story = Story("hello", "bye"), rivalComment = "grr" });
		Server.Answer("singlemode/CreateRoom", new ResponseData_SingleModeCreateRoom { battle_id = 77 });
		var stage = Stage(12);
		stage.stage_mission_data = new StageMissionData { clear_mission_flg_1 = true, clear_mission_flg_2 = true };
		var area = Area(2, Stage(11), stage);
		StartSingleMode(World(area));
		var ctrl = OpenStage(area, stage);
		Assert.Equal(12, m_Param.selStage.stage_id);
		var tabs = (List<TabButton>)Get(ctrl, "m_ListTabMission");
		// The three mission tabs mirror clear_mission_flg_1 and clear_mission_flg_2 set above,
		// plus the unset third flag.
		Assert.Equal(new[] { true, true, false }, tabs.ConvertAll(t => ((GameObject)Get(t, "m_ObjOn")).activeSelf));

		Sortie(ctrl, 2);
		Assert.True(StepUntil(() => m_Scene.MenuId == (int)SingleModeScene.EMenu.eStory, 30));
		// team_no is the team id chosen in the drawer. The helper fields stay 0 because team 2 has
		// no helper slot here.
		Assert.Equal(new[] { "{\"stage_id\":12,\"team_no\":2,\"helper_id\":0,\"helper_unit_id\":0}" }, Server.Sent("singlemode/RegulationCheck"));
		// The regulation check's rivalComment ends up as the first NPC unit's battle start
		// comment.
		Assert.Equal("grr", m_Param.selStage.npc_team_data.team.unitArray[0].battle_start_comment);

		TapUntilMenu((int)SingleModeScene.EMenu.eMatching);
		var windows = StoryManager.Instance.GetComponentsInChildren<StoryMessageWindow>(true);
		Assert.Equal(new[] { "hello", "bye" }, new[] { Text(windows[0]), Text(windows[1]) });

		Assert.True(StepUntil(() => RuntimeData.CurrentBattleId == 77, 200));
		// The room request carries stage 12, team 2 and that team's unit ids 20 to 25.
		Assert.Equal(new[] { "[0,12,2,[20,21,22,23,24,25],[],0,0]" }, Server.Sent("singlemode/CreateRoom"));
		Assert.True(StepUntil(() => AppScene.ActiveSceneName == SceneName.Battle));
	}

	[Fact]
	public void StageWithoutMissionDataStillOpensItsMissionDialog()
	{
		var stage = Stage(12);
		// Mission data is left null so the test covers a stage that has none.
		stage.stage_mission_data = null;
		var area = Area(2, stage);
		StartSingleMode(World(area));
		OpenStage(area, stage).OnClickButtonStageMission();
		var dialog = Find<SingleModeStageMissionController>();
		Assert.True(dialog.IsOpen);
		Assert.True(((GameObject)Get(dialog, "m_ObjBackground")).activeSelf);
	}

	[Theory]
	[InlineData(false, 0, 0)]
	[InlineData(true, 5, 6)]
	public void RegulationCheckNamesTheHelperOnlyWhenTheTeamHasOne(bool helper, int userId, int unitId)
	{
		var stage = Stage(12);
		var area = Area(2, stage);
		StartSingleMode(World(area), helper: helper);
		// The helper ids are set after the scene loads but before the sortie. They reach the
		// request only when team 2 holds the -1 helper slot, giving 5 and 6; otherwise the request
		// sends 0 and 0.
		RuntimeData.HelperUserId = 5;
		RuntimeData.HelperUnitId = 6;
		Sortie(OpenStage(area, stage), 2);
		Assert.Contains("\"helper_id\":" + userId + ",\"helper_unit_id\":" + unitId, Server.Sent("singlemode/RegulationCheck")[0]);
	}

	[Fact]
	public void ALastPlayedStageNoLongerHeldFallsBackToTheFirstStageForTheSortie()
	{
		var area = Area(2, Stage(11), Stage(12));
		var world = World(area);
		// The last action points at stage 99, which area 2 does not hold, so the sortie falls back
		// to stage 11.
		world.world.map_list[0].user_last_action_data = new UserLastActionData { area_id = 2, stage_id = 99 };
		StartSingleMode(world);
		Sortie(OpenStage(area, null), 1);
		Assert.Equal(new[] { "{\"stage_id\":11,\"team_no\":1,\"helper_id\":0,\"helper_unit_id\":0}" }, Server.Sent("singlemode/RegulationCheck"));
	}

	[Theory]
	[InlineData(true, true)]	// cleared: the story is not played again
	[InlineData(false, false)]	// no story
	public void ClearedStageOrStageWithoutStoryGoesStraightToMatching(bool cleared, bool story)
	{
		// The cleared stage is given a story, but it is skipped. The other case gets an empty
		// TalkStoryData.
		Server.Answer("singlemode/RegulationCheck", new ResponseData_SingleModeRegulationCheck { participation = true, story = story ? Story("a", "b") : new TalkStoryData() });
		var stage = Stage(12, cleared);
		var area = Area(2, stage);
		StartSingleMode(World(area));
		Sortie(OpenStage(area, stage), 1);
		Assert.True(StepUntil(() => m_Scene.MenuId == (int)SingleModeScene.EMenu.eMatching, 30));
	}

	[Theory]
	[InlineData(false, 50, "m_RegulationViolation")]	// outside the regulation
	[InlineData(true, 10, "m_FailureDialog")]			// stamina cap below the stage's cost: no recovery helps
	[InlineData(true, 50, "m_ShortageDialog")]			// no means of recovery: the shop is offered
	public void RefusedSortieOpensItsDialogAndStaysOnTheTeamSelect(bool participation, int staminaMax, string dialog)
	{
		// The refusal comes from the server's participation flag and stamina_shortage, not from
		// the client's own count.
		Server.Answer("singlemode/RegulationCheck", new ResponseData_SingleModeRegulationCheck { participation = participation, stamina_shortage = true, regulation_ids = new[] { 2 } });
		// 12 stamina meets the stage's need_stamina of 12, so the client alone would let the
		// sortie go ahead.
		var stamina = new StaminaData { stamina = 12, stamina_max = staminaMax };	// enough by the client's count
		// Gives stamina a priced shop item, so the two participating rows differ only in
		// stamina_max (10 or 50) against the stage's cost of 12.
		stamina.shop_item.price = 1;
		var stage = Stage(12);
		stage.regulation_data = new[] { new RegulationData { seq = 1, text = "x" }, new RegulationData { seq = 2, text = "y" } };
		var area = Area(2, stage);
		StartSingleMode(World(area), stamina);
		var ctrl = OpenStage(area, stage);
		Sortie(ctrl, 1);
		// The dialog is looked up by the controller field named in the data row.
		Assert.True(((WindowBase)Get(ctrl, dialog)).IsOpen);
		EngineLoop.Step(10);
		Assert.Equal((int)SingleModeScene.EMenu.eTeamSelect, m_Scene.MenuId);
	}

	[Fact]
	public void ClearedStageReplaysItsStoryAndResultThenGoesBack()
	{
		Server.Answer("singlemode/GetStory", new ResponseData_SingleModeStory { playStory = Story("p1", "p2"), resultStory = Story("r1", "r2") });
		var open = Stage(11);
		var cleared = Stage(12, true);
		var area = Area(2, open, cleared);
		StartSingleMode(World(area));
		var ctrl = OpenStage(area, open);
		// With the uncleared stage 11 selected, the story button sends nothing to GetStory.
		ctrl.OnClickButtonStory();
		EngineLoop.Step(3);
		Assert.Empty(Server.Sent("singlemode/GetStory"));

		TapStage(cleared);
		ctrl.OnClickButtonStory();
		Assert.True(StepUntil(() => Server.Count("singlemode/GetStory") > 0, 30));
		Assert.Equal((int)SingleModeScene.EMenu.eStoryReplay, m_Scene.MenuId);
		// Both ids come from Stage(12): story id 12 + 100 = 112.
		Assert.Equal(new[] { "{\"stageID\":12,\"storyID\":112}" }, Server.Sent("singlemode/GetStory"));
		// After the replay the scene returns to the stage menu, and the windows hold the result
		// story's lines rather than the play story's.
		TapUntilMenu((int)SingleModeScene.EMenu.eStage);
		var windows = StoryManager.Instance.GetComponentsInChildren<StoryMessageWindow>(true);
		Assert.Equal(new[] { "r1", "r2" }, new[] { Text(windows[0]), Text(windows[1]) });
	}

	[Theory]
	[InlineData(5, 0, 32, 3, 32)]	// event 5: its area and the stage played
	[InlineData(0, 1, 12, 1, 12)]	// weekday schedule
	[InlineData(0, 2, 99, 2, 21)]	// guerrilla, a stage no longer held: the first one
	public void ReturnFromResultOpensTheStageOfItsEventOrSchedule(int eventId, int schedule, int stageId, int area, int stage)
	{
		var events = new EventData {
			weekday_area_array = new[] { Area(1, Stage(11), Stage(12)) },
			guerrilla_area_array = new[] { Area(2, Stage(21), Stage(22)) },
			event_area_array = new[] { new AreaDataEvent { area_id = 3, event_id = 5, stage_list = new[] { Stage(31), Stage(32) } } } };
		m_Param.eventId = eventId;
		m_Param.scheduleType = (SingleModeScene.EScheduleType)schedule;
		m_Param.eventStageId = stageId;
		// World(1, 1) holds only an ordinary map, so the stage opened comes from eventData through
		// m_Param's eventId, scheduleType and eventStageId.
		StartSingleMode(new ResponseData_SingleModeGetWorld { world = World(1, 1), eventData = events }, menu: (int)SingleModeScene.EMenu.eStage);
		Assert.True(StepUntil(() => m_Scene.MenuId == (int)SingleModeScene.EMenu.eStage, 30));
		Assert.Equal(area, m_Param.selArea.area_id);
		Assert.Equal(stage, m_Param.selStage.stage_id);
	}

	[Fact]
	public void OpenedAtTheStageOfAnOrdinaryAreaShowsItsStageSelect()
	{
		var world = World(Area(1, Stage(11)));
		m_Param.selArea = world.world.map_list[0].area_list[0];
		StartSingleMode(world, menu: (int)SingleModeScene.EMenu.eStage);
		Assert.True(StepUntil(() => m_Scene.MenuId == (int)SingleModeScene.EMenu.eStage, 30));
		Assert.True(Find<SingleModeStageSelectController>().IsOpen);
	}

	[Fact]
	public void WorldChangeKeepsTheMapSlotWithinTheOtherWorld()
	{
		StartSingleMode(new ResponseData_SingleModeGetWorld { world = World(1, 3), worldTec = World(2, 2) });
		var area = Find<SingleModeAreaController>();
		Func<int> map = () => ((MapData)Get(area, "m_Map")).map_id;
		// World(1, 3) holds maps 100 to 102, and the area view starts on the last one, 102.
		Assert.Equal(102, map());	// the newest map
		area.OnClickWorldChange();
		// The two-map world has no slot 2, so the change lands on its last map, 201. Changing back
		// then gives 101, slot 1, not 102.
		Assert.True(StepUntil(() => map() == 201, 60));	// the other world has two maps
		area.OnClickWorldChange();
		Assert.True(StepUntil(() => map() == 101, 60));
	}
}
