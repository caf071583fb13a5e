/*
 * Window that shows one of two indicator variants, normal or small, each with its own label, or
 * neither. Show picks the variant from the indicator type, fills that variant's label with the
 * given text or a default system text, and then activates the whole object. Hide deactivates the
 * object.
 */
using UnityEngine;
using ElveVia;

public class ConnectingGadget : WindowBase
{
	#region Object
	[SerializeField] [DisplayNameAttribute("通常")] GameObject m_ObjNormal;
	[SerializeField] [DisplayNameAttribute("通常(Label)")] UILabel m_LabelNormal;
	[SerializeField] [DisplayNameAttribute("小")] GameObject m_ObjSmall;
	[SerializeField] [DisplayNameAttribute("小(Label)")] UILabel m_LabelSmall;
	#endregion

	#region Public Functions
	public void Enable()
	{
		this.gameObject.SetActive(true);
	}
	public void Disable()
	{
		this.gameObject.SetActive(false);
	}
	#endregion

	#region Event Handlers
	public void Show(IndicatorType size, string text = "")
	{
		switch (size) {
		case IndicatorType.Normal:
			m_ObjNormal.SafeActive(true);
			m_ObjSmall.SafeActive(false);
			if (string.IsNullOrEmpty (text)) {
				m_LabelNormal.SafeText (ElveVia.TextData.GetText ("System", 10001));
			} else {
				m_LabelNormal.SafeText (text);
			}
			break;
		case IndicatorType.Small:
			m_ObjNormal.SafeActive(false);
			m_ObjSmall.SafeActive(true);
			if (string.IsNullOrEmpty (text)) {
				m_LabelSmall.SafeText (ElveVia.TextData.GetText ("System", 10001));
			} else {
				m_LabelSmall.SafeText (text);
			}
			break;
		// Both variants are hidden here, but the object itself is still activated below, which
		// leaves an empty window showing.
		case IndicatorType.Hide:
			m_ObjNormal.SafeActive(false);
			m_ObjSmall.SafeActive(false);
			break;
		}
		this.Enable ();
	}

	public void Hide(){
		this.Disable ();
	}
	#endregion
}
