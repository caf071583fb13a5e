/*
 * Plays the money match result sequence. SetData hides the caption's home control, resets icons,
 * buttons and counters, then starts AnimateCoroutine, which steps through every win and then every
 * loss. For each match it plays that match's icon animation and sets new targets for the earned
 * and pool money. Update rolls each label from its previous target to its new one over
 * SLOT_ANIMATION_LENGTH seconds. SetData relies on the icon list and both buttons having already
 * been filled by the link callbacks. OnClick sets a skip flag that ends every WaitSecond early and
 * mutes the per-match effects and sounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElveVia;

public class ColosseumMoneyMatchResult : AppWindowBase
{
    /// <summary>
    /// 勝利時のアニメーション
    /// </summary>
    [DisplayNameAttribute("勝利アニメーション")]
    [SerializeField] Animation m_AnimationWin;

    /// <summary>
    /// 敗北時のアニメーション
    /// </summary>
    [SerializeField][DisplayNameAttribute("敗北アニメーション")]
    Animation m_AnimationLose;

    /// <summary>
    /// 全体のアニメーション
    /// </summary>
    [SerializeField][DisplayNameAttribute("全体のアニメーションつかさどるオブジェクト")]
    Animation m_AnimationWhole;

    /// <summary>
    /// プールマニー計算の文字のタイトル部を統括する
    /// </summary>
    [DisplayNameAttribute("プールマニー タイトル部")]
    [SerializeField] CMNUILabel m_LabelPoolMoneyTitle;

    /// <summary>
    /// プールマニー計算の文字の値
    /// </summary>
    [SerializeField][DisplayNameAttribute("プールマニー 値部分")]
    CMNUILabel m_LabelPoolMoneyValue;

    /// <summary>
    /// 獲得したマニー Title
    /// </summary>
    [SerializeField][DisplayNameAttribute("獲得マニー タイトル部")]
    CMNUILabel m_LabelGetMoneyTitle;

    /// <summary>
    /// 獲得したマニー Value
    /// </summary>
    [DisplayNameAttribute("獲得マニー 値部分")]
    [SerializeField] CMNUILabel m_LabelGetMoneyValue;

    /// <summary>
    /// 戦闘アイコンを並べるグリッド
    /// </summary>
    [SerializeField][DisplayNameAttribute("UI Gridも必要")]
    private CMNUIGrid m_UiGrid;


    // 定数
    const string ICON_ANIMATION_WIN = "ResultMoneyMatchCountWin";
    /// <summary>
    /// Clip names played on each icon's Animation, chosen by whether that match was a win or a
    /// loss.
    /// </summary>
    const string ICON_ANIMATION_LOSE = "ResultMoneyMatchCountLose";
    /// <summary>
    /// Duration of one count roll in seconds; Update divides the elapsed time by this, so 0.35
    /// seconds gives a 0.5 blend.
    /// </summary>
    const float SLOT_ANIMATION_LENGTH = 0.7f;

    // 変数
    List<Animation> m_IconAnimationList = null; // 表示している戦闘アイコンのリスト
    /// <summary>
    /// Both buttons are filled by ReceiveLinkPrefabButton, hidden by Reset and shown again at the
    /// end of AnimateCoroutine.
    /// </summary>
    CmnButton m_Button1;
    CmnButton m_Button2;
    /// <summary>
    /// Once set, WaitSecond stops waiting and the win and lose effects and sounds are no longer
    /// played, so the remaining matches run without pauses.
    /// </summary>
    bool m_IsSkip = false;
    /// <summary>
    /// Each counter keeps a current target, the previous target and the time since the target
    /// changed; Update blends between the two targets.
    /// </summary>
    int m_CurrentPoolMoney = 0;
    int m_PrevPoolMoney = 0;
    float m_PoolMoneyAnimationTime = 0;
    int m_CurrentGetMoney = 0;
    int m_PrevGetMoney = 0;
    float m_GetMoneyAnimationTime = 0;

    // プロパティ
    int GetMoney
    {
        // The roll starts from the previous target, not from the value shown at that moment, so
        // setting a new target mid-roll makes the label jump back to the old target.
        set
        {
            m_PrevGetMoney = m_CurrentGetMoney;
            m_CurrentGetMoney = value;
            m_GetMoneyAnimationTime = 0; // カウントアニメーション時間を初期化 
        }
    }
    int PoolMoney
    {
        set
        {
            m_PrevPoolMoney = m_CurrentPoolMoney;
            m_CurrentPoolMoney = value;
            m_PoolMoneyAnimationTime = 0; // カウントアニメーション時間を初期化 
        }
    }

    /// <summary>
    /// データをぶち込んでアニメーションスタート
    /// </summary>
    public void SetData(Cosmicball.MoneyMatchResult data)
    {
        // Sets the window caption text, with no second text.
        SettingWidget(TextData.GetText("Caption", 400700), string.Empty);
        
        // キャプションを隠す
        CaptionWidget caption = WidgetEngine.GetWidget<CaptionWidget>();
        if (caption != null)
        {
            // The home control stays disabled while the counts play and is enabled again at the
            // end of AnimateCoroutine.
            caption.HomeDisable();
        }

        // 演出を初期化
        Reset(data);

        // カウント開始
        StartCoroutine(AnimateCoroutine(data));
    }

    /// <summary>
    /// アニメーション用コルーチン
    /// </summary>
    IEnumerator AnimateCoroutine(Cosmicball.MoneyMatchResult data)
    {
        // Runs across both loops, so losses continue after the wins and the same index selects
        // both the icon and the GetLeftPoolMoney step.
        int idx = 0; // 計算回数
        m_AnimationLose.gameObject.SetActive(false);

        for (int i = 0; i < data.win_num; ++i)
        {
            // アイコン以外のアニメーションを動かす
            if (!m_IsSkip)
            {
                m_AnimationWin.Play();
                ElveVia.SEPlayer.PlayOneShot("se_064_money_match_win_lose");
                m_AnimationWin.gameObject.SetActive(true);
            }

            // アイコンアニメーション
            PlayIconAnimation(idx, true);

            // 0.3秒後にプールマニー ->獲得マニーに変化する演出がスタート
            yield return StartCoroutine(WaitSecond(0.3f));

            // プールマニーと獲得マニーを数えてプールマニーは元の数値に戻る演出
            GetMoney = data.get_money / data.win_num * (idx + 1);
            // The line above uses integer division: with get_money 1000 and win_num 3 the targets
            // are 333, 666 and 999, and the exact total is set after the loop. With no wins the
            // loop never runs, so nothing is divided.
            PoolMoney = data.GetLeftPoolMoney(idx + 1);

            if (!m_IsSkip)
            {
                ElveVia.SEPlayer.PlayOneShot("se_063_money_get_count");
            }
            // 1.2 seconds is longer than the 0.7 second roll, so each count finishes before the
            // next match begins unless skipped.
            yield return StartCoroutine(WaitSecond(1.2f));

            ++idx;
        }

        // キリよくなるように調整
        GetMoney = data.get_money;

        // The win effect is hidden before the loss loop reuses the same sequence with the lose
        // effect.
        m_AnimationWin.gameObject.SetActive(false);

        for (int i = 0; i < data.lose_num; ++i)
        {
            // アイコン以外のアニメーションを動かす
            if (!m_IsSkip)
            {
                m_AnimationLose.Play();
                ElveVia.SEPlayer.PlayOneShot("se_064_money_match_win_lose");
                m_AnimationLose.gameObject.SetActive(true);
            }

            // アイコンアニメーション
            PlayIconAnimation(idx, false);

            // 0.3秒後にプールマニーが変化する演出がスタート
            yield return StartCoroutine(WaitSecond(0.3f));

            // プールマニーを数える演出
            PoolMoney = data.GetLeftPoolMoney(idx + 1);
            // A loss only changes the pool target; the earned money stays at its total.
            yield return StartCoroutine(WaitSecond(1.2f));

            ++idx;
        }

        // キリよくなるように調整
        PoolMoney = data.left_pool_money;

        // After the loop, the pool target was set to left_pool_money; the whole-screen animation
        // then plays once.
        m_AnimationWhole.Play();
        ElveVia.SEPlayer.PlayOneShot("se_065_money_match_result");
        // WaitForSeconds is used here instead of WaitSecond, so skipping does not shorten this
        // final pause.
        yield return new WaitForSeconds(0.5f);
        // キャプションを表示
        CaptionWidget caption = WidgetEngine.GetWidget<CaptionWidget>();
        if (caption != null)
        {
            caption.Enable();
        }

        m_Button1.Active(true);
        m_Button2.Active(true);
    }

    // アイコンの表示/非表示アニメーションを戦闘「勝利/敗北」させる
    void PlayIconAnimation(int idx, bool isWin)
    {
        // If there are more matches than linked icons, the extra matches play no icon animation.
        if (idx < 0 || idx >= m_IconAnimationList.Count)
        {
            return;
        }

        Animation anim = m_IconAnimationList[idx];
        anim.gameObject.SetActive(true);

        if (isWin)
        {
            anim.Play(ICON_ANIMATION_WIN);
        }
        else
        {
            anim.Play(ICON_ANIMATION_LOSE);
        }
    }

    public override void Awake()
    {
        base.Awake();
    }

    protected void Update()
    {
        // Example: prev 0, current 333, 0.35 seconds elapsed gives 0.5, and the int cast truncates
        // 166.5 to 166. After 0.7 seconds the blend is clamped at 1, so the target is shown.
        float time = Mathf.Clamp(m_GetMoneyAnimationTime / SLOT_ANIMATION_LENGTH, 0.0f, 1.0f);
        int value = 0;
        // 獲得マニー表示
        if (m_LabelGetMoneyValue != null)
        {
            value = (int)Mathf.Lerp((float)m_PrevGetMoney, (float)m_CurrentGetMoney, time);
            m_LabelGetMoneyValue.text = value.ToString();
        }

        // カウントアニメーションを進める
        m_GetMoneyAnimationTime += Time.deltaTime;

        // The pool counter uses its own timer, so the two counts can be at different stages of
        // their rolls.
        time = Mathf.Clamp(m_PoolMoneyAnimationTime / SLOT_ANIMATION_LENGTH, 0.0f, 1.0f);
        if (m_LabelPoolMoneyValue != null)
        {
            value = (int)Mathf.Lerp((float)m_PrevPoolMoney, (float)m_CurrentPoolMoney, time);
            m_LabelPoolMoneyValue.text = value.ToString();
        }

        // カウントアニメーションを進める
        m_PoolMoneyAnimationTime += Time.deltaTime;
    }


    /// <summary>
    /// リンク完了通知
    /// </summary>
    public void ReceiveLinkPrefabIconAnimation(LinkPrefab.SendParam param)
    {

        // Takes the Animation on each linked object. The list is created on the first callback,
        // and objects without an Animation are not added.
        Animation anim = param.gmo.animation;
        if (m_IconAnimationList == null)
        {
            m_IconAnimationList = new List<Animation>();
        }
        if (anim != null)
        {
            m_IconAnimationList.Add(anim);
        }

    }

    /// <summary>
    /// リンク完了通知
    /// </summary>
    public void ReceiveLinkPrefabButton(LinkPrefab.SendParam param)
    {
        
        // Each linked object is checked against the name Button1 first, then Button2, and gets the
        // matching label text.
        if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_Button1, "Button1"))
        {
            m_Button1.SetText(TextData.GetText("Colosseum", 40112));
        }
        else if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_Button2, "Button2"))
        {
            m_Button2.SetText(TextData.GetText("Colosseum", 40113));
        }
    }
    /// <summary>
    /// 指定時間待つ
    /// </summary>
    IEnumerator WaitSecond(float sec)
    {
        // Measured with scaled Time.time, so a changed time scale changes how long the wait takes.
        float start = Time.time;
        while (Time.time - start < sec && m_IsSkip == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// なにかしらのボタン
    /// </summary>
    public void OnClick()
    {
        // Hides both match effects and turns on skip for the rest of the sequence.
        m_AnimationLose.gameObject.SetActive(false);
        m_AnimationWin.gameObject.SetActive(false);
        m_IsSkip = true;
    }

    public void OnClickButton1()
    {
        ElveVia.SceneBase.Instance.ChangeScene("Home");
    }
    public void OnClickButton2()
    {
        ElveVia.SceneBase.Instance.ChangeScene("Colosseum");
    }

    /// <summary>
    /// リセット部
    /// </summary>
    void Reset(Cosmicball.MoneyMatchResult data)
    {
        // リセット
        int idx = 0;
        // Icons are taken in link order, and null entries are passed over. The first win_num +
        // lose_num icons are shown and the rest are hidden, e.g. 2 wins and 1 loss with 5 icons
        // shows 3.
        for (int i = 0; i < m_IconAnimationList.Count; ++i)
        {
            Animation icon = m_IconAnimationList[i];
            if (icon == null)
            {
                continue;
            }
            if (idx < data.win_num + data.lose_num)
            {
                icon.gameObject.SetActive(true);
            }
            else
            {
                icon.gameObject.SetActive(false);
            }
            ++idx;
        }
        // Re-lays out the grid after the icons are shown or hidden.
        m_UiGrid.RefreshPosition();
        
        // ボタンを非表示に
        m_Button1.gameObject.SetActive(false);
        m_Button2.gameObject.SetActive(false);
        // 開始時のプールマニーを設定
        m_CurrentPoolMoney = data.open_money;
        m_PrevPoolMoney = m_CurrentPoolMoney;
        // A time of 1.0 is past the 0.7 second roll, so the first Update shows open_money at once
        // with no count.
        m_PoolMoneyAnimationTime = 1.0f;    // 演出省略
        // 獲得マニー0から
        m_CurrentGetMoney = 0;
        m_PrevGetMoney = 0;
        m_GetMoneyAnimationTime = 1.0f;     // 演出省略

        // Clears skip left over from an earlier run, so this sequence waits and plays its effects
        // again.
        m_IsSkip = false;
    }
}
