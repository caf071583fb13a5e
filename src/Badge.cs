/*
 * Shows a badge label and hides the whole GameObject when there is nothing to show. SetData
 * decides visibility from the count and formats the number against max, while SetExclamationMark
 * and SetTextData toggle a fixed or supplied text instead. Number only stores a value, and the
 * label text is written solely by the three display methods.
 */
using ElveVia;
using UnityEngine;

/// <summary>
/// バッジ
/// </summary>
public class Badge : CMNBehaviour
{
	[SerializeField]
    [DisplayName("数字")]
    private UILabel m_LabelNumber;

    private int m_Number;

    /// <summary>
    /// 数字
    /// </summary>
    public int Number
    {
        get { return m_Number; }
        set
        {
            m_Number = value;
        }
    }

    /// <summary>
    /// 有効化
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 無効化
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 表示情報のセット
    /// </summary>
    /// <param name="max"></param>
    /// <param name="num"></param>
    /// <param name="setText"></param>
    public void SetData(int max, int num, string setText = null)
    {
        // A count of zero or below hides the badge and leaves the label untouched, so a negative
        // num never reaches the text formatting.
        if (num <= 0)
        {
            Disable();

            return;
        }

        Enable();

        // 直書きの文字列が指定されていた場合
        if (setText != null &&
            setText != string.Empty)
        {
            m_LabelNumber.SafeText(setText);

            return;
        }

        string text = num.ToString();

        // Only counts strictly above max get the suffix, and the number itself is not clamped.
        // With max 99, num 120 shows "120+" while num 99 shows "99".
        if (num > max)
        {
            text += "+";
        }

        m_LabelNumber.SafeText(text);
    }

    /// <summary>
    /// ！マーク表示
    /// </summary>
    /// <param name="_request"></param>
    public void SetExclamationMark(bool _request)
    {
        if (_request == true)
        {
            Enable();

            m_LabelNumber.SafeText("！");
        }
        else
        {
            Disable();
        }
    }

    /// <summary>
    /// テキスト表示
    /// </summary>
    /// <param name="_request"></param>
    /// <param name="_text"></param>
    public void SetTextData(bool _request, string _text)
    {
        if (_request == true)
        {
            Enable();

            m_LabelNumber.SafeText(_text);
        }
        else
        {
            Disable();
        }
    }
}
