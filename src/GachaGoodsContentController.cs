/*
 * Fills a list adapter with one entry per unit in the gacha's available_unit. Each entry pairs the
 * unit with the establishment value at the same index and keeps a reference to the gacha data. The
 * adapter is cleared first so repeated calls replace the list, and nothing is added when there are
 * no units.
 */
using Cosmicball;
using UnityEngine;

/// <summary>
/// ガチャ詳細ダイアログ.
/// </summary>
public class GachaGoodsContentController : AppWindowBase
{
    /// <summary>
    /// リストアイテムアダプター.
    /// </summary>
    [DisplayName("ListItemAdapter")]
    [SerializeField]
    private ListItemAdapter m_Adapter;

    /// <summary>
    /// 表示用データのセット.
    /// </summary>
    /// <param name="_data">ガチャデータ.</param>
    public void SetData(GachaData _data)
    {
        // アダプターが設定されていた場合
        if (m_Adapter != null)
        {
            // 初期化
            m_Adapter.Clear();

            int num = _data.available_unit.unit.Length;
            if (num > 0)
            {
                // ガチャ在庫の数分必要なデータを代入してセット.
                GachaGoodsContentItem.Data[] dataArr = new GachaGoodsContentItem.Data[num];
                for (int i = 0; i < num; ++i)
                {
                    GachaGoodsContentItem.Data d;
                    d.gachaDara = _data;
                    d.unit_data = _data.available_unit.unit[i];
                    // establishment is read by the same index as unit, so it needs at least as
                    // many entries.
                    d.establishment = _data.available_unit.establishment[i];
                    dataArr[i] = d;
                }
                m_Adapter.Create<GachaGoodsContentItem.Data>(dataArr);
            }
        }
    }
   
}
