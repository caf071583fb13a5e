using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Cosmicball;
using MessagePack;
using MessagePack.Resolvers;
using UnityEngine;
using Xunit;

/// <summary>
/// Screens as their scenes join them. A loopback server answers each action with the test's map (plus
/// response_code 1); prefabs are not written, so Build gives a screen the serialized children its prefab would.
/// </summary>
public abstract class ScreenTest : GameTest
{
	const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
	protected readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> Posted = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
	protected readonly Dictionary<string, Dictionary<string, object>> Answers = new Dictionary<string, Dictionary<string, object>>();
	readonly HttpListener m_Listener = new HttpListener();

	protected ScreenTest()
	{
		RuntimeData.ClearCacheTeamData();
		RuntimeData.HelperUnit = null;
		int port = FreePort();
		m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		m_Listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		PointNetworkAt("http://127.0.0.1:" + port + "/");
		HttpRequestManager.ConnectingObject = new GameObject("Connecting");
		if (CMNScriptableObject<ApplicationSetting>.Instance == null) {
			CMNScriptableObject<ApplicationSetting>.SetInstance(ScriptableObject.CreateInstance<ApplicationSetting>());
		}
	}

	public override void Dispose()
	{
		m_Listener.Close();
		base.Dispose();
	}

	void Serve()
	{
		try {
			while (true) {
				HttpListenerContext c = m_Listener.GetContext();
				string action = c.Request.Url.AbsolutePath.TrimStart('/');
				var body = new System.IO.MemoryStream();
				c.Request.InputStream.CopyTo(body);
				var answer = new Dictionary<string, object>(Answers.TryGetValue(action, out var a) ? a : new Dictionary<string, object>());
				answer["response_code"] = 1;
				byte[] bytes = MessagePackSerializer.Serialize<object>(answer, ContractlessStandardResolver.Options);
				c.Response.Headers["RESPONSE-CODE"] = "1";
				c.Response.Headers["DETAIL-RESPONSE-CODE"] = "1";
				c.Response.OutputStream.Write(bytes, 0, bytes.Length);
				c.Response.Close();
				Posted[action] = MessagePackSerializer.ConvertToJson(body.ToArray());
			}
		} catch (Exception) { }
	}

	protected static Dictionary<string, object> Map(params object[] kv)
	{
		var d = new Dictionary<string, object>();
		for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
		return d;
	}

	/// <summary>A unit as the server sends it.</summary>
	protected static Dictionary<string, object> Unit(int id, int chara, int cost, params object[] kv)
	{
		var d = Map(kv);
		d["unit_id"] = id; d["item_id"] = chara; d["character_id"] = chara; d["cost"] = cost; d["rarity"] = 1;
		return d;
	}

	/// <summary>Six formation slots: the units inside at 1, 2, 3, then outside at 11, 12, 13.</summary>
	protected static Dictionary<string, object> Team(int id, params int[] units)
	{
		var f = new object[6];
		for (int i = 0; i < 6; i++) f[i] = Map("unit_id", i < units.Length ? units[i] : 0, "position_no", i >= units.Length ? 0 : i < 3 ? i + 1 : i + 8);
		return Map("team_id", id, "formations", f);
	}

	/// <summary>Loads the scene with home/Init answered by the given map and waits for its answer.</summary>
	protected T LoadScene<T>(string name, Dictionary<string, object> init) where T : AppScene
	{
		Answers["home/Init"] = init;
		SceneTable.Register();
		EngineLoop.LoadScene(name);
		T scene = (T)ElveVia.SceneBase.Instance;
		var camera = new GameObject("UI Camera") { transform = { parent = scene.transform } };
		camera.AddComponent<Camera>();
		new GameObject("Panel").transform.parent = camera.transform;
		Assert.True(StepUntil(() => Posted.ContainsKey("home/Init") && (int)Get(scene, "m_requestCheck") == 0));
		EngineLoop.Step(2);
		return scene;
	}

