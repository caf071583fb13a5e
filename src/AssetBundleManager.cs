/*
 * Downloads a list of external files over WWW, checks them, and registers them with CMNResources,
 * reporting per-file progress to the caller and letting it retry failed files. The expected order
 * is SetURL, then IsLoaded to drop files already cached locally, then LoadAll on the list it
 * returns. yieldLoadAll reads the list one file at a time and picks the bundle, binary or zip
 * routine through GetFileReadType. Those routines report failure through the shared m_ReadError
 * flag and pauses through m_isPause, and the loop decides from these whether to advance, retry or
 * stop. Hash checks go through CheckMD5, which leaves its result in m_HashString for the caller to
 * read.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using ElveVia;

/**
 *  外部データを読み込み、キャッシュする
 */
public class AssetBundleManager : CMNBehaviour<AssetBundleManager>
{
        /// <summary>
        /// Prefix put in front of every relative path to form download addresses; set it through
        /// SetURL before any download starts.
        /// </summary>
        public static string m_UrlPath = string.Empty;

        public FILE_LIST[] ReadList {
		 get { return m_ReadList; }
	}

        /// <summary>
        /// Sum of all file sizes in the current list; GetTotalPercent divides by it.
        /// </summary>
        public int ReadListSize {
		 get { return m_ReadListSize; }
	}

        /// <summary>
        /// Number of files finished in the current run, which is also the index of the file in
        /// progress.
        /// </summary>
        public int ReadCount {
		 get { return m_ReadCount; }
	}

        /// <summary>
        /// Counts consecutive failures on the current file; it is reset to zero on each success and
        /// by ReLoad.
        /// </summary>
        public int ErrorCount {
		 get { return m_ErrorCount; }
	}

        /// <summary>
        /// The list of the current LoadAll run; GetTotalPercent and the binary and zip routines
        /// index it by m_ReadCount.
        /// </summary>
        public FILE_LIST[] m_ReadList;
        private int m_ReadListSize;
        private int m_ReadCount;
        private int m_ErrorCount;
        /// <summary>
        /// Result of the latest AssetBundleDownload, and null when that download failed.
        /// </summary>
        private AssetBundle m_AssetBundle;
        /// <summary>
        /// Set when a downloadOne callback returns false; yieldLoadAll then stops without advancing
        /// or calling downloadFinish.
        /// </summary>
        private bool m_isPause;
        /// <summary>
        /// Keeps yieldLoadAll in a wait loop after an error until ReLoad clears it.
        /// </summary>
        private bool m_isErrorPause;
        /// <summary>
        /// Each download routine sets this at its start and clears it only on success, so a stall,
        /// a network error or a hash mismatch all leave it true.
        /// </summary>
        private bool m_ReadError;

        public static void SetURL(string url)
        {
                m_UrlPath = url;
        }

        public AssetBundle GetAssetBundle()
        {
                return m_AssetBundle;
        }

        public void Clear()
        {
                // Only the reference is dropped; the bundle is not unloaded here.
                m_AssetBundle = null;
        }

        public enum ReadType
        {
                BINARY = 1,
                ASSET = 2,
                ASSET_BINARY = 3,
                ZIP = 4,
        }

        /// <summary>
        /// unity3d files become ASSET_BINARY, except the one named "BGM", which becomes ASSET and
        /// goes through Unity's bundle cache; zip files become ZIP; any other type is BINARY.
        /// </summary>
        private ReadType GetFileReadType(FILE_LIST fileData)
        {
                ReadType rt = ReadType.BINARY;
                if (fileData.type == "unity3d") {
                        rt = ReadType.ASSET_BINARY;
                        switch (fileData.name) {
                        case "BGM":
                                rt = ReadType.ASSET;
                                break;
                        }
                } else
                if (fileData.type == "zip") {
                        rt = ReadType.ZIP;
                }
                return rt;
        }

        // 総ファイルサイズ計算
        public static int GetTotalSize(FILE_LIST[] read_list, int endNo = -1)
        {
                // Example: sizes 100, 200 and 300 give 600 with endNo -1, and 300 with endNo 2,
                // the bytes of the files before index endNo.
                int total_size = 0; 
                int no = 0; 
                foreach (FILE_LIST data in read_list) {
                        if (endNo != -1 && no >= endNo) {
                                break; 
                        }
                        total_size += data.size; 
                        no++; 
                }
                return total_size; 
        }

