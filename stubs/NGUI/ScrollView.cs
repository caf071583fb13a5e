// Stand-in for the NGUI toolkit: UIScrollView, SpringPanel, UIDragDropItem.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolls its panel: moving the object moves the content while clipOffset moves the other way, so the clip
/// region stays in place. bounds is the box of the widgets below, in the scroll view's local space.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public bool disableDragIfFits = false;
	public bool restrictWithinPanel = true;
	public bool iOSDragEmulation = true;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	/// <summary>Called when a drag of the content (or of a scroll bar hooked up by the caller) ends.</summary>
	[NonSerialized] public OnDragNotification onDragFinished;
	/// <summary>Called when the momentum has run out.</summary>
	[NonSerialized] public OnDragNotification onStoppedMoving;

	[NonSerialized] protected Transform mTrans;
	[NonSerialized] protected UIPanel mPanel;
	[NonSerialized] protected Bounds mBounds;
	[NonSerialized] protected bool mCalculatedBounds = false;
	[NonSerialized] protected Vector3 mMomentum = Vector3.zero;

	public UIPanel panel { get { Init(); return mPanel; } }

	/// <summary>Speed of the content (units per second); it dies away over time.</summary>
	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); } }

	/// <summary>The content is wider than the view.</summary>
	public virtual bool shouldMoveHorizontally { get { Init(); return Mathf.RoundToInt(bounds.size.x - ViewSize().x) > 0; } }
	/// <summary>The content is taller than the view.</summary>
	public virtual bool shouldMoveVertically { get { Init(); return Mathf.RoundToInt(bounds.size.y - ViewSize().y) > 0; } }

	/// <summary>Box around the widgets below this object, in its local space.</summary>
	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				Init();
				mBounds = NGUITools.CalculateRelativeWidgetBounds(mTrans, mTrans);
			}
			return mBounds;
		}
	}

	void Init()
	{
		if (mTrans == null) mTrans = transform;
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
	}

	protected virtual void Awake() { Init(); }

	/// <summary>Visible size inside the soft edges.</summary>
	Vector2 ViewSize()
	{
		if (mPanel == null) return Vector2.zero;
		Vector4 clip = mPanel.finalClipRegion;
		Vector2 size = new Vector2(clip.z, clip.w);
		if (mPanel.clipping == UIDrawCall.Clipping.SoftClip) size -= mPanel.clipSoftness * 2f;
		return size;
	}

	public void InvalidateBounds() { mCalculatedBounds = false; }

	void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	/// <summary>Shows the content from its contentPivot corner (top left by default).</summary>
	public void ResetPosition()
	{
		InvalidateBounds();
		Vector2 pv = UIWidget.NGUIMathPivot(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y, true);
	}

	/// <summary>Scrolls to a place: x 0 shows the left edge of the content, 1 the right; y 0 the top, 1 the bottom.</summary>
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Init();
		if (mPanel == null) return;
		DisableSpring();
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 clip = mPanel.finalClipRegion;
		Vector2 view = ViewSize();
		float left = b.min.x + view.x * 0.5f, right = b.max.x - view.x * 0.5f;
		float top = b.max.y - view.y * 0.5f, bottom = b.min.y + view.y * 0.5f;
		float cx = Mathf.LerpUnclamped(left, right, x);
		float cy = Mathf.LerpUnclamped(top, bottom, y);
		Vector3 rel = new Vector3(canMoveHorizontally ? clip.x - cx : 0f, canMoveVertically ? clip.y - cy : 0f, 0f);
		MoveRelative(rel, updateScrollbars);
	}

	/// <summary>Moves the content by this much (local space); the clip region stays where it is.</summary>
	public virtual void MoveRelative(Vector3 relative) { MoveRelative(relative, true); }

	void MoveRelative(Vector3 relative, bool updateScrollbars)
	{
		Init();
		mTrans.localPosition += relative;
		if (mPanel != null)
		{
			Vector2 co = mPanel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			mPanel.clipOffset = co;
		}
		if (updateScrollbars) UpdateScrollbars(false);
	}

	/// <summary>Sets the scroll bars' values (and bar sizes) from the scrolled position.</summary>
	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		Init();
		if (mPanel == null || (horizontalScrollBar == null && verticalScrollBar == null)) return;
		if (recalculateBounds) InvalidateBounds();
		Bounds b = bounds;
		Vector4 clip = mPanel.finalClipRegion;
		Vector2 view = ViewSize();
		if (horizontalScrollBar != null)
		{
			float range = b.size.x - view.x;
			float viewMin = clip.x - view.x * 0.5f;
			horizontalScrollBar.value = range > 0f ? (viewMin - b.min.x) / range : 0f;
			if (horizontalScrollBar is UIScrollBar sb) sb.barSize = b.size.x > 0f ? Mathf.Clamp01(view.x / b.size.x) : 1f;
		}
		if (verticalScrollBar != null)
		{
			float range = b.size.y - view.y;
			float viewMax = clip.y + view.y * 0.5f;
			verticalScrollBar.value = range > 0f ? (b.max.y - viewMax) / range : 0f;
			if (verticalScrollBar is UIScrollBar sb) sb.barSize = b.size.y > 0f ? Mathf.Clamp01(view.y / b.size.y) : 1f;
		}
	}

	/// <summary>Carries the content on by its momentum, which dies away; onStoppedMoving when it has run out.</summary>
	protected virtual void LateUpdate()
	{
		if (mMomentum == Vector3.zero) return;
		float dt = Time.unscaledDeltaTime;
		Vector3 m = mMomentum;
		if (!canMoveHorizontally) m.x = 0f;
		if (!canMoveVertically) m.y = 0f;
		m.z = 0f;
		MoveRelative(m * dt);
		mMomentum *= Mathf.Exp(-9f * dt);
		if (mMomentum.magnitude < 0.0001f)
		{
			mMomentum = Vector3.zero;
			if (onStoppedMoving != null) onStoppedMoving();
		}
	}
}

