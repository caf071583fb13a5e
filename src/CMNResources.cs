#if	UNITY_WII
#define UNITY_NOCOMP
#endif

using System;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using ElveVia;


/// File with bundle info
[Serializable]
public class FILE_LIST_DATA
{
	public string	app;
	public string	ver;
	public string	type;
	public string	folder;
	public string	diskSize;
	public FILE_LIST[]	files;
	
	
	public	FILE_LIST_DATA()
	{
		app			= string.Empty;
        ver			= string.Empty;
        type		= string.Empty;
        folder		= string.Empty;
		diskSize	= string.Empty;
	}
}
/// File entry of the bundle list
[Serializable]
public class FILE_LIST
{
	public string	path;
	public string	name;
	public string	type;
	public int		ver;
	public int		date;
	public int		time;
	public int		size;
	public string	hash;
	public string	crc;
	
	
	public	FILE_LIST()
	{
        path    = string.Empty;
        name	= string.Empty;
        type	= string.Empty;
        ver		= 0;
        date	= 0;
        time	= 0;
		size	= 0;
        hash	= string.Empty;
        crc		= string.Empty;
    }
}

/// CMN resource management
public class CMNResources
{
    /// Resource Management Information Class
    public class ReadData {
        public UnityEngine.Object obj;
        public byte[] bytes;

        public ReadData(UnityEngine.Object _obj, byte[] _bytes) {
            obj		= _obj;
            bytes	= _bytes;
        }
    }

	/// Configure bundle data
	public class ResourcesData
	{
		public enum TYPE{
			ASSET,	//Get as asset
			BINARY,	//Save as a binary
			ASSET_BINARY,
		}
		
		/// All-encompassing data
		public AssetBundle bundle;
		
		/// Configure the loaded internal data of the file (do not store)
		public byte[] bytes;
	
		/// File data of entire  
		public FILE_LIST fileData;

		/// Loading Valid/What invalid
		public bool readEnable;

		/// Deleting Valid/What invalid
		public bool deleteEnable;

		/// Method for acquiring the memory stored data 
		public TYPE type;
		
		public AssetBundleCreateRequest bundleRequest;

		public ResourcesData(AssetBundle bdl, FILE_LIST fd){
			//Load completed storage
			bundle		= bdl;
			bytes		= null;
			fileData	= fd;
			readEnable	= false;
			deleteEnable	= true;
			type		= TYPE.ASSET;
			bundleRequest = null;
		}
		
		public ResourcesData( byte[] bt, FILE_LIST fd, TYPE tp ){
			//Since not save save daten
			bundle		= null;
			bytes		= bt;
			fileData	= fd;
			readEnable	= false;
			deleteEnable	= true;
			type		= tp;
			bundleRequest = null;
		}
		
		public ResourcesData( byte[] bt, FILE_LIST fd ){
			//Since not save save daten
			bundle		= null;
			bytes		= bt;
			fileData	= fd;
			readEnable	= false;
			deleteEnable	= true;
			type		= TYPE.BINARY;
			bundleRequest = null;
		}
		public ResourcesData( TYPE tp, FILE_LIST fd){
			//No read state
			bundle		= null;
			bytes		= null;
			fileData	= fd;
			readEnable	= false;
			deleteEnable	= true;
			type		= tp;
			bundleRequest = null;
		}
	}

    static Dictionary<string, int> tx;

	/// Configuring the bundle, and managed by CMNCache
	protected static CMNCache		m_AssetBundleList = new CMNCache();
	
	/// Gets as data that binaryfile obtained by setting the type
	protected static byte[]			m_DataBytes = null;

	protected static string m_VersionFolder = string.Empty;
	
	/// Set bundle version
	public static void SetVersionFolder(string verFolder){
		m_VersionFolder = verFolder;
	}
	
	/// Get bundle version
	public static string GetVersionFolder(){
		return m_VersionFolder;
	}

	public static void Add(string name, FILE_LIST fileData, AssetBundle bundle) {
		
		if (m_AssetBundleList.Search(name) == null) {
			m_AssetBundleList.Set(name, new ResourcesData(bundle, fileData));
		}
    }
	
