/*
 * Replaces the texture on every material of this object's renderer with one picked by index from
 * an Inspector list; it also runs in edit mode.
 */
using UnityEngine;
using ElveVia;


/// <summary>
/// Material変更
/// </summary>
[ExecuteInEditMode]
public class MaterialChangeTexture : CMNBehaviour
{
    [DisplayName("テクスチャ変更")]
    [SerializeField]
    public Texture2D[] m_ChangeTextures;

    /// <summary>
    /// テクスチャ変更
    /// no = 0〜
    /// </summary>
    public void ChangeTexture(int no)
    {
        // An index past the end of the list only logs a message and changes nothing.
        if (m_ChangeTextures == null || no >= m_ChangeTextures.Length)
        {
            CMNDebug.Log("指定番号のテクスチャは登録されていません。:" + no);

            return;
        }
        if (renderer != null)
        {
            // renderer.materials returns this renderer's own material instances, so other objects
            // sharing the source material keep their texture.
            foreach (Material val in renderer.materials)
            {
                CMNUtil.SetTexture(val, m_ChangeTextures[no]);
            }
        }
    }
}