	/// <summary>The screen the scene creates from its link prefab of that name.</summary>
	protected static T Screen<T>(AppScene scene, string prefab) where T : Component
	{
		T c = Build<T>();
		((System.Collections.Hashtable)Get(scene, "m_Prefab"))[prefab] = c.gameObject;
		return c;
	}

	/// <summary>Team edit with its linked unit icons and squares (inside 1..9, outside 11..13).</summary>
	protected static TeamEditController TeamEdit(AppScene scene)
	{
		var edit = Screen<TeamEditController>(scene, "CmnTeamEdit");
		var formation = (TeamEditFormationController)Get(edit, "m_TeamEditFormation");
		TeamEditDragDropUnit unit = Build<TeamEditDragDropUnit>(formation.transform);
		unit.gameObject.AddComponent<UIPanel>();
		Build<UnitGadget>(unit.transform);
		formation.ReceiveLinkPrefabDragItem(new LinkPrefab.SendParam { gmo = unit.gameObject });
		foreach (int n in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13 }) {
			var field = Build<TeamEditFormationField>(formation.transform);
			((GameObject)Get(field, "m_DisableObj")).SetActive(false);
			var link = new LinkPrefab.SendParam { gmo = field.gameObject, number = n };
			if (n < 10) formation.ReceiveLinkPrefabInsideField(link); else formation.ReceiveLinkPrefabOutsideField(link);
		}
		return edit;
	}

	/// <summary>A component with each of its serialized object fields filled with a child of that type.</summary>
	protected static T Build<T>(Transform parent = null) where T : Component
	{
		return (T)Build(typeof(T), parent, 2);
	}

	static Component Build(Type type, Transform parent, int depth)
	{
		var go = new GameObject(type.Name);
		go.SetActive(false);
		go.transform.parent = parent;
		Component c = go.AddComponent(type);
		if (c != null && !(c is ListItemAdapter)) Fill(c, go.transform, depth);
		go.SetActive(true);
		return c;
	}

	static void Fill(object o, Transform parent, int depth)
	{
		for (Type t = o.GetType(); depth > 0 && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(ALL & ~BindingFlags.Static | BindingFlags.DeclaredOnly)) {
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				Type ft = f.FieldType;
				object v = f.GetValue(o);
				if (ft == typeof(GameObject) && v as GameObject == null && o is Component) {
					f.SetValue(o, new GameObject(f.Name) { transform = { parent = parent } });
				} else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && v as Component == null) {
					f.SetValue(o, Build(ft, parent, depth - 1));
				} else if (ft.IsArray && typeof(Component).IsAssignableFrom(ft.GetElementType()) && v is Array array) {
					for (int i = 0; i < array.Length; i++) array.SetValue(array.GetValue(i) ?? Build(ft.GetElementType(), parent, depth - 1), i);
				} else if (ft.IsSerializable && ft.Namespace != "UnityEngine" && !ft.IsPrimitive && !ft.IsEnum && !ft.IsArray && ft != typeof(string)
					&& !typeof(UnityEngine.Object).IsAssignableFrom(ft) && (ft.IsValueType || ft.GetConstructor(Type.EmptyTypes) != null)) {
					v = v ?? Activator.CreateInstance(ft);
					Fill(v, parent, depth - 1);
					f.SetValue(o, v);
				}
			}
		}
	}

	/// <summary>The screen's list adapter inside a scroll view, making items of that kind.</summary>
	protected static ListItemAdapter Items<TItem>(Component screen) where TItem : Component
	{
		var adapter = (ListItemAdapter)Get(screen, "m_Adapter");
		var view = new GameObject("ScrollView") { transform = { parent = adapter.transform.parent } };
		view.AddComponent<UIPanel>();
		view.AddComponent<CMNUIScrollView>();
		adapter.transform.parent = view.transform;
		TItem item = Build<TItem>(view.transform);
		item.gameObject.SetActive(false);
		Set(adapter, "m_Prefab", item.gameObject);
		return adapter;
	}

	protected static object Get(object o, string name)
	{
		for (Type t = o as Type ?? o.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, ALL);
			if (f != null) return f.GetValue(o is Type ? null : o);
		}
		throw new MissingMemberException(name);
	}

	protected static void Set(object o, string name, object value)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, ALL);
			if (f != null) { f.SetValue(o, value); return; }
		}
		throw new MissingMemberException(name);
	}

	/// <summary>What a list item's click or a button's message calls on its screen.</summary>
	protected static object Call(object o, string name, params object[] args)
	{
		return o.GetType().GetMethod(name, ALL).Invoke(o, args);
	}

	/// <summary>A widget of the WidgetEngine as its prefab would give it.</summary>
	protected static T Widget<T>(string field) where T : Component
	{
		T w = Build<T>(WidgetEngine.Instance.transform);
		Set(WidgetEngine.Instance, field, w);
		return w;
	}

	/// <summary>A dialog of that name in AppDialog's cache, where GetDialog finds it.</summary>
	protected static AppDialog Dialog(string name, AppDialog.EDialogSize size = AppDialog.EDialogSize.eL)
	{
		AppDialog d = Build<AppDialog>();
		d.gameObject.name = name;
		Set(d, "m_DialogSize", size);
		Set(d, "m_Resources", Build<AppDialog>());
		Set(d, "m_ScrollView", null);
		d.OpenFunction = d.OnOpen;
		((Dictionary<string, AppDialog>)Get(typeof(AppDialog), "m_AllDialog"))[name] = d;
		return d;
	}

	/// <summary>Steps until the action was answered and its response handled.</summary>
	protected string WaitPosted(string action)
	{
		Assert.True(StepUntil(() => Posted.ContainsKey(action), 300), "no " + action);
		EngineLoop.Step(3);
		return Posted[action];
	}
}

