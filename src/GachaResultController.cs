/*
 * Runs the gacha result screen. SetData puts up to five prize units in one row and more in an
 * upper and a lower row, and gives each row the shared control parameters and callbacks. The upper
 * row's completion starts the lower row, and the last row's completion calls AllAnimEnd. While a
 * new unit is shown, NewUnitAnimStart and NewUnitAnimEnd move this window away and back and toggle
 * the caption. AllAnimEnd marks the result finished, reveals the buttons and may open a
 * lack-of-space dialog. A left click skips the remaining animation.
 */
using System;
using System.Collections.Generic;
using Cosmicball;
using ElveVia;
using UnityEngine;

public class GachaResultController : AppWindowBase
{
    [DisplayName("CMNUIGrid")]
    [SerializeField]
    private CMNUIGrid m_UIGrid;
    /// <summary>
    /// The same object is handed to the result rows and the SNS dialog. This class writes
    /// finishResult, createLackSpace, currentGacha, currentButton and selectUnit into it.
    /// </summary>
    private GachaScene.GachaSeverData m_ServerData;
    private GachaScene.GachaCtrlParam m_CtrlParam;
    /// <summary>
    /// These row controllers are found by CreateLinkPrefab. SetData dereferences all three, so each
    /// named child must be linked before SetData runs.
    /// </summary>
    private GachaResultUnitContoroller m_ResultUnitOneLine;
    private GachaResultUnitContoroller m_ResultUnitTwoUp;
    private GachaResultUnitContoroller m_ResultUnitTwoDown;
    private SNSDialog m_SNSDialog;
    private AppDialog m_ErrorDialog;
    /// <summary>
    /// Buy-dialog callback stored by SetData. OnClickOneMoreButton passes it a play count, the
    /// button's play_count, a price and a null callback.
    /// </summary>
    private System.Action<int, int, int, System.Action<bool>> m_FuncBuyDialog;
    private System.Action m_FuncNewAnimEnd;
    private GameObject m_ObjGachaPlayBtn;
    private GameObject m_ObjTopBtn;
    private GameObject m_ObjSkipBtn;
    private bool m_ShareSelected;
    /// <summary>
    /// Pool of zero-scale texture objects that load each prize unit's full texture ahead of the
    /// rows. The pool only grows.
    /// </summary>
    private List<UITextureAlphaBlend> m_PreloadTexture;

    public override void Awake()
    {
        base.Awake();
        // Created here because SetPreloadObject reads its Count on the first SetData.
        m_PreloadTexture = new List<UITextureAlphaBlend>();
    }

    public void CreateLinkPrefab(LinkPrefab.SendParam param)
    {
        // Children are told apart only by GameObject name, and any other name is ignored. The two
        // buttons get their label text here and are kept so they can be shown or hidden later.
        if (param.gmo.name == "ButtonOK")
        {
            var LinkLabel = param.gmo.GetComponentInChildren<CMNUILabel>();
            LinkLabel.SafeText(ElveVia.TextData.GetText("Gacha", 50701));
            m_ObjTopBtn = param.gmo;
        }
        else if (param.gmo.name == "ButtonOneMore")
        {
            var LinkLabel = param.gmo.GetComponentInChildren<CMNUILabel>();
            LinkLabel.SafeText(ElveVia.TextData.GetText("Gacha", 50700));
            m_ObjGachaPlayBtn = param.gmo;
        }
        else if(param.gmo.name == "UnitLineUp")
        {
            m_ResultUnitTwoUp = param.gmo.GetComponentInChildren<GachaResultUnitContoroller>();
        }
        else if (param.gmo.name == "UnitLineDown")
        {
            m_ResultUnitTwoDown = param.gmo.GetComponentInChildren<GachaResultUnitContoroller>();
        }
        else if (param.gmo.name == "UnitLineOne")
        {
            m_ResultUnitOneLine = param.gmo.GetComponentInChildren<GachaResultUnitContoroller>();
        }
    }

