/*
 * Shows exactly one of two objects, the first-side or second-side marker, depending on the flag
 * passed to Switching.
 */
using UnityEngine;

/// <summary>
/// 先攻・後攻のガジェットクラス
/// </summary>
public class TwoSidesGadget : WindowBase
{
    [DisplayName("先攻")]
    [SerializeField]
    GameObject m_ObjFirst;

    [SerializeField]
    [DisplayName("後攻")]
    GameObject m_ObjSecond;

    /// <summary>
    /// 切り替え
    /// </summary>
    /// <param name="first"></param>
    public void Switching(bool first)
    {
        m_ObjFirst.SafeActive (first);
        m_ObjSecond.SafeActive (!first);
    }
}
