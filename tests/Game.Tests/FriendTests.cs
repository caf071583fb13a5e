using System;
using System.IO;
using System.Linq;
using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>Job 20: friends (list, requests, search, friend match) in the friend scene.</summary>
public class FriendTests : GameTest
{
	static FriendData Friend(int id) { return new FriendData { friend_user_id = id, club_name = "club" + id, captain_unit = new UnitData { unit_id = id } }; }

	/// <summary>The friend scene at the given tab, its list screen with the parts its code reaches.</summary>
	static FriendListController OpenFriends(FriendScene.SceneMode mode)
	{
		var scene = Screens.Load<FriendScene>("Friend", (int)mode);
		var list = Screens.Link<FriendListController>(scene, "FriendTop");
		foreach (string part in new[] { "m_ObjSearchInput", "m_ObjAllDenialButton", "m_ObjAllCheerButton" }) Screens.Set(list, part, new GameObject(part));
		Screens.Set(list, "m_LabelNotice", new GameObject("Notice").AddComponent<CMNUILabel>());
		Assert.True(StepUntil(() => list.IsOpen && !scene.IsLockInput()));
		return list;
	}

	[Fact]
	public void TheRequestTabShowsThePendingRequestsAndApprovingOneRefreshesTheListsFromTheAnswer()
	{
		using var server = new LocalServer(action => action switch {
			"colosseum/InitFriendMatch" => new ResponseData_ColosseumInitFriendMatch { response_code = 1, friendNum = 1, friendMaxNum = 20,
				friendData = new[] { Friend(21) }, requestData = new[] { Friend(22), Friend(23) }, friendSkillArray = new SkillData[0] },
			"friend/Approval" => new ResponseData_FriendApproval { response_code = 1, friendNum = 2, friendMaxNum = 20, newFriendData = Friend(22),
				friendData = new[] { Friend(21), Friend(22) }, requestData = new[] { Friend(23) }, friendSkillArray = new SkillData[0] },
			_ => null,
		});
		var list = OpenFriends(FriendScene.SceneMode.FriendRequest);
		Assert.Equal(2, RuntimeData.RequestFriendNum);

		list.OnClickApproval(Friend(22));
		Assert.True(StepUntil(() => server.Count("friend/Approval") == 1 && RuntimeData.RequestFriendNum == 1));

		Assert.Equal("friend/Approval {\"op_user_id\":22}", server.Posts.Last());
		var data = (FriendScene.FriendSeverData)Screens.Get(list, "m_ServerData");
		Assert.Equal(new[] { 21, 22 }, data.friendData.Select(f => f.friend_user_id));
		Assert.True(data.friendData[1].captain_unit.is_friend_unit);
		Assert.False(data.requestData[0].captain_unit.is_friend_unit);
	}

	[Theory]
	[InlineData(19, true)]
	[InlineData(20, false)]
	public void AFriendRequestIsSentOnlyBelowTheFriendLimit(int friendNum, bool sent)
	{
		using var server = new LocalServer(action => action == "colosseum/InitFriendMatch"
			? new ResponseData_ColosseumInitFriendMatch { response_code = 1, friendNum = friendNum, friendMaxNum = 20, friendLimitMax = 50 } : null);
		var list = OpenFriends(FriendScene.SceneMode.Friend);

		list.OnClickRequest(Friend(30));
		EngineLoop.Step(10);
		Assert.Equal(sent, server.Posts.Contains("friend/Request {\"op_user_id\":30}"));
	}

	[Fact]
	public void AFriendMatchPollsTheServerStandInUntilCancelledAndARefusedCancelKeepsItStopped()
	{
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(TextWriter.Synchronized(log));
		try {
			StartServer();
			var entries = new[] { Screens.Entry(1, "mine", 5), Screens.Entry(2, "friend", 6) };
			var scene = Screens.Load<FriendScene>("Friend", (int)FriendScene.SceneMode.Matching, new FriendScene.FriendCtrlParam { entryArray = entries });
			var matching = Screens.Link<MatchingController>(scene, "CmnMatching");
			RuntimeData.CurrentBattleId = 77;
			Func<int> polls = () => log.ToString().Split('\n').Count(l => l.StartsWith("POST colosseum/WaitMatchingPolling [4,77]"));
			Assert.True(StepUntil(() => polls() >= 3, 300));

			matching.OnClickButtonCancel();	// the stand-in answers is_canceld false: the friend stays waiting, no poll resumes
			Assert.True(StepUntil(() => log.ToString().Contains("POST colosseum/CancelFriendMatch [77]")));
			int count = polls();
			EngineLoop.Step(120);
			Assert.Equal(count, polls());
			Assert.Equal("Friend", AppScene.ActiveSceneName);
		} finally {
			Console.SetOut(console);
		}
	}
}