    public void Update()
    {
        //左クリックでスキップ
        if (Input.GetMouseButtonDown(0))
        {
            // Any left mouse press, including one on a button, requests a skip. Once the result is
            // finished, the skip returns at once.
            OnClickButtonSkip();
        }
    }
    /// <summary>
    /// When _redisplay is true, the caption's home button is enabled and the top and play-again
    /// buttons are shown at once instead of after AllAnimEnd. The flag is also passed on to the
    /// rows.
    /// </summary>
    public void SetData(GachaScene.GachaSeverData _serverData, GachaScene.GachaCtrlParam _ctrlParam, System.Action<int, int, int, System.Action<bool>> _func, System.Action _funcEnd, bool _redisplay = false)
    {
        // The caption is set before either early return, so a result with no gacha array or no
        // prize units still gets its heading.
        SettingWidget(ElveVia.TextData.GetText("Caption", 400301), string.Empty);
        CaptionWidget captionWidget = WidgetEngine.GetWidget<CaptionWidget>();
        if (captionWidget != null)
        {
            if (_redisplay)
            {
                captionWidget.HomeEnable();
            }
            else
            {
                captionWidget.HomeDisable();
            }
        }
        // Returning here keeps the callbacks and server data from any earlier call.
        if (_serverData.gachaArray == null)
        {
            return;
        }
        m_FuncBuyDialog = _func;
        m_FuncNewAnimEnd = _funcEnd;
        m_CtrlParam = _ctrlParam;
        m_ServerData = _serverData;
        //ガチャ取得ユニット取得
        if (m_CtrlParam.prizeUnitArray == null)
        {
            return;
        }
        var UnitArray = m_CtrlParam.prizeUnitArray;
        // Requests every unit's full texture through the preload pool before the rows receive
        // their units.
        SetPreloadObject(UnitArray);
        // All three rows are hidden first, so only the layout chosen below stays visible.
        m_ResultUnitOneLine.gameObject.SafeActive(false);
        m_ResultUnitTwoUp.gameObject.SafeActive(false);
        m_ResultUnitTwoDown.gameObject.SafeActive(false);
        // Five or fewer units fit in one row. That row's completion goes straight to AllAnimEnd.
        if (UnitArray.Length <= 5)
        {
            m_ResultUnitOneLine.gameObject.SafeActive(true);
            m_ResultUnitOneLine.SetData(m_CtrlParam, UnitArray, AllAnimEnd, NewUnitAnimStart, NewUnitAnimEnd,true, _redisplay);
        }
        else
        {
            List<Cosmicball.UnitData> unitListLine1 = new List<UnitData>();
            List<Cosmicball.UnitData> unitListLine2 = new List<UnitData>();

            // The upper row takes the rounded-up half. With 7 units, 7/2 = 3.5 rounds up to 4, so
            // indices 0 to 3 go up and 4 to 6 go down. With 10 units, each row gets 5.
            int maxNum = (int)Math.Ceiling((double)(UnitArray.Length / (float)2));
            for (int i = 0; i < UnitArray.Length; i++)
            {
                if (i < maxNum)
                {
                    unitListLine1.Add(UnitArray[i]);
                }
                else
                {
                    unitListLine2.Add(UnitArray[i]);
                }
            }
            m_ResultUnitTwoUp.gameObject.SafeActive(true);
            m_ResultUnitTwoDown.gameObject.SafeActive(true);
            // The upper row gets true as the sixth argument and UpLineAllAnimEnd as its
            // completion, and the lower row gets false. The lower row's animation is started from
            // UpLineAllAnimEnd, and its completion is AllAnimEnd.
            m_ResultUnitTwoUp.SetData(m_CtrlParam, unitListLine1.ToArray(), UpLineAllAnimEnd, NewUnitAnimStart, NewUnitAnimEnd, true, _redisplay);
            m_ResultUnitTwoDown.SetData(m_CtrlParam, unitListLine2.ToArray(), AllAnimEnd, NewUnitAnimStart, NewUnitAnimEnd,false, _redisplay);
        }

        // Without a matching schedule and button, the play-again button stays hidden. When both
        // are found, it still waits for AllAnimEnd unless this is a redisplay.
        SearchGachaData();
        if (m_CtrlParam.currentGacha == null || m_CtrlParam.currentButton == null)
        {
            //使用不可
            m_ObjGachaPlayBtn.SafeActive(false);
        }
        else
        {
            //使用可能
            m_ObjGachaPlayBtn.SafeActive(_redisplay);
        }
        m_ObjTopBtn.SafeActive(_redisplay);

    }
    public void NewUnitAnimStart()
    {
        // Moving the window far off-screen instead of deactivating it keeps this component's
        // Update running, so click-to-skip keeps working while the new unit is shown.
        gameObject.transform.localPosition = new Vector3(-5000, 0, 0);
        var captionWidget = WidgetEngine.GetWidget<CaptionWidget>();
        if (captionWidget != null)
        {
            captionWidget.gameObject.SafeActive(false);
        }
    }
    public void NewUnitAnimEnd()
    {
        // Restores the position that NewUnitAnimStart moved away from. The skip path also calls
        // this.
        gameObject.transform.localPosition = Vector3.zero;
        var captionWidget = WidgetEngine.GetWidget<CaptionWidget>();
        if (captionWidget != null)
        {
            captionWidget.gameObject.SafeActive(true);
        }

    }

