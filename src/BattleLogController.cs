/*
 * Shows a scrollable list of past battle records. SetData sets the window caption, stores the
 * records and the click callback, and then CreateList wraps each record with that callback into a
 * BattleLogItem.Data row and hands the array to the adapter. An empty-state object is shown when
 * the input is null or holds no records.
 */
using UnityEngine;
using Cosmicball;
using ElveVia;
public class BattleLogController : AppWindowBase
{
    [SerializeField, DisplayName("ListItemAdapter")]
    private ListItemAdapter m_Adapter;

    [SerializeField, DisplayName("未表示時オブジェクト")]
    private GameObject m_ObjEmpty;
    
    // 対戦履歴情報
    private Cosmicball.BattleLogData[] m_BattleLog = null;

    private System.Action<Cosmicball.BattleLogData> m_FuncClick;

    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {

    }

    public void SetData(Cosmicball.BattleLogData[] _data, System.Action<Cosmicball.BattleLogData> _func)
    {
        SettingWidget(TextData.GetText("Caption", 400504),string.Empty);

        // On null input, the stored records and callback are left as they were and the list is not
        // rebuilt.
        if (_data == null)
        {
            m_ObjEmpty.SafeActive(true);
            return;
        }

        m_BattleLog = _data;
        m_FuncClick = _func;
        
        // リストのクリア&生成
        CreateList(false);
    }


    // リストのクリア&生成
    private void CreateList(bool clear = false)
    {
        if (m_Adapter != null)
        {
            if (clear == true)
            {
                m_Adapter.Clear();
            }

            // A zero-length array also falls through to the empty-state branch below.
            int m_Max = (m_BattleLog != null) ? m_BattleLog.Length : 0;
            if (m_Max > 0)
            {
                m_ObjEmpty.SafeActive(false);
                    
                BattleLogItem.Data[] listItem = new BattleLogItem.Data[m_Max];
                for (int i = 0; i < m_Max;i++)
                {
                    listItem[i].data = m_BattleLog[i];
                    listItem[i].funcClick = m_FuncClick;
                }
                    
                m_Adapter.Create<BattleLogItem.Data>(listItem);
            }
            // データがない
            else
            {
                m_ObjEmpty.SafeActive(true);
            }
        }
    }
}
