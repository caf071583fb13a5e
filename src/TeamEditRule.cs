using UnityEngine;
using ElveVia;

/// <summary>
/// 絞り込みルールウィンドウ.
/// </summary>
public class TeamEditRule : ElveVia.CMNBehaviour
{
    /**
     * フィールド.
     */

    // タイトルラベル.
    [DisplayName("タイトル")]
    [SerializeField]
    private CMNUILabel m_TitleLabel;

    // ルールラベル.
    [DisplayName("ルール本体")]
    [SerializeField]
    private CMNUILabel m_RuleLabel;

    /// <summary>
    /// 受け取り.
    /// </summary>
    /// <param name="rule"></param>
    public void SetData(string rule)
    {
        // A null rule leaves the earlier rule text in place.
        if(rule != null)
        m_RuleLabel.SafeText(rule);
    }

    /// <summary>
    /// ウィンドウ表示.
    /// </summary>
    /// <param name="flag"></param>
    public void SetActive(bool flag)
    {
        base.gameObject.SafeActive(flag);
    }
}
