/*
 * Shows or hides two scroll arrow buttons to match the position of a ListItemAdapter list, and
 * turns their clicks into smooth page scrolls. Awake subscribes to the adapter's created, page and
 * index events. Start swaps in the LinkPrefab-spawned child buttons, and every later event re-runs
 * ChangeButton to recompute visibility. The EType setting swaps which arrow moves forward.
 * m_LocalPageIndex remembers the page last requested, so a click made while the adapter is
 * elsewhere re-snaps to the current page.
 */
using UnityEngine;
using ElveVia;

public class ScrollButton : CMNBehaviour {

	public enum EType
    {
		[DisplayName( "左ボタンで左スクロール" )]eTouch,
        [DisplayName( "左ボタンで右スクロール" )]eButton,
	}

	public ListItemAdapter m_Adapter;
	// ボタン1
	public GameObject m_ObjButtonLeft;
	// ボタン2
	public GameObject m_ObjButtonRight;
	[DisplayName( "スクロールタイプ" )] public EType m_Type;
	/// <summary>
	/// Target page of the last arrow click. It starts at 0, so if the adapter opens on page 2, the
	/// first click only re-snaps to page 2.
	/// </summary>
	private int m_LocalPageIndex;
	// ボタン1の名前
	private string m_ButtonLeftName;
	// ボタン2の名前
	private string m_ButtonRightName;

	private void Awake()
	{
		// Events are only subscribed and button names only recorded when an adapter is assigned;
		// OnDestroy unsubscribes under the same check.
		if( m_Adapter != null )
		{
			m_Adapter.OnCreated += OnCreated;
			m_Adapter.OnPageChanged += OnPageChanged;
			m_Adapter.OnIndexChanged += OnIndexChanged;

			m_ObjButtonLeft.SafeActive( false );
			m_ObjButtonRight.SafeActive( false );
			
            // A button carrying LinkPrefab is only a placeholder: its prefab name is kept so Start
            // can find the spawned child object of that name.
            LinkPrefab param = m_ObjButtonLeft.GetComponent<LinkPrefab>();
            if( null != param ) {
                m_ButtonLeftName = param.GetPrefabName();
                m_ObjButtonLeft.SafeActive( true );
            }

            param = m_ObjButtonRight.GetComponent<LinkPrefab>();
            if( null != param ) {
                m_ButtonRightName = param.GetPrefabName();
                m_ObjButtonRight.SafeActive( true );
            }
		}
	}

	private void Start()
	{
		// LinkPrefabのボタン1を取得
		if (!string.IsNullOrEmpty(m_ButtonLeftName))
		{
			// The found child replaces the placeholder reference and is hidden until the adapter's
			// state decides whether it may show.
			Transform transObj = transform.FindChild(m_ButtonLeftName);
			if (null != transObj)
				m_ObjButtonLeft = transObj.gameObject;
			if (null != m_ObjButtonLeft)
				m_ObjButtonLeft.SafeActive(false);
		}
		
		// LinkPrefabのボタン2を取得
		if (!string.IsNullOrEmpty(m_ButtonRightName))
		{
			Transform transObj = transform.FindChild(m_ButtonRightName);
			if (null != transObj)
				m_ObjButtonRight = transObj.gameObject;
			if (null != m_ObjButtonRight)
				m_ObjButtonRight.SafeActive(false);
		}
		
		// When the adapter already has items before Start, its created event may have fired early,
		// so OnCreated is called here to sync the buttons.
		if ((null != m_Adapter) && (0 < m_Adapter.ItemCount))
		{
			OnCreated();
		}
	}

	private void OnDestroy()
	{
		if( m_Adapter != null ) {
			m_Adapter.OnCreated -= OnCreated;
			m_Adapter.OnPageChanged -= OnPageChanged;
			m_Adapter.OnIndexChanged -= OnIndexChanged;
		}
	}

