/*
 * Keeps a group of child UIToggles in sync: the first toggle means "all", and the rest are
 * individual items. Item states are packed into an int mask in which toggle i (i ≥ 1) is bit i-1.
 * Reset collects and optionally sorts the toggles, applies a starting mask and subscribes
 * OnChangeSelect to each toggle's change event. OnChangeSelect turns any click into a new mask and
 * writes it back to every toggle. Checking the first toggle selects everything, a full mask shows
 * only the first toggle checked, and a change that would clear every bit is undone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElveVia;

/// <summary>
/// チェックボックスの状態遷移機能(NGUI用)
/// </summary>
public class UICheckBoxGroupController : CMNBehaviour
{
    List<UIToggle> m_ToggleList = null;
    EventDelegate  m_ToggleEventDelegate = null;

    /// <summary>
    /// int.MaxValue has every low bit set, so the default start selects everything; Reset trims it
    /// to the bits that have toggles.
    /// </summary>
    int m_currentFlag = int.MaxValue;
    public int CurrentFlag{get{return m_currentFlag;}}

    /// <summary>
    /// 初期化
    /// </summary>
    public void Awake()
    {
        // A single shared delegate instance, so DetachEventDelegate removes exactly what
        // AttacheEventDelegate added.
        m_ToggleEventDelegate = new EventDelegate( this.OnChangeSelect );
        m_currentFlag         = int.MaxValue;
    }

    //--------------------------------------------------------
    /// <summary>
    /// 開始
    /// </summary>
    //--------------------------------------------------------
    public void Start()
    {
        // Sorting by name makes the bit order follow GameObject names rather than hierarchy order.
        Reset( m_currentFlag, SortByNameAsc );
    }

    //--------------------------------------------------------
    /// <summary>
    /// ソートメソッド(昇順名前ソート)
    /// </summary>
    //--------------------------------------------------------
    public static int SortByNameAsc( UIToggle t1, UIToggle t2)
    {
        // string.CompareTo is culture-sensitive and compares character by character, so "Toggle10"
        // sorts before "Toggle2".
        return t1.gameObject.name.CompareTo( t2.gameObject.name );
    }

    //--------------------------------------------------------
    /// <summary>
    /// ソートメソッド(降順名前ソート)
    /// </summary>
    //--------------------------------------------------------
    public static int SortByNameDsc( UIToggle t1, UIToggle t2)
    {
        return t2.gameObject.name.CompareTo( t1.gameObject.name );
    }

    //--------------------------------------------------------
    /// <summary>
    /// 初回リセット (全て無効の場合は、全て有効に)
    /// </summary>
    //--------------------------------------------------------
    public void Reset(int defaultSelect = int.MaxValue, Comparison<UIToggle> sortCompare = null, bool inactiveInclude = true)
    {
        // Unsubscribes the previous toggles before the list is replaced, so no old toggle keeps
        // calling OnChangeSelect.
        DetachEventDelegate();

        // Includes toggles on this GameObject itself and, by default, inactive ones.
        m_ToggleList = new List<UIToggle>( this.gameObject.GetComponentsInChildren<UIToggle>(inactiveInclude) );

        if (sortCompare != null)
        {
            m_ToggleList.Sort( sortCompare );
        }

        bool isCheckAll = IsAllSelected( defaultSelect );

        // States are applied before the delegate is attached, so these writes do not trigger
        // OnChangeSelect.
        SetCheckBoxFlag( isCheckAll, defaultSelect );
        
        // Example with four toggles (three item bits): the default int.MaxValue & 7 stores 7.
        m_currentFlag = defaultSelect & GetAllSelectFlag();

        AttacheEventDelegate();
    }

    //--------------------------------------------------------
    /// <summary>
    /// チェックボックスの状態変更
    /// </summary>
    //--------------------------------------------------------
    private void SetCheckBoxFlag(bool isCheckAll, int flag)
    {
        if ( null == m_ToggleList || 0 == m_ToggleList.Count )
        {
            return;
        }
        if ( true == isCheckAll )
        {
            // Full selection shows only the first toggle checked; the item toggles are cleared
            // while the stored mask stays full.
            m_ToggleList[0].value = true;
            for(int i = 1; i < m_ToggleList.Count; ++i)
            {
                m_ToggleList[i].value = false;
            }
        }
        else
        {
            m_ToggleList[0].value = false;
            for(int i = 1; i < m_ToggleList.Count; ++i)
            {
                // Toggle i reads bit i-1; for example, flag 5 (binary 101) checks toggles 1 and 3.
                m_ToggleList[i].value = ( 0 != (flag & (1 << (i-1))) )? true: false;
            }
        }
    }

    //--------------------------------------------------------
    /// <summary>
    /// チェックボックスの状態通知を受け取るように設定
    /// </summary>
    //--------------------------------------------------------
    private void AttacheEventDelegate()
    {
        if ( null == m_ToggleList )
        {
            return;
        }

        foreach ( UIToggle toggle in m_ToggleList)
        {
            EventDelegate.Add( toggle.onChange, m_ToggleEventDelegate);
        }
    }

    //--------------------------------------------------------
    /// <summary>
    /// チェックボックスの状態通知を受け取らないように設定
    /// </summary>
    //--------------------------------------------------------
    private void DetachEventDelegate()
    {
        if ( null == m_ToggleList )
        {
            return;
        }

        foreach( UIToggle toggle in m_ToggleList)
        {
            EventDelegate.Remove( toggle.onChange, m_ToggleEventDelegate);
        }
    }

    //--------------------------------------------------------
    /// <summary>
    /// チェックボックスの状態変更通知
    /// </summary>
    //--------------------------------------------------------
    public void OnChangeSelect()
    {
        if ( null == m_ToggleList || 0 == m_ToggleList.Count )
        {
            return;
        }

        // Whether the previous state was "all" decides if a checked first toggle is a new request
        // or has simply stayed on.
        bool isAllCheckBefore = IsAllSelected( m_currentFlag );

        int newFlag = GetCheckBoxFlag();

        // The first toggle newly turned on selects every bit. Otherwise the item toggles decide,
        // so clicking an item while "all" is shown narrows the selection to that item.
        if ( true == m_ToggleList[0].value && false == isAllCheckBefore )
        {
            newFlag = GetAllSelectFlag();
        }

        // A mask of 0 would leave nothing selected, so the previous mask is kept. For example,
        // unchecking the only checked item checks it again.
        if ( 0 == newFlag )
        {
            newFlag = m_currentFlag;
        }

        bool isCheckAll = IsAllSelected( newFlag );

        m_currentFlag = newFlag;
        SetCheckBoxFlag( isCheckAll, newFlag );
    }

    //--------------------------------------------------------
    /// <summary>
    /// チェックボックスの状態をビットフラグに格納
    /// </summary>
    //--------------------------------------------------------
    private int GetCheckBoxFlag()
    {
        if ( null == m_ToggleList )
        {
            return 0;
        }

        int toggleCount = m_ToggleList.Count;
        // One toggle or none leaves no item bits, so the mask is 0.
        if ( 1 >= toggleCount )
        {
            return 0;
        }
        int flag = 0;
        for( int i = 1; i < toggleCount; ++i )
        {
            if ( true == m_ToggleList[i].value )
            {
                // Toggle i sets bit i-1; toggle 1 is bit 0.
                flag |= ( 1 << ((i-1) & 0x1F) );
            }
        }
        return flag;
    }
    
    //--------------------------------------------------------
    /// <summary>
    /// チェックボックス全項目数のビットフラグ値を取得
    /// </summary>
    //--------------------------------------------------------
    private int GetAllSelectFlag()
    {
        if ( null == m_ToggleList )
        {
            return 0;
        }

        int toggleCount = m_ToggleList.Count;
        if ( 1 >= toggleCount )
        {
            return 0;
        }
        int flag = 0;
        for( int i = 1; i < toggleCount; ++i )
        {
            // Example: five toggles set bits 0–3, giving 15.
            flag |= ( 1 << ((i-1) & 0x1F) );
        }
        return flag;
    }

    //--------------------------------------------------------
    /// <summary>
    /// チェックボックスが全ての項目にチェックが入っているか
    /// </summary>
    //--------------------------------------------------------
    private bool IsAllSelected( int flag )
    {
        if ( null == m_ToggleList )
        {
            return false;
        }

        int toggleCount = m_ToggleList.Count;
        if ( 1 >= toggleCount )
        {
            // With one toggle or none, nothing counts as all selected.
            return false;
        }

        for ( int i = 1; i < toggleCount; ++i )
        {
            // Only bits that have a toggle are tested, so extra high bits, such as those in
            // int.MaxValue, do not matter.
            if ( 0 == (flag & (1 << (i-1))) )
            {
                return false;
            }
        }
        return true;
    }
}
