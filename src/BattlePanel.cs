/*
 * Places one court panel and keeps its type, team and number for other code to read. Initialize
 * names the object, resets its rotation and scale, and derives its local position from the panel
 * number. Infield panels follow a formula, while outfield panels 10 to 20 each get a fixed
 * position and a resized BoxCollider. The sign of every x coordinate flips by team so that the two
 * sides mirror each other. SetPanelEffect swaps the material and hides the renderer when none is
 * given.
 */
using UnityEngine;
using Battle;

public class BattlePanel : ElveVia.CMNBehaviour
{

    [DisplayName("内野/外野")]
    [SerializeField]
    private Battle.PanelType m_PanelType;

    [DisplayName("どちらチームの")]
    [SerializeField]
    private int m_TeamNum;

    [DisplayName("何番目のパネルか")]
    [SerializeField]
    private int m_PanelNum;

    public Battle.PanelType M_PanelType
    {
        get
        {
            return m_PanelType;
        }
    }

    public int M_TeamNum
    {
        get
        {
            return m_TeamNum;
        }
    }

    public int M_PanelNum
    {
        get
        {
            return m_PanelNum;
        }
    }

    // セットアップ
    public void Initialize(Battle.PanelType _panelType, int _panelNum , int _seqTeam )
    {
        // Team 0 (MY_TEAM_KEY) mirrors the court along X, so the same panel numbers map to the opposite
        // half.
        float tmpTeam = (_seqTeam == BattleConst.MY_TEAM_KEY) ? -1 : 1;

        m_TeamNum = _seqTeam;
        m_PanelType = _panelType;
        m_PanelNum = _panelNum;
        transform.eulerAngles = Vector3.zero;
        // Object names take the form type_number, for example "Infield_5".
        name = _panelType.ToString() + '_' + _panelNum.ToString();

        this.transform.localScale = new Vector3(1, 1, 1);

        // 内野
        if (_panelType == Battle.PanelType.Infield)
        {
            // Panels 1 to 9 fill a 3 by 3 grid using integer division for the column and the
            // remainder for the row. Panel 1 goes to x = 0.5, z = 1; panel 5 to x = 1.5, z = 0;
            // panel 9 to x = 2.5, z = -1. Each x is multiplied by the team sign.
            this.transform.localPosition = new Vector3(((_panelNum - 1) / 3 + 0.5f) * tmpTeam, 0, -((_panelNum - 1) % 3) + 1);
        }
        // 外野
        else
        {
            // Outfield panels rely on a BoxCollider on the same object. Each collider has zero
            // height and is shifted away from the panel's position.
            BoxCollider tmpBoxCol = GetComponent<BoxCollider>();
            switch (_panelNum)
            {
                // Outfield x uses the opposite sign to the infield, so a team's outfield lies on
                // the other half of the court from its infield.
                case 10:
                    this.transform.localPosition = new Vector3(0.5f * -tmpTeam, 0, 2);
                    tmpBoxCol.center = Vector3.forward;
                    tmpBoxCol.size = new Vector3(1, 0, 3);
                    break;

                case 11:
                    this.transform.localPosition = new Vector3(2.5f * -tmpTeam, 0, 2);
                    tmpBoxCol.center = Vector3.forward;
                    tmpBoxCol.size = new Vector3(1, 0, 3);
                    break;

                case 12:
                    // On the side panels 12, 16 and 17, the collider center is moved one unit
                    // along x in the same direction as the panel, making a 3 by 1 strip further
                    // out.
                    this.transform.localPosition = new Vector3(3.5f * -tmpTeam, 0, 0);
                    tmpBoxCol.center = -Vector3.right * tmpTeam;
                    tmpBoxCol.size = new Vector3(3, 0, 1);
                    break;

                case 13:
                    this.transform.localPosition = new Vector3(2.5f * -tmpTeam, 0, -2);
                    tmpBoxCol.center = -Vector3.forward;
                    tmpBoxCol.size = new Vector3(1, 0, 3);
                    break;

                case 14:
                    this.transform.localPosition = new Vector3(1.5f * -tmpTeam, 0, 2);
                    tmpBoxCol.center = Vector3.forward;
                    tmpBoxCol.size = new Vector3(1, 0, 3);
                    break;

                case 15:
                    // The corner panels 15 and 18 get 3 by 3 colliders offset both outward and
                    // toward their own end of the court.
                    this.transform.localPosition = new Vector3(3.5f * -tmpTeam, 0, 2);
                    tmpBoxCol.center = new Vector3(-tmpTeam, 0, 1);
                    tmpBoxCol.size = new Vector3(3, 0, 3);
                    break;

                case 16:
                    this.transform.localPosition = new Vector3(3.5f * -tmpTeam, 0, 1);
                    tmpBoxCol.center = -Vector3.right * tmpTeam;
                    tmpBoxCol.size = new Vector3(3, 0, 1);
                    break;

                case 17:
                    this.transform.localPosition = new Vector3(3.5f * -tmpTeam, 0, -1);
                    tmpBoxCol.center = -Vector3.right * tmpTeam;
                    tmpBoxCol.size = new Vector3(3, 0, 1);
                    break;

                case 18:
                    this.transform.localPosition = new Vector3(3.5f * -tmpTeam, 0, -2);
                    tmpBoxCol.center = new Vector3(-tmpTeam, 0, -1);
                    tmpBoxCol.size = new Vector3(3, 0, 3);
                    break;

                case 19:
                    this.transform.localPosition = new Vector3(1.5f * -tmpTeam, 0, -2);
                    tmpBoxCol.center = -Vector3.forward;
                    tmpBoxCol.size = new Vector3(1, 0, 3);
                    break;

                case 20:
                    this.transform.localPosition = new Vector3(0.5f * -tmpTeam, 0, -2);
                    tmpBoxCol.center = -Vector3.forward;
                    tmpBoxCol.size = new Vector3(1, 0, 3);
                    break;

                default:
                    // A number outside 10 to 20 is logged and leaves the position and collider
                    // untouched, although the name, rotation and scale were already reset.
                    BattleDebug.LogError("Invalid _panelNum: " + _panelNum);
                    break;
            }
        }
        
    }
    
    // エフェクトをセット
    public void SetPanelEffect(Material _mat)
    {
        this.renderer.material = _mat;   
        // A null material disables the renderer, so the panel shows no effect.
        this.renderer.enabled = (_mat == null) ? false : true;
    }

}
