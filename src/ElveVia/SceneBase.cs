/*
 * Base class for the active scene controller. The most recently awakened instance is exposed
 * through a static accessor, and subclasses supply scene switching, cameras, panels and input
 * locking. A static history list acts as a stack of visited scenes that outlives individual scene
 * objects. A static exit flag makes whichever scene is updating quit the application. Textures go
 * through a shared static cache and a per-scene cache keyed by texture name; ChangeTexture tries
 * the cache, then a synchronous load, then a coroutine whose pending entries let WaitChangeTexture
 * wait for visible textures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElveVia;

namespace ElveVia
{
	public abstract class SceneBase : CMNBehaviour
	{
		// オブジェクトのレイヤー(LayerName の番号)
		public enum E_LAYER
		{
			Effect = LayerName.iBattleEffect,
		}

		public enum HISTORY_MODE
		{
			SCENE_TOP = 0,
			SCENE,
			MENU,
		}

		/// <summary>
		/// One history entry; mode defaults to SCENE, and an entry with an empty name is what the
		/// lookups return when the list is too short.
		/// </summary>
		public struct HistoryData
		{
			public string name;
			public System.Object param;
			public HISTORY_MODE mode;

			public HistoryData(string _name, System.Object _param, HISTORY_MODE _mode = HISTORY_MODE.SCENE)
			{
				name = _name;
				param = _param;
				mode = _mode;
			}
		}
		/// <summary>
		/// Record of a pending asynchronous texture load; gmoCol is the object whose active state
		/// decides whether the load counts, and the path-only constructor used for materials leaves
		/// tex and gmoCol null, so such entries are never counted.
		/// </summary>
		public class ChangeTextureData
		{
			public UITexture tex;
			public string path;
			public GameObject	gmoCol;

			public ChangeTextureData(UITexture _tex, string _path, GameObject _gmo)
			{
				tex = _tex;
				path = _path;
				gmoCol = _gmo;
			}

			public ChangeTextureData(string _path)
			{
				path = _path;
			}
		}

		private static SceneBase instance = null;
		public static SceneBase Instance { get { return instance; } }

		/// <summary>
		/// Static so a request made from anywhere is seen by the next Update of whichever scene is
		/// current.
		/// </summary>
		protected static bool m_ExitEnable = false;
		public static void goExit()
		{
			m_ExitEnable = true;
		}

		/// <summary>
		/// UIRoot.
		/// </summary>
		[HideInInspector]
		public UIRoot m_UIRoot;

		public abstract void ChangeScene(string sceneName, object sceneParam = null, bool fadeEnable = true, bool historyEnable = true);
		public abstract void ChangeBackScene(bool fadeEnable = true);
		public abstract void ChangeBackHistory(bool fadeEnable = true);

		public abstract Transform GetSceneTransform();

		public abstract Camera BGCamera();
		public abstract Camera Camera2D();
		public abstract Camera FrontCamera();
		public abstract Camera Camera3D();

		public abstract GameObject BGPanel();
		public abstract GameObject Panel2D();
		public abstract GameObject FrontPanel();

		public abstract void LockInput();
		public abstract void UnLockInput();
		public abstract bool IsLockInput();

		public abstract IEnumerator RequestWait();

		/// <summary>
		/// Static stack of visited scenes shared by all scene instances; the last element is the
		/// current entry.
		/// </summary>
		private static List<HistoryData> m_HistoryList = new List<HistoryData>();

		/// <summary>
		/// The common cache is static and survives scene changes, while m_TextureCache belongs to
		/// one scene object and is emptied only by ClearCacheTexture.
		/// </summary>
		protected static CMNCache m_TextureCacheCommon = new CMNCache();
		protected CMNCache m_TextureCache = new CMNCache();

		protected SceneBase() { }

		protected virtual void Awake()
		{
			// The newest awakened scene replaces the static instance, so subclasses overriding
			// Awake must call this to be reachable through Instance.
			instance = this;
			m_UIRoot = GetComponentInChildren<UIRoot>();
		}

		protected void	AddHistory(string sceneName, object sceneParam, HISTORY_MODE mode = HISTORY_MODE.SCENE)
		{
			m_HistoryList.Add(new HistoryData(sceneName, sceneParam, mode));
		}
		protected void	DeleteHistory()
		{
			if (m_HistoryList.Count > 0)
			{
				m_HistoryList.RemoveAt(m_HistoryList.Count - 1);
			}
		}
		protected HistoryData	GetHistory()
		{
			if (m_HistoryList.Count > 0)
			{
				return m_HistoryList[m_HistoryList.Count - 1];
			}
			// An empty list yields a blank entry rather than throwing, so callers check the name
			// for emptiness.
			return new SceneBase.HistoryData(string.Empty, null);
		}
		protected HistoryData	GetBeforeHistory()
		{
			// Needs at least two entries: with history A, B, C this returns B, the scene before
			// the current one.
			if (m_HistoryList.Count > 1)
			{
				return m_HistoryList[m_HistoryList.Count - 2];
			}
			return new SceneBase.HistoryData(string.Empty, null);
		}
		protected void	ClearHistory()
		{
			m_HistoryList.Clear();
		}
		protected List<HistoryData>	GetAllHistory()
		{
			// Returns the live static list, so changes made by the caller alter the shared
			// history.
			return m_HistoryList;
		}

		public virtual void	Update()
		{ 
			// Subclasses overriding Update must call this for goExit to take effect.
			if (m_ExitEnable)
			{
				Application.Quit();
			}
		}

		public Texture2D GetTextureCommon(string name)
		{
			return m_TextureCacheCommon.Search(name) as Texture2D;
		}

		// タグから新生された画像やテクスチャをセットする場合こちらの関数でセットする.
		public void SetTextureCommon(UITexture uiTexture, Texture2D tex, Texture2D alpha = null)
		{
			if (uiTexture != null)
			{
				// Exact type comparison: only a UITextureAlphaBlend itself, not a subclass, takes
				// the two-texture path, and only when an alpha texture is supplied.
				if (alpha != null && uiTexture.GetType() == typeof(UITextureAlphaBlend))
				{
					UITextureAlphaBlend ab = uiTexture as UITextureAlphaBlend;
					ab.SetTexture(tex, alpha);
				}
				else
				{
					uiTexture.mainTexture = tex;
					if (uiTexture.material != null)
					{
						uiTexture.material.mainTexture = tex;
					}
				}
			}
			if (tex != null)
			{
				// Cached under the texture's own name, which ChangeTexture sets to the file name
				// so later lookups by path hit.
				m_TextureCacheCommon.Set(tex.name, tex);
			}
			if (alpha != null)
			{
				m_TextureCacheCommon.Set(alpha.name, alpha);
			}
		}

		public void ClearTextureCacheCommon()
		{
			m_TextureCacheCommon.Clear();
		}
		public Texture2D GetTexture(string name)
		{
			return m_TextureCache.Search(name) as Texture2D;
		}
		public void SetTexture(GameObject gmo, Texture2D tex)
		{
			if (gmo != null)
			{
				SetTexture(gmo.GetComponent<UITexture>(), tex);
			}
		}
		// タグから新生された画像やテクスチャをセットする場合こちらの関数でセットする.
		public void SetTexture(UITexture uiTexture, Texture2D tex, Texture2D alpha = null)
		{
			// Mirrors SetTextureCommon except that textures go into the per-scene cache; a null
			// tex clears the widget without caching anything.
			if (uiTexture != null)
			{
				if (alpha != null && uiTexture.GetType() == typeof(UITextureAlphaBlend))
				{
					UITextureAlphaBlend ab = uiTexture as UITextureAlphaBlend;
					ab.SetTexture(tex, alpha);
				}
				else
				{
					uiTexture.mainTexture = tex;
					if (uiTexture.material != null)
					{
						uiTexture.material.mainTexture = tex;
					}
				}
			}
			if (tex != null)
			{
				m_TextureCache.Set(tex.name, tex);
			}
			if (alpha != null)
			{
				m_TextureCache.Set(alpha.name, alpha);
			}
		}

		// 新生された画像やテクスチャをセットする場合こちらの関数でセットする.
		public void SetTexture(Material mat, Texture2D tex)
		{
			if (mat != null)
			{
				mat.mainTexture = tex;
			}
			if (tex != null)
			{
				m_TextureCache.Set(tex.name, tex);
			}
		}

		public bool ChangeTexture(GameObject gmo, string texName)
		{
			if (gmo != null)
			{
				return ChangeTexture(gmo.GetComponent<UITexture>(), texName);
			}
			return false;
		}
		public bool ChangeTexture(UITexture uiTexture, string path)
		{
			// An empty path clears the texture and reports success, even when uiTexture is null.
			if (string.IsNullOrEmpty(path))
			{
				SetTexture(uiTexture, null, null);
				return true;
			}
			if (uiTexture != null)
			{
				bool ret = true;
				Texture2D tex = null;
				string name;
				bool useAlpha = (uiTexture.GetType() == typeof(UITextureAlphaBlend));
				Texture2D alpha = null;

				// The cache key is the part after the last slash: "UI/Icons/icon01" gives pos 8
				// and name "icon01".
				int pos = path.LastIndexOf("/");
				if (pos >= 0)
				{
					name = path.Substring(pos + 1, path.Length - (pos +1));
				}
				else
				{
					name = path;
				}

				tex = m_TextureCache.Search(name) as Texture2D;
				if (tex == null)
				{
					tex = CMNResources.Load(path, typeof(Texture2D)) as Texture2D;
					if (tex == null)
					{
						// Before a new asynchronous load starts, any load still running for this
						// widget, on itself or on the scene, is stopped and its pending entry
						// dropped, so an older path cannot overwrite the newer one.
						uiTexture.StopAllCoroutines();
						IEnumerator sceneRoutine;
						if (m_SceneChangeTextureRoutines.TryGetValue(uiTexture, out sceneRoutine))
						{
							StopCoroutine(sceneRoutine);
							m_SceneChangeTextureRoutines.Remove(uiTexture);
						}
						m_ChangeTextureList.RemoveAll(s => s.tex == uiTexture);
						
						// Coroutines cannot start on an inactive object, so an inactive widget's
						// load runs on the scene with the scene object as gmoCol; an active widget
						// runs its own load, which stops if the widget is deactivated.
						if (uiTexture.gameObject.activeInHierarchy)
						{
							uiTexture.enabled = true;
							uiTexture.StartCoroutine(yieldChangeTexture(uiTexture, path, uiTexture.gameObject));
						}
						else
						{
							IEnumerator routine = yieldChangeTexture(uiTexture, path, gameObject);
							m_SceneChangeTextureRoutines[uiTexture] = routine;
							StartCoroutine(routine);
						}
					}
					else
					{
						// Renaming to the file name makes the cache key match the name derived
						// from the path.
						tex.name = name;
						if (useAlpha)
						{
							alpha = CMNResources.Load(path + UITextureAlphaBlend.ALPHA_TEXTURE_SUFFIX, typeof(Texture2D)) as Texture2D;
						}
						SetTexture(uiTexture, tex, alpha);
					}
				}
				else
				{
					if (useAlpha)
					{
						alpha = m_TextureCache.Search(name + UITextureAlphaBlend.ALPHA_TEXTURE_SUFFIX) as Texture2D;
					}
					SetTexture(uiTexture, tex, alpha);
				}
				
				// True whenever uiTexture is non-null, including when the texture is still loading
				// asynchronously.
				return ret;
			}
			
			return false;
		}
		public bool ChangeTexture(Material mat, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				SetTexture(mat, null);
				return true;
			}
			if (mat != null)
			{
				bool ret = true;
				Texture2D tex = null;
				string name;

				int pos = path.LastIndexOf("/");
				if (pos >= 0)
				{
					name = path.Substring(pos + 1, path.Length - (pos + 1));
				}
				else
				{
					name = path;
				}

				tex = m_TextureCache.Search(name) as Texture2D;
				if (tex == null)
				{
					tex = CMNResources.Load(path, typeof(Texture2D)) as Texture2D;
					if (tex == null)
					{
						// Runs on the scene and is not cancelled by later calls for the same
						// material.
						StartCoroutine(yieldChangeTexture(mat, path));
					}
					else
					{
						tex.name = name;
						SetTexture(mat, tex);
					}
				}
				else
				{
					SetTexture(mat, tex);
				}

				return ret;
			}

			return false;
		}

		public void ClearCacheTexture()
		{
			// Also empties the pending list, so IsChangeTexture turns false at once; loads already
			// in flight are not stopped and still apply their textures.
			m_TextureCache.Clear();
			ClearChangeTexture();
		}

		public IEnumerator yieldChangeTexture(UITexture uiTexture, string path, GameObject obj)
		{
			if (path == null)
			{
				SetTexture(uiTexture, null, null);
				yield break;
			}
			// The pending entry and onEnable hook let OnEnableChangeTexture restart the load if
			// the widget is deactivated mid-load, which ends this coroutine, and is later
			// re-enabled.
			m_ChangeTextureList.Add(new ChangeTextureData(uiTexture, path, obj));
			uiTexture.onEnable = OnEnableChangeTexture;
			
			Texture2D tex = null;
			// The callback stores the result in the captured local, which is read once the load
			// coroutine finishes.
			yield return StartCoroutine(
				CMNResources.yieldLoad(this, path, typeof(Texture2D),
					(CMNResources.ReadData rd) => 
				   {
						tex = rd.obj as Texture2D;
					}
				)
			);
				
			if (tex != null)
			{
				Texture2D alphaTex = null;
				if (uiTexture.GetType() == typeof(UITextureAlphaBlend))
				{
					alphaTex = null;
					yield return StartCoroutine(
						CMNResources.yieldLoad(this, path + UITextureAlphaBlend.ALPHA_TEXTURE_SUFFIX, typeof(Texture2D),
							(CMNResources.ReadData rd) => 
							{
								alphaTex = rd.obj as Texture2D;
							}
						)
					);
				}
				SetTexture(uiTexture, tex, alphaTex);
			}
			else
			{
				CMNDebug.Log("Error Texture Change No File: " + path);
			}
			// Runs on both success and failure, so the widget no longer counts as pending.
			uiTexture.onEnable = null;
			m_ChangeTextureList.RemoveAll(s => s.tex == uiTexture);
		}

		void OnEnableChangeTexture(UITexture uiTexture)
		{
			// Entries are removed before ChangeTexture runs, which adds a fresh one if it has to
			// load again.
			ChangeTextureData data = m_ChangeTextureList.Find(s => s.tex == uiTexture);
			m_ChangeTextureList.RemoveAll(s => s.tex == uiTexture);
			if (data != null)
			{
				ChangeTexture(uiTexture, data.path);
			}
		}

		public IEnumerator yieldChangeTexture(Material mat, string path)
		{
			if (path == null)
			{
				SetTexture(mat, null);
				yield break;
			}
			m_ChangeTextureList.Add(new ChangeTextureData(path));

			Texture2D tex = null;
			yield return StartCoroutine(
				CMNResources.yieldLoad(this, path, typeof(Texture2D),
					(CMNResources.ReadData rd) =>
					{
						tex = rd.obj as Texture2D;
					}
				)
			);
			
			if (tex != null)
			{
				SetTexture(mat, tex);
			}
			else
			{
				CMNDebug.Log("Error Texture Change No File: " + path);
			}
			// Removes by path, so another pending material load of the same path is cleared too.
			m_ChangeTextureList.RemoveAll(s => s.path == path);
		}
		public int GetChangeTextureNum()
		{
			int ret = 0;
			foreach (var t in m_ChangeTextureList)
			{
				// Only entries whose widget is set and whose collection object is active in the
				// hierarchy count; material entries have neither.
				if (t.tex != null && t.gmoCol != null && t.gmoCol.activeInHierarchy)
				{
					ret++;
				}
			}
			return ret;
		}
		public bool IsChangeTexture()
		{
			foreach (var t in m_ChangeTextureList)
			{
				if (t.gmoCol != null)
				{
					// Logs every pending entry's object name on each call, and WaitChangeTexture
					// makes one call per frame.
					CMNDebug.Log("==============" + t.gmoCol.name);
				}
				if (t.tex != null && t.gmoCol != null && t.gmoCol.activeInHierarchy)
				{
					return true;
				}
			}
			return false;
		}
		public void ClearChangeTexture()
		{
			m_ChangeTextureList.Clear();
		}

		public IEnumerator WaitChangeTexture()
		{
			// Yields one frame at a time until no visible widget is waiting.
			while (IsChangeTexture())
			{
				yield return 0;
			}
		}

		private List<ChangeTextureData> m_ChangeTextureList = new List<ChangeTextureData>();
		/// <summary>
		/// Scene-hosted load routines for inactive widgets, kept so a later ChangeTexture can stop
		/// them.
		/// </summary>
		private Dictionary<UITexture, IEnumerator> m_SceneChangeTextureRoutines = new Dictionary<UITexture, IEnumerator>();
	}
}
