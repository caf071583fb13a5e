/// <summary>
/// Where a packet member is placed when the packet is packed.
/// </summary>
public enum PackType
{
	/// <summary>
	/// The member sits at its key's index in the packet's array.
	/// </summary>
	arrayH,
}
