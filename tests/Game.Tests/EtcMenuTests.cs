using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using ElveVia;
using UnityEngine;
using Xunit;

/// <summary>
/// A loopback server for answers the server stand-in does not give (per-action data): each POST is
/// kept as "action body-as-JSON" and answered with the test's response object, packed by the
/// game's packer (plain success when the test gives none).
/// </summary>
internal sealed class EtcAnswerServer : IDisposable
{
	readonly HttpListener m_Listener = new HttpListener();
	readonly Func<string, ResponseData_Base> m_Answer;
	readonly List<string> m_Posts = new List<string>();

	public EtcAnswerServer(Func<string, ResponseData_Base> answer)
	{
		m_Answer = answer;
		var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		m_Listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		NetworkSetting.Instance.useNetworkInfo.appUrl = "http://127.0.0.1:" + port + "/";
	}

	public string[] Posts { get { lock (m_Posts) return m_Posts.ToArray(); } }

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
			} catch (Exception) { return; }
		}
	}

	public void Dispose() { m_Listener.Close(); }
}

/// <summary>
/// Scenes with what their missing prefabs would give: the connecting indicator and the app
/// settings the start path loads, and the screens a scene links by prefab name (an object with the
/// controller and its serialized parts).
/// </summary>
internal static class EtcScreens
{
	const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>The test's answer to that action, else the home/Init the menu scene reads.</summary>
	public static Func<string, ResponseData_Base> With(string action, ResponseData_Base answer)
	{
		return a => a == action ? answer : a == "home/Init" ? new ResponseData_HomeInit {
			response_code = 1, userData = new Cosmicball.UserData(), vmoney_data = new Cosmicball.ShopVMoneyData() } : null;
	}

	/// <summary>The app settings the start path loads (ApplicationSetting asset).</summary>
	public static void Settings()
	{
		if (CMNScriptableObject<ApplicationSetting>.Instance == null) {
			CMNScriptableObject<ApplicationSetting>.SetInstance(ScriptableObject.CreateInstance<ApplicationSetting>());
		}
	}

	/// <summary>The other-menu scene up to its top menu (VariousMenu), open.</summary>
	public static (EtcMenuScene, VariousMenuController) OpenTop()
	{
		SceneTable.Register();
		Field(typeof(AppScene), "m_ActiveSceneParam").SetValue(null, null);
		((IList)Field(typeof(SceneBase), "m_HistoryList").GetValue(null)).Clear();
		HttpRequestManager.ConnectingObject = new GameObject("Connecting");
		Settings();
		EngineLoop.LoadScene(SceneName.EtcMenu);
		var scene = (EtcMenuScene)SceneBase.Instance;
		var top = Link<VariousMenuController>(scene, "VariousMenu");
		for (int i = 0; i < 300 && !top.IsOpen; i++) EngineLoop.Step();
		Assert.True(top.IsOpen);
		return (scene, top);
	}

	/// <summary>The screen the scene creates under that prefab name.</summary>
	public static T Link<T>(AppScene scene, string prefabName) where T : Component
	{
		var go = new GameObject(prefabName);
		go.transform.parent = scene.transform;
		((Hashtable)Field(typeof(AppScene), "m_Prefab").GetValue(scene))[prefabName] = go;
		return go.AddComponent<T>();
	}

	/// <summary>Gives a serialized field its part, as the prefab does.</summary>
	public static T Part<T>(Component owner, string field) where T : Component
	{
		var part = new GameObject(field).AddComponent<T>();
		part.transform.parent = owner.transform;
		Field(owner.GetType(), field).SetValue(owner, part);
		return part;
	}

	/// <summary>Puts one entry in the game's text table (the table asset is not shipped).</summary>
	public static void Text(string category, int id, string text)
	{
		var data = TextData.GetText() ?? new LitJson.JsonData();
		if (!data.ContainsKey(category)) data[category] = new LitJson.JsonData();
		data[category][id.ToString()] = text;
		Field(typeof(TextData), "m_Data").SetValue(TextData.Instance, data);
	}

