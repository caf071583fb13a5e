/*
 * Lets callers pin an NGUI scroll view's content bounds: after SetBounds, the bounds property
 * returns the stored box rather than the computed one.
 */
using UnityEngine;

/// <summary>
/// UIScrollView with bounding feature
/// </summary>
[AddComponentMenu("NGUI/Interaction/Scroll View (DWLibrary)")]
public class CMNUIScrollView : UIScrollView
{
    public bool isProgrammableBounds = false;

    public override Bounds bounds
    {
        get
        {
            if (isProgrammableBounds)
            {
                return mBounds;
            }

            return base.bounds;
        }
    }

    public void SetBounds(Bounds bounds)
    {
        // Transform and panel are cached first so the scrollbar refresh has them even before the
        // view's own setup.
        mTrans = transform;
        if (mPanel == null) mPanel = GetComponent<UIPanel>();
        mBounds = bounds;
        isProgrammableBounds = true;
        UpdateScrollbars(false);
    }
}
