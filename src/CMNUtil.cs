using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Helpers of the framework: prefabs, searches in the hierarchy, textures, text formatting and times.
/// </summary>
public class CMNUtil
{
	/// <summary>
	/// The current time in seconds since 1970-01-01 UTC (the unit of the server's times).
	/// </summary>
	public static int nowTime
	{
		get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
	}

	/// <summary>
	/// Instantiates the prefab at path (CMNResources: asset bundle, else Resources) as "name" under parent.
	/// Null when the prefab is missing.
	/// </summary>
	public static GameObject InstantiatePrefub(string path, string name, Transform parent = null)
	{
		UnityEngine.Object prefab = CMNResources.Load(path, typeof(GameObject));
		if (prefab == null)
		{
			CMNDebug.LogWarning("InstantiatePrefub: no prefab " + path);
			return null;
		}
		return InstantiatePrefub(prefab, name, parent);
	}

	/// <summary>
	/// Instantiates prefab as "name"; the copy is put under parent (keeping its world position) when one is given.
	/// </summary>
	public static GameObject InstantiatePrefub(UnityEngine.Object prefab, string name, Transform parent = null)
	{
		if (prefab == null)
		{
			return null;
		}
		GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (obj == null)
		{
			return null;
		}
		obj.name = name;
		if (parent != null)
		{
			obj.transform.parent = parent;
		}
		return obj;
	}

	/// <summary>
	/// The camera on the object of that name, null when there is none.
	/// </summary>
	public static Camera FindCamera(string name)
	{
		foreach (Camera camera in UnityEngine.Object.FindObjectsOfType<Camera>())
		{
			if (camera.gameObject.name == name)
			{
				return camera;
			}
		}
		return null;
	}

	/// <summary>
	/// The first object named "name" below parent (any depth, depth first), null when there is none.
	/// </summary>
	public static GameObject SearchGroupChild(string name, Transform parent)
	{
		if (parent == null)
		{
			return null;
		}
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child.gameObject;
			}
			GameObject found = SearchGroupChild(name, child);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Searches root and everything below it (depth first) for an object named "name". index is the number of
	/// matches still to pass over: 0 gives the first match; each match passed over counts it down. depth is
	/// the level of root in the search (0 at the top).
	/// </summary>
	public static GameObject SearchGroup(string name, Transform root, ref int index, int depth)
	{
		if (root == null)
		{
			return null;
		}
		if (root.name == name)
		{
			if (index <= 0)
			{
				return root.gameObject;
			}
			index--;
		}
		for (int i = 0; i < root.childCount; i++)
		{
			GameObject found = SearchGroup(name, root.GetChild(i), ref index, depth + 1);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Puts {0}, {1}... of format in place of the arguments (as their text). A null format gives an empty text;
	/// placeholders without an argument stay as they are.
	/// </summary>
	public static string StrFormat(string format, params object[] args)
	{
		if (format == null)
		{
			return string.Empty;
		}
		if (args == null)
		{
			return format;
		}
		string str = format;
		for (int i = 0; i < args.Length; i++)
		{
			str = str.Replace("{" + i + "}", args[i] != null ? args[i].ToString() : string.Empty);
		}
		return str;
	}

	/// <summary>
	/// Seconds as hours:minutes:seconds, two digits each ("01:02:03"); negative counts as 0.
	/// </summary>
	public static string StrTimeCountHMS(int sec)
	{
		sec = Math.Max(sec, 0);
		return string.Format("{0:00}:{1:00}:{2:00}", sec / 3600, sec / 60 % 60, sec % 60);
	}

	/// <summary>
	/// Seconds as hours:minutes:seconds with the hours in one column at least ("1:02:03").
	/// </summary>
	public static string StrTimeCountHMSOneColumn(int sec)
	{
		sec = Math.Max(sec, 0);
		return string.Format("{0}:{1:00}:{2:00}", sec / 3600, sec / 60 % 60, sec % 60);
	}

	/// <summary>
	/// Seconds as minutes:seconds with the minutes in one column at least ("2:03"); hours count as minutes.
	/// </summary>
	public static string StrTimeCountMSOneColumn(int sec)
	{
		sec = Math.Max(sec, 0);
		return string.Format("{0}:{1:00}", sec / 60, sec % 60);
	}

	/// <summary>
	/// Shows the texture at path on tex: through the running scene (its texture cache and loading), else
	/// loaded at once. True when it was set or its loading started.
	/// </summary>
	public static bool ChangeTexture(UITexture tex, string path)
	{
		if (ElveVia.SceneBase.Instance != null)
		{
			return ElveVia.SceneBase.Instance.ChangeTexture(tex, path);
		}
		if (tex == null)
		{
			return false;
		}
		tex.mainTexture = string.IsNullOrEmpty(path) ? null : CMNResources.Load(path, typeof(Texture2D)) as Texture2D;
		return true;
	}

	/// <summary>
	/// Puts the texture at path on the material (through the running scene when there is one).
	/// </summary>
	public static bool ChangeTexture(Material mat, string path)
	{
		if (ElveVia.SceneBase.Instance != null)
		{
			return ElveVia.SceneBase.Instance.ChangeTexture(mat, path);
		}
		if (mat == null)
		{
			return false;
		}
		mat.mainTexture = string.IsNullOrEmpty(path) ? null : CMNResources.Load(path, typeof(Texture2D)) as Texture2D;
		return true;
	}

	/// <summary>
	/// Puts tex on the material (and in the running scene's texture cache).
	/// </summary>
	public static void SetTexture(Material mat, Texture2D tex)
	{
		if (ElveVia.SceneBase.Instance != null)
		{
			ElveVia.SceneBase.Instance.SetTexture(mat, tex);
		}
		else if (mat != null)
		{
			mat.mainTexture = tex;
		}
	}

	/// <summary>
	/// A deep copy of src: its fields, and the objects, arrays and lists they hold, are copied; strings and
	/// engine objects (textures, game objects...) are shared.
	/// </summary>
	public static T Copy<T>(T src)
	{
		return (T)CopyObject(src, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
	}

	private static object CopyObject(object src, Dictionary<object, object> copied)
	{
		if (src == null || src is string || src is UnityEngine.Object || src.GetType().IsPrimitive || src.GetType().IsEnum || src is Delegate)
		{
			return src;
		}
		Type type = src.GetType();
		if (!type.IsValueType && copied.TryGetValue(src, out object done))
		{
			return done;
		}
		if (src is Array array)
		{
			Array newArray = (Array)array.Clone();
			copied[src] = newArray;
			for (int i = 0; i < array.Length; i++)
			{
				newArray.SetValue(CopyObject(array.GetValue(i), copied), i);
			}
			return newArray;
		}
		object dst = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		if (!type.IsValueType)
		{
			copied[src] = dst;
		}
		for (Type t = type; t != null; t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				field.SetValue(dst, CopyObject(field.GetValue(src), copied));
			}
		}
		return dst;
	}

	/// <summary>
	/// Deletes the folder with everything in it; a missing folder is left alone.
	/// </summary>
	public static void DeleteDirectory(string path)
	{
		if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
		{
			Directory.Delete(path, true);
		}
	}
}
