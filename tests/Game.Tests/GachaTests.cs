using System.Linq;
using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>The gacha scene's init, the buy dialog's draw request, what the game does with its answer, and the movie and result that follow.</summary>
public class GachaTests : GameTest
{
	static GachaData.GachaButton Button(int reason) => new GachaData.GachaButton {
		gacha_id = 71, payment_id = 9, price = 300, play_count = 1, play_count_min = 1, play_count_max = 1, draw_count = 1, has_num = 500,
		unavailable_reason = reason, item = new ItemData { category = (int)AppDefine.ItemCategory.eChargeStone, name = "crystal" },
	};

	static ResponseData_GachaInit Init(int reason) => new ResponseData_GachaInit {
		unit_num = 10, unit_limit = 50, friend_code = "F1",
		userData = new UserData { game_money = 100, exchange_money = 5, stamina_data = new StaminaData(), level_data = new LevelData() },
		vmoney_data = new ShopVMoneyData { vmoney_total = 500 },
		gachaList = new[] { new GachaData { gacha_schedule_id = 7, gacha_name = "Premium", available_button = new[] { Button(reason) } } },
	};

	/// <summary>The scene after gacha/Init with its top screen open, the draw's button (its reason given) shown as the one buy button.</summary>
	GachaScene OpenGacha(int reason = 0)
	{
		Server.Answer("gacha/Init", Init(reason));
		GachaScene scene = LoadScene<GachaScene>(SceneName.Gacha, "gacha/Init");
		Assert.True(StepUntil(() => Find<GachaTopController>()?.IsOpen == true));
		return scene;
	}

	/// <summary>Taps the buy button (NGUI sends it OnClick), then OK in the buy dialog it opens.</summary>
	static void Draw()
	{
		Find<GachaBayButton>().gameObject.SendMessage("OnClick");
		var dialog = Find<GachaBuyDialogController>();
		Assert.True(dialog.IsOpen);
		dialog.OnClick();
	}

	static ResponseData_GachaPlay Play(GachaScene scene) => new ResponseData_GachaPlay {
		response_code = 1, unit_num = 11, unit_limit = 50, skillArray = new SkillData[0], skillParamArray = new SkillParamData[0],
		prizeUnitArray = new[] { new UnitData { unit_id = 901, rarity = 4 } },
		userData = new UserData { game_money = 100 }, vmoney_data = new ShopVMoneyData { vmoney_total = 200 },
		gachaList = scene.m_ServerDara.gachaArray,
	};

	[Fact]
	public void DrawSendsTheChosenButtonAndTakesInThePrizesAndNewBalance()
	{
		GachaScene scene = OpenGacha();
		Assert.Equal(500, RuntimeData.RealMoney);
		Assert.Equal(10, scene.m_ServerDara.unit_num);

		Server.Answer("gacha/Play", Play(scene));
		Draw();
		Assert.True(StepUntil(() => scene.m_CtrlParam.prizeUnitArray != null, 60));

		Assert.Equal(new[] { "[7,71,9,1]" }, Server.Sent("gacha/Play"));
		Assert.Equal(901, scene.m_CtrlParam.prizeUnitArray[0].unit_id);
		Assert.Equal(200, RuntimeData.RealMoney);
		Assert.Equal(11, scene.m_ServerDara.unit_num);
		Assert.Equal(7, RuntimeData.PlayGachaID);
	}

	/// <summary>The draw plays the movie with the prize, the movie hands on to the result showing it, and the result goes back to the top.</summary>
	[Fact]
	public void DrawPlaysTheMovieThenTheResultShowsThePrizeAndGoesBackToTheTop()
	{
		GachaScene scene = OpenGacha();
		Server.Answer("gacha/Play", Play(scene));
		Draw();

		Assert.True(StepUntil(() => Find<GachaMovieScene>() != null));
		var movie = Find<GachaMovieScene>();
		Assert.False(scene.gameObject.activeSelf);
		Assert.NotNull(((GameObject)Get(movie, "m_ObjItem")).transform.Find("model"));	// the one prize's model

		Assert.True(StepUntil(() => !AppSystem.IsFading));	// the movie's fade-in
		movie.OnTouchScreen();
		movie.OnClickButtonSkip();
		Assert.True(StepUntil(() => Find<GachaResultController>()?.IsOpen == true));
		Assert.True(scene.gameObject.activeSelf);
		Assert.Null(Find<GachaMovieScene>());
		Assert.Equal(901, ((UnitData)Get(Find<GachaResultItem>(), "m_UnitData")).unit_id);

		var result = Find<GachaResultController>();
		result.OnClickButtonSkip();
		Assert.True(StepUntil(() => scene.m_CtrlParam.finishResult && !scene.IsLockInput()));
		result.OnClickCloseButton();
		Assert.True(StepUntil(() => Find<GachaTopController>()?.IsOpen == true && !result.IsOpen));
		Assert.Equal((int)GachaScene.EMenu.eTop, scene.MenuId);
	}

