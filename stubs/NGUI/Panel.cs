// Stand-in for the NGUI toolkit: UIPanel, UIRoot, UIDrawCall (clipping regions and sizes kept as values; nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Only the clipping kinds are used.</summary>
public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
}

/// <summary>Groups the widgets below it: alpha, depth and an optional clip region (centre x,y and size z,w, in local space).</summary>
public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);

	public override float alpha { get { return mAlpha; } set { float v = Mathf.Clamp01(value); if (mAlpha != v) { mAlpha = v; Refresh(); } } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	public bool hasClipping { get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	/// <summary>The clip region moved by clipOffset; without clipping, the screen in UI units.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping != UIDrawCall.Clipping.None)
				return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
			UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
			float adj = root != null ? root.pixelSizeAdjustment : 1f;
			return new Vector4(mClipOffset.x, mClipOffset.y, Screen.width * adj, Screen.height * adj);
		}
	}

	/// <summary>The widgets this panel draws: those below it that have no nearer panel.</summary>
	public List<UIWidget> widgets
	{
		get
		{
			var list = new List<UIWidget>();
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) if (w.panel == this) list.Add(w);
			return list;
		}
	}

	/// <summary>Marks every widget of the panel as changed, so it fills its geometry again.</summary>
	public void Refresh()
	{
		foreach (UIWidget w in widgets) w.MarkAsChanged();
	}
}

/// <summary>Top of the UI: scales it so that activeHeight units fill the screen height (no narrower than minimumWidth).</summary>
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 1280;
	public int minimumWidth = 720;

	public int activeHeight
	{
		get
		{
			int h = manualHeight;
			if (minimumWidth > 0 && Screen.width > 0)
			{
				int need = Mathf.CeilToInt((float)minimumWidth * Screen.height / Screen.width);
				if (need > h) h = need;
			}
			return Mathf.Max(h, 2);
		}
	}

	/// <summary>UI units per screen pixel.</summary>
	public float pixelSizeAdjustment { get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; } }

	protected virtual void Start() { UpdateScale(); }
	protected virtual void Update() { UpdateScale(); }

	void UpdateScale()
	{
		float s = 2f / activeHeight;
		Vector3 ls = transform.localScale;
		if (Mathf.Abs(ls.x - s) > 1e-7f || Mathf.Abs(ls.y - s) > 1e-7f || Mathf.Abs(ls.z - s) > 1e-7f) transform.localScale = new Vector3(s, s, s);
	}
}
