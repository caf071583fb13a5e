/// <summary>
/// Show, hide and release callbacks, each given an index, an item object and a ListItemAdapter.
/// </summary>
public interface IListItem
{
	void OnItemShow(int index, object item, ListItemAdapter adapter);
	void OnItemHide(int index, object item, ListItemAdapter adapter);
	void OnItemRelease(int index, object item, ListItemAdapter adapter);
}
