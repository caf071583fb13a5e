/*
 * Controls the special skill button, which shows one child state chosen by a key: 0 hidden, 1
 * disabled, 2 available with cosmo inject off, 3 with inject on. UpdateDisplay picks the key from
 * the current pitcher. CosmoInjectSwitch toggles between 2 and 3 and tells BattleInput.
 * SetSkillButtonStatus swaps the shown child and enables the collider only for keys 2 and 3. If
 * the window is still closing, the swap waits until the close ends.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// BattleSpecialSkillButton
/// </summary>
public class BattleSpecialSkillButton : WindowBase
{
#region variable
	
	private GameObject[]	m_BtnObjList;
	private	BoxCollider		m_Collider;
	
	/// <summary>
	/// Starts at -1 so the first SetSkillButtonStatus(0) in Awake is not skipped as unchanged.
	/// </summary>
	private	int				m_CurrentRefKey = -1;
#endregion
	
#region public
	
	/// <summary>
	/// オブジェクト群の取得
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		
		// Slots 0 to 3 are filled below, while Switch walks slots 1 to 4.
		m_BtnObjList	= new GameObject[5];
		
		m_Collider		= gameObject.GetComponent<BoxCollider>();
		if(m_Collider == null)
		{
			BattleDebug.LogError("this.m_Collider == null");
		}
		
		Transform	tmpTL		= transform.GetChild(0).transform;
		m_BtnObjList[0]			= tmpTL.FindChild("HIDE").gameObject;
		m_BtnObjList[1]			= tmpTL.FindChild("ATK_DISABLE").gameObject;
		m_BtnObjList[2]			= tmpTL.FindChild("ATK_ENABLE_ACTIVATE_OFF").gameObject;
		m_BtnObjList[3]			= tmpTL.FindChild("ATK_ENABLE_ACTIVATE_ON").gameObject;
		
		SetSkillButtonStatus(0);
	}
	
	public void Close()
	{
		Close(false);
	}
	
	/// <summary>
	/// コズモインジェクト
	/// </summary>
	public void CosmoInjectSwitch()
	{
		if(m_CurrentRefKey == 2)
		{
			SetSkillButtonStatus(3);
			BattleInput.SwitchInjectCosmoStatus(true, true);
		}
		else if(m_CurrentRefKey == 3)
		{
			SetSkillButtonStatus(2);
			BattleInput.SwitchInjectCosmoStatus(false, true);
			
			if(BattleData.isTutorial)
			{
				TutorialBattle.UpdateAttackUi(Battle.TutorialAttackUiDisplay.COLLECTING);
			}
		}
		else
		{
			BattleDebug.LogError("現在のStatusが" + m_CurrentRefKey + "なのにボタンが押されました.");
		}
	}
	
	public void UpdateDisplay(bool _display)
	{
		if (_display == false)
		{
			if (m_CurrentRefKey != 0)
			{
				Close();
			}
			SetSkillButtonStatus(0);
		}
		else
		{
			BattleUnit	tmpPitcher	= BattleBallSequence.GetCurrentPitcher();
			if (tmpPitcher == null)
			{
				Debug.LogError("pitcher == null");
				return ;
			}
			// Key 3 if cosmo is already injected. Key 2 if the pitcher is neither sealed nor under
			// UNUSABLE_SKILL and cosmo minus the skill cost stays at or above FS_POINT_MIN (e.g.
			// 500 - 300 = 200 against a minimum of 100). Otherwise key 1.
			int	tmpRefKey	= 1;
			if (tmpPitcher.injectFightingSpirit > 0)
			{
				tmpRefKey	= 3;
			}
			else if (!tmpPitcher.IsStatus(Battle.Status.Type.SEAL)
				 	 && !tmpPitcher.IsStatus(Battle.Status.Type.UNUSABLE_SKILL)	// 激痛
					 && BattleUiManager.GetCosmoValue(0) - tmpPitcher.specialSkillFightSpirit >= BattleConst.FS_POINT_MIN)
			{
				tmpRefKey	= 2;
			}
			Open();
			SetSkillButtonStatus(tmpRefKey);
		}
	}
	
	public void SetSkillButtonStatus(int _skillButtonStatus)
	{
		if (m_Collider == null)
		{
			return ;
		}
		
		m_Collider.enabled = (_skillButtonStatus == 2 || _skillButtonStatus == 3) ? true : false;
		
		//4の場合はdisableにして、refKeyの値を4→3に変更
		if(_skillButtonStatus == 4)
		{
			_skillButtonStatus = 3;
			m_Collider.enabled = false;
		}
		
		// The collider was already updated above, so a repeated key still changes the collider
		// state.
		if (m_CurrentRefKey == _skillButtonStatus)
		{
			return ;
		}
		
		m_CurrentRefKey		= _skillButtonStatus;
		
		// While the window is closing, the child swap is deferred to a coroutine that polls every
		// frame until the close ends.
		if (IsClosing == true)
		{
			StartCoroutine(SwitchCoroutine(_skillButtonStatus));
		}
		else
		{
			Switch(_skillButtonStatus);
		}
	}
	
	public void ColliderCheck(bool _cosmoIsFlying)
	{
		if (_cosmoIsFlying == true)
		{
			m_Collider.enabled	= false;
			return ;
		}
		
		// Any key other than 0 or 1 re-enables the collider, including a key 3 that came from
		// status 4 with its collider off.
		m_Collider.enabled	= (m_CurrentRefKey == 0 || m_CurrentRefKey == 1) ? false : true;
	}
#endregion
	
	
#region private
	private IEnumerator SwitchCoroutine(int _skillButtonStatus)
	{
		while (true)
		{
			if (IsClosing == false)
			{
				break;
			}
			yield return null;
		}
		Switch(_skillButtonStatus);
	}
	
	private void Switch(int _skillButtonStatus)
	{
		// Slot 0 (HIDE) is never touched here; key 0 turns off every other state object.
		for (int i = 1 ; i < 5 ; ++i)
		{
			m_BtnObjList[i].SafeActive( (i == _skillButtonStatus) ? true : false );
		}
	}
#endregion	// private
}
