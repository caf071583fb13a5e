/*
 * Drives the paging controls for a ListItemAdapter by listening to its created, index-changed and
 * page-changed events. In response it rebuilds one marker per page, formats page labels, and
 * enables or hides navigation buttons, whose clicks call back into the adapter's scroll methods.
 * OnEnable subscribes and OnDisable unsubscribes. If the adapter already holds items when this is
 * enabled, OnCreated runs at once. OnCreated ends in OnPageChanged, which calls OnIndexChanged, so
 * every rebuild also refreshes labels, buttons and marker state. m_CurrentMarkerIndex is shared by
 * OnCreated and OnPageChanged to track which marker to switch off next.
 */
using UnityEngine;
using System.Collections.Generic;
using ElveVia;

public class ListItemPager : CMNBehaviour
{
    [DisplayName("ListItemAdapter")]
    [SerializeField,DisallowNullOrEmpty]
    ListItemAdapter m_Adapter = null;
    
    [SerializeField]
	[DisplayName("ページ切替ボタン")]
	PagerButton[] m_PagerButtons = new PagerButton[0];
	
    [SerializeField]
    [DisplayName("ページ数を表示するラベル")]
    [Tooltip("ラベルテキストをstring.Format()に基づいて変更します\n{0} 現在ページ\n{1} 最大ページ\n\n{2} 現在ライン\n{3} 最大ライン\n{4}現在インデックス \n{5} 最大インデックス")]
	UILabel[] m_PageLabel = new UILabel[0];
	
    [DisplayName("マーカーの表示グリッド")]
	[SerializeField]
	[Tooltip("マーカーはページ数分だけ並ぶプレハブです。")]
	UIGrid m_MarkerGrid = null;
	
	[SerializeField]
    [DisplayName("マーカープレハブ")]
    GameObject	m_PageMarkerPrefab = null;
	
	/// <summary>
	/// Template texts, indexed like m_PageLabel. This stays null until the first OnEnable fills it
	/// and is not refreshed after that.
	/// </summary>
	string[]	m_OrignText = null;
	
	// 生成したマーカーオブジェクト
	private struct MarkerData
	{
	    public GameObject gameObject;
	    public IListItemPageMarker marker;
	}
	/// <summary>
	/// One entry per page, where the list index equals the page index; OnPageChanged indexes it
	/// directly with the adapter's PageIndex.
	/// </summary>
	List<MarkerData> m_CreatedMarker = new List<MarkerData>();
	
	// マーカーの有効状態操作に使用
	int m_CurrentMarkerIndex = 0;
    
	/// <summary>
	/// ボタンの状態変更方法
	/// </summary>
	public enum ButtonDisableType
	{
	    [DisplayName("Disable")]
	    Disable,
	    [DisplayName("非表示")]
		Invisible,
	}
	
	/// <summary>
	/// ボタンタイプ
	/// </summary>
	public enum PagerType
	{
		[DisplayName("前のライン")]
		PrevLine,
		[DisplayName("次のライン")]
		NextLine,
		
		[DisplayName("前のページ")]
		PrevPage,
		[DisplayName("次のページ")]
		NextPage,
		
		[DisplayName("最初のページ")]
		FirstPage,
		[DisplayName("最後のページ")]
		LastPage,
	}
	
	[System.Serializable]
	private struct PagerButton
	{
	    [DisplayName("ページ切替方法")]
        public PagerType pagerType;
        
	    [DisplayName("ボタン無効方法")]
	    public ButtonDisableType disableType;
	    
	    [DisplayName("UIButton参照")]
		public UIButton button;
	}


	void Start()
	{  
		if( null == m_Adapter )
		{
		    m_Adapter = GetComponent<ListItemAdapter>();
		}
	}
	
	void OnEnable()
	{
		// Repeated from Start because OnEnable runs before Start, and the subscriptions below need
		// the adapter.
		if( null == m_Adapter )
		{
		    m_Adapter = GetComponent<ListItemAdapter>();
		}
		
		//-------------------------------------------------
		// 初回は・ラベル初期値の保存
		//-------------------------------------------------
		if( null == m_OrignText )
		{
			m_OrignText = new string[ m_PageLabel.Length ];
			
			for( int i = 0, num = m_OrignText.Length; i < num; ++i )
			{
				m_OrignText[ i ] = m_PageLabel[ i ].text;
			}
		}
		
		//-------------------------------------------------
		// イベント初期化
		//-------------------------------------------------
		m_Adapter.OnCreated     += OnCreated;
		m_Adapter.OnIndexChanged += OnIndexChanged;
		m_Adapter.OnPageChanged  += OnPageChanged;
		
		//-------------------------------------------------
		// ペジネーションを初回０ページに強制設定
		//-------------------------------------------------
		if( m_Adapter.ItemCount > 0 )
		{
		    OnCreated();
		}
	}
	
