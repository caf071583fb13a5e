/*
 * Adapts the untyped IListItem callbacks of a ListItemAdapter to a struct item type T. Each
 * callback first records the item's index and adapter, then passes the item, cast to T, to the
 * matching abstract hook that a subclass implements. ItemData reads and writes the adapter's slot
 * at the recorded index, so it only works after one of the callbacks has run.
 */
using UnityEngine;
using ElveVia;

// アイテム情報が構造体の場合
public abstract class ListItemGeneric<T> : CMNBehaviour , IListItem where T : struct
{
    protected int	itemIndex = 0;
    protected ListItemAdapter parentAdapter = null;
    
    protected abstract void OnItemShow(int index, T item );
    protected abstract void OnItemHide(int index, T item );
    protected abstract void OnItemRelease(int index, T item );
	
    //--------------------------------------------------------
    // データストア
    //--------------------------------------------------------
    public T ItemData
    {
        get{ return (T)parentAdapter[itemIndex]; }
        // T is a value type, so edits must be written back to the adapter as a whole value.
        // Setting also re-runs the show hook so the display picks up the change.
        set{ parentAdapter[itemIndex] = value; OnItemShow(itemIndex, value);}
    }    
    
    //--------------------------------------------------------
    // IListItem
    //--------------------------------------------------------
    public void OnItemShow(int index , object item , ListItemAdapter adapter )
    {
        this.itemIndex = index;
        this.parentAdapter = adapter;   
        OnItemShow( index, (T)item );
    }
    public void OnItemHide(int index , object item , ListItemAdapter adapter )
    {
        this.itemIndex = index;
        this.parentAdapter = adapter; 
        OnItemHide( index, (T)item );
    }
    public void OnItemRelease(int index , object item , ListItemAdapter adapter )
    {
        this.itemIndex = index;
        this.parentAdapter = adapter; 
        OnItemRelease( index, (T)item ); 
    }
}
