using System.Linq;
using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>Job 20: friends (list, requests, search, friend match) in the friend scene.</summary>
public class FriendTests : GameTest
{
	static FriendData Friend(int id) { return new FriendData { friend_user_id = id, club_name = "club" + id, captain_unit = new UnitData { unit_id = id } }; }

	/// <summary>The friend scene at the given tab, its list screen with the parts its code reaches.</summary>
	FriendListController OpenFriends(FriendScene.SceneMode mode)
	{
		var scene = LoadScene<FriendScene>(SceneName.Friend, menu: (int)mode);
		var list = Screen<FriendListController>(scene, "FriendTop");
		foreach (string part in new[] { "m_ObjSearchInput", "m_ObjAllDenialButton", "m_ObjAllCheerButton" }) Set(list, part, Child(list.gameObject, part));
		Set(list, "m_LabelNotice", Child<CMNUILabel>(list.gameObject));
		Assert.True(StepUntil(() => list.IsOpen && !scene.IsLockInput()));
		return list;
	}

	[Fact]
	public void TheRequestTabShowsThePendingRequestsAndApprovingOneRefreshesTheListsFromTheAnswer()
	{
		Server.Answer("colosseum/InitFriendMatch", new ResponseData_ColosseumInitFriendMatch { friendNum = 1, friendMaxNum = 20,
			friendData = new[] { Friend(21) }, requestData = new[] { Friend(22), Friend(23) }, friendSkillArray = new SkillData[0] });
		Server.Answer("friend/Approval", new ResponseData_FriendApproval { friendNum = 2, friendMaxNum = 20, newFriendData = Friend(22),
			friendData = new[] { Friend(21), Friend(22) }, requestData = new[] { Friend(23) }, friendSkillArray = new SkillData[0] });
		var list = OpenFriends(FriendScene.SceneMode.FriendRequest);
		Assert.Equal(2, RuntimeData.RequestFriendNum);

		list.OnClickApproval(Friend(22));
		Assert.True(StepUntil(() => Server.Count("friend/Approval") == 1 && RuntimeData.RequestFriendNum == 1));

		Assert.Equal("friend/Approval {\"op_user_id\":22}", Server.Posts.Last());
		var data = (FriendScene.FriendSeverData)Get(list, "m_ServerData");
		Assert.Equal(new[] { 21, 22 }, data.friendData.Select(f => f.friend_user_id));
		Assert.True(data.friendData[1].captain_unit.is_friend_unit);
		Assert.False(data.requestData[0].captain_unit.is_friend_unit);
	}

	[Theory]
	[InlineData(19, true)]
	[InlineData(20, false)]
	public void AFriendRequestIsSentOnlyBelowTheFriendLimit(int friendNum, bool sent)
	{
		Server.Answer("colosseum/InitFriendMatch", new ResponseData_ColosseumInitFriendMatch { friendNum = friendNum, friendMaxNum = 20, friendLimitMax = 50 });
		var list = OpenFriends(FriendScene.SceneMode.Friend);

		list.OnClickRequest(Friend(30));
		EngineLoop.Step(10);
		Assert.Equal(sent, Server.Posts.Contains("friend/Request {\"op_user_id\":30}"));
	}

	[Fact]
	public void TappingAFriendsRowOpensItsUnitDetail()
	{
		var list = OpenFriends(FriendScene.SceneMode.Friend);
		var detail = Screen<UnitDetailView>((FriendScene)ElveVia.SceneBase.Instance, "CmnUnitDetail");
		UnitData captain = Friend(21).captain_unit;

		list.OnClickListItem(captain);
		EngineLoop.Step(3);
		Assert.True(detail.WindowBase.IsOpen);
		Assert.Same(captain, Get(detail.WindowBase, "m_UnitData"));
	}

	[Fact]
	public void AFriendMatchPollsUntilCancelledAndARefusedCancelKeepsItStopped()
	{
		var entries = new[] { ColosseumTests.Entry(1, "mine", 5), ColosseumTests.Entry(2, "friend", 6) };
		var scene = LoadScene<FriendScene>(SceneName.Friend, menu: (int)FriendScene.SceneMode.Matching, param: new FriendScene.FriendCtrlParam { entryArray = entries });
		var matching = Screen<MatchingController>(scene, "CmnMatching");
		RuntimeData.CurrentBattleId = 77;
		Assert.True(StepUntil(() => Server.Sent("colosseum/WaitMatchingPolling").Count(p => p == "[4,77]") >= 3, 300));

		matching.OnClickButtonCancel();	// answered is_canceld false: the friend stays waiting, no poll resumes
		Assert.True(StepUntil(() => Server.Posts.Contains("colosseum/CancelFriendMatch [77]")));
		int count = Server.Count("colosseum/WaitMatchingPolling");
		EngineLoop.Step(120);
		Assert.Equal(count, Server.Count("colosseum/WaitMatchingPolling"));
		Assert.Equal("Friend", AppScene.ActiveSceneName);
	}
}
