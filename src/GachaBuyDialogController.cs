/*
 * Runs the gacha purchase confirmation. SetData fills the title, cost, held amount and unit count
 * labels from the control data's current button and the server data. OnClick either opens a
 * message for the button's unavailable_reason or stores the play count and calls RequestPlay,
 * which locks input and sends the play request. On success, ResponsePlay updates skill data,
 * currencies and the shared server data, preloads prize textures and opens the gacha move menu.
 * OnClickClose arranges for OnCloseEnd to pass false to the delegate given to SetData.
 */
using System.Collections.Generic;
using Cosmicball;
using System;
using UnityEngine;
using ElveVia;   
/// <summary>
/// ガチャ購入確認ダイアログ.
/// </summary>
public class GachaBuyDialogController : AppWindowBase
{
    /// <summary>
    /// タイトルラベル.
    /// </summary>
    [DisplayName("タイトル")]
    [SerializeField]
    private CMNUILabel m_TitleLabel;
    /// <summary>
    /// 購入数ラベル.
    /// </summary>
    [DisplayName("購入数ラベル"), BeginGroup("購入数")]
    [SerializeField]
    private CMNUILabel m_BayNumLabel;
    /// <summary>
    /// 購入ラベル.
    /// </summary>
    [DisplayName("購入ラベル")]
    [SerializeField]
    private CMNUILabel m_BayLabel;

    /// <summary>
    /// 所持タイトルラベル.
    /// </summary>
    [DisplayName("タイトルラベル"), BeginGroup("所持"), EndGroup()]
    [SerializeField]
    private CMNUILabel m_PossTitleLabel;
    /// <summary>
    /// 所持数ラベル.
    /// </summary>
    [DisplayName("消費数ラベル")]
    [SerializeField]
    private CMNUILabel m_PossessionLabel;
    
    [SerializeField, DisplayName("タイトルラベル"), BeginGroup("所属"), EndGroup()]
    private CMNUILabel m_AffiliationTitleLabel;

    /// <summary>
    /// 所属数ラベル.
    /// </summary>
    [SerializeField, DisplayName("所属数ラベル")]
    private CMNUILabel m_AffiliationLabel;

    /// <summary>
    /// 報酬表示.
    /// </summary>
    [EndGroup()]
    private RewardGadget m_Reward;
    /// <summary>
    /// 購入数.
    /// </summary>
    private int m_BayCount = 0;
    /// <summary>
    /// ガチャボタンデータ.
    /// </summary>
    private GachaData.GachaButton m_GachaButton;
    /// <summary>
    /// ガチャ制御データ.
    /// </summary>
    private GachaScene.GachaCtrlParam m_CtrlParam;
    /// <summary>
    /// サーバーから取得したデータ.
    /// </summary>
    private GachaScene.GachaSeverData m_ServerData;
    
    /// <summary>
    /// A yes/no dialog created by CreateShortageDialog on first use and reused on later calls.
    /// </summary>
    private AppDialog m_Dialog;

    /// <summary>
    /// One close-only dialog shared by the item, VIP level, total limit and daily limit messages;
    /// whichever method runs first creates it, and the later ones reuse it and replace its title
    /// and body.
    /// </summary>
    private AppDialog m_ErrorDialog;
    /// <summary>
    /// 閉じるボタンのデータ(LinkPrefab).
    /// </summary>
    private BoxCollider m_CloseCollider = null;
    /// <summary>
    /// 閉じ終わった時に呼ぶデリゲート.
    /// </summary>
    private Action<bool> m_ClickFunc = null;

    /// <summary>
    /// 景品ユニットのプレロード用テクスチャ.
    /// </summary>
    private List<UITextureAlphaBlend> m_PreloadTexture = null;

    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Awake()
    {
        // base.Awake runs first. The list is created here because SetData calls
        // DisableAllPreloadObject, which loops over it and would throw on null if SetData ran
        // before Awake.
        base.Awake();

        m_PreloadTexture = new List<UITextureAlphaBlend>();
    }

    public void LinkReward(LinkPrefab.SendParam param)
    {
        // Assumes the linked prefab contains a RewardGadget; SetData checks m_Reward for null
        // before use.
        m_Reward =  param.gmo.GetComponentInChildren<RewardGadget>();
    }

