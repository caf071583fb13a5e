using System;
using Cosmicball;

/// <summary>
/// ガチャ ユニット情報取得 レスポンス (gacha/GetUnit)
/// </summary>
[Serializable]
public class ResponseData_GachaGetUnit : ResponseData_Base
{
	public UnitData unit_data;
	public SkillData[] skillArray;
	public SkillParamData[] skillParamArray;
}
