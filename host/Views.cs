using System;
using UnityEngine;
using ElveVia;

/// <summary>
/// The views table: the plainest form of what the game's scenes and prefabs hold that its code needs (no Unity
/// scene or prefab file, no art is here). A scene: its root class, the UI root with the UI camera and its panel
/// (where screens, dialogs and widgets go), the objects its code finds, and its LinkPrefab entries (the screens
/// its code makes by name through CreateLinkPrefab). A prefab: its root components and the named children its
/// scripts find. What a view does not set is a blank child, as the engine stand-in builds a saved prefab.
/// </summary>
public static partial class Views
{
	static readonly System.Collections.Generic.Dictionary<string, View> s_Scenes = new System.Collections.Generic.Dictionary<string, View>();

	/// <summary>
	/// A scene of the scene table: its root class, the UI root (a SceneBase's m_UIRoot), the background, UI and front
	/// cameras each with its panel. The views below add what else it holds.
	/// </summary>
	public static View Scene(string name, Type root)
	{
		View v = new View(root).Child("UI Root", typeof(UIRoot));
		if (typeof(SceneBase).IsAssignableFrom(root)) v.Ref("m_UIRoot", "UI Root");
		foreach (string camera in new[] { "BG Camera", "UI Camera", "Front Camera" })
			v.Child("UI Root/" + camera, typeof(Camera), typeof(UICamera)).Child("UI Root/" + camera + "/Panel", typeof(UIPanel));
		return s_Scenes[name] = v;
	}

	/// <summary>The scene of that name, as the scene table registered it.</summary>
	static View Of(string scene) { return s_Scenes[scene]; }

	/// <summary>The screens (LinkPrefab entries under the UI camera's panel) the scene's code makes by name through CreateLinkPrefab.</summary>
	static View Screens(this View v, params string[] screens)
	{
		foreach (string s in screens) v.Link("UI Root/UI Camera/Panel/" + s, s);
		return v;
	}

	/// <summary>
	/// A LinkPrefab at the path that makes the prefab (awake: when it wakes, else when its owner asks for it by
	/// name), sending the made object to the object at target (a path, "" the root) by the function's name.
	/// </summary>
	public static View Link(this View v, string path, string prefab, string function = "", string target = "", bool awake = false, string rename = "", int number = -1)
	{
		v.Child(path, typeof(LinkPrefab)).Value(path + ":prefabName", prefab).Value(path + ":m_LinkAwake", awake)
			.Value(path + ":m_ChangeName", rename).Value(path + ":number", number).None(path + ":prefab");
		return function == "" ? v.None(path + ":target") : v.Ref(path + ":target", target).Value(path + ":functionName", function);
	}

	// Each part of the game adds its scenes' contents and its prefabs (host/Views.<Part>.cs).
	static partial void RegisterTitle();
	static partial void RegisterHome();
	static partial void RegisterEtcMenu();
	static partial void RegisterSingleMode();
	static partial void RegisterBattle();
	static partial void RegisterColosseum();
	static partial void RegisterClubHouse();
	static partial void RegisterGacha();
	static partial void RegisterViewers();