        // 総DL率計算
        public static float GetTotalPercent(float progress)
        {
                // Adds the bytes of the files already finished to the completed share of the
                // current file, then divides by the total. Example: sizes 100, 200 and 300,
                // ReadCount 1 and progress 0.5 give (100 + 100) / 600 ≈ 0.33, a fraction from 0 to
                // 1.
                int total_size = GetTotalSize(CMNBehaviour<AssetBundleManager>.Instance.ReadList, CMNBehaviour<AssetBundleManager>.Instance.ReadCount);
                total_size += (int)(CMNBehaviour<AssetBundleManager>.Instance.ReadList[CMNBehaviour<AssetBundleManager>.Instance.ReadCount].size * progress);

                return (float)total_size / CMNBehaviour<AssetBundleManager>.Instance.ReadListSize;
        }

        // 再ロード
        public static void ReLoad()
        {
                // Frees a yieldLoadAll that is waiting after a failed file; it then retries the
                // same file, because the index was not moved forward.
                CMNBehaviour<AssetBundleManager>.Instance.m_isErrorPause = false;
                CMNBehaviour<AssetBundleManager>.Instance.m_ErrorCount = 0; 
        }

    public static void IsLoaded(FILE_LIST_DATA file_list, Action<FILE_LIST[]> downloadFileList)
    {
        // Runs on the singleton so the coroutine lives on its GameObject; the result comes back
        // only through the callback.
        CMNBehaviour<AssetBundleManager>.Instance.StartCoroutine(
            CMNBehaviour<AssetBundleManager>.Instance.yieldIsLoaded(file_list, downloadFileList));
    }

    public IEnumerator yieldIsLoaded(FILE_LIST_DATA file_list, Action<FILE_LIST[]> downloadFileList)
    {
		
 		// Work budget of one 60 fps frame; the loop yields each time it runs past this time, so a
 		// long list does not stall a single frame.
 		float waitCheckTime = Time.realtimeSinceStartup + 1.0f / 60f;

        int count = 0; 
        ArrayList list = new ArrayList(); 
        // Files that are already cached are registered with CMNResources and left out; the rest
        // are collected for download.
        foreach (FILE_LIST fileData in file_list.files) {
            string filename = CMNResources.SetFilePathNameURL(fileData.path, fileData.name); 
            bool readListEnable = true; 

            ReadType readType = GetFileReadType(fileData);
            switch (readType) {
            case ReadType.BINARY:
                // Binary files are checked against the local cache by hash, while ASSET files use
                // Unity's Caching by version number.
                if (CMNResources.IsVersionCached(fileData.name+"."+fileData.type, fileData.hash)) {
                    CMNResources.Add(fileData.name, fileData, CMNResources.ResourcesData.TYPE.BINARY);
                    readListEnable = false; 
                }
                break;
            case ReadType.ASSET:
                if (Caching.IsVersionCached(fileData.name+"."+fileData.type, fileData.ver)) {
                    // For the entry whose name from SetFilePathNameURL is "Text", the bundle is
                    // opened from the cache and the text data is loaded before it is registered as
                    // a cached asset.
                    if (filename == "Text") {
                        yield return StartCoroutine(AssetBundleDownload(fileData.name+"."+fileData.type, fileData.ver));
                        CMNResources.Add(fileData.name, fileData, GetAssetBundle());
                        yield return StartCoroutine(TextData.LoadTextFile());
                    }
                    CMNResources.Add(fileData.name, fileData, CMNResources.ResourcesData.TYPE.ASSET);
                    // Updates the bundle's last-used time in Unity's cache.
                    Caching.MarkAsUsed(fileData.name+"."+fileData.type, fileData.ver); 
                    readListEnable = false; 
                } 
                break;
            case ReadType.ASSET_BINARY:
                if (CMNResources.IsVersionCached(fileData.name+"."+fileData.type, fileData.hash)) {
                    CMNResources.Add(fileData.name, fileData, CMNResources.ResourcesData.TYPE.ASSET_BINARY);
                    readListEnable = false; 
                }
                break;
            // ZIP archives are never treated as cached, so they always go on the download list.
            case ReadType.ZIP:
                break; 
            }
            if (readListEnable) {
                list.Add(fileData);
            }
			
			if(Time.realtimeSinceStartup > waitCheckTime) {
				yield return 0;
				waitCheckTime = Time.realtimeSinceStartup + 1.0f / 60f;
			}
			
            count++;
        }
        // When every file was cached an empty array is passed on, and the callback still fires.
        FILE_LIST[] read_list = list.ToArray(typeof(FILE_LIST)) as FILE_LIST[];
        if (downloadFileList != null) {
            downloadFileList(read_list); 
        }
    }

