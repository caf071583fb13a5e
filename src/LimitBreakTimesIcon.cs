/*
 * Limit break count icon. Enable and Disable show or hide the whole object, and SetData switches
 * between its on and off child objects.
 */
using UnityEngine;

/**
 *	@brief	リミットブレイック回数表示のアイコン
 */
public class LimitBreakTimesIcon : ElveVia.CMNBehaviour 
{
	[SerializeField, DisplayName("ONのときのオブジェクト")]
	private GameObject m_ObjOn;
	[SerializeField, DisplayName("OFFのときのオブジェクト")]
	private GameObject m_ObjOff;
	
	/**
	 *	@brief	表示する
	 */
	public void Enable()
	{
		gameObject.SetActive(true);
	}
	
	/**
	 *	@brief	非表示にする
	 */
	public void Disable()
	{
		gameObject.SetActive(false);
	}
	
	/**
	 *	@brief	表示の状態を指定する
	 */
	public void SetData(bool flag)
	{
		// Exactly one of the two child objects is active after this call.
		m_ObjOn.SafeActive(flag);
		m_ObjOff.SafeActive(!flag);
	}
}
