// Stand-in for the Unity engine (UnityEngine) for this project: immediate-mode GUI (nothing is drawn; a button is pressed once by the click EngineLoop.ClickGUI names by its label).
namespace UnityEngine
{
	public class GUIContent
	{
		public string text { get; set; } = "";
		public Texture image { get; set; }
		public string tooltip { get; set; } = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}

	public class GUIStyle
	{
		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; } = true;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; richText = other.richText;
		}
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
		public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
		public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
		public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
		public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
		public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
	}

	public sealed class GUILayoutOption
	{
		internal readonly string m_kind; internal readonly float m_value;
		internal GUILayoutOption(string kind, float value) { m_kind = kind; m_value = value; }
	}

	public static class GUI
	{
		public static GUISkin skin { get; set; } = ScriptableObject.CreateInstance<GUISkin>();
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }

		/// <summary>The label of the click for the next OnGUI pass (EngineLoop.ClickGUI); the first button so labelled takes it.</summary>
		internal static string s_click;
		/// <summary>
		/// A button reports a press only when its label equals the pending click. Clearing s_click
		/// here means that if two buttons labelled "OK" are drawn in one pass, only the first
		/// returns true. A null label never matches.
		/// </summary>
		internal static bool Clicked(string text)
		{
			if (s_click == null || s_click != text) return false;
			s_click = null;
			return true;
		}

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		/// <summary>
		/// Unity reacts to the mouse, but here a button is true only through Clicked, and only in
		/// the one pass after EngineLoop.ClickGUI names its label.
		/// </summary>
		public static bool Button(Rect position, string text) { return Clicked(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(text); }
		/// <summary>
		/// The value comes back unchanged, so in this stub a toggle never flips and TextField never
		/// edits its text, unlike Unity, where clicking or typing changes them.
		/// </summary>
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static string TextField(Rect position, string text) { return text; }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		/// <summary>
		/// Unity returns the position after the user scrolls, but this stub returns the same
		/// position it was given.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
