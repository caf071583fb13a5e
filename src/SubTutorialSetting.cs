/*
 * Holds one list of texture names per sub tutorial type, indexed by that type's enum value.
 */
using UnityEngine;
using ElveVia;

public class SubTutorialSetting : CMNScriptableObject<SubTutorialSetting>
{
    /// <summary>
    /// チュートリアルで使用するテクスチャリスト
    /// </summary>
    [System.Serializable]
    public class SubTutorialConfig
    {
        [SerializeField, DisplayName("サブチュートリアルで表示するテクスチャ一覧")]
        public string[] textureList = null;
    }

    [SerializeField, DisplayName("サブチュートリアルの設定一覧")]
    public SubTutorialConfig[] dataList = null;
}
