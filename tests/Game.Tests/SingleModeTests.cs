using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using Cosmicball;
using ElveVia;
using MessagePack;
using UnityEngine;
using Xunit;

/// <summary>
/// A test whose server answers chosen actions with chosen bodies (others with success and defaults) and
/// keeps what the game posted; scenes start as if entered by a scene change.
/// </summary>
public abstract class ScriptedServerTest : GameTest
{
	readonly HttpListener m_Listener = new HttpListener();
	readonly Dictionary<string, object> m_Answers = new Dictionary<string, object>();
	readonly List<KeyValuePair<string, string>> m_Posts = new List<KeyValuePair<string, string>>();

	protected ScriptedServerTest()
	{
		string url = "http://127.0.0.1:" + FreePort() + "/";
		m_Listener.Prefixes.Add(url);
		m_Listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		PointNetworkAt(url);
		// The connecting indicator comes from the system prefab, which is not written.
		HttpRequestManager.ConnectingObject = new GameObject("Connecting");
		// Request headers carry the application setting's master version (its asset is on the start path).
		if (ApplicationSetting.Instance == null) ApplicationSetting.SetInstance(ScriptableObject.CreateInstance<ApplicationSetting>());
		SetStatic(typeof(AppScene), "m_PoolSceneResource", null);
		((IList)typeof(SceneBase).GetField("m_HistoryList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	public override void Dispose()
	{
		m_Listener.Close();
		base.Dispose();
	}

	void Serve()
	{
		var packer = new MsgPack.ObjectPacker();
		try {
			while (true) {
				HttpListenerContext c = m_Listener.GetContext();
				string action = c.Request.Url.AbsolutePath.TrimStart('/');
				var body = new MemoryStream();
				c.Request.InputStream.CopyTo(body);
				object answer;
				lock (m_Posts) {
					m_Posts.Add(new KeyValuePair<string, string>(action, MessagePackSerializer.ConvertToJson(body.ToArray())));
					m_Answers.TryGetValue(action, out answer);
				}
				byte[] bytes = packer.Pack(answer ?? new Dictionary<string, int> { { "response_code", 1 } });
				c.Response.Headers["RESPONSE-CODE"] = "1";
				c.Response.Headers["DETAIL-RESPONSE-CODE"] = "1";
				c.Response.OutputStream.Write(bytes, 0, bytes.Length);
				c.Response.Close();
			}
		} catch (Exception) {
			// closed at the end of the test
		}
	}

	/// <summary>The body (with the success code) the server gives for that action from now on.</summary>
	protected void Answer(string action, ResponseData_Base body)
	{
		body.response_code = 1;
		lock (m_Posts) m_Answers[action] = body;
	}

	/// <summary>The requests posted for that action, as JSON.</summary>
	protected List<string> Sent(string action)
	{
		var list = new List<string>();
		lock (m_Posts) foreach (var p in m_Posts) if (p.Key == action) list.Add(p.Value);
		return list;
	}

	/// <summary>Loads the scene as a scene change with that menu and control parameter would.</summary>
	protected static T StartScene<T>(string name, int menu = 0, AppScene.CtrlParam param = null) where T : AppScene
	{
		SetStatic(typeof(AppScene), "m_ActiveSceneName", name);
		SetStatic(typeof(AppScene), "m_ActiveSceneParam", new AppScene.SceneParam(menu, param));
		EngineLoop.RegisterScene(name, typeof(T));
		EngineLoop.LoadScene(name);
		return (T)SceneBase.Instance;
	}

	/// <summary>A link prefab of the scene (created on demand): the prefab of one component.</summary>
	protected static T Link<T>(AppScene scene, string name) where T : Component
	{
		Child<LinkPrefab>(scene.gameObject, "Link_" + name, l => { l.m_LinkAwake = false; l.prefabName = name; });
		return Prefab<T>(name);
	}

	/// <summary>The prefab of that name: an object with a component of that type.</summary>
	protected static T Prefab<T>(string name) where T : Component
	{
		EngineLoop.RegisterScene(name, typeof(T));
		return (Resources.Load(name, typeof(GameObject)) as GameObject).GetComponent<T>();
	}

	protected static object Get(object o, string field)
	{
		return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy).GetValue(o);
	}

	protected static void Set(object o, string field, object value)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
			if (f != null) { f.SetValue(o, value); return; }
		}
		throw new MissingFieldException(o.GetType().Name, field);
	}

