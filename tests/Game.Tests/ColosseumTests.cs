/*
 * Each test scripts the server's answers, drives the colosseum or single mode scene by calling its
 * controllers, and steps the engine loop until a condition holds. The checks then read the
 * requests the scene posted, the current battle id and the active scene. Open answers
 * colosseum/Init, sets user 1 and loads the scene at a menu. OpenMatching goes straight to the
 * matching menu with the shared s_Entries and battle 77, so every poll carries 77 until a match
 * answer brings a new battle id.
 */
using System.Linq;
using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>Colosseum (top, free/rating/money match, events, friend match) and matching polling.</summary>
public class ColosseumTests : GameTest
{
	/// <summary>
	/// Builds an entry whose club team (team_id 1) holds one unit per given id; s_Entries and the
	/// entry answers both use it.
	/// </summary>
	internal static EntryData Entry(uint userId, string club, params int[] unitIds)
	{
		// Only unit_id is set on each unit; no ids gives an empty unit array.
		var team = new TeamData { team_id = 1, unitArray = unitIds.Select(id => new UnitData { unit_id = id }).ToArray() };
		return new EntryData { user_id = userId, club_data = new ClubData { name = club, team = team } };
	}

	ColosseumScene Open(int menu = 0, AppScene.CtrlParam param = null, params ColosseumData[] colosseums)
	{
		// The answer is registered before the scene loads; the money match case below waits for
		// this one Init post.
		Server.Answer("colosseum/Init", new ResponseData_ColosseumInit { colosseumArray = colosseums });
		// User 1 owns Entry(1, "mine"), which is why the formation posts below carry that entry's
		// units 5, 6 and 7.
		RuntimeData.UserId = 1;
		return LoadScene<ColosseumScene>(SceneName.Colosseum, menu: menu, param: param);
	}

	[Fact]
	public void FreeMatchEntryFromTheColosseumTopOpensMatchingThatPollsForTheBattle()
	{
		Server.Answer("colosseum/EntryFreeMatch", new ResponseData_ColosseumEntryFreeMatch { regulation_check = true,
			battle_id = 77, entry_users = new[] { Entry(1, "mine", 5), Entry(2, "rival", 6) } });
		// Two colosseums, with the mode 0 one second. The entry post asserted below carries 11, so
		// the free match picks the mode 0 colosseum and not the first in the array.
		var scene = Open(0, null, new ColosseumData { colosseum_id = 12, mode = 1 },
			new ColosseumData { colosseum_id = 11, mode = 0, reward_data = new[] { new MultiItemData() } });
		// Buttons are clicked only once the screen is open and the scene no longer locks input.
		Assert.True(StepUntil(() => Find<ColosseumTopController>()?.IsOpen == true && !scene.IsLockInput()));

		Find<ColosseumTopController>().OnClickButtonFreeMatch();
		Assert.True(StepUntil(() => Find<ColosseumFreeMatchController>()?.IsOpen == true && !scene.IsLockInput()));
		var team = new TeamData { team_id = 3 };
		// Team 3 with every slot set to unit 5. The entry post [11,3,0,0] is colosseum 11 followed
		// by team 3.
		foreach (var f in team.formations) f.unit_id = 5;
		Find<ColosseumFreeMatchController>().DecideTeam(team);	// the team edit's sortie
		Dialog("DialogConfirm").OnClickButtonYes();
		// Two polls show that the matching screen keeps polling after the entry, with the battle
		// id taken from the entry answer.
		Assert.True(StepUntil(() => Server.Count("colosseum/WaitMatchingPolling") >= 2));

		Assert.Contains("colosseum/EntryFreeMatch [11,3,0,0]", Server.Posts);
		Assert.Equal(77, RuntimeData.CurrentBattleId);
		// The poll's first value depends on the conduct: free matching sends 3 here, and rating
		// matching sends 2 in the next test.
		Assert.Contains("colosseum/WaitMatchingPolling [3,77]", Server.Posts);
	}

