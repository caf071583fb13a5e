/*
 * Sets up one gacha purchase button from a button data record, and reports its play count, button
 * count and price when clicked. SetData works out the starting count and price, then fills the
 * labels for the chosen display mode and shows or hides the item icon, bonus and limit objects. In
 * multi mode it also raises the count while the held amount covers another unit price. SetIcon
 * picks the cost sprite from the item category. OnClick marks this button as current in the
 * control data and passes the three values SetData left to m_FuncClick, so SetData must run before
 * any click.
 */
using UnityEngine;
using ElveVia;
using System;

/// <summary>
/// ガチャ購入ボタン.
/// </summary>

/// <summary>
/// ガチャ購入ボタンクラス.
/// </summary>
public class GachaBayButton : ElveVia.CMNBehaviour
{
    /// <summary>
    /// Chosen by the caller of SetData: FREE hides the icon, bonus and limit displays, SINGLE shows
    /// the minimum count and its price, and MULTI raises the count toward play_count_max within
    /// what is held.
    /// </summary>
    public enum DISPLAY_MODE
    {
        SINGLE,     // シングル用
        MULTI,      // マルチ用
        FREE,       // 無料用
    }

    /// <summary>
    /// 購入名称ラベル.
    /// </summary>
    [DisplayName("購入ボタン名称")]
    [SerializeField]
    private CMNUILabel m_BayLabel = null;
    /// <summary>
    /// 画像.
    /// </summary>
    [DisplayName("必要アイテムスプライト")]
    [SerializeField]
    private UISprite m_SpriteItem = null;
    /// <summary>
    /// 期間限定ラベル表示オブジェクト.
    /// </summary>
    [DisplayName("期間限定オブジェクト")]
    [SerializeField]
    private CMNUILabel m_LabelLimit = null;
    /// <summary>
    /// その他ラベル.
    /// </summary>
    [DisplayName("購入回数")]
    [SerializeField]
    private CMNUILabel m_LabelBayNum = null;
    /// <summary>
    /// おまけオブジェクト.
    /// </summary>
    [DisplayName("おまけオブジェクト")]
    [SerializeField]
    private GameObject m_ObjBonus = null;
    /// <summary>
    /// 購入制限オブジェクト.
    /// </summary>
    [DisplayName("購入制限オブジェクト")]
    [SerializeField]
    private GameObject m_ObjLimitCount = null;

    /// <summary>
    /// 表示回数.
    /// </summary>
    private int m_DisplayCount;
    /// <summary>
    /// 購入回数.
    /// </summary>
    private int m_BayCount;
    /// <summary>
    /// 価格.
    /// </summary>
    private int m_price;
    /// <summary>
    /// ボタンクリック時管理クラスに送るデリゲート.
    /// </summary>
    public Action<int, int, int> m_FuncClick = null;
    /// <summary>
    /// 在庫ガチャデータ.
    /// </summary>
    private GachaScene.GachaCtrlParam m_CtrlParam;
    /// <summary>
    /// ガチャ景品データ.
    /// </summary>
    private Cosmicball.GachaData.GachaButton m_GachaItem;

