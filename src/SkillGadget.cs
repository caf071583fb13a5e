/*
 * Displays one skill slot: its name and description, which of the special, unique or generic
 * markers is shown, and whether the info button is visible. SetData with a slot picks the markers
 * from the slot type and decides info visibility, then passes the slot's skill to the skill
 * overload, which fills the labels and stores the decide callback. OnClickButtonInfo opens an
 * explanation dialog, or for slot type 3 a two-step forget confirmation whose final yes calls the
 * stored callback with Number and the slot. Update pulses the name label's colour while
 * SetAnimation has the animation switched on.
 */
using System;
using UnityEngine;
using Cosmicball;

/// <summary>
/// スキル
/// </summary>
public class SkillGadget : WindowBase
{
    #region UI部

    // スキル名
    [SerializeField]
    [DisplayName("スキル名")]
    CMNUILabel m_LabelName;

    // スキル説明文
    [DisplayName("スキル説明文")]
    [SerializeField]
    CMNUILabel m_LabelExplain;

    // カラー切り替え
    [SerializeField]
    [DisplayName("カラー切り替え")]
    UIChangeColorTint m_ChangeColor;

    // 必殺技・非表示
    [SerializeField]
    [DisplayName("必殺技")]
    SwitchObject m_ObjSpecial;

    // ユニーク特性・非表示
    [DisplayName("ユニーク特性")]
    [SerializeField]
    SwitchObject m_ObjUnique;

    // 汎用特性・非表示
    [DisplayName("汎用特性")]
    [SerializeField]
    SwitchObject m_ObjGeneric;
    /// <summary>
    /// A marker with a body toggled as a whole and on and off children; setting Value shows exactly
    /// one of the two children.
    /// </summary>
    [Serializable]
    public struct SwitchObject
    {
        public GameObject body;
        public GameObject on;
        public GameObject off;
        public void Enable()
        {
            body.SafeActive(true);
        }
        public void Disable()
        {
            body.SafeActive(false);
        }
        public bool Value
        {
            set
            {
                on.SafeActive(value);
                off.SafeActive(!value);
            }
        }
    }

    // 登録ボタン・非表示
    GameObject m_ObjInfo;

    #endregion // UI部

    /// <summary>
    /// Not set by SetData; assigned through Number and handed back through the decide callback.
    /// </summary>
    int m_Number;

    Cosmicball.SkillSlotData m_SlotData;

    Cosmicball.SkillData m_SkillData;

    /// <summary>
    /// Overwritten by every call to the skill overload of SetData, so passing no callback clears an
    /// earlier one.
    /// </summary>
    Action<int, Cosmicball.SkillSlotData> m_FuncButtonDecide;

    float m_AnimationTime;

    bool m_AnimationFlag;

    Color m_AnimationColor;
    /// <summary>
    /// Replaced in Awake by the name label's own colour, and restored when the animation is
    /// switched off.
    /// </summary>
    Color m_OriginalColor = Color.white;

	/// <summary>
	/// 覚えるスキルの選択時に0.2の黒い黒背景のダイアログを出すという仕様のためのフラグ
	/// </summary>
	bool m_closeDialogBackGround;
    
    #region プロパティ

    public int Number
    {
        get { return m_Number; }
        set { m_Number = value; }
    }

    #endregion // プロパティ

    public override void Awake()
    {
        base.Awake();
        if (m_LabelName != null)
        {
            m_OriginalColor = m_LabelName.color;
        }    
		
		// Every SetData also resets this flag, so SetCloseDialogBgFlag only affects the
		// explanation dialog if it is called after SetData.
		m_closeDialogBackGround = false;
    }