        // 一括読み込み
        public static void LoadAll(FILE_LIST[] read_list, Action<float> downloadUpdate, Func<FILE_LIST,bool> downloadOne, Action downloadFinish, Func<bool> downloadError, Action<FILE_LIST,int,int> uncompressFile = null)
        {
                // Starts yieldLoadAll on the singleton; the callbacks are how the caller sees
                // progress, each finished file, errors and the end.
                CMNBehaviour<AssetBundleManager>.Instance.StartCoroutine(CMNBehaviour<AssetBundleManager>.Instance.yieldLoadAll(read_list, downloadUpdate, downloadOne, downloadFinish, downloadError, uncompressFile));
        }

        public IEnumerator yieldLoadAll(FILE_LIST[] read_list, Action<float> downloadUpdate, Func<FILE_LIST,bool> downloadOne, Action downloadFinish, Func<bool> downloadError, Action<FILE_LIST,int,int> uncompressFile)
        {
                // A null list skips all loading and only calls downloadFinish.
                if (read_list != null) {
                        // Frame rate and vSync are saved, vSync is forced to 1 for the run, and
                        // both are restored after the loop.
                        int frameRateBackUp = Application.targetFrameRate;
                        int vSyncCountBackUp = QualitySettings.vSyncCount;
                        QualitySettings.vSyncCount = 1;

                        m_ReadListSize = GetTotalSize(read_list); 
                        m_ReadList = read_list; 
                        m_ReadCount = 0;
                        m_isPause = false;
                        // i advances only in the success branch below, so a failed file is retried
                        // at the same index.
                        for (int i = 0, imax = m_ReadList.Length; i < imax; ) {

                                FILE_LIST fileData = m_ReadList[i];
                                ReadType readType = GetFileReadType(fileData);
                                switch (readType) {
                                case ReadType.BINARY:
                                case ReadType.ASSET_BINARY:
                                        // Each routine is awaited before the flags below are read,
                                        // because it reports its outcome through m_isPause and
                                        // m_ReadError.
                                        yield return CMNBehaviour<AssetBundleManager>.Instance.StartCoroutine(OnDownloadFile(fileData, downloadUpdate, downloadOne, readType));
                                        break;
                                case ReadType.ASSET:
                                        yield return CMNBehaviour<AssetBundleManager>.Instance.StartCoroutine(OnDownloadUnity3d(fileData, downloadUpdate, downloadOne));
                                        break;
                                case ReadType.ZIP:
                                        yield return CMNBehaviour<AssetBundleManager>.Instance.StartCoroutine(OnDownloadZip(fileData, downloadUpdate, downloadOne, uncompressFile));
                                        break;
                                }
                                // A pause ends the coroutine at once, skipping the settings
                                // restore and downloadFinish.
                                if (m_isPause) {
                                        yield break;
                                }
                                if (m_ReadError) {
                                        m_ErrorCount++; 
                                        m_ReadError = false;
                                        // downloadError chooses how to retry: true waits until
                                        // ReLoad, false retries straight away on the next pass.
                                        // ErrorCount lets it see how many failures came in a row.
                                        if (downloadError()) {
                                                m_isErrorPause = true;
                                                while (m_isErrorPause) {
                                                        yield return 0;
                                                }
                                        }
                                } else {
                                        m_ErrorCount = 0;  
                                        i++; 
                                        // m_ReadCount follows i; OnDownloadFile and OnDownloadZip
                                        // rely on this when they read m_ReadList[m_ReadCount].
                                        m_ReadCount = i;
                                } 
                        }

                        Application.targetFrameRate = frameRateBackUp;
                        QualitySettings.vSyncCount = vSyncCountBackUp;
                }
                if (downloadFinish != null) {
                        downloadFinish();
                }
        }

