/*
 * Tests for the friend scene. OpenFriends loads the scene at the tab given as its menu number and
 * waits for the list screen. Friend builds a FriendData whose id also names its club and captain
 * unit. Row finds a displayed row by reading each row's private m_FriendData. The tests queue
 * answers for colosseum/InitFriendMatch and the friend APIs before loading, act on rows and
 * dialogs, and check posts and the list's stored data. The last test builds entries with
 * ColosseumTests.Entry to start friend match polling.
 */
using System.Linq;
using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>Friends (list, requests, search, friend match) in the friend scene.</summary>
public class FriendTests : GameTest
{
	static FriendData Friend(int id)
	{
		// The captain's unit_id equals the friend id, so the unit detail test can expect 21.
		return new FriendData { friend_user_id = id, club_name = "club" + id, last_login_datetime = "2024-01-01 10:00", request_time = "2024-01-01 10:00",
			captain_unit = new UnitData { unit_id = id } };
	}

	/// <summary>The friend scene at the given tab; its list screen once open.</summary>
	FriendListController OpenFriends(FriendScene.SceneMode mode)
	{
		var scene = LoadScene<FriendScene>(SceneName.Friend, menu: (int)mode);
		Assert.True(StepUntil(() => Find<FriendListController>()?.IsOpen == true && !scene.IsLockInput()));
		return Find<FriendListController>();
	}

	/// <summary>The shown row of that friend.</summary>
	static FriendListItem Row(int id)
	{
		// Rows with no data compare false, and Single fails when no row, or more than one, holds
		// the id.
		return Object.FindObjectsOfType<FriendListItem>().Single(r => ((FriendData)Get(r, "m_FriendData"))?.friend_user_id == id);
	}

	[Fact]
	public void TheRequestTabShowsThePendingRequestsAndApprovingOneRefreshesTheListsFromTheAnswer()
	{
		Server.Answer("colosseum/InitFriendMatch", new ResponseData_ColosseumInitFriendMatch { friendNum = 1, friendMaxNum = 20,
			friendData = new[] { Friend(21) }, requestData = new[] { Friend(22), Friend(23) }, friendSkillArray = new SkillData[0] });
		Server.Answer("friend/Approval", new ResponseData_FriendApproval { friendNum = 2, friendMaxNum = 20, newFriendData = Friend(22),
			friendData = new[] { Friend(21), Friend(22) }, requestData = new[] { Friend(23) }, friendSkillArray = new SkillData[0] });
		var list = OpenFriends(FriendScene.SceneMode.FriendRequest);
		// The count of 2 comes from the two pending requests in the init answer.
		Assert.Equal(2, RuntimeData.RequestFriendNum);

		Row(22).OnClickYes();
		// The count drops to 1 from the approval answer's single remaining request.
		Assert.True(StepUntil(() => Server.Count("friend/Approval") == 1 && RuntimeData.RequestFriendNum == 1));

		Assert.Equal("friend/Approval {\"op_user_id\":22}", Server.Posts.Last());
		var data = (FriendScene.FriendSeverData)Get(list, "m_ServerData");
		// The lists are replaced by the answer's lists. The new friend's captain is marked a
		// friend unit, while the remaining request's captain is not.
		Assert.Equal(new[] { 21, 22 }, data.friendData.Select(f => f.friend_user_id));
		Assert.True(data.friendData[1].captain_unit.is_friend_unit);
		Assert.False(data.requestData[0].captain_unit.is_friend_unit);
	}

