/*
 * Animates one unit's result panel after a battle. SetData shows the starting level, experience
 * gauge and condition sprite from the unit's old data and keeps the after-battle data. A caller
 * then sets runMode, and Update drives a small state machine. In EXP mode the gauge fills step by
 * step through each level boundary in the after-battle data, spawning a level-up marker per level,
 * until it reaches the final rate or the limit-break cap; in SKILL mode it plays the ability-gain
 * animation. Running steps end in WAIT, and SetBarLast jumps straight to the final gauge state.
 */
using UnityEngine;
using ElveVia;

public class ResultExpItem : WindowBase
{
    /// <summary>
    /// Update dispatches on these values; EXP and SKILL are one-frame entry checks that move on to
    /// their _RUN mode or straight to WAIT, and WAIT is the resting state the running paths end in.
    /// </summary>
    public enum RUN_MODE
    {
        /// <summary>
        /// なし
        /// </summary>
        NONE,
        /// <summary>
        /// Expバーチェック
        /// </summary>
        EXP,
        /// <summary>
        /// Expバー増加
        /// </summary>
        EXP_RUN,
        /// <summary>
        /// スキルチェック
        /// </summary>
        SKILL,
        /// <summary>
        /// スキルアニメーション
        /// </summary>
        SKILL_RUN,
        /// <summary>
        /// スキルの表示
        /// </summary>
        SKILL_VIEW,
        /// <summary>
        /// 最後の演出待ち
        /// </summary>
        WAIT = 99
    }

    // Exp.---------------------------------------------------------------------

    private const float                         BAR_SPEED = 0.02f;

    [BeginGroup("ステータス")]
    [DisplayName("ステータス：経験値")]
    [SerializeField]
    GameObject                                  m_objStateExp;

    [DisplayName("ステータス：次レベルまでの経験値テキスト")]
    [SerializeField]
    CMNUILabel                                  m_uiStateNextExp;

    [DisplayName("ステータス：レベルアップ")]
    [SerializeField]
    GameObject                                  m_objStateLevelUp;

    [DisplayName("ステータス：スキル獲得")]
    [SerializeField]
    GameObject                                  m_objStateSkill;

    [DisplayName("ステータス：スキル獲得時の変動アニメーション")]
    [SerializeField]
    Animation                                   m_animStateSkill;

    [DisplayName("ステータス：コンディションアップ")]
    [SerializeField]
    GameObject                                  m_objStateConditionUp;

    [DisplayName("ステータス：コンディションダウン")]
    [SerializeField]
    [EndGroup]
    GameObject                                  m_objStateConditionDown;

    [BeginGroup("ステータス")]
    [DisplayName("コンディション変動アニメーション")]
    [SerializeField]
    Animation m_animConditionChange;

    [DisplayName("コンディションスプライト名")]
    [SerializeField]
    string[] m_ConditionSpriteName;

    [DisplayName("コンディション変動前")]
    [SerializeField]
    UISprite                                  m_spriteBeforeCondition;

    [DisplayName("コンディション変動前後")]
    [SerializeField]
    [EndGroup]
    UISprite                                  m_spriteAfterCondition;

    [DisplayName("レベル")]
    [SerializeField]
    CMNUILabel m_uiLevel;

    [DisplayName("バー")]
    [SerializeField]
    UISlider                                  m_uiGauge;

    [DisplayName("MAXレベルオブジェクト")]
    [SerializeField]
    GameObject m_objMaxLevel;

    [DisplayName("新規獲得アビリティ")]
    [SerializeField]
    GameObject                                  m_objNewSkill;

    [DisplayName("獲得アビリティアニメーション(待機)")]
    [SerializeField]
    string                                      m_newSkillAnimAfter;

    [DisplayName("MVP")]
    [SerializeField]
    GameObject m_objMVP;

    [DisplayName("BoxCollider")]
    [SerializeField]
    BoxCollider m_BoxCollider;

