/*
 * Drives one result cell for a drawn unit. The six-argument SetData stores callbacks and the
 * shared control parameters and plays the waiting animation. StartAnim then plays the get
 * animation, or for a new unit the new-get animation followed by the new-unit menu. Coroutines
 * wait for each stage before playing the view animation and reporting Number through the end
 * callback. Skip sets a flag that ends every wait early and suppresses the new-unit menu and its
 * callbacks. The two-argument SetData shows a cell directly in its view state.
 */
using System;
using System.Collections;
using ElveVia;
using UnityEngine;

public class GachaResultItem : CMNBehaviour
{
    [DisplayName("アイテムスプライト")]
    [SerializeField]
    private UISprite m_SpriteItem;
    [SerializeField, DisplayName("アイテムレアリティ")]
    private string[] m_ItemRarity;
    [DisplayName("アニメーション"), SerializeField]
    private Animation m_Anim;
    [DisplayName("待機アニメーション名"), SerializeField]
    private string m_WaitAnimName;
    [DisplayName("取得アニメーション名"), SerializeField]
    private string m_GetAnimName;
    [DisplayName("新規取得アニメーション名"), SerializeField]
    private string m_NewAnimName;
    [DisplayName("表示待機アニメーション名"), SerializeField]
    private string m_ViewAnimName;
    [DisplayName("新規取得終了アニメーション名"), SerializeField]
    private string m_NewEndAnimName;
    [DisplayName("エフェクト"), SerializeField]
    private GameObject m_ObjEffect;

    /// <summary>
    /// Passed to the end callback to identify which cell finished.
    /// </summary>
    private int m_Number;

    public int Number { get { return m_Number; } set { m_Number = value; } }
    private GachaScene.GachaCtrlParam m_CtrlParam;
    private UnitGadget m_UnitGadget;
    private Action<Cosmicball.UnitData> m_FuncLongPress;
    private Action<int> m_FuncAnimEnd;
    private Action m_FuncNewAnimStart;
    private Action m_FuncNewAnimEnd;
    private Cosmicball.UnitData m_UnitData;
    private bool m_IsSkip;

    /// <summary>
    /// Limits the extra frame in yieldNewGetAnimEnd to once per SetData.
    /// </summary>
    private bool m_OneFrameWait;



    public void CreateLinkPrefab(LinkPrefab.SendParam param)
    {
        // Takes the first UnitGadget on the linked object or its children. Later calls skip the
        // gadget when none was found.
        m_UnitGadget = param.gmo.GetComponentInChildren<UnitGadget>();
    }

    public void SetData(Cosmicball.UnitData _unit, Action<int> _funcEnd, Action<Cosmicball.UnitData> _funcLongPress, Action _funcNewStartAnim, Action _funcNewEndAnim, GachaScene.GachaCtrlParam _ctrlParam)
    {
        if (_unit == null) { return; }
        m_IsSkip = false;
        m_UnitData = _unit;
        m_FuncAnimEnd = _funcEnd;
        m_FuncLongPress = _funcLongPress;
        m_FuncNewAnimStart = _funcNewStartAnim;
        m_FuncNewAnimEnd = _funcNewEndAnim;
        m_CtrlParam = _ctrlParam;
        m_OneFrameWait = false;


        // Rarity is one-based: rarity 1 uses m_ItemRarity[0]. The effect object is shown for
        // rarity R and above.
        m_SpriteItem.spriteName = m_ItemRarity[_unit.rarity - 1];
        m_ObjEffect.SafeActive(_unit.rarity >= (int)AppDefine.Rarity.R);

        if (m_UnitGadget != null)
        {
            m_UnitGadget.AfterSetting = UnitAfterSetting;
            m_UnitGadget.SetData(_unit, null, null, true);
        }
        m_Anim.Play(m_WaitAnimName);
    }

    /// <summary>
    /// Leaves the end callback, the new-unit callbacks and the control parameters from any earlier
    /// call. StartAnim dereferences m_CtrlParam, so it needs the six-argument overload to have run.
    /// </summary>
    public void SetData(Cosmicball.UnitData _unit, Action<Cosmicball.UnitData> _funcLongPress)
	{
		if (null == _unit) { return; }
        m_IsSkip = false;
        m_UnitData = _unit;
        m_FuncLongPress = _funcLongPress;

		m_SpriteItem.spriteName = m_ItemRarity[_unit.rarity - 1];

		if (m_UnitGadget != null)
        {
            m_UnitGadget.AfterSetting = UnitAfterSetting;
            m_UnitGadget.SetData(_unit, null, null, true);
		}
		m_Anim.Play(m_ViewAnimName);
	}

