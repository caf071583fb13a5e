// Stand-in for the NGUI toolkit: NGUITools (helpers) and NGUIText (text alignment and measuring with fixed glyph widths).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	static float mGlobalVolume = 1f;

	/// <summary>Volume of UI sounds (no sound is played by this stand-in).</summary>
	public static float soundVolume { get { return mGlobalVolume; } set { mGlobalVolume = Mathf.Clamp01(value); } }

	/// <summary>A copy of prefab placed under parent at the parent's origin, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>The nearest T on go or above it.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go != null ? FindInParents<T>(go.transform) : null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>The object exists and is active in the hierarchy.</summary>
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	/// <summary>Destroys the object (detached from its parent first when it is a game object).</summary>
	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		if (obj is GameObject go) go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}

	/// <summary>Box around the widgets under content (active ones), in relativeTo's local space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(false))
		{
			if (!w.enabled) continue;
			foreach (Vector3 wc in w.worldCorners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(wc);
				if (!any) { min = max = p; any = true; }
				else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
			}
		}
		if (!any) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = new Bounds(min, Vector3.zero);
		b.Encapsulate(max);
		return b;
	}
}

/// <summary>Font size of the label being measured, and the measuring. Glyphs: half the font size for ASCII, the full size otherwise.</summary>
public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	public static int fontSize = 16;

	public static float GlyphWidth(char ch, int size) { return ch < 0x80 ? size * 0.5f : size; }

	/// <summary>Width of the widest line and height of all lines ("\n" starts a line).</summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		string[] lines = text.Split('\n');
		float maxW = 0f;
		foreach (string line in lines)
		{
			float w = 0f;
			foreach (char ch in line) w += GlyphWidth(ch, fontSize);
			if (w > maxW) maxW = w;
		}
		float h = lines.Length * fontSize;
		return new Vector2(maxW, h);
	}
}
