/*
 * Tests for the home scene, run against answered server calls. Each case fills in a home/Init
 * reply and opens home through OpenHome. It then taps buttons by calling their handlers directly
 * and steps the engine until the screen they open is open. OpenHome also keeps the top menu's
 * gadget in m_Gadget, which BadgeOf reads, so BadgeOf only works after OpenHome. The checks cover
 * the request bodies posted as JSON text, the money and flags taken from replies, and the badge
 * numbers shown.
 */
using System.Linq;
using Cosmicball;
using ElveVia;
using UnityEngine;
using Xunit;

/// <summary>Home, missions, login stamps, present box.</summary>
public class HomeTests : GameTest
{
	/// <summary>
	/// The HomeGadget of the last opened top menu, found among inactive children as well; BadgeOf
	/// reads its Badge fields by name.
	/// </summary>
	HomeGadget m_Gadget;

	/// <summary>
	/// Home, once home/Init is answered with init (with a user, a banner and a mail list, which the real server always sends)
	/// and its top menu is open.
	/// </summary>
	HomeScene OpenHome(ResponseData_HomeInit init)
	{
		// Only fields left null are filled, so a case that sets its own user, banner or mail data
		// keeps it.
		init.userData ??= new UserData();
		init.vmoney_data ??= new ShopVMoneyData();
		init.bannerData ??= new[] { new HomeBannerData { resource = "b0" } };
		init.mailData ??= new MailBoxData { mail_list = new MailData[0] };
		// The answer is registered before the scene loads, because loading is what sends
		// home/Init.
		Server.Answer("home/Init", init);
		var home = LoadScene<HomeScene>(SceneName.Home);
		// Waiting for input to unlock as well as for the menu to open means later taps don't
		// arrive while the scene still locks input.
		Assert.True(StepUntil(() => Find<HomeTopController>()?.IsOpen == true && !home.IsLockInput()));
		m_Gadget = Find<HomeTopController>().GetComponentInChildren<HomeGadget>(true);
		return home;
	}

	/// <summary>Taps a home top button; gives the screen it opens once open.</summary>
	static T Open<T>(System.Action tap) where T : WindowBase
	{
		tap();
		// The tap runs first and the wait follows, so a screen that never opens fails here rather
		// than giving back null.
		Assert.True(StepUntil(() => Find<T>()?.IsOpen == true));
		return Find<T>();
	}

	/// <summary>The number a menu badge shows, "" while hidden.</summary>
	string BadgeOf(string field)
	{
		// field names one of the gadget's Badge fields, such as m_BoxBadge or m_MissionBadge.
		var badge = (Badge)Get(m_Gadget, field);
		// A hidden badge reads as "", so a case compares against "" for no badge; the label is
		// searched among inactive children too.
		return badge.gameObject.activeSelf ? badge.GetComponentInChildren<UILabel>(true).text : "";
	}

	static MissionData Mission(int id, int status)
	{
		// The title is "mission " plus the id, which the mission dialog test reads back; status
		// data and an empty reward array are set rather than left null.
		return new MissionData { mission_id = id, mission_status_id = status, mission_title = "mission " + id, mission_status_data = new MissionStatusData(), reward_data = new MissionRewardData[0] };
	}

	[Fact]
	public void HomeInitSendsTheTeamCacheStateAndSetsMoneyAndBadgesFromTheReply()
	{
		// The receipt list holds two missions with status 0 and one with status 2, and the mission
		// badge is expected to show 2; the box badge shows mail_num, also 2.
		OpenHome(new ResponseData_HomeInit {
			userData = new UserData { game_money = 1200, exchange_money = 30 },
			vmoney_data = new ShopVMoneyData { vmoney_total = 50 },
			mailData = new MailBoxData { mail_num = 2 },
			missionData = new MissionListData { receipt = new[] { Mission(1, 0), Mission(2, 0), Mission(3, 2) } },
			free_gacha = true,
		});

		// On the first home/Init nothing is cached yet, so the flag goes out as false.
		Assert.Contains("\"useTeamCache\":false", Server.Sent("home/Init")[0]);
		// RealMoney comes from vmoney_total (50), not from the user data.
		Assert.Equal(new[] { 1200, 50, 30 }, new[] { RuntimeData.GameMoney, RuntimeData.RealMoney, RuntimeData.ExchangeMoney });
		Assert.True(RuntimeData.FreeGacha);
		Assert.Equal("2", BadgeOf("m_BoxBadge"));
		Assert.Equal("2", BadgeOf("m_MissionBadge"));

		// coming back to home, the teams of the first reply are cached
		EngineLoop.LoadScene("Home");
		// Loading Home again sends a second home/Init, so the wait is on the request count and not
		// on the menu.
		Assert.True(StepUntil(() => Server.Count("home/Init") == 2));
		Assert.Contains("\"useTeamCache\":true", Server.Sent("home/Init")[1]);
	}

