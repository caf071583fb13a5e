/*
 * Passes NGUI press and drag messages received on this object to a BattleDragDropItem, so a
 * separate collider can drive the item. The item is found in parents at Awake unless it is
 * assigned. Each message is dropped while this component is disabled or inactive, or when no item
 * exists.
 */
using UnityEngine;

public class BattleDragDropTarget : MonoBehaviour
{
	public BattleDragDropItem targetItem;

	protected void Awake()
	{
		if (targetItem == null) targetItem = NGUITools.FindInParents<BattleDragDropItem>(gameObject);
	}

	protected void OnPress (bool isPressed)
	{
		if (enabled && NGUITools.GetActive(gameObject) && targetItem != null)
		{
			targetItem.Press(isPressed);
		}
	}

	protected void OnDragStart()
	{
		if (enabled && NGUITools.GetActive(gameObject) && targetItem != null)
		{
			targetItem.DragStart();
		}
	}

	protected void OnDrag (Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && targetItem != null)
		{
			targetItem.Drag(delta);
		}
	}

	protected void OnDragEnd()
	{
		if (enabled && NGUITools.GetActive(gameObject) && targetItem != null)
		{
			targetItem.DragEnd();
		}
	}
}
