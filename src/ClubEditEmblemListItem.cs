/*
 * A single emblem row in the emblem list, plus the comparer that orders the rows. The adapter
 * calls OnItemShow with a Data entry. The row then stores that entry's click callback and draws
 * the emblem in a reward gadget, and a click reports the entry's array index. Compare reads the
 * shared sort settings from RuntimeData.
 */
using System;
using Cosmicball;
using ElveVia;
using UnityEngine;

public class ClubEditEmblemListItem : ListItemGeneric<ClubEditEmblemListItem.Data>
{
    /// <summary>[UI] レアリティ表示</summary>
    [DisplayName("Rewardガジェット")]
    [SerializeField]
    private RewardGadget m_RewardGadget = null;


    /// <summary>[メンバ] クリック時のデリゲート</summary>
    private Action<int>         m_FuncClickItem = null;

    /// <summary>アイテム情報</summary>
    public struct Data
    {
        /// <summary>インデックス</summary>
        public int index;
        /// <summary>称号情報</summary>
        public EmblemData data;
        /// <summary>ボタンを押したときの関数</summary>
        public Action<int>  onClickFunction;
    }

    /// <summary>
    /// ListItemGeneric.OnItemShowのオーバーライド.アイテムが表示されるタイミングのAdapterから呼ばれる処理
    /// </summary>
    protected override void OnItemShow(int index, ClubEditEmblemListItem.Data item)
    {
         // The callback is taken from each shown entry because rows are reused for different
         // entries.
         m_FuncClickItem = item.onClickFunction;

         m_RewardGadget.SetData(item.data, RewardGadget.ViewContent.Level, true);
    }

    /// <summary>
    /// ListItemGeneric.OnItemHideのオーバーライド.アイテムが隠れるタイミングのAdapterから呼ばれる処理
    /// </summary>
    protected override void OnItemHide(int index, ClubEditEmblemListItem.Data item)
    {
    }

    /// <summary>
    /// ListItemGeneric.OnItemReleaseのオーバーライド.表示プールから消えるタイミングのAdapterから呼ばれる処理
    /// </summary>
    protected override void OnItemRelease(int index, ClubEditEmblemListItem.Data item)
    {

    }

	/// <summary>
	/// アイテムがクリックされた時に呼ばれるイベント. ※UIButtonで登録
	/// </summary>
	public void OnClickItem()
	{
        if (m_FuncClickItem != null)
        {
            // Clicks on an entry without emblem data are ignored.
            if (ItemData.data != null)
            {
                m_FuncClickItem(ItemData.index);
            }
        }
	}

	public static int Compare(ClubEditEmblemListItem.Data x, ClubEditEmblemListItem.Data y)
	{
        int xParam = 0;
        int yParam = 0;

		// Entries without data go to the back.
		if (x.data == null || y.data == null) {
			// Entries without data are placed last whatever the order setting is. Two such entries
			// compare equal.
			if (x.data == y.data) return 0;
			return (x.data == null) ? 1 : -1;
		}

		EmblemData xItem = x.data;
		EmblemData yItem = y.data;

		// ソート順
		bool order = RuntimeData.EmblemOrder;

        switch (RuntimeData.EmblemSort)
		{
            // The Complete_Upper sort uses item_id as its key. Any other sort value uses
            // emblem_id.
            case (int)CmnSortController.EMblemSortUioc.Complete_Upper:
                {
                    xParam = (int)(xItem.item_id);
                    yParam = (int)(yItem.item_id);
                    break;
                }

            default:
                {
                    xParam = (int)(xItem.emblem_id);
                    yParam = (int)(yItem.emblem_id);
                    break;
                }
        }

        // 条件値が同じならデフォルト優先順位で比較
        if (xParam == yParam)
        {
            // Ties are broken by item_id, then by emblem_id.
            xParam = (int)(xItem.item_id);
            yParam = (int)(yItem.item_id);

            if (xParam == yParam)
            {
                xParam = (int)(xItem.emblem_id);
                yParam = (int)(yItem.emblem_id);
            }
        }

        // Order true sorts ascending, false sorts descending. Example: ascending with emblem_id 3
        // against 5 gives −1, and descending gives 1.
        if (order)
        {
            if (xParam < yParam)
                return -1;
            if (xParam > yParam)
                return 1;
        }
        else
        {
            if (xParam < yParam)
                return 1;
            if (xParam > yParam)
                return -1;
        }

		// Equal on every key, so the entries count as equal.
		return 0;
	}
}
