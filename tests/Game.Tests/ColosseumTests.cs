using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Cosmicball;
using ElveVia;
using UnityEngine;
using Xunit;

/// <summary>
/// A small server on loopback for the answers the server stand-in does not give (data, error codes).
/// Each POST is recorded as "action body-as-JSON"; the test's function answers it with a response
/// object packed by the game's packer, its response_code going out as RESPONSE-CODE. A null answer
/// is the stand-in's plain success.
/// </summary>
internal sealed class LocalServer : IDisposable
{
	readonly HttpListener m_Listener = new HttpListener();
	readonly Func<string, ResponseData_Base> m_Answer;
	readonly List<string> m_Posts = new List<string>();

	public LocalServer(Func<string, ResponseData_Base> answer)
	{
		m_Answer = answer;
		int port = FreePort();
		m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		m_Listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		NetworkSetting.Instance.useNetworkInfo.appUrl = "http://127.0.0.1:" + port + "/";
	}

	static int FreePort()
	{
		var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>The posts so far, "action body-as-JSON".</summary>
	public string[] Posts { get { lock (m_Posts) return m_Posts.ToArray(); } }
	public int Count(string action) { return Posts.Count(p => p.StartsWith(action + " ")); }

	void Serve()
	{
		while (true) {
			HttpListenerContext c;
			try { c = m_Listener.GetContext(); } catch (Exception) { return; }
			try {
				var body = new MemoryStream();
				c.Request.InputStream.CopyTo(body);
				string action = c.Request.Url.AbsolutePath.TrimStart('/');
				lock (m_Posts) m_Posts.Add(action + " " + MessagePack.MessagePackSerializer.ConvertToJson(body.ToArray()));
				ResponseData_Base answer = m_Answer(action) ?? new ResponseData_Base { response_code = 1 };
				byte[] bytes = new MsgPack.ObjectPacker().Pack(answer);
				c.Response.Headers["RESPONSE-CODE"] = answer.response_code.ToString();
				c.Response.Headers["DETAIL-RESPONSE-CODE"] = answer.response_code.ToString();
				c.Response.OutputStream.Write(bytes, 0, bytes.Length);
				c.Response.Close();
			} catch (Exception) { }	// the test has ended and closed the listener
		}
	}

	public void Dispose() { m_Listener.Close(); }
}

/// <summary>
/// Scenes and screens as the program joins them, with what the missing prefabs would give: a scene
/// starts from the scene table with the scene param ChangeScene hands on, and a screen the scene
/// links by prefab name is an object carrying its controller, with the serialized parts it needs.
/// </summary>
internal static class Screens
{
	const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>Starts the scene as ChangeScene leaves it: fresh history and the given menu and param.</summary>
	public static T Load<T>(string name, int menuId = 0, AppScene.CtrlParam param = null) where T : AppScene
	{
		SceneTable.Register();
		Field(typeof(AppScene), "m_ActiveSceneName").SetValue(null, name);
		Field(typeof(AppScene), "m_ActiveSceneParam").SetValue(null, new AppScene.SceneParam(menuId, param));
		((System.Collections.IList)Field(typeof(SceneBase), "m_HistoryList").GetValue(null)).Clear();
		HttpRequestManager.ConnectingObject = new GameObject("Connecting");
		RuntimeData.UserId = 1;
		RuntimeData.CurrentBattleId = 0;
		RuntimeData.ClearCacheTeamData();
		EngineLoop.LoadScene(name);
		new GameObject("UI Camera").AddComponent<UICamera>().transform.parent = SceneBase.Instance.transform;	// input locks act on it
		// The team drawer widget, which WidgetEngine builds from its prefab.
		var drawer = new GameObject("[Widget]TeamMenu");
		var widget = Set(WidgetEngine.Instance, "m_TeamMenuWidget", drawer.AddComponent<TeamMenuWidget>());
		Set(widget, "m_TeamListAdapter", new GameObject("List").AddComponent<ListItemAdapter>());
		Set(widget, "m_FrontSprite", new GameObject("Front").AddComponent<UISprite>());
		return (T)SceneBase.Instance;
	}

	/// <summary>The screen the scene creates under that prefab name: an object with the controller.</summary>
	public static T Link<T>(AppScene scene, string prefabName) where T : Component
	{
		var go = new GameObject(prefabName);
		go.transform.parent = scene.transform;
		((System.Collections.Hashtable)Field(typeof(AppScene), "m_Prefab").GetValue(scene))[prefabName] = go;
		return go.AddComponent<T>();
	}

	/// <summary>Sets a serialized (or private) field, as the prefab or the screen's own code would.</summary>
	public static T Set<T>(object target, string field, T value)
	{
		Field(target.GetType(), field).SetValue(target, value);
		return value;
	}

	public static object Get(object target, string field) { return Field(target.GetType(), field).GetValue(target); }

