/*
 * Registers the gacha and shop views. Each Prefab call stores a View under a prefab name, and the
 * View is built by chained calls that add children, component types, field references, values and
 * links to other prefabs by name. The screen lists for the Gacha and Shop scenes use names that
 * match these prefabs. Movie lays out the draw movie and is applied both to the movie prefab and
 * to the GachaMovie scene. The rarity order N, R, SR, UR recurs in MovieItems, the movie's texture
 * name arrays and the result unit's rarity names. One shared widgets config is made at the start
 * and reused by the screens that name no sub-tutorial.
 */
using System;
using UnityEngine;

// The views table: gacha (top, buy dialog, draw movie, result) and shop (top, goods list, gift box, VIP merit, age confirmation, purchase dialog).
public static partial class Views
{
	static partial void RegisterGacha()
	{
		// the widgets a screen shows: caption, user info and menu (the tops name their sub-tutorials)
		WidgetEngine.Config widgets = Widgets();
		Of(SceneName.Gacha).Screens("[Gacha]Top", "[Gacha]UnitCatalog", "[Dialog]BuyConfirmation", "NewUnitProduction", "CmnUnitDetail", "CmnUnitProfile", "[Dialog]SNS");
		// Both platform adapters get the same list item prefab and the same four-row grid, so an
		// edit to one belongs in the other too.
		Prefab("[Gacha]Top", Page(typeof(GachaTopController)).Value("m_WidgetConfig", Widgets(tutorial: SubTutorialManager.EType.GachaTop))
			.Asset("m_AdapteriOS.m_Prefab", "[Button]GachaList").Asset("m_AdapterAndroid.m_Prefab", "[Button]GachaList").Grid("m_AdapteriOS", 1, 4).Grid("m_AdapterAndroid", 1, 4)
			.Child("WebViewBanner", typeof(WebView), typeof(UIWidget)).Ref("m_WebViewBanner", "WebViewBanner")
			.Link("SingleButton", "[Button]BuyGacha", "ReceiveLinkPrefab", awake: true, rename: "SingleButton")
			.Link("MultiButton", "[Button]BuyGacha", "ReceiveLinkPrefab", awake: true, rename: "MultiButton")
			.Link("FreeButton", "[Button]BuyGacha", "ReceiveLinkPrefab", awake: true, rename: "FreeButton")
			.Link("InfoButton", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "InfoButton"));
		Prefab("[Button]GachaList", new View(typeof(GachaButtonListItem), typeof(BoxCollider)));
		// The bonus and limit-count labels sit one level below the objects the controller
		// references, so m_ObjBonus and m_ObjLimitCount point at the parent objects, not at the
		// labels.
		Prefab("[Button]BuyGacha", new View(typeof(GachaBayButton), typeof(BoxCollider)).Child("Bonus/Label", typeof(CMNUILabel)).Ref("m_ObjBonus", "Bonus")
			.Child("LimitCount/Label", typeof(CMNUILabel)).Ref("m_ObjLimitCount", "LimitCount"));
		Prefab("[Dialog]BuyConfirmation", Page(typeof(GachaBuyDialogController)).Link("Reward", "CmnRewardGadget", "LinkReward", awake: true)
			.Link("CloseButton", "CmnButtonClose", "ReceiveLinkPrefab", awake: true, rename: "CloseButton"));
		// the draw movie (its prefab, and the scene of that name) and the models it shows for each rarity
		Prefab("Prefabs/Gacha/GachaMovie", Movie(Page(typeof(GachaMovieScene))));
		// The scene root gets the same movie layout as the Prefabs/Gacha/GachaMovie prefab.
		// Movie's return value can be dropped because its calls are made on the view passed in.
		Movie(Of(SceneName.GachaMovie).Child("", typeof(UIPanel)));
		// One animation-only prefab per rarity, at a path built from MovieItems, e.g.
		// Prefabs/Gacha/Gc_Item/Gc_Item_SR.
		foreach (string item in MovieItems) Prefab("Prefabs/Gacha/Gc_Item/" + item, new View(typeof(Animation)));
		// the result: one row of five units, or two rows for more
		View result = Page(typeof(GachaResultController)).Value("m_WidgetConfig", widgets).Child("Grid", typeof(CMNUIGrid)).Ref("m_UIGrid", "Grid")
			.Link("ButtonOK", "CmnButtonDecide", "CreateLinkPrefab", awake: true, rename: "ButtonOK")
			.Link("ButtonOneMore", "CmnButtonDecide", "CreateLinkPrefab", awake: true, rename: "ButtonOneMore");
		// Three row slots, each a [Gacha]Result of five units. UnitLineOne holds a single row, and
		// UnitLineUp and UnitLineDown hold the two rows of a larger draw. That gives room for ten,
		// as many as the movie's Items/Item0 to Item9.
		foreach (string line in new[] { "UnitLineOne", "UnitLineUp", "UnitLineDown" }) result.Link("Grid/" + line, "[Gacha]Result", "CreateLinkPrefab", awake: true, rename: line);
		Prefab("[Gacha]UnitCatalog", result);
		// A row: five [Gacha]Unit links numbered 0 to 4, placed under the row's own grid.
		View row = new View(typeof(GachaResultUnitContoroller)).Child("Grid", typeof(CMNUIGrid)).Ref("m_UIGrid", "Grid");
		for (int i = 0; i < 5; i++) row.Link("Grid/Unit" + i, "[Gacha]Unit", "CreateLinkPrefab", awake: true, number: i);
		Prefab("[Gacha]Result", row);
		// The five clips on the root carry the names given to the m_*AnimName fields, so a renamed
		// clip must be renamed in both places. m_ItemRarity lists the four rarities as N, R, SR,
		// UR, the same strings and order as NewUnitProduction's m_AnimRarity.
		Prefab("[Gacha]Unit", new View(typeof(GachaResultItem), typeof(BoxCollider)).Clips("", "Wait", "Get", "New", "View", "NewEnd").Ref("m_Anim", "")
			.Value("m_ItemRarity", new[] { "Rarity_N", "Rarity_R", "Rarity_SR", "Rarity_UR" }).Value("m_WaitAnimName", "Wait").Value("m_GetAnimName", "Get")
			.Value("m_NewAnimName", "New").Value("m_ViewAnimName", "View").Value("m_NewEndAnimName", "NewEnd").Link("UnitIcon", "[Gadget]UnitIcon", "CreateLinkPrefab", awake: true));

		Of(SceneName.Shop).Screens("ShopTop", "[Shop]GoodsList", "ShopGiftBox", "CmnVIPMerit", "[Dialog]ShopAgeConfirm");
		View top = Page(typeof(ShopTopController)).Value("m_WidgetConfig", Widgets(tutorial: SubTutorialManager.EType.ShopTop));
		string[] menus = { "Charge", "Money", "Item", "Soul", "GiftBox" };
		// Menus are numbered from 1 in array order: Charge gets 1, Money 2, Item 3, Soul 4 and
		// GiftBox 5.
		for (int i = 0; i < menus.Length; i++) top.Link(menus[i], "ShopButtonL", "ReceiveLinkPrefab", awake: true, rename: menus[i], number: i + 1);
		Prefab("ShopTop", top);
		Prefab("ShopButtonL", new View(typeof(MenuButton), typeof(UIEventTrigger), typeof(BoxCollider)));
		Prefab("[Shop]GoodsList", Page(typeof(GoodsListController)).Value("m_WidgetConfig", widgets).Asset("m_Adapter.m_Prefab", "[ListItem]Goods").Grid("m_Adapter", 1, 4)
			.Link("ButtonAOS", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonAOS")
			.Link("ButtonACS", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonACS"));
		Prefab("[ListItem]Goods", new View(typeof(GoodsListItem), typeof(BoxCollider)).Link("UnitIcon", "[Gadget]UnitIcon", "ReceiveLinkPrefab", awake: true));
		// The purchase dialog's four buttons are linked by prefab name alone, with no receive
		// method, awake flag or rename.
		Prefab("Prefabs/Dialog/[Dialog]Purchase", Page(typeof(PurchaseDialog)).Link("CmnButtonYes", "CmnButtonYes").Link("CmnButtonNo", "CmnButtonNo")
			.Link("CmnButtonDecide", "CmnButtonDecide").Link("CmnButtonClose", "CmnButtonClose"));
		// m_AgeBtnList starts as three empty slots, the same count as the Age0 to Age2 buttons
		// linked below. m_MoneyBtnList references the three Money labels in order 0, 1, 2.
		View age = Page(typeof(ShopAgeConfirmController)).Value("m_AgeBtnList", new GameObject[3])
			.Child("Money0", typeof(CMNUILabel)).Child("Money1", typeof(CMNUILabel)).Child("Money2", typeof(CMNUILabel)).Ref("m_MoneyBtnList", "Money0", "Money1", "Money2")
			.Link("CloseButton", "CmnButtonClose", "CloseButtonLinkPrefab", awake: true)
			.Link("ButtonASCT", "CmnButtonDecide", "ASCTLinkPrefab", awake: true).Link("ButtonAOS", "CmnButtonDecide", "AOSLinkPrefab", awake: true);
		for (int i = 0; i < 3; i++) age.Link("Age" + i, "ShopButtonNormal", "LinkPrefab", awake: true, number: i);
		Prefab("[Dialog]ShopAgeConfirm", age);
		Prefab("ShopButtonNormal", new View(typeof(UIEventTrigger), typeof(BoxCollider)).Child("Label", typeof(CMNUILabel)));
		View gift = Page(typeof(ShopGiftBoxController)).Value("m_WidgetConfig", widgets).Link("ButtonAOS", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonAOS")
			.Link("ButtonACS", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonACS")
			.Link("ButtonPurchase", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonPurchase");
		// Five item slots, Items/Item0 to Item4, each a gift box item carrying its own reward
		// gadget.
		for (int i = 0; i < 5; i++) gift.Link("Items/Item" + i, "ShopGiftBoxItem", "ReceiveLinkPrefab", awake: true, number: i);
		Prefab("ShopGiftBox", gift);
		Prefab("ShopGiftBoxItem", new View(typeof(ShopGiftBoxItem)).Link("Reward", "CmnRewardGadget", "ReceiveLinkPrefab", awake: true));
		Prefab("CmnVIPMerit", Page(typeof(VipDialogController)).Value("m_WidgetConfig", widgets).Asset("m_Adapter.m_Prefab", "CmnVipListItemRank").Grid("m_Adapter", 1, 4));
		Prefab("CmnVipListItemRank", new View(typeof(VipDialogListItem), typeof(BoxCollider)));
	}

	/// <summary>
	/// Ordered N, R, SR, UR. The movie item prefab paths and m_ItemPrefabName both come from this
	/// array, so an index into one matches the other.
	/// </summary>
	static readonly string[] MovieItems = { "Gc_Item_N", "Gc_Item_R", "Gc_Item_SR", "Gc_Item_UR" };

	/// <summary>
	/// The draw movie: the animator its states are read from, the touch screen and skip button, where the drawn
	/// models go (one, or one each for ten), the skinned parts whose textures change by rarity (two materials
	/// each) with the texture names for the four rarities, and the three gacha models.
	/// </summary>
	static View Movie(View v)
	{
		// The ten Items slots hold one drawn model each for a ten-unit draw. The single Item holds
		// the model for a one-unit draw.
		v.Child("Movie", typeof(GachaMovie)).Ref("m_MovieCtrl", "Movie").Child("Gacha", typeof(Animator)).Ref("m_Animator", "Gacha")
			.Child("Touch", typeof(BoxCollider)).Ref("m_ObjTouch", "Touch").Link("ButtonSkip", "CmnButtonDecide", "ReceiveLinkPrefab", awake: true, rename: "ButtonSkip")
			.Value("m_ItemPrefabName", MovieItems).Child("Item").Ref("m_ObjItem", "Item")
			.Ref("m_ObjItems", "Items/Item0", "Items/Item1", "Items/Item2", "Items/Item3", "Items/Item4", "Items/Item5", "Items/Item6", "Items/Item7", "Items/Item8", "Items/Item9")
			.Child("Model/Normal").Ref("m_ObjNormalModel", "Model/Normal").Child("Model/Rare").Ref("m_ObjRareModel", "Model/Rare")
			.Child("Model/GRare").Ref("m_ObjGRareModel", "Model/GRare").Child("Effect", typeof(Animator)).Ref("m_AnimatorEffect", "Effect");
		// One name array per part, indexed by rarity. For Back the array is Back_N, Back_R,
		// Back_SR, Back_GR, stored in m_BackName.
		foreach (string part in new[] { "Back", "Ball", "Beam", "Energy", "Gacha", "Gate" })
			v.Value("m_" + part + "Name", new[] { part + "_N", part + "_R", part + "_SR", part + "_GR" });
		// Twelve skinned meshes: the six parts plus their Second, Third and Fourth pieces. Each is
		// referenced as m_Skin plus its name and given two new materials using Unity's Standard
		// shader.
		foreach (string skin in new[] { "Back", "Ball", "Beam", "BeamSecond", "Energy", "EnergySecond", "Gacha", "GachaSecond", "Gate", "GateSecond", "GateThird", "GateFourth" })
			v.Child("Skin/" + skin, typeof(SkinnedMeshRenderer)).Ref("m_Skin" + skin, "Skin/" + skin)
				.Value("Skin/" + skin + ":m_materials", new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) });
		return v;
	}
}
