using UnityEngine;

/// <summary>
/// Extension methods on Transform.
/// </summary>
public static class TransformExtension
{
	/// <summary>
	/// The first transform named "name" below this one (any depth, depth first), null when there is none.
	/// </summary>
	public static Transform FindName(this Transform transform, string name)
	{
		if (transform == null)
		{
			return null;
		}
		foreach (Transform child in transform)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindName(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The transform at the path "a/b/c" below this one.
	/// </summary>
	public static Transform FindPath(this Transform transform, string path)
	{
		return transform != null ? transform.Find(path) : null;
	}

	/// <summary>
	/// The first T on this transform or one of its parents.
	/// </summary>
	public static T FindParentComponent<T>(this Transform transform) where T : Component
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			T component = t.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	public static void SetPositionY(this Transform transform, float y)
	{
		Vector3 pos = transform.position;
		pos.y = y;
		transform.position = pos;
	}

	public static void SetLocalPositionX(this Transform transform, float x)
	{
		Vector3 pos = transform.localPosition;
		pos.x = x;
		transform.localPosition = pos;
	}

	public static void SetLocalPositionY(this Transform transform, float y)
	{
		Vector3 pos = transform.localPosition;
		pos.y = y;
		transform.localPosition = pos;
	}

	public static void SetLocalEulerAnglesY(this Transform transform, float y)
	{
		Vector3 angles = transform.localEulerAngles;
		angles.y = y;
		transform.localEulerAngles = angles;
	}

	public static void SetLocalEulerAnglesZ(this Transform transform, float z)
	{
		Vector3 angles = transform.localEulerAngles;
		angles.z = z;
		transform.localEulerAngles = angles;
	}

	public static void AddLocalEulerAnglesZ(this Transform transform, float z)
	{
		Vector3 angles = transform.localEulerAngles;
		angles.z += z;
		transform.localEulerAngles = angles;
	}
}
