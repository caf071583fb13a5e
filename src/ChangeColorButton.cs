/*
 * A button that switches between an on look and an off look. ChangeColor paints the background
 * sprite and the label with the stored on or off colors, and shows a linked object only when on.
 * SetColor replaces the four colors at runtime, so it must run before ChangeColor for the new
 * colors to take effect. The two-argument overload also enables or disables the box collider
 * independently of the color state.
 */
using UnityEngine;
using ElveVia;

public class ChangeColorButton : CMNBehaviour
{
    [SerializeField, DisplayName("ON時の背景カラー")]
    private Color m_ColorOnBack;
    
    [SerializeField, DisplayName("OFF時の背景カラー")]
    private Color m_ColorOffBack;

    [SerializeField, DisplayName("背景スプライト")]
    private UISprite m_SpriteBack;

    [SerializeField, DisplayName("ON時の文字カラー")]
    private Color m_ColorOnBtn;

    [SerializeField, DisplayName("OFF時の文字カラー")]
    private Color m_ColorOffBtn;

    [SerializeField, DisplayName("ボタンラベル")]
    private CMNUILabel m_LabelBtn;

    [SerializeField, DisplayName("OFF時にオフにするオブジェクト")]
    private GameObject m_ObjectOff;

    [SerializeField, DisplayName("BoxCollider")]
    private BoxCollider m_Collider;
    

    public void SetTextData(string _text)
    {
        m_LabelBtn.SafeText(_text);
    }

    public void SetColor(Color _onBack,Color _onBtn,Color _offBack,Color _offBtn)
    {
        m_ColorOnBack = _onBack;
        m_ColorOnBtn = _onBtn;
        m_ColorOffBack = _offBack;
        m_ColorOffBtn = _offBtn;
    }

    public void ChangeColor(bool _on)
    {
        if (_on == true)
        {
            m_SpriteBack.color = m_ColorOnBack;
            m_LabelBtn.color = m_ColorOnBtn;
        }
        else
        {
            m_SpriteBack.color = m_ColorOffBack;
            m_LabelBtn.color = m_ColorOffBtn;
        }
        
        // m_ObjectOff is active when on and hidden when off.
        m_ObjectOff.SafeActive(_on);
    }

    public void ChangeColor(bool _on,bool _collier)
    {
        if (_on == true)
        {
            m_SpriteBack.color = m_ColorOnBack;
            m_LabelBtn.color = m_ColorOnBtn;
        }
        else
        {
            m_SpriteBack.color = m_ColorOffBack;
            m_LabelBtn.color = m_ColorOffBtn;
        }
        
        m_ObjectOff.SafeActive(_on);
        // Collider state follows _collier, not _on, so an on-state button can still be made
        // unclickable.
        m_Collider.enabled = _collier;
    }
}
