/// <summary>
/// A pair of ints.
/// </summary>
public struct Vector2i
{
	public int x;
	public int y;
}
