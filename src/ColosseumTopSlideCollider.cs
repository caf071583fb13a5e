/*
 * Passes horizontal drags on a separate collider area to the menu list, so dragging that area
 * turns the carousel just as dragging a banner does. Drag start and end switch the list's dragging
 * flag, and each drag delta's x component becomes rotation.
 */
using UnityEngine;

public class ColosseumTopSlideCollider : UIDragDropItem
{
    [DisplayName("トップのメニューリスト")]
    [SerializeField] private ColosseumTopMenuList m_MenuParent = null;

    // Use this for initialization
    protected void Awake()
    {

    }

    protected override void OnDragStart()
    {
        base.OnDragStart();

        if (m_MenuParent != null)
        {
            m_MenuParent.SetDraggingFlag(true);
        }
    }

    protected override void OnDrag(Vector2 delta)
    {
        base.OnDrag(delta);
        if (m_MenuParent != null)
        {
            m_MenuParent.OnDragX(delta.x);
        }
    }
    protected override void OnDragEnd()
    {
        base.OnDragEnd();
        if (m_MenuParent != null)
        {
            m_MenuParent.SetDraggingFlag(false);
        }
    }
}
