using System;
using UnityEngine;

// The views table: the other menu (menu list, user data menu, its dialogs) and the SNS dialog.
public static partial class Views
{
	static partial void RegisterEtcMenu()
	{
		Of(SceneName.EtcMenu).Screens("VariousMenu", "[Various]UserDateMenu", "CmnVIPMerit", "CmnOptionMenu", "CmnLobiOptionMenu",
			"CmnTransferCodePublishWindow", "[Dialog]UserDateCrystalContents", "[Dialog]SerialCodeInput");
		// the menu's nine buttons (VariousMenuController.EMenu: help ... community) and the user data menu's three (VIP, backup, crystals)
		View menu = Page(typeof(VariousMenuController)).Value("m_WidgetConfig", Widgets());
		for (int i = 0; i < 9; i++) menu.Link("Button" + i, "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, number: i);
		Prefab("VariousMenu", menu);
		View user = Page(typeof(UserDataMenuContoroller)).Value("m_WidgetConfig", Widgets());
		for (int i = 0; i < 3; i++) user.Link("Button" + i, "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, number: i);
		Prefab("[Various]UserDateMenu", user);
		Prefab("[Dialog]UserDateCrystalContents", Page(typeof(CrystalContentsController)).Link("CloseButton", "CmnButtonClose", "ReceiveLinkPrefab", awake: true));
		Prefab("[Dialog]SerialCodeInput", Page(typeof(HomeSerialCodeInputDialog)).Link("UseButton", "CmnButtonDecide", "CreateLinkPrefab", awake: true));
		// the screenshot dialog the gacha result opens; its buttons save the capture
		Prefab("[Dialog]SNS", Page(typeof(SNSDialog), typeof(SnsManager)).Value("m_WidgetConfig", Widgets()));
	}
}
