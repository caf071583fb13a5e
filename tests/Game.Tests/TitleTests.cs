/*
 * Drives the title scene against the scripted server. Each test sets the answers for title/Init,
 * filelist/Android, login/Auth or title/Transfer, opens the scene from the host's table, and then
 * calls the controllers' and dialogs' click methods as their prefab buttons do. It then checks the
 * posted request JSON, the saved user data, and which scene or dialog is open. SaveUser has to run
 * before the scene loads so the scene reads a returning player. OpenTitle returns false when the
 * top menu never opens, which is how the maintenance cases show a blocked start.
 */
using System.IO;
using ElveVia;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>Title and account (TitleScene, TitleTopController and the title dialogs).</summary>
public class TitleTests : GameTest
{
	/// <summary>
	/// Loads the user record, sets the pass phrase and id, and saves it, so the title scene's own
	/// load finds a returning user.
	/// </summary>
	static void SaveUser(string passPhrase, uint userId)
	{
		SaveDataAccessor<SDUserData>.Load();
		SaveDataAccessor<SDUserData>.Data.user.passPhrase = passPhrase;
		SaveDataAccessor<SDUserData>.Data.user.userID = userId;
		SaveDataAccessor<SDUserData>.Save();
	}

	/// <summary>The title scene, the player's first; true once its top menu is open.</summary>
	bool OpenTitle()
	{
		EngineLoop.LoadScene(SceneName.Title);
		// The ?. is needed because the controller may not exist yet in early frames; this waits
		// the default 600 frames.
		return StepUntil(() => Find<TitleTopController>()?.IsOpen == true);
	}

	[Fact]
	public void StartLoadsTheListedFilesAndGoesOnToStartup()
	{
		SaveUser("phrase-7", 7);
		byte[] bundle = { 1, 2, 3, 4 };
		// The path joins resource/, the list's folder "v1", the platform and name.type, so the
		// test only passes if the download asks for exactly that file.
		Server.Files["resource/v1/Android/Common.unity3d"] = bundle;
		var list = new FILE_LIST_DATA { folder = "v1", diskSize = "0" };
		// The size (4) and the MD5 hash both describe the same four bytes; the hash also names the
		// folder the bundle must end up in.
		list.files = new[] { new FILE_LIST { name = "Common", type = "unity3d", size = bundle.Length, hash = Md5(bundle) } };
		// fileList is the file list as a JSON string inside the title response.
		Server.Answer("filelist/Android", new ResponseData_TitleInit { fileList = JsonMapper.ToJson(list) });

		Assert.True(OpenTitle());
		// Only the first request carries the saved id 7; the later filelist/Android request sends
		// user_id 0.
		Assert.Equal(new[] { "{\"user_id\":7,\"full_download\":false}" }, Server.Sent("title/Init"));

		Find<TitleTopController>().OnClickButton();

		Assert.True(StepUntil(() => SceneBase.Instance is StartupScene));
		Assert.Equal(new[] { "{\"user_id\":0,\"full_download\":false}" }, Server.Sent("filelist/Android"));
		Assert.Equal(bundle, File.ReadAllBytes(AppDefine.Constant.AssetBundlePath + Md5(bundle) + "/Common.unity3d"));
	}

	[Fact]
	public void MaintenanceHoldsTheTopMenuUntilARetryComesBackClear()
	{
		// A non-empty maintenance_text keeps the top menu closed, so OpenTitle gives up after 600
		// frames.
		Server.Answer("title/Init", new ResponseData_TitleInit { maintenance_text = "until 15:00" });
		Assert.False(OpenTitle());
		var dialog = Find<TitleMaintenanceDialog>();
		Assert.True(dialog.IsOpen);

		// A null answer makes the server send an empty map with response_code 1, so the retry
		// comes back clear.
		Server.Answer("title/Init", null);
		dialog.OnClickButtonClose();

		Assert.True(StepUntil(() => Find<TitleTopController>() != null && Find<TitleTopController>().IsOpen));
		Assert.False(dialog.IsOpen);
		// Two posts: one when the scene opened and one for the retry after the dialog was closed.
		Assert.Equal(2, Server.Count("title/Init"));
	}

	[Fact]
	public void MaintenanceCodeShowsTheSystemDialogWhoseButtonStartsTheTitleAgain()
	{
		// The body is empty; the maintenance code reaches the game through the response code and
		// its headers.
		Server.Answer("title/Init", null, HttpResponseDefine.CODE_MAINTENANCE);

		Assert.False(OpenTitle());
		AppSystemDialog dialog = AppSystem.Instance.SystemDialog;
		Assert.True(dialog.IsOpen);
		Assert.False(dialog.transform.Find("Right").gameObject.activeSelf);	// no retry: only the way to the title
		SceneBase before = SceneBase.Instance;

		// Runs the Left button's onClick delegates as a tap would.
		EventDelegate.Execute(dialog.transform.Find("Left").GetComponent<UIButton>().onClick);

		// Comparing with before requires a new TitleScene instance, not the old one still being
		// current.
		Assert.True(StepUntil(() => SceneBase.Instance != before && SceneBase.Instance is TitleScene));
		Assert.False(dialog.IsOpen);
	}

