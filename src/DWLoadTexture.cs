/*
 * Fills a list of UITexture slots one by one, from resource paths or from URLs, showing
 * m_wbNowLoading while loading and opening m_wbTexture when done. ChangeTexture and
 * WWWChangeTexture store the request. If the object is active, they cancel running coroutines and
 * start a sequence: Begin clears and hides the slots, each slot loads in order, then End clears
 * the request. On an inactive object the request waits and OnEnable starts it from slot 0. Path
 * loads try the scene pool, then a synchronous CMNResources.Load, then an asynchronous load; URL
 * loads use the common pool or a WWW request backed by a disk cache.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class DWLoadTexture : MonoBehaviour
{
	[DisplayName("テクスチャ親[WindowBase]"), SerializeField]
	public WindowBase	m_wbTexture;

	[DisplayName("テクスチャ群"), SerializeField]
	public UITexture[]		m_uiTextures;
	
	[DisplayName("読み込み中オブジェクト[WindowBase]"), SerializeField]
	public WindowBase	m_wbNowLoading;
	
	/// <summary>
	/// Pending requests: set by ChangeTexture or WWWChangeTexture, replayed by OnEnable and cleared
	/// by End. A sequence cut short by deactivation leaves them set, so it restarts from slot 0.
	/// </summary>
	private string[] m_FilePaths = null;
	private string[] m_FileUrls = null;

	/// <summary>
	/// Path of the asynchronous load in flight, null between loads.
	/// </summary>
	private string		m_FilePath;
	
	/// <summary>
	/// Error flag shared by all load steps. GetTextureName clears it at the start of each slot load
	/// and failures set it, so End sees only the outcome of the last load.
	/// </summary>
	private bool		m_ErrorEnable;
	
	private int			m_FilePathNo = 0;

	private int			m_Number = 0;
	public int Number
	{
		get
		{
			return m_Number;
		}
		set
		{
			m_Number = value;
		}
	}

	public void Awake()
	{
	}
	
	protected void OnEnable()
    {
		// If every assigned slot already shows a texture, the loading window is closed at once.
		if(IsTextureOk() && m_wbNowLoading != null)
        {
            m_wbNowLoading.ResetAnimation();
			m_wbNowLoading.Close(false);
		}

		// Work requested while inactive is resumed here; bundled paths restart from the first
		// texture.
		if(m_FilePaths != null)
        {
			// If both lists are pending, only the paths run, and End then clears the URL list as
			// well.
			StartCoroutine(yieldChangeTexture(m_uiTextures, m_FilePaths, 0));
		}
		else if(m_FileUrls != null)
        {
			StartCoroutine(yieldWWWChangeTexture(m_uiTextures, m_FileUrls, 0));
		}
    }

	/// <summary>
	/// True when the array exists and every non-null slot has a mainTexture; null slots are
	/// skipped, so an empty or all-null array also counts as ready.
	/// </summary>
	public bool IsTextureOk()
	{
		if(m_uiTextures == null)
        {
			return false;
        }

		for(int ii = 0; ii < m_uiTextures.Length; ii++)
        {
			if(m_uiTextures[ii] == null)
			{
				continue;
			}

			if(m_uiTextures[ii].mainTexture == null)
			{
				return false;
			}
		}
		
		return true;
	}
	
	public void Enable()
	{
		if(!gameObject.activeInHierarchy)
        {
			gameObject.SetActive(true);
		}
	}
		
	public void Disable()
	{
		if(gameObject.activeInHierarchy)
        {
			gameObject.SetActive(false);
		}
	}
	
    public bool ChangeTexture(string path)
	{
		return ChangeTexture(new string[]{ path });
	}

	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		if(m_wbNowLoading == null)
		{
			// Adopts the first WindowBase under the linked prefab as the loading window, only when
			// none is assigned.
			m_wbNowLoading = param.gmo.GetComponentInChildren<WindowBase>();
		}
	}
	
    public bool ChangeTexture(string[] paths)
    {
		// With no slots nothing is stored and false is returned.
		if(m_uiTextures == null) return false;
		if(m_uiTextures.Length <= 0) return false;
			
		m_FilePaths = paths;
        if (gameObject.activeInHierarchy)
        {
			// Re-enables the component and cancels any running sequence, including its nested
			// loads, before starting over; true is returned only here, when loading actually
			// started.
			enabled = true;
			StopAllCoroutines();
            StartCoroutine(yieldChangeTexture(m_uiTextures, paths));
			return true;
        }
        else
        {
            // StartCoroutine cannot run on an inactive object, so the stored m_FilePaths waits for
            // OnEnable.
            CMNDebug.Log("非アクティブなので、アクティブになったら実行されます。");
        }
		return false;
	}
	
	public void WWWChangeTexture(string url)
	{
		WWWChangeTexture(new string[]{ url });
	}

	public void WWWChangeTexture(string[] urls)
	{
		if(m_uiTextures == null) return;
		if(m_uiTextures.Length <= 0) return;

		m_FileUrls = urls;
		
		if(gameObject.activeInHierarchy)
        {
			enabled = true;
			StopAllCoroutines();
			StartCoroutine(yieldWWWChangeTexture(m_uiTextures, urls, 0));
		}
        else
        {
            CMNDebug.Log("非アクティブなので、アクティブになったら実行されます。");
        }
	}
	
	/// <summary>
	/// Clearing and hiding every slot first means a failed or partial load leaves empty slots
	/// rather than the previous images.
	/// </summary>
	private void Begin( )
	{
		SetTextureOff();

		if(m_wbNowLoading != null)
        {
            m_wbNowLoading.ResetAnimation();
			m_wbNowLoading.Open();
		}
	}

	private void End(bool changeEnable)
	{
		//あふれた時のためにクリアしておく
		m_FilePaths = null;
		m_FileUrls = null;
		
		m_FilePathNo = 0;
		
		// On error the loading window stays open and the slots stay hidden as Begin left them.
		if(!m_ErrorEnable)
		{
			if(changeEnable)
			{
				if(m_wbNowLoading != null)
				{
	                m_wbNowLoading.ResetAnimation();
					m_wbNowLoading.Close(false);
				}
				
				if(m_uiTextures != null)
				{
	                foreach(var item in m_uiTextures)
	                {
						if(item == null) continue;
						
						item.gameObject.SetActive(true);
	                }
				}
				
				if(m_wbTexture != null)
				{
				    m_wbTexture.ResetAnimation();
					m_wbTexture.Open();
				}
			}
		}
	}
	
	private void SetTextureOff()
	{
		if(m_uiTextures != null)
		{
			var scene = ElveVia.SceneBase.Instance;

            foreach (var item in m_uiTextures)
            {
				if(item == null) continue;

				// Null for both main and alpha texture detaches whatever the slot showed.
				scene.SetTexture(item, null, null);

				item.gameObject.SetActive(false);
            }
		}
	}
	
	private string GetTextureName(string path)
	{
		string FileOnly;
		
		// Example: "ui/icon/a01" gives "a01", a name without a slash is returned unchanged, and a
		// trailing slash gives an empty string.
		var indexSlush = path.LastIndexOf("/");
		if(indexSlush >= 0)
        {
			FileOnly = path.Substring(indexSlush + 1, path.Length - (indexSlush + 1));
        }
		else
        {
			FileOnly = path;
        }
		
		// Side effect: every slot load calls this first, which resets the shared error flag.
		m_ErrorEnable = false;

		return FileOnly;
	}

	private IEnumerator yieldChangeTexture(UITexture[] uiTextures, string[] paths, int start_no = 0)
	{
		Begin();
		
        // Slots past the end of paths get an empty path. Example: three slots and one path load
        // paths[0] into slot 0 and try "" for slots 1 and 2.
        for (int ii = start_no; ii < uiTextures.Length; ii++)
        {
            string path = string.Empty;
            if (ii < paths.Length)
            {
                path = paths[ii];
            }

            var data = CMNResources.GetAssetBundleDataPath(path);
            if (data != null)
            {
                // Turns off readEnable on the bundle entries for the main and alpha files, when
                // they exist, before the load.
                if (data.readEnable)
                {
                    data.readEnable = false;
                }
            }

            data = CMNResources.GetAssetBundleDataPath(path + UITextureAlphaBlend.ALPHA_TEXTURE_SUFFIX);
            if (data != null)
            {
                if (data.readEnable)
                {
                    data.readEnable = false;
                }
            }

			//ここで飛んで戻ってくるまで待ってます
            m_FilePathNo = ii;
			// Each slot finishes, including any asynchronous load, before the next one starts.
			yield return StartCoroutine(yieldChangeTexture(uiTextures[ii], path));
        }
		
		End(true);
	}
	
	private IEnumerator yieldChangeTexture(UITexture uiTexture, string path)
	{
		var scene = ElveVia.SceneBase.Instance;

		if(uiTexture == null) yield break;

		// Exact type comparison: only UITextureAlphaBlend itself, not a subclass, gets an alpha
		// texture, taken from the same path plus ALPHA_TEXTURE_SUFFIX.
		var needAlphaTex = uiTexture.GetType() == typeof(UITextureAlphaBlend);
							
		Texture2D alphaTex = null;

		string searchName = GetTextureName(path);

		// 　プール済みのTextureを検索
		var texData = scene.GetTexture(searchName);
		
		// 　見つからない場合はファイルから探す
		if(texData == null)
		{
			// 　ファイルから探す
			texData = CMNResources.Load(path, typeof(Texture2D)) as Texture2D;
			
			//   キャッシュ済みを呼んだ
			if(texData == null)
			{
				// An empty file name skips the asynchronous load, so the slot stays empty without
				// setting the error flag.
				if(!string.IsNullOrEmpty(searchName))
				{
					// 　見つからない場合
					yield return StartCoroutine(yieldLoadTexture(uiTexture, path));
				}
			}
			else
			{
				if(needAlphaTex)
				{
					string alphaPath = path + UITextureAlphaBlend.ALPHA_TEXTURE_SUFFIX;
					alphaTex = CMNResources.Load(alphaPath, typeof(Texture2D)) as Texture2D;
				}
				
				// Names the texture after its file part, the key the pool lookup above uses.
				texData.name = searchName;
				scene.SetTexture(uiTexture, texData, alphaTex);
			}
		}
		else
		{
			//   プール済みから探した
			
			if(needAlphaTex)
			{
				string alphaPath = path + UITextureAlphaBlend.ALPHA_TEXTURE_SUFFIX;
				// The alpha texture also comes from the pool only, looked up by its own file name;
				// a miss passes null.
				alphaTex = scene.GetTexture(GetTextureName(alphaPath));
			}
			
			scene.SetTexture(uiTexture, texData, alphaTex);
		}

		// 表示が消えてしまう場合がある
		if(uiTexture != null)
        {
			uiTexture.enabled = false;
			uiTexture.enabled = true;
		}
	}

	public IEnumerator yieldLoadTexture(UITexture uiTexture, string path)
	{
		var scene = ElveVia.SceneBase.Instance;

		m_FilePath = path;

		Texture2D tex = null;

		yield return StartCoroutine(CMNResources.yieldLoad(this, path, typeof(Texture2D), (rd)=>{
				tex = rd.obj as Texture2D;
		}));

		m_FilePath = null;

		//ファイルが存在するか
		if( tex != null )
        {
			// The alpha file is loaded only after the main one succeeded; a missing alpha file
			// leaves alphaTex null without flagging an error.
			Texture2D alphaTex = null;
			
			//アルファブレンド用→アルファ用画像を参照します
			if(uiTexture.GetType() == typeof(UITextureAlphaBlend))
            {
				m_FilePath = path + UITextureAlphaBlend.ALPHA_TEXTURE_SUFFIX;

				yield return StartCoroutine(CMNResources.yieldLoad(this, m_FilePath, typeof(Texture2D), (rd)=>{
						alphaTex = rd.obj as Texture2D;
				}));

				m_FilePath = null;
			}
			
			scene.SetTexture(uiTexture, tex, alphaTex);
		}
		else
		{
            // エラー
			m_ErrorEnable = true;
			CMNDebug.LogWarning("Error Texture Change No File: " + path);
		}
	}

	//------------------------------------------
	//WWW
	//------------------------------------------
	private IEnumerator yieldWWWChangeTexture(UITexture[] uiTextures, string[] urls, int start_no = 0)
	{
		Begin();
		
		for(int ii = start_no; ii < uiTextures.Length; ii++)
        {
			string url = string.Empty;
			if(ii < urls.Length)
            {
				url = urls[ii];
			}
			//ここで飛んで戻ってくるまで待ってます
			m_FilePathNo = ii;
			yield return StartCoroutine(yieldWWWChangeTexture(uiTextures[ii], url));
		}
		
		End(true);
	}
	private IEnumerator yieldWWWChangeTexture(UITexture uiTexture, string url)
	{
		var scene = ElveVia.SceneBase.Instance;

		string searchName = GetTextureName(url);
		
		// 　コモンに読み込んでいれば
		var texData = scene.GetTextureCommon(searchName);
		
		// 　見つからない場合はWWWから検索
		if(texData == null)
		{
			// A failure sets m_ErrorEnable and triggers exactly one retry, which clears the flag
			// again through GetTextureName before loading.
			yield return StartCoroutine(yieldWWWLoadTexture(uiTexture, url));

			// ServerErrorは再度ロードしてみる
			if(m_ErrorEnable)
			{
				yield return StartCoroutine(yieldWWWLoadTexture(uiTexture, url));
			}
		}
		else
		{
			// Textures from the common pool are set with no alpha texture; URL loads never supply
			// one.
			scene.SetTextureCommon(uiTexture, texData, null);
		}
	}
	public IEnumerator yieldWWWLoadTexture(UITexture uiTexture, string url)
	{
		var scene = ElveVia.SceneBase.Instance;

		string fileOnly = GetTextureName(url);
		
		// 　キャッシュから読み込んでみる
		string cachePath = FileAccessor.CachePath + "/wwwTex/" + CMNScriptableObject<NetworkSetting>.Instance.useNetworkName + "/" + fileOnly;
		string metaPath = cachePath + ".meta";
		
		var lastGetDate = FileAccessor.LoadString(metaPath);
		
		// 　取得メタデータが無い場合
		WWW www = null;
		// A plain request is made when the stored date is empty or the cache file is missing;
		// otherwise it carries If-Modified-Since with the stored date.
		if(string.IsNullOrEmpty(lastGetDate) || !FileAccessor.IsFileExists(cachePath))
		{
			www = new WWW(url);
		}
		// 　キャッシュファイルの情報があれば差分読み込みをする
		else
		{
			var headers = new Hashtable();
			headers.Add("If-Modified-Since", lastGetDate);
			www = new WWW(url, null, headers);
			CMNDebug.Log("Request Image : " + url + "  " + lastGetDate);
		}
		yield return www;
		
		//読み込み完了を待ちます
		while(!www.isDone && www.error == null)
        {
			yield return 1;
		}
		
		// Any reported error deletes both cache files, so the next attempt is a plain request.
		if(!string.IsNullOrEmpty(www.error))
		{
			m_ErrorEnable = true;
			FileAccessor.Delete(metaPath);
			FileAccessor.Delete(cachePath);
			CMNDebug.LogWarning("server read error : " + www.error);
			yield break;
		}
		
		// 　テクスチャ取得が成功したのでキャッシュとして記録してみる
		if(www.bytesDownloaded > 0)
		{
			string dateInfo = string.Empty;
			
			// Header names are compared in upper case to match any casing; with no Last-Modified
			// header an empty date is saved, which makes the next request a plain one.
			foreach(var headerStr in www.responseHeaders.Keys)
			{
				if(headerStr.ToUpper() == "LAST-MODIFIED")
				{
					dateInfo = www.responseHeaders[headerStr];
					break;
				}
			}
			
			// 　更新日付を記録しておく
			FileAccessor.SaveBytes(cachePath, www.bytes);
			FileAccessor.SaveString(metaPath, dateInfo);
		}
		
		
		//読み込んだデータからテクスチャデータを作成します(リモートからの場合)
		Texture2D tex = null;
		// With zero bytes downloaded the image is decoded from the cache file instead.
		if(www.bytesDownloaded > 0)
		{
			CMNDebug.Log("Load Image FromWWW: " + url);
			tex = www.texture;
			
		}
		else
		{
			// LoadImage replaces the 2x2 size with the decoded image size; the texture is then
			// dropped unless the cached bytes form a complete PNG per IsPngFormat.
			tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            var cacheData = FileAccessor.LoadBytes(cachePath);
            bool cacheLoadSuccess = tex.LoadImage(cacheData);
            CMNDebug.Log("Load Image FromCache: " + cachePath + "::" + cacheLoadSuccess);

            if (!IsPngFormat(cacheData))
            {
                tex = null;
            }
		}

		//ファイルが存在するか
		if(tex != null)
		{
			// 　名前を設定する
			tex.name = fileOnly;
			
			// 　取得データを設定する
			scene.SetTextureCommon(uiTexture, tex, null);
			
		}
		else
		{
			m_ErrorEnable = true;
			FileAccessor.Delete(metaPath);
			FileAccessor.Delete(cachePath);
			CMNDebug.LogWarning("Error Texture Change No URL: " + url);
		}
	}

    /// <summary>
    /// Checks the eight-byte PNG signature, then walks the chunks. Each chunk is a big-endian
    /// four-byte length, a four-byte type, the data and a four-byte CRC, so the next header lies
    /// length + 12 bytes on. Reaching an IEND chunk returns true, and running off the data returns
    /// false. Example: the IHDR chunk has length 13, so the walk moves from index 8 to 33.
    /// </summary>
    private bool IsPngFormat(byte[] data)
    {
        // Fewer than 16 bytes cannot hold the signature plus one chunk header.
        if (data.Length < 16)
        {
            return false;
        }

        if ((data[0] != 0x89) || data[1] != 'P' || data[2] != 'N' || data[3] != 'G' || data[4] != 0x0D || data[5] != 0x0A || data[6] != 0x1A || data[7] != 0x0A)
        {
            return false;
        }

        int length;

        int index = 8;
        // index + 8 < Length keeps the eight header bytes read below inside the array.
        while (index + 8 < data.Length)
        {
            length = (data[index] << 24) + (data[index + 1] << 16) + (data[index + 2] << 8) + data[index + 3];
            if (data[index + 4] == 'I' && data[index + 5] == 'E' && data[index + 6] == 'N' && data[index + 7] == 'D')
            {
                return true;
            }
            index += (length + 12);
        }
        return false;
    }
}