    /// <summary>
    /// Completion callback of the upper row only. It starts the lower row's animation, so the two
    /// rows play one after the other.
    /// </summary>
    public void UpLineAllAnimEnd()
    {
        //一行出した後に二行目を表示
        m_ResultUnitTwoDown.StartLineAnim();
    }
    /// <summary>
    /// Completion callback of the last row and of a full skip. Setting finishResult makes later
    /// skip clicks return immediately.
    /// </summary>
    public void AllAnimEnd()
    {
        // captionNotBack is set before SettingWidget applies the caption again.
        m_WidgetConfig.captionNotBack = true;
        SettingWidget(ElveVia.TextData.GetText("Caption", 400301), string.Empty);
        m_CtrlParam.finishResult = true;
        m_ObjTopBtn.SafeActive(true);
        SearchGachaData();
        if (m_CtrlParam.currentGacha == null || m_CtrlParam.currentButton == null)
        {
            //使用不可
            m_ObjGachaPlayBtn.SafeActive(false);
        }
        else
        {
            //使用可能
            m_ObjGachaPlayBtn.SafeActive(true);
        }
        // The grid refresh is skipped when no grid is assigned.
        if(m_UIGrid != null)
        {
            //NGUI更新
            m_UIGrid.RefreshPosition();
        }

        // createLackSpace lives on the shared parameters, so for one parameter object the dialog
        // opens at most once, even if AllAnimEnd runs again.
        if (m_CtrlParam.isOverLimit && m_CtrlParam.createLackSpace == false)
        {
            //限界突破が必要かダイアログ表示
            m_CtrlParam.createLackSpace = true;
            CreateLackSpaceDialog();
        }

        // All preload objects are deactivated once the result is complete.
        DisableAllPreloadObject();
    }

    /// <summary>
    /// Grows the pool to at least the prize count and never shrinks it. With 5 pooled objects and
    /// 10 units, it creates preload_5 to preload_9. A later call with 3 units deactivates entries 3
    /// and 4. A null array deactivates everything.
    /// </summary>
    private void SetPreloadObject(Cosmicball.UnitData[] prizeUnitArray)
    {
        if ( prizeUnitArray == null)
        {
            DisableAllPreloadObject();
            return;
        }
        for (int i = m_PreloadTexture.Count; i < prizeUnitArray.Length; i++)
        {
            var obj = new GameObject();
            obj.name = "preload_" + i;
            obj.transform.parent = gameObject.transform;
            // Zero scale keeps the loading texture from being seen.
            obj.transform.localScale = Vector3.zero;
            obj.layer = (int)AppDefine.ELayerType.eUIScale;
            UITextureAlphaBlend Draw = obj.AddComponent<UITextureAlphaBlend>();
            m_PreloadTexture.Add(Draw);
        }
        for (int i = 0; i < prizeUnitArray.Length; i++)
        {
            // Reads m_CtrlParam.prizeUnitArray, which is the same array that SetData passes in.
            var UnitData = m_CtrlParam.prizeUnitArray[i];
            AppUtil.ChangeCharaTexture(
                m_PreloadTexture[i].gameObject,
                UnitData,
                AppDefine.ECharaTextureType.eFull);
        }
        for (int i = prizeUnitArray.Length; i < m_PreloadTexture.Count; i++)
        {
            m_PreloadTexture[i].gameObject.SafeActive(false);
        }
    }

