// Stand-in for the NGUI toolkit: UICamera (event state) and UIEventTrigger (event lists run by the press/click messages).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI event camera. No screen ray casting is done here: input reaches widgets as the messages NGUI sends
/// (OnPress(bool), OnClick(), OnDragStart(), OnDrag(Vector2), OnDragEnd()); the statics hold the touch in progress.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>One touch (or the mouse): where it is, what it pressed and what it drags.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public float pressTime;
		public bool dragStarted;
	}

	public static UICamera current;
	public static MouseOrTouch currentTouch;
	public static GameObject hoveredObject;

	public bool allowMultiTouch = true;
	public LayerMask eventReceiverMask = -1;
}

/// <summary>Runs its lists when the object gets the press/click messages; current is the trigger running.</summary>
public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		if (current != null) return;
		current = this;
		EventDelegate.Execute(pressed ? onPress : onRelease);
		current = null;
	}

	void OnClick()
	{
		if (current != null) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}