	/// A login error's system dialog goes back to the title, which sends no second login and keeps no dialog open.
	[Fact]
	public void LoginErrorDialogReturnsToTheTitleWithoutASecondLogin()
	{
		SaveUser("phrase-7", 7);
		Server.Answer("title/Init", new ResponseData_TitleInit { club_id = "C7" });
		Server.Answer("filelist/Android", new ResponseData_TitleInit { fileList = JsonMapper.ToJson(new FILE_LIST_DATA { folder = "v1", diskSize = "0", files = new FILE_LIST[0] }) });
		// Only the login answer carries this non-default code; the earlier steps succeed.
		Server.Answer("login/Auth", null, 101001);
		Assert.True(OpenTitle());
		Find<TitleTopController>().OnClickButton();
		AppSystemDialog dialog = AppSystem.Instance.SystemDialog;
		Assert.True(StepUntil(() => SceneBase.Instance is StartupScene && dialog.IsOpen));

		EventDelegate.Execute(dialog.transform.Find("Left").GetComponent<UIButton>().onClick);

		Assert.True(StepUntil(() => Find<TitleTopController>()?.IsOpen == true));
		// The 30 extra frames give a second login/Auth the chance to appear before the count is
		// checked.
		EngineLoop.Step(30);
		Assert.Equal(1, Server.Count("login/Auth"));
		Assert.False(dialog.IsOpen);
	}

	[Fact]
	public void TheNoticesButtonAfterDeclinedTermsDoesNotStartTheGame()
	{
		Assert.True(OpenTitle());
		var top = Find<TitleTopController>();
		top.OnClickButton();
		Find<AppDialog>().OnClickButtonYes();	// "Yes" on "new game?": the terms
		var dialog = Find<WebViewDialog>();
		dialog.OnClickButtonClose();	// declined

		// The notices reuse the same WebViewDialog; accepting it from there must not resume the
		// declined new-game start.
		top.OnClickButtonNotice();
		dialog.OnClickButtonDecision();
		EngineLoop.Step(10);
		// No file list request means the start after the terms never ran.
		Assert.Empty(Server.Sent("filelist/Android"));
	}

	[Fact]
	public void WrongTransferCodeKeepsTheInputOpenAndARightOneRestoresTheUser()
	{
		Assert.True(OpenTitle());
		Find<TitleTopController>().OnClickButton();
		Find<AppDialog>().OnClickButtonNo();	// "No" on "new game?": enter a code
		var input = Find<TransferCodeInputController>();
		UIInput field = input.GetComponentInChildren<UIInput>();
		field.value = "CODE-1";

		// With this code on the first try, the input must stay open and nothing may be saved.
		Server.Answer("title/Transfer", null, 100010);
		input.OnClickOK();
		// The wait result is not asserted; the two extra frames let the answer be handled.
		StepUntil(() => Server.Count("title/Transfer") == 1);
		EngineLoop.Step(2);
		Assert.True(input.IsOpen);
		SaveDataAccessor<SDUserData>.Load();
		Assert.True(string.IsNullOrEmpty(SaveDataAccessor<SDUserData>.Data.user.passPhrase));

		Server.Answer("title/Transfer", new ResponseData_TitleTransfer { user_id = 99, auth_token = "token-99" });
		input.OnClickOK();
		Assert.True(StepUntil(() => !input.IsOpen));

		// Index 1 is the second, successful post.
		JsonData sent = JsonMapper.ToObject(Server.Sent("title/Transfer")[1]);
		Assert.Equal("CODE-1", (string)sent["transfer_code"]);
		SaveDataAccessor<SDUserData>.Load();
		Assert.Equal(99u, SaveDataAccessor<SDUserData>.Data.user.userID);
		// The saved pass phrase must match the one the game itself sent with the transfer.
		Assert.Equal((string)sent["pass_phrase"], SaveDataAccessor<SDUserData>.Data.user.passPhrase);
		Assert.Equal("token-99", HttpRequestManager.AuthToken);
	}

	[Theory]
	[InlineData(' ')]
	[InlineData('\u3000')]
	[InlineData('\n')]
	[InlineData('\uD83D')]
	public void NameInputRefusesSpacesLineBreaksAndSurrogates(char ch)
	{
		// The controller comes from the ClubNameChange dialog prefab, loaded from Resources.
		var input = Object.Instantiate(Resources.Load<GameObject>("[Dialog]ClubNameChange")).GetComponent<NameInputController>();
		// '\0' is the refusal; the cases are a space, an ideographic space, a line break and a
		// lone high surrogate.
		Assert.Equal('\0', input.OnInputValidate("ab", 2, ch));
		Assert.Equal('c', input.OnInputValidate("ab", 2, 'c'));
	}
}
