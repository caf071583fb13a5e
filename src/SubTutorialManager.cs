/*
 * Shows a paged, image-based help panel for one screen type. Load creates it hidden under the
 * front panel. Play locks input, sets the title, loads the setting asset once, builds one list
 * page per texture name and then unlocks input. Page changes from the list adapter drive the pager
 * and the close button, which shows only on the last page. Closing marks the type as viewed, sends
 * a server request the first time a type is seen (except MainTutorialEnd), runs the one-shot
 * OnClose callback and hides the panel.
 */
using System;
using UnityEngine;
using ElveVia;
using System.Collections;

public class SubTutorialManager : CMNBehaviour<SubTutorialManager>
{
    /// <summary>
    /// サブチュートリアルで使用するアイテム
    /// </summary>
    [SerializeField, DisplayName("サブチュートリアルのアイテム一覧")]
    ListItemAdapter m_Adapter = null;

    /// <summary>
    /// サブチュートリアルのタイトル
    /// </summary>
    [DisplayName("サブチュートリアルのタイトル"), SerializeField]
    CMNUILabel m_LabelTitle = null;

    /// <summary>
    /// ページャー
    /// </summary>
    [SerializeField, DisplayName("ページャーの指定")]
    Pager m_Pager = null;

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    CmnButton m_ButtonClose = null;

    /// <summary>
    /// サブチュートリアルの種類
    /// </summary>
    public enum EType
    {
        None,                   // 不正値
        SingleModeTop,          // ストーリートップ画面
        ColosseumTop,           // コロッセオディトップ画面
        MoneyMatch,             // マネーマッチ一覧画面
        RatingMatch,            // ランキングマッチ一覧画面
        TrainingTop,            // トレーニングトップ画面
        GachaTop,               // ガチャショップトップ画面
        ShopTop,                // ショップトップ画面
        ClubHouseTop,           // クラブ選択画面
        FusionTop,              // 合体工場トップ画面
        LimitBreakTop,          // 限界突破画面
        FriendTop,              // フレンド一覧画面
        TeamEdit,               // チーム編成画面
        Achievement,            // 実績画面
        GiftBox,                // プレゼントボックス画面
        HelperInfo,             // ヘルパー情報画面

        /// <summary>
        /// Has the explicit value 31 instead of following HelperInfo; GetTextureArray returns a
        /// fixed texture for it and never indexes the setting data with this value.
        /// </summary>
        MainTutorialEnd = 31,   // メインチュートリアル終了後のサブチュートリアル表示用
    }

    /// <summary>
    /// 終了時にコールされる処理
    /// </summary>
    public System.Action OnClose
    {
        // Only this class can read the callback and outside code can only assign it;
        // OnClickButtonClose clears it after calling it, so each assignment fires at most once.
        private get;
        set;
    }

    /// <summary>
    /// サブチュートリアルの種類
    /// </summary>
    EType m_Type = EType.None;

    /// <summary>
    /// サブチュートリアルの設定情報
    /// </summary>
    SubTutorialSetting m_SettingData = null;

