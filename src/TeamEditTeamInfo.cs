/*
 * Shows a team's six unit slots through TeamEditUnitInfo components collected from linked prefabs,
 * plus a no-member object when every slot is empty. SetData activates the panel and OnClick
 * deactivates it.
 */
using UnityEngine;

using Cosmicball;

/// <summary>
/// チーム表示大枠、「選んで下さい」メッセージとか.
/// </summary>
public class TeamEditTeamInfo : ElveVia.CMNBehaviour
{
    /**
     * Static定数.
     */

    // チームの数.
    private const int TEAM_UNIT_NUMBER = 6;

    // 表示物.
    [SerializeField]
    [DisplayName("メンバーいません文字列")]
    private CMNUILabel m_LabelNoMember;

    // メンバー居ないときに表示するゲームオブジェクト.
    [SerializeField]
    [DisplayName("メンバーいませんのときに表示するゲームオブジェクト")]
    private GameObject m_ObjNoMember;

    /**
     * フィールド.
     */

    // ユニットリスト情報.
    private System.Collections.Generic.List<TeamEditUnitInfo> m_UnitInfoList;

    // ------------------------------------------------------------
    /**
     * Awake.
     */

    protected void Awake()
    {
    }

    // ------------------------------------------------------------

    /// <summary>
    /// リンクプレハブを受け取る.
    /// </summary>
    /// <param name="param"></param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // SetData reads this list by slot index 0 to 5, so it needs at least six entries before
        // SetData runs.
        param.SetComponentToList<TeamEditUnitInfo>(ref m_UnitInfoList);
    }

    /// <summary>
    /// チームデータをセットする.
    /// </summary>
    /// <param name="team"></param>
    public void SetData(TeamData team)
    {
        this.gameObject.SetActive(true);

        int count = 0;
        for (int i = 0; i < TEAM_UNIT_NUMBER; ++i)
        {
            // Every slot is given its unit, null or not, but only non-null units are counted; e.g.
            // two filled slots give a count of 2, which hides the no-member object.
            m_UnitInfoList[i].SetData(team.unitArray[i]);
            if (team.unitArray[i] != null)
            {
                ++count;
            }
        }

        m_ObjNoMember.SafeActive(count <= 0);
    }

    // ------------------------------------------------------------
    /**
     * コールバック.
     */

    /// <summary>
    /// ヘッダークリックしたら消える.
    /// </summary>
    public void OnClick()
    {
        this.gameObject.SetActive(false);
    }
}
