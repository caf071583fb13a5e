using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>The shop scene's init, the crystal shop's store purchase (unpaid unless a test says so) and the exchange shop.</summary>
public class ShopTests : GameTest
{
	const string CrystalId = "crystal_100";

	static ShopStoreProduct Crystal(int price = 1200) => new ShopStoreProduct {
		shop_product_id = 11, product_id = CrystalId, title = "100 crystals", num = 100, price = price,
	};

	/// <summary>The shop scene after shop/Init with its top menu open.</summary>
	ShopScene OpenShop(int billing = 0)
	{
		Server.Answer("shop/Init", new ResponseData_ShopInit {
			billing_amount = billing, crystal_max = 100000, manny_max = 1000000,
			user_data = new UserData { game_money = 100, stamina_data = new StaminaData(), level_data = new LevelData() },
			vmoney_data = new ShopVMoneyData { vmoney_total = 500 }, user_vip_data = new UserVipData { level = 1 },
		});
		ShopScene scene = LoadScene<ShopScene>(SceneName.Shop, "shop/Init");
		Assert.True(StepUntil(() => Find<ShopTopController>()?.IsOpen == true));
		return scene;
	}

	/// <summary>A shop/Init whose body answers unsuccessfully still opens the top menu and the scene starts.</summary>
	[Fact]
	public void AnUnsuccessfulShopInitStillOpensTheTopMenu()
	{
		Server.Answer("shop/Init", new ResponseData_ShopInit { response_code = 2 });
		LoadScene<ShopScene>(SceneName.Shop, "shop/Init");
		Assert.True(StepUntil(() => Find<ShopTopController>()?.IsOpen == true && AppScene.IsScene));
	}

	/// <summary>Taps crystal on the top menu and the age band's button (0 to 2), and yes where the agreement dialog asks.</summary>
	static void ChooseAge(AppDefine.EAgeType age)
	{
		Find<ShopTopController>().OnClickButtonAgeCreate();
		Find<ShopAgeConfirmController>().OnClickButton((int)age);
		if (age != AppDefine.EAgeType.AgeL) Dialog("AgreementDialog").OnClickButtonYes();
	}

	/// <summary>The goods list that the tap opens, once its product list (these items) is loaded.</summary>
	GoodsListController Goods(System.Action tap, params ShopStoreProduct[] items)
	{
		Server.Answer("shop/List", new ResponseData_ShopGetProductList { itemList = items });
		tap();
		Assert.True(StepUntil(() => Find<GoodsListController>() != null && Get(Find<GoodsListController>(), "m_ItemList") != null, 60));
		return Find<GoodsListController>();
	}

	static PurchaseDialog Dialog(GoodsListController goods) => (PurchaseDialog)Get(goods, "m_PurchaseDialog");

	/// <summary>Taps the first product and answers yes in the purchase dialog.</summary>
	static void BuyFirst(GoodsListController goods)
	{
		Find<GoodsListItem>().OnClickButton();
		Assert.True(StepUntil(() => Dialog(goods)?.IsOpen == true, 10));
		EngineLoop.Step(30);
		Dialog(goods).OnClickButtonYes();
		EngineLoop.Step(30);
	}

	[Fact]
	public void CrystalPurchaseThroughTheStoreStaysUnpaidAndGrantsNothing()
	{
		ShopScene scene = OpenShop();
		Assert.Equal(500, RuntimeData.RealMoney);
		AppSystem.Instance.Begin(new[] { CrystalId }, null);	// as StartupScene starts the store
		GoodsListController goods = Goods(() => ChooseAge(AppDefine.EAgeType.AgeL), Crystal());

		BuyFirst(goods);

		Assert.NotNull(Get(AppSystem.Instance, "m_PurchaseBuyResult"));	// the store was asked
		Assert.Empty(Server.Sent("shop/BuyStone"));
		Assert.Equal(500, RuntimeData.RealMoney);
		Assert.Equal(0, scene.m_ServerDara.initData.billing_amount);
		Assert.Empty(SaveDataAccessor<SDPurchase>.Data.restore);
		Assert.Null(StoreManager.GetPurchasedProduct(CrystalId));
	}

