/*
 * Wraps the app's file storage: lazily cached Unity storage paths, helpers that read and write
 * UTF-16 text and raw bytes and create missing folders on write, and bulk wipes of the cache and
 * save areas. The loaders return null for absent files instead of throwing. DownloadFile loads
 * through CMNResources and keeps the bytes in a static field that GetDataBytes reads after the
 * coroutine finishes.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElveVia;

public class FileAccessor
{
    /// <summary>
    /// Filled from Unity on first read and reused afterwards, like cachePath.
    /// </summary>
    private static string storagePath = null;
    public static string StoragePath
    {
        get {
            if (storagePath == null) {
                storagePath = Application.persistentDataPath;
            }
            return storagePath;
        }
    }

    private static string cachePath;
    public static string CachePath
    {
        get {
            if (cachePath == null) {
                cachePath = Application.temporaryCachePath;
            }
            return cachePath;
        }
    }

    public static string StreamingAssetsPath
    {
        get {
            return Application.streamingAssetsPath;
        }
    }

    public static void SaveString(string filename, string text)
    {
        string path = Path.GetDirectoryName(filename);
        if (!Directory.Exists(path)) {
            Directory.CreateDirectory(path);
        }

        // Encoding.Unicode is UTF-16 little-endian; LoadString reads with the same encoding.
        File.WriteAllText(filename, text, Encoding.Unicode);
    }

    public static void SaveBytes(string filename, byte[] bytes)
    {
        string path = Path.GetDirectoryName(filename);
        if (!Directory.Exists(path)) {
            Directory.CreateDirectory(path);
        }

        File.WriteAllBytes(filename, bytes);
    }

    public static bool IsFileExists(string filename)
    {
        return File.Exists(filename);
    }

    public static string LoadString(string filename)
    {
        if (!File.Exists(filename)) {
            return null;
        }
        return File.ReadAllText(filename, Encoding.Unicode);
    }

    public static byte[] LoadBytes(string filename)
    {
        if (!File.Exists(filename)) {
            return null;
        }
        return File.ReadAllBytes(filename);
    }

    /// <summary>
    /// Returns false when there is no file, and true after deleting one.
    /// </summary>
    public static bool Delete(string filename)
    {
        if (File.Exists(filename)) {
            File.Delete(filename);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears Unity's bundle cache, then removes every top-level file and folder under the
    /// temporary cache path; a failure on one item is logged and the rest continue.
    /// </summary>
    public static void DeleteCacheAll()
    {
        Caching.CleanCache();

        if (Directory.Exists(CachePath)) {
            // ファイル削除
            foreach(string file in Directory.GetFiles(CachePath, "*", SearchOption.TopDirectoryOnly)) {
                try {
                    File.Delete(file);
                } catch(Exception ex) {
                    CMNDebug.Log(ex.Message);
                }
            }

            // ディレクトリ削除
            foreach(string dir in Directory.GetDirectories(CachePath, "*", SearchOption.TopDirectoryOnly)) {
                try {
                    Directory.Delete(dir, true);
                } catch(Exception ex) {
                    CMNDebug.Log(ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// Resets all saved state: PlayerPrefs, the registered save data in memory and on disk, then
    /// everything under the persistent data path.
    /// </summary>
    public static void DeleteSaveAll()
    {
        PlayerPrefs.DeleteAll();
        SaveDataAccessor.DeleteAll();

        if (Directory.Exists(StoragePath)) {
            // ファイル削除
            foreach(string file in Directory.GetFiles(StoragePath, "*", SearchOption.TopDirectoryOnly)) {
                try {
                    File.Delete(file);
                } catch(Exception ex) {
                    CMNDebug.Log(ex.Message);
                }
            }

            // ディレクトリ削除
            foreach(string dir in Directory.GetDirectories(StoragePath, "*", SearchOption.TopDirectoryOnly)) {
                try {
                    Directory.Delete(dir, true);
                } catch(Exception ex) {
                    CMNDebug.Log(ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// Shared by every DownloadFile call, so a later call replaces the bytes of an earlier one.
    /// </summary>
    private static byte[] m_DataBytes = null;
    public static IEnumerator DownloadFile(MonoBehaviour beh, string fileName, string types, int version = 0)
    {
        m_DataBytes = null;

        CMNResources.ResetData();
        m_DataBytes = null;
        // The resource is requested as a TextAsset, and the callback stores its bytes.
        yield return beh.StartCoroutine(CMNResources.yieldLoad(beh, fileName, typeof(TextAsset), 
                                                               delegate(CMNResources.ReadData rd) {
                                                                       m_DataBytes = rd.bytes;
                                                               }
                                            ));
    }

    public static byte[] GetDataBytes()
    {
        return m_DataBytes;
    }

}
