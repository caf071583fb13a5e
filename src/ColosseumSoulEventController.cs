/*
 * Runs the soul-event challenge screen. SetData shows the ticket count the player holds and fills
 * the ticket radio items from the server's soul data. CheckEnableButtonChallenge blocks a
 * challenge when the selected radio costs more tickets than the player holds, and offers the
 * exchange menu instead. OnSelectRivalTeam stores the chosen difficulty and opens the confirm
 * dialog. RequestEntry then sends the room-creation request built from the selected radio's ticket
 * count, that difficulty, the selected team and the runtime helper IDs.
 */
using ElveVia;
using System.Collections.Generic;
using UnityEngine;

public class ColosseumSoulEventController : ColosseumEventControllerBase
{
    protected override int OnChallengeMenuID
    {
        get
        {
            return 27;
        }
    }

    protected override int OnTeamSelectMenuID
    {
        get
        {
            return 8;
        }
    }

    [DisplayNameAttribute("所持チケット数ラベル")]
    [SerializeField]
    private CMNUILabel m_TicketNumLabel;
    /// <summary>
    /// Filled once in Awake in child hierarchy order; SetData maps this order onto ticket_num_list
    /// indices.
    /// </summary>
    private List<ColosseumSoulEventTicketNumItem> m_RadioList;
    /// <summary>
    /// Set only by OnSelectRivalTeam and read in RequestEntry, so it stays 0 until a rival
    /// difficulty is chosen.
    /// </summary>
    private int m_SelectDifficulty;
    /// <summary>
    /// Holdings as of the last SetData; nothing here refreshes it after an exchange.
    /// </summary>
    private int m_CurrentTicketNum;
    /// <summary>
    /// Created on the first ticket shortage and reused on later ones.
    /// </summary>
    private AppDialog m_TicketErrorDialog;

    public override void Awake()
    {
        base.Awake();
        // No includeInactive argument is passed, so radio items inactive at Awake are never
        // collected.
        m_RadioList = new List<ColosseumSoulEventTicketNumItem>(GetComponentsInChildren<ColosseumSoulEventTicketNumItem>());
    }

    public override void SetData(ColosseumScene.ColosseumSeverData data, ColosseumScene.ColosseumCtrlParam param)
    {
        SettingWidget(TextData.GetText("Caption", 400505), string.Empty);
        base.SetData(data, param);
        var soul_data = data.eventData.soul_data;
        m_CurrentTicketNum = soul_data.have_ticket_num;
        m_TicketNumLabel.SafeText(CMNUtil.StrFormat(TextData.GetText("Colosseum", 40700), m_CurrentTicketNum.ToString()));
        var idx = 0;
        var num = soul_data.ticket_num_list.Length;
        // Example: with 3 radios and a list of length 2, the first two show list values 0 and 1
        // and the third is hidden; list entries beyond the radio count are ignored.
        foreach (var item in m_RadioList)
        {
            item.gameObject.SetActive(idx < num);
            if (idx < num)
            {
                item.TicketNum = soul_data.ticket_num_list[idx];
            }
            idx++;
        }
    }

    public void OnClickButtonExchange()
    {
        var appScene = SceneBase.Instance as AppScene;
        appScene.OpenMenu(9);
    }

    protected override bool CheckEnableButtonChallenge()
    {
        // Stays 0 when no radio is selected, so the holdings check below passes for any
        // non-negative count.
        int num = 0;
        foreach (var item in m_RadioList)
        {
            if (item.IsSelected)
            {
                num = item.TicketNum;
                break;
            }
        }
        // Example: holding 2 tickets with a 3-ticket radio selected makes 2 < 3, so the dialog
        // opens and the challenge is refused.
        if (m_CurrentTicketNum < num)
        {
            if (null == m_TicketErrorDialog)
            {
                var panel2D = SceneBase.Instance.Panel2D();
                m_TicketErrorDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "[Dialog]Large", (panel2D != null) ? panel2D.transform : null);
            }
            if (null != m_TicketErrorDialog)
            {
                var message1 = TextData.GetText("Colosseum", 40730);
                var message2 = TextData.GetText("Colosseum", 40731);
                m_TicketErrorDialog.SetData(message1, message2, null);
                m_TicketErrorDialog.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));
                // The handler clears itself before acting so a stale callback cannot fire on the
                // next open; only button index 1 opens the exchange menu.
                m_TicketErrorDialog.ButtonFunction = (btn =>
                {
                    m_TicketErrorDialog.ButtonFunction = null;

                    if (btn == 1)
                    {
                        OnClickButtonExchange();
                    }
                });
                m_TicketErrorDialog.Open();
            }
            // The challenge is refused even if the dialog could not be created.
            return false;
        }
        return true;
    }

    public void OnSelectRivalTeam(int mode)
    {
        m_SelectDifficulty = mode;
        OpenDialogConfirm();
    }

    protected override void RequestEntry()
    {
        // Same selection lookup as CheckEnableButtonChallenge; 0 is sent when no radio is
        // selected.
        int num = 0;
        foreach (var item in m_RadioList)
        {
            if (item.IsSelected)
            {
                num = item.TicketNum;
                break;
            }
        }
        base.RequestEntry();
        var helperUserId = Cosmicball.RuntimeData.HelperUserId;
        var helperUnitId = Cosmicball.RuntimeData.HelperUnitId;
        var requestData_EventCreateShadowSoulRoom = new RequestData_EventCreateShadowSoulRoom();
        requestData_EventCreateShadowSoulRoom.event_id = m_CtrlParam.eventId;
        requestData_EventCreateShadowSoulRoom.select_team_no = m_SelectTeam.team_id;
        requestData_EventCreateShadowSoulRoom.difficulty = m_SelectDifficulty;
        requestData_EventCreateShadowSoulRoom.ticket_num = num;
        requestData_EventCreateShadowSoulRoom.help_unit_id = helperUnitId;
        requestData_EventCreateShadowSoulRoom.help_user_id = helperUserId;
        // The result goes to the inherited ResponseEntry.
        HttpRequestManager.Request(HttpRequestDefine.EVENT_CREATE_SHADOW_SOUL_ROOM, requestData_EventCreateShadowSoulRoom, ResponseEntry);
    }
}
