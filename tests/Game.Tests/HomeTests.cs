using System.Linq;
using Cosmicball;
using ElveVia;
using UnityEngine;
using Xunit;

/// <summary>Jobs 5-9: home, missions, login stamps, present box, serial code.</summary>
public class HomeTests : GameTest
{
	HomeGadget m_Gadget;

	/// <summary>
	/// Home with its top menu (team drawer, banner list, menu badges) once home/Init is answered with init;
	/// screens adds the other screens the scene links to.
	/// </summary>
	HomeScene OpenHome(ResponseData_HomeInit init, System.Action<HomeScene> screens = null)
	{
		Server.Answer("home/Init", init);
		var home = LoadScene<HomeScene>(SceneName.Home);
		var top = Screen<HomeTopController>(home, "HomeTop");
		Items<CmnBannerListItem>(top);
		m_Gadget = top.GetComponentInChildren<HomeGadget>(true);
		screens?.Invoke(home);
		Assert.True(StepUntil(() => top.IsOpen));
		return home;
	}

	/// <summary>The number a menu badge shows, "" while hidden.</summary>
	string BadgeOf(string field)
	{
		var badge = (Badge)Get(m_Gadget, field);
		return badge.gameObject.activeSelf ? badge.GetComponentInChildren<UILabel>(true).text : "";
	}

	static MissionData Mission(int id, int status)
	{
		return new MissionData { mission_id = id, mission_status_id = status, mission_title = "mission " + id, mission_status_data = new MissionStatusData(), reward_data = new MissionRewardData[0] };
	}

	[Fact]
	public void HomeInitSendsTheTeamCacheStateAndSetsMoneyAndBadgesFromTheReply()
	{
		OpenHome(new ResponseData_HomeInit {
			userData = new UserData { game_money = 1200, exchange_money = 30 },
			vmoney_data = new ShopVMoneyData { vmoney_total = 50 },
			mailData = new MailBoxData { mail_num = 2 },
			missionData = new MissionListData { receipt = new[] { Mission(1, 0), Mission(2, 0), Mission(3, 2) } },
			free_gacha = true,
		});

		Assert.Contains("\"useTeamCache\":false", Server.Sent("home/Init")[0]);
		Assert.Equal(new[] { 1200, 50, 30 }, new[] { RuntimeData.GameMoney, RuntimeData.RealMoney, RuntimeData.ExchangeMoney });
		Assert.True(RuntimeData.FreeGacha);
		Assert.Equal("2", BadgeOf("m_BoxBadge"));
		Assert.Equal("2", BadgeOf("m_MissionBadge"));

		// coming back to home, the teams of the first reply are cached
		EngineLoop.LoadScene("Home");
		Assert.True(StepUntil(() => Server.Count("home/Init") == 2));
		Assert.Contains("\"useTeamCache\":true", Server.Sent("home/Init")[1]);
	}

	[Fact]
	public void HomeInitsSubTutorialFlagPlaysAnUnseenSubTutorialAndItsCloseIsSent()
	{
		var type = SubTutorialManager.EType.FriendTop;
		HomeScene home = OpenHome(new ResponseData_HomeInit { sub_tutorial_flag = 0xFFFFFF & ~(1 << (int)type) });
		Set(home, "m_FrontPanel", home.Panel2D());
		Fill(Prefab<SubTutorialManager>("Prefabs/Common/Tutorial/TutorialSub"));

		Build<CaptionWidget>().SetSubTutorialType(type);
		Assert.True(SubTutorialManager.IsExist && SubTutorialManager.Instance.IsPlaying());
		EngineLoop.Step(5);
		SubTutorialManager.Instance.OnClickButtonClose();
		Assert.Equal("[" + (int)type + "]", Posted("tutorial/SetSubTutorial"));
	}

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
	[InlineData("Gacha", typeof(GachaScene))]
	[InlineData("NoSuchScene", typeof(HomeScene))]
	public void BannerTapGoesToItsSceneWhenTheNameIsAScene(string sceneName, System.Type scene)
	{
		OpenHome(new ResponseData_HomeInit { bannerData = new[] { new HomeBannerData { resource = "b1", scene_name = sceneName } } });
		Find<CmnBannerListItem>().OnClickButton();
		EngineLoop.Step(30);
		Assert.IsType(scene, SceneBase.Instance);
	}

	[Fact]
	public void ClaimingAReachedMissionSendsItsIdShowsItAndReloadsTheMail()
	{
		HomeScene home = OpenHome(new ResponseData_HomeInit {
			missionData = new MissionListData { daily = new[] { Mission(5, 0) }, nowPlay = new[] { Mission(6, 1) }, receipt = new MissionData[0] },
			mailData = new MailBoxData { mail_num = 1 },
		});
		var missions = Screen<HomeMissionController>(home, "HomeMissionList");
		Part(Items<HomeMissionListItem>(missions, "m_MissionAdapter"), "MissionReward", typeof(RewardGadget), "CreateLinkPrefab");
		var dialog = Screen<HomeMissionDialogController>(home, "[Dialog]MissionAchievementCondition");
		Server.Answer("home/AchievementReward", new ResponseData_Achievement {
			achievement_list = new MissionListData { nowPlay = new[] { Mission(6, 1) } }, achievement_data = Mission(5, 0) });
		Server.Answer("home/Present", new ResponseData_HomeGetPresentList { mailData = new MailBoxData { mail_num = 4 } });
		home.OpenMenu((int)HomeScene.EMenu.eMission);
		EngineLoop.Step(5);

		missions.OnClickButtonTab(2);	// in progress: pressing one only shows its conditions
		Find<HomeMissionListItem>().OnClickNowPlayButton();
		EngineLoop.Step(5);
		Assert.Empty(Server.Sent("home/AchievementReward"));
		missions.OnClickButtonTab(1);
		Find<HomeMissionListItem>().OnClickReceiptButton();

		Assert.True(StepUntil(() => BadgeOf("m_BoxBadge") == "4"));
		Assert.Equal(new[] { "[5]" }, Server.Sent("home/AchievementReward"));
		Assert.Equal(new[] { "{\"page\":0}" }, Server.Sent("home/Present"));
		Assert.True(dialog.IsOpen);
		Assert.Equal("mission 5", ((UILabel)Get(dialog, "m_MissionTitleLabel")).text);
	}

