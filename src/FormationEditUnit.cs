/*
 * Represents one tappable unit slot on the formation edit screen. SetData stores the unit data and
 * a tap handler and enables the collider only when a handler exists. A tap forwards the slot to
 * that handler while it has no selection number. The controller then writes Select, which shows
 * the number and picks an inside or outside icon.
 */
using UnityEngine;
using ElveVia;

/// <summary>
/// 編成編集画面用ユニット
/// </summary>
public class FormationEditUnit : WindowBase
{
    //========================================
    // SerializeField
    //========================================
    #region SERIALIZE
    // 選択GameObject
    [BeginGroup("選択")]
    [SerializeField]
    [DisplayName("GameObject")]
    private GameObject m_ObjSelect = null;
    // 選択番号
    [SerializeField]
    [DisplayName("選択番号")]
    private CMNUILabel m_LabelSelect = null;
    // 選択ポジション
    [EndGroup]
    [SerializeField]
    [DisplayName("選択ポジション")]
    private UISprite m_SpriteSelect = null;
    #endregion

    //========================================
    // メンバ変数
    //========================================
    #region MEMBER
    // ユニット
    private UnitGadget m_UnitGadget = null;
    // データ
    private Cosmicball.UnitData m_UnitData;
    // ボタン押下時の処理
    private System.Action<FormationEditUnit> m_FuncButton;
    // 選択番号
    private int m_SelectNumber = 0;
    #endregion

    public int Number
    {
        set
        {
            CMNDebug.Log("SetNumber " + value);
        }
    }

    public Cosmicball.UnitData UnitData
    {
        get { return m_UnitData; }
    }

    /// <summary>
    /// 選択番号
    /// </summary>
    public int Select
    {
        get { return m_SelectNumber; }
        set
        {
            m_SelectNumber = value;

            // Zero or a negative value hides the selection marker. Values 1 to 3 show
            // "Icon_Inside" and 4 and above show "Icon_Outside", so Select 5 shows "5" with the
            // outside icon.
            if (m_SelectNumber > 0)
            {
                m_ObjSelect.SafeActive(true);

                m_LabelSelect.SafeText(m_SelectNumber.ToString());

                // インナー・アウター切り替え
                if (m_SelectNumber <= 3)
                {
                    m_SpriteSelect.spriteName = "Icon_Inside";
                }
                else
                {
                    m_SpriteSelect.spriteName = "Icon_Outside";
                }
            }
            else
            {
                m_ObjSelect.SafeActive(false);
            }
        }
    }

    /// <summary>
    /// LinkPrefabで紐付けられたGameObjectからの取得
    /// </summary>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Only a UnitGadget under the linked object is kept, and SetData pushes the unit data into
        // it when one was found.
        m_UnitGadget = param.gmo.GetComponentInChildren<UnitGadget>();
    }

    /// <summary>
    /// データの設定
    /// </summary>
    public void SetData(Cosmicball.UnitData unit, System.Action<FormationEditUnit> func)
    {
        // Hides the marker without changing m_SelectNumber, so Select still returns the previous
        // number until it is written again.
        m_ObjSelect.SafeActive(false);

        m_UnitData = unit;

        m_FuncButton = func;

        // コライダーの状態
        if (collider != null)
        {
            // A null handler, as the rival side passes, turns the collider off so the slot cannot
            // be tapped.
            collider.enabled = (m_FuncButton != null);
        }

        // UnitGadget
        if (m_UnitGadget != null)
        {
            m_UnitGadget.SetData(m_UnitData, null);
        }
    }

    /// <summary>
    /// ボタン
    /// </summary>
    public void OnClickButton()
    {
        // すでに選択されていたら無視
        if (m_FuncButton != null &&
            m_SelectNumber <= 0)
        {
            // Passing this lets the controller number this slot. After that Select is positive and
            // further taps are ignored until Reset sets it back to 0.
            m_FuncButton(this);
        }
    }
}