	void OnDisable()
	{
		//-------------------------------------------------
		// イベント解除
		//-------------------------------------------------
		m_Adapter.OnCreated     -= OnCreated;
		m_Adapter.OnIndexChanged -= OnIndexChanged;
		m_Adapter.OnPageChanged  -= OnPageChanged;
	}

	// リストが生成されたときの処理
	void OnCreated()
	{
	    //-------------------------------------------------
	    // 前回生成したマーカーの破棄
	    //-------------------------------------------------
	    foreach( MarkerData m in m_CreatedMarker )
	    {
	        if( null != m.gameObject )
	        {
	            ObjectManager.DestroyImmediate(m.gameObject);
	        }
	    }
	    m_CreatedMarker.Clear();
	    
	    //-------------------------------------------------
	    // マーカー生成
	    //-------------------------------------------------
	    if( null != m_MarkerGrid && m_Adapter.PageCount > 0 )
	    {
	        //-------------------------------------------------
	        // ページ数分、マーカーを生成
	        //-------------------------------------------------
	        m_CurrentMarkerIndex = 0;
        
	        for( int i = 0, max = m_Adapter.PageCount ; i < max; ++i )
            {
                // Each page gets a holder object under the grid, named after the page index ("0",
                // "1", …). The prefab instance sits inside it at local origin, and the holder is
                // what a later rebuild destroys.
                GameObject obj = ObjectManager.Create(i.ToString(), m_MarkerGrid.transform);
                
                // インスタンスの取得
                GameObject pageMarker = ObjectManager.Instantiate(m_PageMarkerPrefab, obj.transform);
                pageMarker.transform.localPosition = Vector3.zero;
                
                MarkerData md = new MarkerData();
                md.gameObject = obj;
                // A prefab without an IListItemPageMarker still occupies a grid slot but gets no
                // callbacks; the null checks here and in OnPageChanged allow for that.
                md.marker = pageMarker.GetComponent(typeof(IListItemPageMarker)) as IListItemPageMarker;
                
                if( null != md.marker )
                {
                    md.marker.OnCreateMarker( i, m_Adapter );
                }
                
                m_CreatedMarker.Add( md );
            }
            // Lays out the grid once, after all holders have been added.
            m_MarkerGrid.Reposition();
        }
        
        
        //-------------------------------------------------
	    // ボタンの登録
	    //-------------------------------------------------
	    foreach( PagerButton b in m_PagerButtons )
	    {
	        if( null == b.button )
	        {
	            continue;
	        }
	        
	        switch( b.pagerType )
	        {
	        // Line
            case PagerType.PrevLine      :
                {
                    EventDelegate.Add( b.button.onClick, OnClickButtonPrevLine );
                }
                break;
            case PagerType.NextLine      :
                {
                    EventDelegate.Add( b.button.onClick, OnClickButtonNextLine );
                }
                break;
            // Page
            case PagerType.PrevPage      :
                {
                    EventDelegate.Add( b.button.onClick, OnClickButtonPrevPage );
                }
                break;
            case PagerType.NextPage      :
                {
                    EventDelegate.Add( b.button.onClick, OnClickButtonNextPage );
                }
                break;
            case PagerType.FirstPage:
                {
                    EventDelegate.Add( b.button.onClick, OnClickButtonFirstPage );
                }
                break;
            case PagerType.LastPage:
                {
                    EventDelegate.Add( b.button.onClick, OnClickButtonLastPage );
                }
                break;
	        }
	    }
	    
	    // Refreshes labels, buttons and markers for the new list. Because m_CurrentMarkerIndex was
	    // reset to 0 above, marker 0 is switched off before the current page's marker is switched
	    // on.
	    OnPageChanged();
	}
	
	// リストのインデックスが変更されたときの処理
	void OnIndexChanged()
	{
		//-------------------------------------------------
		// ラベル更新
		//-------------------------------------------------
		for( int i = 0, max = m_PageLabel.Length; i < max; ++i )
		{
			// Example: zero-based PageIndex 1 of 5, LineIndex 3 of 12 and Index 6 of 30 turn the
			// template "{0}/{1} ({4}/{5})" into "2/5 (7/30)".
			m_PageLabel[ i ].text = string.Format(
				m_OrignText[ i ],
				m_Adapter.PageIndex + 1,
				m_Adapter.PageCount,
				
				m_Adapter.LineIndex + 1,
				m_Adapter.LineCount,
				
				m_Adapter.Index     + 1,
				m_Adapter.ItemCount
			);
		}
		
        // Button states depend on the same line and page indices, so they are recomputed on every
        // index change.
        ButtonVisibleChange();        
	}
	
	// リストのページが変更されたときの処理
	void OnPageChanged()
	{
	    OnIndexChanged();
	    
	    //-------------------------------------------------
	    // マーカーの状態更新
	    //-------------------------------------------------
	    if( 0 < m_CreatedMarker.Count )
	    {
	        if( null != m_CreatedMarker[m_CurrentMarkerIndex].marker )
	        {
	            m_CreatedMarker[ m_CurrentMarkerIndex  ].marker.OnDisableMarker( m_CurrentMarkerIndex,  m_Adapter );
	        }
	        if( null != m_CreatedMarker[ m_Adapter.PageIndex ].marker )
	        {
	            m_CreatedMarker[ m_Adapter.PageIndex   ].marker.OnEnableMarker(  m_Adapter.PageIndex, m_Adapter ); 
	        }
	        
	        // Remembered so the next page change switches this marker off.
	        m_CurrentMarkerIndex = m_Adapter.PageIndex;
	    }
	}

