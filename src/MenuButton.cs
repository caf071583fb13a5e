/*
 * Shows one text on both the ON and OFF versions of a button and turns on the version that matches
 * a flag, with an optional period label group. OnClickBtn fires the onClick delegates of the
 * UIEventTrigger on this object as if it had been clicked. OnEnable moves the ON object's
 * animations to their end and stops them.
 */
using UnityEngine;

public class MenuButton : ElveVia.CMNBehaviour
{
	[SerializeField, DisplayName("ON時のラベル")] private CMNUILabel m_LabelOnText = null;	// ON時のラベル
	[SerializeField, DisplayName("OFF時のラベル")] private CMNUILabel m_LabelOffText = null;	// OFF時のラベル
	[SerializeField, DisplayName("ON時のオブジェクト")] private GameObject m_ObjOn = null;	// Onボタン
	[SerializeField, DisplayName("OFF時のオブジェクト")] private GameObject m_ObjOff = null;	// Offボタン

	[SerializeField, DisplayName("親オブジェクト"), BeginGroup("期限")] private GameObject m_ObjPeriod = null;	// period親
	[SerializeField, DisplayName("期限親")] private CMNUILabel m_LabelPeriodParent = null;	// period親ラベル
	[SerializeField, DisplayName("期限"), EndGroup] private CMNUILabel m_LabelPeriod = null;	// period子ラベル

	private UIEventTrigger m_EventTrigger = null;

	public void OnClickBtn()
	{
		// The trigger is looked up on the first click and cached.
		if(m_EventTrigger == null)
		{
			m_EventTrigger = this.GetComponent<UIEventTrigger>();
		}

		if(m_EventTrigger != null)
		{
			// current is set around Execute so that handlers reading UIEventTrigger.current see
			// this trigger. It is cleared afterwards.
			UIEventTrigger.current = m_EventTrigger;

			EventDelegate.Execute(m_EventTrigger.onClick);
			
			UIEventTrigger.current = null;
		}
	}

	// OnOffをセットする
	public void SetData(string text, bool flag)
	{
		m_LabelOnText.text = text;
		m_LabelOffText.text = text;
		m_ObjOn.SetActive(flag);
		m_ObjOff.SetActive(!flag);
	}

	public void SetPeriod(string textParent, string textChild, bool flag = true)
	{
		m_ObjPeriod.SafeActive(flag);
		m_LabelPeriodParent.SafeText(textParent);
		m_LabelPeriod.SafeText(textChild);
	}

	private void OnEnable()
	{
		if(m_ObjOn == null || m_ObjOn.animation == null)
		{
			return;
		}

		// Each state is enabled and moved to its end time. Sample applies that pose before Rewind
		// and Stop reset and halt the states.
		foreach(AnimationState state in m_ObjOn.animation)
		{
			state.enabled = true;
			state.time = state.length;
		}

		m_ObjOn.animation.Sample();
		m_ObjOn.animation.Rewind();
		m_ObjOn.animation.Stop();
	}
}
