/*
 * Shows the power and hit-rate preview for an attack, with up and down correction percentages for
 * damage and hit, plus the special skill's name and cosmo cost. Linked correction prefabs register
 * through the two ReceiveLinkPrefab methods, which fill a 2x2 table of labels and arrows with one
 * row per correction type. SetData writes into that table, so both prefabs must arrive before it
 * runs. Start sets the static captions and begins in the cosmo-off state. View opens or closes the
 * window only when the requested state changes.
 */
using UnityEngine;


/// <summary>
/// BattlePowerGadgetController.
/// </summary>
public class BattlePowerGadgetController : WindowBase
{
	#region variable
	
	[SerializeField][DisplayName("パワー")]
	private CMNUILabel		m_uiPower;
	[DisplayName("命中")]
	[SerializeField]
	private CMNUILabel		m_uiHitRate;
	[DisplayName("必殺技名")]
	[SerializeField]
	private CMNUILabel		m_uiSpSkillName;
	[DisplayName("消費コズモ量")]
	[SerializeField]
	private CMNUILabel		m_uiSpSkillCosmo;
	
	/// <summary>
	/// Rows are indexed by PowerGadgetCorrectionType cast to int, and SetData reads row 0 as damage
	/// and row 1 as hit rate. Column 0 is the plus side and column 1 the minus side.
	/// </summary>
	private CMNUILabel[,]	m_CorrectionLabelList		= null;
	private GameObject[,]	m_CorrectionArrowObjList	= null;
	
	/// <summary>
	/// Index 0 is the CosmoOFF object and index 1 is CosmoON; SetSpSkill shows exactly one of them.
	/// </summary>
	private GameObject[]	m_SpSkillLabelList			= null;
	
	private int				m_Power			= 0;
	private int				m_HitRate		= 0;
	
	/// <summary>
	/// Logical visibility; it starts false, so a first View(false) does nothing.
	/// </summary>
	private bool			m_ViewEnable;
	#endregion
	
	#region public
	/// <summary>
	/// Receives the link prefab.
	/// </summary>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	public void ReceiveLinkPrefab_PowerRevision(LinkPrefab.SendParam param)
	{
		CorrectionVarNullCheck(Battle.PowerGadgetCorrectionType.POWER, param.gmo);
	}
	
	/// <summary>
	/// Receives the link prefab.
	/// </summary>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	public void ReceiveLinkPrefab_HitRevision(LinkPrefab.SendParam param)
	{
		CorrectionVarNullCheck(Battle.PowerGadgetCorrectionType.HIT_PROB, param.gmo);
	}
	
	public override void Start()
	{
		base.Start();
		
		SetLabelText("[Label]DmgText",			24284);
		SetLabelText("[Label]HitRateText",		24285);
		SetLabelText("[Label]SkillText",		24390);
		SetLabelText("[Label]SkillCosmoText",	24391);
		SetLabelText("[Label]SkillCosmoInjected",	24392);
		
		// Built in Start, so SetSpSkill calls made before it leave the objects unchanged.
		m_SpSkillLabelList	= new GameObject[2];
		m_SpSkillLabelList[0]				= transform.FindChild("CosmoOFF").gameObject;
		m_SpSkillLabelList[1]				= transform.FindChild("CosmoON").gameObject;
		
		SetSpSkill(false);
	}
	#endregion
	
	#region private
	private void SetLabelText(string objectName, int setStringNo)
	{
		Transform	tmpTf	= transform.FindName(objectName);
		if(tmpTf == null){BattleDebug.LogError("tmpTf == null at " + objectName);	return;}
		
		CMNUILabel	tmpLabel	= tmpTf.GetComponent<CMNUILabel>();
		if(tmpLabel == null){BattleDebug.LogError("tmpLabel == null at " + objectName);	return;}
		
		tmpLabel.SafeText(ElveVia.TextData.GetText("Battle", setStringNo));
	}
	
	public void SetSpSkill(bool enable)
	{
		if(m_SpSkillLabelList != null && m_SpSkillLabelList.Length > 1)
		{
			m_SpSkillLabelList[0].SafeActive(!enable);
			m_SpSkillLabelList[1].SafeActive(enable);
		}
	}
	
