/*
 * Holds inspector-set label transforms for area numbers and an array of area positions.
 */
using UnityEngine;

public class AreaList : ElveVia.CMNBehaviour
{
    //========================================================================
    // field

    // エリアのラベルの位置
    [SerializeField, DisplayName("エリア番号表示用ラベル")]
    public Transform[] m_AreaTransform;

    // エリアの位置
    public Vector3[] m_AreaPos;
}