	public static void Add(string name, FILE_LIST fileData, ResourcesData.TYPE type) {
		
		if (m_AssetBundleList.Search(name) == null) {
			m_AssetBundleList.Set(name, new ResourcesData(type, fileData));
		}
    }

	public static void Add(string name, FILE_LIST fileData, byte[] bytes, ResourcesData.TYPE type=ResourcesData.TYPE.BINARY){
		if (m_AssetBundleList.Search(name) == null) {
			string filePath = AppDefine.Constant.AssetBundlePath + fileData.hash.ToString() + "/" + name + "." + fileData.type;
			FileAccessor.SaveBytes(filePath, bytes);
			SetNoBackupFlag();
			m_AssetBundleList.Set(name, new ResourcesData(bytes, fileData, type));
		}
	}
	
	public static bool IsVersionCached(string filename, string hash) {
		string path = AppDefine.Constant.AssetBundlePath + hash + "/";
		
		return IsFileExists(path, filename);
    }
	
	public static void SetNoBackupFlag() {

	}
	
	public static void SaveFile(string path, string fileName, byte[] bytes) {
        Directory.CreateDirectory(path);
        File.WriteAllBytes(path + fileName, bytes);
    }
	
	public static bool IsFileExists(string path, string filename) {
		bool flag = false;

		try {
			flag = File.Exists(path + filename);
		}catch ( DirectoryNotFoundException e ){
			e.ToString();
			return	false;
		}catch ( FileNotFoundException e	){
			e.ToString();
			return	false;
		}catch ( IOException  e	){
			e.ToString();
			return	false;
		}
        return flag;
    }
	
	/// Deleting set Valid/Invalid (TRUE:Flag Enabled FALSE:Disabled flag )
	public static void SetDeleteEnable(string name, bool enable) {
        
		ResourcesData rd = m_AssetBundleList.Search(name) as ResourcesData;
		
		if ( rd != null ){
			
			//Activate
			rd.deleteEnable	= enable;
		}
    }
	
	public static void Delete(string name){
		
		//Searching
		ResourcesData rd = m_AssetBundleList.Search(name) as ResourcesData;
		
		if ( rd != null ){
			
			//Existing judgment
			if ( rd.bundle != null ){
				
				//Already in storage
				
				//Delete on
				rd.bundle.Unload(true);
			}
			
			//Delete
			m_AssetBundleList.Remove(name);
		}
	}
	
	public static void ResetData(){
		
		//data Management
		m_DataBytes = null;
	}

	public static string SetFilePathNameURL(string path, string filename){

		string SetCacheListPass;
        string[] strSplitPath = null;
        if (path != null)
        {
            strSplitPath = Regex.Split(path, "/");
        }
        if (path == null || strSplitPath.Length == 0 || strSplitPath[0] == "Rakuten" ||
            strSplitPath[0] == "Android" || strSplitPath[0] == "iPhone" || strSplitPath[0] == "Web" || strSplitPath[0] == string.Empty) {

            string addPath = "resource/" + GetVersionFolder() + "/";
            string strPlatform = "Android";
            if (Application.platform == RuntimePlatform.Android)
                strPlatform = "Android";
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                strPlatform = "iPhone";
            else
                strPlatform = "Android";    // Set the default value

            string url = HttpMsgPackRequest.GetResourceUrl(addPath + strPlatform + "/");
			AssetBundleManager.SetURL(url);
			
			SetCacheListPass = string.Empty;
			for ( int i = 1; strSplitPath != null && i < strSplitPath.Length; i++ ){
				if ( strSplitPath[i] != string.Empty ){
					SetCacheListPass += strSplitPath[i]+"/";
				}
			}
			SetCacheListPass += filename;
		}else{
			SetCacheListPass = path+filename;
		}
		
		return SetCacheListPass;
	}

