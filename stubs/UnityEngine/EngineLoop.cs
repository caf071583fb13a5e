// Stand-in for the Unity engine (UnityEngine) for this project: the frame loop (EngineLoop, the one entry outside Unity's API), life cycle, coroutines, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives the engine: host/ and tests call this, the game's code never does.
	/// Each Step is one frame: time advances by FrameSeconds (scaled by Time.timeScale), then Start, FixedUpdate
	/// (each fixed step with its trigger contacts), Update, Invoke, coroutines, animations, LateUpdate, OnGUI,
	/// end-of-frame coroutines, pending Destroy, a pending level load; finally, when WaitForWebRequests is set, it
	/// waits for WWW requests still running.
	/// </summary>
	public static class EngineLoop
	{
		/// <summary>Seconds of (unscaled) time one frame lasts.</summary>
		public static float FrameSeconds = 1f / 30f;
		/// <summary>Wait at the end of each frame for running WWW requests (up to WebRequestTimeoutSeconds).</summary>
		public static bool WaitForWebRequests = true;
		public static float WebRequestTimeoutSeconds = 30f;

		/// <summary>True once Application.Quit was called.</summary>
		public static bool QuitRequested => Engine.s_quitRequested;

		/// <summary>Scene table: a scene (a level, and the scene prefab of that name) and what it holds.</summary>
		public static void RegisterScene(string name, View view)
		{
			if (!Engine.s_sceneOrder.Contains(name)) Engine.s_sceneOrder.Add(name);
			Engine.s_sceneTable[name] = view;
		}
		/// <summary>Views table: a prefab that Resources.Load gives by its path (or by its last part).</summary>
		public static void RegisterPrefab(string path, View view) { Engine.s_sceneTable[path] = view; }
		public static bool IsSceneRegistered(string name) { return name != null && Engine.s_sceneOrder.Contains(name); }

		/// <summary>Loads a registered scene now (destroys the roots not kept by DontDestroyOnLoad first).</summary>
		public static void LoadScene(string name) { Engine.LoadSceneNow(name); }

		public static void Step() { Engine.Frame(); }
		public static void Step(int frames) { for (int i = 0; i < frames && !Engine.s_quitRequested; i++) Engine.Frame(); }

		/// <summary>A click on the immediate-mode GUI control with that label: the first button so labelled in the next OnGUI pass returns true.</summary>
		public static void ClickGUI(string label) { GUI.s_click = label; }

		/// <summary>Sends OnApplicationPause(paused) to every active script.</summary>
		public static void SendApplicationPause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }
		public static void SendApplicationFocus(bool focus) { Engine.Broadcast("OnApplicationFocus", focus); }

		/// <summary>Every root object of the running scene.</summary>
		public static GameObject[] GetRootObjects() { return Engine.Roots().ToArray(); }

		/// <summary>Destroys everything and sets time and the scene table back to the start (for tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in Engine.s_objects.ToArray()) if (go.m_transform.m_parent == null) Engine.DestroyNow(go);
			Engine.s_objects.Clear();
			Engine.s_behaviours.Clear();
			Engine.s_coroutines.Clear();
			Engine.s_invokes.Clear();
			Engine.s_pendingDestroy.Clear();
			Engine.s_tickers.Clear();
			Engine.s_sceneTable.Clear();
			Engine.s_sceneOrder.Clear();
			View.ClearContainers();
			Engine.s_pendingScene = null;
			Engine.s_pendingSceneOp = null;
			Engine.s_quitRequested = false;
			Engine.s_quitSent = false;
			Engine.s_loadedLevelName = "";
			Engine.s_loadedLevel = -1;
			Engine.s_fixedAccumulator = 0f;
			Physics.s_colliders.Clear();
			Physics.s_touching.Clear();
			Resources.ClearCache();
			Time.ResetInternal();
			Input.ResetInputForTests();
			GUI.s_click = null;
		}
	}

	/// <summary>The engine's inner state and life cycle (internal).</summary>
	internal static class Engine
	{
		internal enum WaitKind { NextFrame, Seconds, EndOfFrame, Child, Predicate }

		internal sealed class InvokeEntry
		{
			public MonoBehaviour owner; public string method; public float due; public float rate; public bool cancelled;
		}

		[ThreadStatic] internal static GameObject s_constructing;
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		internal static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Component> s_tickers = new List<Component>();
		internal static readonly Dictionary<string, View> s_sceneTable = new Dictionary<string, View>();
		internal static readonly List<string> s_sceneOrder = new List<string>();
		internal static string s_pendingScene;
		internal static AsyncOperation s_pendingSceneOp;
		internal static string s_loadedLevelName = "";
		internal static int s_loadedLevel = -1;
		internal static bool s_quitRequested, s_quitSent;
		internal static bool s_inEndOfFrame;
		internal static float s_fixedAccumulator;

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && go.InScene) yield return go;
		}
		internal static List<GameObject> Roots()
		{
			var list = new List<GameObject>();
			foreach (GameObject go in s_objects)
				if (!go.m_destroyed && go.m_inScene && go.m_transform.m_parent == null) list.Add(go);
			return list;
		}
		internal static int RootIndex(Transform t) { return Roots().IndexOf(t.gameObject); }

		// ---- messages found by reflection ----
		static readonly Dictionary<(Type, string), MethodInfo> s_messageCache = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>A parameterless instance method of that name, of any access, declared in the class or a base.</summary>
		internal static MethodInfo FindLifeCycleMethod(Type type, string name)
		{
			var key = (type, name);
			if (s_messageCache.TryGetValue(key, out MethodInfo cached)) return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) { found = m; break; }
			s_messageCache[key] = found;
			return found;
		}

		static readonly Dictionary<(Type, string, Type), MethodInfo> s_sendCache = new Dictionary<(Type, string, Type), MethodInfo>();

		/// <summary>A method for a message: one parameter taking the value, or none.</summary>
		internal static MethodInfo FindMessageMethod(Type type, string name, object value)
		{
			Type vt = value?.GetType();
			var key = (type, name, vt);
			if (s_sendCache.TryGetValue(key, out MethodInfo cached)) return cached;
			MethodInfo none = null, one = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && none == null) none = m;
					else if (ps.Length == 1 && one == null && (vt == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsAssignableFrom(vt))) one = m;
				}
			MethodInfo found = value != null ? one ?? none : none ?? one;
			s_sendCache[key] = found;
			return found;
		}

		internal static object Call(object target, MethodInfo m, object[] args = null)
		{
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		static void CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindLifeCycleMethod(mb.GetType(), name);
			if (m == null) return;
			object r = Call(mb, m);
			if (r is IEnumerator e && name == "Start" && !mb.m_destroyed && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
		}

		internal static void CallScriptableObjectMessage(ScriptableObject so, string name)
		{
			Call(so, FindLifeCycleMethod(so.GetType(), name));
		}

		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_destroyed) continue;
				MethodInfo m = FindMessageMethod(c.GetType(), methodName, value);
				if (m == null) continue;
				any = true;
				Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			return any;
		}

		internal static void Broadcast(string methodName, object value)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_destroyed || !mb.gameObject.activeInHierarchy) continue;
				MethodInfo m = FindMessageMethod(mb.GetType(), methodName, value);
				if (m != null) Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
		}

		// ---- life cycle ----
		internal static void OnComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb) s_behaviours.Add(mb);
			c.OnAddedInternal();
		}

		internal static void AwakeAndEnable(Component c)
		{
			if (!(c is MonoBehaviour mb)) { c.OnActivatedInternal(); return; }
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				CallMessage(mb, "Awake");
			}
			SyncEnabled(mb);
		}

		/// <summary>Sends OnEnable/OnDisable when the script's enabled-and-active state changed.</summary>
		internal static void SyncEnabled(MonoBehaviour mb)
		{
			GameObject go = mb.m_gameObject;
			bool want = mb.m_awoken && mb.m_enabled && !mb.m_destroyed && !mb.m_removing && go != null && go.m_activeCached;
			if (want == mb.m_enabledState) return;
			mb.m_enabledState = want;
			CallMessage(mb, want ? "OnEnable" : "OnDisable");
		}

		/// <summary>Brings the scripts of go and its children in line with their activeInHierarchy.</summary>
		internal static void RefreshActivation(GameObject go)
		{
			bool now = go.activeInHierarchy;
			if (now == go.m_activeCached) return;
			go.m_activeCached = now;
			foreach (Component c in go.m_components.ToArray())
			{
				if (c.m_destroyed) continue;
				if (!(c is MonoBehaviour mb))
				{
					if (now) c.OnActivatedInternal(); else c.OnDeactivatedInternal();
					continue;
				}
				if (now)
				{
					if (!mb.m_awoken) { mb.m_awoken = true; CallMessage(mb, "Awake"); }
					SyncEnabled(mb);
				}
				else
				{
					SyncEnabled(mb);
					StopAll(mb);
				}
				if (go.m_activeCached != now) return;
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				RefreshActivation(child.m_gameObject);
				if (go.m_activeCached != now) return;
			}
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float t)
		{
			s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : float.NegativeInfinity));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			switch (obj)
			{
				case GameObject go: DestroyGameObject(go); break;
				case Transform t: Debug.LogError("Destroying the transform component is not allowed (" + t.name + ")"); break;
				case Component c: DestroyComponent(c); break;
				case ScriptableObject so:
					CallScriptableObjectMessage(so, "OnDisable");
					CallScriptableObjectMessage(so, "OnDestroy");
					so.m_destroyed = true;
					break;
				default: obj.m_destroyed = true; break;
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_destroyed || go.m_destroying) return;
			go.m_destroying = true;
			RefreshActivation(go);
			SendOnDestroy(go);
			go.m_transform.AttachTo(null);
			MarkDestroyed(go);
		}
		static void SendOnDestroy(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.m_destroyed)
				{
					StopAll(mb);
					CancelInvokes(mb);
					if (mb.m_awoken) CallMessage(mb, "OnDestroy");
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray()) SendOnDestroy(child.m_gameObject);
		}
		static void MarkDestroyed(GameObject go)
		{
			foreach (Transform child in go.m_transform.m_children.ToArray()) MarkDestroyed(child.m_gameObject);
			foreach (Component c in go.m_components)
			{
				c.m_destroyed = true;
				if (c is MonoBehaviour mb) { s_behaviours.Remove(mb); StopAll(mb); CancelInvokes(mb); }
				s_tickers.Remove(c);
			}
			go.m_destroyed = true;
			s_objects.Remove(go);
		}
		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.m_removing) return;
				mb.m_removing = true;
				SyncEnabled(mb);
				StopAll(mb);
				CancelInvokes(mb);
				if (mb.m_awoken) CallMessage(mb, "OnDestroy");
				s_behaviours.Remove(mb);
			}
			s_tickers.Remove(c);
			c.m_gameObject?.m_components.Remove(c);
			c.m_destroyed = true;
		}

		static void ProcessDestroys()
		{
			if (s_pendingDestroy.Count == 0) return;
			var due = new List<Object>();
			for (int i = 0; i < s_pendingDestroy.Count; i++)
			{
				if (s_pendingDestroy[i].Value <= Time.time)
				{
					due.Add(s_pendingDestroy[i].Key);
					s_pendingDestroy.RemoveAt(i--);
				}
			}
			foreach (Object o in due) DestroyNow(o);
		}

		// ---- coroutines ----
		internal static void Advance(Coroutine c)
		{
			while (!c.m_done)
			{
				bool more;
				try { more = c.m_routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (c.m_done) return;
				if (!more) { Finish(c); return; }
				object y = c.m_routine.Current;
				c.m_readyFrame = Time.frameCount + 1;
				switch (y)
				{
					case null:
						c.m_wait = WaitKind.NextFrame; return;
					case WaitForSeconds w:
						c.m_wait = WaitKind.Seconds; c.m_until = Time.time + w.m_Seconds; return;
					case WaitForEndOfFrame _:
						c.m_wait = WaitKind.EndOfFrame; c.m_readyFrame = s_inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; return;
					case Coroutine child:
						if (child.m_done) continue;
						c.m_wait = WaitKind.Child; c.m_child = child;
						(child.m_waiters ??= new List<Coroutine>()).Add(c);
						return;
					case AsyncOperation op:
						c.m_wait = WaitKind.Predicate; c.m_ready = () => op.isDone; return;
					case IEnumerator nested:
					{
						Coroutine sub = new Coroutine(c.m_owner, nested, null) { m_implicitChild = true };
						s_coroutines.Add(sub);
						Advance(sub);
						if (sub.m_done) continue;
						c.m_wait = WaitKind.Child; c.m_child = sub;
						(sub.m_waiters ??= new List<Coroutine>()).Add(c);
						return;
					}
					default:
						c.m_wait = WaitKind.NextFrame; return;
				}
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_done = true;
			if (c.m_waiters == null) return;
			foreach (Coroutine w in c.m_waiters.ToArray())
			{
				if (w.m_done || w.m_wait != WaitKind.Child || w.m_child != c) continue;
				w.m_child = null;
				w.m_wait = WaitKind.NextFrame;
				Advance(w);
			}
		}

		internal static void Stop(Coroutine c)
		{
			if (c.m_done) return;
			c.m_done = true;
			if (c.m_wait == WaitKind.Child && c.m_child != null && c.m_child.m_implicitChild) Stop(c.m_child);
		}
		internal static void StopAll(MonoBehaviour mb)
		{
			foreach (Coroutine c in s_coroutines) if (c.m_owner == mb) c.m_done = true;
		}
		static void CancelInvokes(MonoBehaviour mb)
		{
			foreach (InvokeEntry e in s_invokes) if (e.owner == mb) e.cancelled = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			s_inEndOfFrame = endOfFrame;
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done || Time.frameCount < c.m_readyFrame) continue;
				bool ready;
				switch (c.m_wait)
				{
					case WaitKind.NextFrame: ready = !endOfFrame; break;
					case WaitKind.Seconds: ready = !endOfFrame && Time.time >= c.m_until; break;
					case WaitKind.Predicate: ready = !endOfFrame && c.m_ready(); break;
					case WaitKind.EndOfFrame: ready = endOfFrame; break;
					default: ready = false; break;
				}
				if (ready) Advance(c);
			}
			s_inEndOfFrame = false;
			s_coroutines.RemoveAll(c => c.m_done);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (e.cancelled || Time.time < e.due) continue;
				if (e.owner == null) { e.cancelled = true; continue; }
				if (e.rate > 0f) e.due += e.rate; else e.cancelled = true;
				MethodInfo m = FindLifeCycleMethod(e.owner.GetType(), e.method);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called."); e.cancelled = true; continue; }
				Call(e.owner, m);
			}
			s_invokes.RemoveAll(e => e.cancelled);
		}

		// ---- frame ----
		static void RunStarts()
		{
			for (int pass = 0; pass < 8; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
				{
					if (mb.m_started || mb.m_destroyed || !mb.m_enabledState) continue;
					mb.m_started = true;
					any = true;
					CallMessage(mb, "Start");
				}
				if (!any) break;
			}
		}

		static void RunMessage(string name)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_started || mb.m_destroyed || !mb.m_enabledState) continue;
				MethodInfo m = FindLifeCycleMethod(mb.GetType(), name);
				if (m != null) Call(mb, m);
			}
		}

		internal static void Frame()
		{
			if (s_pendingScene != null && s_pendingSceneOp == null) DoPendingScene();
			Time.AdvanceInternal(EngineLoop.FrameSeconds);
			RunStarts();
			s_fixedAccumulator += Time.deltaTime;
			int fixedSteps = 0;
			// At most 8 fixed steps run per frame, and surplus time stays in the accumulator for
			// later frames. Unity bounds the steps through maximumDeltaTime instead, which
			// AdvanceInternal does not apply.
			while (s_fixedAccumulator >= Time.fixedDeltaTime && fixedSteps < 8)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				fixedSteps++;
				// While FixedUpdate runs, Time.deltaTime and Time.time keep the frame's values. In
				// Unity they return fixedDeltaTime and fixedTime inside FixedUpdate.
				RunMessage("FixedUpdate");
				Physics.StepTriggers();
			}
			RunMessage("Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (Component c in s_tickers.ToArray())
				if (!c.m_destroyed && c.gameObject != null && c.gameObject.activeInHierarchy) c.TickInternal(Time.deltaTime);
			RunMessage("LateUpdate");
			// OnGUI runs once per frame for each started, enabled script. Unity calls it several
			// times a frame, once per GUI event such as layout and repaint, so a script counting
			// its OnGUI calls sees fewer here.
			RunMessage("OnGUI");
			if (GUI.s_click != null) Debug.Log("GUI: no control labelled \"" + GUI.s_click + "\" was drawn");
			GUI.s_click = null;
			RunCoroutines(true);
			ProcessDestroys();
			if (s_pendingScene != null && (s_pendingSceneOp == null || s_pendingSceneOp.allowSceneActivation)) DoPendingScene();
			if (s_quitRequested && !s_quitSent)
			{
				s_quitSent = true;
				Broadcast("OnApplicationQuit", null);
			}
			if (EngineLoop.WaitForWebRequests) WWW.WaitForRunning(EngineLoop.WebRequestTimeoutSeconds);
		}

		// ---- scenes ----
		internal static void RequestScene(string name, AsyncOperation op)
		{
			s_pendingScene = name;
			s_pendingSceneOp = op;
		}
		static void DoPendingScene()
		{
			string name = s_pendingScene;
			AsyncOperation op = s_pendingSceneOp;
			s_pendingScene = null;
			s_pendingSceneOp = null;
			LoadSceneNow(name);
			if (op != null) op.SetDone();
		}

		internal static void LoadSceneNow(string name)
		{
			if (name == null || !s_sceneOrder.Contains(name) || !s_sceneTable.TryGetValue(name, out View view))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			foreach (GameObject root in Roots())
				if (!root.m_dontDestroyOnLoad) DestroyGameObject(root);
			s_pendingDestroy.RemoveAll(p => p.Key == null);
			s_loadedLevelName = name;
			s_loadedLevel = s_sceneOrder.IndexOf(name);
			Time.LevelLoadedInternal();
			GameObject go = view.Build(name);
			go.m_inScene = true;
			RefreshActivation(go);
			SceneManagement.SceneManager.RaiseSceneLoaded();
		}

		internal static View SceneView(string name)
		{
			return name != null && s_sceneTable.TryGetValue(name, out View v) ? v : null;
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// This is the raw deltaTime in this stub; Unity smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static float fixedTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get; private set; }
		public static int renderedFrameCount => frameCount;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Stored, but AdvanceInternal never reads it. In Unity a nonzero value makes each frame
		/// advance time by exactly 1/captureFramerate.
		/// </summary>
		public static int captureFramerate { get; set; }

		internal static void AdvanceInternal(float frameSeconds)
		{
			frameCount++;
			unscaledDeltaTime = frameSeconds;
			// No cap is applied here: deltaTime is the frame length times timeScale. Unity clamps
			// deltaTime to maximumDeltaTime, which this stub only stores.
			deltaTime = frameSeconds * timeScale;
			time += deltaTime;
			unscaledTime += frameSeconds;
			// This counts simulated frame time, not wall-clock time as in Unity. It grows by
			// FrameSeconds each Step however long the step really takes, and timeScale does not
			// affect it.
			realtimeSinceStartup += frameSeconds;
			timeSinceLevelLoad += deltaTime;
			// fixedTime jumps to time each frame instead of advancing in fixedDeltaTime steps as
			// Unity's does.
			fixedTime = time;
		}
		internal static void LevelLoadedInternal() { timeSinceLevelLoad = 0f; }
		internal static void ResetInternal()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = fixedTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