	[Fact]
	public void PaidPurchaseSendsItsReceiptAndGrantsWhatTheServerLists()
	{
		ShopScene scene = OpenShop();
		AppSystem.Instance.Begin(new[] { CrystalId }, null);
		GoodsListController goods = Goods(() => ChooseAge(AppDefine.EAgeType.AgeL), Crystal());
		Server.Answer("shop/BuyStone", new ResponseData_BuyCrystal {
			billing_amount = 1200, purchase_list = new[] { new ItemData { num = 100, category = 131 } },
			user_vip_data = new UserVipData { level = 2 }, vmoney_data = new ShopVMoneyData { vmoney_total = 600 },
		});
		StoreManager.SetNextPurchaseResultForTests(StoreManager.PurchaseResultForTests.Paid);

		BuyFirst(goods);

		string receipt = Assert.Single(Server.Sent("shop/BuyStone"));
		Assert.Contains("\"productId\":\"" + CrystalId + "\"", receipt);
		Assert.Equal(600, RuntimeData.RealMoney);
		Assert.Empty(SaveDataAccessor<SDPurchase>.Data.restore);
		Assert.Null(StoreManager.GetPurchasedProduct(CrystalId));
		Assert.Equal(1200, scene.m_ServerDara.initData.billing_amount);
	}

	/// <summary>The two younger bands wait for a yes in the agreement dialog; adults go to the crystal shop at once.</summary>
	[Theory]
	[InlineData(0, AppDefine.EAgeType.AgeS, false)]
	[InlineData(1, AppDefine.EAgeType.AgeM, false)]
	[InlineData(2, AppDefine.EAgeType.AgeL, true)]
	public void AgeConfirmationComesBeforeTheCrystalShop(int button, AppDefine.EAgeType age, bool opensShop)
	{
		ShopScene scene = OpenShop();

		Find<ShopTopController>().OnClickButtonAgeCreate();
		Find<ShopAgeConfirmController>().OnClickButton(button);
		EngineLoop.Step(30);

		Assert.Equal(age, scene.m_CtrlParam.ageType);
		Assert.Equal(opensShop ? (int)ShopScene.EMenu.eChargeShop : (int)ShopScene.EMenu.eTop, scene.MenuId);
	}

	/// <summary>Under 15 a day's purchases stop at 5000, 15 to 18 at 20000: past that no purchase dialog opens.</summary>
	[Theory]
	[InlineData(AppDefine.EAgeType.AgeS, 3800, true)]
	[InlineData(AppDefine.EAgeType.AgeS, 3801, false)]
	[InlineData(AppDefine.EAgeType.AgeM, 19000, false)]
	[InlineData(AppDefine.EAgeType.AgeL, 100000, true)]
	public void AgeBandSpendingLimitDecidesWhetherThePurchaseDialogOpens(AppDefine.EAgeType age, int billing, bool opens)
	{
		OpenShop(billing);
		GoodsListController goods = Goods(() => ChooseAge(age), Crystal(1200));

		Find<GoodsListItem>().OnClickButton();

		Assert.Equal(opens, Dialog(goods)?.IsOpen == true);
	}

	/// <summary>An exchange paid in crystals is sent only when the crystals held cover its price.</summary>
	[Theory]
	[InlineData(300, true)]
	[InlineData(800, false)]
	public void ExchangeIsRequestedOnlyWithEnoughCrystals(int price, bool sent)
	{
		OpenShop();
		GoodsListController goods = Goods(Find<ShopTopController>().OnClickButtonMoneyShop,
			new ShopStoreProduct { shop_product_id = 2001, shop_schedule_id = 5, shop_payment_id = 6, price = price, num = 1000, cost_name = "crystal" });
		Server.Answer("shop/BuyProduct", new ResponseData_ShopBuyProduct {
			user_data = new UserData { game_money = 1100, stamina_data = new StaminaData(), level_data = new LevelData() },
			vmoney_data = new ShopVMoneyData { vmoney_total = 500 - price }, itemList = new ShopStoreProduct[0],
		});

		BuyFirst(goods);

		Assert.Equal(sent ? 1 : 0, Server.Count("shop/BuyProduct"));
		Assert.Equal(sent ? 1100 : 100, RuntimeData.GameMoney);
		Assert.Equal(sent ? 500 - price : 500, RuntimeData.RealMoney);
	}

	/// <summary>The shop's shortage dialogs share one name: each shows its own buttons, yes/no for game money, close for exchange money.</summary>
	[Fact]
	public void ShortageDialogsOfOneNameShowTheButtonsOfTheirType()
	{
		OpenShop();
		foreach (bool exchange in new[] { false, true, false, true })
		{
			if (exchange) AppUtil.OpenDialogShortOfExchangeMoney(); else AppUtil.OpenDialogShortOfGameMoney();
			EngineLoop.Step(30);
			AppDialog dialog = Dialog("ShortOfGameMoney");
			Assert.Equal(exchange, ((GameObject)Get(dialog, "m_ObjButtonClose"))?.activeSelf == true);
			Assert.Equal(!exchange, ((GameObject)Get(dialog, "m_ObjButtonLeft")).activeSelf);
			if (exchange) dialog.OnClickButtonClose(); else dialog.OnClickButtonNo();
			EngineLoop.Step(30);
		}
	}
}
