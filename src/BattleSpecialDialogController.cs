/*
 * Fills the special-skill dialog with the name and long description of a unit's special skill,
 * looked up by its id and the first entry of its level array; nothing changes when no data is
 * found.
 */
using UnityEngine;
using Cosmicball;

public class BattleSpecialDialogController : WindowBase
{
#region 変数
	
	[DisplayName("必殺技名")]
	[SerializeField]
	private CMNUILabel	m_uiName;
	[DisplayName("説明")]
	[SerializeField]
	private CMNUILabel	m_uiText;
	#endregion
	
#region public
	public void SetData(BattleUnit unit)
	{
		BattleSpecialSkillData	data	= BattleSpecialSkill.GetSkillData(unit.specialSkillId, unit.specialSkillLevel[0]);
		if(data != null)
		{
			m_uiName.SafeText(data.skill_name);
			m_uiText.SafeText(data.long_description);
		}
	}
#endregion
}
