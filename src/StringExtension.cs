/// <summary>
/// Extension methods on strings.
/// </summary>
public static class StringExtension
{
	/// <summary>
	/// This text with {0}, {1}... replaced by the arguments (CMNUtil.StrFormat).
	/// </summary>
	public static string StrFormat(this string format, params object[] args)
	{
		return CMNUtil.StrFormat(format, args);
	}
}