	[Fact]
	public void UnseenStampShowsItsRewardOnceAndThePopupClosesOnlyAfterIt()
	{
		var stamp = new StampAttachmentData { status = StampData.SendStatus.NoWatchStamp, name = "coin", num = 300 };
		OpenHome(new ResponseData_HomeInit { stampData = new StampData { attachment = new[] { stamp } } }, home => {
			var popup = Screen<HomeStampController>(home, "HomeStamp");
			Part(Items<HomeStampItem>(popup), "StampRewardIcon", typeof(RewardGadget), "CreateRewardLinkPrefab");
			Part(popup, "CloseButton", typeof(BoxCollider), "CreateLinkPrefab");
			Part(Screen<HomeStampRewardDialog>(home, "[Dialog]StampReward"), "RewardIcon", typeof(RewardGadget), "CreateRewardLinkPrefab");
		});

		Assert.True(Find<HomeStampController>().IsOpen);
		Assert.True(StepUntil(() => Find<HomeStampRewardDialog>() != null && Find<HomeStampRewardDialog>().IsOpen));
		BoxCollider close = Find<HomeStampController>().GetComponentInChildren<BoxCollider>(true);
		Assert.False(close.enabled);

		Find<HomeStampRewardDialog>().OnCloseButton();
		Assert.True(close.enabled);
		Assert.False(Find<HomeTopController>().StampConfirmation());
	}

	[Fact]
	public void BulkReceiveSendsOnlyThePresentsThatFitAndTakesMoneyFromTheReply()
	{
		PresentAttachmentData Item(int category, int num, int has, int max) { return new PresentAttachmentData { category = category, num = num, has_num = has, num_max = max }; }
		MailData Mail(int id, int type, PresentAttachmentData attachment) { return new MailData { mail_id = id, mail_type = type, attachment = new[] { attachment } }; }
		HomeScene home = OpenHome(new ResponseData_HomeInit { mailData = new MailBoxData { mail_num = 5, unit_num = 9, unit_limit = 10, mail_list = new[] {
			Mail(1, 1, Item(1, 100, 0, 999)),			// fits
			Mail(2, 1, Item(1, 100, 899, 999)),			// reaches the limit: left
			Mail(3, 2, Item(1, 1, 0, 9)),				// a message: left
			Mail(4, 1, new PresentAttachmentData { category = 200, unit_data = new UnitData() }),	// the tenth unit: fits
			Mail(5, 1, new PresentAttachmentData { category = 200, unit_data = new UnitData() }),	// an eleventh: left
		} } });
		var box = Screen<MailBoxController>(home, "MailBox");
		Part(box, "CmnPagination", typeof(CmnPagination), "ReceiveLinkPrefab");
		Server.Answer("home/ReceivePresent", new ResponseData_HomeReceivePresent {
			userData = new UserData { game_money = 700 }, vmoney_data = new ShopVMoneyData(), mailData = new MailBoxData { mail_num = 3, mail_list = new MailData[0] },
			mail_list_success = new MailData[0] });
		Server.Answer("home/GetAchievement", new ResponseData_GetAchievement { achievement_list = new MissionListData { receipt = new[] { Mission(7, 0) } } });
		home.OpenMenu((int)HomeScene.EMenu.eMailBox);
		EngineLoop.Step(5);

		Find<MailBoxController>().OnClickReceiveAllButton();

		Assert.True(StepUntil(() => BadgeOf("m_MissionBadge") == "1"));
		Assert.Equal(new[] { "{\"mail_id_list\":[1,4]}" }, Server.Sent("home/ReceivePresent"));
		Assert.Equal(700, RuntimeData.GameMoney);
		Assert.Equal("3", BadgeOf("m_BoxBadge"));
	}

	[Fact]
	public void SerialCodeDialogHandsOnTheTypedCodeButNotAnEmptyOne()
	{
		var dialog = Build<HomeSerialCodeInputDialog>();
		Part(dialog, "UseButton", typeof(CMNUILabel), "CreateLinkPrefab");
		string sent = null;
		dialog.SetData(code => sent = code);
		UIInput input = dialog.GetComponentInChildren<UIInput>();

		dialog.OnClickOK();
		Assert.Null(sent);
		input.value = "SERIAL-42";
		dialog.OnClickOK();
		Assert.Equal("SERIAL-42", sent);
	}
}
