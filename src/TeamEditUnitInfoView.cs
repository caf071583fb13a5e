/*
 * Shows a unit's stats view with HP, STR, VIT, DEX and AGI, the special skill name, passive skill
 * gadgets and a cosmo field. The status block and the cosmo field share one area: switching slides
 * one back to its resting local position and pushes the other 600 units down, deactivating it when
 * that animation ends. Show and Hide slide the whole view between its resting world position and
 * one unit to the right. LerpAnimation components are added on first use, and the positions
 * captured at that moment become the resting positions. Hide sets a flag so the next status/cosmo
 * switch runs with zero duration.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Cosmicball;
using ElveVia;

/// <summary>
/// ユニット情報Viewクラス
/// </summary>
public class TeamEditUnitInfoView : CMNBehaviour {

    /// <summary>
    /// 一定時間経過で画面切り替える時間.
    /// </summary>
    private const float AUTO_CHANGE_TIMER = 3f;

    #region [ シリアライズ変数 ]
    [DisplayName("ユニット名")]
    [SerializeField] private CMNUILabel m_UnitNameLabel;
    [DisplayName("ユニット タイプアイコン")]
    [SerializeField] private UISprite m_UnitTypeSprite;
    [DisplayName("HP")]
    [SerializeField] private GroupLabel m_UnitHpGroupLabel;
    [DisplayName("STR")]
    [SerializeField] private GroupLabel m_UnitStrGroupLabel;
    [DisplayName("VIT")]
    [SerializeField] private GroupLabel m_UnitVitGroupLabel;
    [DisplayName("DEX")]
    [SerializeField] private GroupLabel m_UnitDexGroupLabel;
    [DisplayName("AGI")]
    [SerializeField] private GroupLabel m_UnitAgiGroupLabel;
    [DisplayName("SPECIAL SKILL")]
    [SerializeField] private GameObject  m_ObjSpecialSkill;
    [DisplayName("SPECIAL SKILL　ラベル")]
    [SerializeField] private CMNUILabel  m_LabelSpecialSkill;
    [DisplayName("ステータス系Informationトップ")]
    [SerializeField] private GameObject m_ObjStatusInfoTop;
    #endregion

    // スキルガジェット
    private List<SkillGadget> m_OtherSkillList;
    // コスモフィールド
    private CmnCosmoFieldController m_CosmoField;

    // 自分自身の移動コンポーネント
    private LerpAnimation m_LerpAnimation;
    // 自分自身の初期座標
    private Vector3 m_FirstPos;

    // コスモの移動コンポーネント
    private LerpAnimation m_CosmoLerpAnimation;
    // コスモの初期座標
    private Vector3 m_CosmoFirstLocalPos;

    // ステータス系Information
    private LerpAnimation m_StatusLerpAnimation;
    // ステータス系Informationの初期座標
    private Vector3 m_StatusFirstLocalPos;

    // アニメーションなし
    private bool m_NonAnimationFlag;

    /// <summary>
    /// ステータス/コスモ表示切替.
    /// </summary>
    public void SetStatusCosmoActive(bool isStatus) {
        // Both targets are required; the cosmo field only exists after ReceiveLinkPrefab has
        // supplied it.
        if ((m_CosmoField == null) || (m_ObjStatusInfoTop == null)) {
            return;
        }
        // The first call records the current local positions as resting positions and adds the
        // animators; later calls reuse them, so wherever the objects sit on the first call defines
        // where they return to.
        if (m_StatusLerpAnimation == null) {
            m_StatusFirstLocalPos = m_ObjStatusInfoTop.transform.localPosition;
            m_StatusLerpAnimation = m_ObjStatusInfoTop.AddComponent<LerpAnimation>();
        }
        if (m_CosmoLerpAnimation == null) {
            m_CosmoFirstLocalPos = m_CosmoField.transform.localPosition;
            m_CosmoLerpAnimation = m_CosmoField.gameObject.AddComponent<LerpAnimation>();
        }
        // Normally 0.1 seconds; after a Hide the flag forces 0 once and is cleared here.
        float timeSec = 0.1f;
        if (m_NonAnimationFlag) {
            timeSec = 0f;
            m_NonAnimationFlag = false;
        }
        // OnAnimeEnd is nulled on the side being shown so a hide callback left from an earlier
        // switch cannot deactivate it when its animation finishes.
        if (isStatus) {
            m_ObjStatusInfoTop.SetActive(true);
            m_StatusLerpAnimation.OnAnimeEnd = null;
            m_StatusLerpAnimation.SetData(LerpAnimation.EMode.Local, m_StatusFirstLocalPos, m_StatusLerpAnimation.transform.localScale, timeSec, 0f);
            m_CosmoLerpAnimation.OnAnimeEnd = () => {
                m_CosmoLerpAnimation.gameObject.SetActive(false);
            };
            m_CosmoLerpAnimation.SetData(LerpAnimation.EMode.Local, (m_CosmoFirstLocalPos + (Vector3.down * 600)), m_CosmoLerpAnimation.transform.localScale, timeSec, 0f);
        } else {
            m_StatusLerpAnimation.OnAnimeEnd = () => {
                m_ObjStatusInfoTop.SetActive(false);
            };
            m_StatusLerpAnimation.SetData(LerpAnimation.EMode.Local, (m_StatusFirstLocalPos + (Vector3.down * 600)), m_StatusLerpAnimation.transform.localScale, timeSec, 0f);
            // Reactivated before animating because the earlier switch to status deactivated it at
            // animation end.
            m_CosmoLerpAnimation.gameObject.SetActive(true);
            m_CosmoLerpAnimation.OnAnimeEnd = null;
            m_CosmoLerpAnimation.SetData(LerpAnimation.EMode.Local, m_CosmoFirstLocalPos, m_CosmoLerpAnimation.transform.localScale, timeSec, 0f);
        }
    }

    /// <summary>
    /// ユニット情報の表示.
    /// </summary>
    public void SetData(UnitData unit) {
        // Only the name goes through SafeText; unit is dereferenced directly on every other line,
        // so this method does no null handling of its own.
        UILabelExtension.SafeText(m_UnitNameLabel, unit.name);
        m_UnitTypeSprite.spriteName         = unit.JobSpriteName;
        // Only HP passes a bonus value; the other stats pass 0 as the second value.
        m_UnitHpGroupLabel.SetData(UnitData.HEADER_HP,  unit.hp,    unit.add_hp);
        m_UnitStrGroupLabel.SetData(UnitData.HEADER_STR,unit.str,   0);
        m_UnitVitGroupLabel.SetData(UnitData.HEADER_VIT,unit.vit,   0);
        m_UnitDexGroupLabel.SetData(UnitData.HEADER_DEX,unit.dex,   0);
        m_UnitAgiGroupLabel.SetData(UnitData.HEADER_AGI,unit.agi,   0);
        // 特殊能力
        SkillSlotData r_vSkillSlotData = unit.GetSpecialActiveSkillSlot();
        // The special skill row is hidden when there is no slot or the slot has no skill.
        if (r_vSkillSlotData != null && r_vSkillSlotData.skill != null)
        {
            m_ObjSpecialSkill.SetActive(true);
            m_LabelSpecialSkill.text = r_vSkillSlotData.skill.name;
        }
        else
        {
            m_ObjSpecialSkill.SetActive(false);
        }
        // スキル情報設定
        List<SkillSlotData> r_vPassiveList = unit.GetPassiveSkillSlotList();

        if (m_OtherSkillList != null)
        {
            // Gadgets are matched to passive slots by index without skipping null entries; with 4
            // gadgets and 2 slots, gadgets 0 and 1 are set and gadgets 2 and 3 are disabled.
            for (int r_i = 0; r_i < m_OtherSkillList.Count; r_i++)
            {
                if (r_vPassiveList == null || r_vPassiveList.Count <= r_i)
                {
                    m_OtherSkillList[r_i].Disable();
                    continue;
                }
                m_OtherSkillList[r_i].Enable();
                m_OtherSkillList[r_i].SetData(unit.IsHelper, r_vPassiveList[r_i], null);
            }
        }

        // コスモフィールド
        if (m_CosmoField != null) {
            // Activated only while SetData runs, then hidden again; it becomes visible through
            // SetStatusCosmoActive(false).
            m_CosmoField.gameObject.SetActive(true);
            m_CosmoField.SetData(unit);
            m_CosmoField.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// セットWクラスを受け取る.
    /// </summary>
    /// <param name="param">セットパラメータ</param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // One callback serves both prefab kinds: if the component can go into the skill list its
        // object is hidden, otherwise it is tried as the cosmo field, whose child grid is disabled
        // before the object is hidden.
        if (param.SetComponentToList(ref m_OtherSkillList))
        {
            param.gmo.SetActive(false);  
        } else if (param.SetComponentToObject(ref m_CosmoField)) {
            CMNUIGrid r_CMNUIGrid = param.gmo.GetComponentInChildren<CMNUIGrid>();
            r_CMNUIGrid.enabled = false;
            param.gmo.SetActive(false);
        }
    }

    /// <summary>
    /// 表示状態にする.
    /// </summary>
    public void Show(bool animation)
    {
        // Activated first so the slide animation can run on an active object.
        this.gameObject.SetActive(true);
        float timeSec = 0f;

        if(animation) {
            timeSec = 0.15f;
        }

        // The first Show or Hide records the world position as the resting point.
        if(m_LerpAnimation == null)
        {
            // 初回に自分自身の初期座標を記録しておく.
            m_FirstPos = this.transform.position;
            // 移動用のコンポーネントを作成しておく.
            m_LerpAnimation = this.gameObject.AddComponent<LerpAnimation>();
        }

        // Clears a hide callback from a previous Hide so it cannot deactivate the view once this
        // slide ends.
        m_LerpAnimation.OnAnimeEnd = null;
        // Absolute mode pairs with the world position recorded in m_FirstPos.
        m_LerpAnimation.SetData(LerpAnimation.EMode.Absolute, m_FirstPos, this.transform.localScale, timeSec, 0f);
    }

    /// <summary>
    /// 非表示状態にする.
    /// </summary>
    public void Hide(bool animation)
    {
        float timeSec = 0f;

        if(animation) {
            timeSec = 0.15f;
        }

        // Handles Hide being called before any Show: the object is activated so its position can
        // be captured and the animator added.
        if(m_LerpAnimation == null) {
            this.gameObject.SetActive(true);
            // 初回に自分自身の初期座標を記録しておく.
            m_FirstPos = this.transform.position;
            // 移動用のコンポーネントを作成しておく.
            m_LerpAnimation = this.gameObject.AddComponent<LerpAnimation>();
        }

        // The hidden position is one world unit to the right of the resting point, and the view
        // deactivates itself when the slide ends.
        Vector3 r_vPos = m_FirstPos + Vector3.right;
        m_LerpAnimation.OnAnimeEnd = () => { this.gameObject.SetActive(false); };

        m_LerpAnimation.SetData(LerpAnimation.EMode.Absolute, r_vPos, this.transform.localScale, timeSec, 0f);
        // Makes the next SetStatusCosmoActive call run with zero duration.
        m_NonAnimationFlag = true;
    }

    
}
