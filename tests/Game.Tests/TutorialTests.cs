/*
 * Runs tutorial scripts on the result scene set up by ResultSceneTest's StartResult. Script builds
 * a TutorialSetting holding one named script and installs it as the instance, so it must run
 * before anything plays that name. Play starts the script on the manager and returns a flag that
 * turns true when the routine has ended. Shown reads the text of the manager's current message
 * window. The tests tap through OnClick, the rect mask or the result screen and check what is
 * shown, saved and posted.
 */
using System;
using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>Tutorial scripts (TutorialManager, its message window and rect mask), the tutorial result, sub tutorials.</summary>
public class TutorialTests : ResultSceneTest
{
	static TutorialSetting.TutorialCommand Cmd(int type, params string[] values) { return new TutorialSetting.TutorialCommand { type = type, values = values }; }

	/// <summary>The tutorial setting holding that script.</summary>
	static void Script(string name, params TutorialSetting.TutorialCommand[] commands)
	{
		var setting = ScriptableObject.CreateInstance<TutorialSetting>();
		// m_SerializeData is set directly and then OnAfterDeserialize is called, as Unity does
		// after loading the asset, so the setting reads the array just set.
		Set(setting, "m_SerializeData", new[] { new TutorialSetting.SerializableTutorialData { name = name, commands = commands } });
		setting.OnAfterDeserialize();
		TutorialSetting.SetInstance(setting);
	}

	/// <summary>
	/// Goes from the manager to its current window and then to that window's message label.
	/// </summary>
	static string Shown() { return ((UILabel)Get(Get(TutorialManager.Instance, "m_CurrentWindow"), "m_LabelMessage")).text; }

	/// <summary>Plays the script in the scene; done tells when it has ended.</summary>
	Func<bool> Play(string name)
	{
		bool done = false;
		// Load makes sure the manager exists before Instance is used; Then sets done only after
		// Play's routine has finished.
		TutorialManager.Load().StartCoroutine(Then(TutorialManager.Instance.Play(name), () => done = true));
		return () => done;
	}

	[Fact]
	public void TutorialResultSavesItsStepPlaysItsScriptAndGoesHome()
	{
		Script("tutorial_result_1", Cmd(1, "100", "r", "Guide", "Well done"));
		StartResult(new ResponseData_ResultInit { win = true, roomType = 1, transID = 4, stage_mission = new ResultStageMissionData() }, (int)ResultScene.EMenu.eTutorial);
		// Exactly one post, so the tutorial result is saved once.
		Assert.Single(Server.Sent("result/CreateTutorialResult"));
		Assert.Equal((int)ResultScene.EMenu.eExp, m_Scene.MenuId);
		SaveDataAccessor<SDUserData>.Load();
		Assert.Equal((int)TutorialManager.ETutorialStep.FirstResult, SaveDataAccessor<SDUserData>.Data.user.tutorialNo);

		var exp = Find<ResultExpController>();
		// A tap skips the bars and starts the script, whose click mask then takes the taps.
		Assert.True(StepUntil(() => { if (!TutorialManager.IsExist) exp.OnClickScreen(); return TutorialManager.IsExist && Shown() == "Well done"; }, 300));
		var next = (GameObject)Get(exp, "m_objNextButton");
		EngineLoop.Step(30);
		Assert.False(next.activeSelf);	// the script waits for a tap
		TutorialManager.Instance.OnClick();
		Assert.True(StepUntil(() => next.activeSelf, 60));
		exp.OnClickNext();
		// 0 is what ChangedMenu gives for the change to Home here.
		Assert.Equal(0, ChangedMenu(SceneName.Home));
	}

	[Fact]
	public void ScriptRunsItsCommandsInOrderAndSkipsBadOnes()
	{
		// Cmd(99, "x") and Cmd(1, "200") are the bad commands; the script must still go on and end
		// on "two".
		Script("s", Cmd(1, "100", "r", "A", "one"), Cmd(99, "x"), Cmd(1, "200"), Cmd(10, "0.5"), Cmd(4, "0", "r", "B", "two"), Cmd(2));
		StartResult(new ResponseData_ResultInit());
		Func<bool> done = Play("s");
		Assert.True(StepUntil(() => Shown() == "one", 60));
		EngineLoop.Step(30);
		// The script holds after "one" until a tap.
		Assert.False(done());
		TutorialManager.Instance.OnClick();
		Assert.True(StepUntil(done, 120));
		Assert.Equal("two", Shown());
	}

	[Fact]
	public void ButtonWaitPassesTheTapThroughTheMaskToTheButton()
	{
		// The target is looked up by the object name ResultMissionTab.
		Script("s", Cmd(21, "ResultMissionTab", "up", "touch here"));
		StartResult(new ResponseData_ResultInit { roomType = 1, win = true, stage_mission = new ResultStageMissionData() });	// the missions' screen
		var target = GameObject.Find("ResultMissionTab").GetComponent<UIToggle>();
		Func<bool> done = Play("s");
		EngineLoop.Step(30);
		Assert.False(done());
		var mask = (TutorialRectMask)Get(TutorialManager.Instance, "m_RectMask");
		mask.OutSide_OnClick();
		// A tap outside the mask must not reach the toggle.
		Assert.False(target.value);
		mask.InSide_OnClick();
		// A tap inside reaches the toggle and ends the wait, so the script finishes within 10
		// frames.
		Assert.True(StepUntil(done, 10));
		Assert.True(target.value);
	}

	[Theory]
	[InlineData("a[wait:9][wait:9]b[speed:0][username]", "abKai")]
	public void SkippedMessageDropsItsWaitTags(string message, string shown)
	{
		RuntimeData.UserName = "Kai";
		Script("s", Cmd(1, "100", "r", "n", message));
		StartResult(new ResponseData_ResultInit());
		Play("s");
		// The first wait tag stops the text at "a" until the tap.
		Assert.True(StepUntil(() => Shown() == "a", 60));	// then it waits
		TutorialManager.Instance.OnClick();
		EngineLoop.Step(2);
		Assert.Equal(shown, Shown());
	}

	[Theory]
	[InlineData(0, SubTutorialManager.EType.SingleModeTop, 1)]				// first view: the server is told
	[InlineData(1 << 1, SubTutorialManager.EType.SingleModeTop, 0)]		// seen before
	[InlineData(0, SubTutorialManager.EType.MainTutorialEnd, 0)]			// the end of the main tutorial is not sent
	public void ClosingSubTutorialTellsTheServerOnlyOfItsFirstView(int flags, SubTutorialManager.EType type, int sent)
	{
		StartResult(new ResponseData_ResultInit());
		RuntimeData.SubTutorialFlag = flags;
		var sub = SubTutorialManager.Load();	// as the caption's help button does
		m_Scene.StartCoroutine(sub.Play(type));
		int closed = 0;
		// OnClose is set after Play starts but before the close, so closed counts exactly one
		// call.
		sub.OnClose = () => closed++;
		sub.OnClickButtonClose();
		EngineLoop.Step(3);
		Assert.Equal(sent, Server.Count("tutorial/SetSubTutorial"));
		// In every case the view is recorded locally, whether or not the server was told.
		Assert.True(RuntimeData.IsSubTutorialView(type));
		Assert.Equal(1, closed);
	}
}
