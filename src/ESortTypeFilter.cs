/// <summary>
/// Each nonzero value is a separate bit, so filters can be combined bitwise. eNone is zero.
/// </summary>
public enum ESortTypeFilter
{
	eNone = 0,
	eProtect = 1,
	eAssign = 2,
	eRarity1 = 4,
	eRarity2 = 8,
	eRarity3 = 0x10,
	eRarity4 = 0x20,
	eBTType1 = 0x40,
	eBTType2 = 0x80,
	eBTType3 = 0x100,
	eLimitBreak = 0x200
}