	static string CheckBundle(string[] splitName){
		string BundleName = splitName[0];
		
        if (BundleName == "Prefabs")
        {
            if (splitName[1] == "Dialog") {
                BundleName = "Common";
            }
            else if (splitName[1] == "Effect") {
                BundleName = "Common";
            }
            else if (splitName[1] == "World") {
                BundleName = splitName[2];
            }
            else
            {
                BundleName = splitName[1];
            }
        }
        else if (BundleName == "Textures")
        {
            switch( splitName[1] )
            {
            case "Characters":
                BundleName = splitName[2];
                break;
            case "Common":
                BundleName = "tx_"+splitName[1];
                break;
			case "Gacha":
				BundleName = "tx_"+splitName[1];
				break;
            case "Event":
                BundleName = splitName[2];
                break;
            case "Tutorial":
                BundleName = "tx_"+AppScene.ActiveSceneName;
                break;
            default:
                BundleName = "tx_"+splitName[2];
                break;
            }
        }
		else if ( BundleName == "Settings") {
			BundleName = "Setting";
		}
		else if ( BundleName == "Characters" ) {
			BundleName = "mdl_" + splitName[1];
		}
		else if ( BundleName == "Sounds" ) {
			if (splitName[1] == "VOICE") {
				if (splitName.Length > 2 && splitName[2] == "System") {
					BundleName = "Common";
				}
				else if (splitName.Length > 3) {
					BundleName = splitName[3];
				}
			}
            else
            {
                BundleName = splitName[1];
            }
		}
        else if (BundleName == "Maps")
        {
            BundleName = splitName[1];
        }
        else if (BundleName == "AI")
        {
            BundleName = splitName[1];
        }

		return BundleName;
	}
	
