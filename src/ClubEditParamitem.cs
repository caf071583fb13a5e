/*
 * Shows one labeled parameter row, using SetData to write the given title and value text into its
 * two labels.
 */
using Cosmicball;
using ElveVia;
using UnityEngine;


public class ClubEditParamItem : WindowBase
{
    /// <summary>基本</summary>
    //--------------------------------------------------------------------------------------------	
    /// <summary>タイトル</summary>
    [DisplayName("タイトル")]
    [SerializeField]
    private CMNUILabel m_uiTitle = null;

    /// <summary>値</summary>
    [DisplayName("値")]
    [SerializeField]
    private CMNUILabel m_uiValue = null;

    public void SetData(string title , string strValue)
    {
        m_uiTitle.SafeText(title);
        m_uiValue.SafeText(strValue);
    }

}