	/**
		ボタンを変更
	 */
	void ChangeButton()
	{
		// Loop lists can always scroll, so visibility is only recomputed when not looping;
		// OnCreated handles the loop case.
		if( !m_Adapter.IsLoop )
		{
			// 右
			bool bCanScrollRight = m_Adapter.LineIndex < ( m_Adapter.LineCount - m_Adapter.LinePerPage );
			// 左
			bool bCanScrollLeft = m_Adapter.LineIndex > 0;
            

            // 右
			bool bCanScrollRight2 = m_Adapter.PageIndex < (m_Adapter.PageCount - 1);
			// 左
			bool bCanScrollLeft2 = m_Adapter.PageIndex > 0;

			// Example: LineCount 10, LinePerPage 4, LineIndex 6 gives right false (6 < 6 fails)
			// and left true; PageCount 3 at PageIndex 0 gives page right true and page left false.
			if( m_Adapter.PageCount <= 1 ) {
				bCanScrollRight2 = false;
				bCanScrollLeft2 = false;
			}

			//全部 1ページだと分かんないので
			if (m_Adapter.LineCount <= 1) {
				bCanScrollRight = false;
				bCanScrollLeft = false;
			}

			// IsPageFit picks the page-based flags, otherwise the line-based ones. In eTouch the
			// left button shows when forward scrolling is possible, matching
			// OnClickButtonArrowLeft moving to the next page.
			if( m_Type == EType.eTouch ) {
				// 左右を逆転
				if( m_Adapter.IsPageFit ) {
					m_ObjButtonLeft.SafeActive( bCanScrollRight2 );
					m_ObjButtonRight.SafeActive( bCanScrollLeft2 );
				} else {
					m_ObjButtonLeft.SafeActive( bCanScrollRight );
					m_ObjButtonRight.SafeActive( bCanScrollLeft );
				}
			}
			else {

				if( m_Adapter.IsPageFit ) {
					m_ObjButtonRight.SafeActive( bCanScrollRight2 );
					m_ObjButtonLeft.SafeActive( bCanScrollLeft2 );
				} else {
					// This branch passes the flags directly, like the other three.
					m_ObjButtonLeft.SafeActive( bCanScrollLeft );
					m_ObjButtonRight.SafeActive( bCanScrollRight );
				}
			}

		}
	}

	// きりかえスクロール関連

	/** Button Click
		通常 次を見せたい
	 */
	public void OnClickButtonArrowLeft()
	{
		if( m_Adapter != null ) {

			int iLocalPageIndex;
			// eTouch moves forward (PageIndex + 1, capped at PageCount - 1), eButton moves back
			// (PageIndex - 1, floored at 0).
			if( m_Type == EType.eTouch ) {
				iLocalPageIndex = m_Adapter.PageIndex + 1;
				if( iLocalPageIndex >= m_Adapter.PageCount ) {
					iLocalPageIndex = m_Adapter.PageCount - 1;
				}
			} else {
				iLocalPageIndex = m_Adapter.PageIndex - 1;
				if( iLocalPageIndex < 0 ) {
					iLocalPageIndex = 0;
				}
			}

			// 何らかの理由でスクロール中にずれた場合はスクロール前に戻す
			if( m_LocalPageIndex != m_Adapter.PageIndex ) {
				// Example: at page 0, a click targets 1 and stores 1. A second click before the
				// adapter reaches page 1 sees 1 != 0 and targets page 0 again.
				iLocalPageIndex = m_Adapter.PageIndex;
			} 

			m_LocalPageIndex = iLocalPageIndex;
			m_Adapter.SmoothScrollByPage( iLocalPageIndex );
		}
	}

	/** Button Click
		通常 前を見せたい
	 */
	public void OnClickButtonArrowRight()
	{
		if( m_Adapter != null ) {

			int iLocalPageIndex;
			// Mirror of OnClickButtonArrowLeft: eTouch moves back here and eButton moves forward,
			// with the same clamping and re-snap rule.
			if( m_Type == EType.eTouch ) {
				iLocalPageIndex = m_Adapter.PageIndex - 1;
				if( iLocalPageIndex < 0 ) {
					iLocalPageIndex = 0;
				}
			} else {
				iLocalPageIndex = m_Adapter.PageIndex + 1;
				if( iLocalPageIndex >= m_Adapter.PageCount ) {
					iLocalPageIndex = m_Adapter.PageCount - 1;
				}
			}

			// 何らかの理由でスクロール中にずれた場合はスクロール前に戻す
			if( m_LocalPageIndex != m_Adapter.PageIndex ) {
				iLocalPageIndex = m_Adapter.PageIndex;
			} 

			m_LocalPageIndex = iLocalPageIndex;
			m_Adapter.SmoothScrollByPage( iLocalPageIndex );
		}
	}

	private void OnCreated() {
		if( m_Adapter.IsLoop ) {
			// In loop mode both arrows show only with more than one page; with one page they stay
			// as Awake and Start left them.
			if( 1 < m_Adapter.PageCount ) {
				m_ObjButtonLeft.SafeActive( true );
				m_ObjButtonRight.SafeActive( true );
			}
		}
		else {
			ChangeButton();
		}
	}

	private void OnPageChanged() {
		ChangeButton();
	}

	private void OnIndexChanged() {
		ChangeButton();
	}
}
