/*
 * Drives the club house through its real scenes with canned server answers, then checks what its
 * unit screens do to the cached units, the game money and the requests sent. OpenClubHouse must
 * run first: it answers home/Init and walks from home's menu into the club house, setting m_Scene,
 * which the other helpers wait on. OpenCatalog then opens one of the top's screens and keeps its
 * catalog in m_Catalog, which PickMix confirms through. Tap and the Pick helpers select units in
 * that catalog. Each server answer is set before the call that sends its request.
 */
using System.Linq;
using Cosmicball;
using UnityEngine;
using Xunit;
using static TeamEditTests;

/// <summary>The club house's unit catalog and detail, picture book, unit mix and limit break.</summary>
public class UnitTests : GameTest
{
	/// <summary>
	/// Set by OpenClubHouse once the club house scene is current; OpenCatalog waits on its input
	/// lock.
	/// </summary>
	ClubHouseScene m_Scene;
	/// <summary>
	/// Set by OpenCatalog even when the catalog never opened.
	/// </summary>
	UnitCatalogController m_Catalog;

	/// <summary>
	/// Every unit gets both slots; slot type 2 holds skill 200, which the picture book test expects
	/// as the unique passive skill.
	/// </summary>
	static readonly object[] Slots = { Map("slot_type", 1, "skill_id", 100, "skill_level", 1), Map("slot_type", 2, "skill_id", 200, "skill_level", 1) };
	/// <summary>
	/// Skill 200 is named "unique", the name the picture book test checks.
	/// </summary>
	static readonly object[] Skills = { Map("skill_id", 100, "level", 1, "name", "special"), Map("skill_id", 200, "level", 1, "level_max", 5, "name", "unique") };

	/// <summary>
	/// Unit 1 is in team 1; 21 is the base (mix 50 a material, limit break material 7), 22..24 are materials. The club
	/// house is entered from home's menu, as the player enters it (no scene param).
	/// </summary>
	void OpenClubHouse(int gameMoney = 500)
	{
		// Unit 21's mix cost of 50 makes two materials cost 100, and unit 22's add_str of -5 is
		// the "(-5)" the detail test looks for.
		Server.Answer("home/Init", Map(
			"userData", Map("game_money", gameMoney),
			"teamLimitCost", 40,
			"skillArray", Skills,
			"unitArray", new object[] {
				Unit(1, 1, 5, "slotArray", Slots),
				Unit(21, 21, 5, "slotArray", Slots, "hp", 100, "hp_fusion_max", 100, "mix_cost", 50, "level_max", 80,
					"level_limitbreak_max", 50, "limitbreak_max", 3, "limitbreak_material_id", 7),
				Unit(22, 22, 3, "slotArray", Slots, "hp_fusion_add", 20, "str", 30, "add_str", -5), Unit(23, 23, 3, "slotArray", Slots, "hp_fusion_add", 20),
				Unit(24, 24, 3, "slotArray", Slots, "hp_fusion_add", 20) },
			"teamArray", new object[] { Team(1, 1) }));
		LoadScene<HomeScene>(SceneName.Home, "home/Init");
		Assert.True(StepUntil(() => Find<CaptionWidget>() != null));
		Find<CaptionWidget>().OnClickButtonHome();
		Assert.True(StepUntil(() => Find<MenuWidget>()?.IsOpen == true));
		Find<MenuWidget>().OnClickButtonClubHouse();
		// The club house counts as ready only when its scene is current, its top is open and input
		// is unlocked, so the tests' first click lands on an idle screen.
		Assert.True(StepUntil(() => (m_Scene = ElveVia.SceneBase.Instance as ClubHouseScene) != null && Find<ClubHouseTopController>()?.IsOpen == true && !m_Scene.IsLockInput()));
	}

	/// <summary>Opens the top's screen with that button; true once the unit catalog is open.</summary>
	bool OpenCatalog(System.Action<ClubHouseTopController> button)
	{
		button(Find<ClubHouseTopController>());
		// Returns false rather than failing, so each caller asserts it.
		bool open = StepUntil(() => Find<UnitCatalogController>()?.IsOpen == true && !m_Scene.IsLockInput());
		m_Catalog = Find<UnitCatalogController>();
		return open;
	}

	/// <summary>A tap on the catalog's list item of that unit.</summary>
	void Tap(int unitId)
	{
		// First throws if no list item shows that unit; the three frames let the tap's screen
		// open.
		Object.FindObjectsOfType<UnitCatalogListItem>().First(i => i.ItemData.data.unit_id == unitId).OnClickItem();
		EngineLoop.Step(3);
	}

