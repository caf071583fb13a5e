/*
 * Registers the home scene's views: the home top with its banner list and captain button, the
 * mission list with its tabs and condition dialog, the present box, and the login stamp popup with
 * its dialogs. It also registers the reward gadget, tab button and pagination parts, which screens
 * elsewhere link to by prefab name. Each view is built by chained calls on a View and stored with
 * Prefab.
 */
using System;
using UnityEngine;

// The views table: home (top, missions, present box, login stamps) and its shared parts.
public static partial class Views
{
	static partial void RegisterHome()
	{
		// HomeTopController turns the home character on the 3D camera's unit base
		Of(SceneName.Home).Child("3D Camera", typeof(Camera), typeof(CmnMenuCamera3D)).Child("3D Camera/UnitBase", typeof(UnitBase))
			.Screens("HomeTop", "HomeMissionList", "MailBox", "HomeStamp", "[Dialog]StampReward", "[Dialog]StampUnitDetail",
				"[Dialog]MissionAchievementCondition", "CmnOptionMenu", "[ClubHouse]UnitCatalog", "CmnUnitDetail");
		// Unlike the other screens, this widget config is built directly with the constructor
		// instead of through Widgets.
		Prefab("HomeTop", Page(typeof(HomeTopController)).Value("m_WidgetConfig", new WidgetEngine.Config(false, true, true, true, true, true, SubTutorialManager.EType.None))
			.Asset("m_Adapter.m_Prefab", "CmnBannerListItem").Link("ChangeCaptain", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ChangeCaptain"));
		// DWLoadTexture sits on Banner, and its m_uiTextures points at the UITexture on
		// Banner/Texture. The path:field form addresses a field on the component at that child
		// path.
		Prefab("CmnBannerListItem", new View(typeof(CmnBannerListItem)).Child("Banner", typeof(DWLoadTexture)).Child("Banner/Texture", typeof(UITexture)).Ref("m_BannerTex", "Banner")
			.Ref("Banner:m_uiTextures", "Banner/Texture"));
		// missions: four tabs (daily, in progress, to receive, finished), the daily/achievement switch and the condition dialog
		View missions = Page(typeof(HomeMissionController)).Value("m_WidgetConfig", Widgets(tutorial: SubTutorialManager.EType.Achievement))
			.Asset("m_MissionAdapter.m_Prefab", "HomeMissionListItem").Grid("m_MissionAdapter", 1, 4).Link("CloseButton", "CmnButtonClose", "CreateLinkPrefab", awake: true)
			.Link("DailyButton", "HomeMissionKindButton", "CreateDailyLinkPrefab", awake: true)
			.Link("AchievementButton", "HomeMissionKindButton", "CreateAchievementLinkPrefab", awake: true);
		// Tabs are numbered 1 to 4 in the order daily, in progress, to receive, finished.
		for (int i = 1; i <= 4; i++) missions.Link("Tab" + i, "CmnTabButton", "ReceiveLinkPrefab", awake: true, number: i);
		Prefab("HomeMissionList", missions);
		Prefab("HomeMissionListItem", new View(typeof(HomeMissionListItem)).Link("Reward", "CmnRewardGadget", "CreateLinkPrefab", awake: true));
		// One prefab serves both kind buttons; the two links that use it differ only in the method
		// they name.
		Prefab("HomeMissionKindButton", new View(typeof(BoxCollider)).Child("Select"));
		Prefab("[Dialog]MissionAchievementCondition", Page(typeof(HomeMissionDialogController)).Asset("m_Adapter.m_Prefab", "HomeMissionDialogListItem")
			.Link("CloseButton", "CmnButtonClose", "CreateLinkPrefab", awake: true));
		Prefab("HomeMissionDialogListItem", new View(typeof(HomeMissionDialogListItem)).Link("Reward", "CmnRewardGadget", "CreateRewardLinkPrefab", awake: true));
		// present box
		Prefab("MailBox", Page(typeof(MailBoxController)).Value("m_WidgetConfig", Widgets(tutorial: SubTutorialManager.EType.GiftBox))
			.Asset("m_Adapter.m_Prefab", "HomePresentBoxItem").Grid("m_Adapter", 1, 4).Child("m_ObjAll", typeof(UIButton)).Ref("m_ObjAll", "m_ObjAll")
			.Link("CmnPagination", "CmnPagination", "ReceiveLinkPrefab", awake: true));
		Prefab("HomePresentBoxItem", new View(typeof(HomePresentBoxItem)).Link("Reward", "CmnRewardGadget", "CreateRewardLinkPrefab", awake: true));
		// login stamps: the popup, its reward dialog and the unit status popup
		Prefab("HomeStamp", Page(typeof(HomeStampController)).Asset("m_Adapter.m_Prefab", "HomeStampItem")
			.Link("CloseButton", "CmnButtonClose", "CreateLinkPrefab", awake: true));
		Prefab("HomeStampItem", new View(typeof(HomeStampItem)).Link("Reward", "CmnRewardGadget", "CreateRewardLinkPrefab", awake: true));
		Prefab("[Dialog]StampReward", Page(typeof(HomeStampRewardDialog)).Link("CloseButton", "CmnButtonClose", "CreateLinkPrefab", awake: true)
			.Link("Reward", "CmnRewardGadget", "CreateRewardLinkPrefab", awake: true));
		// The dotted name sets a field on the nested m_Unit, giving this popup's unit the Stamp
		// behaviour.
		Prefab("[Dialog]StampUnitDetail", Page(typeof(HomeStampUnitDetailController)).Value("m_Unit.m_Behavior", UnitGadget.Behavior.Stamp));
		// the option dialog (home and the other menu)
		Prefab("CmnOptionMenu", Page(typeof(OptionMenuDialogController)));
		// parts
		Prefab("CmnRewardGadget", new View(typeof(RewardGadget)).Value("m_UnitGadget.m_Behavior", UnitGadget.Behavior.RewardIcon));
		Prefab("CmnTabButton", new View(typeof(TabButton), typeof(UIToggle), typeof(BoxCollider)));
		Prefab("CmnPagination", new View(typeof(CmnPagination)));
	}
}
