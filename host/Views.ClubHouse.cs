/*
 * Declares the club house and training parts of the views table as builder chains on View. Each
 * chain names a prefab's components, its child objects, field references (Ref), field values
 * (Value), list-row prefabs (Asset) with their Grid sizes, and Links to other prefabs that are
 * made when the object wakes and handed to a receiver method. Prefab stores a finished chain under
 * a name. Scene entries (Of) name the windows their scene holds, and other chains reach prefabs by
 * those same names. Fields inside fields are set through dotted paths, such as
 * "m_Adapter.m_Prefab".
 */
using System;
using UnityEngine;

// The views table: club house (top, team edit and formation, unit catalog, detail and profile, mix, limit break,
// club profile, emblems, name and colour, picture book) and training (course list, boost, result).
public static partial class Views
{
	/// <summary>
	/// Fills the tables for both scenes in one pass. Training lists the club house's team edit,
	/// unit catalog and unit detail windows under the same names, so each of those is registered
	/// once below and a change to its entry reaches both scenes.
	/// </summary>
	static partial void RegisterClubHouse()
	{
		// the unit profile and the club's colour edit show their unit on the 3D camera's unit base
		Of(SceneName.ClubHouse).Child("3D Camera", typeof(Camera), typeof(CmnMenuCamera3D)).Child("3D Camera/UnitBase", typeof(UnitBase))
			.Screens("ClubHouseTop", "CmnTeamEdit", "[ClubHouse]UnitCatalog", "CmnUnitDetail", "[ClubHouse]UnitMix",
				"[ClubHouse]BreakLimitMix", "[ClubHouse]ItemCatalog", "[ClubHouse]ClubEdit", "[ClubHouse]EmblemEdit", "CmnVIPMerit",
				"[Dialog]ClubNameChange", "[Dialog]EmblemConfirm", "[Dialog]UnitSell");
		// These names must match the Prefab calls below exactly; three of them are the club
		// house's own windows.
		Of(SceneName.Training).Screens("[Training]Top", "CmnTeamEdit", "[ClubHouse]UnitCatalog", "CmnUnitDetail", "CmnBoostDialog", "ResultTraining");

		// parts
		Prefab("[Gadget]UnitIcon", new View(typeof(UnitGadget), typeof(BoxCollider)).Value("m_Behavior", UnitGadget.Behavior.Icon));
		// Same component and collider as [Gadget]UnitIcon, differing only in m_Behavior; the list
		// rows further down link this one as their UnitIcon.
		Prefab("[Gadget]UnitTeam", new View(typeof(UnitGadget), typeof(BoxCollider)).Value("m_Behavior", UnitGadget.Behavior.Team));	// a unit's row with its pages of values
		Prefab("CmnBadge", new View(typeof(Badge)).Child("Label", typeof(UILabel)));
		Prefab("CmnButtonEdit", new View(typeof(UIButton), typeof(BoxCollider)).Child("Label", typeof(CMNUILabel)));
		Prefab("CmnInfoUnitNum", new View(typeof(CmnInfoUnitNum)));
		Prefab("[Button]ClubHouseMenu", new View(typeof(MenuButton), typeof(UIEventTrigger), typeof(BoxCollider)));
		Prefab("Prefabs/Common/CmnSort", Page(typeof(CmnSortController)));

		// club house top: its menu buttons and the new unit badge
		View top = Page(typeof(ClubHouseTopController)).Value("m_WidgetConfig", Widgets(true, true, true, SubTutorialManager.EType.ClubHouseTop)).Link("BadgeUnit", "CmnBadge", "ReceiveLinkPrefab", awake: true, rename: "BadgeUnit");
		foreach (string b in new[] { "TeamEdit", "UnitCatalog", "UnitMix", "LimitBreak", "ClubEdit", "Book" })
			top.Link(b, "[Button]ClubHouseMenu", "ReceiveLinkPrefab", awake: true, rename: b);
		Prefab("ClubHouseTop", top);

		// team edit: the formation's drag icon and squares (inside 1..9, outside 11..13), its buttons and team info
		View edit = Page(typeof(TeamEditController)).Value("m_WidgetConfig", Widgets(false, true, true, SubTutorialManager.EType.TeamEdit)).Child("Formation", typeof(TeamEditFormationController)).Ref("m_TeamEditFormation", "Formation")
			.Link("Formation/DragUnit", "CmnEditUnit", "ReceiveLinkPrefabDragItem", "Formation", awake: true);
		// n runs 1 to 13 and skips 10, giving nine inside squares (Field1..Field9) and three
		// outside ones (Field11..Field13). For example, n = 11 makes "Formation/Field11" with
		// ReceiveLinkPrefabOutsideField and number 11. Each square is handed to the Formation
		// object rather than to the page.
		for (int n = 1; n < 14; n++)
			if (n != 10) edit.Link("Formation/Field" + n, "CmnFormationField", n < 10 ? "ReceiveLinkPrefabInsideField" : "ReceiveLinkPrefabOutsideField", "Formation", awake: true, number: n);
		// Each decide button gets its own name so its taps and receiver calls stay distinct.
		foreach (string b in new[] { "ButtonDecide", "ButtonReset", "ButtonSortie", "ButtonCancel", "ButtonEditMode", "ButtonViewMode" })
			edit.Link(b, "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: b);
		edit.Link("ButtonBreakUp", "CmnButtonEdit", "ReceiveLinkPrefab", awake: true, rename: "ButtonBreakUp")
			.Link("ButtonSuggest", "CmnButtonEdit", "ReceiveLinkPrefab", awake: true, rename: "ButtonSuggest");
		// Hidden and Ref both use the "TeamInfo" path that this Link creates, so the info panel
		// starts hidden and the page keeps its reference in m_TeamInfoLink.
		Prefab("CmnTeamEdit", edit.Link("TeamInfo", "CmnTeamInfo", "ReceiveLinkPrefab", awake: true).Hidden("TeamInfo").Ref("m_TeamInfoLink", "TeamInfo"));
		// The drag icon carries its own UnitGadget child set to the Icon behaviour, instead of a
		// linked [Gadget]UnitIcon.
		Prefab("CmnEditUnit", new View(typeof(TeamEditDragDropUnit), typeof(UIPanel), typeof(BoxCollider)).Child("UnitIcon", typeof(UnitGadget)).Value("UnitIcon:m_Behavior", UnitGadget.Behavior.Icon));
		Prefab("CmnFormationField", new View(typeof(TeamEditFormationField), typeof(BoxCollider)).Hidden("Disable").Ref("m_DisableObj", "Disable"));
		View info = new View(typeof(TeamEditTeamInfo));
		// Six unit slots, Unit0 to Unit5, all handed to the same receiver without a number.
		for (int i = 0; i < 6; i++) info.Link("Unit" + i, "CmnTeamEditUnitInfo", "ReceiveLinkPrefab", awake: true);
		Prefab("CmnTeamInfo", info);
		View unitInfo = new View(typeof(TeamEditUnitInfo)).Link("UnitIcon", "[Gadget]UnitIcon", "ReceiveLinkPrefab", awake: true);
		// Three skill rows per unit, Skill0 to Skill2, passed to ReceiveLinkPrefabSkillGadget.
		for (int i = 0; i < 3; i++) unitInfo.Link("Skill" + i, "SkillListItem", "ReceiveLinkPrefabSkillGadget", awake: true);
		Prefab("CmnTeamEditUnitInfo", unitInfo);
		Prefab("SkillListItem", Page(typeof(SkillGadget)));

		// unit catalog (list, team edit list, sell and fusion buttons, unit count) and its dialogs
		View catalog = Page(typeof(UnitCatalogController)).Value("m_WidgetConfig", Widgets(true, false, false)).Asset("m_Adapter.m_Prefab", "ClubHouseListUnit").Asset("m_AdapterEdit.m_Prefab", "ClubHouseListUnit")
			.Grid("m_Adapter", 5, 3).Grid("m_AdapterEdit", 5, 3)
			.Link("InfoUnit", "CmnInfoUnitNum", "ReceiveLinkPrefab", awake: true, rename: "InfoUnit")
			.Link("HelperIcon", "[Gadget]UnitIcon", "ReceiveLinkPrefabHelperIcon", awake: true)
			.Link("ButtonRemove", "CmnButtonEdit", "ReceiveLinkPrefab", awake: true, rename: "ButtonRemove");
		// Five more buttons share the decide prefab, each renamed so the catalog's sell and fusion
		// steps can be tapped by name.
		foreach (string b in new[] { "ButtonSell", "ButtonSellDecide", "ButtonSellCancel", "FusionYes", "FusionNo" })
			catalog.Link(b, "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: b);
		Prefab("[ClubHouse]UnitCatalog", catalog);
		// None clears m_GadgetUnit, and the linked UnitIcon row takes its place at wake.
		Prefab("ClubHouseListUnit", new View(typeof(UnitCatalogListItem), typeof(BoxCollider)).None("m_GadgetUnit").Link("UnitIcon", "[Gadget]UnitTeam", "ReceiveLinkPrefab", awake: true));
		// The sell dialog reuses the catalog's list row, with a (5, 2) grid instead of the
		// catalog's (5, 3).
		Prefab("[Dialog]UnitSell", Page(typeof(UnitSellDialog)).Asset("m_Adapter.m_Prefab", "ClubHouseListUnit").Grid("m_Adapter", 5, 2));
		// Both unit icons go to the same receiver; only their numbers, 1 and 2, set them apart.
		Prefab("Prefabs/Common/[ClubHouse]UnitEditConfirm", Page(typeof(UnitEditConfirmController)).Link("BtnLeft", "CmnButtonNo", "ReceiveLinkPrefab", awake: true, rename: "BtnLeft")
			.Link("BtnRight", "CmnButtonYes", "ReceiveLinkPrefab", awake: true, rename: "BtnRight")
			.Link("Unit1", "[Gadget]UnitIcon", "ReceiveLinkPrefab", awake: true, number: 1).Link("Unit2", "[Gadget]UnitIcon", "ReceiveLinkPrefab", awake: true, number: 2));
		// Here the before and after icons share a receiver and are told apart by name instead of
		// number.
		Prefab("Prefabs/Common/[Dialog]CaptainChange", Page(typeof(CaptainConfirmDialog)).Link("AfterUnit", "[Gadget]UnitIcon", "ReceiveLinkPrefab", awake: true, rename: "AfterUnit")
			.Link("BeforeUnit", "[Gadget]UnitIcon", "ReceiveLinkPrefab", awake: true, rename: "BeforeUnit")
			.Link("BtnYes", "CmnButtonYes", "ReceiveLinkPrefab", awake: true, rename: "BtnYes").Link("BtnNo", "CmnButtonNo", "ReceiveLinkPrefab", awake: true, rename: "BtnNo"));

		// unit detail (status and skill tabs, skills, the profile it switches to)
		View detail = new View(typeof(UnitDetailView)).Child("Window", typeof(UnitDetailWindow), typeof(UIPanel)).Value("Window:m_WidgetConfig", Widgets(false, false, false)).Ref("m_charaDetailWindow", "Window")
			.Child("Window/Status/UnitStatus", typeof(UnitGadget)).Value("Window/Status/UnitStatus:m_Behavior", UnitGadget.Behavior.Status).Ref("Window:m_ObjStatus", "Window/Status")
			.Link("Profile", "CmnUnitProfile", "ReceiveLinkPrefab", awake: true);
		// Tabs are numbered 1 and 2, and skills 0 to 2. The fourth argument hands each of them to
		// Window (UnitDetailWindow) instead of the UnitDetailView root.
		for (int i = 1; i < 3; i++) detail.Link("Window/Tab" + i, "CmnTabButton", "ReceiveLinkPrefab", "Window", awake: true, number: i);
		for (int i = 0; i < 3; i++) detail.Link("Window/Skill" + i, "SkillListItem", "ReceiveLinkPrefab", "Window", awake: true, number: i);
		Prefab("CmnUnitDetail", detail);
		// The dotted path sets the Behavior of the gadget held in the page's m_UnitGadget field,
		// not a component of its own.
		Prefab("CmnUnitProfile", Page(typeof(UnitProfileController)).Value("m_UnitGadget.m_Behavior", UnitGadget.Behavior.Profile).Link("ButtonVoice", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonVoice")
			.Link("ButtonDimension", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonDimension"));

		// mix and limit break
		Prefab("[ClubHouse]UnitMix", Page(typeof(UnitMixController)).Value("m_WidgetConfig", Widgets(true, false, false)).Child("Base", typeof(UnitMixBaseContents)).Ref("m_ContentsSrc", "Base")
			.Child("Material", typeof(UnitMixMaterialContents)).Ref("m_ContentsDest", "Material").Asset("Material:m_Adapter.m_Prefab", "[ClubHouse]UnitMixMaterialListItem").Grid("Material:m_Adapter", 5, 2)
			.Link("Base/UnitIcon", "[Gadget]UnitIcon", "ReceiveLinkPrefab", "Base", awake: true, rename: "UnitIcon")
			.Link("Base/InfoButton", "CmnButtonDecide", "ReceiveLinkPrefab", "Base", awake: true, rename: "InfoButton")
			.Link("BtnSelect", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "BtnSelect")
			.Link("ButtonMix", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonMix"));
		// Each material row wraps a plain icon gadget.
		Prefab("[ClubHouse]UnitMixMaterialListItem", new View(typeof(UnitMixMaterialListItem)).Link("UnitIcon", "[Gadget]UnitIcon", "ReceiveLinkPrefab", awake: true));
		// The limit break page's buttons use ReceiveLinkPrefabButton instead of ReceiveLinkPrefab.
		View limitBreak = Page(typeof(UnitLimitBreakMixController)).Value("m_WidgetConfig", Widgets(true, false, false)).Child("Base", typeof(UnitLimitBreakMixBaseContents)).Ref("m_BaseContents", "Base")
			.Child("Material", typeof(UnitLimitBreakMixMaterialContents)).Ref("m_MaterialContents", "Material")
			.Link("Base/UnitIcon", "[Gadget]UnitIcon", "ReceiveLinkPrefab", "Base", awake: true, rename: "UnitIcon")
			.Link("ButtonMix", "CmnButtonDecide", "ReceiveLinkPrefabButton", awake: true, rename: "ButtonMix")
			.Link("ButtonSelect", "CmnButtonDecide", "ReceiveLinkPrefabButton", awake: true, rename: "ButtonSelect");
		// Three item slots, numbered 0 to 2, are handed to the Material contents rather than to
		// the page.
		for (int i = 0; i < 3; i++) limitBreak.Link("Material/Item" + i, "ClubHouseItemIcon", "ReceiveLinkPrefabItemkIcon", "Material", awake: true, number: i);
		Prefab("[ClubHouse]BreakLimitMix", limitBreak);
		Prefab("ClubHouseItemIcon", new View(typeof(ClubHouseItemIcon)));
		// The item catalog's list uses a (4, 3) grid.
		Prefab("[ClubHouse]ItemCatalog", Page(typeof(LimitBreakItemCatalogController)).Value("m_WidgetConfig", Widgets(true, false, false)).Asset("m_Adapter.m_Prefab", "LimitBreakCatalogListItem").Grid("m_Adapter", 4, 3));
		Prefab("LimitBreakCatalogListItem", new View(typeof(LimitBreakCatalogListItem), typeof(BoxCollider)).Link("BtnInfo", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "BtnInfo"));

		// club profile, its name dialog, emblems and their confirmation, colour
		Prefab("[ClubHouse]ClubEdit", Page(typeof(ClubEditController)).Value("m_WidgetConfig", Widgets(true, false, false)).Link("ButtonClubName", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonClubName")
			.Link("ButtonClubEmblem", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonClubEmblem")
			.Link("ButtonVIP", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonVIP")
			.Link("ButtonCopy", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonCopy")
			.Link("EmblemIcon", "[Gadget]EmblemIcon", "ReceiveLinkPrefab_Emblem", awake: true, rename: "EmblemIcon")
			.Link("RatingRankIcon", "[Gadget]RankIcon", "ReceiveLinkPrefab_Emblem", awake: true, rename: "RatingRankIcon"));
		// The emblem and rank icons are bare texture loaders; the club edit page passes both to
		// ReceiveLinkPrefab_Emblem.
		Prefab("[Gadget]EmblemIcon", new View(typeof(DWLoadTexture)));
		Prefab("[Gadget]RankIcon", new View(typeof(DWLoadTexture)));
		// The name field is a UIInput with a collider, so the host's input: tap can type into it
		// when it is the selected or first active UIInput.
		Prefab("[Dialog]ClubNameChange", Page(typeof(NameInputController)).Child("Input", typeof(UIInput), typeof(BoxCollider)).Ref("m_Input", "Input")
			.Child("Decide", typeof(UIButton), typeof(BoxCollider)).Ref("m_ObjButton", "Decide").Link("Decide/BtnDecide", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "BtnDecide")
			.Link("BtnClose", "CmnButtonClose", "ReceiveLinkPrefab", awake: true, rename: "BtnClose"));
		// Emblems are listed in a (4, 3) grid, with a sort button and the count bar linked beside
		// them.
		Prefab("[ClubHouse]EmblemEdit", Page(typeof(ClubEditEmblemController)).Value("m_WidgetConfig", Widgets(true, false, false)).Asset("m_Adapter.m_Prefab", "ClubHouseEmblem").Grid("m_Adapter", 4, 3)
			.Link("ButtonSort", "CmnButtonSort", "ReceiveLinkPrefab", awake: true, rename: "ButtonSort")
			.Link("InfoBar", "CmnInfoUnitNum", "ReceiveLinkPrefab", awake: true, rename: "InfoBar"));
		Prefab("CmnButtonSort", new View(typeof(CmnButton), typeof(BoxCollider)).Child("Label", typeof(CMNUILabel)));
		Prefab("ClubHouseEmblem", new View(typeof(ClubEditEmblemListItem), typeof(BoxCollider)));
		// The confirmation shows the chosen emblem through a linked reward gadget.
		Prefab("[Dialog]EmblemConfirm", Page(typeof(ClubEditEmblemConfirmController)).Link("BtnLeft", "CmnButtonNo", "ReceiveLinkPrefab", awake: true, rename: "BtnLeft")
			.Link("BtnRight", "CmnButtonYes", "ReceiveLinkPrefab", awake: true, rename: "BtnRight")
			.Link("Item", "CmnRewardGadget", "ReceiveLinkPrefab", awake: true));
		Prefab("[ClubHouse]ColorEdit", Page(typeof(ClubEditColorController)).Link("ButtonDecide", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonDecide"));
		// The picture book's rows follow the same row-plus-UnitTeam-icon pattern as the catalog.
		Prefab("[ClubHouse]Book", Page(typeof(BookController)).Asset("m_Adapter.m_Prefab", "BookListItem").Grid("m_Adapter", 5, 3));
		Prefab("BookListItem", new View(typeof(BookListItem), typeof(BoxCollider)).None("m_GadgetUnit").Link("UnitIcon", "[Gadget]UnitTeam", "ReceiveLinkPrefab", awake: true));

		// battle formation (the order the units go in)
		View order = Page(typeof(FormationEditController));
		// Each formation slot is both renamed (OwnUnit0..OwnUnit5) and numbered 0 to 5, so taps
		// can name it and the receiver gets its index.
		for (int i = 0; i < 6; i++) order.Link("OwnUnit" + i, "FormationEditUnit", "ReceiveLinkPrefab", awake: true, rename: "OwnUnit" + i, number: i);
		Prefab("CmnFormationEdit", order);
		Prefab("FormationEditUnit", new View(typeof(FormationEditUnit), typeof(BoxCollider)).Link("UnitIcon", "[Gadget]UnitIcon", "ReceiveLinkPrefab", awake: true));

		// training: course list, boost choice, result
		Prefab("[Training]Top", Page(typeof(TrainingController)).Value("m_WidgetConfig", Widgets(true, true, true, SubTutorialManager.EType.TrainingTop)).Asset("m_Adapter.m_Prefab", "TrainingListItem").Grid("m_Adapter", 1, 5)
			.Link("ButtonChallenge", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonChallenge")
			.Link("ButtonQuick", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonQuick")
			.Link("ButtonResult", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonResult")
			.Link("ButtonInfo", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonInfo")
			.Link("ButtonCancel", "CmnButtonNo", "ReceiveLinkPrefab", awake: true, rename: "ButtonCancel"));
		Prefab("TrainingListItem", new View(typeof(TrainingListItem), typeof(BoxCollider)));
		// Each of the boost dialog's Yes and No buttons uses its own prefab.
		View boost = Page(typeof(CmnBoostContoroller)).Value("m_WidgetConfig", Widgets(true, false, false)).Link("BtnNo", "CmnButtonNo", "ReceiveLinkPrefab", awake: true, rename: "BtnNo")
			.Link("BtnYes", "CmnButtonYes", "ReceiveLinkPrefab", awake: true, rename: "BtnYes");
		// Three boost choices, numbered 0 to 2, each with a collider for taps.
		for (int i = 0; i < 3; i++) boost.Link("Item" + i, "CmnBoostItem", "ReceiveLinkPrefab", awake: true, number: i);
		Prefab("CmnBoostDialog", boost);
		Prefab("CmnBoostItem", new View(typeof(CmnBoostItem), typeof(BoxCollider)));
		// Each result button has its own receiver (_Return, _Home, _Next) instead of a rename, so
		// the page tells them apart by method.
		View result = Page(typeof(ResultExpController)).Value("m_WidgetConfig", Widgets(false, false, false)).Link("ButtonReturn", "CmnButtonDecide", "ReceiveLinkPrefab_Return", awake: true)
			.Link("ButtonHome", "CmnButtonDecide", "ReceiveLinkPrefab_Home", awake: true).Link("ButtonNext", "CmnButtonDecide", "ReceiveLinkPrefab_Next", awake: true);
		// Six experience rows, numbered 0 to 5, one per team unit.
		for (int i = 0; i < 6; i++) result.Link("Unit" + i, "ResultUnitExp", "ReceiveLinkPrefab", awake: true, number: i);
		Prefab("ResultTraining", result);
		// The five condition sprite names are set as one array, so their order is the order in
		// which the row reads them.
		Prefab("ResultUnitExp", new View(typeof(ResultExpItem)).Value("m_ConditionSpriteName", new[] { "Condition01", "Condition02", "Condition03", "Condition04", "Condition05" }).Link("UnitIcon", "[Gadget]UnitIcon", "ReceiveLinkPrefab", awake: true));
	}
}