	[Fact]
	public void CatalogOpensAUnitsDetailAndItsProfile()
	{
		OpenClubHouse();
		Assert.True(OpenCatalog(top => top.OnClickButtonUnitCatalog()));
		Tap(22);
		var window = (UnitDetailWindow)Find<UnitDetailView>().WindowBase;
		Assert.True(window.IsOpen);
		// The window holds the cached unit itself.
		Assert.Same(RuntimeData.dictUnitDataCache[22], Get(window, "m_UnitData"));
		Assert.Contains(Object.FindObjectsOfType<UILabel>(), l => l.text == "(-5)");	// STR's lowered part

		// The detail button swaps the window for the profile, and the profile's button swaps back.
		window.OnClickDetailButton();
		UnitProfileController profile = Find<UnitProfileController>();
		Assert.True(profile.IsOpen);
		Assert.False(window.IsOpen);
		Assert.Same(RuntimeData.dictUnitDataCache[22], ((UnitGadget)Get(profile, "m_UnitGadget")).GetUnitData());
		profile.OnClickButton();
		Assert.True(window.IsOpen);
	}

	[Fact]
	public void PictureBookListsTheUnitsItGetsWithTheirSkillsAndOpensTheirDetail()
	{
		OpenClubHouse();
		// The book is made from its prefab, not reached through the top, and its open action is
		// caught so the test sees which unit it hands on.
		var book = ((GameObject)Object.Instantiate(Resources.Load("[ClubHouse]Book"))).GetComponent<BookController>();
		var list = (ListItemAdapter)Get(book, "m_Adapter");
		UnitData opened = null;
		book.OpenUnitDetailAction = u => opened = u;
		// Unit 32's panel ids put param 5 at index 1, matched by the one skill param.
		Server.Answer("clubhouse/PictureBook", Map("unitArray", new[] { Unit(31, 31, 3, "slotArray", Slots), Unit(32, 32, 3, "slotArray", Slots, "panel_param_ids", new[] { 0, 5, 0, 0, 0, 0, 0, 0, 0 }) },
			"skillArray", Skills, "skillParamArray", new[] { Map("param_id", 5) }));
		book.RequestPictureBook();
		Posted("clubhouse/PictureBook");
		Assert.Equal(2, list.ItemCount);
		// Clicks the shown item holding the list's second entry, unit 32.
		Object.FindObjectsOfType<BookListItem>().First(i => i.ItemData.data == ((BookListItem.Data)list[1]).data).OnClickItem();
		Assert.Equal(((BookListItem.Data)list[1]).data, opened);
		Assert.Equal("unique", opened.GetUniquePassiveSkillSlot().skill.name);
		Assert.Equal(5, opened.panelArray[1].param_id);
	}

	UnitMixController PickMix(params int[] materials)
	{
		Assert.True(OpenCatalog(top => top.OnClickButtonUnitMix()));
		Tap(21);
		var mix = Find<UnitMixController>();
		mix.OnClickButtonUnitMaterial();
		EngineLoop.Step(3);
		foreach (int id in materials) Tap(id);
		// Confirming the materials in the catalog returns to the mix screen with them picked.
		m_Catalog.OnClickButtonFusionYes();
		EngineLoop.Step(3);
		Assert.True(mix.IsOpen);	// the materials go back to the mix, not past it
		return mix;
	}

	[Fact]
	public void MixSendsBaseAndMaterialsThenTheBaseTakesTheResultAndTheMaterialsAreGone()
	{
		OpenClubHouse();
		UnitMixController mix = PickMix(22, 23);
		// The answer names 22 and 23 as gone and sets the money to 400, which the cache must take
		// on.
		Server.Answer("clubhouse/MixUnit", Map("unit", Unit(21, 21, 5, "slotArray", Slots, "hp", 140, "add_hp", 40, "mix_count", 1),
			"skillArray", Skills, "dst_id_array", new[] { 22, 23 }, "game_money", 400, "hp_fusion_add", 40));
		mix.OnClickButtonDecide();
		((AppDialog)Get(mix, "m_DialogConfirm")).OnClickButtonYes();

		// The request sends the base id, then the material ids.
		Assert.Equal("[21,[22,23]]", Posted("clubhouse/MixUnit"));
		UnitData unit = RuntimeData.dictUnitDataCache[21];
		Assert.Equal(new[] { 40, 140, 1 }, new[] { unit.add_hp, unit.hp, unit.mix_count });
		// Materials 22 and 23 leave the cache; the team unit, the base and the unused 24 stay.
		Assert.Equal(new[] { 1, 21, 24 }, RuntimeData.dictUnitDataCache.Keys.OrderBy(k => k));
		Assert.Equal(400, RuntimeData.GameMoney);
		Assert.True(Dialog("UnitMixDialogResult").IsOpen);
		// the mix result: the base unit's detail
		Assert.True(StepUntil(() => Find<UnitDetailView>()?.WindowBase.IsOpen == true));
		Assert.Same(unit, Get(Find<UnitDetailView>().WindowBase, "m_UnitData"));
	}