/// <summary>Job 13: team edit and formation in the club house, saved with clubhouse/MultiTeamSetupFormation.</summary>
public class TeamEditTests : ScreenTest
{
	ClubHouseScene m_Scene;
	TeamEditController m_Edit;
	TeamEditFormationController m_Formation;

	/// <summary>Team 1 holds units 1..teamOne; units 21..26 are in no team; the team cost limit is 20.</summary>
	void OpenTeamEdit(int teamId, int teamOne = 6)
	{
		m_Scene = LoadScene<ClubHouseScene>(SceneName.ClubHouse, Map(
			"teamLimitCost", 20,
			"unitArray", new object[] { Unit(1, 1, 2), Unit(2, 2, 2), Unit(3, 3, 2), Unit(4, 4, 2), Unit(5, 5, 2), Unit(6, 6, 2),
				Unit(21, 21, 9), Unit(22, 22, 8), Unit(23, 23, 3), Unit(24, 24, 3), Unit(25, 25, 2), Unit(26, 26, 2) },
			"teamArray", new object[] { Team(1, new[] { 1, 2, 3, 4, 5, 6 }.Take(teamOne).ToArray()), Team(2) }));
		Widget<TeamMenuWidget>("m_TeamMenuWidget").SetSelectTeam(RuntimeData.dictTeamDataCache[teamId]);
		m_Edit = TeamEdit(m_Scene);
		m_Formation = (TeamEditFormationController)Get(m_Edit, "m_TeamEditFormation");
		m_Scene.OpenMenu((int)ClubHouseScene.MENU_TYPE.TEAM_EDIT, null);
		EngineLoop.Step(2);
	}

	static string Formation(TeamData team)
	{
		return string.Join(" ", team.formations.Where(f => f.unit_id != 0).Select(f => f.unit_id + "@" + f.position_no));
	}

