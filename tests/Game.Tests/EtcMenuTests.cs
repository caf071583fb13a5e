/*
 * Tests for the other-menu scene, each opening it through OpenOtherMenu with a minimal home/Init
 * answer and clicking through to a sub-screen. They check posted bodies, label texts, sound levels
 * and reloaded save data. Texts writes entries into the game's text table, so screens that show or
 * format localized text have strings; it must run before that text is needed. OpenOptions saves a
 * BGM volume of 0.75 first, so option tests can tell the saved volume from a live one. The last
 * two tests work outside the menu: the SNS prefab's screen capture and SocialPlatformManager's
 * achievement sending.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The other menu (option settings, data backup code, serial code, help and contact pages, SNS).</summary>
public class EtcMenuTests : GameTest
{
	/// <summary>The other-menu scene up to its top menu (VariousMenu), open; home/Init answered with a user.</summary>
	VariousMenuController OpenOtherMenu()
	{
		Server.Answer("home/Init", new ResponseData_HomeInit { userData = new Cosmicball.UserData(), vmoney_data = new Cosmicball.ShopVMoneyData() });
		var scene = LoadScene<EtcMenuScene>(SceneName.EtcMenu);
		Assert.True(StepUntil(() => Find<VariousMenuController>()?.IsOpen == true && !scene.IsLockInput(), 300));
		return Find<VariousMenuController>();
	}

	/// <summary>Texts of the game's text table (the table asset is not shipped), as "Sheet/id", text, ...</summary>
	static void Texts(params string[] texts)
	{
		// Starts from the current table so several calls in one test add up; a null table is
		// replaced by an empty JsonData.
		var data = ElveVia.TextData.GetText() ?? new LitJson.JsonData();
		// Arguments come in key/text pairs, so i steps by two; an odd count would index past the
		// end.
		for (int i = 0; i < texts.Length; i += 2) {
			// "Home/60402" splits into sheet "Home" and id "60402"; a key without a slash fails on
			// key[1].
			string[] key = texts[i].Split('/');
			if (!data.ContainsKey(key[0])) data[key[0]] = new LitJson.JsonData();
			data[key[0]][key[1]] = texts[i + 1];
		}
		// The table is private, so it is written back through Set.
		Set(ElveVia.TextData.Instance, "m_Data", data);
	}

	/// <summary>
	/// With the "{0}-{1}-{2}" text, twelve characters show as three groups of four. Nine characters
	/// still make three groups ("1234-5678-9"). Thirteen would need a fourth group, and the label
	/// stays empty.
	/// </summary>
	[Theory]
	[InlineData("AB12CD34EF56", "AB12-CD34-EF56")]
	[InlineData("123456789", "1234-5678-9")]
	[InlineData("1234567890123", "")]	// not three groups: not shown
	public void TransferCodeIsRequestedForTheSavedUserAndShownInThreeGroupsOfFour(string code, string shown)
	{
		// The user ID is saved before the menu opens, and the request is then checked to carry
		// "user_id":77.
		SaveDataAccessor<SDUserData>.Load();
		SaveDataAccessor<SDUserData>.Data.user.userID = 77;
		SaveDataAccessor<SDUserData>.Save();
		Server.Answer("home/TransferCode", new ResponseData_TransferCode { code = code });
		Texts("Home/60402", "{0}-{1}-{2}");
		var top = OpenOtherMenu();

		top.OnClickUserDate();
		Assert.True(StepUntil(() => Find<UserDataMenuContoroller>()?.IsOpen == true, 300));
		Find<UserDataMenuContoroller>().OnClickBackUp();

		Assert.True(StepUntil(() => Find<TransferCodePublishController>()?.IsOpen == true, 300));
		Assert.Contains(Server.Sent("home/TransferCode"), p => p.Contains("\"user_id\":77"));
		Assert.Equal(shown, ((UILabel)Get(Find<TransferCodePublishController>(), "m_CodeLavel")).text);
	}

	[Fact]
	public void SerialCodeFromTheMenusDialogIsSentAndItsAnswerShownButAnEmptyOneIsNot()
	{
		Texts("Home/60301", "enter a code", "Home/60305", "someone else's code", "Home/60304", "received: ");
		var top = OpenOtherMenu();
		top.OnClickSerialCode();
		var dialog = Find<HomeSerialCodeInputDialog>();
		Assert.True(dialog.IsOpen);
		var message = (UILabel)Get(dialog, "m_uiMessage");
		UIInput input = dialog.GetComponentInChildren<UIInput>();

		// OK with an empty input sends nothing and shows text 60301 instead.
		dialog.OnClickOK();
		EngineLoop.Step(5);
		Assert.Empty(Server.Sent("home/SerialCode"));
		Assert.Equal("enter a code", message.text);

		// An answer with no body and the already-input code keeps the dialog open with text 60305
		// and does not raise the system dialog.
		Server.Answer("home/SerialCode", null, HttpResponseDefine.CODE_FAILED_SERIALCODE_ALREADY_INPUT);
		input.value = "SERIAL-41";
		dialog.OnClickOK();
		Assert.Equal("{\"serial_code\":\"SERIAL-41\"}", Posted("home/SerialCode"));
		Assert.True(dialog.IsOpen);
		Assert.Equal("someone else's code", message.text);
		Assert.False(AppSystem.Instance.SystemDialog.IsOpen);	// not the general error dialog

		// A successful answer closes the input dialog; the confirm dialog shows text 60304
		// followed by the item's name.
		Server.Answer("home/SerialCode", new ResponseData_HomeSerialCode { serial_code_result = new Cosmicball.SerialCodeResult {
			input_count = 1, item = new Cosmicball.ItemData { name = "crystal x5" } } });
		input.value = "SERIAL-42";
		dialog.OnClickOK();
		Assert.Equal("{\"serial_code\":\"SERIAL-42\"}", Posted("home/SerialCode"));
		Assert.True(StepUntil(() => !dialog.IsOpen));
		Assert.True(Dialog("CfmDialog").IsOpen);
		Assert.Equal("received: crystal x5", Dialog("CfmDialog").Message);
	}

	/// <summary>The top menu's option dialog, opened over the saved BGM volume.</summary>
	(OptionMenuDialogController, UISlider bgm, UISlider se, UIToggle push) OpenOptions()
	{
		SaveDataAccessor<SDUserData>.Load();
		// 0.75 differs from every value the tests set, so both the slider's start value and
		// Cancel's restore can be seen.
		SaveDataAccessor<SDUserData>.Data.user.bgmVolume = 0.75f;
		SaveDataAccessor<SDUserData>.Save();
		var top = OpenOtherMenu();
		top.OnClickOption();
		Assert.True(StepUntil(() => Find<OptionMenuDialogController>()?.IsOpen == true, 300));
		var dialog = Find<OptionMenuDialogController>();
		var bgm = (UISlider)Get(dialog, "m_SliderBgm");
		Assert.Equal(0.75f, bgm.value);
		// The playing BGM already uses the saved volume when the dialog opens.
		Assert.Equal(0.75f, SoundPlayer.BgmObject.audio.volume);
		return (dialog, bgm, (UISlider)Get(dialog, "m_SliderSe"), (UIToggle)Get(dialog, "m_TogglePush"));
	}

	[Fact]
	public void OptionSettingsAreSavedAppliedToThePlayingSoundAndSentToTheServer()
	{
		// pn_suspend true shows as the push toggle off. Turning the toggle on is then expected to
		// post pn_suspend false, so the two hold opposite values.
		Server.Answer("option/GetOption", new ResponseData_OptionGetOption { pn_suspend = true });
		var (dialog, bgm, se, push) = OpenOptions();

		Assert.False(push.value);
		bgm.value = 0.25f;
		se.value = 0.5f;
		push.value = true;
		dialog.OnClickButton_OK();
		Assert.True(StepUntil(() => Server.Count("option/SetOption") > 0, 300));

		Assert.Contains("option/SetOption {\"pn_suspend\":false}", Server.Posts);
		// The menu track is still playing, so the new volume is checked on the sound that is
		// actually playing.
		Assert.Equal("bgm_002_menu", SoundPlayer.BgmName);
		Assert.Equal(0.25f, SoundPlayer.BgmObject.audio.volume);
		Assert.Equal(0.5f, SoundPlayer.SeVolume);
		// Reloading from storage proves all three settings were written, not just held in memory.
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
		// Setting value alone is not relied on; the handler is called as the slider's change would
		// call it.
		dialog.OnChangeBgm();	// the slider's change
		Assert.Equal(0.1f, SoundPlayer.BgmObject.audio.volume);
		dialog.OnClickButton_Cancel();
		EngineLoop.Step(10);

		// After Cancel the volume is back to the saved 0.75, and nothing was posted.
		Assert.Equal(0.75f, SoundPlayer.BgmObject.audio.volume);
		Assert.Empty(Server.Sent("option/SetOption"));
	}

	[Fact]
	public void HelpOpensTheResourceServersHelpPageInTheWebViewAndClosingHidesIt()
	{
		var top = OpenOtherMenu();

		top.OnClickHelp();
		var dialog = Find<WebViewDialog>();
		var view = dialog.GetComponentInChildren<WebView>();
		Assert.True(StepUntil(() => view.Visible, 300));
		// The help page is the resource server's base URL followed by "resource/help/".
		Assert.Equal(NetworkSetting.Instance.useNetworkInfo.resUrl + "resource/help/", view.Url);

		dialog.OnClickButtonClose();
		// Closing hides the view at once, with no engine steps in between.
		Assert.False(view.Visible);
	}

	[Fact]
	public void ContactPageCarriesTheFriendCodeAndEscapedUserNameFromTheServer()
	{
		// In the user name "A&B C", the & must appear as %26. Only the absence of a raw space is
		// checked, not how the space is encoded.
		Server.Answer("home/FriendCode", new ResponseData_HomeFriendCode { friend_code = "F01", user_name = "A&B C" });
		var top = OpenOtherMenu();

		top.OnClickContact();
		Assert.True(StepUntil(() => Find<WebView>()?.Visible == true, 300));

		string url = Find<WebView>().Url;
		Assert.StartsWith(NetworkSetting.Instance.useNetworkInfo.appUrl + "support/Support/?ID=F01&Name=A%26B", url);
		Assert.DoesNotContain(" ", url);
	}

	[Fact]
	public void SnsButtonSavesAScreenCaptureUnderPersistentDataPath()
	{
		// The SNS prefab is loaded directly rather than opened from the menu.
		var sns = Object.Instantiate(Resources.Load<GameObject>("[Dialog]SNS")).GetComponent<SnsManager>();
		string file = Path.Combine(Application.persistentDataPath, "screenshot.png");

		sns.ClickOnTwitter();

		Assert.True(StepUntil(() => File.Exists(file), 3));
		byte[] png = File.ReadAllBytes(file);
		// A PNG file starts with byte 0x89 followed by "PNG".
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
		// After the 8-byte signature and the IHDR chunk's 4-byte length and 4-byte type, width is
		// big-endian at bytes 16–19 and height at bytes 20–23. The image must match the screen
		// size.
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

		// With auto sign-in on, both sends report failure, and auto sign-in is off afterwards.
		Assert.Equal(new[] { false, false }, results);
		Assert.False(SocialPlatformManager.IsAutoSignIn);
	}
}