    #region キャラクター設定
    System.Action m_ClickButtonFunction;
    UnitGadget                                  m_UnitGadget;
    /// <summary>
    /// Holds the LevelUp copies spawned by RunBar; it is created in Start, and RunBar uses it
    /// without a null check, so Start must have run before the bar animates.
    /// </summary>
    GameObject                                  m_objParentLevelUp;
    /// <summary>
    /// Gauge step per frame; it starts at BAR_SPEED, is reset by SetData and grows by BAR_SPEED
    /// every second level gained in RunBar, so long level runs finish sooner.
    /// </summary>
    float m_BarSpeed = BAR_SPEED;
    Color       m_DefaultLevelColor = new Color(1f, 1f, 1f, 1f);
    #endregion

    /// <summary>
    /// 実行モード
    /// </summary>
    RUN_MODE                                    m_RunMode;
    /// <summary>
    /// Callers start a phase by setting EXP or SKILL here; Update then advances the mode on its own
    /// until WAIT.
    /// </summary>
    public RUN_MODE runMode
    {
        get
        {
            return m_RunMode;
        }
        set
        {
            m_RunMode = value;
        }
    }

    /// <summary>
    /// ユニット情報
    /// </summary>
    Cosmicball.UnitData                         m_Unit;

    /// <summary>
    /// 求まった後のユニット情報
    /// </summary>
    Cosmicball.ResultAfterUnitData              m_NextUnit;

    /// <summary>
    /// 現在レベル
    /// </summary>
    int                                         m_NowLevel  = 0;

    /// <summary>
    /// 現在経験値境界
    /// </summary>
    int                                         m_NowNextUnitIndex = 0;

    /// <summary>
    /// 経験値境界最大数
    /// </summary>
    int                                         m_MaxNextUnitIndex = 0;

    // Se.----------------------------------------------------------------------

    SoundObject                                 m_SoundSeExpget = null;