        /// <summary>
        /// Fetches an ASSET bundle through Unity's cache and registers the loaded bundle with
        /// CMNResources.
        /// </summary>
        private IEnumerator OnDownloadUnity3d(FILE_LIST fileData, Action<float> downloadUpdate, Func<FILE_LIST,bool> downloadOne)
        {
                string filename = CMNResources.SetFilePathNameURL(fileData.path, fileData.name);
                string url = filename + "." + fileData.type;
                int version = fileData.ver;
                string address = m_UrlPath + url;

                // Unity's cache must be ready before LoadFromCacheOrDownload is used.
                while (!Caching.ready) {
                        yield return 0;
                }

                m_ReadError = true;

                // Uses the file's version for Unity's cache and its crc field, parsed as an
                // unsigned integer, for the bundle check.
                WWW www = WWW.LoadFromCacheOrDownload(address, version, uint.Parse(fileData.crc));
                float timeout = Time.realtimeSinceStartup;
                float progress = 0;
                // Stall timeout: the clock restarts whenever progress rises, and the loop gives up
                // once progress has not moved for NetworkSetting.Instance.timeout seconds; a value
                // of zero or less turns it off. Example: with timeout 10 and progress stuck at 0.4
                // from t=5, the wait ends at t=15.
                while (!www.isDone && www.error == null) {
                        if(progress < www.progress) {
                                progress = www.progress;
                                timeout = Time.realtimeSinceStartup;
                        } else {
                                if((Time.realtimeSinceStartup - timeout) >= NetworkSetting.Instance.timeout && NetworkSetting.Instance.timeout > 0f) {
                                        break;
                                }
                        }

                        if (downloadUpdate != null) {
                                downloadUpdate(www.progress);
                        }
                        yield return 0;
                }
                // A stalled download leaves isDone false, so it goes to the error branch with
                // m_ReadError still set.
                if (www.isDone && www.error == null) {

                        CMNResources.Add(fileData.name, fileData, www.assetBundle);

                        m_ReadError = false; 
                        if (downloadOne != null) {
                                // Here downloadOne runs only on success; a false return asks
                                // yieldLoadAll to stop.
                                if (!downloadOne(fileData)) {
                                        m_isPause = true;
                                }
                        }
                } else {
                        CMNDebug.Log("Error "+www.error);
                }
                www.Dispose();
        }

        /// <summary>
        /// Handles BINARY and ASSET_BINARY files: a plain download, an MD5 check, then storage
        /// through CMNResources.
        /// </summary>
        public IEnumerator OnDownloadFile(FILE_LIST fileData, Action<float> downloadUpdate, Func<FILE_LIST,bool> downloadOne, ReadType readType)
        {
                string filename = CMNResources.SetFilePathNameURL(fileData.path, fileData.name);
                string url = filename + "." + fileData.type;
                string address = m_UrlPath + url;

                while (!Caching.ready) {
                        yield return 0;
                }

                m_ReadError = true;

                // No cache versioning here; the hash check below decides whether the bytes are
                // accepted.
                WWW www = new WWW(address);
                float timeout = Time.realtimeSinceStartup;
                float progress = 0;
                while (!www.isDone && www.error == null) {
                        if(progress < www.progress) {
                                progress = www.progress;
                                timeout = Time.realtimeSinceStartup;
                        } else {
                                if((Time.realtimeSinceStartup - timeout) >= NetworkSetting.Instance.timeout && NetworkSetting.Instance.timeout > 0f) {
                                        break;
                                }
                        }

                        if (downloadUpdate != null) {
                                downloadUpdate(www.progress);
                        }
                        yield return 0;
                }
                if (www.isDone && www.error == null) {
                        byte[] loadBytes = www.bytes;
                        yield return StartCoroutine(CheckMD5(loadBytes));
                        // Compares against the list entry at m_ReadCount rather than fileData, so
                        // this routine must run inside yieldLoadAll, where that index is the file
                        // being read. The expected hash must be uppercase hex without separators
                        // to match.
                        if (m_HashString == m_ReadList[m_ReadCount].hash) {
                                CMNResources.ResourcesData.TYPE type = CMNResources.ResourcesData.TYPE.BINARY;  
                                if (readType == ReadType.ASSET_BINARY) {
                                        type = CMNResources.ResourcesData.TYPE.ASSET_BINARY; 
                                }
                                CMNResources.Add(fileData.name, m_ReadList[m_ReadCount], loadBytes, type); 
                                CMNResources.Unload(fileData.name); // 読み込みすぎないように

                                m_ReadError = false; 
                        }
                        // downloadOne is called even when the hash did not match; m_ReadError,
                        // still true in that case, makes yieldLoadAll retry the file.
                        if (downloadOne != null) {
                                if (!downloadOne(fileData)) {
                                        m_isPause = true;
                                }
                        }
                } else {
                        CMNDebug.Log("Error "+www.error);
                }
                www.Dispose();
        }