	/// Loading data
    public static UnityEngine.Object Load(string name, System.Type tp = null) {
        if (tp == null) {
            tp = typeof(GameObject);
        }

        // Retrieving a loadable units
		string[] splitName = Regex.Split(name, "/");
		string BundleName = splitName[0];
		BundleName = CheckBundle(splitName);

        ResourcesData data = m_AssetBundleList.Search(BundleName) as ResourcesData;

        //Loading
        if (data != null && data.bundle != null) {
            UnityEngine.Object obj = null;
            if (data.bundle.mainAsset != null && data.bundle.mainAsset.name == splitName[splitName.Length - 1] && data.bundle.mainAsset.GetType() == tp) {
                obj = data.bundle.mainAsset;
            }
            if (obj == null) {
                obj = data.bundle.Load(splitName[splitName.Length - 1], tp);
            }
            if (obj != null) {
                return obj;
            }
        }
        
        return Resources.Load(name, tp);
    }
	public static IEnumerator yieldLoad(MonoBehaviour beh, string name, System.Type tp, Action<ReadData> callback) {
		// Retrieving a loadable units
		string[] splitName = Regex.Split(name, "/");
		string bundleName = splitName[0];
		bundleName = CheckBundle(splitName);
		if (tp == null) {
			tp = typeof(GameObject);
		}

        ResourcesData resData = m_AssetBundleList.Search(bundleName) as ResourcesData;
        if (resData != null) {
                
			//Check the completion of the asynchronous acquisition
			while (resData.readEnable) {
				yield return 1;
			}

            if (resData.bundleRequest != null) {
                while (!resData.bundleRequest.isDone) {
                    yield return 1;
                    if (resData.bundleRequest == null) {
                        break;
                    }
                }
                if (resData.bundleRequest != null) {
                    resData.bundle = resData.bundleRequest.assetBundle;
                }
            }

			if (resData.bundle == null && resData.fileData != null) {
			
				//Already loaded performed
				resData.readEnable = true;

				if ( resData.type == ResourcesData.TYPE.ASSET ){
					//Start Acquiring Assets
					string pathName = SetFilePathNameURL(resData.fileData.path,resData.fileData.name);

					yield return beh.StartCoroutine(AssetBundleManager.Instance.AssetBundleDownload(pathName+"."+resData.fileData.type, resData.fileData.ver));

					//Asset data stored
					resData.bundle = AssetBundleManager.Instance.GetAssetBundle();
				} else {
					//Start Acquiring Binary
					string pathBynary = string.Empty;
					if( resData.type == ResourcesData.TYPE.ASSET_BINARY )
					{
						pathBynary = "file://" + AppDefine.Constant.AssetBundlePath + resData.fileData.hash.ToString() +"/" + resData.fileData.name + "." + resData.fileData.type;
					}
					else
					{
						pathBynary = "file://" + AppDefine.Constant.AssetBundlePath + resData.fileData.hash.ToString() + "/" + resData.fileData.name + "." + resData.fileData.type;
					}
					byte[] imageBytes = null;
					yield return beh.StartCoroutine(AssetBundleManager.Instance.DownloadBytes(pathBynary, delegate(byte[] bytes){
						imageBytes = bytes;
					}));

	                if (resData.bundleRequest != null)
	                {
	                    while (!resData.bundleRequest.isDone)
	                    {
	                        yield return 1;
	                        if (resData.bundleRequest == null)
	                        {
	                            break;
	                        }
	                    }
	                    if (resData.bundleRequest != null)
	                    {
	                        resData.bundle = resData.bundleRequest.assetBundle;
	                    }
	                }

					//Have not been saved is binary
					if( resData.bundle == null ){
						if ( imageBytes != null && imageBytes.Length > 0 ){
							//Save binary
							resData.bytes = imageBytes;
						}
						if( resData.type == ResourcesData.TYPE.ASSET_BINARY )
						{
							resData.bundleRequest = AssetBundle.CreateFromMemory(resData.bytes);
							if (resData.bundleRequest != null)
							{
								yield return resData.bundleRequest;
								resData.bundle = resData.bundleRequest.assetBundle;
								resData.bytes = null;
								resData.bundleRequest = null;
							}
						}
					}
				}
				//Since the end of read flag
				resData.readEnable = false;
			}
		
			//Loading
			if (resData.bundle != null || resData.bytes!=null ){
				UnityEngine.Object objectData = null;
                if (resData.bundle != null)
                {
                    if (resData.bundle.mainAsset != null && resData.bundle.mainAsset.name == splitName[splitName.Length - 1])
                    {
                        objectData = resData.bundle.mainAsset;
                    }
                    if (objectData == null || objectData.GetType() != tp)
                    {
                        objectData = resData.bundle.Load(splitName[splitName.Length - 1], tp);
                    }
                }
                if (callback != null) {
                    callback(new ReadData(objectData, resData!=null?resData.bytes:null));
                }
                yield break;
			}
		}
		
		UnityEngine.Object resObjectData = Resources.Load(name, tp);
        if (callback != null) {
            callback(new ReadData(resObjectData, resData!=null?resData.bytes:null));
        }
	}

