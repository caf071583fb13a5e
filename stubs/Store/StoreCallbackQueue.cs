// Stand-in for the billing plug-in (Store): the plug-in's callback object, which hands the store's answers to the game one frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store answers asynchronously: each answer StoreManager queues here is raised in this
/// object's next Update, never inside the call that asked for it. The object is kept across scene
/// loads and made again if it was destroyed.
/// </summary>
internal sealed class StoreCallbackQueue : MonoBehaviour
{
	static StoreCallbackQueue s_instance;
	readonly List<Action> m_pending = new List<Action>();

	internal static void Post(Action answer)
	{
		if (s_instance == null)
		{
			GameObject go = new GameObject("StoreManager");
			DontDestroyOnLoad(go);
			s_instance = go.AddComponent<StoreCallbackQueue>();
		}
		s_instance.m_pending.Add(answer);
	}

	void Update()
	{
		// Answers queued while these run wait for the next frame.
		Action[] due = m_pending.ToArray();
		m_pending.Clear();
		foreach (Action answer in due)
		{
			answer();
		}
	}
}
