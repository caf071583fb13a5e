/// <summary>
/// Values 1 through 0x80 are single bits, so training filters combine in one mask.
/// </summary>
public enum ESortTypeFilter_Training
{
	eNone = 0,
	eTypeNothing = 1,
	eTypeAttack = 2,
	eTypeDefense = 4,
	eTypeHp = 8,
	eTypeOutside = 0x10,
	eTypeHeal = 0x20,
	eTypeSpAttack = 0x40,
	eTypeOther = 0x80
}