	protected static void SetStatic(Type t, string field, object value)
	{
		t.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
	}

	protected static object Call(object o, string method, params object[] args)
	{
		return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
	}

	/// <summary>A child with a component of that type, as a prefab holds (woken only with a scene object).</summary>
	protected static T Child<T>(GameObject parent, string name = null, Action<T> init = null) where T : Component
	{
		return (T)Child(parent, typeof(T), name ?? typeof(T).Name, c => init?.Invoke((T)c));
	}

	static Component Child(GameObject parent, Type type, string name, Action<Component> init = null)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		Component c = type == typeof(GameObject) ? go.transform : go.AddComponent(type);
		init?.Invoke(c);
		go.transform.parent = parent.transform;
		go.SetActive(true);
		return c;
	}

	/// <summary>Links each unset serialized object field declared by the component's class to a child of its own, as its prefab does.</summary>
	protected static T Fill<T>(T c) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
			if (f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.FieldType.IsAbstract
				|| !(f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))) continue;
			Component child = Child(c.gameObject, f.FieldType, f.Name);
			f.SetValue(c, f.FieldType == typeof(GameObject) ? (object)child.gameObject : child);
		}
		return c;
	}

	/// <summary>A link in the prefab that makes a prefab of that type and sends it to the prefab's function.</summary>
	protected static T LinkChild<T>(Component prefab, string name, string function, int number = -1) where T : Component
	{
		Child<LinkPrefab>(prefab.gameObject, "Link_" + name, l => { l.prefabName = name; l.target = prefab.gameObject; l.functionName = function; l.number = number; });
		return Prefab<T>(name);
	}

	/// <summary>The scene's UI camera and panel, and the dialog prefabs linking their buttons.</summary>
	protected static void Dialogs(AppScene scene)
	{
		var panel = new GameObject("Panel");
		panel.transform.parent = Child<Camera>(scene.gameObject, "UI Camera").transform;
		Set(scene, "m_Camera2D", panel.transform.parent.GetComponent<Camera>());
		Set(scene, "m_Panel2D", panel);
		EngineLoop.RegisterScene("BackGround", typeof(UITexture));
		foreach (string d in new[] { "[Dialog]Large", "[Dialog]Middle", "[Dialog]Small" }) {
			var dialog = Prefab<AppDialog>(d);
			foreach (string l in new[] { "m_LabelTitle", "m_LabelMessage1", "m_LabelMessage2", "m_LabelMessageNotice" }) Set(dialog, l, Child<CMNUILabel>(dialog.gameObject, l));
			foreach (string b in new[] { "CmnButtonYes", "CmnButtonNo", "CmnButtonClose", "CmnButtonDecide" }) {
				Prefab<CmnButton>(b);
				Child<LinkPrefab>(dialog.gameObject, b, l => { l.m_LinkAwake = false; l.prefabName = b; });
			}
		}
	}
}
/// <summary>Job 10: single mode (scene, world, stage select, regulation check, matching) and story.</summary>
public class SingleModeTests : ScriptedServerTest
{
	readonly SingleModeScene.SingleModeCtrlParam m_Param = new SingleModeScene.SingleModeCtrlParam();
	SingleModeScene m_Scene;

	public override void Dispose()
	{
		Helper(0, 0);
		base.Dispose();
	}

	static void Helper(int user, int unit)
	{
		RuntimeData.HelperUserId = user;
		RuntimeData.HelperUnitId = unit;
	}

