/*
 * Placeholder component that replaces itself with an instance of a prefab, given either as a
 * reference or as a resources path. Create runs from Awake unless linking is deferred. It clones
 * the prefab as a sibling with this object's position, rotation, combined scale and optionally
 * layer, and moves this object's other components onto the clone. It then reports the clone to a
 * target through SendMessage and by default destroys the placeholder. SendParam carries the clone
 * to that receiver and offers helpers to pick components from it.
 */
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

using UnityEngine;

using ElveVia;

/// <summary>
/// プレハブリンク.
/// </summary>
public class LinkPrefab : MonoBehaviour
{
	/// <summary>
	/// 送信データ.
	/// </summary>
	public struct SendParam
	{
		public GameObject	gmo;
		public int			number;

		/// <summary>
		/// Fills component only while it is still null, so a receiver can call this for each
		/// message and keep the first match; returns true only when this call filled it.
		/// </summary>
		public bool SetComponentToObject<T>(ref T component) where T : MonoBehaviour
		{
			if (component != null)
			{
				return false;
			}
			component = gmo.GetComponent<T>();
			return (component != null);
		}

		public bool SetComponentToObjectWithNameCheck<T>(ref T component, string name, bool isChild = true) where T : MonoBehaviour
		{
			if (component != null)
			{
				return false;
			}
			// The name must match exactly, including any number prefix Create added.
			if (gmo.name != name)
			{
				return false;
			}
			if (isChild)
			{
				component = gmo.GetComponentInChildren<T>();
			}
			else
			{
				component = gmo.GetComponent<T>();
			}
			return (component != null);
		}

		public bool SetGameObjectWithNameCheck(ref GameObject gmobj, string name)
		{
			if (gmobj != null)
			{
				return false;
			}
			if (gmo.name == name)
			{
				gmobj = gmo;
			}
			return (gmobj != null);
		}

		/// <summary>
		/// Unlike the single-slot helpers, this always appends, creating the list on first use.
		/// </summary>
		public bool SetComponentToList<T>(ref List<T> list) where T : MonoBehaviour
		{
			T component = gmo.GetComponent<T>();
			if (component == null)
			{
				return false;
			}
			if (list == null)
			{
				list = new List<T>();
			}
			list.Add(component);
			return true;
		}
	}

	/// <summary>
	/// このコンポーネントが生成したプレハブを取得できるかどうか.
	/// </summary>
	public bool loaded { get { return m_Loaded; } }
	/// <summary>
	/// プレハブが生成済みかどうか.
	/// </summary>
	private bool m_Loaded = false;

	/// <summary>
	/// プレハブ.
	/// </summary>
	[DisplayName("プレハブ")]
	public GameObject prefab;

	/// <summary>
	/// プレハブの起動時にリンクするかどうか.
	/// </summary>
	[DisplayName("起動時にリンクするか")]
	public bool m_LinkAwake = true;
	/// <summary>
	/// 生成後のオブジェクト名.
	/// </summary>
	[DisplayName("生成後のオブジェクト名")]
	public string m_ChangeName = string.Empty;
	/// <summary>
	/// プレハブ名.
	/// </summary>
	[DragAndDrop(DragAndDropAttribute.GetType.FilePath, "Assets/Application/Resources/", ".prefab")]
	[DisplayName("プレハブ名")]
	public string prefabName = string.Empty;

	/// <summary>
	/// 処理後自身を削除するかどうか.
	/// </summary>
	[DisplayName("リンク後に自身を削除する")]
	public bool m_DestroySelfEnable = true;
	/// <summary>
	/// 生成後に送信する.
	/// </summary>
	[DisplayName("生成後にメッセージを送るターゲット")]
	public GameObject target;
	/// <summary>
	/// 生成後の送信先メソッド名.
	/// </summary>
	[DisplayName("Method")]
	public string functionName = string.Empty;

	/// <summary>
	/// 連番.
	/// </summary>
	[DisplayName("連番")]
	public int number = -1;

	/// <summary>
	/// 自身が持っているコンポーネントを移動させるかどうか
	/// </summary>
	[DisplayName("コンポーネントの移動")]
	[SerializeField]
	private bool moveComponents = true;

	/// <summary>
	/// プレハブを自身のレイヤーに合わせるかどうか.
	/// </summary>
	[DisplayName("レイヤーをリンクと同じにする")]
	[SerializeField]
	private bool m_LayerEnable = true;