	[Fact]
	public void AutoFormationFillsAnEmptyTeamWithinItsCostAndIsSaved()
	{
		OpenTeamEdit(2);
		AppDialog confirm = Dialog("AutoFormationConfirm", AppDialog.EDialogSize.eM);
		m_Edit.OnClickButtonSuggest();
		confirm.OnClickButtonYes();
		m_Edit.OnClickButtonDecide();
		string sent = WaitPosted("clubhouse/MultiTeamSetupFormation");

		TeamData team = RuntimeData.dictTeamDataCache[2];
		Assert.Equal(new[] { 22, 23, 24, 25, 26 }, team.unitArray.Where(u => u != null).Select(u => u.unit_id).OrderBy(i => i));
		Assert.Equal(18, team.Cost);
		Assert.All(team.unitArray.Where(u => u != null), u => Assert.Equal(2, u.team_id));
		Assert.StartsWith("[[2],", sent);
		Assert.Contains("\"unit_id\":22", sent);
	}

	void Drag(int from, int to)
	{
		var fields = ((System.Collections.IList)Get(m_Formation, "m_InSideFieldList")).Cast<object>()
			.Concat(((System.Collections.IList)Get(m_Formation, "m_OutSideFieldList")).Cast<object>());
		object Square(int n) => fields.First(sq => (int)sq.GetType().GetProperty("Number").GetValue(sq) == n);
		var unit = (TeamEditDragDropUnit)Square(from).GetType().GetProperty("CurrentUnit").GetValue(Square(from));
		var field = (TeamEditFormationField)Square(to).GetType().GetProperty("Field").GetValue(Square(to));
		unit.SendMessage("OnPress", true);
		unit.SendMessage("OnDragStart");
		field.OnDragOver(unit.gameObject);
		unit.SendMessage("OnDrag", Vector2.zero);
		unit.SendMessage("OnDragEnd");
		EngineLoop.Step(10);
	}

	[Theory]
	[InlineData(1, 2, "2@1 1@2 3@3 4@11 5@12 6@13")]
	[InlineData(1, 11, "4@1 2@2 3@3 1@11 5@12 6@13")]
	[InlineData(3, 7, "1@1 2@2 3@7 4@11 5@12 6@13")]
	public void DraggingAUnitSwapsOrMovesItAndTheNewFormationIsSent(int from, int to, string expected)
	{
		OpenTeamEdit(1);
		Drag(from, to);
		m_Edit.OnClickButtonDecide();
		string sent = WaitPosted("clubhouse/MultiTeamSetupFormation");
		Assert.Equal(expected, Formation(RuntimeData.dictTeamDataCache[1]));
		Assert.StartsWith("[[1],", sent);
	}

	[Fact]
	public void TeamAWithAnEmptySlotIsNotSent()
	{
		OpenTeamEdit(1, 5);
		AppDialog error = Dialog("FormationError");
		Drag(1, 2);
		m_Edit.OnClickButtonDecide();
		EngineLoop.Step(5);
		Assert.True(error.IsOpen);
		Assert.False(Posted.ContainsKey("clubhouse/MultiTeamSetupFormation"));
		Assert.Equal("1@1 2@2 3@3 4@11 5@12", Formation(RuntimeData.dictTeamDataCache[1]));
	}

	[Fact]
	public void BattleFormationSendsTheTappedOrderThenTheRestAndStartsWithTheRoom()
	{
		OpenTeamEdit(1);
		var order = Build<FormationEditController>();
		var units = new FormationEditUnit[6];
		for (int i = 0; i < 6; i++) {
			units[i] = Build<FormationEditUnit>(order.transform);
			units[i].gameObject.name = "OwnUnit" + i;
			order.ReceiveLinkPrefab(new LinkPrefab.SendParam { gmo = units[i].gameObject, number = i });
		}
		bool started = false;
		order.SetDataSingle(new ClubData { team = RuntimeData.dictTeamDataCache[1] }, null, () => started = true, 5, null);
		units[3].OnClickButton();
		units[1].OnClickButton();
		units[3].OnClickButton();
		Answers["singlemode/CreateRoom"] = Map("battle_id", 77);
		order.OnClickButtonDecide();
		Assert.Equal("[0,5,1,[4,2,1,3,5,6],null,0,0]", WaitPosted("singlemode/CreateRoom"));
		Assert.Equal(77, RuntimeData.CurrentBattleId);
		Assert.True(started);
	}
}
