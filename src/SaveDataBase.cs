/// <summary>
/// Empty hooks: Initialize fills defaults after a failed load, and Restoration runs after every
/// load.
/// </summary>
public class SaveDataBase {

        // 初期値をセットする
        public virtual void Initialize()
        {
        }

        // 復元する処理
        public virtual void Restoration()
        {
        }
}
