/// <summary>
/// Typed wrapper over SaveDataAccessor keyed by typeof(T), so each T shares the same in-memory
/// object and file as the non-generic calls. IsLoaded is true once an instance is held in memory;
/// the Data setter ignores null, and the DataJson setter parses JSON into a new T.
/// </summary>
public class SaveDataAccessor<T> where T : SaveDataBase, new()
{
        public static bool IsLoaded { get { return SaveDataAccessor.GetData(typeof(T)) != null; } }

        public static T Data { 
                get {
                        return SaveDataAccessor.GetData(typeof(T)) as T;
                }
                set {
                        SaveDataAccessor.SetData(typeof(T), value);
                }
        }

        public static string DataJson { 
                get {
                        return SaveDataAccessor.GetJson(typeof(T));
                }
                set {
                        SaveDataAccessor.SetData(typeof(T), value);
                }
        }

        // データ削除
        public static bool Delete()
        {
            return SaveDataAccessor.Delete(typeof(T));
        }

        // データ保存
        public static void Save()
        {
            SaveDataAccessor.Save(typeof(T));
        }

        // データ読み込み
        public static bool Load()
        {
            return SaveDataAccessor.Load(typeof(T));
        }
}