	/// <summary>
	/// 起動時処理.
	/// </summary>
	private void	Awake()
	{
		if (m_LinkAwake)
		{
			Create();
		}
		else
		{
			// With linking deferred, an ancestor handling AwakeLinkPrefab can call Create later.
			gameObject.SendMessageUpwards("AwakeLinkPrefab", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// プレハブの生成.
	/// </summary>
	/// <returns>生成したプレハブ.もう生成したあとならプレハブ.</returns>
	public GameObject	Create()
	{
		if (prefab == null)
		{
			if (string.IsNullOrEmpty(prefabName))
			{
				return null;
			}
			prefab = CMNResources.Load(prefabName) as GameObject;
			if (prefab == null)
			{
				CMNDebug.Log("missing prefab " + prefabName);
				return null;
			}
		}
		// After a successful create this returns the prefab asset, not the clone; ForceCreate
		// clears the flag to make another clone.
		if (m_Loaded)
		{
			return prefab;
		}
		GameObject	gmoPrefab = null;
		int			dataNumber = 0;
		foreach (var o in (new GameObject[] { prefab }))
		{
			if (o == null)
			{
				continue;
			}

			gmoPrefab = Instantiate(o) as GameObject;

			bool moveTransform = true;
			string numberString = string.Empty;
			if (number >= 0)
			{
				// Number 3 gives the prefix "03_", so prefab "Button" with no change name becomes
				// "03_Button".
				numberString = string.Format("{0:D2}_", number);
			}
	
			if (string.IsNullOrEmpty(m_ChangeName))
			{
				gmoPrefab.name = numberString + o.name;
			}
			else
			{
				gmoPrefab.name = numberString + m_ChangeName;
			}
			if (m_LayerEnable)
			{
				gmoPrefab.SetLayer(gameObject.layer);
			}

			if (moveTransform)
			{
				// Scale is multiplied per axis: link scale (2,2,1) with prefab scale (0.5,1,1)
				// gives (1,2,1).
				Vector3 s = gmoPrefab.transform.localScale;
				gmoPrefab.transform.parent = transform.parent;
				gmoPrefab.transform.position = transform.position;
				gmoPrefab.transform.localScale = Vector3.Scale(transform.localScale, s);
				gmoPrefab.transform.rotation = transform.rotation;
			}
			else
			{
				// 親の移動.
				Vector3 localPosition = Vector3.zero;
				Vector3 localScale = gmoPrefab.transform.localScale;
				gmoPrefab.transform.parent = transform;
				gmoPrefab.transform.localPosition = localPosition;
				gmoPrefab.transform.localScale = localScale;
			}

			if (moveComponents)
			{
				// 移動.
				MoveComponents(gameObject, gmoPrefab);
			}

			Send(gmoPrefab);

			dataNumber++;
		}
		if (m_DestroySelfEnable)
		{
			// Deactivating and detaching first removes the placeholder from the hierarchy right
			// away, since Destroy only takes effect at the end of the frame.
			gameObject.SetActive(false);
			transform.parent = null;
			Destroy(gameObject);
		}
		m_Loaded = true;
		return gmoPrefab;
	}

	public GameObject ForceCreate()
	{
		m_Loaded = false;
		return Create();
	}

	/// <summary>
	/// 送信.
	/// </summary>
	/// <param name="gmo">生成したオブジェクト.</param>
	private void	Send(GameObject gmo)
	{
		// Both a method name and a target are needed; otherwise nothing is sent.
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}
		if (target == null)
		{
			return;
		}

		var data = new SendParam();
		data.gmo = gmo;
		data.number = number;

		target.SendMessage(functionName, data, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// コンポーネントの移動.
	/// </summary>
	/// <param name="from"></param>
	/// <param name="to"></param>
	private void	MoveComponents(GameObject from, GameObject to)
	{
		var co = from.GetComponents(typeof(Component));
		foreach (var c in co)
		{
			// Transform and the LinkPrefab itself stay; every other component is recreated on the
			// target and its instance fields are copied by reflection.
			if (c as Transform != null)
			{
				continue;
			}
			if (c as LinkPrefab != null)
			{
				continue;
			}

			System.Type type = c.GetType();
			var tg = to.AddComponent(type);
			FieldInfo[] fis = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (var fi in fis)
			{
				fi.SetValue(tg, fi.GetValue(c));
			}
			// Originals are removed only in play mode.
			if (Application.isPlaying)
				Destroy(c);
		}
	}

	/// <summary>
	/// プレハブ名を取得.
	/// </summary>
	/// <returns>プレハブ名.</returns>
	public string	GetPrefabName()
	{
		if (null != prefab)
			return prefab.name;
		// The greedy match removes everything through the last slash: "UI/Parts/Button" gives
		// "Button".
		return Regex.Replace(prefabName, "^.*/", string.Empty);
	}
}
