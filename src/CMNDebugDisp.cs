using UnityEngine;

/// <summary>
/// Base of the debug overlay.
/// </summary>
public class CMNDebugDisp : MonoBehaviour
{
	/// <summary>
	/// Hides the overlay.
	/// </summary>
	public virtual void Disable()
	{
		gameObject.SetActive(false);
	}
}
