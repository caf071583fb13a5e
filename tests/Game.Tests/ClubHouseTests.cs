/*
 * Tests that drive the club house scene by calling its controllers' click handlers, with answers
 * queued on a scripted server per API path. Each test steps the engine until a screen is open and
 * input is unlocked. Open queues home/Init with a club that has emblems 1 and 4, then keeps the
 * loaded scene in m_Scene; OpenClubEdit and Rename build on Open to reach the profile and its name
 * dialog. The tests check what was posted and what the scene, RuntimeData and the save data hold
 * afterwards. Error answers carrying code 1101 must change nothing and must leave input free.
 */
using System.Linq;
using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>Club house (top, club profile and its name, emblem and colour).</summary>
public class ClubHouseTests : GameTest
{
	/// <summary>
	/// Only Open assigns this field, so every test that reads it must first go through Open or
	/// OpenClubEdit.
	/// </summary>
	ClubHouseScene m_Scene;

	ClubHouseScene Open()
	{
		// The answer is queued before the scene loads because loading starts the home/Init
		// request. Emblem 4 is listed so the emblem test has a row besides the current emblem 1.
		Server.Answer("home/Init", new ResponseData_HomeInit { clubData = new ClubData { name = "Old Club", emblem_id = 1,
			emblems = new[] { new EmblemData { emblem_id = 1 }, new EmblemData { emblem_id = 4 } } } });
		return m_Scene = LoadScene<ClubHouseScene>(SceneName.ClubHouse);
	}

	/// <summary>The club house scene, its top, and the club profile opened from the top's button.</summary>
	ClubEditController OpenClubEdit()
	{
		Open();
		// The wait covers both the top being open and input being unlocked before the click, the
		// same condition used before each click in these tests.
		Assert.True(StepUntil(() => Find<ClubHouseTopController>()?.IsOpen == true && !m_Scene.IsLockInput()));
		Find<ClubHouseTopController>().OnClickButtonClubEdit();
		Assert.True(StepUntil(() => Find<ClubEditController>()?.IsOpen == true && !m_Scene.IsLockInput()));
		return Find<ClubEditController>();
	}

	/// <summary>Types the name into the club name dialog the profile opens and presses its decide button.</summary>
	void Rename(ClubEditController edit, string name)
	{
		edit.OnClickButton_ChangeName();
		var dialog = Find<NameInputController>();
		((UIInput)Get(dialog, "m_Input")).value = name;
		dialog.OnClickButton_Decide();
	}

	[Fact]
	public void TheClubNameTypedInTheProfileIsSentAndTheServersNameIsKeptForClubUserAndSave()
	{
		Server.Answer("clubhouse/EditName", new ResponseData_ClubHouseEditName { name = "New Club" });
		SaveDataAccessor<SDUserData>.Load();
		// The typed name has a trailing space and the answer does not: the post shows the text as
		// typed, while every stored copy shows the server's "New Club".
		Rename(OpenClubEdit(), "New Club ");
		Assert.True(StepUntil(() => Server.Count("clubhouse/EditName") == 1 && !m_Scene.IsLockInput()));

		Assert.Equal("clubhouse/EditName [\"New Club \"]", Server.Posts.Last());
		Assert.Equal("New Club", m_Scene.m_ServerData.clubData.name);
		Assert.Equal("New Club", RuntimeData.UserName);
		// Clearing Data and loading again reads the name from storage, not memory, so this proves
		// the name was saved.
		SaveDataAccessor<SDUserData>.Data = null;
		SaveDataAccessor<SDUserData>.Load();
		Assert.Equal("New Club", SaveDataAccessor<SDUserData>.Data.user.userName);
	}

	[Fact]
	public void AClubNameAnsweredWithAnErrorCodeChangesNothingAndFreesTheScreen()
	{
		// The third argument is the error code carried with the answer; its body's "Bad Name" must
		// not be taken up anywhere.
		Server.Answer("clubhouse/EditName", new ResponseData_ClubHouseEditName { name = "Bad Name" }, 1101);
		SaveDataAccessor<SDUserData>.Load();
		var edit = OpenClubEdit();
		// Set after opening so the unchanged value can be compared after the error answer.
		RuntimeData.UserName = "Old Club";
		AppSystem.Instance.IsErrorResponseDialog = false;	// the system error dialog is a prefab: the screen gets the answer

		Rename(edit, "Bad Name");
		Assert.True(StepUntil(() => Server.Count("clubhouse/EditName") == 1 && !m_Scene.IsLockInput()));

		Assert.Equal("Old Club", m_Scene.m_ServerData.clubData.name);
		Assert.Equal("Old Club", RuntimeData.UserName);
		// The saved name was never set to a known value here, so the check is only that the
		// rejected name did not reach it.
		Assert.NotEqual("Bad Name", SaveDataAccessor<SDUserData>.Data.user.userName);
	}

