using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 22: the other menu (option settings, data backup code, help and contact pages, SNS).</summary>
public class EtcMenuTests : GameTest
{
	[Fact]
	public void TransferCodeIsRequestedForTheSavedUserAndShownInGroupsOfFour()
	{
		SaveDataAccessor<SDUserData>.Load();
		SaveDataAccessor<SDUserData>.Data.user.userID = 77;
		SaveDataAccessor<SDUserData>.Save();
		Server.Answer("home/TransferCode", new ResponseData_TransferCode { code = "AB12CD34EF56" });
		var (scene, top) = OpenEtcMenu();
		var menu = Screen<UserDataMenuContoroller>(scene, "[Various]UserDateMenu");
		var window = TransferWindow(Screen<TransferCodePublishController>(scene, "CmnTransferCodePublishWindow"));

		top.OnClickUserDate();
		Assert.True(StepUntil(() => menu.IsOpen, 300));
		menu.OnClickBackUp();

		Assert.True(StepUntil(() => window.IsOpen, 300));
		Assert.Contains(Server.Sent("home/TransferCode"), p => p.Contains("\"user_id\":77"));
		Assert.Equal("AB12-CD34-EF56", ((UILabel)Get(window, "m_CodeLavel")).text);
	}

	/// <summary>The window with the code format of the game's text table (the table asset is not shipped).</summary>
	static TransferCodePublishController TransferWindow(TransferCodePublishController window)
	{
		var data = ElveVia.TextData.GetText() ?? new LitJson.JsonData();
		data["Home"] = new LitJson.JsonData();
		data["Home"]["60402"] = "{0}-{1}-{2}";
		Set(ElveVia.TextData.Instance, "m_Data", data);
		return window;
	}

	[Theory]
	[InlineData("123456789", "1234-5678-9")]
	[InlineData("1234567890123", "")]
	public void TransferCodeIsShownOnlyWhenItSplitsIntoThreeGroups(string code, string shown)
	{
		var window = TransferWindow(Build<TransferCodePublishController>());

		window.SetData("title", "top", "bottom", code);

		Assert.Equal(shown, ((UILabel)Get(window, "m_CodeLavel")).text);
	}

	/// <summary>The top menu's option dialog, opened over the saved BGM volume, its sliders wired as in the prefab.</summary>
	(OptionMenuDialogController, UISlider bgm, UISlider se, UIToggle push) OpenOptions()
	{
		SaveDataAccessor<SDUserData>.Load();
		SaveDataAccessor<SDUserData>.Data.user.bgmVolume = 0.75f;
		SaveDataAccessor<SDUserData>.Save();
		var (scene, top) = OpenEtcMenu();
		var dialog = Screen<OptionMenuDialogController>(scene, "CmnOptionMenu");
		var bgm = (UISlider)Get(dialog, "m_SliderBgm");
		var se = (UISlider)Get(dialog, "m_SliderSe");
		EventDelegate.Add(bgm.onChange, dialog.OnChangeBgm);
		EventDelegate.Add(se.onChange, dialog.OnChangeSe);
		top.OnClickOption();
		Assert.True(StepUntil(() => dialog.IsOpen, 300));
		Assert.Equal(0.75f, bgm.value);
		Assert.Equal(0.75f, SoundPlayer.BgmObject.audio.volume);
		return (dialog, bgm, se, (UIToggle)Get(dialog, "m_TogglePush"));
	}

	[Fact]
	public void OptionSettingsAreSavedAppliedToThePlayingSoundAndSentToTheServer()
	{
		Server.Answer("option/GetOption", new ResponseData_OptionGetOption { pn_suspend = true });
		var (dialog, bgm, se, push) = OpenOptions();

		Assert.False(push.value);
		bgm.value = 0.25f;
		se.value = 0.5f;
		push.value = true;
		dialog.OnClickButton_OK();
		Assert.True(StepUntil(() => Server.Count("option/SetOption") > 0, 300));

		Assert.Contains("option/SetOption {\"pn_suspend\":false}", Server.Posts);
		Assert.Equal("bgm_002_menu", SoundPlayer.BgmName);
		Assert.Equal(0.25f, SoundPlayer.BgmObject.audio.volume);
		Assert.Equal(0.5f, SoundPlayer.SeVolume);
		SaveDataAccessor<SDUserData>.Data = null;
		SaveDataAccessor<SDUserData>.Load();
		Assert.Equal(0.25f, SaveDataAccessor<SDUserData>.Data.user.bgmVolume);
		Assert.Equal(0.5f, SaveDataAccessor<SDUserData>.Data.user.seVolume);
		Assert.True(SaveDataAccessor<SDUserData>.Data.user.pushFlag);
	}

	[Fact]
	public void OptionCancelPutsTheSavedVolumeBackAfterASliderMovedItLive()
	{
		Server.Answer("option/GetOption", new ResponseData_OptionGetOption());
		var (dialog, bgm, _, _) = OpenOptions();

		bgm.value = 0.1f;
		Assert.Equal(0.1f, SoundPlayer.BgmObject.audio.volume);
		dialog.OnClickButton_Cancel();
		EngineLoop.Step(10);

		Assert.Equal(0.75f, SoundPlayer.BgmObject.audio.volume);
		Assert.Empty(Server.Sent("option/SetOption"));
	}

	[Fact]
	public void HelpOpensTheResourceServersHelpPageInTheWebViewAndClosingHidesIt()
	{
		var (_, top) = OpenEtcMenu();

		top.OnClickHelp();
		var dialog = Find<WebViewDialog>();
		var view = dialog.GetComponentInChildren<WebView>();
		Assert.True(StepUntil(() => view.Visible, 300));
		Assert.Equal(NetworkSetting.Instance.useNetworkInfo.resUrl + "resource/help/", view.Url);

		dialog.OnClickButtonClose();
		Assert.False(view.Visible);
	}

	[Fact]
	public void ContactPageCarriesTheFriendCodeAndEscapedUserNameFromTheServer()
	{
		Server.Answer("home/FriendCode", new ResponseData_HomeFriendCode { friend_code = "F01", user_name = "A&B C" });
		var (_, top) = OpenEtcMenu();

		top.OnClickContact();
		Assert.True(StepUntil(() => Find<WebView>()?.Visible == true, 300));

		string url = Find<WebView>().Url;
		Assert.StartsWith(NetworkSetting.Instance.useNetworkInfo.appUrl + "support/Support/?ID=F01&Name=A%26B", url);
		Assert.DoesNotContain(" ", url);
	}

	[Fact]
	public void SnsButtonSavesAScreenCaptureUnderPersistentDataPath()
	{
		var sns = new GameObject("Sns").AddComponent<SnsManager>();
		string file = Path.Combine(Application.persistentDataPath, "screenshot.png");

		sns.ClickOnTwitter();

		Assert.True(StepUntil(() => File.Exists(file), 3));
		byte[] png = File.ReadAllBytes(file);
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
		Assert.Equal(UnityEngine.Screen.width, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
		Assert.Equal(UnityEngine.Screen.height, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
	}

	[Fact]
	public void AchievementAfterAFailedAutoSignInReportsFailureAndStopsSigningIn()
	{
		SocialPlatformManager.IsAutoSignIn = true;
		var results = new List<bool>();

		SocialPlatformManager.SendAchievement("achievement", 100, results.Add);
		SocialPlatformManager.SendAchievement("achievement", 100, results.Add);

		Assert.Equal(new[] { false, false }, results);
		Assert.False(SocialPlatformManager.IsAutoSignIn);
	}
}