	/// <summary>A full team as the server sends it: unit ids id*10+slot, a helper (-1) in slot 0 if asked.</summary>
	static TeamData Team(int id, bool helper = false)
	{
		var team = new TeamData { team_id = id };
		for (int i = 0; i < 6; i++) team.formations[i].unit_id = (helper && i == 0) ? -1 : id * 10 + i;
		return team;
	}

	static UnitData[] Units(params int[] teams)
	{
		var list = new List<UnitData>();
		foreach (int t in teams) for (int i = 0; i < 6; i++) list.Add(new UnitData { unit_id = t * 10 + i });
		return list.ToArray();
	}

	static StoryCommandData Cmd(int command, string p1, string text = "") { return new StoryCommandData { command = command, param1 = p1, text = text }; }

	static TalkStoryData Story(string left, string right)
	{
		return new TalkStoryData { commands = new[] { Cmd(1, "A", left), Cmd(20, "0.1"), Cmd(2, "B", right) } };
	}

	static StageData Stage(int id, bool cleared = false)
	{
		return new StageData { stage_id = id, story_id = id + 100, is_story = true, clear_flg = cleared, need_stamina = 12, npc_team_data = new ClubData { team = new TeamData { team_id = 9, unitArray = Units(9) } } };
	}

	static AreaData Area(int id, params StageData[] stages) { return new AreaData { area_id = id, name = "area" + id, stage_list = stages }; }

	static WorldData World(int id, int maps)
	{
		var list = new MapData[maps];
		for (int i = 0; i < maps; i++) list[i] = new MapData { map_id = id * 100 + i, name = "map" + i, area_list = new[] { Area(i + 1, Stage(11)) } };
		return new WorldData { world_id = id, map_list = list };
	}

	/// <summary>
	/// The single mode scene after home/Init (teams 1 and 2, the stamina given) and singlemode/GetWorld, with
	/// the team menu widget, the dialogs and the link prefabs of its menus (prefabs are not written).
	/// </summary>
	void StartSingleMode(ResponseData_SingleModeGetWorld world, StaminaData stamina = null, int menu = 0, bool helper = false)
	{
		Answer("singlemode/GetWorld", world);
		Answer("home/Init", new ResponseData_HomeInit {
			clubData = new ClubData(), teamArray = new[] { Team(1), Team(2, helper) }, unitArray = Units(1, 2),
			userData = new UserData { stamina_data = stamina ?? new StaminaData { stamina = 50, stamina_max = 50 } } });
		Fill(Prefab<TeamMenuWidget>("[Widget]TeamMenu"));
		Helper(0, 0);
		m_Scene = StartScene<SingleModeScene>(SceneName.SingleMode, menu, m_Param);
		Dialogs(m_Scene);
		Child<Camera>(m_Scene.gameObject, "3D Camera").gameObject.AddComponent<DWAimCamera>();
		Link<SingleModeAreaController>(m_Scene, "SingleModeAreaTop");
		var top = Link<SingleModeStageSelectController>(m_Scene, "SingleModeStageTop");
		Set(top, "m_ObjCost", Child<CMNUILabel>(top.gameObject).gameObject);
		for (int i = 2; i >= 0; i--) Fill(LinkChild<TabButton>(top, "MissionTab", "ReceiveLinkPrefab", i));
		Link<StoryController>(m_Scene, "SingleModeStory");
		Link<MatchingController>(m_Scene, "CmnMatching");
		Link<CmnRegulationViolation>(m_Scene, "[Dialog]RuleCheck");
		Fill(Prefab<StoryMessageWindow>("StoryMesWindow"));
		Assert.True(StepUntil(() => AppScene.IsScene, 60));
	}

	/// <summary>The area's OK: the stage select of that area, with that stage chosen.</summary>
	SingleModeStageSelectController OpenStage(AreaData area, StageData stage)
	{
		m_Param.selArea = area;
		m_Param.selStage = stage;
		m_Scene.OpenMenuAnimWait((int)SingleModeScene.EMenu.eStage, true, true);
		EngineLoop.Step(3);
		return UnityEngine.Object.FindObjectOfType<SingleModeStageSelectController>();
	}