	[Fact]
	public void AnEventEntryGoesOnThroughTheHelperChangeDialogWhenTheServerSwapsTheHelper()
	{
		Server.Answer("colosseum/InitEvent", new ResponseData_ColosseumInitEvent { event_data = new ShadowEventInitData {
			event_type = 3, regulation_stage_id = 5, league_data = new LeagueEventInitData() } });
		// The check passes but returns unit 9 as the helper's swapped unit.
		Server.Answer("singlemode/RegulationCheck", new ResponseData_SingleModeRegulationCheck { participation = true, helper_change_unit = new UnitData { unit_id = 9 } });
		Open((int)ColosseumScene.EMenu.eEventTop);
		Assert.True(StepUntil(() => Find<ColosseumLeagueEventController>()?.IsOpen == true));
		var team = Entry(1, "mine", 5, 6, 7, 8, 9, 10).club_data.team;
		foreach (var f in team.formations) f.unit_id = 5;

		Find<ColosseumLeagueEventController>().DecideTeam(team);
		Assert.True(StepUntil(() => Find<CaptainConfirmDialog>()?.IsOpen == true));
		Find<CaptainConfirmDialog>().OnClickButtonDecide();
		// A single league room post proves that the entry carries on past the captain confirm with
		// the swapped helper.
		Assert.True(StepUntil(() => Server.Count("event/CreateLeagueRoom") == 1));
	}

	/// <summary>
	/// Shared by the matching tests: user 1 with units 5, 6 and 7, and user 2 with unit 8, whose
	/// club also serves as the NPC team below.
	/// </summary>
	static readonly EntryData[] s_Entries = { Entry(1, "mine", 5, 6, 7), Entry(2, "rival", 8) };

	/// <summary>The colosseum scene reopened at its matching menu with the entries of an entry answer.</summary>
	MatchingController OpenMatching(MatchingController.Conduct conduct)
	{
		// The control param hands over the entries and the conduct, so the matching screen opens
		// without any entry request.
		Open((int)ColosseumScene.EMenu.eMatching, new ColosseumScene.ColosseumCtrlParam { entryArray = s_Entries, selConduct = conduct });
		// Set before the loop steps again, so the first poll already carries 77.
		RuntimeData.CurrentBattleId = 77;
		Assert.True(StepUntil(() => Find<MatchingController>() != null));
		return Find<MatchingController>();
	}

	[Fact]
	public void AMatchFoundStopsThePollSendsTheFormationAndStartsTheBattleOnceBothAreReady()
	{
		int polls = 0, readies = 0;
		// Each poll calls this factory. Polls 1 and 2 answer no match and poll 3 answers a match,
		// so exactly three polls are expected. Ready polls start the battle on the second call.
		Server.Answer("colosseum/WaitMatchingPolling", () => new ResponseData_ColosseumWaitMatchingPolling {
			is_matching = ++polls >= 3, battle_id = 78, entry_users = s_Entries });
		Server.Answer("colosseum/WaitReadyPolling", () => new ResponseData_ColosseumWaitReadyPolling { is_start = ++readies >= 2 });
		OpenMatching(MatchingController.Conduct.RatingMatching);

		Assert.True(StepUntil(() => AppScene.ActiveSceneName == "Battle", 900));
		// The extra 90 frames show that nothing else is posted once the battle has started.
		EngineLoop.Step(90);
		// Skip(1) drops the Init post. The formation post carries the new battle 78 and the own
		// units padded with zeros to six slots.
		Assert.Equal(new[] { "colosseum/WaitMatchingPolling [2,77]", "colosseum/WaitMatchingPolling [2,77]",
			"colosseum/WaitMatchingPolling [2,77]", "colosseum/UpdateBattleFormation [78,[5,6,7,0,0,0]]",
			"colosseum/WaitReadyPolling [78]", "colosseum/WaitReadyPolling [78]" }, Server.Posts.Skip(1).Where(p => p.StartsWith("colosseum/")));
		Assert.Equal(78, RuntimeData.CurrentBattleId);
	}

