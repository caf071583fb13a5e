// Stand-in for the NGUI toolkit: UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIGeometry, UIAtlas, UISpriteData (widgets hold their values; nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of widgets and panels: a rectangle with an alpha.</summary>
public abstract class UIRect : MonoBehaviour
{
	[NonSerialized] protected Transform mTrans;
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	public abstract float alpha { get; set; }
}

/// <summary>A rectangle of width x height around its pivot, with colour and depth; fills its geometry when changed.</summary>
public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	[NonSerialized] public UIGeometry geometry = new UIGeometry();
	/// <summary>False: OnFill is not called and the geometry keeps what the caller put in it.</summary>
	public bool fillGeometry = true;
	[NonSerialized] protected bool mChanged = true;
	[NonSerialized] UIPanel mPanel;

	public virtual Color color { get { return mColor; } set { if (mColor != value) { mColor = value; MarkAsChanged(); } } }
	public override float alpha { get { return mColor.a; } set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } } }
	public virtual int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } } }
	public virtual int width { get { return mWidth; } set { SetDimensions(value, mHeight); } }
	public virtual int height { get { return mHeight; } set { SetDimensions(mWidth, value); } }
	public virtual Pivot pivot { get { return mPivot; } set { if (mPivot != value) { mPivot = value; MarkAsChanged(); } } }
	/// <summary>Where the pivot sits in the rectangle: (0,1) is the top left, (0.5,0.5) the centre, (1,0) the bottom right.</summary>
	public Vector2 pivotOffset { get { return NGUIMathPivot(mPivot); } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	public virtual Texture mainTexture { get { return null; } set { } }
	public virtual Material material { get { return null; } set { } }
	public UIPanel panel { get { if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject); return mPanel; } }

	/// <summary>Rectangle relative to the pivot: x0, y0, x1, y1.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 o = pivotOffset;
			float x0 = -o.x * mWidth, y0 = -o.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	internal static Vector2 NGUIMathPivot(Pivot p)
	{
		float x = (p == Pivot.TopLeft || p == Pivot.Left || p == Pivot.BottomLeft) ? 0f : (p == Pivot.TopRight || p == Pivot.Right || p == Pivot.BottomRight) ? 1f : 0.5f;
		float y = (p == Pivot.TopLeft || p == Pivot.Top || p == Pivot.TopRight) ? 1f : (p == Pivot.BottomLeft || p == Pivot.Bottom || p == Pivot.BottomRight) ? 0f : 0.5f;
		return new Vector2(x, y);
	}

	public virtual void SetDimensions(int w, int h)
	{
		if (mWidth == w && mHeight == h) return;
		mWidth = w; mHeight = h;
		MarkAsChanged();
	}

	public virtual void MarkAsChanged() { mChanged = true; }
	public void SetDirty() { MarkAsChanged(); }

	/// <summary>Corners in world space: bottom left, top left, top right, bottom right.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 d = drawingDimensions;
			Transform t = cachedTransform;
			return new[] { t.TransformPoint(d.x, d.y, 0f), t.TransformPoint(d.x, d.w, 0f), t.TransformPoint(d.z, d.w, 0f), t.TransformPoint(d.z, d.y, 0f) };
		}
	}

	protected virtual void Awake() { mTrans = transform; OnInit(); }
	protected virtual void OnInit() { }
	protected virtual void OnEnable() { mPanel = null; mChanged = true; }
	protected virtual void OnDisable() { }
	protected virtual void Start() { OnStart(); }
	protected virtual void OnStart() { }
	protected virtual void Update() { }
	protected virtual void LateUpdate() { UpdateGeometry(); }

	/// <summary>Refills the geometry after a change (what NGUI does before drawing).</summary>
	public bool UpdateGeometry()
	{
		if (!mChanged) return false;
		mChanged = false;
		if (fillGeometry)
		{
			geometry.Clear();
			OnFill(geometry.verts, geometry.uvs, geometry.cols);
		}
		return true;
	}

	/// <summary>Puts the widget's quad into the lists: 4 corners, uvs 0..1, its colour.</summary>
	public virtual void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols)
	{
		Vector4 d = drawingDimensions;
		verts.Add(new Vector3(d.x, d.y)); verts.Add(new Vector3(d.x, d.w)); verts.Add(new Vector3(d.z, d.w)); verts.Add(new Vector3(d.z, d.y));
		uvs.Add(new Vector2(0f, 0f)); uvs.Add(new Vector2(0f, 1f)); uvs.Add(new Vector2(1f, 1f)); uvs.Add(new Vector2(1f, 0f));
		Color32 c = mColor;
		for (int i = 0; i < 4; i++) cols.Add(c);
	}
}

