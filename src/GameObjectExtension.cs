using UnityEngine;

/// <summary>
/// Extension methods on GameObject.
/// </summary>
public static class GameObjectExtension
{
	/// <summary>
	/// SetActive that does nothing on a null object.
	/// </summary>
	public static void SafeActive(this GameObject obj, bool active)
	{
		if (obj != null && obj.activeSelf != active)
		{
			obj.SetActive(active);
		}
	}

	/// <summary>
	/// Sets the layer of the object and of everything below it.
	/// </summary>
	public static void SetLayer(this GameObject obj, int layer)
	{
		if (obj == null)
		{
			return;
		}
		obj.layer = layer;
		foreach (Transform child in obj.transform)
		{
			SetLayer(child.gameObject, layer);
		}
	}

	/// <summary>
	/// Instantiates this prefab as "name" under parent (CMNUtil.InstantiatePrefub).
	/// </summary>
	public static GameObject InstantiatePrefub(this GameObject prefab, string name, Transform parent = null)
	{
		return CMNUtil.InstantiatePrefub(prefab, name, parent);
	}
}