    protected void Update()
    {
        if (m_LabelName != null && m_AnimationFlag == true)
        {
            m_AnimationTime += Time.deltaTime;

            // t swings between 0 and 1 with a period of 2π/5, about 1.26 seconds, and starts at
            // 0.5 when the time is 0.
            float t = (Mathf.Sin(m_AnimationTime * 5.0f) + 1.0f) * 0.5f;

            m_LabelName.color = Vector4.Lerp(m_OriginalColor, m_AnimationColor, t);
        }
    }

    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Only a linked object named BtnDetail is kept as the info button; until one arrives
        // m_ObjInfo stays null.
        if (param.gmo.name == "BtnDetail")
        {
            m_ObjInfo = param.gmo;
        }
    }

    public void SetAnimation(bool flag, Color col)
    {
        m_AnimationFlag = flag;
        // Resetting the time makes each new animation start halfway between the two colours.
        m_AnimationTime = 0.0f;
        m_AnimationColor = col;
        if (flag == false && m_LabelName != null)
        {
            m_LabelName.color = m_OriginalColor;
        }
    }

    public void SetColor(int index)
    {
        if (m_ChangeColor != null)
        {
            m_ChangeColor.ChangeColor(index);
        }
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }
    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void SetData(bool isHelper, Cosmicball.SkillSlotData data, Action<int, Cosmicball.SkillSlotData> decide = null)
    {
        m_SlotData = data;
		
		m_closeDialogBackGround = false;

        Enable();

        // An empty slot shows the generic marker in its off state, the fallback texts, and the
        // info button unless the owner is a helper.
        if (data == null)
        {
            m_ObjSpecial.Disable();
            m_ObjUnique.Disable();
            m_ObjGeneric.Enable();
            m_ObjGeneric.Value = false;
            SetData(null, decide, !isHelper);
            return;
        }

        bool info = true;

        // A slot type without a case here leaves the markers as they were before.
        switch (data.SkillSlotType)
        {
            case AppDefine.ESkillSlotType.Special:
                m_ObjSpecial.Enable();
                m_ObjUnique.Disable();
                m_ObjGeneric.Disable();
                break;

            case AppDefine.ESkillSlotType.Property:
                m_ObjSpecial.Disable();
                m_ObjUnique.Disable();
                m_ObjGeneric.Enable();
                m_ObjGeneric.Value = data.IsSkill;
                // A generic slot shows the info button only when it holds a skill.
                info = data.IsSkill ? true : false;
                break;

            case AppDefine.ESkillSlotType.UniqueProperty:
                m_ObjSpecial.Disable();
                m_ObjUnique.Enable();
                m_ObjGeneric.Disable();
                break;
        }

        // Helpers never show the info button, whatever the slot type.
        if (isHelper)
            info = false;

        SetData(data.skill, decide, info);
    }

    public void SetData(Cosmicball.SkillData data = null, Action<int, Cosmicball.SkillSlotData> decide = null, bool info = true)
    {
        m_SkillData = data;

        m_FuncButtonDecide = decide;
		
		m_closeDialogBackGround = false;
        
        // Without a skill, the name shows a fallback text and the description is cleared.
        if (data != null)
        {
            m_LabelName.SafeText(data.name);
            m_LabelExplain.SafeText(data.description);
        }
        else
        {
            m_LabelName.SafeText(ElveVia.TextData.GetText("ClubHouse", 30313));
            m_LabelExplain.SafeText(string.Empty);
        }

        m_ObjInfo.SafeActive(info);
    }
    
    public void SetCloseDialogBgFlag(bool flag)
    {
        m_closeDialogBackGround = flag;
    }

    public void OnClickButton()
    {
    }
    /// <summary>
    /// Slot types 1 and 2 open the explanation, 3 starts the forget flow, any other type does
    /// nothing; with no slot the explanation opens.
    /// </summary>
    public void OnClickButtonInfo()
    {
        if (m_SlotData != null)
        {
            if (m_SlotData.slot_type == 1)
            {
                OpenExplainDialog();
            }
            else if (m_SlotData.slot_type == 3)
            {
                // 忘却
                OpenForgetDialog();
            }
            else if (m_SlotData.slot_type == 2)
            {
                OpenExplainDialog();
            }
        }
        else
        {
            // 説明文
            OpenExplainDialog();
        }
    }

    private AppDialog OpenForgetDialog()
    {
        GameObject panel2d = ElveVia.SceneBase.Instance.Panel2D();

        // The dialog is parented to the scene's 2D panel when one exists.
        AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ForgetSkillConfirm", panel2d != null ? panel2d.transform : null);

        string button0 = ElveVia.TextData.GetText("System", 10105);
        string button1 = ElveVia.TextData.GetText("System", 10112); 
        string msg = m_SkillData != null ? m_SkillData.name : ElveVia.TextData.GetText("ClubHouse", 30313);
		string attention = m_SkillData != null ? m_SkillData.description : ElveVia.TextData.GetText("ClubHouse", 30314);
		
		dialog.SetData(msg, attention);
        dialog.SetButtonText(button1, button0);
        
        // A result of 1 leads on to the final confirmation; any other result just ends the flow.
        dialog.ButtonFunction = (result) =>
        {
            if (result == 1)
            {
                OpenForgetFinalConfirmDialog();
            }
        };

        dialog.Open();
        return dialog;
    }

    private AppDialog OpenForgetFinalConfirmDialog()
    {
        // No final confirmation is offered when no skill is set; the method returns null instead.
        if (m_SkillData == null)
        {
            return null;
        }

        GameObject panel2d = ElveVia.SceneBase.Instance.Panel2D();

        AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ForgetFinalConfirm", panel2d != null ? panel2d.transform : null);

        string button0 = ElveVia.TextData.GetText("System", 10101);
        string button1 = ElveVia.TextData.GetText("System", 10102); 
		
		string title = ElveVia.TextData.GetText("ClubHouse", 31010);
		string msg = CMNUtil.StrFormat(ElveVia.TextData.GetText("ClubHouse", 31011), new string[]{ m_SkillData.name });
		string attention = ElveVia.TextData.GetText("ClubHouse", 31013);

		dialog.SetDataNotice(title, msg, attention);
        dialog.SetButtonText(button0, button1);
        
        dialog.ButtonFunction = (result) =>
        {
            if (result == 1)
            {
                if (m_FuncButtonDecide != null)
                {
                    // The lambda reads m_Number and m_SlotData when the button is pressed, so it
                    // passes whatever values they hold at that moment.
                    m_FuncButtonDecide(m_Number, m_SlotData);
                }
            }
        };

        dialog.Open();
        return dialog;
    }
    
    private AppDialog OpenExplainDialog()
    {
        GameObject panel2d = ElveVia.SceneBase.Instance.Panel2D();

        AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "ExplainSkillDialog", panel2d != null ? panel2d.transform : null);

        string button0 = ElveVia.TextData.GetText("System", 10105);
        string msg = m_SkillData != null ? m_SkillData.name : ElveVia.TextData.GetText("ClubHouse", 30313);
        string attention = m_SkillData != null ? m_SkillData.description : ElveVia.TextData.GetText("ClubHouse", 30314);

        dialog.SetData(msg, attention);
        dialog.SetButtonText(button0);
        
		// With the flag set, any button result hides the dialog's background object.
		if(m_closeDialogBackGround == true)
		{
			dialog.ButtonFunction = (result) =>
	        {
				dialog.BackGround.SafeActive(false);
	        };
		}

        dialog.Open();
        return dialog;
    }
}
