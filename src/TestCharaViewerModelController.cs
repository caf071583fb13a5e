/*
 * Lets a drag rotate a model root and restores the root to the pose recorded when it was assigned.
 * Setting ModelRoot snapshots its local position, rotation and scale. Reset writes that snapshot
 * back, and OnDrag turns drag deltas into rotations, ignoring roots with no children.
 */
using UnityEngine;

public class TestCharaViewerModelController : ElveVia.CMNBehaviour
{
    //============================================================
    // field

    /// <summary>
    /// モデルのルートTransform
    /// </summary>
    private Transform       m_ModelRoot;
    public Transform ModelRoot
    {
        get { return( m_ModelRoot ); }
        set
        {
            m_ModelRoot = value;

            if( null != m_ModelRoot )
            {
                // Assign the root after it is posed as wanted, since Reset returns to these
                // values.
                m_ModelRootDefaultPosition  = m_ModelRoot.localPosition;
                m_ModelRootDefaultRotate    = m_ModelRoot.localEulerAngles;
                m_ModelRootDefaultScale     = m_ModelRoot.localScale;
            }
            else
            {
                // A null root stores identity defaults: zero position and rotation, and unit
                // scale.
                m_ModelRootDefaultPosition  = Vector3.zero;
                m_ModelRootDefaultRotate    = Vector3.zero;
                m_ModelRootDefaultScale     = Vector3.one;
            }
        }
    }

    /// <summary>
    /// モデルのルートTransformの初期位置
    /// </summary>
    private Vector3         m_ModelRootDefaultPosition;

    /// <summary>
    /// モデルのルートTransformの初期角度
    /// </summary>
    private Vector3         m_ModelRootDefaultRotate;

    /// <summary>
    /// モデルのルートTransformの大きさ
    /// </summary>
    private Vector3         m_ModelRootDefaultScale;

    /// <summary>
    /// マウスカーソルが上に乗っているかフラグ
    /// </summary>
    private bool            m_IsOver		= false;
    //============================================================
    // public method

    public void Reset()
    {
        // Does nothing when no root is assigned.
        if( null != ModelRoot )
        {
            ModelRoot.localPosition     = m_ModelRootDefaultPosition;
            ModelRoot.localEulerAngles  = m_ModelRootDefaultRotate;
            ModelRoot.localScale        = m_ModelRootDefaultScale;
        };
    }

    //============================================================
    // unity method

    private void Update()
    {
    }

    //============================================================
    // event method

    /// <summary>
    /// マウスカーソルが上に乗った時
    /// </summary>
    /// <param name="isOver">マウスカーソルが上に乗っているかフラグ</param>
    private void OnHover( bool isOver )
    {
        m_IsOver = isOver;
    }

    private void OnDrag(Vector2 delta)
    {
        if (null != m_ModelRoot)
        {
            // A root without children is left unrotated.
            if (0 >= m_ModelRoot.childCount)
            {
                return;
            }

            // World up and right are expressed in the root's local space, so right-multiplying
            // below rotates about world axes.
            Vector3 vecUp = m_ModelRoot.InverseTransformVector(Vector3.up);
            Vector3 vecRight = m_ModelRoot.InverseTransformVector(Vector3.right);

            // Horizontal drag spins about world up and vertical drag about world right, both
            // negated: a delta of (10, 0) turns the model -10 degrees about up.
            Quaternion quatRotate_Vertical = Quaternion.AngleAxis(-delta.x, vecUp);
            Quaternion quatRotate_Horizontal = Quaternion.AngleAxis(-delta.y, vecRight);

            m_ModelRoot.rotation = m_ModelRoot.rotation * quatRotate_Vertical * quatRotate_Horizontal;
        }
    }

}
