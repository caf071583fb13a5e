/*
 * Shows one slot of the team-edit formation: a label and background sprite for a signed crystal
 * value, a selected highlight and a disabled object. Owners attach behaviour through three
 * bool-returning callbacks. Click, drag-over and drag-out are passed to them with this slot, and a
 * drag changes the highlight only when its callback returns true. Awake must run before
 * SetCFValue, so that the saved default colour starts out marked as not yet captured.
 */
using UnityEngine;

/// <summary>
/// チーム編集のフォーメーション上の一つのフィールド.
/// </summary>
public class TeamEditFormationField : ElveVia.CMNBehaviour
{
    /**
     *  フィールド.
     */

    // 選択されている時.
    [SerializeField]
    [DisplayName("選択されたときのオブジェクト")]
    private GameObject m_SelectObj;

    // 選択できない時.
    [SerializeField]
    [DisplayName("無効になったときのオブジェクト")]
    private GameObject m_DisableObj;

    // 実際の値（攻撃/防御）表示用ラベル.
    [DisplayName("実際の値のラベル")]
    [SerializeField]
    private CMNUILabel m_ValueLabel;

    // 値の背景.
    [SerializeField]
    [DisplayName("背景用のスプライト")]
    private UISprite m_ValueBgSprite;

    // 攻撃の場合のカラー.
    [DisplayName("攻撃の場合の色指定")]
    [SerializeField]
    private Color m_AttackColor;

    // 防御の場合のカラー.
    [SerializeField]
    [DisplayName("防御の場合の色指定")]
    private Color m_DeffenceColor;

    // デフォルトカラー.
    public Color m_DefaultColor = new Color();

    // ドラッグイベント.
    public delegate bool DragEvent(TeamEditFormationField field);

    // ドラッグオーバー.
    public DragEvent DragOverFunction
    {
        // The getter is private, so only this class can invoke the callback; outside code can only
        // assign it.
        private get;
        set;
    }

    // ドラッグアウト.
    public DragEvent DragOutFunction
    {
        private get;
        set;
    }

    // クリック
    public DragEvent ClickFunction
    {
        private get;
        set;
    }

    // ---------------------------------------------------------------

    /** 
    * Awake / OnDestroyはオーバーライドしないこと.
    */

    // Awake.
    public void Awake()
    {
        // Alpha zero marks the default colour as not yet captured. SetCFValue copies the sprite's
        // real colour on the first non-zero value and puts it back when the value returns to zero.
        m_DefaultColor.a = 0.0f;
    }

    // ------------------------------------------------------------
    /**
     * メソッド.
     */

    /// <summary>
    /// 結晶の値をセットする.
    /// </summary>
    /// <param name="val">攻撃なら正、防御なら負.</param>
    public void SetCFValue(int val)
    {
        // Zero hides the label and restores the background only if a default colour was captured
        // earlier; otherwise the sprite keeps its current colour.
        if (val == 0)
        {
            m_ValueLabel.enabled = false;
            if (m_DefaultColor.a != 0.0f)
            {
                m_ValueBgSprite.color = m_DefaultColor;
            }
        }
        else
        {
            // The sprite's own colour is captured once, before it is first overwritten with the
            // attack or defence colour.
            if (m_DefaultColor.a == 0.0f)
            {
                m_DefaultColor = m_ValueBgSprite.color;
            }

            // 攻防の値
            if (val > 0)
            {
                m_ValueLabel.text = "攻" + val;
                m_ValueBgSprite.color = m_AttackColor;
            }
            else
            {
                // A negative value is shown as positive after the defence prefix, e.g. -3 becomes
                // 防3 on the defence colour.
                m_ValueLabel.text = "防" + val * -1;
                m_ValueBgSprite.color = m_DeffenceColor;
            }

            m_ValueLabel.enabled = true;
        }
    }

    // 修行中かどうか.
    public void SetDiableFlag(bool flag)
    {
        m_DisableObj.SetActive(flag);
    }

    // 無効なフィールドかどうか.
    public bool IsDisable()
    {
        // Reads the disabled object's own active flag, so it reflects the last SetDiableFlag call
        // even while a parent is inactive.
        return m_DisableObj.activeSelf;
    }

    // クリックしたとき.
    public void OnClick()
    {
        if (ClickFunction != null)
        {
            ClickFunction(this);
        }
    }

    // 選択ビュー切り替え.
    public void SetSelectFlag(bool flag)
    {
        m_SelectObj.SafeActive(flag);
    }

    // ------------------------------------------------------------
    /**
     * コールバック
     */

    /// <summary>
    /// ドラッグした結晶がスロットの上を通る時.
    /// </summary>
    /// <param name="dragObj">ドラッグしている結晶.</param>
    public void OnDragOver(GameObject dragObj)
    {
        if (DragOverFunction == null)
        {
            return;
        }

        // On a false return the highlight stays as it is, so the owner decides whether this slot
        // reacts to the drag.
        if (!DragOverFunction(this))
        {
            return;
        }

        m_SelectObj.SetActive(true);
    }

    /// <summary>
    /// ドラッグした結晶がスロットの上から出る時.
    /// </summary>
    public void OnDragOut()
    {
        if (DragOutFunction == null)
        {
            return;
        }

        if (!DragOutFunction(this))
        {
            return;
        }
        m_SelectObj.SetActive(false);
    }
}