	static FieldInfo Field(Type t, string name)
	{
		for (; t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, ANY | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		throw new MissingFieldException(name);
	}
}

/// <summary>Job 22: the other menu (option settings, data backup code, help and contact pages, SNS).</summary>
public class EtcMenuTests : GameTest
{
	[Fact]
	public void TransferCodeIsRequestedForTheSavedUserAndShownInGroupsOfFour()
	{
		SaveDataAccessor<SDUserData>.Load();
		SaveDataAccessor<SDUserData>.Data.user.userID = 77;
		SaveDataAccessor<SDUserData>.Save();
		using var server = new EtcAnswerServer(EtcScreens.With("home/TransferCode",
			new ResponseData_TransferCode { response_code = 1, code = "AB12CD34EF56" }));
		var (scene, top) = EtcScreens.OpenTop();
		var menu = EtcScreens.Link<UserDataMenuContoroller>(scene, "[Various]UserDateMenu");
		var (window, code) = TransferWindow(scene);

		top.OnClickUserDate();
		Assert.True(StepUntil(() => menu.IsOpen, 300));
		menu.OnClickBackUp();

		Assert.True(StepUntil(() => window.IsOpen, 300));
		Assert.Contains(server.Posts, p => p.StartsWith("home/TransferCode ") && p.Contains("\"user_id\":77"));
		Assert.Equal("AB12-CD34-EF56", code.text);
	}

	static (TransferCodePublishController, CMNUILabel) TransferWindow(AppScene scene)
	{
		var window = scene != null ? EtcScreens.Link<TransferCodePublishController>(scene, "CmnTransferCodePublishWindow")
			: new GameObject("Window").AddComponent<TransferCodePublishController>();
		EtcScreens.Part<CMNUILabel>(window, "m_LabelTopMessage");
		EtcScreens.Part<CMNUILabel>(window, "m_LabelBottomMessage");
		EtcScreens.Text("Home", 60402, "{0}-{1}-{2}");
		return (window, EtcScreens.Part<CMNUILabel>(window, "m_CodeLavel"));
	}

	[Theory]
	[InlineData("123456789", "1234-5678-9")]
	[InlineData("1234567890123", "")]
	public void TransferCodeIsShownOnlyWhenItSplitsIntoThreeGroups(string code, string shown)
	{
		var (window, label) = TransferWindow(null);

		window.SetData("title", "top", "bottom", code);

		Assert.Equal(shown, label.text ?? "");
	}

	/// <summary>The top menu's option dialog, opened over the saved BGM volume, its sliders wired as in the prefab.</summary>
	static (OptionMenuDialogController, UISlider bgm, UISlider se, UIToggle push) OpenOptions(EtcAnswerServer server)
	{
		SaveDataAccessor<SDUserData>.Load();
		SaveDataAccessor<SDUserData>.Data.user.bgmVolume = 0.75f;
		SaveDataAccessor<SDUserData>.Save();
		var (scene, top) = EtcScreens.OpenTop();
		var dialog = EtcScreens.Link<OptionMenuDialogController>(scene, "CmnOptionMenu");
		var bgm = EtcScreens.Part<UISlider>(dialog, "m_SliderBgm");
		var se = EtcScreens.Part<UISlider>(dialog, "m_SliderSe");
		EventDelegate.Add(bgm.onChange, dialog.OnChangeBgm);
		EventDelegate.Add(se.onChange, dialog.OnChangeSe);
		var push = EtcScreens.Part<UIToggle>(dialog, "m_TogglePush");
		top.OnClickOption();
		Assert.True(StepUntil(() => dialog.IsOpen, 300));
		Assert.Equal(0.75f, bgm.value);
		Assert.Equal(0.75f, SoundPlayer.BgmObject.audio.volume);
		return (dialog, bgm, se, push);
	}

	[Fact]
	public void OptionSettingsAreSavedAppliedToThePlayingSoundAndSentToTheServer()
	{
		using var server = new EtcAnswerServer(EtcScreens.With("option/GetOption",
			new ResponseData_OptionGetOption { response_code = 1, pn_suspend = true }));
		var (dialog, bgm, se, push) = OpenOptions(server);

		Assert.False(push.value);
		bgm.value = 0.25f;
		se.value = 0.5f;
		push.value = true;
		dialog.OnClickButton_OK();
		Assert.True(StepUntil(() => server.Posts.Any(p => p.StartsWith("option/SetOption ")), 300));

		Assert.Contains("option/SetOption {\"pn_suspend\":false}", server.Posts);
		Assert.Equal("bgm_002_menu", SoundPlayer.BgmName);
		Assert.Equal(0.25f, SoundPlayer.BgmObject.audio.volume);
		Assert.Equal(0.5f, SoundPlayer.SeVolume);
		SaveDataAccessor<SDUserData>.Data = null;
		SaveDataAccessor<SDUserData>.Load();
		Assert.Equal(0.25f, SaveDataAccessor<SDUserData>.Data.user.bgmVolume);
		Assert.Equal(0.5f, SaveDataAccessor<SDUserData>.Data.user.seVolume);
		Assert.True(SaveDataAccessor<SDUserData>.Data.user.pushFlag);
	}