	public static void PrintAssetBundle(AssetBundle bundle, string name) {
		CMNDebug.Log("Start Check : " + name);


		if (bundle != null) {
			UnityEngine.Object[] objs = bundle.LoadAll();
			foreach (UnityEngine.Object obj in objs) {
				if (obj != null) {
					CMNDebug.Log(obj.name + ":Type=" + obj.GetType());
				}
			}

		}
		CMNDebug.Log("End Check : " + name);
	}

	
	/// Read from an asset bundle data, it is (STG)
	public static IEnumerator yieldAssetBundle(MonoBehaviour beh, string name) {
        // Retrieving a loadable units
		string[] splitName = Regex.Split(name, "/");
		string BundleName = splitName[0];
		BundleName = CheckBundle(splitName);

		ResourcesData resData = m_AssetBundleList.Search(BundleName) as ResourcesData;
        if (resData != null) {
            //Check the completion of the asynchronous acquisition
            while (resData.readEnable) {
				yield return 1;
			}

            if (resData.bundleRequest != null) {
                while (!resData.bundleRequest.isDone) {
                    yield return 1;
                }
                resData.bundle = resData.bundleRequest.assetBundle;
            }

			if (resData.bundle == null && resData.fileData != null) {
                
				//Mark as loading
				resData.readEnable = true;

				if ( resData.type == ResourcesData.TYPE.ASSET ){
					//Starting I obtained the asset
					string pathName = SetFilePathNameURL(resData.fileData.path,resData.fileData.name);
					yield return beh.StartCoroutine(AssetBundleManager.Instance.AssetBundleDownload(pathName+"."+resData.fileData.type, resData.fileData.ver));

					//Asset
					resData.bundle = AssetBundleManager.Instance.GetAssetBundle();
				} else {
					//Get it to start with binary
					string pathBynary = string.Empty;
					if( resData.type == ResourcesData.TYPE.ASSET_BINARY )
					{
						pathBynary = "file://" + AppDefine.Constant.AssetBundlePath + resData.fileData.hash.ToString() + "/" + resData.fileData.name + "." + resData.fileData.type;
					}
					else
					{
						pathBynary = "file://" + AppDefine.Constant.AssetBundlePath + resData.fileData.hash.ToString() + "/" + resData.fileData.name + "." + resData.fileData.type;
					}
                    byte[] imageBytes = null;
					yield return beh.StartCoroutine(AssetBundleManager.Instance.DownloadBytes(pathBynary, delegate(byte[] bytes){
						imageBytes = bytes;
					}));
				
	                if (resData.bundleRequest != null)
	                {
	                    while (!resData.bundleRequest.isDone)
	                    {
	                        yield return 1;
	                    }
	                    resData.bundle = resData.bundleRequest.assetBundle;
	                }

                    //Have not been saved is binary
                    if( resData.bundle == null ){
						if ( imageBytes != null && imageBytes.Length > 0 ){
							//Save binary
							resData.bytes = imageBytes;
						}
						if( resData.type == ResourcesData.TYPE.ASSET_BINARY )
						{
							resData.bundleRequest = AssetBundle.CreateFromMemory(resData.bytes);
							if (resData.bundleRequest != null)
							{
								yield return resData.bundleRequest;
								resData.bundle = resData.bundleRequest.assetBundle;
								resData.bytes = null;
								resData.bundleRequest = null;
							}
						}
					}
				}

				//Since the end of read flag
				resData.readEnable = false;
			}
		}
	}
	public static bool CheckAssetBundle(string name) {
		string[] splitName = Regex.Split(name, "/");
		string BundleName = splitName[0];
		BundleName = CheckBundle(splitName);

        ResourcesData data = m_AssetBundleList.Search(BundleName) as ResourcesData;
        if (data != null) {
            if (data.bundle == null)
            {
                return false;
            }
            return true;
        }
        else
        {
            return false;
        }
	}
	
	/// Bundle  data
	static public byte[] GetDataBytes(){
		return m_DataBytes;
	}
	
	/// Bundle  data
	static public ResourcesData GetAssetBundleData(string name) {
		return m_AssetBundleList.Search(name) as ResourcesData;
	}
	
	/// Bundle  data
	static public ResourcesData GetAssetBundleDataPath(string pathName) {
		if ( !string.IsNullOrEmpty(pathName) ){
			string[] splitName = Regex.Split(pathName, "/");
			string BundleName = splitName[0];
			BundleName = CheckBundle(splitName);
			return m_AssetBundleList.Search(BundleName) as ResourcesData;
		} else {
			return null;
		}
	}
	
	/// Unload assets
	public static void Unload(string name){
		
		//Searching
		ResourcesData rd = m_AssetBundleList.Search(name) as ResourcesData;
		
		if ( rd != null ){
			
			//Confirm of data
			if ( rd.bundle != null ){
				
				//Delete on the memory
				rd.bundle.Unload(true);

                rd.bundle = null;
			}

			//bytes 
			if( rd.bytes != null ){
				//Delete the memory
				rd.bytes = null;
			}
		}
	}
	
	public static void UnloadPath(string name) {
		string[] splitName = Regex.Split(name, "/");
		string BundleName = splitName[0];
		BundleName = CheckBundle(splitName);
		
		//Searching
		ResourcesData rd = m_AssetBundleList.Search(BundleName) as ResourcesData;
		
		if ( rd != null ){

			//Confirmation data
			if ( rd.bundle != null ){
				
				//Delete the memory
				rd.bundle.Unload(true);

                rd.bundle = null;
			}

			//bytes 
			if( rd.bytes != null ){
				//Delete the memory
				rd.bytes = null;
			}
		}
	}
	
