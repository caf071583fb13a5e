/// <summary>
/// Extension methods on NGUI's UILabel.
/// </summary>
public static class UILabelExtension
{
	/// <summary>
	/// Sets the text; does nothing on a null label. A null text shows as empty.
	/// </summary>
	public static void SafeText(this UILabel label, string text)
	{
		if (label != null)
		{
			label.text = text ?? string.Empty;
		}
	}
}
