/*
 * Radio toggle for one ticket count. The LinkPrefab notification takes the child UIToggle, puts it
 * in a shared group so only one is on, preselects the prefab numbered 1 and seeds the count. The
 * TicketNum setter keeps the label in step.
 */
using ElveVia;
using UnityEngine;

public class ColosseumSoulEventTicketNumItem : CMNBehaviour
{
    /// <summary>
    /// Every instance uses this group, so the ticket radios are mutually exclusive.
    /// </summary>
    private const int RADIO_GROUP = 12;

    [SerializeField]
    [DisplayNameAttribute("枚数ラベル")]
    private CMNUILabel m_NumLabel;
    private UIToggle m_Toggle;
    private int m_TicketNum;

    public int TicketNum
    {
        get
        {
            return m_TicketNum;
        }
        set
        {
            m_TicketNum = value;
            m_NumLabel.SafeText(CMNUtil.StrFormat(TextData.GetText("Colosseum", 40700), m_TicketNum.ToString()));
        }
    }

    public bool IsSelected
    {
        get
        {
            // Reads false until a toggle has been linked.
            return (null != m_Toggle) ? m_Toggle.value : false;
        }
    }

    public void NotifyCreateLinkPrefab(LinkPrefab.SendParam param)
    {
        var toggle = param.gmo.GetComponentInChildren<UIToggle>();
        if (null != toggle)
        {
            toggle.group = RADIO_GROUP;
            toggle.value = (1 == param.number);
            m_Toggle = toggle;
            // Set on the field, not the property, so the label only updates when TicketNum is
            // assigned later.
            m_TicketNum = param.number;
        }
    }
}
