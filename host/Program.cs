using System;
using UnityEngine;

/// <summary>
/// The start: does the Unity player's part. Registers the scene table, creates the Startup scene and
/// steps the given number of frames (default 300); the log goes to the console.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		SceneTable.Register();
		EngineLoop.LoadScene(SceneName.Startup);
		EngineLoop.Step(frames);
		Debug.Log("host: " + Time.frameCount + " frames, scene " + Application.loadedLevelName);
		return 0;
	}
}
