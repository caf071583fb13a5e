/*
 * Drives the club house team edit through its real controllers against the scripted server, then
 * checks both the formation the game caches and the request it posts. OpenTeamEdit answers
 * home/Init with a fixed roster and two teams, loads the scene and opens the edit on one team;
 * EditTeam alone re-enters the edit from the club house top. Drag feeds a unit's press and drag
 * events to a target square found by its Number, after which tests tap decide and read the posted
 * clubhouse/MultiTeamSetupFormation. Formation renders a team's occupied slots as "unit@position"
 * pairs, so each expectation compares as one string.
 */
using System.Collections.Generic;
using System.Linq;
using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>Team edit and formation in the club house, saved with clubhouse/MultiTeamSetupFormation.</summary>
public class TeamEditTests : GameTest
{
	ClubHouseScene m_Scene;
	TeamEditController m_Edit;
	TeamEditFormationController m_Formation;

	/// <summary>A unit as the server sends it.</summary>
	internal static Dictionary<string, object> Unit(int id, int chara, int cost, params object[] kv)
	{
		var d = Map(kv);
		d["unit_id"] = id; d["item_id"] = chara; d["character_id"] = chara; d["cost"] = cost; d["rarity"] = 1;
		return d;
	}

	/// <summary>Six formation slots: the units inside at 1, 2, 3, then outside at 11, 12, 13.</summary>
	internal static Dictionary<string, object> Team(int id, params int[] units)
	{
		var f = new object[6];
		// Slots 0 to 2 get positions 1 to 3 and slots 3 to 5 get 11 to 13; a slot past the given
		// units holds unit 0 at position 0, so Team(1, 1, 2, 3, 4, 5) leaves slot 5 as 0@0.
		for (int i = 0; i < 6; i++) f[i] = Map("unit_id", i < units.Length ? units[i] : 0, "position_no", i >= units.Length ? 0 : i < 3 ? i + 1 : i + 8);
		return Map("team_id", id, "formations", f);
	}

	/// <summary>Team 1 holds units 1..teamOne (or is the team given); units 21..26 are in no team; the team cost limit is 20.</summary>
	void OpenTeamEdit(int teamId, int teamOne = 6, object teamOneData = null)
	{
		// Team 1's units each cost 2, twelve in all; the six spare units cost 9, 8, 3, 3, 2 and 2
		// against the limit of 20.
		Server.Answer("home/Init", Map(
			"teamLimitCost", 20,
			"unitArray", new object[] { Unit(1, 1, 2), Unit(2, 2, 2), Unit(3, 3, 2), Unit(4, 4, 2), Unit(5, 5, 2), Unit(6, 6, 2),
				Unit(21, 21, 9), Unit(22, 22, 8), Unit(23, 23, 3), Unit(24, 24, 3), Unit(25, 25, 2), Unit(26, 26, 2) },
			"teamArray", new object[] { teamOneData ?? Team(1, new[] { 1, 2, 3, 4, 5, 6 }.Take(teamOne).ToArray()), Team(2) }));
		m_Scene = LoadScene<ClubHouseScene>(SceneName.ClubHouse, "home/Init");
		EditTeam(teamId);
	}

	/// <summary>From the club house top: the team edit, on that team.</summary>
	void EditTeam(int teamId)
	{
		// Both waits also require the scene's input lock to be off before the next tap.
		Assert.True(StepUntil(() => Find<ClubHouseTopController>()?.IsOpen == true && !m_Scene.IsLockInput()));
		Find<ClubHouseTopController>().OnClickButtonTeamEdit();
		Assert.True(StepUntil(() => Find<TeamEditController>()?.IsOpen == true && !m_Scene.IsLockInput()));
		m_Edit = Find<TeamEditController>();
		m_Formation = (TeamEditFormationController)Get(m_Edit, "m_TeamEditFormation");
		// No tap is made for team 1, so the assert below also checks that team 1 is the one
		// current on entry.
		if (teamId != 1) Object.FindObjectsOfType<TeamMenuWidgetListItem>().First(i => i.ItemData.team.team_id == teamId).OnClick();	// the team in the drawer
		Assert.Equal(teamId, m_Formation.CurrentTeam.team_id);
	}

	static string Formation(TeamData team)
	{
		// Slots with unit 0 are dropped, so a five-unit team prints five pairs.
		return string.Join(" ", team.formations.Where(f => f.unit_id != 0).Select(f => f.unit_id + "@" + f.position_no));
	}

	[Fact]
	public void AutoFormationFillsAnEmptyTeamWithinItsCostAndIsSaved()
	{
		OpenTeamEdit(2);
		m_Edit.OnClickButtonSuggest();
		Dialog("AutoFormationConfirm").OnClickButtonYes();
		m_Edit.OnClickButtonDecide();
		string sent = Posted("clubhouse/MultiTeamSetupFormation");

		TeamData team = RuntimeData.dictTeamDataCache[2];
		// The five expected units cost 8+3+3+2+2 = 18, within the limit of 20; unit 21, at cost 9,
		// is not among them.
		Assert.Equal(new[] { 22, 23, 24, 25, 26 }, team.unitArray.Where(u => u != null).Select(u => u.unit_id).OrderBy(i => i));
		Assert.Equal(18, team.Cost);
		Assert.All(team.unitArray.Where(u => u != null), u => Assert.Equal(2, u.team_id));
		Assert.StartsWith("[[2],", sent);
		Assert.Contains("\"unit_id\":22", sent);
	}

