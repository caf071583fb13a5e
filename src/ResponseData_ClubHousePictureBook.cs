/*
 * Carries the picture book response as three serialized arrays: skills, units and skill
 * parameters.
 */
using System;
using Cosmicball;

/// <summary>
/// 図鑑 レスポンス (clubhouse/PictureBook)
/// </summary>
[Serializable]
public class ResponseData_ClubHousePictureBook : ResponseData_Base
{
	public SkillData[] skillArray;
	public UnitData[] unitArray;
	public SkillParamData[] skillParamArray;
}