	/// <summary>The team edit's sortie with that team, then Yes on the final confirmation.</summary>
	void Sortie(SingleModeStageSelectController ctrl, int team)
	{
		WidgetEngine.GetWidget<TeamMenuWidget>().SetSelectTeam(RuntimeData.dictTeamDataCache[team]);
		ctrl.ChangeTeam(RuntimeData.dictTeamDataCache[team]);
		((AppDialog)Get(ctrl, "m_ConfirmationDialog")).OnClickButtonYes();
		EngineLoop.Step(3);
	}

	static string Text(StoryMessageWindow w) { return ((UILabel)Get(w, "m_LabelMessage")).text; }

	/// <summary>Taps through the story until the menu changes.</summary>
	void TapUntilMenu(int menu)
	{
		Assert.True(StepUntil(() => { StoryManager.Instance.OnClick(); return m_Scene.MenuId == menu; }, 300));
	}

	[Fact]
	public void StageSelectChecksRegulationPlaysStoryAndCreatesRoom()
	{
		Answer("singlemode/RegulationCheck", new ResponseData_SingleModeRegulationCheck { participation = true, story = Story("hello", "bye"), rivalComment = "grr" });
		Answer("singlemode/CreateRoom", new ResponseData_SingleModeCreateRoom { battle_id = 77 });
		StartSingleMode(new ResponseData_SingleModeGetWorld { world = World(1, 1) });
		var stage = Stage(12);
		stage.stage_mission_data = new StageMissionData { clear_mission_flg_1 = true, clear_mission_flg_2 = true };
		var ctrl = OpenStage(Area(2, Stage(11), stage), stage);
		Assert.Same(stage, m_Param.selStage);
		var tabs = (List<TabButton>)Get(ctrl, "m_ListTabMission");
		Assert.Equal(new[] { true, true, false }, tabs.ConvertAll(t => ((GameObject)Get(t, "m_ObjOn")).activeSelf));

		Sortie(ctrl, 2);
		Assert.True(StepUntil(() => m_Scene.MenuId == (int)SingleModeScene.EMenu.eStory, 30));
		Assert.Equal(new[] { "{\"stage_id\":12,\"team_no\":2,\"helper_id\":0,\"helper_unit_id\":0}" }, Sent("singlemode/RegulationCheck"));
		Assert.Equal("grr", stage.npc_team_data.team.unitArray[0].battle_start_comment);

		TapUntilMenu((int)SingleModeScene.EMenu.eMatching);
		var windows = StoryManager.Instance.GetComponentsInChildren<StoryMessageWindow>(true);
		Assert.Equal(new[] { "hello", "bye" }, new[] { Text(windows[0]), Text(windows[1]) });

		Assert.True(StepUntil(() => RuntimeData.CurrentBattleId == 77, 200));
		Assert.Equal(new[] { "[0,12,2,[20,21,22,23,24,25],[],0,0]" }, Sent("singlemode/CreateRoom"));
		Assert.True(StepUntil(() => AppScene.ActiveSceneName == SceneName.Battle));
	}

	[Theory]
	[InlineData(false, 0, 0)]
	[InlineData(true, 5, 6)]
	public void RegulationCheckNamesTheHelperOnlyWhenTheTeamHasOne(bool helper, int userId, int unitId)
	{
		StartSingleMode(new ResponseData_SingleModeGetWorld { world = World(1, 1) }, helper: helper);
		Helper(5, 6);
		var stage = Stage(12);
		Sortie(OpenStage(Area(2, stage), stage), 2);
		Assert.Contains("\"helper_id\":" + userId + ",\"helper_unit_id\":" + unitId, Sent("singlemode/RegulationCheck")[0]);
	}