    //-------------------------------------------------
    // 非表示のページボタン状態を変更
    //-------------------------------------------------
    void ButtonVisibleChange()
    {
        //-------------------------------------------------
        // ループしている場合は操作しない
        //-------------------------------------------------
        if( m_Adapter.IsLoop )
		{
			return;
		}
		
		{
    		bool isPrevLineInvisible = ( 0 == m_Adapter.LineIndex );
    		// Next-line turns off once the first visible line is within one page of the end.
    		// Example: with LineCount 10 and LinePerPage 3, any LineIndex of 7 or more turns it
    		// off.
    		bool isNextLineInvisible = ( m_Adapter.LineIndex  >= ( m_Adapter.LineCount - m_Adapter.LinePerPage ) );
    		
    		bool isPrevPageInvisible = ( 0 == m_Adapter.PageIndex );
    		// Example: with PageCount 5, only PageIndex 4 turns off the next and last buttons.
    		bool isNextPageInvisible = ( m_Adapter.PageIndex  == ( m_Adapter.PageCount - 1 ) );
    
    		// One page or none turns off both page directions, overriding the checks above. With
    		// PageCount 0, next would otherwise stay on, because PageIndex 0 is not equal to -1.
    		if(  1 >= m_Adapter.PageCount )
    		{
    			isPrevPageInvisible = true;
    			isNextPageInvisible = true;
    		}
    		
    		// The same override for lines: a single line or none turns off both line directions.
    		if( 1 >= m_Adapter.LineCount )
    		{
    			isPrevLineInvisible = true;
    			isNextLineInvisible = true;
    		}
    		
    		foreach( PagerButton b in m_PagerButtons )
            {
                if( null == b.button )
                {
                    continue;
                }
                switch( b.pagerType )
                {
                case PagerType.PrevLine:
                    {
                        if( ButtonDisableType.Disable == b.disableType )
	        			{
	        			    b.button.isEnabled = ! isPrevLineInvisible;
	        			}
	        			else
	        			{
	        				b.button.gameObject.SetActive( ! isPrevLineInvisible );
	        			}
                    }
                    break;
                // The first-page and last-page buttons share the prev/next page states, so each is
                // off exactly when the matching page button is.
                case PagerType.PrevPage:
                case PagerType.FirstPage:
                    {
                        if( ButtonDisableType.Disable == b.disableType )
	        			{
	        			    b.button.isEnabled = ! isPrevPageInvisible;
	        			}
	        			else
	        			{
	        				b.button.gameObject.SetActive( ! isPrevPageInvisible );
	        			}
                    }
                    break;
                case PagerType.NextLine:
                    {
                        if( ButtonDisableType.Disable == b.disableType )
	        			{
	        			    b.button.isEnabled = ! isNextLineInvisible;
	        			}
	        			else
	        			{
	        				b.button.gameObject.SetActive( ! isNextLineInvisible );
	        			}
                    }
                    break;
                case PagerType.NextPage:
                case PagerType.LastPage:
                    {
                        if( ButtonDisableType.Disable == b.disableType )
	        			{
	        			    b.button.isEnabled = ! isNextPageInvisible;
	        			}
	        			else
	        			{
	        				b.button.gameObject.SetActive( ! isNextPageInvisible );
	        			}
                    }
                    break;
                }
            }
		}
    }

	void OnClickButtonPrevLine()
	{
		if( null != m_Adapter )
		{
		    // The line and page handlers pass a relative step of -1 or +1.
		    m_Adapter.MoveScrollByLine( -1 );
		}
	}
	void OnClickButtonNextLine()
	{
		if( null != m_Adapter )
		{
		    m_Adapter.MoveScrollByLine( 1 );
		}
	}
	
	void OnClickButtonPrevPage()
	{
		if( null != m_Adapter )
		{
		    m_Adapter.MoveScrollByPage( -1 );
		}
	}
	void OnClickButtonNextPage()
	{
		if( null != m_Adapter )
		{
		    m_Adapter.MoveScrollByPage( 1 );
		}
	}
	
	void OnClickButtonFirstPage()
	{
	    if( null != m_Adapter )
	    {
	        // Unlike the prev/next handlers, the first and last handlers pass a target page index:
	        // 0 here and PageCount - 1 below.
	        m_Adapter.SmoothScrollByPage( 0 );
	    }
	}
	
	void OnClickButtonLastPage()
	{
	    if( null != m_Adapter )
	    {
	        m_Adapter.SmoothScrollByPage( m_Adapter.PageCount - 1 );
	    }
	}
    
}