		const int BUFF_SIZE = 1024 * 64;
		
        /// <summary>
        /// Downloads an archive, checks its hash, then extracts each entry and stores it as a
        /// resource of its own. Progress is split: the download covers 0 to 0.5, the archive hash
        /// 0.5 to 0.6, and the entries share 0.6 to 1.0.
        /// </summary>
        public IEnumerator OnDownloadZip(FILE_LIST fileData, Action<float> downloadUpdate, Func<FILE_LIST,bool> downloadOne, Action<FILE_LIST,int,int> uncompressFile)
        {
                string filename = CMNResources.SetFilePathNameURL(fileData.path, fileData.name);
                string url = filename + "." + fileData.type;
                string address = m_UrlPath + url;

                while (!Caching.ready) {
                        yield return 0;
                }

                m_ReadError = true;

                WWW www = new WWW(address);
                float timeout = Time.realtimeSinceStartup;
                float progress = 0;
                while (!www.isDone && www.error == null) {
                        if(progress < www.progress) {
                                progress = www.progress;
                                timeout = Time.realtimeSinceStartup;
                        } else {
                                if((Time.realtimeSinceStartup - timeout) >= NetworkSetting.Instance.timeout && NetworkSetting.Instance.timeout > 0f) {
                                        break;
                                }
                        }

                        if (downloadUpdate != null) {
                                downloadUpdate(www.progress * 0.5f);
                        }
                        yield return 0;
                }
                if (www.isDone && www.error == null) {
                        byte[] loadBytes = www.bytes;
                        yield return StartCoroutine(CheckMD5(loadBytes, downloadUpdate, 0.5f, 0.6f));
                        if (m_HashString == m_ReadList[m_ReadCount].hash) {

                        // downloadOne is called for the archive itself before extraction; a false
                        // return pauses the run, but extraction below still goes ahead.
                        if (!m_isPause) {
                                if (downloadOne != null) {
                                        if (!downloadOne(fileData)) {
                                                m_isPause = true;
                                        }
                                }
                        }

                        // 展開
                        using (MemoryStream ms = new MemoryStream(loadBytes)) {
                                Ionic.Zip.ReadOptions opt = new Ionic.Zip.ReadOptions(); 
                                // Entry names are read as UTF-8.
                                opt.Encoding = new System.Text.UTF8Encoding(); 
                                using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(ms, opt)) {

                                        int uncompressCount = 0; 
                                        int entryCount = zip.Entries.Count;
                                        foreach(Ionic.Zip.ZipEntry entry in zip.Entries) {
                                                using (MemoryStream extract = new MemoryStream()) {

                                                        entry.Extract(extract); 

                                                        // Each entry gets its own record: path "/", a name
                                                        // and type from the entry name, the archive's
                                                        // version, date and time, and its uncompressed size.
                                                        FILE_LIST filelist = new FILE_LIST(); 
                                                        filelist.path = "/"; 
                                                        filelist.name = Path.GetFileNameWithoutExtension(entry.FileName); 
                                                        // TrimStart strips the dot from the extension. An
                                                        // entry with no extension gets an empty type.
                                                        filelist.type = Path.GetExtension(entry.FileName).TrimStart('.'); 
                                                        filelist.ver = fileData.ver;
                                                        filelist.date = fileData.date;
                                                        filelist.time = fileData.time;
                                                        filelist.size = (int)entry.UncompressedSize;
                                                        ReadType readType = GetFileReadType(filelist);
                                                        // A plain bundle inside an archive only triggers a
                                                        // warning; it is still stored as ASSET_BINARY.
                                                        if (readType == ReadType.ASSET) {
                                                                CMNDebug.LogWarning("zipファイル中のアセットバンドルは展開した状態で保存出来ません。 name="+entry.FileName);
                                                        }
                                                        // Only BINARY entries keep that type; every other
                                                        // entry, including zip and unity3d ones, is stored
                                                        // as ASSET_BINARY.
                                                        CMNResources.ResourcesData.TYPE type = CMNResources.ResourcesData.TYPE.ASSET_BINARY; 
                                                        if (readType == ReadType.BINARY) {
                                                                type = CMNResources.ResourcesData.TYPE.BINARY;  
                                                        }

                                                        // ToArray still works on a closed MemoryStream.
                                                        extract.Close();
                                                        byte[] extractBytes = extract.ToArray();

                                                        // Example: with 4 entries each one gets 0.1 of the
                                                        // bar, so the second entry (uncompressCount 1)
                                                        // reports from 0.7 to 0.8.
                                                        float progressFrom = 0.6f + uncompressCount * (0.4f/entryCount); 
                                                        float progressTo = 0.6f + (uncompressCount+1) * (0.4f/entryCount); 
                                        
                                                        yield return StartCoroutine(CheckMD5(extractBytes, downloadUpdate, progressFrom, progressTo));

                                                        // The entry hash is computed from the extracted
                                                        // bytes and recorded; it is not compared with an
                                                        // expected value.
                                                        filelist.hash = m_HashString;  
                                                        
                                                        // 保存
                                                        CMNResources.Add(filelist.name, filelist, extractBytes, type); 
                                                        CMNResources.Unload(filelist.name); // 読み込みすぎないように

                                                        uncompressCount++; 

                                                        if (uncompressFile != null) {
                                                                // Receives the entry and a count starting at 1
                                                                // together with the total, e.g. 1 of 4 after the
                                                                // first entry.
                                                                uncompressFile(filelist, uncompressCount, entryCount); 
                                                        }

                                                        if (downloadOne != null) {
                                                                if (!downloadOne(filelist)) {
                                                                        // A false return stops extraction of the remaining
                                                                        // entries and pauses the run.
                                                                        m_isPause = true;
                                                                        break; 
                                                                }
                                                        }
                                                }
                                                // Yields a frame and collects garbage between
                                                // entries so that memory does not pile up with large
                                                // archives.
                                                yield return null;
                                                GC.Collect();
                                        }
                                }
                        }

                        // The archive counts as read once its own hash matched, even if extraction
                        // stopped early.
                        m_ReadError = false; 
                        }

                } else {
                        CMNDebug.Log("Error "+www.error);
                }
                www.Dispose();