    /// <summary>
    /// 生成時
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (m_Adapter != null)
        {
            // Subscribed here and removed in OnDestroy, so the adapter keeps no handler pointing
            // at a destroyed manager.
            m_Adapter.OnPageChanged += OnPageChanged;
        }
    }

    /// <summary>
    /// 破棄時に実行
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_Adapter != null)
        {
            m_Adapter.OnPageChanged -= OnPageChanged;
        }
    }

    /// <summary>
    /// 開始時に実行
    /// </summary>
    protected void Start()
    {
        // 親とスケールを合わせます
        this.transform.localScale = Vector3.one;

        // 親とレイヤーを合わせます
        gameObject.SetLayer(this.transform.parent.gameObject.layer);
    }

    /// <summary>
    /// サブチュートリアル中?
    /// </summary>
    /// <returns>表示中はtrue</returns>
    public bool IsPlaying()
    {
        // 表示されている間はサブチュートリアル中
        return this.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// サブチュートリアルの読み込みと生成
    /// </summary>
    /// <returns>生成されたインスタンス</returns>
    public static SubTutorialManager Load()
    {
        // フロントパネルを取得
        GameObject front = SceneBase.Instance.FrontPanel();
        // サブチュートリアルの生成
        SubTutorialManager instance = CMNBehaviour<SubTutorialManager>.LoadInstance("SubTutorialManager", "Prefabs/Common/Tutorial/TutorialSub", front.transform);
        // 最初は非表示
        instance.gameObject.SafeActive(false);

        return instance;
    }

    /// <summary>
    /// サブチュートリアルの表示
    /// </summary>
    /// <param name="type">表示するページの種類</param>
    public IEnumerator Play(EType type)
    {
        // Input stays locked through the asset load and the per-frame texture loads in
        // CreateListItem; UnLockInput runs only when the coroutine reaches its end.
        SceneBase.Instance.LockInput();
        m_Type = type;

        // サブチュートリアルに表示するタイトルを生成
        SetTitleText(type);

        // オブジェクトを表示する
        this.gameObject.SafeActive(true);

        // チュートリアルの設定を読み込む
        if (m_SettingData == null)
        {
            // The asset is loaded only on the first Play and cached for later calls; if the loaded
            // object is not a SubTutorialSetting, the field stays null and GetTextureArray falls
            // back to an empty array with a warning.
            yield return StartCoroutine(CMNResources.yieldLoad(this, "Settings/SubTutorialSetting", typeof(SubTutorialSetting), (rd) =>
            {
                m_SettingData = rd.obj as SubTutorialSetting;
            }));
        }

        // The list is fully built before input is unlocked below.
        yield return StartCoroutine(CreateListItem(type));

        SceneBase.Instance.UnLockInput();
    }

    /// <summary>
    /// リンク先から値を設定します
    /// </summary>
    /// <param name="param">送られたパラメータ</param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // The close button arrives through a link message rather than serialization, so
        // m_ButtonClose stays null until this succeeds; the label is set only when the call
        // reports that it assigned the component.
        if (param.SetComponentToObject<CmnButton>(ref m_ButtonClose))
        {
            m_ButtonClose.SafeText(ElveVia.TextData.GetText("System", 10105));
        }
    }

    /// <summary>
    /// 閉じるボタン押下時
    /// </summary>
    public void OnClickButtonClose()
    {
        // Read before SubTutorialViewEnd marks the type, so isOldView is false only on the first
        // close for that type.
        bool isOldView = Cosmicball.RuntimeData.IsSubTutorialView(m_Type);

        // 表示したことにする
        Cosmicball.RuntimeData.SubTutorialViewEnd(m_Type);

        // 初めて表示した場合のみ送信する(メインチュートリアル終了後は除く)
        if (!isOldView && m_Type != EType.MainTutorialEnd)
        {
            // 表示UIDを送信
            RequestSetSubTutorial();
        }

        // 終了時にコールされる処理を呼び出す
        if (OnClose != null)
        {
            OnClose();
            // Cleared after the call so that a later close does not rerun a callback that belonged
            // to an earlier Play.
            OnClose = null;
        }

        // 非表示にする
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// リストアイテムを生成します
    /// </summary>
    /// <param name="type">サブチュートリアルの種類</param>
    IEnumerator CreateListItem(EType type)
    {
        string[] textureArray = GetTextureArray(type);

        // Clear runs before the empty check, so a type with no textures leaves an empty list
        // rather than the pages from the previous Play.
        m_Adapter.Clear();

        if (textureArray == null || textureArray.Length <= 0)
        {
            yield break;
        }

        int arrayLength = textureArray.Length;

        if (m_ButtonClose != null)
        {
            // With a single page the close button shows at once; with more pages it stays hidden
            // until OnPageChanged reaches the last page.
            m_ButtonClose.gameObject.SafeActive(arrayLength <= 1);
        }

        SubTutorialListItem.Data[] itemDataList = new SubTutorialListItem.Data[arrayLength];
        for (int i = 0; i < arrayLength; ++i)
        {
            itemDataList[i].texture = CMNResources.Load(AppUtil.GetPathTutorialTexture(textureArray[i]), typeof(Texture2D)) as Texture2D;
            itemDataList[i].listAdapter = m_Adapter;
            // Yields one frame per texture, so the loads are spread out; for example, 3 textures
            // take at least 3 frames before Create runs.
            yield return null;
        }

        m_Adapter.Create(itemDataList);

        // ページャー表示するかしないか
        if (m_Pager != null)
        {
            // The pager shows only for two or more pages, which is the same threshold the close
            // button uses.
            if (arrayLength > 1)
            {
                m_Pager.gameObject.SafeActive(true);
                m_Pager.Create(arrayLength);
            }
            else
            {
                m_Pager.gameObject.SafeActive(false);
            }
        }
    }

    /// <summary>
    /// サブチュートリアルのタイトルのテキストを設定します
    /// </summary>
    /// <param name="type">サブチュートリアルの種類</param>
    void SetTitleText(EType type)
    {
        // Types without a case below, such as None, GiftBox and HelperInfo, leave the title empty.
        string titleText = string.Empty;

        switch (type)
        {
            case EType.SingleModeTop:   // ストーリートップ画面
                titleText = ElveVia.TextData.GetText("Caption", 410000);
                break;
            case EType.ColosseumTop:    // コロッセオディトップ画面
                titleText = ElveVia.TextData.GetText("Caption", 410001);
                break;
            case EType.MoneyMatch:      // マネーマッチ一覧画面
                titleText = ElveVia.TextData.GetText("Caption", 410002);
                break;
            case EType.RatingMatch:     // ランキングマッチ一覧画面
                titleText = ElveVia.TextData.GetText("Caption", 410003);
                break;
            case EType.TrainingTop:     // トレーニングトップ画面
                titleText = ElveVia.TextData.GetText("Caption", 410004);
                break;
            case EType.GachaTop:        // ガチャショップディトップ画面
                titleText = ElveVia.TextData.GetText("Caption", 410005);
                break;
            case EType.ShopTop:         // ショップディトップ画面
                titleText = ElveVia.TextData.GetText("Caption", 410006);
                break;
            case EType.ClubHouseTop:    // クラブハウストップ画面
                titleText = ElveVia.TextData.GetText("Caption", 410007);
                break;
            case EType.FusionTop:       // 合体工場トップ画面
                titleText = ElveVia.TextData.GetText("Caption", 410008);
                break;
            case EType.LimitBreakTop:   // 限界突破画面
                titleText = ElveVia.TextData.GetText("Caption", 410009);
                break;
            case EType.FriendTop:       // フレンド一覧画面
                titleText = ElveVia.TextData.GetText("Caption", 410010);
                break;
            case EType.TeamEdit:        // チーム編成画面
                titleText = ElveVia.TextData.GetText("Caption", 410012);
                break;
            case EType.Achievement:     // 実績画面
                titleText = ElveVia.TextData.GetText("Caption", 410013);
                break;
            case EType.MainTutorialEnd: // メインチュートリアル終了後
                titleText = ElveVia.TextData.GetText("Caption", 410011);
                break;
        }

        m_LabelTitle.SafeText( titleText );
    }

    /// <summary>
    /// チュートリアルで使用するテクスチャ配列を取得します
    /// </summary>
    /// <param name="type">サブチュートリアルの種類</param>
    /// <returns>テクスチャ配列</returns>
    string[] GetTextureArray(EType type)
    {
        // メインチュートリアルの最後はサブチュートリアルのデータを使用しない
        if (type == EType.MainTutorialEnd)
        {
            // A single fixed texture name gives one page, so CreateListItem shows the close button
            // at once and hides the pager.
            return new string[1] { "TutorialSub18" }; // チュートリアル終了後の情報
        }

        if (m_SettingData != null && m_SettingData.dataList != null)
        {
            // The enum value is the array index; for example, TrainingTop (5) reads dataList[5]. A
            // short array or a null entry falls through to the warning.
            if ((int)type < m_SettingData.dataList.Length && m_SettingData.dataList[(int)type] != null)
            {
                return m_SettingData.dataList[(int)type].textureList;
            }
        }

        CMNDebug.LogWarning("Sub Tutorial Settings error " + type);
        // An empty array makes CreateListItem stop right after clearing the adapter.
        return new string[0];
    }

    /// <summary>
    /// リストのページが変更されたとき
    /// </summary>
    void OnPageChanged()
    {
        if (m_Adapter == null)
        {
            return;
        }

        // 閉じるボタンの表示
        if (m_ButtonClose != null)
        {
            // The button appears once PageIndex reaches the last item; for example, with 4 items
            // it shows at PageIndex 3 and hides again on earlier pages.
            m_ButtonClose.gameObject.SafeActive(m_Adapter.ItemCount - 1 <= m_Adapter.PageIndex);
        }

        // ページャーに通知する
        if (m_Pager != null)
        {
            m_Pager.OnPageChanged(m_Adapter.PageIndex);
        }
    }

    /// <summary>
    /// チュートリアルフラグを更新するリクエスト
    /// </summary>
    void RequestSetSubTutorial()
    {
        // Sends the type as its integer value, for example 5 for TrainingTop.
        RequestData_TutorialSetSubTutorial requestData = new RequestData_TutorialSetSubTutorial((int)m_Type);

        HttpRequestManager.Request(HttpRequestDefine.TUTORIAL_SET_SUB_TUTORIAL, requestData, ResponseSetSubTutorial);
    }

    /// <summary>
    /// チュートリアルフラグを更新するリクエストの戻り
    /// </summary>
    /// <param name="response">リクエストの戻りのデータ格納領域</param>
    void ResponseSetSubTutorial(HttpMsgPackRequest response)
    {
        // Success and a null response both return early, and a failure is ignored too, so the
        // viewed flag set locally in OnClickButtonClose stays either way.
        if (response == null || response.isSuccess)
        {
            return;
        }
        // 失敗しても処理は続行させる
    }
}
