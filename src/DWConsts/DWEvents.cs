namespace DWConsts
{
	/// <summary>
	/// Results that event handlers (e.g. list item clicks) return.
	/// </summary>
	public enum DWEvents
	{
		/// <summary>Nothing further: the handler dealt with the event.</summary>
		NONE = 0,
	}
}