	/// <summary>A button the server marks unavailable (too few crystals, VIP rank, daily limit) sends no draw.</summary>
	[Theory]
	[InlineData(AppDefine.EGachaUnavailableReason.PayItem)]
	[InlineData(AppDefine.EGachaUnavailableReason.VipLevel)]
	[InlineData(AppDefine.EGachaUnavailableReason.DailyLimit)]
	public void UnavailableButtonSendsNoDraw(AppDefine.EGachaUnavailableReason reason)
	{
		GachaScene scene = OpenGacha((int)reason);
		Server.Answer("gacha/Play", Play(scene));

		Draw();
		EngineLoop.Step(10);

		Assert.Empty(Server.Sent("gacha/Play"));
		Assert.Null(scene.m_CtrlParam.prizeUnitArray);
		Assert.Equal(500, RuntimeData.RealMoney);
	}

	/// <summary>The gacha-only maintenance code goes to the error handling: its body is not taken as a draw.</summary>
	[Fact]
	public void GachaMaintenanceCodeYieldsNoPrizes()
	{
		GachaScene scene = OpenGacha();
		Server.Answer("gacha/Play", Play(scene), HttpResponseDefine.CODE_MAINTENANCE_GACHA);

		Draw();
		EngineLoop.Step(10);

		Assert.Single(Server.Sent("gacha/Play"));
		Assert.Null(scene.m_CtrlParam.prizeUnitArray);
		Assert.Equal(500, RuntimeData.RealMoney);
		Assert.Equal(10, scene.m_ServerDara.unit_num);
	}

	/// <summary>A tap on a gacha in the list (the list shows them in its own order) picks that gacha and marks that item alone.</summary>
	[Fact]
	public void TappingAGachaInTheListPicksAndMarksThatGacha()
	{
		ResponseData_GachaInit init = Init(0);
		init.gachaList = new[] { 7, 8, 9, 10 }.Select(id => new GachaData { gacha_schedule_id = id, gacha_name = "G" + id, available_button = new[] { Button(0) } }).ToArray();
		Server.Answer("gacha/Init", init);
		GachaScene scene = LoadScene<GachaScene>(SceneName.Gacha, "gacha/Init");
		Assert.True(StepUntil(() => Find<GachaTopController>()?.IsOpen == true));

		GachaButtonListItem[] items = Object.FindObjectsOfType<GachaButtonListItem>();
		items.Single(i => i.ItemData.gachaDara.gacha_schedule_id == 8).gameObject.SendMessage("OnClick");
		EngineLoop.Step(3);

		Assert.Equal(8, scene.m_CtrlParam.currentGacha.gacha_schedule_id);
		Assert.Equal(new[] { 8 }, items.Where(i => i.ItemData.selected).Select(i => i.ItemData.gachaDara.gacha_schedule_id));
	}

	/// <summary>Closing an error dialog over a draw whose banner is a texture leaves the web banner hidden.</summary>
	[Fact]
	public void ClosingAnErrorDialogKeepsTheWebBannerHiddenOverATextureBanner()
	{
		ResponseData_GachaInit init = Init(0);
		init.gachaList[0].banner_list = new[] { new GachaBannerData { resource = "gacha_71" } };
		Server.Answer("gacha/Init", init);
		LoadScene<GachaScene>(SceneName.Gacha, "gacha/Init");
		Assert.True(StepUntil(() => Find<GachaTopController>()?.IsOpen == true));
		var banner = (WebView)Get(Find<GachaTopController>(), "m_WebViewBanner");
		Assert.False(banner.Visible);

		Server.Answer("gacha/Play", null, HttpResponseDefine.CODE_FAILED_GACHA_PLAYCOUNT_OVER_TOTAL);
		Draw();
		AppSystemDialog dialog = AppSystem.Instance.SystemDialog;
		Assert.True(StepUntil(() => dialog != null && dialog.IsOpen));
		dialog.OnRightButton();
		EngineLoop.Step(30);

		Assert.False(banner.Visible);
	}

	/// <summary>The gacha has no 3D unit: the unit profile still gives the music back at its volume on close.</summary>
	[Fact]
	public void ClosingTheUnitProfileWithoutA3DUnitKeepsTheMusicVolume()
	{
		GachaScene scene = OpenGacha();
		SoundPlayer.BgmVolume = 0.7f;
		scene.m_CtrlParam.selectUnit = new UnitData { unit_id = 901, voice_resource = "901" };
		scene.OpenMenuAnimWait((int)GachaScene.EMenu.eUnitProfile);
		Assert.True(StepUntil(() => Find<UnitProfileController>()?.IsOpen == true && !scene.IsLockInput()));

		Find<UnitProfileController>().OnClickButton();
		Assert.Equal(0.7f, SoundPlayer.BgmVolume);
	}
}
