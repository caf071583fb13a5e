using System.Linq;
using Cosmicball;
using ElveVia;
using UnityEngine;
using Xunit;

/// <summary>Jobs 5-9: home, missions, login stamps, present box, serial code.</summary>
public class HomeTests : TitleHomeTest
{
	HomeGadget m_Gadget;

	/// <summary>
	/// Home with its top menu (team drawer, banner list, menu badges) once home/Init is answered with init;
	/// screens adds the other screens the scene links to.
	/// </summary>
	HomeScene OpenHome(ResponseData_HomeInit init, System.Action screens = null)
	{
		init.response_code = 1;
		Server.Answer("home/Init", init);
		List<TeamMenuWidgetListItem>(Prefab<TeamMenuWidget>("[Widget]TeamMenu"), typeof(TeamMenuWidget), "m_TeamListAdapter");
		EngineLoop.LoadScene("Home");
		GameObject top = Screen<HomeTopController>("HomeTop", "m_Gadget");
		List<CmnBannerListItem>(top, typeof(HomeTopController), "m_Adapter");
		var gadget = top.GetComponentInChildren<HomeGadget>(true);
		Wire(gadget, "m_MissionBadge", "m_BoxBadge");
		foreach (Badge badge in gadget.GetComponentsInChildren<Badge>(true)) Wire(badge, "m_LabelNumber");
		screens?.Invoke();
		Assert.True(StepUntil(() => Find<HomeTopController>() != null && Find<HomeTopController>().IsOpen));
		m_Gadget = Find<HomeGadget>();
		return (HomeScene)SceneBase.Instance;
	}

	/// <summary>The number a menu badge shows, "" while hidden.</summary>
	string BadgeOf(string field)
	{
		var badge = (Badge)Field(typeof(HomeGadget), field).GetValue(m_Gadget);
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
		Assert.True(StepUntil(() => Server.Sent("home/Init").Count == 2));
		Assert.Contains("\"useTeamCache\":true", Server.Sent("home/Init")[1]);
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
		GameObject list = Screen<HomeMissionController>("HomeMissionList", "m_ObjEmpty");
		GameObject item = List<HomeMissionListItem>(list, typeof(HomeMissionController), "m_MissionAdapter");
		Part(item, "MissionReward", typeof(RewardGadget), "CreateLinkPrefab");
		Screen<HomeMissionDialogController>("[Dialog]MissionAchievementCondition", "m_MissionTitleLabel");
		Server.Answer("home/AchievementReward", new ResponseData_Achievement { response_code = 1,
			achievement_list = new MissionListData { nowPlay = new[] { Mission(6, 1) } }, achievement_data = Mission(5, 0) });
		Server.Answer("home/Present", new ResponseData_HomeGetPresentList { response_code = 1, mailData = new MailBoxData { mail_num = 4 } });
		home.OpenMenu((int)HomeScene.EMenu.eMission);
		EngineLoop.Step(5);

		var missions = Find<HomeMissionController>();
		missions.OnClickButtonTab(2);	// in progress: pressing one only shows its conditions
		Find<HomeMissionListItem>().OnClickNowPlayButton();
		EngineLoop.Step(5);
		Assert.Empty(Server.Sent("home/AchievementReward"));
		missions.OnClickButtonTab(1);
		Find<HomeMissionListItem>().OnClickReceiptButton();

		Assert.True(StepUntil(() => BadgeOf("m_BoxBadge") == "4"));
		Assert.Equal(new[] { "[5]" }, Server.Sent("home/AchievementReward"));
		Assert.Equal(new[] { "{\"page\":0}" }, Server.Sent("home/Present"));
		var dialog = Find<HomeMissionDialogController>();
		Assert.True(dialog.IsOpen);
		Assert.Equal("mission 5", dialog.GetComponentInChildren<CMNUILabel>(true).text);
	}

	[Fact]
	public void UnseenStampShowsItsRewardOnceAndThePopupClosesOnlyAfterIt()
	{
		var stamp = new StampAttachmentData { status = StampData.SendStatus.NoWatchStamp, name = "coin", num = 300 };
		OpenHome(new ResponseData_HomeInit { stampData = new StampData { attachment = new[] { stamp } } }, () => {
			GameObject popup = Screen<HomeStampController>("HomeStamp");
			GameObject item = List<HomeStampItem>(popup, typeof(HomeStampController), "m_Adapter", "m_Finish", "m_FinishAni", "m_NumLabel");
			Part(item, "StampRewardIcon", typeof(RewardGadget), "CreateRewardLinkPrefab");
			Part(popup, "CloseButton", typeof(BoxCollider), "CreateLinkPrefab");
			GameObject reward = Screen<HomeStampRewardDialog>("[Dialog]StampReward", "m_TitleLabel", "m_MsgLabel", "m_NoticeLabel");
			Part(reward, "RewardIcon", typeof(RewardGadget), "CreateRewardLinkPrefab");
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
		GameObject box = Screen<MailBoxController>("MailBox", "m_ObjEmpty", "m_ObjAll", "m_BarObj");
		Part(box, "CmnPagination", typeof(CmnPagination), "ReceiveLinkPrefab");
		Server.Answer("home/ReceivePresent", new ResponseData_HomeReceivePresent { response_code = 1,
			userData = new UserData { game_money = 700 }, vmoney_data = new ShopVMoneyData(), mailData = new MailBoxData { mail_num = 3, mail_list = new MailData[0] },
			mail_list_success = new MailData[0] });
		Server.Answer("home/GetAchievement", new ResponseData_GetAchievement { response_code = 1, achievement_list = new MissionListData { receipt = new[] { Mission(7, 0) } } });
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
		GameObject prefab = Prefab<HomeSerialCodeInputDialog>("SerialCode", "m_uiTitle", "m_uiMessage", "m_uiInput", "m_uiInputLabel", "m_uiErrorLabel");
		Part(prefab, "UseButton", typeof(CMNUILabel), "CreateLinkPrefab");
		var dialog = ((GameObject)Object.Instantiate(prefab)).GetComponent<HomeSerialCodeInputDialog>();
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