                // A last frame yield and a full collection that waits for finalizers reclaim the
                // archive and extraction buffers.
                yield return null; 
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
        }

        /// <summary>
        /// Uppercase hex MD5 of the last bytes passed to CheckMD5; callers read it right after
        /// awaiting the coroutine, so overlapping checks would overwrite each other.
        /// </summary>
        private string m_HashString = string.Empty; 
        /// <summary>
        /// Hashes in 64 KB blocks and yields when the work would run past one frame. Example:
        /// 150000 bytes give count 2 full blocks (131072 bytes) and a final block of 18928 bytes;
        /// under 65536 bytes count is 0 and TransformFinalBlock hashes everything.
        /// </summary>
        private IEnumerator CheckMD5(byte[] bytes, Action<float> downloadUpdate = null, float fromProgress = 0f, float toProgress = 0f)
        {
                byte[] outbuff = new byte[BUFF_SIZE];
                using (MD5 crypto = new MD5CryptoServiceProvider()) {
                        int count = bytes.Length / BUFF_SIZE;
                        int ii = 0;
                        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch(); 
                        sw.Start();
                        while (ii < count) {
                                crypto.TransformBlock(bytes, BUFF_SIZE * ii, BUFF_SIZE, outbuff, 0);

                                sw.Stop();
                                double sec = ((double)sw.Elapsed.TotalMilliseconds) / 1000;
                                // Yields when the elapsed time plus the average time per block
                                // exceeds one frame at Application.targetFrameRate; at 30 fps that
                                // limit is about 0.033 s.
                                if (sec + sec / (ii + 1) > 1.0 / Application.targetFrameRate) {
                                        if (downloadUpdate != null) {
                                                downloadUpdate(Mathf.Lerp(fromProgress, toProgress, ((float)ii)/count));
                                        }
                                    yield return 0;
                                    // The stopwatch restarts after each yield, so the elapsed time
                                    // covers only work since the last frame.
                                    sw.Reset(); 
                                }
                                sw.Start();
                                        
                                ii++;
                        }
                        crypto.TransformFinalBlock(bytes, BUFF_SIZE * ii, bytes.Length - BUFF_SIZE * ii);

                        // Removing the dashes from BitConverter's output leaves plain uppercase
                        // hex.
                        m_HashString = System.BitConverter.ToString(crypto.Hash).Replace("-", string.Empty);
                        crypto.Clear();

                        if (downloadUpdate != null) {
                                // Makes sure the bar reaches toProgress even when no yield
                                // happened.
                                downloadUpdate(toProgress);
                        }
                }
        }

        /// <summary>
        /// Loads a bundle by relative name and version through Unity's cache and leaves it in
        /// m_AssetBundle for GetAssetBundle, with no CRC and no progress callback. On failure
        /// m_AssetBundle stays null, because it is cleared first.
        /// </summary>
        public IEnumerator AssetBundleDownload(string name, int version)
        {
                m_AssetBundle = null; 

                string address = m_UrlPath + name;

                while (!Caching.ready) { 
                        yield return 0;
                }

                WWW www = WWW.LoadFromCacheOrDownload(address, version);
                float timeout = Time.realtimeSinceStartup;
                float progress = 0;
                while (!www.isDone && www.error == null) {
                        if(progress < www.progress) {
                                progress = www.progress;
                                timeout = Time.realtimeSinceStartup;
                        } else {
                                if((Time.realtimeSinceStartup - timeout) >= NetworkSetting.Instance.timeout && NetworkSetting.Instance.timeout > 0f) {
                                        break;
                                }
                        }
                        yield return 0;
                }
                if (www.isDone && www.error == null) {
                        m_AssetBundle = www.assetBundle;
                } else {
                        CMNDebug.Log("Error "+www.error);
                }
                www.Dispose();
        }

        /// <summary>
        /// Fetches raw bytes from a full address, not prefixed with m_UrlPath. A null or empty
        /// address, an error or a stall all end without calling callback.
        /// </summary>
        public IEnumerator DownloadBytes(string address, Action<byte[]> callback)
        {
                if (!string.IsNullOrEmpty(address)) {
                        WWW www = new WWW(address);
                        float timeout = Time.realtimeSinceStartup;
                        float progress = 0;
                        while (!www.isDone && www.error == null) {
                                if(progress < www.progress) {
                                        progress = www.progress;
                                        timeout = Time.realtimeSinceStartup;
                                } else {
                                        if((Time.realtimeSinceStartup - timeout) >= NetworkSetting.Instance.timeout && NetworkSetting.Instance.timeout > 0f) {
                                                break;
                                        }
                                }
                                yield return 0;
                        }
                        if (www.isDone && www.error == null) {
                                if (callback != null) {
                                        callback(www.bytes);
                                }
                        } else {
                                CMNDebug.Log("Error "+www.error);
                        }
                        www.Dispose();
                }
        }
}
