// Stand-in for the NGUI toolkit: UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider, UIScrollBar, UIInput.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Colours the target widget by state (normal, pressed, disabled); colours are set at once.</summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color pressed = new Color(0.72f, 0.64f, 0.48f, 1f);
	public Color disabledColor = Color.grey;

	[NonSerialized] protected Color mStartingColor;
	[NonSerialized] protected bool mInitDone;
	[NonSerialized] protected UIWidget mWidget;
	[NonSerialized] protected State mState = State.Normal;

	/// <summary>The colour of the normal state (the widget's colour when first seen).</summary>
	public Color defaultColor
	{
		get { if (!mInitDone) OnInit(); return mStartingColor; }
		set { if (!mInitDone) OnInit(); mStartingColor = value; if (mState == State.Normal) ApplyColor(); }
	}

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		mStartingColor = mWidget != null ? mWidget.color : Color.white;
	}

	protected virtual void Awake() { if (!mInitDone) OnInit(); }
	protected virtual void OnEnable() { if (mInitDone) SetState(isEnabled ? State.Normal : State.Disabled, true); }
	protected virtual void OnDisable() { if (mInitDone && mWidget != null) mWidget.color = mStartingColor; }

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		if (!mInitDone) OnInit();
		SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone) OnInit();
		mState = state;
		ApplyColor();
	}

	void ApplyColor()
	{
		if (mWidget == null) return;
		switch (mState)
		{
			case State.Pressed: mWidget.color = pressed; break;
			case State.Disabled: mWidget.color = disabledColor; break;
			default: mWidget.color = mStartingColor; break;
		}
	}
}

/// <summary>Clickable button: runs onClick when it gets OnClick while enabled; current is the button running.</summary>
public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>Enabled with its collider on; setting it switches the collider (or the script without one).</summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = collider;
			return c == null || c.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider c = collider;
			if (c != null) c.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

/// <summary>On/off toggle; toggles sharing a non-zero group behave as radio buttons. onChange runs with current set.</summary>
public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			// a radio option is switched off only by another option of its group being switched on
			if (group != 0 && !value && !optionCanBeNone && mIsActive) return;
			Set(value);
		}
	}

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); UpdateSprite(); }
	protected virtual void OnDisable() { list.Remove(this); }

	/// <summary>Clicking turns it on, or flips it outside a group.</summary>
	protected virtual void OnClick()
	{
		if (!enabled) return;
		Collider c = collider;
		if (c != null && !c.enabled) return;
		value = !value;
	}

	public void Set(bool state)
	{
		if (mIsActive == state) return;
		mIsActive = state;
		if (state && group != 0)
		{
			foreach (UIToggle t in list.ToArray())
				if (t != this && t != null && t.group == group && t.mIsActive) t.Set(false);
		}
		UpdateSprite();
		UIToggle prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}

	void UpdateSprite() { if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f; }
}

/// <summary>Bar showing a value 0..1 by its foreground widget; onChange runs with current set when the value changes.</summary>
public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public Transform thumb;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	/// <summary>Called when a drag of the bar ends.</summary>
	[NonSerialized] public OnDragFinished onDragFinished;

	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;
	[SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

	public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; ForceUpdate(); } }
	public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; ForceUpdate(); } }
	public FillDirection fillDirection { get { return mFill; } set { mFill = value; ForceUpdate(); } }
	public bool isHorizontal { get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; } }

	public float value { get { return mValue; } set { Set(value, true); } }

	protected void Set(float input, bool notify)
	{
		float v = Mathf.Clamp01(input);
		if (mValue == v) return;
		mValue = v;
		ForceUpdate();
		if (notify)
		{
			UIProgressBar prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	protected virtual void Start() { ForceUpdate(); }

	/// <summary>Shows the value: a filled sprite gets fillAmount, another foreground is sized to the part of the background; the thumb moves along.</summary>
	public virtual void ForceUpdate()
	{
		float v = value;
		if (mFG is UIBasicSprite sp && sp.type == UIBasicSprite.Type.Filled) sp.fillAmount = v;
		else if (mFG != null && mBG != null)
		{
			if (isHorizontal) mFG.width = Mathf.RoundToInt(mBG.width * v);
			else mFG.height = Mathf.RoundToInt(mBG.height * v);
		}
		if (thumb != null && mBG != null)
		{
			Vector3 p = mBG.cachedTransform.localPosition;
			Vector2 o = mBG.pivotOffset;
			float x = p.x - o.x * mBG.width, y = p.y - o.y * mBG.height;
			switch (mFill)
			{
				case FillDirection.LeftToRight: x += mBG.width * v; y += mBG.height * 0.5f; break;
				case FillDirection.RightToLeft: x += mBG.width * (1f - v); y += mBG.height * 0.5f; break;
				case FillDirection.BottomToTop: y += mBG.height * v; x += mBG.width * 0.5f; break;
				default: y += mBG.height * (1f - v); x += mBG.width * 0.5f; break;
			}
			thumb.localPosition = new Vector3(x, y, thumb.localPosition.z);
		}
	}
}

/// <summary>A progress bar the user can drag.</summary>
public class UISlider : UIProgressBar
{
}

/// <summary>Scroll bar: value is the scrolled position, barSize the visible part.</summary>
public class UIScrollBar : UIProgressBar
{
	[SerializeField] protected float mSize = 1f;

	public float barSize { get { return mSize; } set { float v = Mathf.Clamp01(value); if (mSize != v) { mSize = v; ForceUpdate(); } } }
}

/// <summary>Text input: holds value (onChange runs when it changes) and runs onSubmit on Submit or Enter while selected; typed text comes through Insert.</summary>
public class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public static UIInput current;
	public static UIInput selection;

	public KeyboardType keyboardType = KeyboardType.Default;
	/// <summary>Most characters the value may hold (0: any number).</summary>
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	/// <summary>Asked for each typed character: returns the character to insert, or 0 to drop it.</summary>
	[NonSerialized] public OnValidate onValidate;

	[SerializeField] protected string mValue = "";
	[SerializeField] protected string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			ExecuteOnChange();
		}
	}

	/// <summary>Text shown while the value is empty.</summary>
	public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? ""; } }

	public bool isSelected
	{
		get { return selection == this; }
		set { if (value) selection = this; else if (selection == this) selection = null; }
	}

	protected virtual void OnDisable() { if (selection == this) selection = null; }

	/// <summary>Enter submits while selected.</summary>
	protected virtual void Update()
	{
		if (isSelected && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))) Submit();
	}

	void OnSelect(bool isSelected) { this.isSelected = isSelected; }

	/// <summary>Types text at the end: each character goes through onValidate and the limit.</summary>
	public void Insert(string text)
	{
		if (string.IsNullOrEmpty(text)) return;
		var sb = new System.Text.StringBuilder(mValue);
		foreach (char c0 in text)
		{
			if (characterLimit > 0 && sb.Length >= characterLimit) break;
			char c = c0;
			if (onValidate != null) c = onValidate(sb.ToString(), sb.Length, c);
			if (c != 0) sb.Append(c);
		}
		value = sb.ToString();
	}

	/// <summary>Runs onSubmit with current set to this input.</summary>
	public void Submit()
	{
		if (current != null) return;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = null;
	}

	protected void ExecuteOnChange()
	{
		if (current != null) return;
		current = this;
		EventDelegate.Execute(onChange);
		current = null;
	}
}