    /// <summary>
    /// 子ノードに追加されたLinkPrefabでロードを完了した際に実行されます.
    /// </summary>
    /// <param name="param">LinkPrefabからParentへの送信Param.</param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Only a linked child named CloseButton supplies the close collider; other linked prefabs
        // are ignored here.
        if (param.gmo.name == "CloseButton")
        {
            m_CloseCollider = param.gmo.GetComponentInChildren<BoxCollider>();
        }
    }
    
    /// <summary>
    /// 表示用データのセット.
    /// </summary>
    /// <param name="_sever">サーバーから取得したデータ.</param>
    /// <param name="_ctrlParam">ガチャ制御データ.</param>
    /// <param name="_displayNum">表示回数.</param>
    /// <param name="_buyNum">購入回数.</param>
    /// <param name="_price">料金.</param>
    /// <param name="_func">閉じ終わった時に送るデリゲート.</param>
    public void SetData(GachaScene.GachaSeverData _sever, GachaScene.GachaCtrlParam _ctrlParam, int _displayNum, int _buyNum, int _price, Action<bool> _func)
    {
        // _buyNum is kept as the count sent to the server; _displayNum and _price only feed the
        // labels.
        m_BayCount = _buyNum;
        // currentButton must already be set on the control data (GachaBayButton.OnClick sets it),
        // since every later read of m_GachaButton depends on it.
        m_GachaButton = _ctrlParam.currentButton;
        m_CtrlParam = _ctrlParam;
        m_ServerData = _sever;
        m_ClickFunc = _func;

        // 景品ユニットのプレロードオブジェクトを一旦全て非表示
        DisableAllPreloadObject();

        if (m_CloseCollider != null)
        {
            // Turned back on because OnClickClose turns it off while closing; without this a
            // reopened dialog would ignore its close button.
            m_CloseCollider.enabled = true;
        }

        // アイコン
        ItemData item = new ItemData();
        item.category = m_GachaButton.item.category;
        item.resource = m_GachaButton.item.resource;
        // Hidden first, then shown only when no icon sprite name exists; skipped while m_Reward is
        // not yet linked.
        if (m_Reward != null)
        {
            GameObjectExtension.SafeActive(m_Reward.gameObject, false);
        }

        // The reward gadget is shown only when the category and resource give no icon sprite name;
        // otherwise the name is put in front of the price text in the cost label.
        string iconName = AppUtil.GetIconSpriteName(item);
        if (string.IsNullOrEmpty(iconName) && m_Reward != null)
        {
            GameObjectExtension.SafeActive(m_Reward.gameObject, true);
            m_Reward.SetData(item, RewardGadget.ViewContent.Level, true);
        }

        // ガチャ名称.
        if (m_GachaButton.item.category != (int)AppDefine.ItemCategory.eNothing)
        {
            // For a paid button the title combines the gacha name with the display count, and the
            // cost and held rows name the paying item.
            m_TitleLabel.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50101), new string[] { m_CtrlParam.currentGacha.gacha_name, _displayNum.ToString() }));
            m_BayNumLabel.SafeText(string.Empty);
            m_BayLabel.SafeText(iconName + CMNUtil.StrFormat(TextData.GetText("Gacha", 50102), _price.ToString()) + TextData.GetText("Gacha", 50103));

            // アイテム名.
            m_PossTitleLabel.SafeText(TextData.GetText("Gacha", 50200) + m_GachaButton.item.name);
            m_PossessionLabel.SafeText(m_GachaButton.has_num.ToString());
        }
        else
        {
            // With eNothing there is no paying item, so the held rows are cleared and the cost
            // label uses the gacha name instead.
            m_TitleLabel.SafeText(m_CtrlParam.currentGacha.gacha_name);
            m_BayLabel.SafeText(CMNUtil.StrFormat(TextData.GetText("Gacha", 50105), m_CtrlParam.currentGacha.gacha_name));
            m_PossTitleLabel.SafeText(string.Empty);
            m_PossessionLabel.SafeText(string.Empty);
        }

        m_AffiliationTitleLabel.text = TextData.GetText("System", 10401);
        // The unit row reads held over limit, e.g. unit_num 45 and unit_limit 100 give 45/100.
        m_AffiliationLabel.SafeText(string.Format("{0}/{1}", _sever.unit_num, _sever.unit_limit));
    }

    /// <summary>
    /// ショートメッセージのダイアログ作成.
    /// </summary>
    private void CreateShortageDialog()
    {
        // Created once and kept in m_Dialog; later calls only refill and reopen it.
        if (m_Dialog == null)
        {
            Camera cam = SceneBase.Instance.Camera2D();
            m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo
                , "ShortageDialog"
                , cam != null ? cam.transform.Find("Panel") : null
                );
        }

        // データの設定
        if (m_Dialog != null)
        {
            string strtitle = string.Empty;
            string strbody = string.Empty;
            strtitle = TextData.GetText("Gacha", 50200) + m_GachaButton.item.name + TextData.GetText("Gacha", 50201);
            strbody = m_GachaButton.item.name + TextData.GetText("Gacha", 50203);

            string btnText = m_GachaButton.item.name + TextData.GetText("Gacha", 50202);

            m_Dialog.Open();
            m_Dialog.SetData(strtitle, strbody);
            m_Dialog.SetButtonText(btnText, TextData.GetText("System", 10105));
            // OpenMarket receives the result of the button pressed in this dialog.
            m_Dialog.ButtonFunction = OpenMarket;
            m_Dialog.SetAlignment(NGUIText.Alignment.Left);
        }
    }

    /// <summary>
    /// エラー用のダイアログ作成.
    /// </summary>
    public void CreateItemShortageDialog()
    {
        if (m_ErrorDialog == null)
        {
            // The parent is the Panel child of the 2D camera, or null when there is no 2D camera.
            Camera cam = SceneBase.Instance.Camera2D();
            m_ErrorDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose
                , "ItemShortageDialog"
                , cam != null ? cam.transform.Find("Panel") : null
                );
        }

        // データの設定
        if (m_ErrorDialog != null)
        {
            string strtitle = string.Empty;
            string strbody = string.Empty;
            // The title puts the item name into a template text; the body adds a fixed text after
            // the name.
            strtitle = CMNUtil.StrFormat(TextData.GetText("Gacha", 51202), m_GachaButton.item.name);
            strbody = m_GachaButton.item.name + TextData.GetText("Gacha", 50203);

            m_ErrorDialog.SetData(strtitle, strbody);
            m_ErrorDialog.SetButtonText(TextData.GetText("System", 10105));
            m_ErrorDialog.Open();
        }
    }

    public void CreateVipLevelShortageDialog()
    {
        if (m_ErrorDialog == null)
        {
            Camera cam = SceneBase.Instance.Camera2D();
            m_ErrorDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose
                , "ItemShortageDialog"
                , cam != null ? cam.transform.Find("Panel") : null
                );
        }

        // データの設定
        if (m_ErrorDialog != null)
        {
            string strtitle = string.Empty;
            string strbody = string.Empty;
            // Title and body come straight from text data, with no values inserted.
            strtitle = TextData.GetText("Gacha", 50900);
            strbody = TextData.GetText("Gacha", 50901);

            m_ErrorDialog.SetData(strtitle, strbody);
            m_ErrorDialog.SetButtonText(TextData.GetText("System", 10105));
            m_ErrorDialog.SetAlignment(NGUIText.Alignment.Left);
            m_ErrorDialog.Open();
        }
    }

    public void CreateTotalLimitDialog()
    {
        if (m_ErrorDialog == null)
        {
            Camera cam = SceneBase.Instance.Camera2D();
            m_ErrorDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose
                , "ItemShortageDialog"
                , cam != null ? cam.transform.Find("Panel") : null
                );
        }

        // データの設定
        if (m_ErrorDialog != null)
        {
            string strtitle = string.Empty;
            string strbody = string.Empty;
            strtitle = TextData.GetText("Gacha", 51000);
            strbody = TextData.GetText("Gacha", 51001);

            m_ErrorDialog.SetData(strtitle, strbody);
            m_ErrorDialog.SetButtonText(TextData.GetText("System", 10105));
            m_ErrorDialog.SetAlignment(NGUIText.Alignment.Left);
            m_ErrorDialog.Open();
        }
    }

    public void CreateDailyLimitDialog()
    {
        if (m_ErrorDialog == null)
        {
            Camera cam = SceneBase.Instance.Camera2D();
            m_ErrorDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose
                , "ItemShortageDialog"
                , cam != null ? cam.transform.Find("Panel") : null
                );
        }

        // データの設定
        if (m_ErrorDialog != null)
        {
            string strtitle = string.Empty;
            string strbody = string.Empty;
            strtitle = TextData.GetText("Gacha", 51100);
            strbody = TextData.GetText("Gacha", 51101);

            m_ErrorDialog.SetData(strtitle, strbody);
            m_ErrorDialog.SetButtonText(TextData.GetText("System", 10105));
            m_ErrorDialog.SetAlignment(NGUIText.Alignment.Left);
            m_ErrorDialog.Open();
        }
    }

    /// <summary>
    /// ショートメッセージからの戻り値で遷移する.
    /// </summary>
    /// <param name="result"></param>
    private void OpenMarket(int result)
    {
        // Yesを押したらショップ画面に遷移する
        if (result == 1)
        {
            AppScene appScene = (SceneBase.Instance as AppScene);
            appScene.OpenMenuAnimWait((int)GachaScene.EMenu.eShop, true, true);
        }
    }

    /// <summary>
    /// 購入ボタンを押した時に確認ダイアログを表示する.
    /// </summary>
    public void OnClick()
    {
        // Each blocking reason opens its own message and returns without a request; Availabie, and
        // any reason not listed here, goes on to the play request.
        switch (m_CtrlParam.currentButton.unavailable_reason)
        {
            case (int)AppDefine.EGachaUnavailableReason.Availabie:
                break;

            case (int)AppDefine.EGachaUnavailableReason.VipLevel:
                CreateVipLevelShortageDialog();
                return;

            case (int)AppDefine.EGachaUnavailableReason.TotalLimit:
                CreateTotalLimitDialog();
                return;

            case (int)AppDefine.EGachaUnavailableReason.DailyLimit:
                CreateDailyLimitDialog();
                return;

            case (int)AppDefine.EGachaUnavailableReason.PayItem:
                // ガチャ用ゲーム内通貨が足りない
                // 一般通貨が足りない
                switch (m_GachaButton.item.category)
                {
                    case (int)AppDefine.ItemCategory.eFreeGameMoney:
                    case (int)AppDefine.ItemCategory.eChargeGameMoney:
                        AppUtil.OpenDialogShortOfGameMoney(null);
                        return;
                    // リアルマネーが足りない
                    case (int)AppDefine.ItemCategory.eFreeStone:
                    case (int)AppDefine.ItemCategory.eChargeStone:
                        AppUtil.OpenDialogShortOfRealMoney(null);
                        return;
                    // 交換コイン.
                    case (int)AppDefine.ItemCategory.eExchangeMoney:
                        AppUtil.OpenDialogShortOfExchangeMoney(null, null);
                        return;
                    // 購入アイテムが足りない
                    case (int)AppDefine.ItemCategory.ePossession:
                        CreateItemShortageDialog();
                        return;
                    case (int)AppDefine.ItemCategory.eNothing:
                        break;
                }
                break;
        }

        // 通常のガチャ引く処理
        m_CtrlParam.playCount = m_BayCount;
        RequestPlay();
    }

    /// <summary>
    /// クローズボタンを押した時の処理.
    /// </summary>
    /// <returns></returns>
    public void OnClickClose()
    {
        // IsClosing stops a second close while one is running. The collider is turned off so the
        // close button takes no taps during the close, and SetData turns it on again.
        if (!this.IsClosing)
        {
            if (m_CloseCollider != null)
            {
                m_CloseCollider.enabled = false;
            }
            // CloseFunction is assigned before Close so that OnCloseEnd runs when closing
            // finishes.
            this.CloseFunction = OnCloseEnd;
            base.Close(false);
        }
    }

    /// <summary>
    /// 閉じる処理が終わったら呼び出されます.
    /// </summary>
    /// <returns></returns>
    private bool OnCloseEnd()
    {
        if (m_ClickFunc != null)
        {
            // This class only ever passes false to this delegate.
            m_ClickFunc(false);
        }
        return true;
    }

    /// <summary>
    /// 景品ユニットのプレロードオブジェクトのテクスチャをセットします.
    /// </summary>
    /// <param name="prizeUnitArray">ガチャ景品ユニットデータ.</param>
    private void SetPreloadObject(UnitData[] prizeUnitArray)
    {
        // A null array hides all pooled objects and creates none.
        if (prizeUnitArray == null)
        {
            DisableAllPreloadObject();
            return;
        }

        //=================
        // GameObject生成

        for(int i = m_PreloadTexture.Count; i < prizeUnitArray.Length; ++i)
        {
            // The pool only grows: objects are added from the current count up to the array length
            // and never removed. E.g. with 3 pooled and 5 prizes, preload_3 and preload_4 are
            // created.
            GameObject go = new GameObject();     

            go.name = "preload_" + i;

            go.transform.parent = this.gameObject.transform;
            // Zero scale and the off-screen layer keep the preload objects from being seen.
            go.transform.localScale = Vector3.zero;
            go.layer = (int)AppDefine.ELayer.OFFSCREEN;

            UITextureAlphaBlend alphaBlend = go.AddComponent<UITextureAlphaBlend>();
            m_PreloadTexture.Add(alphaBlend);
        }

        //==================
        // プレロードオブジェクトのテクスチャをセットする

        for(int i = 0; i < prizeUnitArray.Length; ++i)
        {
            // Units are read from m_CtrlParam.prizeUnitArray; ResponsePlay assigns the same array
            // to that field just before calling here, so the order of those two lines matters.
            UnitData prizeUnit = m_CtrlParam.prizeUnitArray[i];
            AppUtil.ChangeCharaTexture(m_PreloadTexture[i].gameObject, prizeUnit, AppDefine.ECharaTextureType.eFull);
        }
        // Pool entries beyond the current prizes are hidden, e.g. 5 pooled and 2 prizes hides
        // entries 2 to 4.
        for(int i = prizeUnitArray.Length; i < m_PreloadTexture.Count; ++i)
        {
            m_PreloadTexture[i].gameObject.SafeActive(false);
        }
    }

    /// <summary>
    /// プレロードオブジェクトを全て非表示にする.
    /// </summary>
    private void DisableAllPreloadObject()
    {
        foreach (UITextureAlphaBlend alphaBlend in m_PreloadTexture)
        {
            // The null check skips entries whose objects were destroyed, since those compare equal
            // to null in Unity.
            if (alphaBlend != null)
            {
                alphaBlend.gameObject.SafeActive(false);
            }
        }
    }

    /// <summary>
    /// ガチャ処理をリクエスト
    /// </summary>
    public void RequestPlay()
    {
        // 処理がかぶらないようにタップをロック
        SceneBase.Instance.LockInput();

        // The gacha and button ids are stored in RuntimeData as well as sent in the request.
        Cosmicball.RuntimeData.PlayGachaID = m_CtrlParam.currentGacha.gacha_schedule_id;
        Cosmicball.RuntimeData.PlayGachaButtonID = m_CtrlParam.currentButton.gacha_id;
        // The count sent is m_BayCount, the _buyNum given to SetData.
        RequestData_GachaPlay request = new RequestData_GachaPlay(m_CtrlParam.currentGacha.gacha_schedule_id,m_CtrlParam.currentButton.gacha_id,m_GachaButton.payment_id, m_BayCount);
        // ResponsePlay runs when the request completes and releases the input lock taken above.
        HttpRequestManager.Request(HttpRequestDefine.GACHA_PlAY, request, ResponsePlay);
    }

    /// <summary>
    /// ガチャ処理実行後.
    /// </summary>
    private void ResponsePlay(HttpMsgPackRequest response)
    {
        // タップのロックを戻す
        SceneBase.Instance.UnLockInput();

        // Input is unlocked before the success check, so a failed request leaves the dialog
        // usable; on failure nothing else is changed.
        if (response.isSuccess)
        {
            var serverData = response.GetResponseData<ResponseData_GachaPlay>();

            // isOverLimit is reset on each successful play and can only become true through the
            // cached-data conversion below.
            m_CtrlParam.isOverLimit = false;

            // チームデータのキャッシュがある場合はキャッシュに反映
            if (RuntimeData.IsExistsCacheTeamData)
            {
                TeamUnitCollectionConverter.ConvertSkillData(ref RuntimeData.dictSkillDataCache, serverData.skillArray);
                TeamUnitCollectionConverter.ConvertSkillParamData(ref RuntimeData.dictSkillParamDataCache, serverData.skillParamArray);

                // The cached skill dictionaries are updated first because ConvertUnitDictionary
                // takes them as input when it merges the prize units. Its result, judged against
                // unit_limit, sets isOverLimit.
                m_CtrlParam.isOverLimit = TeamUnitCollectionConverter.ConvertUnitDictionary(ref RuntimeData.dictUnitDataCache, serverData.prizeUnitArray, RuntimeData.dictSkillDataCache, RuntimeData.dictSkillParamDataCache, serverData.unit_limit);                
            }
            else
            {
                for (int i = 0; i < serverData.prizeUnitArray.Length; i++)
                {
                    // Without a cache, new skill dictionaries are built from the whole response
                    // inside the loop, once per prize unit, and attached to that unit only.
                    Dictionary<int, SkillParamData> dictSkillParamData = new Dictionary<int, SkillParamData>();
                    Dictionary<SkillDataKey, SkillData> dictSkillData = new Dictionary<SkillDataKey, SkillData>();
                    TeamUnitCollectionConverter.ConvertSkillData(ref dictSkillData, serverData.skillArray);
                    TeamUnitCollectionConverter.ConvertSkillParamData(ref dictSkillParamData, serverData.skillParamArray);                    

                    TeamUnitCollectionConverter.SetSkillToUnit(serverData.prizeUnitArray[i], dictSkillData);
                    TeamUnitCollectionConverter.SetSkillParamToUnit(serverData.prizeUnitArray[i], dictSkillParamData);
                }
            }

            // The previous crystal balance is read before it is overwritten so the spend can be
            // measured; e.g. 500 before and 200 after tracks 300.
            int prev = RuntimeData.RealMoney;
            RuntimeData.GameMoney = serverData.userData.game_money;
            RuntimeData.RealMoney = serverData.vmoney_data.vmoney_total;
            RuntimeData.ExchangeMoney = serverData.userData.exchange_money;

            if (AppSystem.Instance != null && AppSystem.Instance.CheckMasterMode())
            {
                // Only decreases are tracked, and only when CheckMasterMode returns true.
                if (prev > RuntimeData.RealMoney)
                {
                    MetapsAnalyticsScript.TrackSpend("crystal", "Gacha", prev - RuntimeData.RealMoney);
                }
            }

            // The shared server data receives the new unit counts, gacha list and maintenance
            // flag.
            m_ServerData.unit_num = serverData.unit_num;
            m_ServerData.unit_limit = serverData.unit_limit;
            m_ServerData.gachaArray = serverData.gachaList;
            m_ServerData.maintenance = serverData.maintenance;
            // prizeUnitArray is stored on the control data before SetPreloadObject, which reads
            // the units from there.
            m_CtrlParam.prizeUnitArray = serverData.prizeUnitArray;
            SetPreloadObject(serverData.prizeUnitArray);

            // 無料でガチャを引いたかどうかの判定を更新
            RuntimeData.FreeGacha = serverData.freeGachaPlay;
            SettingMenuWidget();

            // ガチャスタート画面へ
            AppScene appScene = (SceneBase.Instance as AppScene);
            // The move to the gacha menu comes last, after all the state above has been updated.
            appScene.OpenMenuAnimWait((int)GachaScene.EMenu.eGachaMove, false, false);
            CMNDebug.Log("成功 Gacha/Play");
        }
    }
}
