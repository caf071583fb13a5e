using System;
using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>Job 23: tutorial scripts (TutorialManager, its message window and rect mask), the tutorial result, sub tutorials.</summary>
public class TutorialTests : ResultSceneTest
{
	static TutorialSetting.TutorialCommand Cmd(int type, params string[] values) { return new TutorialSetting.TutorialCommand { type = type, values = values }; }

	/// <summary>The tutorial setting holding that script, and the tutorial system prefab.</summary>
	static void Script(string name, params TutorialSetting.TutorialCommand[] commands)
	{
		var setting = ScriptableObject.CreateInstance<TutorialSetting>();
		Set(setting, "m_SerializeData", new[] { new TutorialSetting.SerializableTutorialData { name = name, commands = commands } });
		setting.OnAfterDeserialize();
		TutorialSetting.SetInstance(setting);
		var m = Fill(Prefab<TutorialManager>("CmnTutorialSystem"));
		Set(m, "m_WindowPrefab", Build<TutorialMessageWindow>(m.transform).gameObject);
		var mask = Build<TutorialRectMask>(m.transform);
		mask.gameObject.AddComponent<UITexture>();
		Set(mask, "m_UseShader", Shader.Find("Mask"));
		for (int i = 0; i < 4; i++) ((GameObject)Get(mask, "m_OutSideHitCheckPrefab")).AddComponent<BoxCollider>();
		((GameObject)Get(mask, "m_InSideHitCheckPrefab")).AddComponent<BoxCollider>();
		Set(m, "m_ClickWaitPrefab", mask.gameObject);
	}

	static string Shown() { return ((UILabel)Get(Get(TutorialManager.Instance, "m_CurrentWindow"), "m_LabelMessage")).text; }

	/// <summary>Plays the script in the scene; done tells when it has ended.</summary>
	Func<bool> Play(string name)
	{
		Set(m_Scene, "m_FrontPanel", m_Scene.Panel2D());
		m_Scene.m_UIRoot = m_Scene.gameObject.AddComponent<UIRoot>();
		bool done = false;
		TutorialManager.Load().StartCoroutine(Then(TutorialManager.Instance.Play(name), () => done = true));
		return () => done;
	}

	[Fact]
	public void TutorialResultSavesItsStepPlaysItsScriptAndGoesHome()
	{
		Script("tutorial_result_1", Cmd(1, "100", "r", "Guide", "Well done"));
		StartResult(new ResponseData_ResultInit { win = true, roomType = 1, transID = 4, stage_mission = new ResultStageMissionData() }, (int)ResultScene.EMenu.eTutorial);
		Assert.Single(Server.Sent("result/CreateTutorialResult"));
		Assert.Equal((int)ResultScene.EMenu.eExp, m_Scene.MenuId);
		SaveDataAccessor<SDUserData>.Load();
		Assert.Equal((int)TutorialManager.ETutorialStep.FirstResult, SaveDataAccessor<SDUserData>.Data.user.tutorialNo);

		var exp = Find<ResultExpController>();
		Set(m_Scene, "m_FrontPanel", m_Scene.Panel2D());
		// A tap skips the bars and starts the script, whose click mask then takes the taps.
		Assert.True(StepUntil(() => { if (!TutorialManager.IsExist) exp.OnClickScreen(); return TutorialManager.IsExist && Shown() == "Well done"; }, 300));
		var next = (GameObject)Get(exp, "m_objNextButton");
		EngineLoop.Step(30);
		Assert.False(next.activeSelf);	// the script waits for a tap
		TutorialManager.Instance.OnClick();
		Assert.True(StepUntil(() => next.activeSelf, 60));
		exp.OnClickNext();
		Assert.Equal(0, ChangedMenu(SceneName.Home));
	}

	[Fact]
	public void ScriptRunsItsCommandsInOrderAndSkipsBadOnes()
	{
		Script("s", Cmd(1, "100", "r", "A", "one"), Cmd(99, "x"), Cmd(1, "200"), Cmd(10, "0.5"), Cmd(4, "0", "r", "B", "two"), Cmd(2));
		StartResult(new ResponseData_ResultInit());
		Func<bool> done = Play("s");
		Assert.True(StepUntil(() => Shown() == "one", 60));
		EngineLoop.Step(30);
		Assert.False(done());
		TutorialManager.Instance.OnClick();
		Assert.True(StepUntil(done, 120));
		Assert.Equal("two", Shown());
	}

	[Fact]
	public void ButtonWaitPassesTheTapThroughTheMaskToTheButton()
	{
		Script("s", Cmd(21, "TargetBtn", "up", "touch here"));
		StartResult(new ResponseData_ResultInit());
		var target = new GameObject("TargetBtn");
		target.AddComponent<BoxCollider>();
		int clicks = 0;
		target.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => clicks++));
		Func<bool> done = Play("s");
		EngineLoop.Step(30);
		Assert.False(done());
		var mask = (TutorialRectMask)Get(TutorialManager.Instance, "m_RectMask");
		mask.OutSide_OnClick();
		mask.InSide_OnClick();
		Assert.True(StepUntil(done, 10));
		Assert.Equal(1, clicks);
	}

	[Theory]
	[InlineData("a[wait:9][wait:9]b[speed:0][username]", "abKai")]
	public void SkippedMessageDropsItsWaitTags(string message, string shown)
	{
		RuntimeData.UserName = "Kai";
		var w = Build<TutorialMessageWindow>();
		w.StartCoroutine(w.ShowMessage("n", "r", message));
		EngineLoop.Step(5);
		w.Skip();
		EngineLoop.Step(2);
		Assert.Equal(shown, ((UILabel)Get(w, "m_LabelMessage")).text);
	}

	[Theory]
	[InlineData(0, SubTutorialManager.EType.SingleModeTop, 1)]				// first view: the server is told
	[InlineData(1 << 1, SubTutorialManager.EType.SingleModeTop, 0)]		// seen before
	[InlineData(0, SubTutorialManager.EType.MainTutorialEnd, 0)]			// the end of the main tutorial is not sent
	public void ClosingSubTutorialTellsTheServerOnlyOfItsFirstView(int flags, SubTutorialManager.EType type, int sent)
	{
		StartResult(new ResponseData_ResultInit());
		RuntimeData.SubTutorialFlag = flags;
		var sub = new GameObject("Sub").AddComponent<SubTutorialManager>();
		Set(sub, "m_Type", type);
		int closed = 0;
		sub.OnClose = () => closed++;
		sub.OnClickButtonClose();
		EngineLoop.Step(3);
		Assert.Equal(sent, Server.Count("tutorial/SetSubTutorial"));
		Assert.True(RuntimeData.IsSubTutorialView(type));
		Assert.Equal(1, closed);
	}
}