    private void DisableAllPreloadObject()
    {
        foreach (var Texture in m_PreloadTexture)
        {
            if (Texture != null)
            {
                Texture.gameObject.SafeActive(false);
            }
        }
    }

    /// <summary>
    /// Finds the schedule whose gacha_schedule_id equals RuntimeData.PlayGachaID. Within it, it
    /// finds the first button whose gacha_id equals RuntimeData.PlayGachaButtonID, stopping at the
    /// first match each time. currentGacha is reset first; currentButton is only assigned on a
    /// match.
    /// </summary>
    private void SearchGachaData()
    {
        // A null gachaArray counts as empty and leaves currentGacha null.
        int schedules_count = m_ServerData.gachaArray != null ? m_ServerData.gachaArray.Length : 0;
        m_CtrlParam.currentGacha = null;//初期化
        for (int i = 0; i < schedules_count; ++i)
        {
            if (m_ServerData.gachaArray[i].gacha_schedule_id == RuntimeData.PlayGachaID)
            {
                //ガチャからボタン取得
                m_CtrlParam.currentGacha = m_ServerData.gachaArray[i];
                for (int j = 0; j < m_CtrlParam.currentGacha.available_button.Length; j++)
                {
                    if (m_CtrlParam.currentGacha.available_button[j].gacha_id == RuntimeData.PlayGachaButtonID)
                    {
                        m_CtrlParam.currentButton = m_CtrlParam.currentGacha.available_button[j];
                        break;
                    }
                }

                break;
            }
        }
    }

    public void SheraObjectSet(bool _selected)
	{
    }

	public void CreateUnitDetail(Cosmicball.UnitData _unit)
	{
        // The chosen unit is stored on the shared parameters before the unit detail menu opens.
        m_CtrlParam.selectUnit = _unit;
        AppScene scene = SceneBase.Instance as AppScene;
        scene.OpenMenuAnimWait((int)GachaScene.EMenu.eUnitDetail, true, true);

	}

	public void CreateShareUnitSet(Cosmicball.UnitData _unit)
	{
	}

	public void CreateLackSpaceDialog()
    {
        SEPlayer.PlayOneShot("se_062_warning");
        // The dialog is created on first use and reused afterwards. If there is no 2D camera, it
        // is created with no parent.
        if (m_ErrorDialog == null)
		{
			Camera camera = SceneBase.Instance.Camera2D();
			this.m_ErrorDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "GachaDialog",
				camera != null ? camera.transform.Find("Panel") : null);
		}

