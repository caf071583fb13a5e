/// <summary>
/// The game's grid (NGUI's UIGrid).
/// </summary>
public class CMNUIGrid : UIGrid
{
	/// <summary>
	/// Places the children again now, e.g. after some of them were shown or hidden.
	/// </summary>
	public void RefreshPosition()
	{
		Reposition();
	}
}
