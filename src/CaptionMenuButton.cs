using UnityEngine;

/// <summary>
/// The caption's menu button: shows one object while the menu is open and another while it is closed.
/// </summary>
public class CaptionMenuButton : MonoBehaviour
{
	[DisplayName("メニューが開いている時")]
	[SerializeField]
	private GameObject m_ObjOpen;

	[DisplayName("メニューが閉じている時")]
	[SerializeField]
	private GameObject m_ObjClose;

	/// <summary>true: the button opens the menu (the menu is closed), as MenuWidget calls it on closing.</summary>
	public void SetOpen(bool open)
	{
		m_ObjOpen.SafeActive(!open);
		m_ObjClose.SafeActive(open);
	}
}
