using System;
using UnityEngine;

// The views table: the colosseum (top, free/rating/money match and its result, soul and league events, friend
// match, battle log) and the friend scene (friend lists, search, requests, helpers).
public static partial class Views
{
	static partial void RegisterColosseum()
	{
		Of(SceneName.Colosseum).Screens("ColosseumTop", "ColosseumFreeMatch", "RatingMatch", "MoneyMatch", "ResultMoneyMatch", "FriendTop",
			"BattleLog", "BattleLogDetail", "SoulEvent", "SoulEventDifficultySelect", "TicketList", "League", "LeagueEnemySelect", "HelperList",
			"CmnLobiOptionMenu", "CmnMatching", "CmnTeamEdit", "[ClubHouse]UnitCatalog", "CmnUnitDetail", "CmnEnemyInfo",
			"[Dialog]RuleCheck", "[Dialog]FriendUnitChangeConfirm");
		Of(SceneName.Friend).Screens("FriendTop", "HelperList", "CmnMatching", "CmnTeamEdit", "[ClubHouse]UnitCatalog", "CmnUnitDetail",
			"[Dialog]FriendUnitChangeConfirm");

		// top: the banner carousel, one banner a menu type (its number)
		View top = Page(typeof(ColosseumTopController)).Value("m_WidgetConfig", Widgets(teamDrawer: true, tutorial: SubTutorialManager.EType.ColosseumTop)).Child("MenuList", typeof(ColosseumTopMenuList)).Ref("m_MenuListController", "MenuList");
		for (int i = 0; i < 5; i++) top.Link("MenuList/Menu" + i, "ColosseumTopMenuItem", "ReceiveLinkPrefabMenuItem", "MenuList", true, number: i);
		Prefab("ColosseumTop", top);
		Prefab("ColosseumTopMenuItem", new View(typeof(ColosseumTopMenuItem), typeof(UIPanel), typeof(BoxCollider))
			.None("m_SprMaskBody").None("m_SprMaskNow").None("m_SprMaskSeal").Value("m_MaskShader", Shader.Find("Unlit/Transparent Colored")));

		// free match: the list of matches and one contents panel a mode
		View free = Page(typeof(ColosseumFreeMatchController)).Value("m_WidgetConfig", Widgets(teamDrawer: true)).List("m_Adapter", "ColosseumListItem")
			.Link("BattleLogBtn", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "BattleLogBtn");
		foreach (AppDefine.EColosseumMode mode in new[] { AppDefine.EColosseumMode.Rating, AppDefine.EColosseumMode.Free, AppDefine.EColosseumMode.Event }) {
			string c = mode.ToString();
			free.Child(c, typeof(ColosseumContents)).Ref("m_Contents" + c, c).Value(c + ":m_Mode", mode);
			foreach (string b in new[] { "BtnRegulation", "BtnReward", "BtnDecide", "BtnMovieOption" }) free.Link(c + "/" + b, "CmnButtonDecide", "ReceiveLinkPrefab", c, true, b);
			free.Link(c + "/RankIcon", "[Gadget]RankIcon", "ReceiveLinkPrefab", c, true, "RankIcon").Link(c + "/Reward", "CmnRewardGadget", "ReceiveLinkPrefab", c, true);
		}
		Prefab("ColosseumFreeMatch", free);
		Prefab("ColosseumListItem", new View(typeof(ColosseumFreeMatchListItem), typeof(BoxCollider)));

		// rating match: its buttons by name; the rank icon comes last (each other part resets the icon)
		View rating = Page(typeof(ColosseumRatingMatchContoroller)).Value("m_WidgetConfig", Widgets(teamDrawer: true, tutorial: SubTutorialManager.EType.RatingMatch));
		foreach (string b in new[] { "LogButton", "RankingButton", "RewardButton", "OKButton", "RegulationButton" }) rating.Link(b, "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: b);
		Prefab("RatingMatch", rating.Link("Period", "CmnPeriod", "ReceiveLinkPrefab", awake: true, rename: "Period").Link("Reward", "CmnRewardGadget", "ReceiveLinkPrefab", awake: true, rename: "Reward")
			.Link("RankIcon", "[Gadget]RankIcon", "ReceiveLinkPrefab", awake: true, rename: "RankIcon"));

		// money match: the list, the selected match's info with its three buttons; the result after a closed match
		View money = Page(typeof(ColosseumMoneyMatchController)).Value("m_WidgetConfig", Widgets(teamDrawer: true, tutorial: SubTutorialManager.EType.MoneyMatch)).List("m_Adapter", "MoneyMatchListItem")
			.Child("Info", typeof(MoneyMatchInfo)).Ref("m_MoneyMatchInfo", "Info");
		foreach (string b in new[] { "BtnChallenge", "BtnHold", "BtnEndNow" }) money.Link("Info/" + b, "CmnButtonDecide", "ReceiveLinkPrefab", "Info", true, b);
		Prefab("MoneyMatch", money);
		Prefab("MoneyMatchListItem", new View(typeof(MoneyMatchListItem), typeof(BoxCollider)));
		View result = Page(typeof(ColosseumMoneyMatchResult)).Value("m_WidgetConfig", Widgets(false, false)).Child("Grid", typeof(CMNUIGrid)).Ref("m_UiGrid", "Grid")
			.Link("Button1", "CmnButtonDecide", "ReceiveLinkPrefabButton", awake: true, rename: "Button1")
			.Link("Button2", "CmnButtonDecide", "ReceiveLinkPrefabButton", awake: true, rename: "Button2");
		for (int i = 0; i < 5; i++) result.Link("Grid/Icon" + i, "ResultMoneyMatchIcon", "ReceiveLinkPrefabIconAnimation", "", true, number: i);
		Prefab("ResultMoneyMatch", result);
		Prefab("ResultMoneyMatchIcon", new View(typeof(Animation)).Clips("", "ResultMoneyMatchCountWin", "ResultMoneyMatchCountLose"));

		// battle log and its detail
		Prefab("BattleLog", Page(typeof(BattleLogController)).Value("m_WidgetConfig", Widgets(teamDrawer: false)).List("m_Adapter", "BattleLogItem"));
		Prefab("BattleLogItem", new View(typeof(BattleLogItem), typeof(BoxCollider)));
		Prefab("BattleLogDetail", Page(typeof(BattleLogDetail)).Value("m_WidgetConfig", Widgets(teamDrawer: false)).List("m_AdapterOwn", "ClubHouseListUnit", "Own", 6).List("m_AdapterEnemy", "ClubHouseListUnit", "Enemy", 6)
			.Link("ViewChange", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ViewChange"));

		// soul event: top (ticket count choice, period, next reward), difficulty choice, ticket shop
		View soul = Event(Page(typeof(ColosseumSoulEventController)));
		for (int i = 1; i <= 3; i++) soul.Child("Ticket" + i, typeof(ColosseumSoulEventTicketNumItem)).Link("Ticket" + i + "/Toggle", "CmnRadioButton", "NotifyCreateLinkPrefab", "Ticket" + i, true, number: i);
		Prefab("SoulEvent", soul);
		Prefab("CmnRadioButton", new View(typeof(UIToggle), typeof(BoxCollider)));
		View select = Page(typeof(ColosseumSoulEventRivalSelectController)).Value("m_WidgetConfig", Widgets(teamDrawer: true));
		for (int i = 1; i <= 3; i++) select.Link("Difficulty" + i, "SoulEventDifficultyDetail", "NotifyCreateLinkPrefab", awake: true, number: i);
		Prefab("SoulEventDifficultySelect", select);
		Prefab("SoulEventDifficultyDetail", new View(typeof(ColosseumSoulEventRivalSelectItem)).Child("Icon", typeof(UISprite)).Ref("m_IconSprite", "Icon")
			.Value("Icon:mSpriteName", "icon_condition_01").Link("Button", "CmnButtonDecide", "NotifyCreateLinkPrefab", awake: true));
		Prefab("TicketList", Page(typeof(ColosseumSoulEventTicketListController)).Value("m_WidgetConfig", Widgets(teamDrawer: false)).List("m_Adapter", "[ListItem]Goods"));

		// league event: top (rank status, period, next reward) and the rivals (numbered from 1)
		Prefab("League", Event(Page(typeof(ColosseumLeagueEventController))));
		View league = Page(typeof(ColosseumLeagueEventRivalSelectController)).Value("m_WidgetConfig", Widgets(teamDrawer: true));
		for (int i = 1; i <= 5; i++) league.Link("Rival" + i, "LeagueEnemyDetail", "NotifyCreateLinkPrefab", awake: true, number: i);
		Prefab("LeagueEnemySelect", league);
		Prefab("LeagueEnemyDetail", new View(typeof(ColosseumLeagueEventRivalSelectItem)).Link("Button", "CmnButtonDecide", "NotifyCreateLinkPrefab", awake: true)
			.Link("UnitIcon", "[Gadget]UnitIcon", "NotifyCreateLinkPrefab", awake: true));

		// the helper (a friend's captain) choice and the movie option dialog, shared with other scenes
		Prefab("HelperList", Page(typeof(HelperListController)).Value("m_WidgetConfig", Widgets(teamDrawer: false, tutorial: SubTutorialManager.EType.HelperInfo)).List("m_Adapter", "FriendListItem"));
		Prefab("CmnLobiOptionMenu", Page(typeof(LobiOptionMenuDialogController)));

		// friend lists (friends, requests, search, friend match): tabs numbered by EFriendMode, buttons by name
		View friends = Page(typeof(FriendListController)).Value("m_WidgetConfig", Widgets(teamDrawer: false, tutorial: SubTutorialManager.EType.FriendTop)).Child("Search/Input").Ref("m_ObjSearchInput", "Search/Input")
			.Child("Search/Input/Field", typeof(UIInput), typeof(BoxCollider)).Ref("m_Input", "Search/Input/Field").Child("Search/Result").Ref("m_ObjSearchResult", "Search/Result");
		foreach (string t in new[] { "Friend", "Request", "VsMatch", "Search/Result" }) {
			string name = t == "Search/Result" ? "Search" : t;
			friends.Ref("m_Obj" + name, name).List("m_Adapter" + name, "FriendListItem", t + "/ScrollView");
		}
		foreach (string b in new[] { "AllDenialButton", "AllCheerButton", "BackButton", "ButtonSearch", "BattleLogBtn" }) friends.Link(b, "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: b);
		for (int i = 1; i <= 4; i++) friends.Link("Tab" + i, "CmnTabButton", "ReceiveLinkPrefab", awake: true, number: i);
		Prefab("FriendTop", friends);
		Prefab("FriendListItem", new View(typeof(FriendListItem), typeof(BoxCollider)).Link("ButtonYes", "CmnButtonYes", "ReceiveLinkPrefab", awake: true, rename: "ButtonYes")
			.Link("ButtonNo", "CmnButtonNo", "ReceiveLinkPrefab", awake: true, rename: "ButtonNo").Link("UnitIcon", "[Gadget]UnitIcon", "ReceiveLinkPrefab", awake: true));
	}

	/// <summary>A list: its adapter in a clipped scroll view at the path, making items of that prefab, so many rows a page.</summary>
	static View List(this View v, string adapter, string item, string path = "ScrollView", int rows = 4)
	{
		return v.Child(path, typeof(UIPanel), typeof(CMNUIScrollView)).Value(path + ":mClipping", UIDrawCall.Clipping.SoftClip)
			.Child(path + "/List", typeof(ListItemAdapter)).Ref(adapter, path + "/List").Asset(adapter + ".m_Prefab", item).Grid(adapter, 1, rows);
	}

	/// <summary>An event top: the period part and the next reward with its item.</summary>
	static View Event(View v)
	{
		return v.Value("m_WidgetConfig", Widgets(teamDrawer: true)).Link("Period", "CmnPeriod", "NotifyCreatePeriodLinkPrefab", awake: true).Child("NextReward", typeof(ColosseumNextRewardInfo)).Ref("m_NextReward", "NextReward")
			.Link("NextReward/Item", "CmnRewardGadget", "NotifyCreateLinkPrefab", "NextReward", true);
	}
}
