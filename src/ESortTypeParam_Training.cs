/// <summary>
/// Four sequential values from zero: eID, eTime, eMoney, then eMapItem.
/// </summary>
public enum ESortTypeParam_Training
{
	eID,
	eTime,
	eMoney,
	eMapItem
}
