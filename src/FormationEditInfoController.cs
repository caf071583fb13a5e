/*
 * Fills an info window's title and two message labels from fixed "SingleMode" text entries, and
 * captions a linked object's label with a "System" text. OnClickButton closes the window.
 */
using UnityEngine;
using ElveVia;

/// <summary>
/// 編成編集画面の制御
/// </summary>
public class FormationEditInfoController : WindowBase
{
    // タイトル
    [SerializeField]
    [DisplayName("タイトル")]
    private CMNUILabel m_LabelTitle;

    // メッセージ1
    [SerializeField]
    [DisplayName("メッセージ1")]
    private CMNUILabel m_LabelMessage1;

    // メッセージ2
    [SerializeField]
    [DisplayName("メッセージ2")]
    private CMNUILabel m_LabelMessage2;

    /// <summary>
    /// データの設定
    /// </summary>
    public void SetData()
    {
        // SetData must run after the serialized labels are assigned.
        m_LabelTitle.SafeText(TextData.GetText("SingleMode", 90400));

        m_LabelMessage1.SafeText(TextData.GetText("SingleMode", 90401));

        m_LabelMessage2.SafeText(TextData.GetText("SingleMode", 90402));
    }

    /// <summary>
    /// LinkPrefabで紐付けられたGameObjectからの取得
    /// </summary>
    public void CloseLinkPrefab(LinkPrefab.SendParam param)
    {
        // The first label found under the linked object gets System text 10100, the same text the
        // edit screen uses for its decide button.
        CMNUILabel cLabel = param.gmo.GetComponentInChildren<CMNUILabel>();

        cLabel.SafeText(TextData.GetText("System", 10100));
    }

    /// <summary>
    /// 終了ボタン
    /// </summary>
    public void OnClickButton()
    {
        Close(false);
    }
}
