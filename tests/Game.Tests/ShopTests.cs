using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>Job 18: the shop scene's init, the crystal shop's store purchase (unpaid unless a test says so) and the exchange shop.</summary>
public class ShopTests : ShopGachaTest
{
	const string CrystalId = "crystal_100";

	static ShopStoreProduct Crystal(int price = 1200) => new ShopStoreProduct {
		shop_product_id = 11, product_id = CrystalId, title = "100 crystals", num = 100, price = price,
	};

	ShopScene OpenShop(int billing = 0)
	{
		Server.Answer("shop/Init", new ResponseData_ShopInit {
			response_code = 1, billing_amount = billing, crystal_max = 100000, manny_max = 1000000,
			user_data = new UserData { game_money = 100, stamina_data = new StaminaData(), level_data = new LevelData() },
			vmoney_data = new ShopVMoneyData { vmoney_total = 500 }, user_vip_data = new UserVipData { level = 1 },
		});
		return LoadScene<ShopScene>(SceneName.Shop);
	}

	/// <summary>The goods list of a shop mode with its product list loaded, and the purchase dialog its prefab gives.</summary>
	GoodsListController Goods(ShopScene scene, GoodsListController.SHOP_MODE mode, params ShopStoreProduct[] items)
	{
		Server.Answer("shop/List", new ResponseData_ShopGetProductList { response_code = 1, itemList = items });
		var goods = Window<GoodsListController>(("m_Adapter", new GameObject().AddComponent<ListItemAdapter>()));
		var dialog = Window<PurchaseDialog>();
		dialog.OpenFunction = dialog.OnOpen;
		SetField(goods, "m_PurchaseDialog", dialog);
		goods.SetData(scene.m_ServerDara, scene.m_CtrlParam, mode, null);
		Assert.True(StepUntil(() => Field(goods, "m_ItemList") != null, 60));
		return goods;
	}

	static BoxCollider Box() => new GameObject().AddComponent<BoxCollider>();

	static PurchaseDialog Dialog(GoodsListController goods) => (PurchaseDialog)Field(goods, "m_PurchaseDialog");

	/// <summary>Taps the first product and answers yes in the purchase dialog.</summary>
	static void BuyFirst(GoodsListController goods, string onClick)
	{
		Call(goods, onClick, 0);
		Assert.True(StepUntil(() => Dialog(goods).IsOpen, 10));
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
		GoodsListController goods = Goods(scene, GoodsListController.SHOP_MODE.CHARGE_SHOP, Crystal());
		scene.m_CtrlParam.ageType = AppDefine.EAgeType.AgeL;

		BuyFirst(goods, "OnClickButtonProductList");

		Assert.NotNull(Field(AppSystem.Instance, "m_PurchaseBuyResult"));	// the store was asked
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
		GoodsListController goods = Goods(scene, GoodsListController.SHOP_MODE.CHARGE_SHOP, Crystal());
		scene.m_CtrlParam.ageType = AppDefine.EAgeType.AgeL;
		Server.Answer("shop/BuyStone", new ResponseData_BuyCrystal {
			response_code = 1, billing_amount = 1200, purchase_list = new[] { new ItemData { num = 100, category = 131 } },
			user_vip_data = new UserVipData { level = 2 }, vmoney_data = new ShopVMoneyData { vmoney_total = 600 },
		});
		StoreManager.SetNextPurchaseResultForTests(StoreManager.PurchaseResultForTests.Paid);

		BuyFirst(goods, "OnClickButtonProductList");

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
		var ageDialog = Window<ShopAgeConfirmController>(("m_AgeBtnList", new[] { new GameObject(), new GameObject(), new GameObject() }),
			("m_MoneyBtnList", new CMNUILabel[3]), ("m_CloseCollider", Box()));
		var top = Window<ShopTopController>(("m_AgeDialog", ageDialog),
			("m_BoxCrystal", Box()), ("m_BoxMoney", Box()), ("m_BoxItem", Box()), ("m_BoxSoul", Box()));
		top.SetData(scene.m_ServerDara, scene.m_CtrlParam);

		top.OnClickButtonAgeCreate();
		ageDialog.OnClickButton(button);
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
		ShopScene scene = OpenShop(billing);
		GoodsListController goods = Goods(scene, GoodsListController.SHOP_MODE.CHARGE_SHOP, Crystal(1200));
		scene.m_CtrlParam.ageType = age;

		Call(goods, "OnClickButtonProductList", 0);

		Assert.Equal(opens, Dialog(goods).IsOpen);
	}

	/// <summary>An exchange paid in crystals is sent only when the crystals held cover its price.</summary>
	[Theory]
	[InlineData(300, true)]
	[InlineData(800, false)]
	public void ExchangeIsRequestedOnlyWithEnoughCrystals(int price, bool sent)
	{
		ShopScene scene = OpenShop();
		GoodsListController goods = Goods(scene, GoodsListController.SHOP_MODE.MANNY_SHOP,
			new ShopStoreProduct { shop_product_id = 2001, shop_schedule_id = 5, shop_payment_id = 6, price = price, num = 1000, cost_name = "crystal" });
		Server.Answer("shop/BuyProduct", new ResponseData_ShopBuyProduct {
			response_code = 1, user_data = new UserData { game_money = 1100, stamina_data = new StaminaData(), level_data = new LevelData() },
			vmoney_data = new ShopVMoneyData { vmoney_total = 500 - price }, itemList = new ShopStoreProduct[0],
		});

		BuyFirst(goods, "OnClickButtonItemList");

		Assert.Equal(sent ? 1 : 0, Server.Sent("shop/BuyProduct").Count);
		Assert.Equal(sent ? 1100 : 100, RuntimeData.GameMoney);
		Assert.Equal(sent ? 500 - price : 500, RuntimeData.RealMoney);
	}
}