    /// <summary>
    /// 表示しているガチャ決定ボタン情報のセット.
    /// </summary>
    /// <param name="_ctrl">ガチャ制御データ.</param>
    /// <param name="_gachaItem">ガチャボタンデータ.</param>
    /// <param name="_mode">表示モード.</param>
    public void SetData(GachaScene.GachaCtrlParam _ctrl, Cosmicball.GachaData.GachaButton _gachaItem, GachaBayButton.DISPLAY_MODE _mode)
    {
        // パラメータ設定
        m_CtrlParam = _ctrl;
        m_GachaItem = _gachaItem;
        // m_DisplayCount starts at the minimum play count; MULTI mode may raise it, and OnClick
        // reports it as the first value.
        m_DisplayCount = _gachaItem.play_count_min;
        // m_BayCount is play_count, passed unchanged as the second value to m_FuncClick; the
        // multi-mode loop does not change it.
        m_BayCount = _gachaItem.play_count;
        // Price for the minimum count is the unit price times play_count_min divided by
        // draw_count, using integer division, with a draw_count of 0 treated as 1. For example
        // price 300, play_count_min 10 and draw_count 10 give 300 * 1 = 300; with draw_count 3 it
        // gives 300 * (10 / 3) = 300 * 3 = 900.
        m_price = _gachaItem.draw_count != 0 ? _gachaItem.price * (_gachaItem.play_count_min / _gachaItem.draw_count) : _gachaItem.price * (_gachaItem.play_count_min / 1);

        if (_mode == DISPLAY_MODE.FREE)
        {
            // Free mode puts a fixed count of 1 into the label whatever play_count_min is, and
            // hides every cost and limit display.
            m_BayLabel.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50300), "1"));
            // マルチ表示は選択肢に含めない
            m_LabelBayNum.SafeText(TextData.GetText("Gacha", 50304));
            GameObjectExtension.SafeActive(m_ObjBonus, false);
            GameObjectExtension.SafeActive(m_ObjLimitCount, false);
            GameObjectExtension.SafeActive(m_SpriteItem.gameObject, false);
            GameObjectExtension.SafeActive(m_LabelLimit.gameObject, false);
        }
        else
        {
            // The sprite is turned on before SetIcon because SetIcon turns it off again for the
            // eNothing category; in the other order the sprite would stay visible for that
            // category.
            GameObjectExtension.SafeActive(m_SpriteItem.gameObject, true);
            SetIcon(_gachaItem);
            GameObjectExtension.SafeActive(m_ObjBonus, false);
            // The bonus object is hidden first and shown only for bonus buttons, so a previous
            // SetData on this button does not leave it showing.
            if (_gachaItem.gacha_bonus)
            {
                GameObjectExtension.SafeActive(m_ObjBonus, true);
                CMNUILabel bonusText = m_ObjBonus.GetComponentInChildren<CMNUILabel>();
                bonusText.SafeText(TextData.GetText("Gacha", 50305));
            }

            // 購入制限表示
            GameObjectExtension.SafeActive(m_ObjLimitCount, false);
            // Both limit displays are reset to hidden so only limits set on this button appear;
            // either limit block below hides the bonus object again even when gacha_bonus is set.
            GameObjectExtension.SafeActive(m_LabelLimit.gameObject, false);
        

            if (_gachaItem.limit_count_total > 0)
            {
                GameObjectExtension.SafeActive(m_ObjBonus, false);
                GameObjectExtension.SafeActive(m_LabelLimit.gameObject, true);
                GameObjectExtension.SafeActive(m_ObjLimitCount, true);
                CMNUILabel limitText = m_ObjLimitCount.GetComponentInChildren<CMNUILabel>();
                // Remaining total purchases are the limit minus the count so far, e.g. a limit of
                // 10 with 3 used shows 7.
                int num = _gachaItem.limit_count_total - _gachaItem.count_total;
                limitText.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50302), num.ToString()));
            }
            // When both a total and a daily limit are set, this block runs second and overwrites
            // the same label, so the daily remaining count is the one shown.
            if (_gachaItem.limit_count_daily > 0)
            {
                GameObjectExtension.SafeActive(m_ObjBonus, false);
                GameObjectExtension.SafeActive(m_LabelLimit.gameObject, true);
                GameObjectExtension.SafeActive(m_ObjLimitCount, true);
                CMNUILabel limitText = m_ObjLimitCount.GetComponentInChildren<CMNUILabel>();
                int limitDaily = _gachaItem.limit_count_daily - _gachaItem.count_daily;
                limitText.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50302), limitDaily.ToString()));
            }
            // 単体
            if (_mode == DISPLAY_MODE.SINGLE)
            {
                m_BayLabel.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50300), m_DisplayCount.ToString()));
                m_LabelBayNum.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50303), m_price.ToString()));
            }
            else
            {
                // 最大回数まで所持数足りなければ最大値まで足す
                // マルチ用
                while (m_DisplayCount < _gachaItem.play_count_max)
                {
                    // Each pass adds one unit price per extra play while the held amount still
                    // covers the new total. Example: price 100, starting m_price 100, has_num 350,
                    // play_count_max 10: totals 200 and 300 are accepted (count 2, then 3), 400
                    // exceeds 350, so the button shows 3 plays for 300.
                    if (_gachaItem.has_num > m_price &&
                        _gachaItem.has_num >= (m_price + _gachaItem.price))
                    {
                        m_price += _gachaItem.price;
                    }
                    else
                    {
                        break;
                    }
                    ++m_DisplayCount;
                }
                m_BayLabel.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50300), m_DisplayCount.ToString()));
                m_LabelBayNum.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50303), m_price.ToString()));
            }
        }
    }

    /// <summary>
    /// アイコンの取得.
    /// </summary>
    public void SetIcon(Cosmicball.GachaData.GachaButton _gachaItem)
    {
        // Categories not listed leave spriteName as it was; for ePossession the item's resource
        // string becomes the sprite name, and a null resource also leaves it unchanged.
        switch (_gachaItem.item.category)
        {
            case (int)AppDefine.ItemCategory.eFreeGameMoney:
            case (int)AppDefine.ItemCategory.eChargeGameMoney:
                m_SpriteItem.spriteName = "Icon_Money";
                break;
            case (int)AppDefine.ItemCategory.eFreeStone:
            case (int)AppDefine.ItemCategory.eChargeStone:
                m_SpriteItem.spriteName = "Icon_Crystal";
                break;
            case (int)AppDefine.ItemCategory.ePossession:
                if (_gachaItem.item.resource != null)
                {
                    m_SpriteItem.spriteName = _gachaItem.item.resource;
                }
                break;
            case (int)AppDefine.ItemCategory.eExchangeMoney:
                m_SpriteItem.spriteName = "Icon_Soul";
                break;
            case (int)AppDefine.ItemCategory.eNothing:
                GameObjectExtension.SafeActive(m_SpriteItem.gameObject, false);
                break;
        }
    }

    /// <summary>
	/// 紐付いたUIPrefabが読み込めた時の処理.
	/// </summary>
	/// <param name="param"></param>
	public void LinkReward(LinkPrefab.SendParam param)
    {

    }

    /// <summary>
    /// ガチャボタンを押した時に購入回数設定と実行ボタンの有効無効を設定する.
    /// </summary>
    private void OnClick()
    {
        // currentButton is set before the handler runs, so code that reads currentButton from this
        // control data, such as GachaBuyDialogController.SetData, finds this button.
        m_CtrlParam.currentButton = m_GachaItem;
        if (m_FuncClick != null)
        {
            // Sends the values SetData left: the display count (possibly raised in multi mode),
            // the unchanged play_count and the matching price.
            m_FuncClick.Invoke(m_DisplayCount, m_BayCount, m_price);
        }
    }

}
