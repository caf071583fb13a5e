/*
 * Turns a child object of an NGUI scroll view into a paged, optionally looping grid list that
 * keeps item instances only for lines near the visible area. Create builds one container per data
 * element. SetupMatrix maps lines to element indices, and SetScrollBounds and Reposition derive
 * sizes and place the containers. LateUpdate turns the scroll position into line and page indices
 * and moves prefab instances between containers through a pool. Without Create, Start adopts the
 * existing children as fixed items. Initialize must run before any scroll or layout call, because
 * those read the panel and scroll view it caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElveVia;

[ExecuteInEditMode]
public class ListItemAdapter : CMNBehaviour, IEnumerable
{
    /// <summary>
    /// None leaves the view where it stops. LineFit and PageFit make OnStoppedMoving snap to the
    /// current line or page.
    /// </summary>
    public enum FitType
    {
        None,
        LineFit,
        PageFit,
    }

    /// <summary>
    /// Used twice: m_ScrollDir is the scroll axis, and m_ItemDir is the order in which consecutive
    /// elements fill a page.
    /// </summary>
    public enum Direction
    {
        Horizontal,
        Vertical,
    }

    #region SerializeField
    /// <summary>
    /// Instantiated into containers by LateUpdate. Its root must carry a component implementing
    /// IListItem; otherwise a warning is logged and the slot holds no behaviour. Create returns
    /// without doing anything while this is null.
    /// </summary>
    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("prefab")]
    private GameObject m_Prefab = null;
    /// <summary>
    /// Looping wraps every index setter modulo its count and disables panel restriction. LateUpdate
    /// then repeats the lines every m_ScrollSize along the scroll axis.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("loop")]
    [SerializeField]
    private bool m_ListLoop = false;
    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("fitType")]
    private FitType m_FitType = FitType.None;
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("scrollDir")]
    [SerializeField]
    private Direction m_ScrollDir = Direction.Vertical;
    /// <summary>
    /// When equal to m_ScrollDir, consecutive elements run down a page's lines in one slot before
    /// moving to the next slot. Otherwise each line is filled completely first (see SetupMatrix).
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("gridDir")]
    [SerializeField]
    private Direction m_ItemDir = Direction.Horizontal;
    /// <summary>
    /// Momentum magnitude below which LateUpdate ends the drift after a drag. A value of zero or
    /// less turns this cut-off off.
    /// </summary>
    [SerializeField]
    private float m_ScrollStopMomentum = 0.01f;
    [SerializeField]
    private bool m_IsAutoDetailSetting = true;
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("gridWidth")]
    [SerializeField]
    private float m_ItemWidth = 100f;
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("gridHeight")]
    [SerializeField]
    private float m_ItemHeight = 100f;
    /// <summary>
    /// Gap after the last line of each page, used there instead of item padding. It is also added
    /// once to m_ScrollSize so that looping cycles are spaced like pages.
    /// </summary>
    [SerializeField]
    private float m_PagePadding = 0f;
    [SerializeField]
    private Vector2 m_ItemPadding = new Vector2(0f, 0f);
    /// <summary>
    /// Added to the bounds size on both sides of each axis. Margins widen the bounds and the scroll
    /// limit but do not move item positions.
    /// </summary>
    [SerializeField]
    private float m_ScrollLeftMargin = 0F;
    [SerializeField]
    private float m_ScrollRightMargin = 0F;
    [SerializeField]
    private float m_ScrollBottomMargin = 0F;
    [SerializeField]
    private float m_ScrollTopMargin = 0F;
    /// <summary>
    /// Items per page are rows × columns. Which of the two counts lines depends on the scroll
    /// direction (see ItemPerLine and LinePerPage). Several counts divide by these values, so both
    /// need to be at least 1.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("gridRowCount")]
    [SerializeField]
    private int m_ItemRowCount = 1;
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("gridColumnCount")]
    [SerializeField]
    private int m_ItemColumnCount = 1;
    /// <summary>
    /// When true, every actual change of Index plays audioName through SEPlayer.
    /// </summary>
    [SerializeField]
    private bool scrollSound = true;
    [SerializeField]
    private string audioName = "swipe";

    #endregion

    #region Private Field

    /// <summary>
    /// One entry per element, indexed by element index; after Sort the order is the display order.
    /// </summary>
    private ItemData[] m_Items;
    private UIPanel m_ScrollPanel;
    private CMNUIScrollView m_ScrollView;
    private Transform m_ScrollTrans;
    /// <summary>
    /// Element indices whose instance is hidden and may be taken by another container. An entry
    /// goes stale once its own slot is shown again, which LateUpdate detects through the unused
    /// flag.
    /// </summary>
    private Queue<int> m_ItemPool;
    /// <summary>
    /// Visible line window from the previous LateUpdate. Min 0 with max -1 is an empty window, so
    /// the next pass shows every visible line.
    /// </summary>
    private int m_OldLineMin;
    private int m_OldLineMax = -1;
    private bool m_IsInitialized;
    private bool m_IsScrollMomentum;
    /// <summary>
    /// Sizes along the scroll axis, set by SetScrollBounds: a page including page padding, a line
    /// with item padding, the last line of a page with page padding, and the whole content plus one
    /// page padding, which is the length of one loop cycle.
    /// </summary>
    private float m_PageSize;
    private float m_LineSize;
    private float m_LineLastSize;
    private float m_ScrollSize;
    /// <summary>
    /// Largest scroll value without looping: content length minus clip size plus both softness
    /// widths, never below 0.
    /// </summary>
    private float m_ScrollValueLimit;
    /// <summary>
    /// Last line and page requested by the smooth scroll calls. MoveScrollByLine and
    /// MoveScrollByPage step from these, and LateUpdate resyncs them to the view whenever no spring
    /// is running.
    /// </summary>
    private int m_SmoothTarget;
    private int m_SmoothTargetPage;
    /// <summary>
    /// True after Create. Selects pooled instances and data instead of the scene children adopted
    /// by Start.
    /// </summary>
    private bool m_IsProgrammable;
    /// <summary>
    /// Panel local position when Initialize ran; this is the zero point of ScrollValue.
    /// </summary>
    private Vector2 m_ScrollPanelDefaultPos = Vector2.zero;
    /// <summary>
    /// Table of element indices indexed [line, slot], with -1 where a line has no element.
    /// </summary>
    private int[,] m_ItemMatrix = new int[0, 0];

    #endregion

    #region Events

    /// <summary>
    /// OnCreated follows Create or Start. OnIndexChanged and OnPageChanged fire only when the
    /// setter's value actually changes. OnScrollStopped follows a fit snap request.
    /// </summary>
    public event System.Action OnCreated;
    public event System.Action OnIndexChanged;
    public event System.Action OnPageChanged;
    public event System.Action OnScrollStopped;

    #endregion

    #region IEnumerator

    /// <summary>
    /// 全アイテムを列挙します。
    /// </summary>
    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
        // Yields each element's data in the current display order. For adopted children every
        // value is null.
        foreach (ItemData item in m_Items)
        {
            yield return item.data;
        }
    }

    #endregion

    #region Public Property

    /// <summary>
    /// 指定したインデックスにある要素
    /// </summary>
    public object this[int index]
    {
        get
        {
            return m_Items[index].data;
        }
        set
        {
            // Storing new data re-runs OnItemShow on a shown instance so it redraws. A hidden or
            // missing instance gets the data when its slot next appears.
            m_Items[index].data = value;
            if (null != m_Items[index].item && false == m_Items[index].unused)
            {
                OnItemShow(m_Items[index]);
            }
        }
    }
    /// <summary>
    /// 現在配置されているアイテムのコンポーネント一覧
    /// </summary>
    public BehaviourCollection Behaviours
    {
        // Each access builds a new lazy view that reads the adapter's state only when it is
        // enumerated.
        get { return new BehaviourCollection(this); }
    }
    /// <summary>
    /// 現在配置されているアイテムのインスタンス一覧
    /// </summary>
    public ObjectCollection Objects
    {
        get { return new ObjectCollection(this); }
    }
    /// <summary>
    /// 現在選択されている要素インデックス
    /// </summary>
    public int Index
    {
        get { return _Index; }
        private set
        {
            // Looping reduces the value modulo ItemCount (12 with 10 items gives 2); otherwise the
            // value is clamped to the last element. With no items the index is 0.
            int index = value;
            if (m_ListLoop)
                index = (0 < ItemCount) ? index % ItemCount : 0;
            else
                index = (0 < ItemCount) ? Mathf.Clamp(value, 0, ItemCount - 1) : 0;

            // The event and the sound fire only on a real change, so LateUpdate can assign this
            // every frame.
            if (_Index != index)
            {
                _Index = index;
                if (null != OnIndexChanged)
                    OnIndexChanged();
                if (scrollSound)
                    SEPlayer.PlayOneShot(audioName, 1, 1);
            }
        }
    }
    private int _Index = 0;
    /// <summary>
    /// 現在表示されているリスト行の１行目インデックス
    /// </summary>
    public int LineIndex
    {
        get { return _LineIndex; }
        private set
        {
            // Same wrapping and clamping as Index, but over LineCount, and no event is raised.
            int index = value;
            if (m_ListLoop)
                index = (0 < LineCount) ? index % LineCount : 0;
            else
                index = (0 < LineCount) ? Mathf.Clamp(value, 0, LineCount - 1) : 0;

            if (_LineIndex != index)
            {
                _LineIndex = index;
            }
        }
    }
    private int _LineIndex = 0;
    /// <summary>
    /// 現在表示されているページの行番号
    /// </summary>
    public int PageIndex
    {
        get { return _PageIndex; }
        private set
        {
            int index = value;
            if (m_ListLoop)
                index = (0 < PageCount) ? index % PageCount : 0;
            else
                index = (0 < PageCount) ? Mathf.Clamp(value, 0, PageCount - 1) : 0;

            if (_PageIndex != index)
            {
                _PageIndex = index;
                if (null != OnPageChanged)
                    OnPageChanged();
            }
        }
    }
    private int _PageIndex = 0;
    /// <summary>
    /// 全体要素数
    /// </summary>
    public int ItemCount
    {
        get { return _ItemCount; }
        private set
        {
            // Setting the count recomputes PageCount and LineCount, so row and column counts and
            // both directions must already be final.
            _ItemCount = value;

            // Example with 2 rows, 3 columns, vertical scroll and horizontal item order
            // (ItemPerLine 3, LinePerPage 2) and 10 items: PageCount = ceil(10/6) = 2, the full
            // page gives 2 × 1 = 2 lines, and am = 10 − 2 × 3 = 4 items remain.
            PageCount = Mathf.CeilToInt((float)ItemCount / (float)(m_ItemRowCount * m_ItemColumnCount));
            LineCount = LinePerPage * (PageCount - 1);

            int am = ItemCount - LineCount * ItemPerLine;
            if (0 < am)
            {
                // The last page's line count depends on the fill order. Filling across a line
                // first, the 4 remaining items need (4−1)/3+1 = 2 lines. When both directions are
                // equal, each line gets an item before any slot fills further, so the count is
                // Min(4, 2) = 2.
                if (m_ScrollDir == Direction.Horizontal)
                {
                    if (m_ItemDir == Direction.Horizontal)
                    {
                        LineCount += Mathf.Min(am, LinePerPage);
                    }
                    else
                    {
                        LineCount += ((am - 1) / ItemPerLine + 1);
                    }
                }
                else
                {
                    if (m_ItemDir == Direction.Horizontal)
                    {
                        LineCount += ((am - 1) / ItemPerLine + 1);
                    }
                    else
                    {
                        LineCount += Mathf.Min(am, LinePerPage);
                    }
                }
            }
        }
    }
    private int _ItemCount = 0;
    /// <summary>
    /// 行数
    /// </summary>
    public int LineCount
    {
        get; private set;
    }
    /// <summary>
    /// ページ数
    /// </summary>
    public int PageCount
    {
        get; private set;
    }
    /// <summary>
    /// ページあたりの行アイテム数
    /// </summary>
    public int ItemPerLine
    {
        // A line is a column for horizontal scrolling and a row for vertical scrolling, so items
        // per line is the count across that line.
        get { return (m_ScrollDir == Direction.Horizontal) ? m_ItemRowCount : m_ItemColumnCount; }
    }
    /// <summary>
    /// ページあたりの行数
    /// </summary>
    public int LinePerPage
    {
        get { return (m_ScrollDir == Direction.Horizontal) ? m_ItemColumnCount : m_ItemRowCount; }
    }
    /// <summary>
    /// ページあたりのアイテム数
    /// </summary>
    public int ItemPerPage
    {
        get { return m_ItemColumnCount * m_ItemRowCount; }
    }
    /// <summary>
    /// 現在のスクロール値
    /// </summary>
    public float ScrollValue
    {
        get
        {
            // Distance scrolled from the start, positive forward: the panel moves left (x
            // decreases) or up (y increases) from its Initialize position. Reads m_ScrollTrans, so
            // Initialize must have run.
            return (m_ScrollDir == Direction.Horizontal) ? -m_ScrollTrans.localPosition.x + m_ScrollPanelDefaultPos.x :
                                                        m_ScrollTrans.localPosition.y - m_ScrollPanelDefaultPos.y;
        }
    }
    /// <summary>
    /// 現在のスクロールバーの位置
    /// </summary>
    public Vector3 ScrollPos { get { return (m_ScrollTrans == null) ? Vector3.zero : m_ScrollTrans.localPosition; } }

    /// <summary>
    /// スクロール可否判定
    /// </summary>
    public bool IsScroll { get { return m_ScrollView.shouldMoveVertically; } }
    /// <summary>
    /// ループ設定の可否判定
    /// </summary>
    public bool IsLoop { get { return m_ListLoop; } }
    /// <summary>
    /// １行スクロール設定の可否判定
    /// </summary>
    public bool IsLineFit { get { return m_FitType == FitType.LineFit; } }
    /// <summary>
    /// １ページスクロール設定の可否判定
    /// </summary>
    public bool IsPageFit { get { return m_FitType == FitType.PageFit; } }
    /// <summary>
    /// 動的設定可否判定
    /// </summary>
    public bool IsProgrammable { get { return m_IsProgrammable; } }

    #endregion

    #region Public Methods

    /// <summary>
    /// 現在選択されている要素を取得します。
    /// </summary>
    public T First<T>()
    {
        // Casts the data at the current Index. It fails if the data is not a T, including null for
        // value types.
        return (T)m_Items[Index].data;
    }

    /// <summary>
    /// 指定したインデックスにある要素を取得します。
    /// </summary>
    public T GetItem<T>(int index)
    {
        return (T)m_Items[index].data;
    }

    /// <summary>
    /// 指定したインデックスのコンポーネントを取得します。
    /// </summary>
    public MonoBehaviour GetBehaviour(int index)
    {
        return m_Items[index].item;
    }

    /// <summary>
    /// 指定したインデックスのコンテナを取得します。
    /// </summary>
    public Transform GetObject(int index)
    {
        // In Create mode the container is an empty slot and the instance is its first child, which
        // is null while nothing is attached. For adopted children the container is the item
        // itself.
        if (IsProgrammable)
        {
            if (0 == m_Items[index].container.childCount)
                return null;
            else
                return m_Items[index].container.GetChild(0);
        }
        else
        {
            return m_Items[index].container;
        }
    }

    /// <summary>
    /// リストをプロパティ値に基づいて配置を行います。
    /// </summary>
    public void Create<T>(T[] items, System.Comparison<T> comparison = null) where T : struct
    {
        if (null == m_Prefab)
            return;

        // Caches the panel and scroll view; only the first call does any work.
        Initialize();

        // Switching away from adopted scene children destroys them first, so created containers
        // never mix with them.
        if (IsProgrammable == false)
            Clear();
        m_IsProgrammable = true;

        // Works on a copy, so sorting leaves the caller's array unchanged; the comparison orders
        // the data before it is assigned to slots.
        System.Collections.Generic.List<T> source = new System.Collections.Generic.List<T>(items);
        if (null != comparison)
            source.Sort(comparison);

        // Recomputes the page and line counts that SetupMatrix and SetScrollBounds use below.
        ItemCount = source.Count;

        m_ItemPool = new Queue<int>();

        // Existing entries are reused by position. Slots up to the smaller length keep their
        // containers and instances, surplus old slots are released and destroyed, and new slots
        // start empty. With 8 old and 5 new: slots 0–4 are kept and 5–7 destroyed.
        ItemData[] tmpItems = new ItemData[ItemCount];
        if (null != m_Items)
        {
            for (int i = 0, imax = tmpItems.Length, emax = m_Items.Length; (i < imax) || (i < emax); ++i)
            {
                if ((i < imax) && (i < emax))
                {
                    tmpItems[i] = m_Items[i];
                }
                else if (i < emax)
                {
                    if (null != m_Items[i].item && false == m_Items[i].unused)
                        OnItemRelease(m_Items[i]);
                    if (null != m_Items[i].item)
                        ObjectManager.DestroyImmediate(m_Items[i].item.gameObject);
                    if (null != m_Items[i].container)
                        ObjectManager.DestroyImmediate(m_Items[i].container.gameObject);
                }
                else
                {
                    tmpItems[i] = new ItemData();
                }
            }
        }
        else
        {
            for (int i = 0, imax = tmpItems.Length; i < imax; ++i)
            {
                tmpItems[i] = new ItemData();
            }
        }

        m_Items = tmpItems;

        SetupMatrix();

        Transform listTrans = transform;
        for (int i = 0; i < ItemCount; i++)
        {
            // Reused slot: gets new data and a new name. Any attached instance is hidden and
            // queued in the pool so LateUpdate can hand it to whichever line is visible.
            if (null != m_Items[i].container)
            {
                m_Items[i].unused = false;
                m_Items[i].index = i;
                m_Items[i].data = source[i];
                m_Items[i].container.name = i.ToString();

                if (null != m_Items[i].item)
                {
                    OnItemHide(m_Items[i]);
                    m_ItemPool.Enqueue(i);
                    m_Items[i].unused = true;
                }
            }
            else
            {
                // New slot: an empty container named by its index on this object's layer. Its
                // instance comes later from LateUpdate.
                m_Items[i].unused = false;
                m_Items[i].index = i;
                m_Items[i].data = source[i];
                m_Items[i].item = null;
                // アイテムの生成
                GameObject container = ObjectManager.Create(i.ToString(), listTrans);
                container.layer = gameObject.layer;
                m_Items[i].container = container.transform;
            }
        }

        // Order matters. Bounds read the matrix, Reposition places containers, and
        // SetupContainerPosition records those places as loop base positions and empties the old
        // window. LateUpdate then shows the visible lines now rather than next frame.
        SetScrollBounds();
        Reposition();
        SetupContainerPosition();

        LateUpdate();

        if (null != OnCreated)
            OnCreated.Invoke();
    }

    /// <summary>
    /// 生成済みのアイテムを削除します。
    /// </summary>
    public void Clear()
    {
        // リストのクリア
        if (null != m_Items)
        {
            // Shown instances get OnItemRelease before instances and containers are destroyed;
            // hidden pooled instances are destroyed without it.
            foreach (ItemData item in m_Items)
            {
                if (null != item.item && false == item.unused)
                    OnItemRelease(item);
                if (null != item.item)
                    ObjectManager.DestroyImmediate(item.item.gameObject);
                if (null != item.container)
                    ObjectManager.DestroyImmediate(item.container.gameObject);
            }
        }

        m_Items = null;
        m_ItemMatrix = null;
        m_ItemPool = null;

        // Leaves an empty state. With no items, Scroll(0) returns the scroll view to its reset
        // position, but only after Initialize.
        Index = 0;
        LineIndex = 0;
        PageIndex = 0;
        ItemCount = 0;

        Scroll(Index);
    }

    /// <summary>
    /// リストをプロパティ値に基づいて配置を行います。
    /// </summary>
    public void Sort<T>(System.Comparison<T> comparison)
    {
        // Works only on lists built by Create that hold items, and every data value must be
        // castable to T.
        if (IsProgrammable == false)
            return;

        // アイテム数０なら処理無し
        if (false == m_IsInitialized)
            return;
        if (m_Items == null || ItemCount <= 0)
            return;

        // Sorting whole entries moves each container and instance together with its data. The loop
        // below renumbers and renames them by their new position.
        System.Collections.Generic.List<ItemData> source = new System.Collections.Generic.List<ItemData>(m_Items);
        source.Sort(delegate (ItemData x, ItemData y)
        {
            return comparison((T)(x.data), (T)(y.data));
        });

        m_Items = source.ToArray();
        source = null;

        SetupMatrix();

        m_ItemPool = new Queue<int>();

        // Every instance is hidden and pooled, because after Reposition its container may lie
        // outside the visible window.
        for (int i = 0; i < ItemCount; ++i)
        {
            m_Items[i].index = i;
            m_Items[i].container.name = i.ToString();
            if (null != m_Items[i].item)
            {
                OnItemHide(m_Items[i]);
                m_ItemPool.Enqueue(i);
                m_Items[i].unused = true;
            }
        }

        // 再配置
        Reposition();
        SetupContainerPosition();
        // スクロール位置を再計算
        LateUpdate();
    }

    /// <summary>
    /// 開いているアイテムインスタンスを再読み込みさせます。
    /// </summary>
    public void Refresh()
    {
        // Re-sends OnItemShow to shown instances only, for example after data objects were changed
        // in place.
        for (int i = 0; i < ItemCount; ++i)
        {
            if (null != m_Items[i].item && false == m_Items[i].unused)
                OnItemShow(m_Items[i]);
        }
    }

    /// <summary>
    /// Moves the view so that a container's local position sits at the view's start. Removing the
    /// default panel position turns the position into a scroll value: horizontally x − default.x,
    /// vertically default.y − y. A container at y −110 with default 0 gives 110.
    /// </summary>
    public void Scroll(Vector3 position, bool smooth = false)
    {
        if (m_IsInitialized == false)
            return;
        // アイテム数が０なら処理無し
        if (ItemCount == 0)
        {
            // With no items the view just returns to its reset position.
            m_ScrollView.ResetPosition();
            return;
        }

        // スクロールポジションを計算
        float minLimit = 0.0f;
        float maxLimit = m_ScrollValueLimit;
        if (m_ScrollDir == Direction.Horizontal)
        {
            position.x -= m_ScrollPanelDefaultPos.x;
            maxLimit -= m_ScrollPanelDefaultPos.x;
            minLimit -= m_ScrollPanelDefaultPos.x;
        }
        else
        {
            position.y -= m_ScrollPanelDefaultPos.y;
            maxLimit += m_ScrollPanelDefaultPos.y;
            minLimit += m_ScrollPanelDefaultPos.y;
        }

        // Clamping applies only without looping, since a looping list may move past either end
        // into the next cycle.
        float scrollPos = 0.0f;
        if (m_ScrollDir == Direction.Horizontal)
        {
            scrollPos = position.x;
        }
        else
        {
            scrollPos = -position.y;
        }

        // スクロールポジションを制限
        if (false == m_ListLoop)
            scrollPos = Mathf.Clamp(scrollPos, minLimit, maxLimit);

        // 補間移動を行うか
        if (smooth)
        {
            // A SpringPanel already heading to the same target is left running, so repeated calls
            // do not restart it. No spring starts when the panel is already at the target.
            Vector3 pos = m_ScrollTrans.localPosition;
            if (m_ScrollDir == Direction.Horizontal)
            {
                pos.x = -scrollPos;
            }
            else
            {
                pos.y = scrollPos;
            }

            SpringPanel spring = m_ScrollView.GetComponent<SpringPanel>();
            if (null != spring && true == spring.enabled &&
               pos.x == spring.target.x && pos.y == spring.target.y)
                return;

            if (pos.x != m_ScrollTrans.localPosition.x || pos.y != m_ScrollTrans.localPosition.y)
                SpringPanel.Begin(m_ScrollView.gameObject, pos, 13f);
        }
        else
        {
            // 直接移動
            if (m_ScrollDir == Direction.Horizontal)
            {
                // MoveRelative shifts by the difference between the current and target scroll
                // values. Disabling any SpringPanel afterwards stops an earlier animation from
                // pulling the view back.
                float dif = (-m_ScrollTrans.localPosition.x) - scrollPos;
                m_ScrollView.MoveRelative(new Vector3(dif, 0f, 0f));
            }
            else
            {
                float dif = (-m_ScrollTrans.localPosition.y) + scrollPos;
                m_ScrollView.MoveRelative(new Vector3(0f, dif, 0f));
            }
            SpringPanel spring = m_ScrollView.GetComponent<SpringPanel>();
            if (null != spring)
                spring.enabled = false;
        }
    }

    /// <summary>
    /// 指定要素が範囲外なら最小限の調整を行います。
    /// </summary>
    public void LookScroll(int index, bool smooth)
    {
        if (m_IsInitialized == false)
            return;
        // アイテム数が０なら処理無し
        if (ItemCount == 0)
        {
            m_ScrollView.ResetPosition();
            return;
        }
        // Out-of-range indices are clamped, not wrapped, even in loop mode.
        index = Mathf.Clamp(index, 0, ItemCount - 1);

        Vector3 position = m_Items[index].container.localPosition;
        float check = (m_ScrollDir == Direction.Horizontal) ? position.x : -position.y;

        if (check < ScrollValue)
        {
            Scroll(position, smooth);
        }
        else
        {
            check -= (m_PageSize - m_PagePadding - m_LineSize);

            if (check > ScrollValue)
            {
                // The adjusted value is written back in container coordinates (y negated), because
                // Scroll(Vector3) converts it again.
                if (m_ScrollDir == Direction.Horizontal)
                {
                    position.x = check;
                }
                else
                {
                    position.y = -check;
                }
                Scroll(position, smooth);
            }
        }
    }

    /// <summary>
    /// スクロールバーの位置を指定した要素の位置まで移動します。
    /// </summary>
    public void Scroll(int index)
    {
        if (m_IsInitialized == false)
            return;
        // アイテム数が０なら処理無し
        if (ItemCount == 0)
        {
            m_ScrollView.ResetPosition();
            return;
        }
        index = Mathf.Clamp(index, 0, ItemCount - 1);

        // Jumps without animation so the element sits at the view's start.
        Scroll(m_Items[index].container.localPosition, false);
    }

    /// <summary>
    /// スクロールバーの位置を指定した要素を基準に１行分の位置まで補間移動します。
    /// </summary>
    public void SmoothScroll(int index)
    {
        if (m_IsInitialized == false)
            return;
        // アイテム数が０なら処理無し
        if (ItemCount == 0)
        {
            m_ScrollView.ResetPosition();
            return;
        }
        index = Mathf.Clamp(index, 0, ItemCount - 1);

        // Converts an element index to its line. With equal directions, 2 lines and 3 slots per
        // page, element 9 is on page 1, giving 1×2 + (9 % 6) % 2 = 3. Otherwise the line is index
        // / ItemPerLine.
        if (m_ScrollDir == m_ItemDir)
            index = (index / ItemPerPage) * LinePerPage + (index % ItemPerPage) % LinePerPage;
        else
            index /= ItemPerLine;

        SmoothScrollByLine(index);
    }

    /// <summary>
    /// スクロールバーの位置を指定した行の位置まで補間移動します。
    /// </summary>
    public void SmoothScrollByLine(int index)
    {
        if (m_IsInitialized == false)
            return;
        // アイテム数が０なら処理無し
        if (ItemCount == 0)
        {
            m_ScrollView.ResetPosition();
            return;
        }
        // Looping wraps in both directions with a double modulo (−1 with 4 lines gives 3);
        // otherwise the line is clamped. The target is the line's first element.
        int arrayLen = m_ItemMatrix.GetLength(0);
        if (m_ListLoop)
            index = ((index % arrayLen) + arrayLen) % arrayLen;
        else
            index = Mathf.Clamp(index, 0, LineCount - 1);

        int itemLine = index;
        index = m_ItemMatrix[index, 0];

        Vector3 position;
        // Without looping, or for adopted children, the container's current position is the
        // target.
        if ((m_ListLoop == false) ||
            (IsProgrammable == false))
        {
            position = m_Items[index].container.localPosition;
        }
        else
        {
            // ペイジカウントとスクロールペイジ値
            float pageCheck = ScrollValue;
            // pageCount is the number of whole loop cycles before the view, and pageCheck the
            // position inside the current cycle.
            int pageCount = Mathf.FloorToInt(pageCheck / m_ScrollSize);
            pageCheck -= pageCount * m_ScrollSize;
            pageCheck = Mathf.Clamp(pageCheck, 0, m_ScrollSize);

            bool isProgress = false;
            SpringPanel spring = m_ScrollView.GetComponent<SpringPanel>();
            if ((null != spring) && (spring.enabled))
            {
                isProgress = true;
            }

            // At either end line, when the view is within the last line's span of the cycle end
            // and a spring is moving forward, the target is placed one cycle further on.
            if (LineIndex == 0 || (LineCount - 1) == LineIndex)
            {
                if (m_ScrollSize - m_LineLastSize < pageCheck)
                {
                    if (isProgress)
                    {
                        if (m_ScrollDir == Direction.Horizontal)
                        {
                            if (spring.target.x < spring.transform.localPosition.x)
                                pageCount += 1;
                        }
                        else
                        {
                            if (spring.target.y > spring.transform.localPosition.y)
                                pageCount += 1;
                        }
                    }
                }
            }

            // Jumps of more than half the lines go the short way round. With 10 lines, previous
            // target 9 and new target 0, |0−9| = 9 > 5 and 0 < 9, so the cycle count rises by one
            // and the view advances into the next cycle instead of rewinding.
            if (LineCount / 2 < Mathf.Abs(itemLine - m_SmoothTarget))
            {
                if (itemLine > m_SmoothTarget)
                    pageCount -= 1;
                else
                    pageCount += 1;
            }

            // 次の位置を設定
            position = m_Items[index].containerPosition;
            // The base position from SetupContainerPosition is shifted by whole cycles of
            // m_ScrollSize along the scroll axis.
            if (m_ScrollDir == Direction.Horizontal)
            {
                position.x += pageCount * m_ScrollSize;
            }
            else
            {
                position.y -= pageCount * m_ScrollSize;
            }
        }

        // Recording the requested line lets MoveScrollByLine chain steps while a spring is still
        // moving.
        m_SmoothTarget = itemLine;

        Scroll(position, true);
    }

    /// <summary>
    /// スクロールバーの位置を指定したページの位置へ移動します。
    /// </summary>
    public void ScrollByPage(int index)
    {
        if (m_IsInitialized == false)
            return;
        // アイテム数が０なら処理無し
        if (ItemCount == 0)
        {
            m_ScrollView.ResetPosition();
            return;
        }
        // Pages wrap with the same double modulo or are clamped. A page's first element is page ×
        // ItemPerPage, so page 2 with 6 per page gives element 12.
        if (m_ListLoop)
            index = ((index % PageCount) + PageCount) % PageCount;
        else
            index = Mathf.Clamp(index, 0, PageCount - 1);

        index *= m_ItemRowCount * m_ItemColumnCount;
        Vector3 position = m_Items[index].container.localPosition;

        Scroll(position, false);
    }

    /// <summary>
    /// スクロールバーの位置を指定したページを基準に１ページ分の位置まで補間移動します。
    /// </summary>
    public void SmoothScrollByPage(int index)
    {
        if (m_IsInitialized == false)
            return;
        // アイテム数が０なら処理無し
        if (ItemCount == 0)
        {
            m_ScrollView.ResetPosition();
            return;
        }
        if (m_ListLoop)
            index = ((index % PageCount) + PageCount) % PageCount;
        else
            index = Mathf.Clamp(index, 0, PageCount - 1);

        int itemPage = index;
        index *= m_ItemRowCount * m_ItemColumnCount;

        Vector3 position;
        if ((m_ListLoop == false) ||
            (IsProgrammable == false))
        {
            position = m_Items[index].container.localPosition;
        }
        else
        {
            // ペイジカウントとスクロールペイジ値
            float pageCheck = ScrollValue;
            int pageCount = Mathf.FloorToInt(pageCheck / m_ScrollSize);
            pageCheck -= pageCount * m_ScrollSize;
            pageCheck = Mathf.Clamp(pageCheck, 0, m_ScrollSize);

            bool isProgress = false;
            SpringPanel spring = m_ScrollView.GetComponent<SpringPanel>();
            if ((null != spring) && (spring.enabled))
            {
                isProgress = true;
            }
            // Same cycle correction as in SmoothScrollByLine, but the threshold is the start of
            // the last page. When no spring is running and the view is on page 0 past that
            // threshold, the target also moves one cycle on.
            if (PageIndex == 0 || (PageCount - 1) == PageIndex)
            {
                if (m_PageSize * (PageCount - 1) < pageCheck)
                {
                    if (isProgress)
                    {
                        if (m_ScrollDir == Direction.Horizontal)
                        {
                            if (spring.target.x < spring.transform.localPosition.x)
                                pageCount += 1;
                        }
                        else
                        {
                            if (spring.target.y > spring.transform.localPosition.y)
                                pageCount += 1;
                        }
                    }
                    else
                    {
                        if (PageIndex == 0)
                            pageCount += 1;
                    }
                }
            }

            // Same short-way rule over pages, compared with the previous page target.
            if (PageCount / 2 < Mathf.Abs(itemPage - m_SmoothTargetPage))
            {
                if (itemPage > m_SmoothTargetPage)
                    pageCount -= 1;
                else
                    pageCount += 1;
            }

            // 次の位置を設定
            position = m_Items[index].containerPosition;
            if (m_ScrollDir == Direction.Horizontal)
            {
                position.x += pageCount * m_ScrollSize;
            }
            else
            {
                position.y -= pageCount * m_ScrollSize;
            }
        }

        m_SmoothTargetPage = itemPage;

        Scroll(position, true);
    }

    /// <summary>
    /// スクロールバーの位置をライン単位で移動します。
    /// </summary>
    public void MoveScrollByLine(int offset)
    {
        // Steps relative to the last requested line, not the visible one, so quick repeated calls
        // add up. In loop mode the result may pass either end and is wrapped.
        SmoothScrollByLine(m_SmoothTarget + offset);
    }

    /// <summary>
    /// スクロールバーの位置をページ単位で移動します。
    /// </summary>
    public void MoveScrollByPage(int offset)
    {
        // Page counterpart of MoveScrollByLine, stepping from the last requested page.
        SmoothScrollByPage(m_SmoothTargetPage + offset);
    }

    #endregion

    #region MonoBehaviour Methods

    void OnEnable()
    {
        // 動作中じゃない場合では処理無し
        if (false == Application.isPlaying)
            return;

        // At runtime, re-applies the scroll for the current Index when the object is re-enabled;
        // does nothing before Initialize.
        Scroll(Index);
    }

    void Start()
    {
        // Adopts existing children only when Create has not run and children exist.
        if (IsProgrammable)
            return;

        if (transform.childCount <= 0)
            return;

        Initialize();

        m_IsProgrammable = false;
        // Children are counted, then ordered with UIGrid.SortByName so element i follows name
        // order. Each child is its own container, its first MonoBehaviour becomes the item, and
        // its data is null.
        ItemCount = transform.childCount;

        List<Transform> list = new List<Transform>();
        foreach (Transform T in transform)
            list.Add(T);

        list.Sort(UIGrid.SortByName);

        m_Items = new ItemData[ItemCount];
        for (int i = 0; i < ItemCount; i++)
        {
            MonoBehaviour[] mbh = list[i].GetComponents<MonoBehaviour>();
            m_Items[i] = new ItemData();
            m_Items[i].unused = false;
            m_Items[i].index = i;
            m_Items[i].data = null;
            m_Items[i].item = (0 == mbh.Length) ? null : mbh[0];
            m_Items[i].container = list[i];
            m_Items[i].containerPosition = list[i].localPosition;
        }

        SetupMatrix();

        // Matrix, bounds and placement come first, then the jump to Index and the index
        // computation. The pool path in LateUpdate is skipped because this list is not
        // programmable.
        SetScrollBounds();
        Reposition();
        Scroll(Index);

        LateUpdate();

        if (null != OnCreated)
            OnCreated.Invoke();
    }

    /// <summary>
    /// At runtime, shown instances of a created list get OnItemRelease; then subscribers and cached
    /// references are dropped.
    /// </summary>
    void OnDestroy()
    {
        // 動作中じゃない場合では処理無し
        if (false == Application.isPlaying)
            return;

        // リストのクリア
        if (m_Items != null && IsProgrammable)
        {
            foreach (ItemData item in m_Items)
            {
                if (null != item.item && false == item.unused)
                    OnItemRelease(item);
            }
        }

        OnCreated = null;
        OnIndexChanged = null;
        OnPageChanged = null;
        OnScrollStopped = null;

        m_Items = null;
        m_ItemMatrix = null;

        m_ScrollPanel = null;
        m_ScrollView = null;
        m_ScrollTrans = null;

        m_ItemPool = null;

        Index = 0;
        LineIndex = 0;
        PageIndex = 0;
    }

    /// <summary>
    /// Runs each frame at runtime and directly from Create, Sort and Start. It derives page, line
    /// and element indices from ScrollValue. For created lists it also hides lines that left the
    /// visible window and shows lines that entered it.
    /// </summary>
    void LateUpdate()
    {
        if (false == Application.isPlaying)
            return;

        // After a drag (OnDragFinished), waits until the scroll view's momentum falls below
        // m_ScrollStopMomentum, then shrinks it to a tiny vector in the same direction. Clearing
        // the flag makes this happen once per drag.
        if (m_IsScrollMomentum)
        {
            if (0f >= m_ScrollStopMomentum)
            {
                // スクロールの停止を許可しない
                m_IsScrollMomentum = false;
            }
            else
            {
                // 勢いの値が自動スクロール停止を行う指定値以下か
                if (m_ScrollView.currentMomentum.magnitude < m_ScrollStopMomentum)
                {
                    // 勢いの値をドラッグの動作をキャンセルまで下げる
                    m_ScrollView.currentMomentum = m_ScrollView.currentMomentum.normalized * 0.00011f;
                    // ドラッグの慣性をキャンセル
                    m_IsScrollMomentum = false;
                }
            }
        }

        // アイテム数が０なら処理無し
        if (0 == ItemCount)
        {
            // An empty list keeps all indices at 0 and never touches the matrix, which Clear sets
            // to null.
            Index = 0;
            LineIndex = 0;
            PageIndex = 0;
            return;
        }
        int arrayLen = m_ItemMatrix.GetLength(0);
        int itemAmount = m_ItemMatrix.GetLength(1);

        // 現在のページと行の番号を計算
        float scrollCheck = ScrollValue;
        // pageCount counts whole m_ScrollSize cycles before the view. Looping reduces the value
        // into the current cycle, and the clamp keeps a non-looping overscroll within [0,
        // m_ScrollSize].
        int pageCount = Mathf.FloorToInt(scrollCheck / m_ScrollSize);
        if (m_ListLoop) scrollCheck -= (pageCount * m_ScrollSize);
        scrollCheck = Mathf.Clamp(scrollCheck, 0.0f, m_ScrollSize);

        // Rounds to the nearer page: a value of 250 with page size 230 gives 1.
        PageIndex = Mathf.RoundToInt(scrollCheck / m_PageSize);

        int listLine = 0;
        int pgMin = Mathf.FloorToInt(scrollCheck / m_PageSize);
        float amari = scrollCheck - (pgMin * m_PageSize);

        float lnMin = (amari / m_LineSize);
        int lnAmount = (pgMin <= (PageCount - 1)) ? LinePerPage : (arrayLen % LinePerPage);
        int lnMinInt = Mathf.FloorToInt(lnMin);

        if (lnMinInt < lnAmount - 1)
        {
            listLine = pgMin * LinePerPage + Mathf.RoundToInt(lnMin);
        }
        else
        {
            // With one line per page that line is always the last one. Its fraction is floored, or
            // ceiled when the view lies before the first cycle (pageCount negative).
            if (1 == LinePerPage)
            {
                if (0 <= pageCount)
                    listLine = pgMin * LinePerPage + lnMinInt + Mathf.FloorToInt((amari - (lnMinInt * m_LineSize)) / m_LineLastSize);
                else
                    listLine = pgMin * LinePerPage + lnMinInt + Mathf.CeilToInt((amari - (lnMinInt * m_LineSize)) / m_LineLastSize);
            }
            else
            {
                listLine = pgMin * LinePerPage + lnMinInt + Mathf.RoundToInt((amari - (lnMinInt * m_LineSize)) / m_LineLastSize);
            }
        }

        // LineIndex wraps or clamps the line, and Index becomes the first element of that line.
        LineIndex = listLine;
        Index = m_ItemMatrix[LineIndex, 0];

        // While no spring is animating, the smooth targets follow the view, so stepping calls
        // start from what is visible.
        SpringPanel spring = m_ScrollView.GetComponent<SpringPanel>();
        if ((null == spring) || (false == spring.enabled))
        {
            if (m_ListLoop)
            {
                m_SmoothTarget = listLine;
            }
            else
            {
                m_SmoothTarget = LineIndex;
            }

            m_SmoothTargetPage = PageIndex;
        }

        int minVisibleLineNo = listLine - 1;
        int maxVisibleLineNo = listLine + LinePerPage;

        if (m_ListLoop)
        {
            if (ItemCount > ItemPerLine * LinePerPage)
            {
                // ループかつ表示アイテム数を超えるアイテム数がある
                int itemLineCount = m_ItemMatrix.GetLength(0);
                if (1 == itemLineCount)
                {
                    minVisibleLineNo = 0;
                    maxVisibleLineNo = 0;
                }
                else if (1 == LinePerPage)
                {
                    if (0 > pageCount)
                    {
                        minVisibleLineNo -= 1;
                        maxVisibleLineNo -= 1;
                    }
                }
                
                minVisibleLineNo += (pageCount * itemLineCount);
                maxVisibleLineNo += (pageCount * itemLineCount);
            }
            else
            {
                // ループしているが、表示アイテムが１ページに収まる個数なので、ページスクロールしない
                minVisibleLineNo = Mathf.Clamp(minVisibleLineNo, 0, LineCount - 1);
                maxVisibleLineNo = Mathf.Clamp(maxVisibleLineNo, 0, LineCount - 1);
            }
        }
        else
        {
            // Without looping, or when all items fit on one page, the window is clamped to lines
            // that exist.
            minVisibleLineNo = Mathf.Clamp(minVisibleLineNo, 0, LineCount - 1);
            maxVisibleLineNo = Mathf.Clamp(maxVisibleLineNo, 0, LineCount - 1);
        }

        // 前回と同じ表示位置なら処理無し
        if (m_OldLineMin == minVisibleLineNo && m_OldLineMax == maxVisibleLineNo)
            return;

        // Only created lists recycle instances; adopted children are left as they are. Lines that
        // dropped off the start of the old window are hidden and their element indices queued.
        if (m_Items != null && IsProgrammable)
        {
            // 削除されるアイテム
            for (int i = m_OldLineMin; i < minVisibleLineNo; i++)
            {
                for (int j = 0; j < itemAmount; j++)
                {
                    int line = i;
                    if (m_ListLoop)
                        line = ((i % arrayLen) + arrayLen) % arrayLen;
                    int itemIndex = m_ItemMatrix[line, j];
                    // データがなければ処理無し
                    if (-1 == itemIndex)
                        continue;
                    if (null != m_Items[itemIndex].item && false == m_Items[itemIndex].unused)
                    {
                        OnItemHide(m_Items[itemIndex]);
                        m_ItemPool.Enqueue(itemIndex);
                        m_Items[itemIndex].unused = true;
                    }
                }
            }
            // Same for lines past the new end. These loops visit every slot of a line and skip -1
            // entries.
            for (int i = m_OldLineMax; i > maxVisibleLineNo; i--)
            {
                for (int j = 0; j < itemAmount; j++)
                {
                    int line = i;
                    if (m_ListLoop)
                        line = ((i % arrayLen) + arrayLen) % arrayLen;
                    int itemIndex = m_ItemMatrix[line, j];
                    // データがなければ処理無し
                    if (-1 == itemIndex)
                        continue;
                    if (null != m_Items[itemIndex].item && false == m_Items[itemIndex].unused)
                    {
                        OnItemHide(m_Items[itemIndex]);
                        m_ItemPool.Enqueue(itemIndex);
                        m_Items[itemIndex].unused = true;
                    }
                }
            }

            // 出現可能領域の処理
            bool isChanged = false;
            for (int i = minVisibleLineNo; i <= maxVisibleLineNo; i++)
            {
                for (int j = 0; j < itemAmount; j++)
                {
                    int line = i;
                    if (m_ListLoop)
                        line = ((i % arrayLen) + arrayLen) % arrayLen;
                    int itemIndex = m_ItemMatrix[line, j];
                    // データがなければ処理無し
                    if (-1 == itemIndex)
                        continue;

                    // ループならループ時の位置をコンテナに返還
                    if (m_ListLoop)
                    {
                        // In loop mode each container returns to its base position plus whole
                        // cycles. loopCount is floor division of the absolute line: i = −1 with 4
                        // lines gives (0/4) − 1 = −1, i = −5 gives −2, and i = 9 gives 2.
                        Vector3 pos = m_Items[itemIndex].containerPosition;
                        int loopCount = i < 0 ? ((i + 1) / arrayLen - 1) : (i / arrayLen);
                        if (m_ScrollDir == Direction.Horizontal)
                        {
                            pos.x += loopCount * m_ScrollSize;
                        }
                        else
                        {
                            pos.y -= loopCount * m_ScrollSize;
                        }
                        m_Items[itemIndex].container.localPosition = pos;
                    }

                    // A slot without an instance takes one from the pool, skipping queued indices
                    // whose slot was shown again (unused false). The instance is reparented to
                    // this container with its local position kept.
                    if (null == m_Items[itemIndex].item)
                    {
                        // 出現
                        while (true)
                        {
                            if (0 < m_ItemPool.Count)
                            {
                                int index = m_ItemPool.Dequeue();
                                if (false == m_Items[index].unused)
                                    continue;

                                m_Items[itemIndex].item = m_Items[index].item;
                                m_Items[index].item = null;
                                m_Items[index].unused = false;
                                
                                // ポジションは維持する
                                Vector3 p = m_Items[itemIndex].item.transform.localPosition;
                                m_Items[itemIndex].item.transform.parent = m_Items[itemIndex].container;
                                m_Items[itemIndex].item.transform.localPosition = p;

                                isChanged = true;
                            }
                            else
                            {
                                // 新たに生成
                                GameObject obj = ObjectManager.Instantiate(m_Prefab, m_Items[itemIndex].container);
                                // With an empty pool, a new prefab instance is created in the
                                // container at the prefab's own local position, and its IListItem
                                // component is stored.
                                obj.transform.localPosition = m_Prefab.transform.localPosition;
                                m_Items[itemIndex].item = (MonoBehaviour)(obj.GetComponent(typeof(IListItem)));
                                if (null == m_Items[itemIndex].item)
                                    CMNDebug.LogWarning("リストアイテムがIListItemを実装しているコンポーネントではありません。");
                            }
                            break;
                        }

                        // Each newly filled slot receives OnItemShow with its element index and
                        // data.
                        OnItemShow(m_Items[itemIndex]);
                    }
                    else if (m_Items[itemIndex].unused)
                    {
                        // 出現
                        OnItemShow(m_Items[itemIndex]);
                        // A slot whose own instance was only hidden shows it again; its pool entry
                        // stays queued but is now stale.
                        m_Items[itemIndex].unused = false;
                    }
                }
            }

            // The panel is refreshed only when instances changed parents during this pass.
            if (isChanged)
                m_ScrollPanel.Refresh();
        }

        // Saved for the next frame's comparison; an unchanged window returns early above.
        m_OldLineMin = minVisibleLineNo;
        m_OldLineMax = maxVisibleLineNo;
    }

    #endregion

    #region Closed Methods

    /// <summary>
    /// コンポーネントの初期化を行います。
    /// </summary>
    private void Initialize()
    {
        // The panel is the UIPanel found by FindParentComponent and must carry the
        // CMNUIScrollView. Its starting local position becomes the zero point of ScrollValue.
        if (m_IsInitialized == true)
            return;

        m_IsInitialized = true;

        m_ScrollPanel = transform.FindParentComponent<UIPanel>();
        m_ScrollView = m_ScrollPanel.GetComponent<CMNUIScrollView>();
        m_ScrollTrans = m_ScrollView.transform;

        m_ScrollPanelDefaultPos = m_ScrollPanel.transform.localPosition;

        // With a fit type, drag ends on the view or its scroll bars arm the momentum cut-off, and
        // stopping triggers the line or page snap. These assignments replace any handlers already
        // set there.
        if (m_FitType != FitType.None)
        {
            m_ScrollView.onDragFinished = this.OnDragFinished;

            if (null != m_ScrollView.horizontalScrollBar)
                m_ScrollView.horizontalScrollBar.onDragFinished = this.OnDragFinished;
            if (null != m_ScrollView.verticalScrollBar)
                m_ScrollView.verticalScrollBar.onDragFinished = this.OnDragFinished;

            m_ScrollView.onStoppedMoving = this.OnStoppedMoving;
        }

        if (Direction.Horizontal == m_ScrollDir)
            m_ScrollView.movement = UIScrollView.Movement.Horizontal;
        else
            m_ScrollView.movement = UIScrollView.Movement.Vertical;

        if (m_ScrollView.showScrollBars == UIScrollView.ShowCondition.OnlyIfNeeded)
            m_ScrollView.disableDragIfFits = true;

        // Looping turns off panel restriction and iOS-style drag emulation, so the content is not
        // held inside the first cycle.
        m_ScrollView.restrictWithinPanel = !m_ListLoop;
        m_ScrollView.iOSDragEmulation = !m_ListLoop;
    }

    /// <summary>
    /// アイテム二次配列の作成を行います
    /// </summary>
    void SetupMatrix()
    {
        // PageFit pads the last page to a full LinePerPage lines of -1, so every page has the same
        // length.
        int listLine = LineCount;
        int itemAmount = ItemPerLine;
        if (m_FitType == FitType.PageFit)
        {
            listLine = PageCount * LinePerPage;
        }

        m_ItemMatrix = new int[listLine, itemAmount];
        for (int i = 0; i < listLine; i++)
        {
            for (int j = 0; j < itemAmount; j++)
            {
                m_ItemMatrix[i, j] = -1;
            }
        }

        int item = 0;
        int line = 0;
        int maxItm = 0;
        int page = 0;

        // With equal directions, a page fills line by line within one slot, then moves to the next
        // slot, and after the last slot starts the next page. For 2 lines × 3 slots, elements 0–5
        // go to [0,0],[1,0],[0,1],[1,1],[0,2],[1,2] and element 6 to [2,0]. Otherwise element i
        // goes to [i / ItemPerLine, i % ItemPerLine].
        for (; item < ItemCount; item++)
        {
            m_ItemMatrix[line, maxItm] = item;

            if (m_ScrollDir == m_ItemDir)
            {
                if ((++line) % LinePerPage == 0)
                {
                    if ((++maxItm) % ItemPerLine == 0)
                    {
                        maxItm = 0;
                        page += 1;
                    }
                    line = LinePerPage * page;
                }
            }
            else
            {
                if ((++maxItm) % ItemPerLine == 0)
                {
                    maxItm = 0;
                    line += 1;
                }
            }
        }
    }

    /// <summary>
    /// スクロール範囲の設定を行います。
    /// </summary>
    void SetScrollBounds()
    {
        Vector3 offset = Vector3.zero;
        Vector3 size = Vector3.zero;
        int listLine = m_ItemMatrix.GetLength(0);

        // One page's size on each axis, used for the axis that does not scroll.
        float lockSize_w = m_ItemWidth * m_ItemColumnCount + (m_ItemColumnCount - 1) * m_ItemPadding.x;
        float lockSize_h = m_ItemHeight * m_ItemRowCount + (m_ItemRowCount - 1) * m_ItemPadding.y;

        if (m_ScrollDir == Direction.Horizontal)
        {
            m_PageSize = m_ItemWidth * LinePerPage + m_ItemPadding.x * (LinePerPage - 1) + m_PagePadding;
            m_LineSize = m_ItemWidth + m_ItemPadding.x;
            m_LineLastSize = m_ItemWidth + m_PagePadding;
        }
        else
        {
            m_PageSize = m_ItemHeight * LinePerPage + m_ItemPadding.y * (LinePerPage - 1) + m_PagePadding;
            m_LineSize = m_ItemHeight + m_ItemPadding.y;
            m_LineLastSize = m_ItemHeight + m_PagePadding;
        }

        // Content length is the items, plus item padding between lines inside each page, plus page
        // padding between pages. With 4 lines on 2 pages: 400 + 10×2 + 20×1 = 440, which gives
        // m_ScrollSize 460.
        if (m_ScrollDir == Direction.Horizontal)
        {
            if (listLine > 0)
            {
                size.x = (m_ItemWidth * listLine + m_ItemPadding.x * (listLine - PageCount) + m_PagePadding * (PageCount - 1));
            }
            size.y = lockSize_h;
        }
        else
        {
            if (listLine > 0)
            {
                size.y = (m_ItemHeight * listLine + m_ItemPadding.y * (listLine - PageCount) + m_PagePadding * (PageCount - 1));
            }
            size.x = lockSize_w;
        }

        if (m_ScrollDir == Direction.Horizontal)
        {
            m_ScrollSize = size.x + m_PagePadding;
        }
        else
        {
            m_ScrollSize = size.y + m_PagePadding;
        }

        // Margins are added after m_ScrollSize is fixed, so they change the bounds and the limit
        // but not the loop cycle length.
        size.x += m_ScrollLeftMargin + m_ScrollRightMargin;
        size.y += m_ScrollBottomMargin + m_ScrollTopMargin;

        // The bounds are centred so their start edge matches the clip region's start edge moved
        // inward by the softness: centre = clip centre ± (size − clip size)/2.
        if (m_ScrollDir == Direction.Horizontal)
        {
            offset.x = m_ScrollPanel.baseClipRegion.x + ((size.x - m_ScrollPanel.baseClipRegion.z) / 2f);
            offset.y = m_ScrollPanel.baseClipRegion.y;

            offset.x += m_ScrollPanel.clipSoftness.x;
        }
        else
        {
            offset.x = m_ScrollPanel.baseClipRegion.x;
            offset.y = m_ScrollPanel.baseClipRegion.y - ((size.y - m_ScrollPanel.baseClipRegion.w) / 2f);

            offset.y -= m_ScrollPanel.clipSoftness.y;
        }

        // スクロールリミット（上下、もしくは左右限界値）
        if (m_ScrollDir == Direction.Horizontal)
        {
            m_ScrollValueLimit = size.x - m_ScrollPanel.baseClipRegion.z + m_ScrollPanel.clipSoftness.x * 2f;
        }
        else
        {
            m_ScrollValueLimit = size.y - m_ScrollPanel.baseClipRegion.w + m_ScrollPanel.clipSoftness.y * 2f;
        }
        if (0f > m_ScrollValueLimit)
            m_ScrollValueLimit = 0f;

        // Adjust the bounds
        m_ScrollView.SetBounds(new Bounds(offset, size));
    }

    /// <summary>
    /// アイテムの再配置を行います
    /// </summary>
    void Reposition()
    {
        // Walks the lines in order and places each slot along the cross axis. After each line the
        // position advances by item size plus item padding, or plus page padding after a page's
        // last line. With the sizes above, lines sit at 0, −110, −230, −340. Empty slots still
        // advance.
        int lineAmount = m_ItemMatrix.GetLength(0);
        int itemAmount = m_ItemMatrix.GetLength(1);
        Vector3 vec = Vector3.zero;

        for (int i = 0; i < lineAmount; i++)
        {
            for (int j = 0; j < itemAmount; j++)
            {
                int itemNum = m_ItemMatrix[i, j];
                if (-1 != itemNum)
                    m_Items[itemNum].container.localPosition = vec;

                if (m_ScrollDir == Direction.Horizontal)
                {
                    vec.y -= m_ItemHeight + m_ItemPadding.y;
                }
                else
                {
                    vec.x += m_ItemWidth + m_ItemPadding.x;
                }
            }

            if (m_ScrollDir == Direction.Horizontal)
            {
                vec.y = 0;
                vec.x += m_ItemWidth + (((i % LinePerPage) != (LinePerPage - 1)) ? m_ItemPadding.x : m_PagePadding);
            }
            else
            {
                vec.x = 0;
                vec.y -= m_ItemHeight + (((i % LinePerPage) != (LinePerPage - 1)) ? m_ItemPadding.y : m_PagePadding);
            }
        }
    }

    /// <summary>
    /// コンテナの移動設定を行います
    /// </summary>
    void SetupContainerPosition()
    {
        // Records the positions Reposition produced as loop base positions, and empties the saved
        // window so the next LateUpdate shows every visible line.
        if (null != m_Items)
        {
            // コンテナの移動設定を行う
            for (int i = 0, imax = ItemCount; i < imax; i++)
                m_Items[i].containerPosition = m_Items[i].container.localPosition;

            m_OldLineMin = 0;
            m_OldLineMax = -1;
        }
    }
    #endregion

    #region Editor

    /// <summary>
    /// 子オブジェクトの配置計算を行います。
    /// </summary>
    public void EditorReposition()
    {
        // エディタ実行、かつ再生状態ではない場合にのみ処理可
        if ((false == Application.isEditor) || (true == Application.isPlaying))
        {
            CMNDebug.LogWarning("ListItemAdapter.EditorReposition()は使用できません。");
            return;
        }
        // Edit-mode layout of the real children in sibling order. line and itemCount are the lines
        // per page and slots per line, chosen by scroll direction as in LinePerPage and
        // ItemPerLine.
        int line = (m_ScrollDir == Direction.Horizontal) ? m_ItemColumnCount : m_ItemRowCount;
        int itemCount = (m_ScrollDir == Direction.Horizontal) ? m_ItemRowCount : m_ItemColumnCount;

        int itemNo = 0;
        int itemNoSub = 0;
        int lineSub = 0;
        Vector3 vec = Vector3.zero;
        foreach (Transform item in transform)
        {
            item.transform.localPosition = vec;

            // Equal directions: each child advances along the item direction. After line children
            // the next slot starts; after a full page the position jumps to page lineSub, computed
            // as lineSub whole page lengths including page padding.
            if (m_ScrollDir == m_ItemDir)
            {
                itemNo += 1;
                if (m_ItemDir == Direction.Horizontal)
                {
                    vec.x += (m_ItemWidth + m_ItemPadding.x);
                }
                else
                {
                    vec.y -= (m_ItemHeight + m_ItemPadding.y);
                }

                if (itemNo % line == 0)
                {
                    itemNoSub += 1;
                    if (m_ItemDir == Direction.Horizontal)
                    {
                        vec.y -= (m_ItemHeight + m_ItemPadding.y);
                    }
                    else
                    {
                        vec.x += (m_ItemWidth + m_ItemPadding.x);
                    }

                    if (itemNoSub % itemCount == 0)
                    {
                        itemNoSub = 0;
                        lineSub += 1;
                        if (m_ItemDir == Direction.Horizontal)
                        {
                            vec.y = 0;
                        }
                        else
                        {
                            vec.x = 0;
                        }
                    }

                    itemNo = line * lineSub;
                    if (m_ItemDir == Direction.Horizontal)
                    {
                        vec.x = lineSub * (m_ItemWidth * m_ItemColumnCount + m_ItemPadding.x * (m_ItemColumnCount - 1) + m_PagePadding);
                    }
                    else
                    {
                        vec.y = lineSub * -(m_ItemHeight * m_ItemRowCount + m_ItemPadding.y * (m_ItemRowCount - 1) + m_PagePadding);
                    }
                }
            }
            else
            {
                // Different directions: children fill a line slot by slot. After a full line the
                // next line starts, separated by item padding, or by page padding when that line
                // closes a page.
                itemNoSub += 1;
                if (m_ItemDir == Direction.Horizontal)
                {
                    vec.x += (m_ItemWidth + m_ItemPadding.x);
                }
                else
                {
                    vec.y -= (m_ItemHeight + m_ItemPadding.y);
                }

                if (itemNoSub % itemCount == 0)
                {
                    itemNoSub = 0;
                    itemNo += 1;
                    if (m_ItemDir == Direction.Horizontal)
                    {
                        vec.x = 0;
                        vec.y -= (m_ItemHeight + ((itemNo % line != 0) ? m_ItemPadding.y : m_PagePadding));
                    }
                    else
                    {
                        vec.y = 0;
                        vec.x += (m_ItemWidth + ((itemNo % line != 0) ? m_ItemPadding.x : m_PagePadding));
                    }
                }
            }
        }
    }

    /// <summary>
    /// エディター上でスクロールパーツの位置決めを行います。
    /// </summary>
    public void EditorScrollPositioning()
    {
        // エディタ実行、かつ再生状態ではない場合にのみ処理可
        if ((false == Application.isEditor) || (true == Application.isPlaying))
        {
            CMNDebug.LogWarning("ListItemAdapter.EditorScrollPositioning()は使用できません。");
            return;
        }
        UIPanel panel = transform.FindParentComponent<UIPanel>();
        if (panel.hasClipping == true)
        {
            // スクロールビュー領域の大きさ
            Vector4 clip = panel.finalClipRegion;
            float clip_width = clip.z;
            float clip_height = clip.w;
            if (panel.clipping == UIDrawCall.Clipping.SoftClip)
            {
                clip_width -= panel.clipSoftness.x * 2f;
                clip_height -= panel.clipSoftness.y * 2f;
            }

            // スクロールビューからアイテム列数、行数の取得
            int amountItem_width = Mathf.CeilToInt(clip_width / m_ItemWidth);
            if (clip_width - (m_ItemWidth * amountItem_width) < (m_ItemPadding.x * (amountItem_width - 1)))
            {
                amountItem_width--;
            }
            int amountItem_height = Mathf.CeilToInt(clip_height / m_ItemHeight);
            if (clip_height - (m_ItemHeight * amountItem_height) < (m_ItemPadding.y * (amountItem_height - 1)))
            {
                amountItem_height--;
            }

            this.m_ItemColumnCount = amountItem_width = Mathf.Max(1, amountItem_width);
            this.m_ItemRowCount = amountItem_height = Mathf.Max(1, amountItem_height);

            // アイテムと初期表示位置の余白の大きさ
            float rem_w = (clip_width - ((amountItem_width * m_ItemWidth) + ((amountItem_width - 1) * m_ItemPadding.x))) / 2f;
            float rem_h = (clip_height - ((amountItem_height * m_ItemHeight) + ((amountItem_height - 1) * m_ItemPadding.y))) / 2f;

            // Without PageFit the scroll axis gets no margin and page padding equals item padding.
            // PageFit turns the spare space into page padding, falling back to item padding when
            // it is negative, so a page spans the clip size.
            if (m_FitType != FitType.PageFit)
            {
                if (m_ScrollDir == Direction.Horizontal)
                {
                    rem_w = 0f;
                }
                else
                {
                    rem_h = 0f;
                }
                this.m_PagePadding = (m_ScrollDir == Direction.Horizontal) ? m_ItemPadding.x : m_ItemPadding.y;
            }
            else
            {
                this.m_PagePadding = (m_ScrollDir == Direction.Horizontal) ? (rem_w * 2f) : (rem_h * 2f);
                if (0f > m_PagePadding)
                    m_PagePadding = (m_ScrollDir == Direction.Horizontal) ? m_ItemPadding.x : m_ItemPadding.y;
            }

            this.m_ScrollLeftMargin = this.m_ScrollRightMargin = Mathf.Max(0f, rem_w);
            this.m_ScrollTopMargin = this.m_ScrollBottomMargin = Mathf.Max(0f, rem_h);
            
            // アイテムの配置方向
            if (m_ScrollDir == Direction.Horizontal)
            {
                if (m_FitType == FitType.PageFit)
                    m_ItemDir = Direction.Horizontal;
                else
                    m_ItemDir = Direction.Vertical;
            }
            else
            {
                m_ItemDir = Direction.Horizontal;
            }

            // 初期位置
            Vector3 vec = new Vector3(clip.x - clip.z / 2f + m_ScrollLeftMargin,clip.y + clip.w / 2f - m_ScrollTopMargin, 0f);
            // Moves the list root to the clip's top-left corner, inward by margins and softness,
            // plus half an item. Local position 0 then lies at the centre of the first cell.
            if (panel.clipping == UIDrawCall.Clipping.SoftClip)
            {
                vec.x += panel.clipSoftness.x;
                vec.y -= panel.clipSoftness.y;
            }
            vec.x += m_ItemWidth / 2f;
            vec.y -= m_ItemHeight / 2f;
            transform.localPosition = vec;
        }
        else
        {
            Debug.LogWarning("UIPanelにクリッピング設定がされていない為、自動パラメータ調整は行われませんでした。");
        }
        // The children are laid out with the current counts even when the clip region could not be
        // used.
        EditorReposition();
    }

    /// <summary>
    /// エディター上でスクロールリストのボックスサイズの変更処理を行います。
    /// </summary>
    public void EditorClippingAreaSetting()
    {
        // エディタ実行、かつ再生状態ではない場合にのみ処理可
        if ((false == Application.isEditor) || (true == Application.isPlaying))
        {
            CMNDebug.LogWarning("ListItemAdapter.EditorClippingAreaSetting()は使用できません。");
            return;
        }
        UIPanel panel = transform.FindParentComponent<UIPanel>();
        Vector4 clip = panel.baseClipRegion;
        // Works the other way from EditorScrollPositioning: the clip size is derived from the grid
        // size, then margins and both softness widths are added.
        clip.z = (m_ItemWidth * m_ItemColumnCount + (m_ItemColumnCount - 1) * m_ItemPadding.x);
        clip.w = (m_ItemHeight * m_ItemRowCount + (m_ItemRowCount - 1) * m_ItemPadding.y);

        clip.z += m_ScrollLeftMargin + m_ScrollRightMargin;
        clip.w += m_ScrollTopMargin + m_ScrollBottomMargin;

        if (panel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            clip.z += panel.clipSoftness.x * 2f;
            clip.w += panel.clipSoftness.y * 2f;
        }

        // A size whose rounded value is odd is increased by one, so each size is even.
        if (Mathf.RoundToInt(clip.z) % 2 != 0) clip.z += 1f;
        if (Mathf.RoundToInt(clip.w) % 2 != 0) clip.w += 1f;

        panel.baseClipRegion = clip;

        // 初期位置
        Vector4 finalClip = panel.finalClipRegion;
        // Then moves the list root the same way as EditorScrollPositioning, using the updated
        // final clip region.
        Vector3 vec = new Vector3(finalClip.x - finalClip.z / 2f + m_ScrollLeftMargin, finalClip.y + finalClip.w / 2f - m_ScrollTopMargin, 0f);
        if (panel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            vec.x += panel.clipSoftness.x;
            vec.y -= panel.clipSoftness.y;
        }
        vec.x += m_ItemWidth / 2f;
        vec.y -= m_ItemHeight / 2f;
        transform.localPosition = vec;
    }
    #endregion

    #region EventMethods

    /// <summary>
    /// スクロールが手動操作で終了したら自動移動を行います。
    /// </summary>
    private void OnDragFinished()
    {
        // 手動操作でのスクロール停止時に自動移動を許可
        m_IsScrollMomentum = true;
    }

    /// <summary>
    /// スクロールが終了したら自動移動を行います。
    /// </summary>
    private void OnStoppedMoving()
    {
        // Snaps to the line or page LateUpdate last computed from the scroll position.
        switch (m_FitType)
        {
            case FitType.LineFit:
                SmoothScrollByLine(LineIndex);
                break;

            case FitType.PageFit:
                SmoothScrollByPage(PageIndex);
                break;
        }

        // This callback is wired only when a fit type is set, so OnScrollStopped fires only in
        // that case.
        if (null != OnScrollStopped)
            OnScrollStopped.Invoke();
    }
    #endregion

    #region IListItem Wrapper

    private void OnItemShow(ItemData item)
    {
        // Each wrapper forwards only when the stored component implements IListItem, passing the
        // element index, its data and this adapter.
        IListItem listItem = item.item as IListItem;
        if (null != listItem)
            listItem.OnItemShow(item.index, item.data, this);
    }

    private void OnItemHide(ItemData item)
    {
        IListItem listItem = item.item as IListItem;
        if (null != listItem)
            listItem.OnItemHide(item.index, item.data, this);
    }

    private void OnItemRelease(ItemData item)
    {
        IListItem listItem = item.item as IListItem;
        if (null != listItem)
            listItem.OnItemRelease(item.index, item.data, this);
    }
    #endregion

    #region Sealed Internal Instance

    /// <summary>
    /// A reference type, so sorting an array of entries moves all their fields together. unused
    /// marks an instance that is still attached but hidden and queued. containerPosition is the
    /// slot's base position in the first loop cycle.
    /// </summary>
    private class ItemData
    {
        public bool unused;
        public int index;
        public object data;
        public MonoBehaviour item;
        public Transform container;
        public Vector3 containerPosition;
    }

    public sealed class BehaviourCollection : IEnumerable<MonoBehaviour>
    {
        private ListItemAdapter adapter;

        public BehaviourCollection(ListItemAdapter adapter)
        {
            this.adapter = adapter;
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerator<MonoBehaviour> GetEnumerator()
        {
            // Reads the live ItemCount on each enumeration and skips slots without an instance.
            for (int i = 0, imax = adapter.ItemCount; i < imax; ++i)
            {
                MonoBehaviour mb = adapter.GetBehaviour(i);
                if (null != mb)
                    yield return mb;
            }
        }
    }

    public sealed class ObjectCollection : IEnumerable<Transform>
    {
        private ListItemAdapter adapter;

        public ObjectCollection(ListItemAdapter adapter)
        {
            this.adapter = adapter;
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerator<Transform> GetEnumerator()
        {
            // Goes through GetObject, so in Create mode slots with no attached instance are
            // skipped.
            for (int i = 0, imax = adapter.ItemCount; i < imax; ++i)
            {
                Transform t = adapter.GetObject(i);
                if (null != t)
                    yield return t;
            }
        }
    }
    #endregion
}
