/*
 * Static helpers for creating, cloning and removing game objects. Clones of prefabs carrying
 * PrefabReuse may come from a queue keyed by the prefab's instance ID, and objects carrying
 * PrefabReuse are never destroyed here.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectManager
{
	// キャッシュしておくオブジェクト.
	private static Dictionary<int, Queue<PrefabReuse>> objectPool = new Dictionary<int, Queue<PrefabReuse>>();

	// Create GameObject
	public static GameObject Create(string name, Transform parent = null)
	{
		// New objects get an identity local transform under parent and copy a non-zero parent
		// layer.
		GameObject obj = new GameObject(name);

		obj.transform.parent = parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localEulerAngles = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		if (parent != null && parent.gameObject.layer != 0)
		{
			// 0 は レイヤー未設定なので親がそれ以外の設定であれば、親と同じレイヤーをセットする.
			obj.layer = parent.gameObject.layer;
		}

		return obj;
	}

	// Instantiate GameObject.
	public static GameObject Instantiate(GameObject prefab)
	{
		return Instantiate(prefab, Vector3.zero, null);
	}

	public static GameObject Instantiate(GameObject prefab, Vector3 position)
	{
		return Instantiate(prefab, position, null);
	}

	public static GameObject Instantiate(GameObject prefab, Transform parent)
	{
		return Instantiate(prefab, Vector3.zero, parent);
	}

	public static GameObject Instantiate(GameObject prefab, Vector3 position, Transform parent)
	{
		if (prefab == null)
		{
			return null;
		}

		GameObject resultObject = null;

		PrefabReuse reuse = null;
		// The queue is consulted only for prefabs with PrefabReuse; a dequeued object is
		// reactivated instead of cloned.
		if (prefab.GetComponent<PrefabReuse>() != null)
		{
			int instanceID = prefab.GetInstanceID();

			if (objectPool.ContainsKey(instanceID) && objectPool[instanceID].Count > 0)
			{
				reuse = objectPool[instanceID].Dequeue();

				if (reuse != null)
				{
					resultObject = reuse.gameObject;
					resultObject.SetActive(true);
				}
			}
		}

		if (resultObject == null)
		{
			if (parent != null)
			{
				// New clones take the parent's rotation and sit at the parent's position plus the
				// given offset.
				resultObject = (GameObject)GameObject.Instantiate(prefab, parent.position + position, parent.rotation);
			}
			else
			{
				resultObject = (GameObject)GameObject.Instantiate(prefab, position, Quaternion.identity);
			}
		}

		// Parenting keeps the world position, and the prefab's own local offset is added
		// afterward: with a parent at (10,0,0), unrotated and at unit scale, offset (1,0,0) and
		// prefab local (0,2,0), the clone ends at local (1,2,0).
		resultObject.transform.parent = parent;
		resultObject.transform.localPosition += prefab.transform.localPosition;
		resultObject.transform.localEulerAngles += prefab.transform.localEulerAngles;
		resultObject.transform.localScale = prefab.transform.localScale;

		if (parent != null && parent.gameObject.layer != 0)
		{
			// 0 は レイヤー未設定なので親がそれ以外の設定であれば、親と同じレイヤーをセットする.
			resultObject.SetLayer(parent.gameObject.layer);
		}

		return resultObject;
	}

	public static void Destroy(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		PrefabReuse reuse = obj.GetComponent<PrefabReuse>();

		// Objects with PrefabReuse are left alive; only others are destroyed.
		if (reuse == null)
		{
			GameObject.Destroy(obj);
		}
	}

	public static void DestroyImmediate(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		PrefabReuse reuse = obj.GetComponent<PrefabReuse>();

		// Same rule as Destroy, with immediate destruction.
		if (reuse == null)
		{
			GameObject.DestroyImmediate(obj);
		}
	}
}
