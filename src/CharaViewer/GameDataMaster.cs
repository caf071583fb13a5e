namespace CharaViewer
{
    //============================================================
    // class

    /// <summary>
    /// 【管理資材用】ユニット一覧レスポンスデータ
    /// </summary>
    [System.Serializable]
    public class ResponseData_DebugUnitGetUnitMaster : ResponseData_Base
    {
        /// <summary>
        /// ユニットマスター一覧
        /// </summary>
        public UnitMaster[]       unit_list;
    }

    /// <summary>
    /// 【管理資材用】ユニットマスター
    /// </summary>
    [System.Serializable]
    public class UnitMaster
    {
        /// <summary>
        /// アイテムID
        /// </summary>
        public int       item_id;

        /// <summary>
        /// ユニット名
        /// </summary>
        public string   name;

        /// <summary>
        /// ユニット名（短か）
        /// </summary>
        public string   short_name;

        /// <summary>
        /// リソース名
        /// </summary>
        public string   resource;

        /// <summary>
        /// モデルリソース名
        /// </summary>
        public string   model_resource;

        /// <summary>
        /// モデルサイズ
        /// </summary>
        public int      model_size;

        /// <summary>
        /// 音声リソース名
        /// </summary>
        public string   voice_resource;

        /// <summary>
        /// 音声番号
        /// </summary>
        public int      voice_type;
    }
}
