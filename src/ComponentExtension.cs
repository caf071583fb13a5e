using UnityEngine;

/// <summary>
/// Extension methods on components.
/// </summary>
public static class ComponentExtension
{
	/// <summary>
	/// The component's object, null for a null (or destroyed) component.
	/// </summary>
	public static GameObject GetSafeGameObject(this Component component)
	{
		return component != null ? component.gameObject : null;
	}

	/// <summary>
	/// Sets the local position of the component's transform.
	/// </summary>
	public static void SetLocalPosition(this Component component, Vector3 position)
	{
		component.transform.localPosition = position;
	}
}
