/*
 * Fills in the title and start-up scenes and the title screens' prefabs; Register calls it before
 * the other parts. Of only looks a scene up, so both scenes must already be registered through
 * Scene, or the dictionary lookup throws.
 */
using System;
using UnityEngine;

// The views table: title and start-up.
public static partial class Views
{
	static partial void RegisterTitle()
	{
		Of(SceneName.Title).Screens("TitleTop", "TitleNotice", "CmnTitleMaintenanceWindow", "CmnTransferCodeInputWindow", "CmnTransferCodePublishWindow");
		Of(SceneName.Startup).Child("NoticeManager", typeof(NoticeManager));
		// Each button is made on wake from CmnButtonDecide, renamed to its own path name, and
		// handed to the root's ReceiveLinkPrefab.
		Prefab("TitleTop", Page(typeof(TitleTopController)).Link("ButtonReDownload", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonReDownload")
			.Link("ButtonTransfer", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonTransfer")
			.Link("ButtonCS", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonCS"));
		Prefab("TitleNotice", Page(typeof(TitleNoticeContoroller)));
		Prefab("CmnTitleMaintenanceWindow", Page(typeof(TitleMaintenanceDialog)));
		Prefab("CmnTransferCodeInputWindow", Page(typeof(TransferCodeInputController)).Child("ButtonYes", typeof(UIButton), typeof(BoxCollider)).Ref("m_YesButtonObj", "ButtonYes"));
		Prefab("CmnTransferCodePublishWindow", Page(typeof(TransferCodePublishController)).Link("ButtonClose", "CmnButtonClose", "CreateLinkPrefab", awake: true, rename: "ButtonClose")
			.Link("ButtonCopy", "CmnButtonDecide", "CreateLinkPrefab", awake: true, rename: "ButtonCopy"));
	}
}