	[Theory]
	[InlineData(99, "ShortOfGameMoney")]
	[InlineData(100, "DialogMix")]
	public void MixCostsItsPricePerMaterialAndNeedsTheMoney(int money, string opened)
	{
		OpenClubHouse(money);
		UnitMixController mix = PickMix(22, 23);
		mix.OnClickButtonDecide();
		var dialogs = new[] { Dialog("ShortOfGameMoney"), (AppDialog)Get(mix, "m_DialogConfirm") };
		// Exactly one dialog is open, the one named: two materials at 50 each cost 100, so 99
		// falls short and 100 reaches the confirm.
		Assert.Equal(new[] { opened }, dialogs.Where(d => d != null && d.IsOpen).Select(d => d.name));
		// Neither case sends the mix.
		Assert.Empty(Server.Sent("clubhouse/MixUnit"));
	}

	UnitLimitBreakMixController PickLimitBreak(int itemNum)
	{
		// Limit break material 7 costs 100 money and 2 of item 500; itemNum sets how many the
		// player holds.
		Server.Answer("clubhouse/GetLimitBreakMaterial", Map("item_list", new[] { Map("item_id", 500, "num", itemNum) },
			"material_info_list", new[] { Map("limitbreak_material_id", 7, "gmoney_cost", 100, "items", new[] { Map("item_id", 500, "num", 2) }) }));
		Assert.True(OpenCatalog(top => top.OnClickButtonLimitBreak()));
		// The material list is fetched once, on opening.
		Assert.Equal(1, Server.Count("clubhouse/GetLimitBreakMaterial"));
		Tap(21);
		return Find<UnitLimitBreakMixController>();
	}

	[Fact]
	public void LimitBreakRaisesTheUnitsLevelCapAndSpendsMoneyAndMaterials()
	{
		OpenClubHouse();
		UnitLimitBreakMixController lb = PickLimitBreak(3);
		// The answer moves the unit to material 8, costing 200, and leaves one item 500.
		Server.Answer("clubhouse/UnitLimitBreak", Map("game_money", 400,
			"unit", Unit(21, 21, 5, "level_max", 80, "level_limitbreak_max", 60, "limitbreak_num", 1, "limitbreak_max", 3, "limitbreak_material_id", 8),
			"item_list", new[] { Map("item_id", 500, "num", 1) },
			"material_info_list", new[] { Map("limitbreak_material_id", 8, "gmoney_cost", 200, "items", new[] { Map("item_id", 500, "num", 2) }) }));
		lb.OnClickButtonMix();
		Dialog("ConfirmLimitBreak").OnClickButtonYes();

		Assert.Equal("[21]", Posted("clubhouse/UnitLimitBreak"));
		UnitData unit = RuntimeData.dictUnitDataCache[21];
		Assert.Equal(new[] { 60, 1 }, new[] { unit.level_limitbreak_max, unit.limitbreak_num });
		Assert.Equal(200, unit.limit_break_info.gmoney_cost);
		// One item 500 is held against the 2 that material 8 needs.
		Assert.False(unit.IsEnoughLimitBreakMaterial);
		// 500 less the 100 cost, as the server answers.
		Assert.Equal(400, RuntimeData.GameMoney);

		// The item catalog shows the count from the limit break's answer, not the earlier 3.
		lb.OnClickButtonSelect();
		Assert.True(StepUntil(() => Find<LimitBreakItemCatalogController>()?.IsOpen == true));
		var items = (ListItemAdapter)Get(Find<LimitBreakItemCatalogController>(), "m_Adapter");
		Assert.Equal(1, ((LimitBreakCatalogListItem.Data)items[0]).itemInfo.num);
	}

	[Theory]
	[InlineData(1, 500, "NotEnoughLimitBreakMaterial")]
	[InlineData(2, 99, "ShortOfGameMoney")]
	[InlineData(2, 100, "ConfirmLimitBreak")]
	public void LimitBreakNeedsItsMaterialsAndMoney(int itemNum, int money, string opened)
	{
		// One item against 2 needed fails on materials even with money; with 2 items, 99 falls
		// short of the 100 cost and 100 reaches the confirm.
		OpenClubHouse(money);
		UnitLimitBreakMixController lb = PickLimitBreak(itemNum);
		lb.OnClickButtonMix();
		// Dialog may find none, so nulls are dropped before checking which is open.
		var dialogs = new[] { "NotEnoughLimitBreakMaterial", "ShortOfGameMoney", "ConfirmLimitBreak" }.Select(Dialog);
		Assert.Equal(new[] { opened }, dialogs.Where(d => d != null && d.IsOpen).Select(d => d.name));
	}
}