	[Fact]
	public void OptionCancelPutsTheSavedVolumeBackAfterASliderMovedItLive()
	{
		using var server = new EtcAnswerServer(EtcScreens.With("option/GetOption",
			new ResponseData_OptionGetOption { response_code = 1 }));
		var (dialog, bgm, _, _) = OpenOptions(server);

		bgm.value = 0.1f;
		Assert.Equal(0.1f, SoundPlayer.BgmObject.audio.volume);
		dialog.OnClickButton_Cancel();
		EngineLoop.Step(10);

		Assert.Equal(0.75f, SoundPlayer.BgmObject.audio.volume);
		Assert.DoesNotContain(server.Posts, p => p.StartsWith("option/SetOption "));
	}

	/// <summary>The web view dialog prefab: page view, grid, and the two buttons its links hand it.</summary>
	static void WebViewPrefab()
	{
		EngineLoop.RegisterScene("WebViewDialog", typeof(WebViewDialog));
		var prefab = Resources.Load<GameObject>("Prefabs/Common/WebViewDialog").GetComponent<WebViewDialog>();
		EtcScreens.Part<WebView>(prefab, "m_WebView");
		EtcScreens.Part<CMNUIGrid>(prefab, "m_UIGrid");
		foreach (string name in new[] { "LeftButton", "RightButton" }) {
			var button = new GameObject(name);
			button.AddComponent<CmnButton>();
			button.AddComponent<BoxCollider>();
			var link = new GameObject(name + "Link");
			link.transform.parent = prefab.transform;
			var linkPrefab = link.AddComponent<LinkPrefab>();
			linkPrefab.prefab = button;
			linkPrefab.target = prefab.gameObject;
			linkPrefab.functionName = "ReceiveLinkPrefab";
		}
	}

	[Fact]
	public void HelpOpensTheResourceServersHelpPageInTheWebViewAndClosingHidesIt()
	{
		using var server = new EtcAnswerServer(EtcScreens.With("", null));
		var (_, top) = EtcScreens.OpenTop();
		WebViewPrefab();

		top.OnClickHelp();
		var dialog = UnityEngine.Object.FindObjectOfType<WebViewDialog>();
		var view = dialog.GetComponentInChildren<WebView>();
		Assert.True(StepUntil(() => view.Visible, 300));
		Assert.Equal(NetworkSetting.Instance.useNetworkInfo.resUrl + "resource/help/", view.Url);

		dialog.OnClickButtonClose();
		Assert.False(view.Visible);
	}

	[Fact]
	public void ContactPageCarriesTheFriendCodeAndEscapedUserNameFromTheServer()
	{
		using var server = new EtcAnswerServer(EtcScreens.With("home/FriendCode",
			new ResponseData_HomeFriendCode { response_code = 1, friend_code = "F01", user_name = "A&B C" }));
		var (_, top) = EtcScreens.OpenTop();
		WebViewPrefab();

		top.OnClickContact();
		Assert.True(StepUntil(() => UnityEngine.Object.FindObjectOfType<WebView>()?.Visible == true, 300));

		string url = UnityEngine.Object.FindObjectOfType<WebView>().Url;
		Assert.StartsWith(NetworkSetting.Instance.useNetworkInfo.appUrl + "support/Support/?ID=F01&Name=A%26B", url);
		Assert.DoesNotContain(" ", url);
	}

	[Fact]
	public void SnsButtonSavesAScreenCaptureUnderPersistentDataPath()
	{
		var sns = new GameObject("Sns").AddComponent<SnsManager>();
		string file = Path.Combine(Application.persistentDataPath, "screenshot.png");

		sns.ClickOnTwitter();

		Assert.True(StepUntil(() => File.Exists(file), 3));
		byte[] png = File.ReadAllBytes(file);
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
		Assert.Equal(Screen.width, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
		Assert.Equal(Screen.height, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
	}

	[Fact]
	public void AchievementAfterAFailedAutoSignInReportsFailureAndStopsSigningIn()
	{
		SocialPlatformManager.IsAutoSignIn = true;
		var results = new List<bool>();

		SocialPlatformManager.SendAchievement("achievement", 100, results.Add);
		SocialPlatformManager.SendAchievement("achievement", 100, results.Add);

		Assert.Equal(new[] { false, false }, results);
		Assert.False(SocialPlatformManager.IsAutoSignIn);
	}
}
