using System.Linq;
using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>Job 21: club house (top, club profile and its name, emblem and colour).</summary>
public class ClubHouseTests : GameTest
{
	static ResponseData_Base Init(string action)
	{
		if (action != "home/Init") return null;
		var club = new ClubData { name = "Old Club", emblem_id = 1,
			emblems = new[] { new EmblemData { emblem_id = 1 }, new EmblemData { emblem_id = 4 } } };
		return new ResponseData_HomeInit { response_code = 1, clubData = club };
	}

	/// <summary>The club house scene, its top, and the club profile opened from the top's button.</summary>
	static ClubEditController OpenClubEdit(LocalServer server, out ClubHouseScene scene)
	{
		var house = scene = Screens.Load<ClubHouseScene>("ClubHouse");
		var top = Screens.Link<ClubHouseTopController>(scene, "ClubHouseTop");
		var edit = Screens.Link<ClubEditController>(scene, "[ClubHouse]ClubEdit");
		Assert.True(StepUntil(() => top.IsOpen && !house.IsLockInput()));
		top.OnClickButtonClubEdit();
		Assert.True(StepUntil(() => edit.IsOpen && !house.IsLockInput()));
		return edit;
	}

	/// <summary>Types the name into the club name dialog the profile opens and presses its decide button.</summary>
	static void Rename(ClubHouseScene scene, ClubEditController edit, string name)
	{
		var dialog = Screens.Link<NameInputController>(scene, "[Dialog]ClubNameChange");
		var input = Screens.Set(dialog, "m_Input", new GameObject("Input").AddComponent<UIInput>());
		edit.OnClickButton_ChangeName();
		input.value = name;
		dialog.OnClickButton_Decide();
	}

	[Fact]
	public void TheClubNameTypedInTheProfileIsSentAndTheServersNameIsKeptForClubUserAndSave()
	{
		using var server = new LocalServer(action => action == "clubhouse/EditName"
			? new ResponseData_ClubHouseEditName { response_code = 1, name = "New Club" } : Init(action));
		SaveDataAccessor<SDUserData>.Load();
		var edit = OpenClubEdit(server, out var scene);

		Rename(scene, edit, "New Club ");
		Assert.True(StepUntil(() => server.Count("clubhouse/EditName") == 1 && !scene.IsLockInput()));

		Assert.Equal("clubhouse/EditName [\"New Club \"]", server.Posts.Last());
		Assert.Equal("New Club", scene.m_ServerData.clubData.name);
		Assert.Equal("New Club", RuntimeData.UserName);
		SaveDataAccessor<SDUserData>.Data = null;
		SaveDataAccessor<SDUserData>.Load();
		Assert.Equal("New Club", SaveDataAccessor<SDUserData>.Data.user.userName);
	}

	[Fact]
	public void AClubNameAnsweredWithAnErrorCodeChangesNothingAndFreesTheScreen()
	{
		using var server = new LocalServer(action => action == "clubhouse/EditName"
			? new ResponseData_ClubHouseEditName { response_code = 1101, name = "Bad Name" } : Init(action));
		SaveDataAccessor<SDUserData>.Load();
		var edit = OpenClubEdit(server, out var scene);
		RuntimeData.UserName = "Old Club";
		AppSystem.Instance.IsErrorResponseDialog = false;	// the system error dialog is a prefab: the screen gets the answer

		Rename(scene, edit, "Bad Name");
		Assert.True(StepUntil(() => server.Count("clubhouse/EditName") == 1 && !scene.IsLockInput()));

		Assert.Equal("Old Club", scene.m_ServerData.clubData.name);
		Assert.Equal("Old Club", RuntimeData.UserName);
		Assert.NotEqual("Bad Name", SaveDataAccessor<SDUserData>.Data.user.userName);
	}

	[Fact]
	public void AnEmblemChosenAndConfirmedIsSentAndTheServersEmblemIsKeptOnReturn()
	{
		using var server = new LocalServer(action => action == "clubhouse/EditEmblem"
			? new ResponseData_ClubHouseEditEmblem { response_code = 1, item_id = 4 } : Init(action));
		var edit = OpenClubEdit(server, out var scene);
		var emblems = Screens.Link<ClubEditEmblemController>(scene, "[ClubHouse]EmblemEdit");
		var confirm = Screens.Link<ClubEditEmblemConfirmController>(scene, "[Dialog]EmblemConfirm");
		Screens.Set(confirm, "m_RewardGadget", confirm.gameObject.AddComponent<RewardGadget>());
		edit.OnClickButton_Emblem();
		Assert.True(StepUntil(() => emblems.IsOpen));

		emblems.OnClickButtonListItem(1);
		confirm.OnClickButton_Decide();
		Assert.True(StepUntil(() => server.Count("clubhouse/EditEmblem") == 1 && !emblems.IsOpen));

		Assert.Equal("clubhouse/EditEmblem [4]", server.Posts.Last());
		Assert.Equal(4, scene.m_ServerData.clubData.emblem_id);
	}

	[Fact]
	public void TheDecidedColourIsStoredOpaqueAndSent()
	{
		using var server = new LocalServer(Init);
		var scene = Screens.Load<ClubHouseScene>("ClubHouse");
		Assert.True(StepUntil(() => scene.m_ServerData.clubData != null));
		var colour = new GameObject("ClubEditColor").AddComponent<ClubEditColorController>();
		var sliders = new[] { "m_uiRed", "m_uiGreen", "m_uiBlue" }.Select(f => Screens.Set(colour, f, new GameObject(f).AddComponent<UISlider>())).ToArray();
		ClubData club = scene.m_ServerData.clubData;
		club.color = new Color(0.1f, 0.2f, 0.3f, 0f);
		Screens.Set(colour, "m_ClubData", club);	// as SetData would, without its 3D preview unit

		sliders[0].value = 1f;
		sliders[1].value = 0f;
		sliders[2].value = 0.5f;
		colour.OnClickButton_Decide();
		Assert.True(StepUntil(() => server.Count("clubhouse/EditColor") == 1));

		Assert.Equal(new Color(1f, 0f, 0.5f, 1f), club.color);
		Assert.Equal("clubhouse/EditColor [{\"r\":1,\"g\":0,\"b\":0.5,\"a\":1}]", server.Posts.Last());
	}
}
