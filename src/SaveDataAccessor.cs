/*
 * Keeps one save object per Type in memory and moves it to and from JSON files under the storage
 * path. SaveDataSetting decides which types are registered, their filenames, the subfolder, and
 * whether a type is encrypted with its password. Load leaves an object in memory, falling back to
 * a fresh Initialize'd instance, and then calls Restoration. The All methods apply the per-type
 * operations across SaveDataSetting.GetDataType and skip null entries.
 */
using System;
using System.IO;
using System.Collections.Generic;
using LitJson;

public class SaveDataAccessor {

        /// <summary>
        /// Kept for the app's lifetime; a type is added here by SetData or Load and removed by
        /// Delete.
        /// </summary>
        private static Dictionary<Type, SaveDataBase> savedata = new Dictionary<Type, SaveDataBase>();

        public static SaveDataBase GetData(Type type)
        {
            if (savedata.ContainsKey(type)) {
               return savedata[type];
            }
            return null;
        }

        public static string GetJson(Type type)
        {
            if (savedata.ContainsKey(type)) {
               return JsonMapper.ToJson(savedata[type]);
            }
            return null;
        }

        public static bool SetData(Type type, SaveDataBase data)
        {
            // A null object is refused and the stored one is kept.
            if (data != null) {
                savedata[type] = data; 
                return true; 
            }
            return false; 
        }

        public static bool SetData(Type type, string json)
        {
            if (json != null) {
                // LitJson builds an instance of the given type from the JSON; a null string is
                // refused.
                savedata[type] = (SaveDataBase)JsonMapper.ToObject(json, type); 
                return true; 
            }
            return false; 
        }

        public static string GetDirectory()
        {

            // An empty subfolder setting puts files straight into the storage path.
            if (!string.IsNullOrEmpty(SaveDataSetting.Directory)) {
                return Path.Combine(FileAccessor.StoragePath, SaveDataSetting.Directory);
            }
            return FileAccessor.StoragePath;
        }

        public static string GetFilename(Type type)
        {
            return Path.Combine(SaveDataAccessor.GetDirectory(), SaveDataSetting.GetFilename(type.Name));
        }

        public static bool Exists(Type type)
        {
            return File.Exists(SaveDataAccessor.GetFilename(type));
        }

        // データ削除
        public static bool Delete(Type type)
        {
            // Unregistered types are left alone and report false.
            if (!SaveDataSetting.Exist(type.Name)) {
                return false;
            }

            bool flag;
            try {
                // Reports true even when no file existed; only an exception gives false.
                FileAccessor.Delete(SaveDataAccessor.GetFilename(type));

                if (savedata.ContainsKey(type)) {
                    savedata.Remove(type);
                }

                flag = true;
            } catch {
                flag = false;
            }
            return flag;
        }

        // データ保存
        public static void Save(Type type)
        {
            if (!SaveDataSetting.Exist(type.Name)) {
                return;
            }

            // Encryption needs both a non-empty password and the per-type flag; Load uses the same
            // test to decide whether to decrypt.
            if (string.IsNullOrEmpty(SaveDataSetting.Password)) {
                FileAccessor.SaveString(GetFilename(type), GetJson(type));
            } else {
                if (SaveDataSetting.Encryption(type.Name)) {
                    FileAccessor.SaveString(GetFilename(type), Crypt.Encrypt(GetJson(type), SaveDataSetting.Password));
                } else {
                    FileAccessor.SaveString(GetFilename(type), GetJson(type));
                }
            }
        }

        // データ読み込み
        public static bool Load(Type type)
        {
            if (!SaveDataSetting.Exist(type.Name)) {
                return false;
            }

            bool isLoaded = false;
            try {
                string json = FileAccessor.LoadString(GetFilename(type));
                if (json != null) {
                    if (!string.IsNullOrEmpty(SaveDataSetting.Password) && SaveDataSetting.Encryption(type.Name)) {
                        json = Crypt.Decrypt(json, SaveDataSetting.Password);
                    }
                    if (SetData(type, json)) {
                        isLoaded = true;
                    }
                }
            } catch (Exception ex) {
                CMNDebug.Log("Error "+ex.Message); 
            }

            // Loadに失敗した時の処理
            if (!isLoaded || savedata[type] == null) {
                savedata[type] = Activator.CreateInstance(type) as SaveDataBase;
                savedata[type].Initialize();
            }

            // 復元処理を呼ぶ
            savedata[type].Restoration();

            // False means defaults were used.
            return isLoaded;
        }

        // データ全削除
        public static void Clear()
        {
            // Types that were in memory are reloaded after deletion, so they come back as fresh
            // default instances; other types only lose their file.
            Type[] types = SaveDataSetting.GetDataType();
            for (int i = 0; i < types.Length; i++) {
                if (types[i] == null) continue;
                bool isLoaded = savedata.ContainsKey(types[i]);
                Delete(types[i]);
                if (isLoaded) {
                    Load(types[i]);
                }
            }
        }

        // データ保存
        public static void SaveAll()
        {
            Type[] types = SaveDataSetting.GetDataType();
            for (int i = 0; i < types.Length; i++) {
                if (types[i] == null) continue;
                Save(types[i]);
            }
        }

        // データ読み込み
        public static void LoadAll()
        {
            Type[] types = SaveDataSetting.GetDataType();
            for (int i = 0; i < types.Length; i++) {
                if (types[i] == null) continue;
                Load(types[i]);
            }
        }

        // データ削除
        public static void DeleteAll()
        {
            Type[] types = SaveDataSetting.GetDataType();
            for (int i = 0; i < types.Length; i++) {
                if (types[i] == null) continue;
                Delete(types[i]);
            }
        }
}
