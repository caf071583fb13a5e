/// <summary>
/// Three sequential values from zero: Normal, Small, then Hide.
/// </summary>
public enum IndicatorType
{
	Normal,
	Small,
	Hide
}