	private void CorrectionVarNullCheck(Battle.PowerGadgetCorrectionType setType, GameObject gmo)
	{
		// Both tables are created on the first prefab received and shared by both, so either
		// arrival order fills its own row.
		if(m_CorrectionLabelList == null)
		{
			m_CorrectionLabelList	= new	CMNUILabel[2, 2];
		}
		
		if(m_CorrectionArrowObjList == null)
		{
			m_CorrectionArrowObjList	= new	GameObject[2, 2];
		}
		
		int	tmpTypeNum	= (int)setType;
		
		m_CorrectionLabelList[tmpTypeNum, 0]	= gmo.transform.FindPath("Value/[Label]PlusValue").GetComponent<CMNUILabel>();
		m_CorrectionLabelList[tmpTypeNum, 1]	= gmo.transform.FindPath("Value/[Label]MinusValue").GetComponent<CMNUILabel>();
		
		m_CorrectionArrowObjList[tmpTypeNum, 0]	= gmo.transform.FindPath("Arrow/UP").gameObject;
		m_CorrectionArrowObjList[tmpTypeNum, 1]	= gmo.transform.FindPath("Arrow/DOWN").gameObject;
	}
	
	public void SetData(bool unitExist, int power, int hitRate, int dmgRate, int hitAdded, BattleSpecialSkillData skillData)
	{		
		m_Power			= power;
		m_HitRate		= hitRate;
		
		string tmpStr;
		// Power above 9999 is capped in the text: 12000 shows as 9999+, while 9999 shows in full.
		if(m_Power > 9999)
		{
			tmpStr	= "9999+";
		}
		else
		{
			tmpStr	= m_Power.ToString();
		}
		
		m_uiHitRate.SafeText(m_HitRate.ToString());
		m_uiPower.SafeText(tmpStr);
		
		// With no skill data, the name and cosmo labels keep whatever they showed before.
		if(skillData != null)
		{
			m_uiSpSkillName.SafeText(skillData.skill_name.ToString());
			// need_fs_value is divided by 100 with integer division, so 250 shows as 2.
			m_uiSpSkillCosmo.SafeText((skillData.need_fs_value / 100).ToString());
		}
		
		// A positive rate fills only the plus label and a negative one only the minus label.
		// dmgRate 15 gives +15% with an empty minus label, -5 gives -5% with the sign coming from
		// ToString, and 0 leaves both empty.
		m_CorrectionLabelList[0, 0].SafeText((dmgRate > 0) ? ("+" + dmgRate.ToString() + "%") : string.Empty);
		m_CorrectionLabelList[0, 1].SafeText((dmgRate < 0) ? (dmgRate.ToString() + "%")  : string.Empty);
		
		m_CorrectionLabelList[1, 0].SafeText((hitAdded > 0) ? ("+" + hitAdded.ToString() + "%") : string.Empty);
		m_CorrectionLabelList[1, 1].SafeText((hitAdded < 0) ? (hitAdded.ToString() + "%")  : string.Empty);
		
		// Arrows follow the same sign rule: up for positive, down for negative, and neither for
		// zero.
		m_CorrectionArrowObjList[0, 0].SafeActive( (dmgRate > 0) ? true : false );
		m_CorrectionArrowObjList[0, 1].SafeActive( (dmgRate < 0) ? true : false );
		m_CorrectionArrowObjList[1, 0].SafeActive( (hitAdded > 0) ? true : false );
		m_CorrectionArrowObjList[1, 1].SafeActive( (hitAdded < 0) ? true : false );
	}
	
	public void AddData(int power, int hitRate)
	{
		// Adds onto the values from the last SetData and writes the power in full, without the
		// 9999+ cap.
		m_Power			+= power;
		m_HitRate		+= hitRate;

		m_uiPower.SafeText(m_Power.ToString());
		m_uiHitRate.SafeText(m_HitRate.ToString());
	}
	
	public void View(bool enable)
	{
		// Skips repeated requests so that Open and Close run only on a real change.
		if(m_ViewEnable == enable)
		{
			return;
		}
		
		m_ViewEnable	= enable;
		
		if(enable)
		{
			Open();
		}
		else
		{
			Close(false);
		}
	}
	
	public void ViewEnable(bool enable)
	{
		// Toggles the game object only while the gadget is logically shown; when it is hidden the
		// call is ignored.
		if(m_ViewEnable)
		{
			gameObject.SafeActive(enable);
		}
	}
	#endregion
}