	[Fact]
	public void HomeInitsSubTutorialFlagPlaysAnUnseenSubTutorialAndItsCloseIsSent()
	{
		var type = SubTutorialManager.EType.GiftBox;
		// Every one of the low 24 bits is set except the GiftBox type's bit, and that is the sub
		// tutorial expected to play.
		OpenHome(new ResponseData_HomeInit { sub_tutorial_flag = 0xFFFFFF & ~(1 << (int)type) });

		Open<MailBoxController>(Find<HomeTopController>().OnPressMailBoxButton);	// the present box's page plays its sub tutorial
		Assert.True(SubTutorialManager.IsExist && SubTutorialManager.Instance.IsPlaying());
		EngineLoop.Step(5);
		SubTutorialManager.Instance.OnClickButtonClose();
		// Closing posts the type's number as a one-element array.
		Assert.Equal("[" + (int)type + "]", Posted("tutorial/SetSubTutorial"));
	}

	/// <summary>
	/// Only a count of exactly five is doubled: four stays four and six stays six.
	/// </summary>
	[Theory]
	[InlineData(4, 4)]
	[InlineData(5, 10)]
	[InlineData(6, 6)]
	public void FiveBannersAreListedTwiceSoTheListCanScrollRound(int banners, int listed)
	{
		var data = Enumerable.Range(0, banners).Select(i => new HomeBannerData { resource = "b" + i, scene_name = "Gacha" }).ToArray();
		OpenHome(new ResponseData_HomeInit { bannerData = data });
		Assert.Equal(listed, Find<HomeTopController>().GetComponentInChildren<ListItemAdapter>().ItemCount);
	}

	[Theory]
	[InlineData("EtcMenu", typeof(EtcMenuScene))]
	[InlineData("NoSuchScene", typeof(HomeScene))]
	public void BannerTapGoesToItsSceneWhenTheNameIsAScene(string sceneName, System.Type scene)
	{
		OpenHome(new ResponseData_HomeInit { bannerData = new[] { new HomeBannerData { resource = "b1", scene_name = sceneName } } });
		// EtcMenu names a scene, so the tap changes to it; NoSuchScene does not, so after 30 steps
		// SceneBase.Instance is still the HomeScene.
		Find<CmnBannerListItem>().OnClickButton();
		EngineLoop.Step(30);
		Assert.IsType(scene, SceneBase.Instance);
	}

	[Fact]
	public void ClaimingAReachedMissionSendsItsIdShowsItAndReloadsTheMail()
	{
		// Daily mission 5 (status 0) is the one to claim; mission 6 (status 1) is in progress.
		OpenHome(new ResponseData_HomeInit {
			missionData = new MissionListData { daily = new[] { Mission(5, 0) }, nowPlay = new[] { Mission(6, 1) }, receipt = new MissionData[0] },
			mailData = new MailBoxData { mail_num = 1 },
		});
		// The reward reply's achievement_data is mission 5, which the dialog then shows.
		Server.Answer("home/AchievementReward", new ResponseData_Achievement {
			achievement_list = new MissionListData { nowPlay = new[] { Mission(6, 1) } }, achievement_data = Mission(5, 0) });
		// The present reload answers mail_num 4, and that is the box badge number awaited below.
		Server.Answer("home/Present", new ResponseData_HomeGetPresentList { mailData = new MailBoxData { mail_num = 4 } });
		var missions = Open<HomeMissionController>(Find<HomeTopController>().OnClickButtonMissionList);

		missions.OnClickButtonTab(2);	// in progress: pressing one only shows its conditions
		Find<HomeMissionListItem>().OnClickNowPlayButton();
		EngineLoop.Step(5);
		// Pressing an in-progress mission sends no reward request.
		Assert.Empty(Server.Sent("home/AchievementReward"));
		var dialog = Find<HomeMissionDialogController>();
		Assert.Equal("mission 6", ((UILabel)Get(dialog, "m_MissionTitleLabel")).text);
		missions.OnClickButtonTab(1);
		Find<HomeMissionListItem>().OnClickReceiptButton();

		// The box badge reaching 4 shows that the home/Present reload has answered after the
		// claim.
		Assert.True(StepUntil(() => BadgeOf("m_BoxBadge") == "4"));
		Assert.Equal(new[] { "[5]" }, Server.Sent("home/AchievementReward"));
		Assert.Equal(new[] { "{\"page\":0}" }, Server.Sent("home/Present"));
		// The same dialog object stays open and now shows the claimed mission.
		Assert.True(dialog.IsOpen);
		Assert.Equal("mission 5", ((UILabel)Get(dialog, "m_MissionTitleLabel")).text);
	}

