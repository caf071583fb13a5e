using UnityEngine;

/// <summary>
/// Settings singleton: Instance is the asset named after the class T (Resources/T.json here), loaded on first
/// use and kept. Null when the asset is missing.
/// </summary>
public class CMNScriptableObject<T> : CMNScriptableObject where T : ScriptableObject
{
	private static T s_Instance = null;

	public static T Instance
	{
		get
		{
			if (s_Instance == null)
			{
				string path = typeof(T).Name;
				s_Instance = (AssetBundleEnable ? CMNResources.Load(path, typeof(T)) : Resources.Load(path, typeof(T))) as T;
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Forgets the kept asset; the next Instance loads it again.
	/// </summary>
	public static void ClearInstance()
	{
		s_Instance = null;
	}

	/// <summary>
	/// Keeps the given asset (e.g. one read from an asset bundle) as the instance.
	/// </summary>
	public static void SetInstance<U>(U instance) where U : T
	{
		s_Instance = instance;
	}
}
