namespace ElveVia
{
	/// <summary>
	/// Category names of the text table (TextData.GetText).
	/// </summary>
	public static class TextCategory
	{
		public const string System = "System";
		public const string Colosseum = "Colosseum";
	}
}