	void Drag(int from, int to)
	{
		// Inside and outside squares form one sequence, so any square number, such as 2, 7 or 11,
		// is found in either list.
		var fields = ((System.Collections.IList)Get(m_Formation, "m_InSideFieldList")).Cast<object>()
			.Concat(((System.Collections.IList)Get(m_Formation, "m_OutSideFieldList")).Cast<object>());
		object Square(int n) => fields.First(sq => (int)sq.GetType().GetProperty("Number").GetValue(sq) == n);
		var unit = (TeamEditDragDropUnit)Square(from).GetType().GetProperty("CurrentUnit").GetValue(Square(from));
		var field = (TeamEditFormationField)Square(to).GetType().GetProperty("Field").GetValue(Square(to));
		// The messages follow a real drag: press, drag start, hover over the target field, drag,
		// drag end; the stepped frames let the drop settle before decide.
		unit.SendMessage("OnPress", true);
		unit.SendMessage("OnDragStart");
		field.OnDragOver(unit.gameObject);
		unit.SendMessage("OnDrag", Vector2.zero);
		unit.SendMessage("OnDragEnd");
		EngineLoop.Step(10);
	}

	/// <summary>
	/// A drop on an occupied square swaps: 1 to 2 gives 2@1 1@2, 1 to 11 trades places with unit 4,
	/// and a drop on the empty square 7 moves unit 3 there.
	/// </summary>
	[Theory]
	[InlineData(1, 2, "2@1 1@2 3@3 4@11 5@12 6@13")]
	[InlineData(1, 11, "4@1 2@2 3@3 1@11 5@12 6@13")]
	[InlineData(3, 7, "1@1 2@2 3@7 4@11 5@12 6@13")]
	public void DraggingAUnitSwapsOrMovesItAndTheNewFormationIsSent(int from, int to, string expected)
	{
		OpenTeamEdit(1);
		Drag(from, to);
		m_Edit.OnClickButtonDecide();
		string sent = Posted("clubhouse/MultiTeamSetupFormation");
		Assert.Equal(expected, Formation(RuntimeData.dictTeamDataCache[1]));
		Assert.StartsWith("[[1],", sent);
	}

	/// <summary>The server's first slot is the leader, here an outfielder: leaving the team edit and editing again keeps it.</summary>
	[Fact]
	public void TheLeaderStaysAfterLeavingTheTeamEditAndEditingAgain()
	{
		var team = (Dictionary<string, object>)Team(1, 1, 2, 3, 4, 5, 6);
		var slots = (object[])team["formations"];
		(slots[0], slots[3]) = (slots[3], slots[0]);	// unit 4 at 11 first
		OpenTeamEdit(1, teamOneData: team);
		m_Edit.OnClickBackButton();
		EditTeam(1);
		Drag(12, 13);
		m_Edit.OnClickButtonDecide();
		Posted("clubhouse/MultiTeamSetupFormation");

		TeamData saved = RuntimeData.dictTeamDataCache[1];
		// The drag from 12 to 13 swaps units 5 and 6, while the leader index still points at unit
		// 4.
		Assert.Equal("1@1 2@2 3@3 4@11 6@12 5@13", Formation(saved));
		Assert.Equal(4, saved.formations[saved.GetLeaderIndex()].unit_id);
	}

	[Fact]
	public void TeamAWithAnEmptySlotIsNotSent()
	{
		// With only units 1 to 5, one slot is empty, so decide must open FormationError instead of
		// posting, and the cache keeps the order from before the drag.
		OpenTeamEdit(1, 5);
		Drag(1, 2);
		m_Edit.OnClickButtonDecide();
		EngineLoop.Step(5);
		Assert.True(Dialog("FormationError").IsOpen);
		Assert.Empty(Server.Sent("clubhouse/MultiTeamSetupFormation"));
		Assert.Equal("1@1 2@2 3@3 4@11 5@12", Formation(RuntimeData.dictTeamDataCache[1]));
	}

	[Fact]
	public void BattleFormationSendsTheTappedOrderThenTheRestAndStartsWithTheRoom()
	{
		OpenTeamEdit(1);
		var order = ((GameObject)Object.Instantiate(Resources.Load("CmnFormationEdit"))).GetComponent<FormationEditController>();
		EngineLoop.Step();
		// Sorting by object name gives stable indexes for the taps below.
		var units = order.GetComponentsInChildren<FormationEditUnit>().OrderBy(u => u.name).ToArray();
		bool started = false;
		order.SetDataSingle(new ClubData { team = RuntimeData.dictTeamDataCache[1] }, null, () => started = true, 5, null);
		// The expected post lists units 4 then 2, with the repeated tap adding nothing, then the
		// untapped 1, 3, 5 and 6.
		units[3].OnClickButton();
		units[1].OnClickButton();
		units[3].OnClickButton();
		// The answer is set before decide so that CreateRoom returns battle 77, which the test
		// then finds in RuntimeData; the 5 given to SetDataSingle shows up second in the body.
		Server.Answer("singlemode/CreateRoom", Map("battle_id", 77));
		order.OnClickButtonDecide();
		Assert.Equal("[0,5,1,[4,2,1,3,5,6],null,0,0]", Posted("singlemode/CreateRoom"));
		Assert.Equal(77, RuntimeData.CurrentBattleId);
		Assert.True(started);
	}
}
