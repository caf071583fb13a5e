/*
 * Shows one money match entry's name, participant count and two money figures, and arranges the
 * challenge, hold and end-now buttons for either an organizer view or a challenger view.
 * ReceiveLinkPrefab must supply the three buttons first, because both view methods call them
 * directly. SetData chooses the view by team_id and keeps the data and team dictionary for later
 * clicks and for the IsAlreadyOpen check. Button presses hand the stored data to whichever
 * callbacks were registered, and the rule button opens a dialog with the match's regulation text.
 */
using ElveVia;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マニーマッチのチーム情報
/// </summary>
public class MoneyMatchInfo : CMNBehaviour
{
    // マッチング名
    [SerializeField]
    [DisplayName("マッチング名")]
    CMNUILabel m_LabelName;

    // 現在開催人数
    [SerializeField]
    [DisplayName("現在開催人数")]
    CMNUILabel m_LabelAttendant;

    // マニー情報１のオブジェクト
    [SerializeField]
    [DisplayName("マニー情報１のオブジェクト")]
    GameObject m_ObjectMoney1;

    // マニー情報１のタイトル
    [SerializeField]
    [DisplayName("マニー情報１のタイトル")]
    CMNUILabel m_LabelMoney1Title;

    // マニー情報１の値
    [SerializeField]
    [DisplayName("マニー情報１の値")]
    CMNUILabel m_LabelMoney1Value;

    // マニー情報２のオブジェクト
    [SerializeField]
    [DisplayName("マニー情報２のオブジェクト")]
    GameObject m_ObjectMoney2;

    // マニー情報２のタイトル
    [SerializeField]
    [DisplayName("マニー情報２のタイトル")]
    CMNUILabel m_LabelMoney2Title;

    // マニー情報２の値
    [SerializeField]
    [DisplayName("マニー情報２の値")]
    CMNUILabel m_LabelMoney2Value;

    // 現在終了済みの試合数
    [SerializeField]
    [DisplayName("現在終了済みの試合数")]
    CMNUILabel m_LabelMatchNum;

    // 挑戦ボタン
    CmnButton m_ButtonChallenge;

    // 保留ボタン
    CmnButton m_ButtonHold;

    // 今すぐ終わらせるボタン
    CmnButton m_ButtonEndNow;

    // このタイトルのデータ
    Cosmicball.MoneyMatchData m_Data;

    // 全チームのデータ
    Dictionary<int, Cosmicball.TeamData> m_DictTeam;

    /// <summary>
    /// 挑戦ボタンが押された時に飛ばす関数の登録
    /// </summary>
    public Action<Cosmicball.MoneyMatchData> ClickButtonChallenge
    {
        // The setters are public and the getters private, so outside code can register a handler
        // but only this class can read and invoke it.
        private get;
        set;
    }

    /// <summary>
    /// 保留ボタンが押された時に飛ばす関数の登録
    /// </summary>
    public Action<Cosmicball.MoneyMatchData> ClickButtonHold
    {
        private get;
        set;
    }

    /// <summary>
    /// 今すぐ終わらせるボタンが押された時に飛ばす関数の登録
    /// </summary>
    public Action<Cosmicball.MoneyMatchData> ClickEndNow
    {
        private get;
        set;
    }

    /// <summary>
    /// マニーマッチのデータをセット
    /// </summary>
    /// <param name="data"></param>
    /// <param name="dictTeam"></param>
    public void SetData(Cosmicball.MoneyMatchData data, Dictionary<int, Cosmicball.TeamData> dictTeam)
    {
        // Both values are stored before the null check, so a null data still replaces the previous
        // m_Data, and later clicks then pass null.
        m_Data = data;
        m_DictTeam = dictTeam;

        if (data == null)
        {
            return;
        }

        // マッチング名
        if (m_LabelName != null)
        {
            m_LabelName.text = data.name;
        }

        // 現在開催人数
        if (m_LabelAttendant != null)
        {
            // A negative owner_num is clamped to 0 on the shared data object itself, not only for
            // display. For example, -1 becomes 0 and stays 0 for the button checks below and for
            // other holders of the object.
            if (data.owner_num < 0)
            {
                data.owner_num = 0;
            }

            m_LabelAttendant.text = CMNUtil.StrFormat(
                                        TextData.GetText("Colosseum", 40101),
                                        new string[] { data.owner_num.ToString() }
                                        );
        }

        // 持ち主データか
        if (data.team_id > 0)
        {
            // A positive team_id selects the organizer view, and zero or a negative value selects
            // the challenger view.
            SetOwnerData(data);
        }
        else
        {
            SetChallengerData(data);
        }
    }

