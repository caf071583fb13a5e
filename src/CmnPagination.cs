using ElveVia;
using System;
using UnityEngine;

/// <summary>
/// 「左右に切り替えられる文字列」表示
/// </summary>
public class CmnPagination : CMNBehaviour
{
    /// <summary>
    /// 表示テキスト
    /// </summary>
    [SerializeField]
    [DisplayName("テキスト")]
    private CMNUILabel m_LabelValue = null;

    /// <summary>
    /// 左ボタン
    /// </summary>
    [SerializeField]
    [DisplayName("ボタン左")]
    private GameObject m_ObjLeftButton = null;

    /// <summary>
    /// 右ボタン
    /// </summary>
    [SerializeField]
    [DisplayName("ボタン右")]
    private GameObject m_ObjRightButton = null;

    /// <summary>
    /// 左ボタンが押されたときの挙動
    /// </summary>
    private Action m_ActonLeft = null;

    /// <summary>
    /// 右ボタンが押されたときの挙動
    /// </summary>
    private Action m_ActionRight = null;

    /// <summary>
    /// データの設定
    /// </summary>
    /// <param name="_funcLeft">左が押されたときに呼ばれる挙動</param>
    /// <param name="_funcRight">右が押されたときに呼ばれる挙動</param>
    /// <param name="_text">表示テキスト</param>
    public void SetData(Action _funcLeft, Action _funcRight, string _text)
    {
        // A null action makes the matching click do nothing; the buttons stay visible until hidden
        // by the methods below.
        m_ActonLeft = _funcLeft;
        m_ActionRight = _funcRight;

        m_LabelValue.SafeText(_text);
    }

    /// <summary>
    /// テキストの変更のみ
    /// </summary>
    /// <param name="_text"></param>
    public void SetData(string _text)
    {
        // Keeps the actions that are already set.
        m_LabelValue.SafeText(_text);
    }

    /// <summary>
    /// 左ボタンの表示
    /// </summary>
    public void LeftEnabled()
    {
        m_ObjLeftButton.SafeActive(true);
    }

    /// <summary>
    /// 左ボタンの非表示
    /// </summary>
    public void LeftDisabled()
    {
        m_ObjLeftButton.SafeActive(false);
    }

    /// <summary>
    /// 右ボタンの表示
    /// </summary>
    public void RightEnabled()
    {
        m_ObjRightButton.SafeActive(true);
    }

    /// <summary>
    /// 右ボタンの非表示
    /// </summary>
    public void RightDisabled()
    {
        m_ObjRightButton.SafeActive(false);
    }

    /// <summary>
    /// 左ボタンの挙動
    /// </summary>
    public void OnClickLeft()
    {
        if (m_ActonLeft != null)
        {
            m_ActonLeft();
        }
    }

    /// <summary>
    /// 右ボタンの挙動
    /// </summary>
    public void OnClickRight()
    {
        if (m_ActionRight != null)
        {
            m_ActionRight();
        }
    }
}