	[Theory]
	[InlineData(true, true)]	// cleared: the story is not played again
	[InlineData(false, false)]	// no story
	public void ClearedStageOrStageWithoutStoryGoesStraightToMatching(bool cleared, bool story)
	{
		Answer("singlemode/RegulationCheck", new ResponseData_SingleModeRegulationCheck { participation = true, story = story ? Story("a", "b") : new TalkStoryData() });
		StartSingleMode(new ResponseData_SingleModeGetWorld { world = World(1, 1) });
		var stage = Stage(12, cleared);
		Sortie(OpenStage(Area(2, stage), stage), 1);
		Assert.True(StepUntil(() => m_Scene.MenuId == (int)SingleModeScene.EMenu.eMatching, 30));
	}

	[Theory]
	[InlineData(false, 50, "m_RegulationViolation")]	// outside the regulation
	[InlineData(true, 10, "m_FailureDialog")]			// stamina cap below the stage's cost: no recovery helps
	[InlineData(true, 50, "m_ShortageDialog")]			// no means of recovery: the shop is offered
	public void RefusedSortieOpensItsDialogAndStaysOnTheStage(bool participation, int staminaMax, string dialog)
	{
		Answer("singlemode/RegulationCheck", new ResponseData_SingleModeRegulationCheck { participation = participation, stamina_shortage = true, regulation_ids = new[] { 2 } });
		var stamina = new StaminaData { stamina = 5, stamina_max = staminaMax };
		stamina.shop_item.price = 1;
		StartSingleMode(new ResponseData_SingleModeGetWorld { world = World(1, 1) }, stamina);
		var stage = Stage(12);
		stage.regulation_data = new[] { new RegulationData { seq = 1, text = "x" }, new RegulationData { seq = 2, text = "y" } };
		var ctrl = OpenStage(Area(2, stage), stage);
		Sortie(ctrl, 1);
		Assert.True(((WindowBase)Get(ctrl, dialog)).IsOpen);
		EngineLoop.Step(10);
		Assert.Equal((int)SingleModeScene.EMenu.eStage, m_Scene.MenuId);
	}

	[Fact]
	public void ClearedStageReplaysItsStoryAndResultThenGoesBack()
	{
		Answer("singlemode/GetStory", new ResponseData_SingleModeStory { playStory = Story("p1", "p2"), resultStory = Story("r1", "r2") });
		StartSingleMode(new ResponseData_SingleModeGetWorld { world = World(1, 1) });
		var open = Stage(11);
		var ctrl = OpenStage(Area(2, open, Stage(12, true)), open);
		ctrl.OnClickButtonStory();
		EngineLoop.Step(3);
		Assert.Empty(Sent("singlemode/GetStory"));

		Call(ctrl, "OnClickListItem", 12, true);
		ctrl.OnClickButtonStory();
		Assert.True(StepUntil(() => Sent("singlemode/GetStory").Count > 0, 30));
		Assert.Equal((int)SingleModeScene.EMenu.eStoryReplay, m_Scene.MenuId);
		Assert.Equal(new[] { "{\"stageID\":12,\"storyID\":112}" }, Sent("singlemode/GetStory"));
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
		StartSingleMode(new ResponseData_SingleModeGetWorld { world = World(1, 1), eventData = events }, menu: (int)SingleModeScene.EMenu.eStage);
		Assert.True(StepUntil(() => m_Scene.MenuId == (int)SingleModeScene.EMenu.eStage, 30));
		Assert.Equal(area, m_Param.selArea.area_id);
		Assert.Equal(stage, m_Param.selStage.stage_id);
	}

	[Fact]
	public void WorldChangeKeepsTheMapSlotWithinTheOtherWorld()
	{
		StartSingleMode(new ResponseData_SingleModeGetWorld { world = World(1, 3), worldTec = World(2, 2) });
		var area = UnityEngine.Object.FindObjectOfType<SingleModeAreaController>();
		Func<int> map = () => ((MapData)Get(area, "m_Map")).map_id;
		Assert.Equal(102, map());	// the newest map
		area.OnClickWorldChange();
		Assert.True(StepUntil(() => map() == 201, 60));	// the other world has two maps
		area.OnClickWorldChange();
		Assert.True(StepUntil(() => map() == 101, 60));
	}
}
