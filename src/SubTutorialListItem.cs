/*
 * Shows one tutorial page image in a paged list and scrolls to the next page when the page is
 * tapped.
 */
using UnityEngine;
using ElveVia;

/// <summary>
/// サブチュートリアルの1ページ(説明画像1枚).
/// </summary>
public class SubTutorialListItem : ListItemGeneric<SubTutorialListItem.Data>
{
	/// <summary>
	/// リストのデータ
	/// </summary>
	public struct Data
	{
		public Texture2D texture;			// ページの画像
		public ListItemAdapter listAdapter;	// ページ送りに使うリスト
	}

	[SerializeField, DisplayName("説明画像")]
	private UITexture m_Texture = null;

	protected override void OnItemShow(int index, Data item)
	{
		if (m_Texture != null)
		{
			m_Texture.mainTexture = item.texture;
		}
	}

	protected override void OnItemHide(int index, Data item)
	{
	}

	protected override void OnItemRelease(int index, Data item)
	{
		// 画像の参照を外しておく.
		if (m_Texture != null)
		{
			m_Texture.mainTexture = null;
		}
	}

	/// <summary>
	/// ページを押したら次のページへ送る. 最後のページでは何もしない.
	/// </summary>
	public void OnClickItem()
	{
		ListItemAdapter adapter = ItemData.listAdapter;
		// Without an adapter the item has no list to page through.
		if (adapter == null)
		{
			return;
		}
		// With 4 pages, taps on pages 0 to 2 scroll forward and a tap on page 3 does nothing.
		if (adapter.PageIndex < adapter.PageCount - 1)
		{
			adapter.SmoothScrollByPage(adapter.PageIndex + 1);
		}
	}
}
