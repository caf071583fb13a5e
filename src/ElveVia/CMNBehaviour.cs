using UnityEngine;

namespace ElveVia
{
	/// <summary>
	/// Base of the game's behaviours. Awake and OnDestroy are virtual so that subclasses extend them and call
	/// the base first.
	/// </summary>
	public class CMNBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnDestroy()
		{
		}
	}
}
