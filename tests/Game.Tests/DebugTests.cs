/*
 * Tests the character viewer's drag turning and reset, the debug menu's tutorial clear button, and
 * the motion test's win toggle, clicking GUI buttons by label and stepping the engine loop. Viewer
 * loads the viewer scene, turns its root 30 degrees about y and hands the root over. Rotation
 * checks allow 0.1 degree.
 */
using UnityEngine;
using Xunit;

/// <summary>Debug overlay, the motion test and the chara viewer.</summary>
public class DebugTests : GameTest
{
	/// <summary>The viewer scene, its root (turned 30 degrees) handed to it as its owner would, with a model under it or none.</summary>
	static (TestCharaViewerModelController, Transform) Viewer(bool withModel)
	{
		EngineLoop.LoadScene(nameof(TestCharaViewerModelController));
		var viewer = Find<TestCharaViewerModelController>();
		Transform root = viewer.transform.Find("ModelRoot");
		root.localEulerAngles = new Vector3(0f, 30f, 0f);
		viewer.ModelRoot = root;
		// The viewer turns the root only while it has a child, as the no-model test shows.
		if (withModel) new GameObject("Model").transform.parent = root;
		return (viewer, root);
	}

	/// <summary>Clicks the overlay's or the motion test's button of that label and steps a frame.</summary>
	static void Click(string label)
	{
		EngineLoop.ClickGUI(label);
		EngineLoop.Step();
	}

	[Fact]
	public void ViewerDragTurnsTheModelAroundWorldAxesAndResetPutsItBack()
	{
		var (viewer, root) = Viewer(true);

		viewer.gameObject.SendMessage("OnDrag", new Vector2(90f, 0f));
		viewer.gameObject.SendMessage("OnDrag", new Vector2(0f, 45f));

		// Horizontal drag 90 turns -90 degrees about world up, then vertical 45 turns -45 about
		// world right. Each turn is multiplied on the left, so it is applied about world axes.
		Quaternion expected = Quaternion.AngleAxis(-45f, Vector3.right) * Quaternion.AngleAxis(-90f, Vector3.up) * Quaternion.Euler(0f, 30f, 0f);
		Assert.InRange(Quaternion.Angle(expected, root.rotation), 0f, 0.1f);

		// Reset goes back to the 30 degree start, not to identity.
		viewer.Reset();
		Assert.InRange(Quaternion.Angle(Quaternion.Euler(0f, 30f, 0f), root.localRotation), 0f, 0.1f);
	}

	[Fact]
	public void ViewerIgnoresDragsWhileNoModelIsUnderTheRoot()
	{
		var (viewer, root) = Viewer(false);

		viewer.gameObject.SendMessage("OnDrag", new Vector2(90f, 40f));

		// Without a model the drag does nothing, so y stays 30 to two decimals.
		Assert.Equal(30f, root.eulerAngles.y, 2);
	}

	[Fact]
	public void TutorialClearButtonSendsTheTutorialProgress()
	{
		Server.Answer("home/Init", new ResponseData_HomeInit { userData = new Cosmicball.UserData(), vmoney_data = new Cosmicball.ShopVMoneyData() });
		LoadScene<EtcMenuScene>(SceneName.EtcMenu);
		EngineLoop.Step(30);

		Click("Detail");
		Click("TutorialClear");

		// Waits for a post beyond home/Init.
		Assert.True(StepUntil(() => Server.Posts.Length > 1, 300));
		Assert.Contains("tutorial/SetProgress [10]", Server.Posts);
	}

	[Fact]
	public void MotionTestWinButtonFlipsTheUnitsWinLoopAndShowsIt()
	{
		EngineLoop.LoadScene(nameof(MotionTest));
		EngineLoop.Step();
		Animator animator = Find<MotionTest>().GetComponentInChildren<Animator>();

		// The label shows the current flag after the colon, so after the click the same button
		// reads True.
		Click("勝利: False");
		Assert.True(animator.GetBool("WinLoop"));
		Click("勝利: True");
		Assert.False(animator.GetBool("WinLoop"));
	}
}