	[Theory]
	[InlineData(MatchingController.Conduct.FreeMatching, true, "colosseum/CancelFreeMatch [77]", false)]
	[InlineData(MatchingController.Conduct.FreeMatching, false, "colosseum/CancelFreeMatch [77]", true)]
	[InlineData(MatchingController.Conduct.RatingMatching, false, "colosseum/CancelRateMatch {}", false)]
	[InlineData(MatchingController.Conduct.FriendMatching, true, "colosseum/CancelFriendMatch [77]", false)]
	public void CancelStopsThePollUnlessTheServerRefusesAFreeMatchCancel(MatchingController.Conduct conduct, bool canceled, string cancelPost, bool pollsAgain)
	{
		// The endpoint is the post up to its first space. Only the free match answer that refuses
		// the cancel (is_canceld false) keeps the poll running; the rating cancel stops polling
		// even with false.
		Server.Answer(cancelPost.Split(' ')[0], new ResponseData_ColosseumCancelFreeMatch { is_canceld = canceled });
		var matching = OpenMatching(conduct);
		Assert.True(StepUntil(() => Server.Count("colosseum/WaitMatchingPolling") >= 2));

		matching.OnClickButtonCancel();
		Assert.True(StepUntil(() => Server.Posts.Contains(cancelPost)));
		// Polls are counted at the cancel, and the 120 frames after it show whether any more poll
		// goes out.
		int polls = Server.Count("colosseum/WaitMatchingPolling");
		EngineLoop.Step(120);
		Assert.Equal(pollsAgain, Server.Count("colosseum/WaitMatchingPolling") > polls);
	}

	[Fact]
	public void AFailedPollStopsPollingWithoutABattle()
	{
		// A null body with the code 3.
		Server.Answer("colosseum/WaitMatchingPolling", null, 3);
		OpenMatching(MatchingController.Conduct.FreeMatching);
		AppSystem.Instance.IsErrorResponseDialog = false;	// the system error dialog is a prefab: the screen gets the answer

		Assert.True(StepUntil(() => Server.Count("colosseum/WaitMatchingPolling") == 1));
		EngineLoop.Step(120);
		// Only the one free-matching poll follows Init: no retry and no ready poll.
		Assert.Equal(new[] { "colosseum/WaitMatchingPolling [3,77]" }, Server.Posts.Skip(1));
	}

	[Fact]
	public void TheReadyWaitGivesUpAfterTenSecondsWithoutABattle()
	{
		// The match comes back on the first poll, so ready polling starts at once.
		Server.Answer("colosseum/WaitMatchingPolling", new ResponseData_ColosseumWaitMatchingPolling { is_matching = true, battle_id = 78, entry_users = s_Entries });
		OpenMatching(MatchingController.Conduct.FreeMatching);
		Assert.True(StepUntil(() => Server.Count("colosseum/WaitReadyPolling") == 1));

		EngineLoop.Step(450);
		int readies = Server.Count("colosseum/WaitReadyPolling");
		EngineLoop.Step(90);
		// No ready polls during the last 90 frames means the wait has stopped. The 9 to 11 range
		// lets the count fall one either side of ten.
		Assert.Equal(readies, Server.Count("colosseum/WaitReadyPolling"));
		Assert.InRange(readies, 9, 11);
		// Giving up leaves the player in the colosseum, not in a battle.
		Assert.Equal("Colosseum", AppScene.ActiveSceneName);
	}

	[Fact]
	public void AStartAnsweredPastTheTenSecondsStartsTheBattleWithoutTheErrorDialog()
	{
		// A value of -1 marks that no ready poll has come yet. The factory records the first
		// poll's time and answers start only after more than 10 seconds from it.
		float first = -1;
		Server.Answer("colosseum/WaitMatchingPolling", new ResponseData_ColosseumWaitMatchingPolling { is_matching = true, battle_id = 78, entry_users = s_Entries });
		Server.Answer("colosseum/WaitReadyPolling", () => {
			if (first < 0) first = Time.time;
			return new ResponseData_ColosseumWaitReadyPolling { is_start = Time.time - first > 10f };
		});
		OpenMatching(MatchingController.Conduct.FreeMatching);

		Assert.True(StepUntil(() => AppScene.ActiveSceneName == "Battle", 900));
		Assert.Null(Dialog("EntryNoMatchBattle"));
	}