	/// Unload all assets
	public static void UnloadAll(bool enable){
        //Delete all member
		foreach (ResourcesData rd in m_AssetBundleList.Hash().Values) {
		
			//Confirmation data
			if ( rd.bundle != null ){
				
				//Deleting
				rd.bundle.Unload(enable);

                rd.bundle = null;
			}

			////bytes
			if( rd.bytes != null ){
				//Delete the memory
				rd.bytes = null;
			}
			
		}
		
		m_AssetBundleList.Clear();
	}
	
	
	/// Delete all assets except for those specified
	public static void UnloadAllAppoint(bool enable, string[] nameList){
		foreach (DictionaryEntry e in m_AssetBundleList.Hash()) {
			ResourcesData rd = (ResourcesData)e.Value;
			
			//Check the presence of the asset name
			if ( rd.bundle != null && (rd.deleteEnable) && !CheckNames(nameList,(string)e.Key) ){
				
				CMNDebug.Log("asset Unload : " + (string)e.Key);
				//Deleting
				rd.bundle.Unload(enable);
                rd.bundle = null;

                //bytes
				if( rd.bytes != null ){
					//Delete the memory
					rd.bytes = null;
				}
			}
		}
	}
	
	/// Search for specified features from a string array
	static bool CheckNames(string[] nameList, string targetName){
		foreach(string str in nameList){
			if ( targetName == str ){
				return true;
			}
		}
		return false;
	}

	public static IEnumerator CheckUnUsedFile(MonoBehaviour beh, FILE_LIST[] fileList) {
		string save_version		= PlayerPrefs.GetString("VersionForlder");
		string new_version		= GetVersionFolder();
		
		CMNDebug.Log("Check UnUsedFile save_version/new_version " + save_version + "/" + new_version);
		if ( save_version != new_version ){
			
			PlayerPrefs.SetString("VersionForlder"	,new_version	);
			yield return beh.StartCoroutine(DeleteUnUsedFile(beh, fileList));		
		}
	}

	public static IEnumerator DeleteUnUsedFile(MonoBehaviour beh, FILE_LIST[] fileList) {
		string filePath = AppDefine.Constant.AssetBundlePath;
		
		DirectoryInfo dir = null;
		try{
			dir = new DirectoryInfo(filePath);
		}catch ( DirectoryNotFoundException e ){
			e.ToString();
		}catch ( IOException  e	){
			e.ToString();
		}catch ( NullReferenceException e ){
			e.ToString();
			yield break;
		}
		
		if (dir != null) {
			
			List<FileSystemInfo> list = new List<FileSystemInfo>();
			yield return beh.StartCoroutine(UnUsedFileListAsync(list, dir));
			yield return beh.StartCoroutine(DeleteUnUsedFile(list, fileList));		
		}
	}
	
