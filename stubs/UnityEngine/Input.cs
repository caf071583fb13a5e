// Stand-in for the Unity engine (UnityEngine) for this project: Input (nothing pressed unless a test sets it through the Set* calls), Touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds input in static fields filled by the Set* calls and read back by Unity-shaped members;
	/// each press or release is stamped with the next frame number, so the Down/Up queries see it
	/// during that frame only.
	/// </summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
		public float maximumPossiblePressure { get; set; }
		public float radius { get; set; }
	}

	public struct AccelerationEvent
	{
		public Vector3 acceleration { get; set; }
		public float deltaTime { get; set; }
	}

	/// <summary>
	/// Reads what was set: the Set* members (not part of Unity's API) are for host/ and tests. A press or release
	/// set between frames counts as "Down"/"Up" during the next frame, and a move of the pointer set between frames while it
	/// is pressed is its movement in the next frame ("Mouse X"/"Mouse Y", as Unity's default input axes give it).
	/// </summary>
	public static class Input
	{
		static Touch[] s_touches = new Touch[0];
		static Vector3 s_mouse, s_mouseBefore;
		static int s_mouseFrame;
		static readonly Dictionary<int, (bool pressed, int frame)> s_buttons = new Dictionary<int, (bool, int)>();
		static readonly Dictionary<KeyCode, (bool pressed, int frame)> s_keys = new Dictionary<KeyCode, (bool, int)>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static DeviceOrientation s_orientation = DeviceOrientation.Portrait;
		static Vector3 s_acceleration = new Vector3(0f, -1f, 0f);

		// ---- setting (host/tests) ----
		public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }
		public static void SetMousePosition(Vector3 position)
		{
			// Pointer moves made while button 0 is up give no "Mouse X"/"Mouse Y" movement here,
			// whereas Unity reports pointer movement with or without a button held.
			if (s_mouseFrame <= Time.frameCount) s_mouseBefore = Held(s_buttons, 0) ? s_mouse : position;	// a finger that lands has not moved
			s_mouse = position;
			s_mouseFrame = Time.frameCount + 1;
		}
		public static void SetMouseButton(int button, bool pressed) { s_buttons[button] = (pressed, Time.frameCount + 1); }
		public static void SetKey(KeyCode key, bool pressed) { s_keys[key] = (pressed, Time.frameCount + 1); }
		public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }
		public static void SetDeviceOrientation(DeviceOrientation orientation) { s_orientation = orientation; }
		public static void SetAcceleration(Vector3 acceleration) { s_acceleration = acceleration; }
		public static void ResetInputForTests()
		{
			s_touches = new Touch[0]; s_mouse = s_mouseBefore = Vector3.zero; s_mouseFrame = 0; s_buttons.Clear(); s_keys.Clear(); s_axes.Clear();
			s_orientation = DeviceOrientation.Portrait; s_acceleration = new Vector3(0f, -1f, 0f);
		}

		// ---- Unity's API ----
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		/// <summary>
		/// Several members from here on return fixed values (touch and mouse always present, no
		/// typed text, no scroll, no acceleration events), where Unity reads them from the device.
		/// </summary>
		public static bool touchSupported => true;
		public static bool mousePresent => true;
		public static bool imeIsSelected => false;
		public static string inputString => "";
		public static string compositionString => "";
		public static Vector3 mousePosition => s_mouse;
		public static Vector2 mouseScrollDelta => Vector2.zero;
		public static Touch[] touches => (Touch[])s_touches.Clone();
		public static int touchCount => s_touches.Length;
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static DeviceOrientation deviceOrientation => s_orientation;
		public static Vector3 acceleration => s_acceleration;
		public static int accelerationEventCount => 0;
		public static AccelerationEvent[] accelerationEvents => new AccelerationEvent[0];
		public static bool compensateSensors { get; set; } = true;

		static bool Held<T>(Dictionary<T, (bool pressed, int frame)> d, T k) { return d.TryGetValue(k, out var s) && s.pressed; }
		static bool Edge<T>(Dictionary<T, (bool pressed, int frame)> d, T k, bool down) { return d.TryGetValue(k, out var s) && s.pressed == down && s.frame == Time.frameCount; }

		public static bool GetMouseButton(int button) { return Held(s_buttons, button); }
		public static bool GetMouseButtonDown(int button) { return Edge(s_buttons, button, true); }
		public static bool GetMouseButtonUp(int button) { return Edge(s_buttons, button, false); }
		public static bool GetKey(KeyCode key) { return Held(s_keys, key); }
		public static bool GetKeyDown(KeyCode key) { return Edge(s_keys, key, true); }
		public static bool GetKeyUp(KeyCode key) { return Edge(s_keys, key, false); }
		public static bool GetKey(string name) { return TryKey(name, out KeyCode k) && GetKey(k); }
		public static bool GetKeyDown(string name) { return TryKey(name, out KeyCode k) && GetKeyDown(k); }
		public static bool GetKeyUp(string name) { return TryKey(name, out KeyCode k) && GetKeyUp(k); }
		static bool TryKey(string name, out KeyCode k)
		{
			k = KeyCode.None;
			if (string.IsNullOrEmpty(name)) return false;
			if (name == "escape") { k = KeyCode.Escape; return true; }
			if (name == "return" || name == "enter") { k = KeyCode.Return; return true; }
			if (name == "space") { k = KeyCode.Space; return true; }
			return Enum.TryParse(name.Replace(" ", ""), true, out k);
		}
		public static bool anyKey { get { foreach (var s in s_keys.Values) if (s.pressed) return true; foreach (var s in s_buttons.Values) if (s.pressed) return true; return false; } }
		public static bool anyKeyDown { get { foreach (var s in s_keys.Values) if (s.pressed && s.frame == Time.frameCount) return true; foreach (var s in s_buttons.Values) if (s.pressed && s.frame == Time.frameCount) return true; return false; } }
		/// <summary>
		/// A name never set gives 0 here, where Unity throws for an axis missing from its input
		/// settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			if (s_axes.TryGetValue(axisName, out float v)) return v;
			// the mouse axes: the pointer's movement in this frame times the default sensitivity (0.1)
			if (s_mouseFrame != Time.frameCount) return 0f;
			return axisName == "Mouse X" ? (s_mouse.x - s_mouseBefore.x) * 0.1f : axisName == "Mouse Y" ? (s_mouse.y - s_mouseBefore.y) * 0.1f : 0f;
		}
		public static float GetAxisRaw(string axisName) { float v = GetAxis(axisName); return v > 0f ? 1f : (v < 0f ? -1f : 0f); }
		public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0f; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static void ResetInputAxes() { s_axes.Clear(); }
	}
}