	[Theory]
	[InlineData(MatchingController.Conduct.ScheduledSingle, "singlemode/CreateScheduledRoom [4,9,1,[5,6,7,0,0,0],[],0,0]")]
	[InlineData(MatchingController.Conduct.EventMatching, "event/CreateNpcRoom {'event_id':3,'select_stage_id':9,'select_team_no':1,'unit_formation':[5,6,7,0,0,0],'boost_ids':[],'help_user_id':0,'help_unit_id':0}")]
	[InlineData(MatchingController.Conduct.MoneyMatching, null)]
	public void AnNpcBattleCreatesItsRoomBeforeTheBattleAndAMoneyMatchGoesStraightOn(MatchingController.Conduct conduct, string roomPost)
	{
		// Both room endpoints answer battle 90. The money match posts neither, so its battle id
		// stays 0.
		foreach (string room in new[] { "singlemode/CreateScheduledRoom", "event/CreateNpcRoom" }) Server.Answer(room, new ResponseData_SingleModeCreateRoom { battle_id = 90 });
		if (conduct == MatchingController.Conduct.MoneyMatching) {
			Open((int)ColosseumScene.EMenu.eMatching, new ColosseumScene.ColosseumCtrlParam { entryArray = s_Entries, selConduct = conduct });
			Assert.True(StepUntil(() => Server.Count("colosseum/Init") == 1));
		} else {
			// the single mode's NPC stage (a scheduled area's or an event's): the own club's team against the stage's
			var stage = new StageData { stage_id = 9, npc_team_data = s_Entries[1].club_data };
			// Area 4 holds stage 9, which gives the scheduled room post its leading values
			// [4,9,...].
			var area = new AreaData { area_id = 4, stage_list = new[] { stage } };
			var param = new SingleModeScene.SingleModeCtrlParam { selStage = stage };
			if (conduct == MatchingController.Conduct.ScheduledSingle) {
				// Only the scheduled case gets a week schedule and the area. The event case gets
				// event 3, which the NPC room post sends as event_id.
				param.scheduleType = SingleModeScene.EScheduleType.eWeek;
				param.selArea = area;
			} else {
				param.eventId = 3;
			}
			// The own club here is s_Entries[0], so its units 5, 6 and 7 make the posted
			// formation.
			Server.Answer("home/Init", new ResponseData_HomeInit { userData = new UserData(), clubData = s_Entries[0].club_data });
			Server.Answer("singlemode/GetWorld", new ResponseData_SingleModeGetWorld { world = new WorldData { map_list = new[] { new MapData { area_list = new[] { area } } } } });
			var scene = LoadScene<SingleModeScene>(SceneName.SingleMode, "singlemode/GetWorld", param: param);
			Assert.True(StepUntil(() => !scene.IsLockInput()));
			scene.OpenMenuAnimWait((int)SingleModeScene.EMenu.eMatching, true, true);	// as the story's end does
		}
		// Everything posted before this point is skipped by the room post check.
		int posts = Server.Posts.Length;

		Assert.True(StepUntil(() => AppScene.ActiveSceneName == "Battle", 900));
		// Battle posts are left out. SingleOrDefault then requires at most one other post, and its
		// double quotes become single quotes to match the inline data.
		Assert.Equal(roomPost, Server.Posts.Skip(posts).Where(p => !p.StartsWith("battle/")).SingleOrDefault()?.Replace("\"", "'"));
		Assert.Equal(roomPost != null ? 90 : 0, RuntimeData.CurrentBattleId);
	}
}