	static IEnumerator UnUsedFileListAsync(List<FileSystemInfo> list, DirectoryInfo dir) {

		
		double frameRate = 20;
		FileSystemInfo[] fileInfoList = null;
		try{
			fileInfoList = dir.GetFileSystemInfos("*.unity3d");
		}catch ( DirectoryNotFoundException e ){
			e.ToString();
		}catch ( IOException  e	){
			e.ToString();
		}catch ( NullReferenceException e ){
			e.ToString();
		}
		
		if (fileInfoList != null) {
			foreach (FileSystemInfo fileInfoData in fileInfoList) {	
				list.Add(fileInfoData);
			}
		}

		DirectoryInfo[] dirList = null;
		try{
			dirList = dir.GetDirectories();
		}catch ( DirectoryNotFoundException e ){
			e.ToString();
		}catch ( IOException  e	){
			e.ToString();
		}catch ( NullReferenceException e ){
			e.ToString();
		}
		
		if (dirList != null) {
			Stopwatch sw = new Stopwatch();
			sw.Start();
			int sw_count = 0;
			
            foreach (DirectoryInfo dirData in dirList) {
				UnUsedFileList(list, dirData);
				sw_count++;
				sw.Stop();
				
				double sec = sw.Elapsed.TotalMilliseconds / 1000;
				
				if ( sec + sec / sw_count  > (1d / frameRate) ) {
					yield return 0;
					sw.Reset();
					sw_count = 0;
				}
				sw.Start();
			}
		}
	}
	static void UnUsedFileList(List<FileSystemInfo> list, DirectoryInfo dir) {
		FileSystemInfo[] fileInfoList = null;
		try{
			fileInfoList = dir.GetFileSystemInfos("*.unity3d");
		}catch ( DirectoryNotFoundException e ){
			e.ToString();
		}catch ( IOException  e	){
			e.ToString();
		}catch ( NullReferenceException e ){
			e.ToString();
		}
		
		if (fileInfoList != null) {
			foreach (FileSystemInfo fileInfoData in fileInfoList) {	
				list.Add(fileInfoData);
			}
		}

		DirectoryInfo[] dirList = null;
		try{
			dirList = dir.GetDirectories();
		}catch ( DirectoryNotFoundException e ){
			e.ToString();
		}catch ( IOException  e	){
			e.ToString();
		}catch ( NullReferenceException e ){
			e.ToString();
		}
		
		if (dirList != null) {
			foreach (DirectoryInfo dirData in dirList) {
				UnUsedFileList(list, dirData);
			}
		}
	}
	
	static IEnumerator DeleteUnUsedFile(List<FileSystemInfo> list, FILE_LIST[] fileList) {
        
		double frameRate = 20;
		
		if (list != null) {
			Stopwatch sw = new Stopwatch();
			sw.Start();
			int sw_count = 0;

			foreach (FileSystemInfo fileInfoData in list) {	
				if (!SearchFileData(fileInfoData, fileList)) {
						
					try{
						fileInfoData.Delete();
					}catch ( DirectoryNotFoundException e ){
						e.ToString();
					}catch ( IOException  e	){
						e.ToString();
					}catch ( NullReferenceException e ){
						e.ToString();
					}
				}
			
				sw_count++;
				sw.Stop();
				
				double sec = sw.Elapsed.TotalMilliseconds / 1000;
				
				if ( sec + sec / sw_count  > (1d / frameRate) ) {
					yield return 0;
					sw.Reset();
					sw_count = 0;
				}
				sw.Start();
			}
		}
	}
	
	static bool SearchFileData(FileSystemInfo fileInfoData, FILE_LIST[] fileList) {
		
		string fName = fileInfoData.FullName.Replace("\\", "/");
		fName = fName.Replace("//", "/");
		
		string[] splitName = Regex.Split(fName, "/");

		//Check whether the file matches an entry of the list
		if (splitName.Length > 1) {
			foreach(FILE_LIST file in fileList){
				if ( splitName[splitName.Length - 2] == file.hash && splitName[splitName.Length - 1] == file.name + "." + file.type) {
					/* matched */
					return true;
				}
			}
		}
		
		/* not in the list */
		return false;
	}

	/// Reset of loading flag
	public static void ResetLoading() {

		Hashtable hash = m_AssetBundleList.Hash();

		if (hash != null) {

			foreach (ResourcesData data in hash.Values) {

				if (data != null) {

					data.readEnable = false;
				}
			}
		}
	}
	public static IEnumerator yieldWaitAssetBundleCreate() {

		Hashtable hash = m_AssetBundleList.Hash();

		if (hash != null) {

			foreach (ResourcesData data in hash.Values) {

				if (data != null) {
					if (data.bundleRequest != null) {
						while (!data.bundleRequest.isDone) {
                            CMNDebug.Log("yieldWaitAssetBundleCreate");
							yield return null;
						}
						data.bundle = data.bundleRequest.assetBundle;
						data.bytes = null;
						data.bundleRequest = null;
					}
				}
			}
		}
	}
}
