/*
 * Shows a from–to period on one label using a formatted text, or clears the label when either end
 * is missing.
 */
using ElveVia;
using System;
using UnityEngine;

/// <summary>
/// 期間表示コントローラ
/// </summary>
public class CmnPeriod : CMNBehaviour
{
	/// <summary>
	/// 期間表示ラベル
	/// </summary>
    [SerializeField]
    [DisplayName("期間表示ラベル")]
    CMNUILabel m_PeriodLabel;

    /// <summary>
    /// データの設定
    /// </summary>
    /// <param name="from">開始日時</param>
    /// <param name="to">終了時</param>
    public void SetData(string from, string to)
    {
        // Both ends must be non-empty; a start with an empty end clears the label.
        if (String.IsNullOrEmpty(from) == false && String.IsNullOrEmpty(to) == false)
        {
            m_PeriodLabel.SafeText(CMNUtil.StrFormat(TextData.GetText("SingleMode", 90800), from, to));
        }
        else
        {
            m_PeriodLabel.SafeText(string.Empty);
        }
    }
}