	public static void Register()
	{
		RegisterTitle();
		RegisterHome();
		RegisterEtcMenu();
		RegisterSingleMode();
		RegisterBattle();
		RegisterColosseum();
		RegisterClubHouse();
		RegisterGacha();
		RegisterViewers();
		View.Container(typeof(ListItemAdapter), new View(typeof(UIPanel), typeof(CMNUIScrollView)).Value("mClipping", UIDrawCall.Clipping.SoftClip));
		// the system prefabs
		Prefab("Prefabs/Common/CmnAppSystem", new View(typeof(AppSystem)).Child("Camera", typeof(Camera)).Child("Camera/Panel", typeof(UIPanel))
			.Child("DebugDisp", typeof(AppDebugDisp)));	// the debug overlay: kept with the system, over whichever scene runs (SceneBase.Instance)
		Prefab("Prefabs/Common/CmnLoading", new View(typeof(ConnectingGadget)));
		Prefab("Prefabs/Common/CmnTips", new View(typeof(NowLoadingController)));
		Prefab("Prefabs/Common/CmnFade", new View(typeof(DWFade)));
		Prefab("Prefabs/Dialog/BackGround", new View(typeof(UITexture)));
		Prefab("Prefabs/Dialog/[Dialog]AppSystem", new View(typeof(AppSystemDialog), typeof(Animation)).Child("Left", typeof(UIButton)).Child("Right", typeof(UIButton)).Message2());
		foreach (string d in new[] { "[Dialog]Large", "[Dialog]Middle", "[Dialog]Small" }) {
			Prefab("Prefabs/Dialog/" + d, new View(typeof(AppDialog)).Message2()
				.Link("CmnButtonYes", "CmnButtonYes").Link("CmnButtonNo", "CmnButtonNo").Link("CmnButtonClose", "CmnButtonClose").Link("CmnButtonDecide", "CmnButtonDecide"));
		}
		foreach (string b in new[] { "CmnButtonYes", "CmnButtonNo", "CmnButtonClose", "CmnButtonDecide" }) Prefab(b, new View(typeof(CmnButton), typeof(BoxCollider), typeof(UIPlaySoundExtension)).Child("Label", typeof(CMNUILabel)));
		View webView = Page(typeof(WebViewDialog)).Link("LeftButton", "CmnButtonYes", "ReceiveLinkPrefab", awake: true, rename: "LeftButton")
			.Link("RightButton", "CmnButtonNo", "ReceiveLinkPrefab", awake: true, rename: "RightButton");
		Prefab("Prefabs/Common/WebViewDialog", webView);
		Prefab("Prefabs/Home/WebViewDialog", webView);
		// the widgets WidgetEngine puts on each page
		Prefab("Prefabs/Common/[Widget]AppMenu", new View(typeof(AppMenuWidget)));
		Prefab("Prefabs/Common/[Widget]Caption", new View(typeof(CaptionWidget)).Link("ReturnBtn", "ReturnBtn", "CreateLinkPrefab", awake: true)
			.Link("HomeBtn", "HomeBtn", "CreateLinkPrefab", awake: true).Link("HelpBtn", "HelpBtn", "CreateLinkPrefab", awake: true)
			.Link("ExpWindow", "ExpWindow", "CreateLinkPrefab", awake: true));
		Prefab("ReturnBtn", new View(typeof(CmnButton), typeof(BoxCollider)));
		Prefab("HomeBtn", new View(typeof(CaptionMenuButton)).Child("Badge", typeof(Badge)));
		Prefab("HelpBtn", new View(typeof(CmnButton), typeof(BoxCollider)));
		Prefab("ExpWindow", Page(typeof(ExpViewWindow)));
		Prefab("Prefabs/Common/[Widget]UserInfo", new View(typeof(UserInfoWidget)));
		Prefab("Prefabs/Common/[Widget]Marquee", new View(typeof(MarqueeWidget)));
		Prefab("Prefabs/Common/[Widget]Notice", new View(typeof(NoticeWidget)).Clips("", "NoticeIn").Ref("m_Animation", ""));
		Prefab("Prefabs/Common/[Widget]TeamMenu", new View(typeof(TeamMenuWidget)).Child("Front", typeof(UISprite), typeof(BoxCollider)).Ref("m_FrontSprite", "Front")
			.Asset("m_TeamListAdapter.m_Prefab", "TeamMenuWidgetListItem").Value("m_TeamListAdapter.m_ItemRowCount", 3).Link("Drawer", "DrawerButton", "ReceiveLinkPrefab", awake: true)
			.Link("ButtonRecover", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonRecover"));
		Prefab("DrawerButton", new View(typeof(DrawerButton), typeof(BoxCollider)).Link("Badge", "CmnBadge", "ReceiveLinkPrefab", awake: true));
		View team = new View(typeof(TeamMenuWidgetListItem), typeof(BoxCollider));
		for (int i = 0; i < 6; i++) team.Link("Unit" + i + "/Icon", "[Gadget]UnitIcon", "ReceiveLinkPrefab", awake: true, number: i)
			.Link("Helper" + i, "CmnHelperIcon", "ReceiveLinkPrefab_HelperIcon", awake: true).Link("Blank" + i, "CmnBlankIcon", "ReceiveLinkPrefab_BlankIcon", awake: true);
		Prefab("TeamMenuWidgetListItem", team);
		Prefab("CmnHelperIcon", new View(typeof(UISprite)));
		Prefab("CmnBlankIcon", new View(typeof(UISprite)));
		// the sub tutorial a page's caption plays on the front panel
		Prefab("Prefabs/Common/Tutorial/TutorialSub", new View(typeof(SubTutorialManager)).Asset("m_Adapter.m_Prefab", "SubTutorialListItem")
			.Link("CloseButton", "CmnButtonClose", "ReceiveLinkPrefab", awake: true));
		Prefab("SubTutorialListItem", new View(typeof(SubTutorialListItem)));
		View menu = new View(typeof(MenuWidget));
		for (int i = 0; i < 9; i++) menu.Link("Button" + i, "MenuButton", "CreateLinkPrefab", awake: true, number: i);
		for (int i = 0; i < 2; i++) menu.Link("Banner" + i, "MenuBanner", "CreateLinkBannerPrefab", awake: true, number: i);
		Prefab("Prefabs/Common/[Widget]HomeMenuLarge", menu.Link("LobiButton", "LobiButton", "CreateLinkLobiPrefab", awake: true)
			.Link("LobiOfficialButton", "LobiOfficialButton", "CreateLinkLobiPrefab", awake: true));
		Prefab("MenuButton", new View(typeof(BoxCollider)).Child("Item", typeof(UISprite)).Child("Item/Label", typeof(CMNUILabel)).Child("Badge", typeof(Badge)));
		Prefab("MenuBanner", new View(typeof(DWLoadTexture)));
		Prefab("LobiButton", new View(typeof(CMNUILabel)));
		Prefab("LobiOfficialButton", new View(typeof(CMNUILabel), typeof(Animation)));
	}

	/// <summary>A prefab that the code loads by its path (or by its last part).</summary>
	static void Prefab(string path, View view) { EngineLoop.RegisterPrefab(path, view); }

	/// <summary>
	/// The widgets a page shows: the caption with its back button (naming the page's sub tutorial), and the user info,
	/// bottom menu and team drawer as given.
	/// </summary>
	static WidgetEngine.Config Widgets(bool userInfo = true, bool menu = true, bool teamDrawer = false, SubTutorialManager.EType tutorial = SubTutorialManager.EType.None)
	{
		return new WidgetEngine.Config(true, false, userInfo, menu, false, teamDrawer, tutorial);
	}

	/// <summary>The list adapter of that field shows a page of so many columns and rows.</summary>
	static View Grid(this View v, string adapter, int columns, int rows)
	{
		return v.Value(adapter + ".m_ItemColumnCount", columns).Value(adapter + ".m_ItemRowCount", rows);
	}

	/// <summary>A dialog's second message: a label with its collider in the scroll view the dialog stretches to fit it.</summary>
	static View Message2(this View v)
	{
		return v.Child("ScrollView", typeof(UIPanel), typeof(CMNUIScrollView)).Ref("m_ScrollView", "ScrollView")
			.Child("ScrollView/Message2", typeof(CMNUILabel), typeof(BoxCollider)).Ref("m_LabelMessage2", "ScrollView/Message2");
	}

	/// <summary>A page or dialog: its controller on a root with its own UIPanel.</summary>
	static View Page(Type controller, params Type[] more)
	{
		View v = new View(controller).Child("", typeof(UIPanel));
		foreach (Type t in more) v.Child("", t);
		return v;
	}
}
