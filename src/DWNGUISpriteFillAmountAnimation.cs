/*
 * Copies m_FillAmountAnimation into the sprite's fillAmount every LateUpdate, also in edit mode,
 * so an animated float drives the fill.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DWNGUISpriteFillAmountAnimation : MonoBehaviour
{
	[DisplayName("UISprite")]
	public UISprite m_uiSprite;

	[DisplayName("FillAmountAnimation")]
	public float	m_FillAmountAnimation;

	public void LateUpdate()
	{
		if(m_uiSprite != null)
		{
			m_uiSprite.fillAmount = m_FillAmountAnimation;
		}
	}
}