/// <summary>Moves a panel (and its clip offset) towards target, faster the farther it is; onFinished when there.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	[NonSerialized] public OnFinished onFinished;

	protected virtual void Update()
	{
		float dt = Time.unscaledDeltaTime;
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * dt));
		bool done = false;
		if ((after - target).sqrMagnitude < 0.01f) { after = target; enabled = false; done = true; }
		t.localPosition = after;
		Vector3 offset = after - before;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= offset.x;
			co.y -= offset.y;
			panel.clipOffset = co;
		}
		UIScrollView sv = GetComponent<UIScrollView>();
		if (sv != null) sv.UpdateScrollbars(false);
		if (done && onFinished != null)
		{
			current = this;
			onFinished();
			current = null;
		}
	}

	/// <summary>Starts (or retargets) the spring of that object.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>
/// An item the user drags (driven by the OnPress/OnDragStart/OnDrag/OnDragEnd messages): while dragged it follows
/// the touch; on release it is dropped on the hovered object. With cloneOnDrag a copy is dragged and removed after.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
	public bool cloneOnDrag = false;

	[NonSerialized] protected Transform mTrans;
	[NonSerialized] protected Transform mParent;
	[NonSerialized] protected Collider mCollider;
	[NonSerialized] protected UIRoot mRoot;
	[NonSerialized] protected UICamera.MouseOrTouch mTouch;
	[NonSerialized] protected bool mPressed = false;
	[NonSerialized] protected bool mDragging = false;

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mRoot = NGUITools.FindInParents<UIRoot>(mTrans.parent);
	}

	protected virtual void Update() { }

	protected virtual void OnPress(bool isPressed)
	{
		mPressed = isPressed;
		if (isPressed) mTouch = UICamera.currentTouch;
	}

	protected virtual void OnDragStart()
	{
		if (!enabled) return;
		StartDragging();
	}

	/// <summary>Begins the drag of this item, or of a copy of it with cloneOnDrag.</summary>
	protected virtual void StartDragging()
	{
		if (mDragging) return;
		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			if (UICamera.currentTouch != null) UICamera.currentTouch.dragged = clone;
			UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
			item.Start();
			item.mDragging = true;
			item.OnDragDropStart();
		}
		else
		{
			mDragging = true;
			OnDragDropStart();
		}
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (!mDragging || !enabled) return;
		OnDragDropMove(delta * (mRoot != null ? mRoot.pixelSizeAdjustment : 1f));
	}

	protected virtual void OnDragEnd()
	{
		if (!enabled || !mDragging) return;
		StopDragging(UICamera.hoveredObject);
	}

	/// <summary>Ends the drag, dropping the item on that object (null: nowhere).</summary>
	public void StopDragging(GameObject go)
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(go);
	}

	/// <summary>The drag begins: the collider is off while dragged, so the item does not hide what lies below.</summary>
	protected virtual void OnDragDropStart()
	{
		if (mTrans == null) mTrans = transform;
		if (mCollider == null) mCollider = GetComponent<Collider>();
		mParent = mTrans.parent;
		if (mCollider != null) mCollider.enabled = false;
	}

	/// <summary>Follows the touch (delta in UI units).</summary>
	protected virtual void OnDragDropMove(Vector2 delta)
	{
		mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	/// <summary>Dropped on surface: the collider is back; a dragged copy is removed.</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (mCollider != null) mCollider.enabled = true;
		if (cloneOnDrag) NGUITools.Destroy(gameObject);
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd() { }
}
