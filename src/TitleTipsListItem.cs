/*
 * List row that shows one tip texture and forwards clicks to the callback supplied with its data.
 */
using UnityEngine;

public class TitleTipsListItem : ListItemGeneric<TitleTipsListItem.Data> {

    public struct Data
    {
        public int selectNumber;
        public bool selected;
        public Texture texture;
        public System.Action clickFunc;
    }


    [SerializeField][DisplayName("Tipsテクスチャ")]
    private UITexture m_TexTips;

    private System.Action m_FuncClickItem;

    public int m_Index;

    /// <summary>
    /// Runs when the row is bound to an item. It replaces the stored callback, so a reused row
    /// invokes only its current item's action.
    /// </summary>
    protected override void OnItemShow(int index, Data item)
    {
        this.m_Index = index;
        m_TexTips.mainTexture = item.texture;
        m_FuncClickItem = item.clickFunc;
    }

    protected override void OnItemHide(int index, Data item)
    {
    }

    protected override void OnItemRelease(int index, Data item)
    {
    }

    public void OnClickItem()
    {
        if (m_FuncClickItem != null)
        {
            m_FuncClickItem();
        }
    }
}