	[Fact]
	public void UnseenStampShowsItsRewardOnceAndThePopupClosesOnlyAfterIt()
	{
		var stamp = new StampAttachmentData { status = StampData.SendStatus.NoWatchStamp, name = "coin", num = 300 };
		OpenHome(new ResponseData_HomeInit { stampData = new StampData { attachment = new[] { stamp } } });

		Assert.True(Find<HomeStampController>().IsOpen);
		Assert.True(StepUntil(() => Find<HomeStampRewardDialog>() != null && Find<HomeStampRewardDialog>().IsOpen));
		BoxCollider close = ((GameObject)Get(Find<HomeStampController>(), "m_CloseBtnObj")).GetComponent<BoxCollider>();
		// The popup's close collider stays disabled while the reward dialog is open.
		Assert.False(close.enabled);

		Find<HomeStampRewardDialog>().OnCloseButton();
		Assert.True(close.enabled);
		// Once the reward has been seen, the top menu no longer asks for stamp confirmation.
		Assert.False(Find<HomeTopController>().StampConfirmation());
	}

	[Fact]
	public void BulkReceiveSendsOnlyThePresentsThatFitAndTakesMoneyFromTheReply()
	{
		PresentAttachmentData Item(int category, int num, int has, int max) { return new PresentAttachmentData { category = category, num = num, has_num = has, num_max = max }; }
		MailData Mail(int id, int type, PresentAttachmentData attachment) { return new MailData { mail_id = id, mail_type = type, attachment = new[] { attachment } }; }
		// Trace: mail 1 gives 0+100=100, under 999; mail 2 gives 899+100=999, equal to num_max,
		// and is left, so a present must stay below its max; mail 3 is type 2; of the two units
		// only the first fits, since 9 owned plus 1 reaches the limit of 10.
		OpenHome(new ResponseData_HomeInit { mailData = new MailBoxData { mail_num = 5, unit_num = 9, unit_limit = 10, mail_list = new[] {
			Mail(1, 1, Item(1, 100, 0, 999)),			// fits
			Mail(2, 1, Item(1, 100, 899, 999)),			// reaches the limit: left
			Mail(3, 2, Item(1, 1, 0, 9)),				// a message: left
			Mail(4, 1, new PresentAttachmentData { category = 200, unit_data = new UnitData() }),	// the tenth unit: fits
			Mail(5, 1, new PresentAttachmentData { category = 200, unit_data = new UnitData() }),	// an eleventh: left
		} } });
		// The reply's game_money 700 and mail_num 3 are what the money and box badge checks below
		// expect.
		Server.Answer("home/ReceivePresent", new ResponseData_HomeReceivePresent {
			userData = new UserData { game_money = 700 }, vmoney_data = new ShopVMoneyData(), mailData = new MailBoxData { mail_num = 3, mail_list = new MailData[0] },
			mail_list_success = new MailData[0] });
		// After receiving, the achievement list is fetched again; its one receipt mission is what
		// turns the mission badge to 1.
		Server.Answer("home/GetAchievement", new ResponseData_GetAchievement { achievement_list = new MissionListData { receipt = new[] { Mission(7, 0) } } });
		var box = Open<MailBoxController>(Find<HomeTopController>().OnPressMailBoxButton);

		box.OnClickReceiveAllButton();

		Assert.True(StepUntil(() => BadgeOf("m_MissionBadge") == "1"));
		Assert.Equal(new[] { "{\"mail_id_list\":[1,4]}" }, Server.Sent("home/ReceivePresent"));
		Assert.Equal(700, RuntimeData.GameMoney);
		Assert.Equal("3", BadgeOf("m_BoxBadge"));
	}
}
