using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start: does the Unity player's part. Registers the scene table, creates the Startup scene and
/// steps the given number of frames (default 300); the log goes to the console, then the scene and the objects
/// kept at the end.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		SceneTable.Register();
		EngineLoop.LoadScene(SceneName.Startup);
		EngineLoop.Step(frames);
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
}