		if (m_ErrorDialog != null)
		{
            var Title = TextData.GetText("Gacha", 50501);
            // Both slots print unit_limit, so a limit of 100 reads 100/100 after the system text.
            var Text = TextData.GetText("System", 10401) + string.Format("{0}/{1}", m_ServerData.unit_limit, m_ServerData.unit_limit);
            m_ErrorDialog.SetData(TextData.GetText("Gacha", 50500), Title, Text, null);
			m_ErrorDialog.SetButtonText(TextData.GetText("System", 10105), null);
			m_ErrorDialog.SetAlignment(NGUIText.Alignment.Center);
			m_ErrorDialog.Open();
		}
	}

	public void OnClickShareButton()
	{
		m_ShareSelected = true;
		SheraObjectSet(m_ShareSelected);
	}

	public void OnClickShareResetButton()
	{
		// Clearing selectShareUnit makes OnClickShareDecideButton do nothing until another unit is
		// chosen.
		m_ShareSelected = false;
        m_CtrlParam.selectShareUnit = null;
		SheraObjectSet(m_ShareSelected);
	}

	public void OnClickShareDecideButton()
	{
        // Does nothing until a share unit has been selected. The SNS dialog is built once from its
        // link prefab, with a black background at alpha 0.5, and is reused afterwards. It is
        // opened before its data is set.
        if (m_CtrlParam.selectShareUnit != null)
		{
			var scene = SceneBase.Instance as AppScene;
			if (m_SNSDialog == null)
			{
				GameObject dialogPrefab = scene.CreateLinkPrefab("[Dialog]SNS");
				m_SNSDialog = dialogPrefab.GetComponent<SNSDialog>();

				m_SNSDialog.m_PopupEnable = true;
				m_SNSDialog.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), scene.Panel2D());

			}
			if (m_SNSDialog != null)
			{
				m_SNSDialog.Open();
                m_SNSDialog.SetData(m_CtrlParam);
            }
		}
	}

	public void OnClickCloseButton()
	{
		// Closes this window first, then opens the gacha scene's top menu.
		Close(false);

		var scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait((int)GachaScene.EMenu.eTop, true, true);
	}

    /// <summary>
    /// Repeats the lookup done in SearchGachaData. It then offers the buy dialog as many plays as
    /// has_num covers, starting from play_count_min and capped at play_count_max.
    /// </summary>
    public void OnClickOneMoreButton()
    {
        //ガチャ再度引き
        int schedules_count = m_ServerData.gachaArray != null ? m_ServerData.gachaArray.Length : 0;
        m_CtrlParam.currentGacha = null;//初期化
        for (int i = 0; i < schedules_count; ++i)
        {
            if (m_ServerData.gachaArray[i].gacha_schedule_id == RuntimeData.PlayGachaID)
            {
                //ガチャからボタン取得
                m_CtrlParam.currentGacha = m_ServerData.gachaArray[i];
                for (int j = 0; j < m_CtrlParam.currentGacha.available_button.Length; j++)
                {
                    if (m_CtrlParam.currentGacha.available_button[j].gacha_id == RuntimeData.PlayGachaButtonID)
                    {
                        m_CtrlParam.currentButton = m_CtrlParam.currentGacha.available_button[j];
                        break;
                    }
                }

                break;
            }
        }
        if (m_CtrlParam.currentGacha == null || m_CtrlParam.currentButton == null)
        {
            return;
        }
        //使用可能
        var ctrlParamGachaButton = m_CtrlParam.currentButton;
        int play_count = ctrlParamGachaButton.play_count_min;
        int swap_count = ctrlParamGachaButton.play_count;
        // The base price is the button price times play_count_min divided by draw_count, using
        // integer division, or divided by 1 when draw_count is 0. For example, price 100, minimum
        // 10 and draw_count 3 give 100 × 3 = 300.
        int price = ctrlParamGachaButton.draw_count != 0 ? ctrlParamGachaButton.price * (ctrlParamGachaButton.play_count_min / ctrlParamGachaButton.draw_count) :
            ctrlParamGachaButton.price * (ctrlParamGachaButton.play_count_min / 1);

        //所持数以内で10連上限を超えない
        for (; play_count < ctrlParamGachaButton.play_count_max; ++play_count)
        {
            // One unit price is added for each extra play while has_num covers it. With price 100,
            // minimum 1, maximum 10 and has_num 350, the price goes 100, 200, 300 and stops at
            // play count 3. With ample has_num, the count ends at play_count_max.
            if (ctrlParamGachaButton.has_num > price && ctrlParamGachaButton.has_num >= price + ctrlParamGachaButton.price)
            {
                price += ctrlParamGachaButton.price;
            }
            else
            {
                break;
            }
        }
        if (m_FuncBuyDialog != null)
        {
            // swap_count is the button's play_count, passed unchanged, and the last argument is
            // always null here.
            m_FuncBuyDialog(play_count, swap_count, price, null);
        }
    }

    /// <summary>
    /// Does nothing once finishResult is set. Otherwise it ends any new-unit display through the
    /// stored callback and NewUnitAnimEnd, then asks the visible rows to skip.
    /// </summary>
    public void OnClickButtonSkip()
    {
        if(m_CtrlParam.finishResult)
        {
            return;
        }
        if (m_FuncNewAnimEnd != null)
        {
            m_FuncNewAnimEnd();

        }
        NewUnitAnimEnd();
        bool result = false;
        // If any row's AnimSkip returns false, this returns without AllAnimEnd. In two-row mode,
        // the lower row is asked only after the upper row returns true.
        if (m_ResultUnitOneLine.gameObject.activeSelf)
        {
            result = m_ResultUnitOneLine.AnimSkip();
            if(result == false)
            {
                return;
            }
        }
        else
        {
            result = m_ResultUnitTwoUp.AnimSkip();
            if (result == false)
            {
                return;
            }
            result = m_ResultUnitTwoDown.AnimSkip();
            if (result == false)
            {
                return;
            }
        }
        // Reached only when every visible row reported a successful skip.
        AllAnimEnd();



    }
}
