/*
 * Forwards a texture index to the assigned MaterialChangeTexture, also running in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BattleFieldChangeTexture : ElveVia.CMNBehaviour
{
    [DisplayNameAttribute("テクスチャ")]
    [SerializeField]
    public MaterialChangeTexture m_Texture;

    public void ChangeTexture(int no)
    {
        m_Texture.ChangeTexture(no);
    }
}
