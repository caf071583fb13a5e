using UnityEngine;

/// <summary>
/// Base of the settings assets. AssetBundleEnable is set once the asset bundles are loaded; from then on the
/// settings are loaded through CMNResources (asset bundle first, else Resources).
/// </summary>
public class CMNScriptableObject : ScriptableObject
{
	public static bool AssetBundleEnable = false;
}
