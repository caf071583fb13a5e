/*
 * Represents one selectable entry in the boost dialog. SetData shows its name, price and sprite
 * and stores the click callback, or hides the whole object when given null. On click it passes its
 * data and Number back to that callback, and the owner responds by calling SetSelect, which plays
 * a sound and toggles the highlight. The highlight is turned off each time data is bound.
 */
using UnityEngine;
using System;
using ElveVia;

/// <summary>
/// ぐるぐる棒挙動
/// </summary>
public class CmnBoostItem : ElveVia.CMNBehaviour
{
    /// <summary>
    /// タイトル
    /// </summary>
    [SerializeField]
    [DisplayName("タイトル")]
    private CMNUILabel m_LabelTitle = null;

    /// <summary>
    /// 値段
    /// </summary>
    [SerializeField]
    [DisplayName("値段")]
    private CMNUILabel m_LabelPrice = null;

    /// <summary>
    /// アイテムスプライト
    /// </summary>
    [SerializeField]
    [DisplayName("アイテムスプライト")]
    private UISprite m_SpriteItem = null;

    /// <summary>
    /// 選択オブジェクト
    /// </summary>
    [SerializeField]
    [DisplayName("選択")]
    private GameObject m_ObjSelect = null;

    /// <summary>
    /// Stored by SetData; while null, clicks do nothing.
    /// </summary>
    private Action<Cosmicball.BoostData, int> m_FuncClickItem = null;

    private Cosmicball.BoostData m_BoostItem = null;

    private int m_Number = 0;

    /// <summary>
    /// 番号の切り替え
    /// </summary>
    public int Number
    {
        get
        {
            return m_Number;
        }
        set
        {
            // Assigned by the owning controller from the link parameter and sent back with each
            // click as the list index.
            m_Number = value;
        }
    }

    /// <summary>
    /// 生成時の挙動。何もしない
    /// </summary>
    /// <param name="param"></param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
    }

    /// <summary>
    /// データのセット
    /// </summary>
    public void SetData(Cosmicball.BoostData _data, Action<Cosmicball.BoostData, int> _func)
    {
        // まずはデータがNULLであることを確認
        if (_data == null)
        {
            // The return comes before the assignments, so a hidden item keeps its previous data
            // and callback.
            this.gameObject.SetActive(false);
            return;
        }

        // 挙動を決める
        this.gameObject.SetActive(true);
        m_BoostItem = _data;
        m_FuncClickItem = _func;

        // 選択は起動時は表示しない
        m_ObjSelect.SafeActive(false);

        // フィールド効果の文字列
        m_LabelTitle.SafeText(m_BoostItem.name);

        // 値段
        m_LabelPrice.SafeText(CMNUtil.StrFormat(TextData.GetText("System", 10700), _data.cost_item.num.ToString()));

        // 画像の描画
        m_SpriteItem.spriteName = _data.resource;
    }

    /// <summary>
    /// 選択中アイテムの表示を設定する
    /// </summary>
    /// <param name="_select"></param>
    public void SetSelect(bool _select)
    {
        // The sound depends on the new state, so selecting and deselecting play different sounds.
        SEPlayer.PlayOneShot(_select ? "se_001_notice" : "se_008_cancel", 1.0f, 1.0f);
        m_ObjSelect.SafeActive(_select);
    }

    /// <summary>
    /// 押された時の挙動。取らなきゃ
    /// </summary>
    public void OnClick()
    {
        // 選択時の関数があるとき
        if (m_FuncClickItem != null)
        {
            // Sends the stored data plus Number; the controller uses Number as its list index.
            m_FuncClickItem.Invoke(m_BoostItem, m_Number);
        }
    }
}
