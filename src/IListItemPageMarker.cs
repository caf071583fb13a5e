/// <summary>
/// Create, enable and disable callbacks for a marker, each given an index and a ListItemAdapter.
/// </summary>
public interface IListItemPageMarker
{
	void OnCreateMarker(int index, ListItemAdapter adapter);

	void OnEnableMarker(int index, ListItemAdapter adapter);

	void OnDisableMarker(int index, ListItemAdapter adapter);
}