    #region Override
    /// <summary>
    /// スタート
    /// </summary>
    public override void Start()
    {
        base.Start();

        // The container gets the same parent and scale as m_objStateLevelUp at zero local
        // position, so spawned LevelUp copies appear where the template sits.
        m_objParentLevelUp = new GameObject("ParentLevelUp");
        m_objParentLevelUp.transform.parent = m_objStateLevelUp.transform.parent;
        m_objParentLevelUp.transform.localPosition = Vector3.zero;
        m_objParentLevelUp.transform.localScale = m_objStateLevelUp.transform.localScale;
        if(m_uiLevel != null)
        {
            // The label's inspector color is remembered so SetLevelDisp can restore it after
            // showing the red max-level style.
            m_DefaultLevelColor = m_uiLevel.color;
        }
    }
    #endregion
    #region Receive Link Prefab
    /// <summary>
    /// プレファブ受信処理
    /// </summary>
    /// <param name="param"></param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // The linked prefab must carry a UnitGadget; SetData uses it without a null check, so this
        // call must come before SetData.
        m_UnitGadget = param.gmo.GetComponent<UnitGadget>();
    }
    #endregion

    /// <summary>
    /// データ設定
    /// </summary>
    /// <param name="unit"></param>
    public void SetData(Cosmicball.UnitData unit, Cosmicball.ResultAfterUnitData nextUnits, bool mvp = false)
    {
        // All status markers are hidden and the progress counters reset so the item can be reused
        // for another unit.
        m_objStateLevelUp.SetActive(false);
        m_objStateSkill.SetActive(false);
        m_objStateConditionUp.SetActive(false);
        m_objStateConditionDown.SetActive(false);

        m_NowLevel = 0;
        m_NowNextUnitIndex = 0;
        m_MaxNextUnitIndex = 0;
        m_BarSpeed = BAR_SPEED;

        // 生成品の破棄
        if (m_objParentLevelUp != null)
        {
            // Level-up markers spawned by RunBar in a previous run are destroyed.
            foreach (Transform t in m_objParentLevelUp.transform)
            {
                GameObject.Destroy(t.gameObject);
            }
        }

        if (mvp)
        {
            m_objMVP.SafeActive(true);
        }

        // Highest usable index into the process_exp arrays; arrays of length 3 give 2, and RunBar
        // never advances m_NowNextUnitIndex past it. Without after-battle data it stays 0.
        m_MaxNextUnitIndex = nextUnits != null ? nextUnits.process_exp_from.Length - 1 : 0;

        m_Unit = unit;
        m_NextUnit = nextUnits;

        if (m_Unit != null)
        {
            m_NowLevel = unit.level;
            SetLevelDisp(unit.level);

            // The gauge starts full at or above the limit-break cap, otherwise at the unit's
            // progress inside its current level as computed by GetExpRate.
            m_uiGauge.value = unit.level >= unit.level_limitbreak_max ? 1.0f : GetExpRate(unit);
            m_objMaxLevel.SafeActive((unit.level >= unit.level_limitbreak_max));
            // ConditionLevel is 1-based here: condition level 1 picks m_ConditionSpriteName[0].
            m_spriteBeforeCondition.spriteName = m_ConditionSpriteName[m_Unit.ConditionLevel - 1];
            if (unit.level >= unit.level_limitbreak_max)
            {
                m_uiStateNextExp.SafeText("0");
            }
            else
            {
                // Remaining experience to the next level; exp_to 300 and exp 250 show 50.
                m_uiStateNextExp.SafeText((unit.exp_to - unit.exp).ToString());
            }
        }

        if (m_NextUnit != null)
        {
            // The ability name is written into the label under m_objNewSkill now, while the object
            // itself is left hidden until ViewSkill shows it.
            m_objNewSkill.SafeActive(true);
            var component = m_objNewSkill.GetComponentInChildren<CMNUILabel>();
            if (!string.IsNullOrEmpty(m_NextUnit.learn_ability_name))
            {
                component.SafeText(m_NextUnit.learn_ability_name);
                m_objNewSkill.SafeActive(false);
            }
            else
            {
                component.SafeText(string.Empty);
                m_objNewSkill.SafeActive(false);
            }
        }

        // UnitGadgetで遅延してセットしているのでくっついたらコールバックで情報更新する
        m_UnitGadget.AfterSetting = UnitAfterSetting;
        // UnitGadget fills the icon later; UnitAfterSetting runs once it is attached, which is why
        // the callback is assigned before SetData.
        m_UnitGadget.SetData(m_NextUnit);
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        // Only EXP_RUN, SKILL_RUN and SKILL_VIEW do work across frames; the check modes run once
        // and switch mode, and NONE and WAIT do nothing.
        switch (m_RunMode)
        {
            case RUN_MODE.EXP:      CheckExp(); break;          // Expバーチェック
            case RUN_MODE.EXP_RUN:  RunBar(); break;            // Expバー増加
            case RUN_MODE.SKILL:    CheckSkill(); break;        // スキルチェック
            case RUN_MODE.SKILL_RUN: RunSkill(); ViewSkill(); break; // スキルアニメーション
            case RUN_MODE.SKILL_VIEW: ViewSkill(); break;       // スキルの表示
            case RUN_MODE.WAIT: break;
        }
    }

    /// <summary>
    /// Expチェック
    /// </summary>
    void CheckExp()
    {
        // With no old or new data, or no experience gained, there is nothing to animate and the
        // item goes straight to WAIT.
        if (m_Unit != null && m_NextUnit != null)
        {
            CMNDebug.Log(string.Format("{0:D}->{1:D}", m_Unit.exp, m_NextUnit.exp));

            if (m_NextUnit.exp > m_Unit.exp)
            {
                m_objStateExp.SetActive(true);
                // The gain sound is started looping and kept, so RunBar or SetBarLast can stop and
                // destroy it when the bar stops.
                m_SoundSeExpget = SEPlayer.Play("se_002_expget", 1.0f, 1.0f, true);
                m_RunMode = RUN_MODE.EXP_RUN;
            }
            else
            {
                m_RunMode = RUN_MODE.WAIT;
            }
        }
        else
        {
            m_RunMode = RUN_MODE.WAIT;
        }
    }

    /// <summary>
    /// バー増加
    /// </summary>
    void RunBar()
    {
        // A gauge left full by the previous level-up frame wraps to empty here, starting the next
        // level's fill.
        if (m_uiGauge.value >= 1.0f)
        {
            m_uiGauge.value = 0.0f;
        }
        // While levels remain to be gained, the gauge fills toward 1.0 using the current level's
        // boundaries from process_exp_from and process_exp_to.
        if (m_NowLevel < m_NextUnit.level)
        {
            m_uiGauge.value += m_BarSpeed;

            int expTo = m_NextUnit.process_exp_to[m_NowNextUnitIndex];
            int expFrom = m_NextUnit.process_exp_from[m_NowNextUnitIndex];
            // Experience still needed in this level, from the gauge fraction: expFrom 100, expTo
            // 300 and gauge 0.25 give 200 - 50 = 150.
            int diff = (int)(expTo - expFrom - ((expTo - expFrom) * m_uiGauge.value));
            m_uiStateNextExp.SafeText(diff.ToString());

            // Reaching 1.0 counts as one level gained: a LevelUp copy is spawned, the level and
            // boundary index advance, and the gauge stays at 1.0 for this frame so the next frame
            // resets it.
            if (m_uiGauge.value >= 1.0f)
            {
                m_uiGauge.value = 1.0f;

                // レベルアップ表示
                var obj = CMNUtil.InstantiatePrefub(m_objStateLevelUp, "LevelUp", m_objParentLevelUp.transform);
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);

                m_NowLevel++;
                // The index stops at the last boundary, so further levels reuse it instead of
                // reading past the arrays.
                if (m_NowNextUnitIndex != m_MaxNextUnitIndex)
                {
                    // ゲージ境界
                    m_NowNextUnitIndex++;
                }

                SetLevelDisp(m_NowLevel);
                // 音
                SEPlayer.PlayOneShot("se_003_levelup", 1.0f, 1.0f);

                // Every second level gained raises the speed: starting at level 5, reaching 7
                // makes it 0.04 and reaching 9 makes it 0.06.
                int diffLevel = m_NowLevel - m_Unit.level;
                if (diffLevel % 2 == 0)
                {
                    m_BarSpeed += BAR_SPEED;
                }
            }
        }
        else
        {
            // Final level reached. At or above the old unit's limit-break cap the gauge is pinned
            // full with 0 remaining; otherwise it fills up to the new level's rate.
            if (m_NextUnit.level >= m_Unit.level_limitbreak_max)
            {
                m_uiGauge.value = 1.0f;
                m_RunMode = RUN_MODE.WAIT;
                m_uiStateNextExp.SafeText("0");
                m_objMaxLevel.SafeActive((m_NextUnit.level >= m_NextUnit.level_limitbreak_max));
                if (m_SoundSeExpget != null)
                {
                    m_SoundSeExpget.Stop();
                    ObjectManager.Destroy(m_SoundSeExpget.gameObject);
                }
            }
            else
            {
                // ゲージ表示
                float expRate = GetExpRate(m_NextUnit);
                m_uiGauge.value += m_BarSpeed;
                // When a step passes the after-battle rate, the gauge is clamped to it, the sound
                // ends and the item rests in WAIT with the true remaining experience shown.
                if (m_uiGauge.value > expRate)      // レート越え
                {
                    m_uiGauge.value = expRate;
                    // SEを止める
                    if (m_SoundSeExpget != null)
                    {
                        m_SoundSeExpget.Stop();
                        ObjectManager.Destroy(m_SoundSeExpget.gameObject);
                    }
                    m_RunMode = RUN_MODE.WAIT;

                    m_uiStateNextExp.SafeText((m_NextUnit.exp_to - m_NextUnit.exp).ToString());
                }
                else
                {
                    int expTo = m_NextUnit.process_exp_to[m_NowNextUnitIndex];
                    int expFrom = m_NextUnit.process_exp_from[m_NowNextUnitIndex];
                    int diff = (int)(expTo - expFrom - ((expTo - expFrom) * m_uiGauge.value));
                    m_uiStateNextExp.SafeText(diff.ToString());
                }
            }
        }
    }

    /// <summary>
    /// バーの最終
    /// </summary>
    public ResultExpController.CONDITION_TYPE SetBarLast()
    {
        // Skips the fill animation and shows the final level, gauge and remaining experience at
        // once, hiding the template and every spawned level-up marker; the returned condition
        // stays NONE on every path.
        ResultExpController.CONDITION_TYPE condition = ResultExpController.CONDITION_TYPE.NONE;
        if (m_NextUnit == null)
        {
            m_RunMode = RUN_MODE.WAIT;
            return condition;
        }

        SetLevelDisp(m_NextUnit.level);
        m_uiGauge.value = GetExpRate(m_NextUnit);
        m_objStateLevelUp.SetActive(false);
        m_objParentLevelUp.SetActive(false);

        // The cap test uses the old unit's level_limitbreak_max, the same test RunBar applies at
        // its end, so both paths give the same final display.
        if (m_NextUnit.level >= m_Unit.level_limitbreak_max)
        {
            m_uiGauge.value = 1.0f;
            m_uiStateNextExp.SafeText("0");
            m_objMaxLevel.SafeActive((m_NextUnit.level >= m_NextUnit.level_limitbreak_max));
        }
        else
        {
            m_uiGauge.value = GetExpRate(m_NextUnit);
            m_uiStateNextExp.SafeText((m_NextUnit.exp_to - m_NextUnit.exp).ToString());
        }

        // SEを止める
        if (m_SoundSeExpget != null)
        {
            m_SoundSeExpget.Stop();
            ObjectManager.Destroy(m_SoundSeExpget.gameObject);
        }

        m_RunMode = RUN_MODE.WAIT;

        return condition;
    }

    /// <summary>
    /// スキルチェック
    /// </summary>
    void CheckSkill()
    {
        // The skill animation runs only when the after-battle data names a newly learned ability;
        // otherwise the item goes straight to WAIT.
        if (m_NextUnit != null && !string.IsNullOrEmpty(m_NextUnit.learn_ability_name))
        {
            m_objStateSkill.SetActive(true);
            m_animStateSkill.Play();
            SEPlayer.PlayOneShot("se_004_skillget", 1.0f, 1.0f);
            m_RunMode = RUN_MODE.SKILL_RUN;
        }
        else
        {
            m_RunMode = RUN_MODE.WAIT;
        }
    }
   
    /// <summary>
    /// スキル獲得処理
    /// </summary>
    public bool GetCheckSkill()
    {
        // Lets a caller know beforehand whether SKILL will play anything: true only when a learned
        // ability name is present.
        if (m_NextUnit != null)
        {
            return !string.IsNullOrEmpty(m_NextUnit.learn_ability_name);
        }

        return false;
    }

    /// <summary>
    /// スキルアニメーション
    /// </summary>
    void RunSkill()
    {
        // Waits for the skill-gain animation to stop, then plays the clip named
        // m_newSkillAnimAfter if the Animation holds one, and ends in WAIT.
        Animation anim = m_objStateSkill.GetComponentInChildren<Animation>();
        if (!anim.isPlaying)
        {
            if (anim != null)
            {
                foreach (AnimationState animationState in anim.animation)
                {
                    if(animationState.name == m_newSkillAnimAfter)
                    {
                        anim.Play(m_newSkillAnimAfter);
                    }
                }
            }
            m_RunMode = RUN_MODE.WAIT;
        }
    }

    /// <summary>
    /// スキルの表示
    /// </summary>
    void ViewSkill()
    {
        // ステータスを非表示
        m_objStateExp.SetActive(false);
        // Called every frame during SKILL_RUN and SKILL_VIEW: the experience, level-up and
        // condition markers are hidden so only the new-ability panel remains.
        m_objStateLevelUp.SetActive(false);
        m_objStateConditionUp.SetActive(false);
        m_objStateConditionDown.SetActive(false);
        m_objNewSkill.SafeActive(true);
    }

    /// <summary>
    /// コンディションチェック
    /// </summary>
    void CheckCondition()
    {
    }

    /// <summary>
    /// 仕様に合わせて確認し、CONDITIONの状態で返す
    /// </summary>
    /// <returns>Conditioアニメーションの種類を返す</returns>
    public ResultExpController.CONDITION_TYPE GetCheckCondition()
    {
        // Compares condition levels before and after: lower gives DOWN, higher gives UP, and equal
        // levels or missing data give NONE.
        if (m_Unit != null && m_NextUnit != null)
        {
            if (m_NextUnit.ConditionLevel < m_Unit.ConditionLevel)
            {
                return ResultExpController.CONDITION_TYPE.DOWN;
            }
            else if (m_NextUnit.ConditionLevel > m_Unit.ConditionLevel)
            {
                return ResultExpController.CONDITION_TYPE.UP;
            }
            else
            {
                return ResultExpController.CONDITION_TYPE.NONE;
            }
        }
        else
        {
            return ResultExpController.CONDITION_TYPE.NONE;
        }
    }

    /// <summary>
    /// コンディションアップ・ダウン演出表示
    /// </summary>
    void RunCondition()
    {
        // Moves to WAIT once both the up or down marker's animation and the shared change
        // animation have stopped; with equal levels the mode is left unchanged.
        if (m_NextUnit.ConditionLevel < m_Unit.ConditionLevel)
        {
            if(!m_objStateConditionDown.animation.isPlaying && !m_animConditionChange.isPlaying)
            {
                m_RunMode = RUN_MODE.WAIT;
            }
        }
        else if (m_NextUnit.ConditionLevel > m_Unit.ConditionLevel)
        {
            if(!m_objStateConditionUp.animation.isPlaying && !m_animConditionChange.isPlaying)
            {
                m_RunMode = RUN_MODE.WAIT;
            }
        }
    }

    /// <summary>
    /// 経験値順位
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    float GetExpRate(Cosmicball.UnitData unit)
    {
        // Fraction of the current level already earned: exp 150, exp_from 100 and exp_to 300 give
        // 50 / 200 = 0.25.
        return (float)(unit.exp - unit.exp_from) / (float)(unit.exp_to - unit.exp_from);
    }

    /// <summary>
    /// 後処理
    /// </summary>
    void UnitAfterSetting(object obj)
    {
        // Only an exact UnitGadget.GroupIcon is handled; its badges are hidden so the result icon
        // shows the unit picture alone.
        if (obj.GetType() == typeof(UnitGadget.GroupIcon))
        {
            UnitGadget.GroupIcon iconGroup = (UnitGadget.GroupIcon)obj;
            iconGroup.spriteCondition.gameObject.SafeActive(false);	// コンディション
            iconGroup.rarity.gameObject.SafeActive(false);			// レア度
            iconGroup.groupLevel.gameObject.SafeActive(false);		// Lv
            iconGroup.groupCost.gameObject.SafeActive(false);		// コスト
            iconGroup.spriteJob.gameObject.SafeActive(false);		// ジョブ
            iconGroup.objNew.SafeActive(false);						// New
        }
    }
    /// <summary>
    /// レベル値によって表示を変える
    /// </summary>
    void SetLevelDisp(int level)
    {
        if(m_uiLevel == null) return;
        // At a level CheckLevelMax accepts, the label shows MAX_LEVEL_VALUE in red; below it, the
        // plain number in the color saved in Start.
        if(m_Unit != null && m_Unit.CheckLevelMax(level))
        {
            m_uiLevel.SafeText(Cosmicball.UnitData.MAX_LEVEL_VALUE);
            m_uiLevel.color = new Color32(255, 0, 0, 255);
        }
        else
        {
            m_uiLevel.SafeText(level.ToString());
            m_uiLevel.color = m_DefaultLevelColor;
        }
    }

    public void OnClickButton()
    {
        // Runs the stored click action only when one has been assigned.
        if (m_ClickButtonFunction != null)
            m_ClickButtonFunction();
    }
}
