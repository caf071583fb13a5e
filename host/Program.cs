using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: does the Unity player's part. Registers the scene and views tables, creates the player's first
/// scene (Title, or the scene named by an optional first argument), steps the given number of frames (default
/// 300), then takes the player's taps, each followed by a number of frames:
///   Type.Method[:arg]  calls that method (no argument, or one int, bool or string) on the live, active object of
///                      that type, as the button's onClick in its prefab would (or NGUI's OnClick message, private or not);
///   Type@Name.Method[:arg]  the same on the live object of that type whose GameObject (or its parent: a list row's
///                      container is named by the row's index) has that name;
///   slider:Name=value  sets the live UISlider of that object name to the value, as a drag would;
///   input:text         types the text into the selected UIInput, else the first active one;
///   gui:Label          clicks the immediate-mode GUI button of that label (the first one drawn in the next OnGUI pass);
///   click              touches the screen (the mouse button is down for one frame);
///   drag:x,y>x,y[>...] touches at the first screen point (pixels, from the bottom left), moves to each next point
///                      over a few frames as a finger would, and lets go at the last (one point: a touch in place).
/// The log goes to the console, then the scene and the objects kept at the end.
/// </summary>
public static class Program
{
	const int DragFrames = 6;	// a finger's move from one point of a drag to the next (0.2 s)

	public static int Main(string[] args)
	{
		int next = 0;
		string scene = SceneName.Title;
		if (args.Length > 0 && !int.TryParse(args[0], out _)) scene = args[next++];
		int frames = args.Length > next ? int.Parse(args[next++]) : 300;
		SceneTable.Register();
		EngineLoop.LoadScene(scene);
		EngineLoop.Step(frames);
		for (; next < args.Length; next += 2) {
			Debug.Log("host: tap " + args[next]);
			Tap(args[next]);
			EngineLoop.Step(next + 1 < args.Length ? int.Parse(args[next + 1]) : 1);
		}
		var objects = new List<string>();
		foreach (GameObject root in EngineLoop.GetRootObjects()) {
			var children = new List<string>();
			for (int i = 0; i < root.transform.childCount; i++) children.Add(root.transform.GetChild(i).name);
			objects.Add(root.name + (children.Count > 0 ? "[" + string.Join(" ", children) + "]" : ""));
		}
		Debug.Log("host: " + Time.frameCount + " frames, level " + Application.loadedLevelName + ", scene " + AppScene.ActiveSceneName
			+ ", objects: " + string.Join(", ", objects));
		return 0;
	}

	static void Tap(string tap)
	{
		if (tap.StartsWith("input:")) {
			UIInput input = UIInput.selection ?? UnityEngine.Object.FindObjectOfType<UIInput>();
			if (input == null) Debug.Log("host: no live UIInput");
			else input.value = tap.Substring(6);
			return;
		}
		if (tap.StartsWith("gui:")) {
			EngineLoop.ClickGUI(tap.Substring(4));
			return;
		}
		if (tap.StartsWith("slider:")) {
			int eq = tap.IndexOf('=');
			string name = tap.Substring(7, eq - 7);
			UISlider slider = UnityEngine.Object.FindObjectsOfType<UISlider>().FirstOrDefault(s => s.name == name);
			if (slider == null) Debug.Log("host: no live UISlider " + name);
			else slider.value = float.Parse(tap.Substring(eq + 1), CultureInfo.InvariantCulture);
			return;
		}
		if (tap.StartsWith("drag:")) {
			Vector3[] points = tap.Substring(5).Split('>').Select(p => p.Split(','))
				.Select(xy => new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f)).ToArray();
			Input.SetMousePosition(points[0]);
			Input.SetMouseButton(0, true);
			EngineLoop.Step();
			for (int i = 1; i < points.Length; i++)
				for (int f = 1; f <= DragFrames; f++) {
					Input.SetMousePosition(Vector3.Lerp(points[i - 1], points[i], (float)f / DragFrames));
					EngineLoop.Step();
				}
			Input.SetMouseButton(0, false);
			return;
		}
		if (tap == "click") {
			Input.SetMouseButton(0, true);
			EngineLoop.Step();
			Input.SetMouseButton(0, false);
			return;
		}
		int colon = tap.IndexOf(':'), dot = tap.LastIndexOf('.', colon < 0 ? tap.Length - 1 : colon);
		string arg = colon < 0 ? null : tap.Substring(colon + 1);
		string typeName = dot < 0 ? tap : tap.Substring(0, dot), objectName = null, methodName = dot < 0 ? "" : tap.Substring(dot + 1, (colon < 0 ? tap.Length : colon) - dot - 1);
		int at = typeName.IndexOf('@');
		if (at >= 0) {
			objectName = typeName.Substring(at + 1);
			typeName = typeName.Substring(0, at);
		}
		Type type = typeof(AppScene).Assembly.GetType(typeName) ?? typeof(UIInput).Assembly.GetType(typeName);
		MethodInfo method = type?.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1)
				&& (arg == null || new[] { typeof(string), typeof(int), typeof(bool) }.Contains(m.GetParameters()[0].ParameterType)));
		if (method == null) {
			Debug.Log("host: no method " + tap);
			return;
		}
		UnityEngine.Object target = UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault(o => objectName == null || o.name == objectName || ((Component)o).transform.parent?.name == objectName);
		if (target == null) {
			Debug.Log("host: no live " + typeName + (objectName == null ? "" : "@" + objectName));
			return;
		}
		Type argType = arg == null ? null : method.GetParameters()[0].ParameterType;
		object[] values = arg == null ? null : new object[] { argType == typeof(int) ? int.Parse(arg, CultureInfo.InvariantCulture) : argType == typeof(bool) ? bool.Parse(arg) : arg };
		try {
			method.Invoke(target, values);
		} catch (TargetInvocationException e) {
			Debug.LogException(e.InnerException);
		}
	}
}