    public void Skip()
    {
        // The flag stays set until the next SetData, and the coroutines check it on every frame.
        m_IsSkip = true;
    }

    public void StartAnim()
    {
        // Records the current unit as selectUnit on the shared parameters.
        m_CtrlParam.selectUnit = m_UnitData;
        if (m_UnitData.isNew)
        {
            m_Anim.Play(m_NewAnimName);
            // newUnitAnim is cleared before the coroutine starts. Its wait loop then holds until
            // other code sets the flag back to true or the cell is skipped.
            m_CtrlParam.newUnitAnim = false;
            StartCoroutine(yieldNewGetAnimEnd());
        } else
        {
            m_Anim.Play(m_GetAnimName);

            StartCoroutine(yieldAnimEnd());
        }
    }

    public IEnumerator yieldAnimEnd()
    {

        while (m_Anim.isPlaying == true)
        {
            if(m_IsSkip)
            {
                break;
            }
            yield return null;
        }

        // Runs whether the animation ended or was skipped, so the end callback fires in both
        // cases.
        m_Anim.Play(m_ViewAnimName);
        RefreshIconTexture();
        if(m_FuncAnimEnd != null)
        {
            m_FuncAnimEnd(m_Number);
        }

        // The icon texture is refreshed once more 0.2 seconds later.
        yield return new WaitForSeconds(0.2f);
        RefreshIconTexture();
    }

    public IEnumerator yieldNewGetAnimEnd()
    {

        while (m_Anim.isPlaying == true)
        {
            if (m_IsSkip)
            {
                break;
            }
            yield return null;
        }
        var scene = SceneBase.Instance as AppScene;
        if(!m_IsSkip)
        { 
            scene.OpenMenuAnimWait((int)GachaScene.EMenu.eNewUnit, false, false);
        }
        // The one-frame wait happens at most once per SetData and never while skipping.
        if(m_OneFrameWait == false && !m_IsSkip)
        {
            //スキップが切れるフレームを防ぐ為
            m_OneFrameWait = true;
            yield return null;
        }
        if (m_FuncNewAnimStart != null && !m_IsSkip)
        {
            m_FuncNewAnimStart();
        }

        while (m_CtrlParam.newUnitAnim == false)
        {
            if (m_IsSkip)
            {
                break;
            }
            yield return null;
        }

        if (m_FuncNewAnimEnd != null && !m_IsSkip)
        {
            m_FuncNewAnimEnd();
        }
        // The end animation plays even after a skip. yieldAnimEnd then waits for that animation or
        // for the skip flag.
        m_Anim.Play(m_NewEndAnimName);

        StartCoroutine(yieldAnimEnd());
    }

    /// <summary>
    /// Tap and long press both pass this cell's unit to the same callback.
    /// </summary>
    public void OnClick()
    {
        m_FuncLongPress(m_UnitData);
    }
    public void OnLongPress()
    {
        m_FuncLongPress(m_UnitData);
    }

    private void UnitAfterSetting(object obj)
	{
		// This is an exact type check: only a UnitGadget.GroupIcon itself, not a subclass, has its
		// condition sprite hidden and its rarity shown.
		if (obj.GetType() == typeof(UnitGadget.GroupIcon))
		{
			UnitGadget.GroupIcon groupIcon = (UnitGadget.GroupIcon)obj;
			groupIcon.spriteCondition.gameObject.SafeActive(false);
			groupIcon.rarity.gameObject.SafeActive(true);
		}
	}

    private void RefreshIconTexture()
    {
        if (m_UnitGadget == null)
        {
            return;
        }
        var dwLoadTex = m_UnitGadget.gameObject.GetComponent<DWLoadTexture>();
        if (dwLoadTex == null)
        {
            return;
        }
        var tex = dwLoadTex.gameObject.GetComponent<UITexture>(); if (tex == null)
        {
            return;
        }
        // Turning the texture off and on makes NGUI run the widget's disable and enable handling
        // again. A missing gadget, loader or texture ends the refresh silently.
        tex.enabled = false;
        tex.enabled = true;
    }
}