	/// <summary>
	/// 19 of 20 friends is below the limit and the request is sent; at 20 it is not. friendLimitMax
	/// of 50 is not the bound that applies.
	/// </summary>
	[Theory]
	[InlineData(19, true)]
	[InlineData(20, false)]
	public void AFriendRequestIsSentOnlyBelowTheFriendLimit(int friendNum, bool sent)
	{
		Server.Answer("colosseum/InitFriendMatch", new ResponseData_ColosseumInitFriendMatch { friendNum = friendNum, friendMaxNum = 20, friendLimitMax = 50 });
		Server.Answer("friend/Search", new ResponseData_FriendSearch { seachFriend = Friend(30) });
		Server.Answer("friend/Request", new ResponseData_FriendRequest { requestFriendData = Friend(30) });
		var list = OpenFriends(FriendScene.SceneMode.Friend);
		list.OnClickButtonTab((int)AppDefine.EFriendMode.Search);
		Find<UIInput>().value = "F30";
		list.OnClickSeach();
		// The search posts the friend code exactly as typed.
		Assert.Equal("{\"friend_code\":\"F30\"}", Posted("friend/Search"));

		Row(30).OnClickYes();
		EngineLoop.Step(10);
		Assert.Equal(sent, Server.Posts.Contains("friend/Request {\"op_user_id\":30}"));
	}

	[Fact]
	public void TheFriendLimitDialogAfterADeclinedDeleteDeletesNoFriend()
	{
		Server.Answer("colosseum/InitFriendMatch", new ResponseData_ColosseumInitFriendMatch { friendNum = 20, friendMaxNum = 20, friendLimitMax = 50, friendData = new[] { Friend(21) } });
		Server.Answer("friend/Search", new ResponseData_FriendSearch { seachFriend = Friend(30) });
		var list = OpenFriends(FriendScene.SceneMode.Friend);
		Row(21).OnClickNo();	// the row's delete, answered No
		Dialog("DialogYesNo").OnClickButtonNo();
		list.OnClickButtonTab((int)AppDefine.EFriendMode.Search);
		Find<UIInput>().value = "F30";
		list.OnClickSeach();
		Posted("friend/Search");

		Row(30).OnClickYes();	// at the limit: the limit dialog in the same dialog, closed
		// The limit dialog reuses the dialog just answered No for the delete. Pressing Yes on it
		// must not carry out that declined delete, which the final check confirms.
		AppDialog limit = Dialog("DialogYesNo");
		limit.OnOpen();	// as its open clip's event does
		limit.OnClickButtonYes();
		EngineLoop.Step(10);
		Assert.Empty(Server.Sent("friend/Delete"));
	}

	[Fact]
	public void TappingAFriendsRowOpensItsUnitDetail()
	{
		Server.Answer("colosseum/InitFriendMatch", new ResponseData_ColosseumInitFriendMatch { friendData = new[] { Friend(21) } });
		OpenFriends(FriendScene.SceneMode.Friend);

		Row(21).OnClickBtn();
		EngineLoop.Step(3);
		var detail = Find<UnitDetailView>();
		Assert.True(detail.WindowBase.IsOpen);
		// The detail window holds the captain unit of the row's friend.
		Assert.Equal(21, ((UnitData)Get(detail.WindowBase, "m_UnitData")).unit_id);
	}

	[Fact]
	public void AFriendMatchPollsUntilCancelledAndARefusedCancelKeepsItStopped()
	{
		var entries = new[] { ColosseumTests.Entry(1, "mine", 5), ColosseumTests.Entry(2, "friend", 6) };
		LoadScene<FriendScene>(SceneName.Friend, menu: (int)FriendScene.SceneMode.Matching, param: new FriendScene.FriendCtrlParam { entryArray = entries });
		// Set after loading but before any steps, so the polls carry battle id 77 in their
		// "[4,77]" body.
		RuntimeData.CurrentBattleId = 77;
		// At least three polls with that body show the polling repeats.
		Assert.True(StepUntil(() => Server.Sent("colosseum/WaitMatchingPolling").Count(p => p == "[4,77]") >= 3, 300));

		Find<MatchingController>().OnClickButtonCancel();	// answered is_canceld false: the friend stays waiting, no poll resumes
		Assert.True(StepUntil(() => Server.Posts.Contains("colosseum/CancelFriendMatch [77]")));
		// The poll count is the same before and after 120 more steps, so polling stays stopped and
		// the scene remains Friend.
		int count = Server.Count("colosseum/WaitMatchingPolling");
		EngineLoop.Step(120);
		Assert.Equal(count, Server.Count("colosseum/WaitMatchingPolling"));
		Assert.Equal("Friend", AppScene.ActiveSceneName);
	}
}
