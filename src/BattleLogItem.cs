/*
 * One row of the battle-record list. OnItemShow receives the row's index and Data from the
 * adapter, keeps the record and the click callback, and fills the labels, the room-type markers
 * and the win/loss markers. OnClickItem then forwards the stored record to that callback.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;

public class BattleLogItem : ListItemGeneric<BattleLogItem.Data>
{
    [DisplayName("対戦チーム名")]
    [SerializeField]
    private CMNUILabel m_LabelTeamName;

    [SerializeField, DisplayName("対戦日時")]
    private CMNUILabel m_LabelDate;

    [SerializeField, DisplayName("ルームタイプ")]
    private CMNUILabel m_LabelRoom;

    [SerializeField, DisplayName("ルームタイプ(フリー)")]
    private GameObject m_ObjRoomFree;

    [SerializeField, DisplayName("ルームタイプ(レーティング)")]
    private GameObject m_ObjRoomRating;

    [SerializeField, DisplayName("敗北オブジェクト")]
    private GameObject m_ObjLose;

    [SerializeField, DisplayName("勝利オブジェクト")]
    private GameObject m_ObjWin;

    /// <summary>
    /// Index given by the adapter on show; SelectedItem uses it to mark this row and to clear the
    /// selection on every other row.
    /// </summary>
    public int m_Index = 0;

    private Cosmicball.BattleLogData m_BattleLog = null;

    private System.Action<Cosmicball.BattleLogData> m_FuncClick = null;
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {

    }

    protected override void OnItemShow(int index,BattleLogItem.Data item)
    {
        m_Index = index;

        m_FuncClick = item.funcClick;

        // 実データの取り出し
        m_BattleLog = item.data;

        m_LabelTeamName.SafeText(m_BattleLog.op_user_name);
        m_LabelDate.SafeText(CMNUtil.StrFormat(TextData.GetText("Colosseum", 40600),m_BattleLog.Date));
        // room_type 2, 3 and 4 each pick a text and a marker combination; any other value hides
        // the room label's object without changing the two markers.
        switch (m_BattleLog.room_type)
        {
            case 2:
                m_LabelRoom.SafeText(TextData.GetText("Colosseum", 40602));
                m_ObjRoomRating.SafeActive(true);
                m_ObjRoomFree.SafeActive(false);
                break;
            case 3:
                m_LabelRoom.SafeText(TextData.GetText("Colosseum", 40601));
                m_ObjRoomFree.SafeActive(true);
                m_ObjRoomRating.SafeActive(false);
                break;
            case 4:
                m_LabelRoom.SafeText(TextData.GetText("Colosseum", 40603));
                m_ObjRoomFree.SafeActive(false);
                m_ObjRoomRating.SafeActive(false);
                break;
            default:
                m_LabelRoom.gameObject.SafeActive(false);
                break;
        }
        
        // 勝ち負けのセット
        if(m_BattleLog.result == 1)
        {
            // A result of 1 is a win; every other value, including 0, shows the loss marker.
            m_ObjWin.SafeActive(true);
            m_ObjLose.SafeActive(false);
        }
        else
        {
            m_ObjWin.SafeActive(false);
            m_ObjLose.SafeActive(true);
        }
    }

    protected override void OnItemHide(int index,BattleLogItem.Data item)
    {
    }

    protected override void OnItemRelease(int index,BattleLogItem.Data item)
    {
        // 特に無し
    }

    private void SelectedItem(bool selected)
    {
        for (int i = 0, iMax = parentAdapter.ItemCount; i < iMax; i++)
        {
            // Row data is a struct, so each row is copied, its selected flag set, and written back
            // so the adapter sees the change.
            BattleLogItem.Data item = (BattleLogItem.Data)parentAdapter[i];
            if (i == m_Index)
            {
                item.selected = selected;
            }
            else
            {
                item.selected = false;
            }
            parentAdapter[i] = item;
        }
    }


    // ------------------------------------------------------------
    //  ボタン処理
    // ------------------------------------------------------------

    // アイテムクリック
    public void OnClickItem()
    {
        if (m_FuncClick != null)
        {
            // Passes the record stored by the most recent OnItemShow, so the click refers to the
            // data currently displayed.
            m_FuncClick(m_BattleLog);
        }
    }
    

    // 要素情報用データ構造体
    public struct Data
    {
        /// <summary>
        /// data is the record to display and funcClick is the handler invoked on click; selected is
        /// written only by SelectedItem.
        /// </summary>
        public Cosmicball.BattleLogData data;
        public bool selected;	// 選択状態

        public System.Action<Cosmicball.BattleLogData> funcClick;

    }
}
