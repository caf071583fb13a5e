/// <summary>
/// Two sequential values: eNumber is zero and eDate is one.
/// </summary>
public enum ESortTypeParam_Emblem
{
	eNumber,
	eDate
}
