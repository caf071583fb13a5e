using UnityEngine;
using Xunit;

/// <summary>Job 25: debug overlay and the chara viewer.</summary>
public class DebugTests : GameTest
{
	static (TestCharaViewerModelController, Transform) Viewer(bool withModel)
	{
		var viewer = new GameObject("Viewer").AddComponent<TestCharaViewerModelController>();
		var root = new GameObject("ModelRoot").transform;
		root.localEulerAngles = new Vector3(0f, 30f, 0f);
		viewer.ModelRoot = root;
		if (withModel) new GameObject("Model").transform.parent = root;
		return (viewer, root);
	}

	[Fact]
	public void ViewerDragTurnsTheModelAroundWorldAxesAndResetPutsItBack()
	{
		var (viewer, root) = Viewer(true);

		viewer.gameObject.SendMessage("OnDrag", new Vector2(90f, 0f));
		viewer.gameObject.SendMessage("OnDrag", new Vector2(0f, 45f));

		Quaternion expected = Quaternion.AngleAxis(-45f, Vector3.right) * Quaternion.AngleAxis(-90f, Vector3.up) * Quaternion.Euler(0f, 30f, 0f);
		Assert.InRange(Quaternion.Angle(expected, root.rotation), 0f, 0.1f);

		viewer.Reset();
		Assert.InRange(Quaternion.Angle(Quaternion.Euler(0f, 30f, 0f), root.localRotation), 0f, 0.1f);
	}

	[Fact]
	public void ViewerIgnoresDragsWhileNoModelIsUnderTheRoot()
	{
		var (viewer, root) = Viewer(false);

		viewer.gameObject.SendMessage("OnDrag", new Vector2(90f, 40f));

		Assert.Equal(30f, root.eulerAngles.y, 2);
	}

	[Fact]
	public void TutorialClearButtonSendsTheTutorialProgress()
	{
		OpenEtcMenu();
		var disp = new GameObject("Debug").AddComponent<AppDebugDisp>();

		disp.SendMessage("TutorialClear");

		Assert.True(StepUntil(() => Server.Posts.Length > 1, 300));
		Assert.Contains("tutorial/SetProgress [10]", Server.Posts);
	}
}