	/// <summary>Calls a handler the missing prefab's button or dialog would call.</summary>
	public static void Call(object target, string method, params object[] args)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType) {
			MethodInfo m = t.GetMethods(ANY | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m != null) { m.Invoke(target, args); return; }
		}
		throw new MissingMethodException(target.GetType().Name, method);
	}

	static FieldInfo Field(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, ANY | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		throw new MissingFieldException(type.Name, name);
	}

	public static EntryData Entry(uint userId, string club, params int[] unitIds)
	{
		var team = new TeamData { team_id = 1, unitArray = unitIds.Select(id => new UnitData { unit_id = id }).ToArray() };
		return new EntryData { user_id = userId, club_data = new ClubData { name = club, team = team } };
	}
}

/// <summary>Job 19: colosseum (top, free/rating/money match, events, friend match) and matching polling.</summary>
public class ColosseumTests : GameTest
{
	[Fact]
	public void FreeMatchEntryFromTheColosseumTopOpensMatchingThatPollsForTheBattle()
	{
		var free = new ColosseumData { colosseum_id = 11, mode = 0 };
		using var server = new LocalServer(action => action switch {
			"colosseum/Init" => new ResponseData_ColosseumInit { response_code = 1,
				colosseumArray = new[] { new ColosseumData { colosseum_id = 12, mode = 1 }, free } },
			"colosseum/EntryFreeMatch" => new ResponseData_ColosseumEntryFreeMatch { response_code = 1, regulation_check = true,
				battle_id = 77, entry_users = new[] { Screens.Entry(1, "mine", 5), Screens.Entry(2, "rival", 6) } },
			_ => null,
		});
		var scene = Screens.Load<ColosseumScene>("Colosseum");
		var top = Screens.Link<ColosseumTopController>(scene, "ColosseumTop");
		var freeMatch = Screens.Link<ColosseumFreeMatchController>(scene, "ColosseumFreeMatch");
		Screens.Link<MatchingController>(scene, "CmnMatching");
		Assert.True(StepUntil(() => top.IsOpen && !scene.IsLockInput()));

		top.OnClickButtonFreeMatch();
		Assert.True(StepUntil(() => freeMatch.IsOpen && !scene.IsLockInput()));
		var team = new TeamData { team_id = 3 };
		foreach (var f in team.formations) f.unit_id = 5;
		freeMatch.DecideTeam(team);
		Screens.Call(freeMatch, "OnClickDialogButtonConfirm", 1);	// Yes on the entry confirm dialog
		Assert.True(StepUntil(() => server.Count("colosseum/WaitMatchingPolling") >= 2));

		Assert.Contains("colosseum/EntryFreeMatch [11,3,0,0]", server.Posts);
		Assert.Equal(77, RuntimeData.CurrentBattleId);
		Assert.Contains("colosseum/WaitMatchingPolling [3,77]", server.Posts);
	}

	static readonly EntryData[] s_Entries = { Screens.Entry(1, "mine", 5, 6, 7), Screens.Entry(2, "rival", 8) };

	/// <summary>The colosseum scene reopened at its matching menu with the entries of an entry answer.</summary>
	static MatchingController OpenMatching(MatchingController.Conduct conduct)
	{
		var param = new ColosseumScene.ColosseumCtrlParam { entryArray = s_Entries, selConduct = conduct };
		var scene = Screens.Load<ColosseumScene>("Colosseum", (int)ColosseumScene.EMenu.eMatching, param);
		RuntimeData.CurrentBattleId = 77;
		return Screens.Link<MatchingController>(scene, "CmnMatching");
	}

	static ResponseData_Base Init(string action)
	{
		return action == "colosseum/Init" ? new ResponseData_ColosseumInit { response_code = 1, colosseumArray = new ColosseumData[0] } : null;
	}

	[Fact]
	public void AMatchFoundStopsThePollSendsTheFormationAndStartsTheBattleOnceBothAreReady()
	{
		int polls = 0, readies = 0;
		using var server = new LocalServer(action => action switch {
			"colosseum/WaitMatchingPolling" => new ResponseData_ColosseumWaitMatchingPolling { response_code = 1,
				is_matching = ++polls >= 3, battle_id = 78, entry_users = s_Entries },
			"colosseum/WaitReadyPolling" => new ResponseData_ColosseumWaitReadyPolling { response_code = 1, is_start = ++readies >= 2 },
			_ => Init(action),
		});
		OpenMatching(MatchingController.Conduct.RatingMatching);

		Assert.True(StepUntil(() => AppScene.ActiveSceneName == "Battle", 900));
		EngineLoop.Step(90);
		Assert.Equal(new[] { "colosseum/WaitMatchingPolling [2,77]", "colosseum/WaitMatchingPolling [2,77]",
			"colosseum/WaitMatchingPolling [2,77]", "colosseum/UpdateBattleFormation [78,[5,6,7,0,0,0]]",
			"colosseum/WaitReadyPolling [78]", "colosseum/WaitReadyPolling [78]" }, server.Posts.Skip(1).Where(p => p.StartsWith("colosseum/")));
		Assert.Equal(78, RuntimeData.CurrentBattleId);
	}

