/*
 * Registers the single mode scene's views. Through RegisterResult and RegisterTutorial, called at
 * its end, it also registers the result scene's screens and the tutorial system prefabs. The area
 * top pairs with two 3D world prefabs built in a loop, each with eight areas numbered across both
 * worlds, plus one area prefab per area and kind. The stage select holds a normal and an event
 * detail panel of the same shape, each with six unit gadgets. The rule check, enemy info and
 * result screens reuse CmnUnitGadget, MissionTab and the stage reward item registered here.
 */
using System;
using UnityEngine;

// The views table: single mode (area, stage select, story, matching), the result, the tutorial and the story.
public static partial class Views
{
	static partial void RegisterSingleMode()
	{
		// The aim camera's cameraTransform is set to the camera object itself, and its target
		// field is marked None.
		Of(SceneName.SingleMode).Child("3D Camera", typeof(Camera), typeof(DWAimCamera)).Ref("3D Camera:cameraTransform", "3D Camera").None("3D Camera:target")
			.Screens("SingleModeAreaTop", "SingleModeStageTop", "SingleModeStory", "CmnMatching", "CmnTeamEdit", "[ClubHouse]UnitCatalog", "CmnUnitDetail",
				"[Dialog]RuleCheck", "[Dialog]FriendUnitChangeConfirm", "CmnLobiOptionMenu", "CmnEnemyInfo", "[Dialog]StageMissionDetail");
		// the world (area select) and its 3D map
		Prefab("SingleModeAreaTop", Page(typeof(SingleModeAreaController)).Value("m_WidgetConfig", Widgets(menu: false, teamDrawer: true, tutorial: SubTutorialManager.EType.SingleModeTop)).Asset("m_Adapter.m_Prefab", "CmnBannerListItem").Asset("m_AdapterMapChange.m_Prefab", "SingleModeMapNameList").Grid("m_AdapterMapChange", 1, 4)
			.Link("WorldChangeButton", "WorldChangeButton", "ReceiveLinkPrefab", awake: true).Link("MapChangeButton", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "MapChangeButton"));
		Prefab("WorldChangeButton", new View(typeof(SingleModeWorldChangeButton), typeof(BoxCollider), typeof(UIEventTrigger)));
		Prefab("SingleModeMapNameList", new View(typeof(SingleModeMapNameList), typeof(BoxCollider)));
		// Two worlds of eight areas each; area numbers continue from one world into the next.
		for (int map = 1; map <= 2; map++) {
			View world = new View(typeof(Animation));
			for (int i = 1; i <= 8; i++) {
				// For map 1 and i 1 this gives 01. For map 2 and i 3 it gives 1*8+3 = 11, so
				// World02 holds areas 09 to 16.
				string area = ((map - 1) * 8 + i).ToString("00");
				// Each area adds an aim camera point and an area root to the world view.
				world.Child("Camera_Aim_root/Camera_Aim_Area" + area).Child("Area_root/Area" + area);
				// Two prefabs per area, e.g. Prefabs/World/World02/Area/ExtraPlanetArea11, which
				// makes 32 area prefabs over both worlds.
				foreach (string kind in new[] { "PlanetArea", "ExtraPlanetArea" })
					Prefab("Prefabs/World/World" + map.ToString("00") + "/Area/" + kind + area, new View(typeof(SingleMode3DAreaObject), typeof(Animator), typeof(BoxCollider)).Child("Label"));
			}
			// The world prefab path repeats the two-digit number, e.g.
			// Prefabs/World/World01/World01.
			Prefab("Prefabs/World/World" + map.ToString("00") + "/World" + map.ToString("00"), world);
		}
		Prefab("Prefabs/SingleMode/Line", new View(typeof(SingleMode3DAreaObject), typeof(Animator)));
		Prefab("Prefabs/SingleMode/SingleModeAreaStatus", new View(typeof(SingleModeAreaNewComplate)));
		// the stage select
		View stage = Page(typeof(SingleModeStageSelectController)).Value("m_WidgetConfig", Widgets(menu: false, teamDrawer: true, tutorial: SubTutorialManager.EType.None)).Asset("m_Adapter.m_Prefab", "SingleModeStageSelectItem").Grid("m_Adapter", 1, 4)
			.Child("Cost", typeof(CMNUILabel)).Ref("m_ObjCost", "Cost");
		// Three decide buttons, each renamed to its own name. BtnReward below uses
		// RewardLinkPrefab instead.
		foreach (string b in new[] { "BtnDecide", "BtnRule", "BtnStory" }) stage.Link(b, "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: b);
		stage.Link("Term", "CmnPeriod", "ReceiveLinkPrefab", awake: true, rename: "Term").Link("BtnReward", "CmnButtonDecide", "RewardLinkPrefab", awake: true, rename: "BtnReward");
		// Three mission tabs numbered 0 to 2, the same count as each stage item's m_TabMission
		// slots.
		for (int i = 0; i < 3; i++) stage.Link("MissionTab" + i, "MissionTab", "ReceiveLinkPrefab", awake: true, number: i);
		foreach (string d in new[] { "DetailNormal", "DetailEvent" }) {
			// DetailNormal and DetailEvent are built alike and referenced as m_ plus their names.
			// In each panel BtnLeft is number 0 and BtnRight number 1, so a change to one panel's
			// parts here applies to both.
			stage.Child(d, typeof(SingleModeStageSelectDetail)).Ref("m_" + d, d)
				.Link(d + "/BtnLeft", "CmnButtonDecide", "NotifyCreateLinkPrefab", d, awake: true, number: 0)
				.Link(d + "/BtnRight", "CmnButtonDecide", "NotifyCreateLinkPrefab", d, awake: true, number: 1)
				.Link(d + "/EmblemTexture", "EmblemTexture", "NotifyCreateLinkPrefab", d, awake: true);
			// Six unit gadgets per detail panel, Unit0 to Unit5, the same count as the rule check
			// and enemy info dialogs.
			for (int i = 0; i < 6; i++) stage.Link(d + "/Unit" + i, "CmnUnitGadget", "ReceiveLinkPrefab", d, awake: true, number: i);
		}
		Prefab("SingleModeStageTop", stage);
		// m_TabMission is first marked None, then given a three-slot TabButton array, matching the
		// three MissionTab links added next.
		View item = new View(typeof(SingleModeStageSelectItem), typeof(BoxCollider)).None("m_TabMission").Value("m_TabMission", new TabButton[3]);
		for (int i = 0; i < 3; i++) item.Link("MissionTab" + i, "MissionTab", "ReceiveLinkPrefab", awake: true, number: i);
		Prefab("SingleModeStageSelectItem", item);
		Prefab("MissionTab", new View(typeof(TabButton), typeof(UIToggle)));
		Prefab("CmnPeriod", new View(typeof(CmnPeriod)));
		Prefab("EmblemTexture", new View(typeof(UITexture), typeof(DWLoadTexture)));
		// These unit gadgets use the Icon behaviour. The stage details, rule check, enemy info,
		// result exp and result friend screens all link this same prefab.
		Prefab("CmnUnitGadget", new View(typeof(UnitGadget), typeof(BoxCollider)).Value("m_Behavior", UnitGadget.Behavior.Icon));
		// the stage's dialogs
		View rule = Page(typeof(CmnRegulationViolation)).Link("BtnClose", "CmnButtonClose", "ReceiveLinkPrefab", awake: true, rename: "BtnClose");
		// Each unit slot has a helper mark with the same number, received by
		// ReceiveLinkPrefab_Helper rather than the units' method.
		for (int i = 0; i < 6; i++) rule.Link("Unit" + i, "CmnUnitGadget", "ReceiveLinkPrefab", awake: true, number: i).Link("Helper" + i, "HelperMark", "ReceiveLinkPrefab_Helper", awake: true, number: i);
		Prefab("[Dialog]RuleCheck", rule);
		Prefab("HelperMark", new View(typeof(UISprite)));
		Prefab("[Dialog]FriendUnitChangeConfirm", Page(typeof(CaptainConfirmDialog)));
		View enemy = Page(typeof(SingleModeEnemyController)).Link("BtnClose", "CmnButtonClose", "CloseLinkPrefab", awake: true);
		// Enemy units use EnemyLinkPrefab, not the ReceiveLinkPrefab of the other unit rows.
		for (int i = 0; i < 6; i++) enemy.Link("Unit" + i, "CmnUnitGadget", "EnemyLinkPrefab", awake: true, number: i);
		Prefab("CmnEnemyInfo", enemy);
		View mission = Page(typeof(SingleModeStageMissionController)).Asset("m_Adapter.m_Prefab", "SingleModeStageSelectReward")
			.Link("CloseBtn", "CmnButtonClose", "ReceiveLinkPrefab", awake: true, rename: "CloseBtn");
		// Missions here are numbered 1 to 3, while ResultStageMission's items are numbered 0 to 2.
		for (int i = 1; i <= 3; i++) mission.Link("Mission" + i, "StageMissionItem", "ReceiveLinkPrefab", awake: true, number: i);
		Prefab("[Dialog]StageMissionDetail", mission);
		Prefab("StageMissionItem", new View(typeof(SingleModeStageMissionItem)).Link("MissionTab", "MissionTab", "ReceiveLinkPrefab", awake: true));
		// This reward item is also the adapter prefab of ResultDropItem and ResultReward.
		Prefab("SingleModeStageSelectReward", new View(typeof(SingleModeStageSelectReward)).Link("Icon", "CmnRewardGadget", "CreateItemRewardIcon", awake: true));
		// the story and the matching
		Prefab("SingleModeStory", Page(typeof(StoryController)));
		Prefab("Prefabs/Common/Story/StoryManager", new View(typeof(StoryManager)).Link("BtnSkip", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "BtnSkip"));
		Prefab("Prefabs/Common/Story/StoryMesWindow", new View(typeof(StoryMessageWindow)));
		// The eight VS clips sit on the VS child, which is also referenced as m_ObjVS.
		Prefab("CmnMatching", Page(typeof(MatchingController)).Child("VS").Clips("VS", "VSStart", "VSEntry", "VSInfo", "VSSides", "VSComment", "VSMatching", "VSWipeOut")
			.Ref("m_ObjVS", "VS").Link("CancelButton", "CmnButtonNo", "ReceiveLinkPrefab", awake: true, rename: "CancelButton"));
		// The result scene and the tutorial are registered from here, after the single mode views.
		RegisterResult();
		RegisterTutorial();
	}

	/// <summary>The result scene and its screens (the money match result too; the training result is in Views.ClubHouse.cs).</summary>
	static void RegisterResult()
	{
		// NewUnitProduction and [Dialog]StageMissionDetail are listed here as well as in the gacha
		// or single mode scene; each is registered with Prefab only once.
		Of(SceneName.Result).Screens("ResultExp", "ResultPoint", "ResultRank", "ResultStageMission", "ResultDropItem", "NewUnitProduction", "ResultScore",
			"ResultEventPoint", "ResultSoul", "ResultReward", "[Dialog]ResultRewardSpecial", "ResultFriend", "[Dialog]StageMissionDetail");
		View exp = Page(typeof(ResultExpController)).Child("Screen", typeof(BoxCollider)).Ref("m_objScreen", "Screen");
		for (int i = 0; i < 6; i++) exp.Link("Unit" + i, "ResultExpItem", "ReceiveLinkPrefab", awake: true, number: i);
		// Each button gets its own receive method (ReceiveLinkPrefab_Return, _Home or _Next) and
		// is renamed BtnReturn, BtnHome or BtnNext.
		foreach (string b in new[] { "Return", "Home", "Next" }) exp.Link("Btn" + b, "CmnButtonDecide", "ReceiveLinkPrefab_" + b, awake: true, rename: "Btn" + b);
		Prefab("ResultExp", exp);
		// Five condition sprite names, condition1 to condition5, in that order.
		Prefab("ResultExpItem", new View(typeof(ResultExpItem)).Value("m_ConditionSpriteName", new[] { "condition1", "condition2", "condition3", "condition4", "condition5" })
			.Link("UnitIcon", "CmnUnitGadget", "ReceiveLinkPrefab", awake: true));
		Prefab("ResultPoint", Page(typeof(ResultPointController)));
		// m_AnimRankName repeats the two clip names on AnimRank. The RankIcon linked here is the
		// texture prefab registered just below, not [Gadget]RankIcon.
		Prefab("ResultRank", Page(typeof(ResultRankController)).Child("AnimRank").Clips("AnimRank", "RankUp", "RankDown").Ref("m_AnimRank", "AnimRank")
			.Value("m_AnimRankName", new[] { "RankUp", "RankDown" }).Link("RankIcon", "RankIcon", "ReceiveLinkPrefab", awake: true)
			.Link("RankUP", "RankChange", "ReceiveLinkPrefab", awake: true, rename: "RankUP").Link("RankDown", "RankChange", "ReceiveLinkPrefab", awake: true, rename: "RankDown"));
		Prefab("RankIcon", new View(typeof(UITexture), typeof(DWLoadTexture)));
		Prefab("RankChange", new View(typeof(UISprite)));
		View mission = Page(typeof(ResultMissionContoroller)).Child("Screen", typeof(BoxCollider)).Ref("m_ObjScreen", "Screen")
			.Link("BtnDecide", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "BtnDecide").Link("BtnStory", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "BtnStory");
		for (int i = 0; i < 3; i++) mission.Link("Mission" + i, "ResultMissionItem", "ReceiveLinkPrefab", awake: true, number: i);
		Prefab("ResultStageMission", mission);
		// These two names must match the clips on ResultMissionTab below.
		Prefab("ResultMissionItem", new View(typeof(ResultMissionItem)).Value("m_AnimClearName", "MissionClear").Value("m_AnimClearedName", "MissionCleared")
			.Link("Tab", "ResultMissionTab", "ReceiveLinkPrefab", awake: true));
		Prefab("ResultMissionTab", new View(typeof(TabButton), typeof(UIToggle), typeof(BoxCollider)).Clips("", "MissionClear", "MissionCleared"));
		Prefab("ResultDropItem", Page(typeof(ResultDropRewardContoroller)).Asset("m_Adapter.m_Prefab", "SingleModeStageSelectReward"));
		// The clip names and m_AnimRarity are the same four strings in the same order, which the
		// gacha unit's m_ItemRarity also uses.
		Prefab("NewUnitProduction", Page(typeof(GachaNewUnitContoroller)).Child("Anim").Clips("Anim", "Rarity_N", "Rarity_R", "Rarity_SR", "Rarity_UR")
			.Ref("m_Anim", "Anim").Value("m_AnimRarity", new[] { "Rarity_N", "Rarity_R", "Rarity_SR", "Rarity_UR" }));
		Prefab("ResultReward", Page(typeof(ResultRewardController)).Asset("m_Adapter.m_Prefab", "SingleModeStageSelectReward")
			.Link("BtnReturn", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true));
		Prefab("[Dialog]ResultRewardSpecial", Page(typeof(ResultRewardDialog)).Link("BtnClose", "CmnButtonClose", "ReceiveLinkPrefab", awake: true));
		Prefab("ResultFriend", Page(typeof(ResultFriendController)).Child("AnimFriend").Clips("AnimFriend", "FriendIn").Ref("m_AnimationFriend", "AnimFriend")
			.Link("UnitIcon", "CmnUnitGadget", "ReceiveLinkPrefab", awake: true, rename: "UnitIcon").Link("ButtonCancel", "CmnButtonNo", "ReceiveLinkPrefab", awake: true, rename: "ButtonCancel")
			.Link("ButtonRequest", "CmnButtonYes", "ReceiveLinkPrefab", awake: true, rename: "ButtonRequest"));
		Prefab("ResultScore", Page(typeof(ResultEventScoreController)));
		// Controllers pair with screen names as written: ResultEventPoint gets
		// ResultEventSoulPointController, and ResultSoul gets ResultEventLeaguePointController.
		Prefab("ResultEventPoint", Page(typeof(ResultEventSoulPointController)));
		Prefab("ResultSoul", Page(typeof(ResultEventLeaguePointController)));
		// ResultMoneyMatch: the colosseum part's view
	}

	/// <summary>The tutorial's system prefab with its message window, arrows and click mask (the sub tutorial is in Views.cs).</summary>
	static void RegisterTutorial()
	{
		// The four asset paths name tutorial prefabs registered below. The ClickMask child fills
		// both the collider reference and the object reference.
		Prefab("Prefabs/Common/Tutorial/CmnTutorialSystem", new View(typeof(TutorialManager)).Asset("m_WindowPrefab", "Prefabs/Common/Tutorial/TutorialMessageWindow")
			.Asset("m_ArrowClickPrefab", "Prefabs/Common/Tutorial/TutorialArrowClick").Asset("m_ArrowExplainPrefab", "Prefabs/Common/Tutorial/TutorialArrowExplain")
			.Asset("m_ClickWaitPrefab", "Prefabs/Common/Tutorial/TutorialRectMask").Child("ClickMask", typeof(BoxCollider)).Ref("m_ClickMaskCollider", "ClickMask").Ref("m_ClickMaskObj", "ClickMask"));
		Prefab("Prefabs/Common/Tutorial/TutorialMessageWindow", new View(typeof(TutorialMessageWindow)));
		Prefab("Prefabs/Common/Tutorial/TutorialArrowClick", new View(typeof(UIPanel)).Child("Arrow", typeof(UISprite)));
		Prefab("Prefabs/Common/Tutorial/TutorialArrowExplain", new View(typeof(UISprite)).Child("Label", typeof(CMNUILabel)));
		// OutSide carries four box colliders on one object and is referenced as a whole by
		// m_OutSideHitCheckPrefab; InSide has one. The mask uses the shader found by the name
		// Mask.
		Prefab("Prefabs/Common/Tutorial/TutorialRectMask", new View(typeof(TutorialRectMask), typeof(UITexture)).Value("m_UseShader", Shader.Find("Mask"))
			.Child("OutSide", typeof(BoxCollider), typeof(BoxCollider), typeof(BoxCollider), typeof(BoxCollider)).Ref("m_OutSideHitCheckPrefab", "OutSide")
			.Child("InSide", typeof(BoxCollider)).Ref("m_InSideHitCheckPrefab", "InSide"));
		Prefab("Prefabs/Common/Tutorial/TutorialChar", new View(typeof(UITexture)));
	}
}