/// <summary>Vertices, uvs and colours a widget fills.</summary>
public class UIGeometry
{
	public List<Vector3> verts = new List<Vector3>();
	public List<Vector2> uvs = new List<Vector2>();
	public List<Color32> cols = new List<Color32>();
	public bool hasVertices { get { return verts.Count > 0; } }
	public void Clear() { verts.Clear(); uvs.Clear(); cols.Clear(); }
}

/// <summary>Sprite-like widget: type and fill amount.</summary>
public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected float mFillAmount = 1f;

	public virtual Type type { get { return mType; } set { if (mType != value) { mType = value; MarkAsChanged(); } } }
	public float fillAmount { get { return mFillAmount; } set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; MarkAsChanged(); } } }
	public virtual Vector4 border { get { return Vector4.zero; } set { } }
}

/// <summary>One sprite of an atlas: its rectangle in the atlas texture and its borders, in pixels.</summary>
[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
}

/// <summary>Texture atlas: the material (its texture) and the list of sprites in it.</summary>
public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public Material spriteMaterial { get { return material; } set { material = value; } }
	public Texture texture { get { return material != null ? material.mainTexture : null; } }
	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); } }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in mSprites) if (s != null && s.name == name) return s;
		return null;
	}
}

/// <summary>Widget showing one sprite of an atlas, by name.</summary>
public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } } }
	public string spriteName { get { return mSpriteName; } set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } } }
	public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } }
	public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } }
	public override Vector4 border
	{
		get { UISpriteData s = GetAtlasSprite(); return s != null ? new Vector4(s.borderLeft, s.borderBottom, s.borderRight, s.borderTop) : Vector4.zero; }
	}

	/// <summary>The atlas entry of spriteName (null without atlas or such sprite).</summary>
	public UISpriteData GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }
}

/// <summary>Widget showing a texture (or a part of it, uvRect).</summary>
public class UITexture : UIBasicSprite
{
	public delegate void OnEnableCallback(UITexture texture);

	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] Vector4 mBorder = Vector4.zero;

	/// <summary>Called with this widget each time it is enabled.</summary>
	[NonSerialized] public OnEnableCallback onEnable;

	public override Texture mainTexture
	{
		get { return mTexture != null ? mTexture : mMat != null ? mMat.mainTexture : null; }
		set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } }
	}
	public override Material material { get { return mMat; } set { if (mMat != value) { mMat = value; MarkAsChanged(); } } }
	public Shader shader { get { return mShader != null ? mShader : mMat != null ? mMat.shader : null; } set { mShader = value; MarkAsChanged(); } }
	public Rect uvRect { get { return mRect; } set { if (mRect != value) { mRect = value; MarkAsChanged(); } } }
	public override Vector4 border { get { return mBorder; } set { if (mBorder != value) { mBorder = value; MarkAsChanged(); } } }

	protected override void OnEnable()
	{
		base.OnEnable();
		if (onEnable != null) onEnable(this);
	}

	public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols)
	{
		base.OnFill(verts, uvs, cols);
		for (int i = uvs.Count - 4; i < uvs.Count; i++)
			uvs[i] = new Vector2(mRect.x + uvs[i].x * mRect.width, mRect.y + uvs[i].y * mRect.height);
	}
}

/// <summary>Text widget. printedSize is measured with fixed glyph widths (no font is loaded).</summary>
public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";
	[SerializeField] protected int mFontSize = 16;
	[SerializeField] protected NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

	public virtual string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			MarkAsChanged();
		}
	}
	public int fontSize { get { return mFontSize; } set { value = Mathf.Clamp(value, 0, 256); if (mFontSize != value) { mFontSize = value; MarkAsChanged(); } } }
	public NGUIText.Alignment alignment { get { return mAlignment; } set { if (mAlignment != value) { mAlignment = value; MarkAsChanged(); } } }

	/// <summary>Size of the text as printed: the widest line and the height of all lines.</summary>
	public Vector2 printedSize
	{
		get
		{
			NGUIText.fontSize = mFontSize;
			return NGUIText.CalculatePrintedSize(mText);
		}
	}

	/// <summary>One quad per printed character, laid out line by line from the top left of the rectangle.</summary>
	public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols)
	{
		if (string.IsNullOrEmpty(mText)) return;
		Vector4 d = drawingDimensions;
		Color32 c = mColor;
		float y = d.w;
		foreach (string line in mText.Split('\n'))
		{
			float x = d.x;
			foreach (char ch in line)
			{
				float w = NGUIText.GlyphWidth(ch, mFontSize);
				verts.Add(new Vector3(x, y - mFontSize)); verts.Add(new Vector3(x, y)); verts.Add(new Vector3(x + w, y)); verts.Add(new Vector3(x + w, y - mFontSize));
				for (int i = 0; i < 4; i++) { uvs.Add(Vector2.zero); cols.Add(c); }
				x += w;
			}
			y -= mFontSize;
		}
	}
}
