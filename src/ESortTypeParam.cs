/// <summary>
/// Sequential values from zero, eType through eDate, with no explicit numbers given.
/// </summary>
public enum ESortTypeParam
{
	eType,
	eRarity,
	eLv,
	eCost,
	eHP,
	eSTR,
	eVIT,
	eDEX,
	eAGI,
	eUniqueSkillLv,
	eSell,
	eRace,
	eCharacterId,
	eDate
}