	[Fact]
	public void ALimitBreakMaterialRequestAnsweredWithAnErrorCodeLeavesTheTopsButtonsWorking()
	{
		Server.Answer("clubhouse/GetLimitBreakMaterial", new ResponseData_ClubHouseGetLimitbreakMaterial(), 1101);
		Open();
		Assert.True(StepUntil(() => Find<ClubHouseTopController>()?.IsOpen == true && !m_Scene.IsLockInput()));
		AppSystem.Instance.IsErrorResponseDialog = false;	// the system error dialog is a prefab: the screen gets the answer

		Find<ClubHouseTopController>().OnClickButtonLimitBreak();
		Assert.True(StepUntil(() => Server.Count("clubhouse/GetLimitBreakMaterial") == 1 && !m_Scene.IsLockInput()));
		// After the error answer, a different button of the top still opens the profile, so the
		// failed request released the screen.
		Find<ClubHouseTopController>().OnClickButtonClubEdit();

		Assert.True(StepUntil(() => Find<ClubEditController>()?.IsOpen == true));
	}

	[Fact]
	public void AnEmblemChosenAndConfirmedIsSentAndTheServersEmblemIsKeptOnReturn()
	{
		Server.Answer("clubhouse/EditEmblem", new ResponseData_ClubHouseEditEmblem { item_id = 4 });
		OpenClubEdit().OnClickButton_Emblem();
		Assert.True(StepUntil(() => Find<ClubEditEmblemController>()?.IsOpen == true));
		var emblems = Find<ClubEditEmblemController>();

		// The row is chosen by its emblem_id, not by its position, so the order of the list does
		// not matter.
		Object.FindObjectsOfType<ClubEditEmblemListItem>().First(i => i.ItemData.data.emblem_id == 4).OnClickItem();
		Find<ClubEditEmblemConfirmController>().OnClickButton_Decide();
		// Also waits for the emblem screen to close, so the checks below run after the answer was
		// handled.
		Assert.True(StepUntil(() => Server.Count("clubhouse/EditEmblem") == 1 && !emblems.IsOpen));

		// The emblem id is posted as a one-element JSON array.
		Assert.Equal("clubhouse/EditEmblem [4]", Server.Posts.Last());
		Assert.Equal(4, m_Scene.m_ServerData.clubData.emblem_id);
	}

	[Fact]
	public void TheDecidedColourIsStoredOpaqueAndSent()
	{
		Open();
		// The club object must exist before this test borrows it.
		Assert.True(StepUntil(() => m_Scene.m_ServerData.clubData != null));
		var colour = ((GameObject)Object.Instantiate(Resources.Load("[ClubHouse]ColorEdit"))).GetComponent<ClubEditColorController>();
		ClubData club = m_Scene.m_ServerData.clubData;
		// Alpha starts at 0, so the alpha of 1 in the stored colour shows that decide makes the
		// colour opaque.
		club.color = new Color(0.1f, 0.2f, 0.3f, 0f);
		Set(colour, "m_ClubData", club);	// as SetData would, without its 3D preview unit

		// The sliders are read in red, green, blue order to match the Color components set below.
		var sliders = new[] { "m_uiRed", "m_uiGreen", "m_uiBlue" }.Select(f => (UISlider)Get(colour, f)).ToArray();
		sliders[0].value = 1f;
		sliders[1].value = 0f;
		sliders[2].value = 0.5f;
		colour.OnClickButton_Decide();
		Assert.True(StepUntil(() => Server.Count("clubhouse/EditColor") == 1));

		// club is the same object as the scene's clubData, so this checks the stored value:
		// sliders 1, 0 and 0.5 give (1, 0, 0.5, 1).
		Assert.Equal(new Color(1f, 0f, 0.5f, 1f), club.color);
		// The colour is posted as a JSON object with r, g, b and a fields.
		Assert.Equal("clubhouse/EditColor [{\"r\":1,\"g\":0,\"b\":0.5,\"a\":1}]", Server.Posts.Last());
	}
}