    /// <summary>
    /// 主催者のデータをセット
    /// </summary>
    /// <param name="data"></param>
    void SetOwnerData(Cosmicball.MoneyMatchData data)
    {
        // 挑戦ボタンは無条件で出す（押せなくて問題なし）
        m_ButtonChallenge.Active(true);

        // 保留のみであれば、人数で押せる押せないを判定
        m_ButtonHold.Active(false);

        // 今すぐ終わらせるボタン
        m_ButtonEndNow.Active(true);

        // 挑戦ボタンとかの有効、無効処理
        if (1 >= data.owner_num)
        {
            // In the organizer view, challenge stays visible but is disabled unless owner_num is
            // at least 2. For example, 1 disables it and 2 enables it.
            m_ButtonChallenge.Disable();
        }
        else
        {
            m_ButtonChallenge.Enable();
        }

        // 現在終了済みの試合数
        if (m_LabelMatchNum != null)
        {
            // The label is re-enabled here because SetChallengerData disables it.
            m_LabelMatchNum.enabled = true;

            // Shows done over all matches. The end-now caption then switches to text 40111 once
            // done_match_num reaches all_match_num, for example 5 of 5, and otherwise uses 40110,
            // overwriting the caption ReceiveLinkPrefab set.
            m_LabelMatchNum.text = CMNUtil.StrFormat(
                                       TextData.GetText("Colosseum", 40107),
                                       new string[] {data.done_match_num.ToString(), data.all_match_num.ToString()}
                                       );
        }

        // 今すぐ終わらせるボタンの表示判定
        if (data.done_match_num >= data.all_match_num)
        {
            // 終了済みの場合
            m_ButtonEndNow.SetText(TextData.GetText("Colosseum", 40111));
        }
        else
        {
            // まだ終わってない場合
            m_ButtonEndNow.SetText(TextData.GetText("Colosseum", 40110));
        }

        // マニー情報１のタイトル
        if (m_LabelMoney1Title != null)
        {
            m_LabelMoney1Title.text = TextData.GetText("Colosseum", 40103);
        }

        // マニー情報２のタイトル
        if (m_LabelMoney2Title != null)
        {
            m_LabelMoney2Title.text = TextData.GetText("Colosseum", 40105);
        }

        // マニー情報１の値
        if (m_LabelMoney1Value != null)
        {
            // Both money values use format text 40116. The organizer view shows challenge_money
            // and left_money, while the challenger view shows challenge_money and open_money under
            // title 40104 instead of 40105.
            m_LabelMoney1Value.text = CMNUtil.StrFormat(
                                          TextData.GetText("Colosseum", 40116),
                                          new string[] { data.challenge_money.ToString() }
                                          );
        }

        // マニー情報２の値
        if (m_LabelMoney2Value != null)
        {
            m_LabelMoney2Value.text = CMNUtil.StrFormat(
                                          TextData.GetText("Colosseum", 40116),
                                          new string[] { data.left_money.ToString() }
                                          );
        }
    }

    /// <summary>
    /// 挑戦者としてのデータをセット
    /// </summary>
    /// <param name="data"></param>
    void SetChallengerData(Cosmicball.MoneyMatchData data)
    {
        // 挑戦ボタンと保留ボタン
        m_ButtonChallenge.Active(true);
        // The challenger view shows challenge and hold and hides end-now.
        m_ButtonHold.Active(true);

        // 今すぐ終わらせるボタンは出さない
        m_ButtonEndNow.Active(false);

        // 挑戦ボタンとかの有効、無効処理
        if (IsAlreadyOpen() == true)
        {
            // すでに誰か持ってる場合保留ボタンは無効
            m_ButtonHold.Disable();
        }
        else
        {
            // Hold is enabled only when IsAlreadyOpen finds no team in m_DictTeam with
            // moneyMatchInfo set, whichever match that team runs.
            m_ButtonHold.Enable();
        }

        if (0 >= data.owner_num)
        {
            // 掛け金払って開始する人がいないから挑戦する意味合いない
            m_ButtonChallenge.Disable();
        }
        else
        {
            // Challenge needs at least one organizer: owner_num 0 or below disables it, and 1 or
            // more enables it. This threshold is one lower than in the organizer view.
            m_ButtonChallenge.Enable();
        }

        // 現在終了済みの試合数を隠す
        if (m_LabelMatchNum != null)
        {
            // The finished-match count is hidden in the challenger view, and SetOwnerData turns it
            // back on.
            m_LabelMatchNum.enabled = false;
        }

        // マニー情報１のタイトル
        if (m_LabelMoney1Title != null)
        {
            m_LabelMoney1Title.text = TextData.GetText("Colosseum", 40103);
        }

        // マニー情報２のタイトル
        if (m_LabelMoney2Title != null)
        {
            m_LabelMoney2Title.text = TextData.GetText("Colosseum", 40104);
        }

        // マニー情報１の値
        if (m_LabelMoney1Value != null)
        {
            m_LabelMoney1Value.text = CMNUtil.StrFormat(
                                          TextData.GetText("Colosseum", 40116),
                                          new string[] { data.challenge_money.ToString()}
                                          );
        }

        // マニー情報２の値
        if (m_LabelMoney2Value != null)
        {
            m_LabelMoney2Value.text = CMNUtil.StrFormat(
                                          TextData.GetText("Colosseum", 40116),
                                          new string[] { data.open_money.ToString() }
                                          );
        }
    }

