/*
 * Fills a unit info panel from a UnitData: name, rarity sprite, level, experience gauge, sex,
 * race, an optional unit icon and a row of passive skill gadgets. The icon gadget and the skill
 * gadget list are not serialized; they are handed in through the two ReceiveLinkPrefab callbacks,
 * and SetData skips those parts while they are still null. Passing a null unit hides the whole
 * panel instead of clearing it.
 */
using UnityEngine;
using System.Collections.Generic;
using Cosmicball;
using ElveVia;

/// <summary>
/// チーム編成シーン > ロングタップユニット情報
/// </summary>
public class TeamEditUnitInfo : CMNBehaviour {

    // ================ //
    // シリアライズ変数 //
    // ================ //

    #region [ ユニット基本情報 ]

    [DisplayName("ユニット名")]
    [SerializeField] private CMNUILabel m_NameLabel;
    [DisplayName("レア度")]
    [SerializeField] private UISprite m_RareSprite;

    #endregion // [ ユニット基本情報 ]

    #region [ ユニット情報 ]

    [DisplayName("ユニットレベル")]
    [SerializeField] private GroupLabel m_LevelGroupLabel;
    [DisplayName("次のレベルまでの経験地")]
    [SerializeField] private ExpGauge m_ExpGauge;
    [DisplayName("性別")]
    [SerializeField] private GroupLabel m_SexGroupLabel;
    [DisplayName("種族")]
    [SerializeField] private GroupLabel m_RaceGroupLabel;

    #endregion // [ ユニット情報 ]

    // ================ //
    // プライベート変数 //
    // ================ //
    #region [ スキル ]

    // スキルガジェット
    private List<SkillGadget> m_SkillGadgetList;

    #endregion // [ スキル ]

    #region [ ユニット ]

    // ユニットガジェット
    private UnitGadget m_IconGadget;

    // ユニットデータ
    private UnitData m_UnitData;

    #endregion // [ ユニット ]


    /// <summary>
    /// 情報を表示する.
    /// </summary>
    /// <param name="unit">表示するユニットデータ</param>
    public void SetData(UnitData unit)
    {
        // Stored before the null check, so a null unit also clears the field; SetUnitSkill reads
        // passive slots from this field rather than its parameter, so this assignment must run
        // before the call at the end.
        m_UnitData = unit;

        // ユニットがセットされていなければ表示しない.
        if (unit == null) {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        m_NameLabel.text = unit.name;
        m_RareSprite.spriteName = unit.RaritySpriteName;

        // The same label is reused for every unit, so the red colour set for a max-level unit must
        // be reset explicitly for the next non-max unit.
        if (unit.IsMaxLevel == true) {
            m_LevelGroupLabel.SetValueColor(new Color32(255, 0, 0, 255));
            m_LevelGroupLabel.SetData(UnitData.HEADER_LEVEL, UnitData.MAX_LEVEL_VALUE);
        } else {
            m_LevelGroupLabel.ResetValueColor();
            m_LevelGroupLabel.SetData(UnitData.HEADER_LEVEL, unit.level, 0);
        }
        // The gauge gets the current exp together with the exp_from..exp_to range of the current
        // level.
        m_ExpGauge.SetData(unit.exp, 0, unit.exp_from, unit.exp_to);
        m_SexGroupLabel.SetData(UnitData.HEADER_SEX, unit.SexName);
        m_RaceGroupLabel.SetData(UnitData.HEADER_RACE, unit.RaceName);

        // The icon gadget stays null until ReceiveLinkPrefab has delivered it.
        if (m_IconGadget != null) {
            // グループアイコン：Lv/Skill/覚醒/Star/Hunting
            m_IconGadget.SetGroupIconFlag(
                UnitGadget.EGroupIconFlag.Level |
                UnitGadget.EGroupIconFlag.SKILL_GROUP |
                UnitGadget.EGroupIconFlag.AWAKE_GROUP |
                UnitGadget.EGroupIconFlag.STAR_GROUP |
                UnitGadget.EGroupIconFlag.HUNTING
            );
            m_IconGadget.SetData(unit);
        }

        SetUnitSkill(unit);
    }


    
    /// <summary>
    /// スキル情報の表示
    /// </summary>
    private void SetUnitSkill(UnitData unit)
    {
        if (m_SkillGadgetList == null || unit == null)
        {
            return;
        }

        int r_iListCnt = m_SkillGadgetList.Count;
        int r_iSetCount = 0;

        // Reads the stored unit, which is the same object as the parameter when called from
        // SetData.
        List<SkillSlotData> r_vPassiveSlotList = m_UnitData.GetPassiveSkillSlotList();
        foreach (SkillSlotData r_vSkillSlotData in r_vPassiveSlotList)
        {
            // Gadgets are filled front to back and empty slots are skipped, so skills pack
            // together; with 3 gadgets and slots [A, null, B], gadget 0 gets A, gadget 1 gets B
            // and gadget 2 is cleared below.
            if (r_iSetCount >= r_iListCnt)
            {
                break;
            }
            if (r_vSkillSlotData == null || r_vSkillSlotData.skill == null)
            {
                continue;
            }

            m_SkillGadgetList[r_iSetCount].SetData(unit.IsHelper, r_vSkillSlotData, null);
            ++r_iSetCount;
        }

        SkillSlotData r_vNullData = null;
        // Remaining gadgets get null slot data so skills of a previously shown unit do not linger.
        for (int r_i = r_iSetCount; r_i < r_iListCnt; r_i++)
        {
            m_SkillGadgetList[r_i].SetData(unit.IsHelper, r_vNullData, null);
        }
    }


    /// <summary>
    /// ユニット用プレハブのセットを受け取る.
    /// </summary>
    /// <param name="param">セットパラメータ</param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Passed by ref so the helper can assign the icon gadget field.
        param.SetComponentToObject(ref m_IconGadget);
    }

    /// <summary>
    /// スキル用プレハブのセットを受け取る.
    /// </summary>
    /// <param name="param">セットパラメータ</param>
    public void ReceiveLinkPrefabSkillGadget(LinkPrefab.SendParam param)
    {
        // Passed by ref so the helper can create or extend the skill gadget list.
        param.SetComponentToList(ref m_SkillGadgetList);
    }

} // class TeamEditUnitInfo