	[Theory]
	[InlineData(MatchingController.Conduct.FreeMatching, true, "colosseum/CancelFreeMatch [77]", false)]
	[InlineData(MatchingController.Conduct.FreeMatching, false, "colosseum/CancelFreeMatch [77]", true)]
	[InlineData(MatchingController.Conduct.RatingMatching, false, "colosseum/CancelRateMatch {}", false)]
	[InlineData(MatchingController.Conduct.FriendMatching, true, "colosseum/CancelFriendMatch [77]", false)]
	public void CancelStopsThePollUnlessTheServerRefusesAFreeMatchCancel(MatchingController.Conduct conduct, bool canceled, string cancelPost, bool pollsAgain)
	{
		using var server = new LocalServer(action => action.StartsWith("colosseum/Cancel")
			? new ResponseData_ColosseumCancelFreeMatch { response_code = 1, is_canceld = canceled } : Init(action));
		var matching = OpenMatching(conduct);
		Assert.True(StepUntil(() => server.Count("colosseum/WaitMatchingPolling") >= 2));

		matching.OnClickButtonCancel();
		Assert.True(StepUntil(() => server.Posts.Contains(cancelPost)));
		int polls = server.Count("colosseum/WaitMatchingPolling");
		EngineLoop.Step(120);
		Assert.Equal(pollsAgain, server.Count("colosseum/WaitMatchingPolling") > polls);
	}

	[Fact]
	public void AFailedPollStopsPollingWithoutABattle()
	{
		using var server = new LocalServer(action => action == "colosseum/WaitMatchingPolling"
			? new ResponseData_Base { response_code = 3 } : Init(action));
		OpenMatching(MatchingController.Conduct.FreeMatching);
		AppSystem.Instance.IsErrorResponseDialog = false;	// the system error dialog is a prefab: the screen gets the answer

		Assert.True(StepUntil(() => server.Count("colosseum/WaitMatchingPolling") == 1));
		EngineLoop.Step(120);
		Assert.Equal(new[] { "colosseum/WaitMatchingPolling [3,77]" }, server.Posts.Skip(1));
	}

	[Fact]
	public void TheReadyWaitGivesUpAfterTenSecondsWithoutABattle()
	{
		using var server = new LocalServer(action => action == "colosseum/WaitMatchingPolling"
			? new ResponseData_ColosseumWaitMatchingPolling { response_code = 1, is_matching = true, battle_id = 78, entry_users = s_Entries }
			: Init(action));
		OpenMatching(MatchingController.Conduct.FreeMatching);
		Assert.True(StepUntil(() => server.Count("colosseum/WaitReadyPolling") == 1));

		EngineLoop.Step(450);
		int readies = server.Count("colosseum/WaitReadyPolling");
		EngineLoop.Step(90);
		Assert.Equal(readies, server.Count("colosseum/WaitReadyPolling"));
		Assert.InRange(readies, 9, 11);
		Assert.Equal("Colosseum", AppScene.ActiveSceneName);
	}

	[Theory]
	[InlineData(MatchingController.Conduct.ScheduledSingle, "singlemode/CreateScheduledRoom [4,9,1,[5,6,7,0,0,0],[],0,0]")]
	[InlineData(MatchingController.Conduct.EventMatching, "event/CreateNpcRoom {'event_id':3,'select_stage_id':9,'select_team_no':1,'unit_formation':[5,6,7,0,0,0],'boost_ids':[],'help_user_id':0,'help_unit_id':0}")]
	[InlineData(MatchingController.Conduct.MoneyMatching, null)]
	public void AnNpcBattleCreatesItsRoomBeforeTheBattleAndAMoneyMatchGoesStraightOn(MatchingController.Conduct conduct, string roomPost)
	{
		using var server = new LocalServer(action => action.Contains("Room")
			? new ResponseData_SingleModeCreateRoom { response_code = 1, battle_id = 90 } : Init(action));
		var scene = Screens.Load<ColosseumScene>("Colosseum");
		Assert.True(StepUntil(() => server.Count("colosseum/Init") == 1));
		var matching = new GameObject("CmnMatching").AddComponent<MatchingController>();
		EntryData[] next = null;
		ClubData own = s_Entries[0].club_data, rival = s_Entries[1].club_data;
		if (conduct == MatchingController.Conduct.ScheduledSingle) matching.SetDataScheduledSingle(own, rival, e => next = e ?? new EntryData[0], 4, 9, new int[0]);
		else if (conduct == MatchingController.Conduct.EventMatching) matching.SetDataEventNpc(own, rival, e => next = e ?? new EntryData[0], 3, 9, new int[0]);
		else matching.SetData(conduct, own, rival, e => next = e ?? new EntryData[0]);
		matching.Open();

		Assert.True(StepUntil(() => next != null));
		Assert.Equal(roomPost, server.Posts.Skip(1).SingleOrDefault()?.Replace("\"", "'"));
		Assert.Equal(roomPost != null ? 90 : 0, RuntimeData.CurrentBattleId);
	}
}