    /// <summary>
    /// リンクプレハブに貼られたオブジェクトを受け取る
    /// </summary>
    /// <param name="param">格納パラメータ</param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // 挑戦ボタン
        if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_ButtonChallenge, "BtnChallenge"))
        {
            // 名前の設定
            m_ButtonChallenge.SetText(TextData.GetText("Colosseum", 40108));

            // Returning after a match stops this link from being tested against the remaining
            // button names.
            return;
        }
        else if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_ButtonHold, "BtnHold"))
        {
            // 名前の設定
            m_ButtonHold.SetText(TextData.GetText("Colosseum", 40109));

            return;
        }
        else if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_ButtonEndNow, "BtnEndNow"))
        {
            // 名前の設定
            m_ButtonEndNow.SetText(TextData.GetText("Colosseum", 40110));

            return;
        }
    }

    /// <summary>
    /// 「挑戦する」ボタンが押された時
    /// </summary>
    public void OnClickButtonChallenge()
    {
        // 設定されている関数呼び出し
        if (ClickButtonChallenge != null)
        {
            // m_Data is whatever SetData last received, which is null if SetData never ran or was
            // given null.
            ClickButtonChallenge(m_Data);
        }
    }

    /// <summary>
    /// 「保留する」ボタンが押された時
    /// </summary>
    public void OnClickButtonHold()
    {
        // 設定されている関数呼び出し
        if (ClickButtonHold != null)
        {
            ClickButtonHold(m_Data);
        }
    }

    /// <summary>
    /// 「今すぐ終わらせる」ボタンが押された時
    /// </summary>
    public void OnClickButtonEndNow()
    {
        if (ClickEndNow != null)
        {
            ClickEndNow(m_Data);
        }
    }

    /// <summary>
    /// ルールを見るボタン
    /// </summary>
    public void OnClickRule()
    {
        // The rule dialog reads its text from m_Data, so without data nothing opens.
        if (m_Data == null)
        {
            return;
        }

        // ダイアログの作成
        GameObject objDialog = SceneBase.Instance.Panel2D();

        // The dialog is parented under the 2D panel when one exists, and a null parent is passed
        // otherwise.
        AppDialog cDialog = AppDialog.GetDialog(
                                AppDialog.EDialogSize.eL,
                                AppDialog.EDialogType.eClose,
                                "MoneyMatchRule",
                                (objDialog != null) ? objDialog.transform : null
                            );

        string strTitle = TextData.GetText("Colosseum", 40408);

        string strText = m_Data.Regulation;

        // A missing or empty Regulation falls back to SingleMode text 90605, passed through
        // StrFormat with no arguments.
        if (string.IsNullOrEmpty(strText))
        {
            strText = CMNUtil.StrFormat(
                          TextData.GetText("SingleMode", 90605),
                          new string[] { }
                      );
        }

        // ダイアログにデータを入れる
        cDialog.SetData(
            strTitle,
            strText
            );

        // ダイアログの生成
        cDialog.Open();
    }

    /// <summary>
    /// どちらかのチームがすでにマニーマッチを運営しているかの判定
    /// </summary>
    /// <returns></returns>
    bool IsAlreadyOpen()
    {
        // Returns true at the first team with moneyMatchInfo and false for an empty dictionary.
        // m_DictTeam must be non-null, as set by SetData.
        foreach (Cosmicball.TeamData data in m_DictTeam.Values)
        {
            if (data.moneyMatchInfo != null)
            {
                return true;
            }
        }

        return false;
    }
}
