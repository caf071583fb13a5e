/*
 * Runs a header bar that shows a title, stamina and level gauges and a club name, plus return,
 * home/menu, help and EXP-window objects that are bound at runtime through CreateLinkPrefab.
 * Callers push display data through setter-only properties and register callbacks that the OnClick
 * handlers invoke later. The help button either opens a web view for HelpURL or plays a
 * sub-tutorial, depending on the type last given to SetSubTutorialType, which also decides whether
 * the help object is shown. Awake records the home panel's depth so that RevertHomeButtonDepth can
 * restore it after SetHomeButtonDepth.
 */
using System;
using UnityEngine;
using ElveVia;

/// <summary>
/// CaptionWidgetを管理するクラス
/// </summary>
public class CaptionWidget : WindowBase
{
	// 見出し
	[SerializeField, DisplayName("見出し文言")]private UILabel m_LabelTitle;
	[SerializeField, DisplayName("見出し背景")]private GameObject m_ObjBack;
	[SerializeField, DisplayName("ホームボタンのパネル")]
	private UIPanel m_PanelHome;
	[SerializeField, DisplayName("EXPオブジェクト")]
	private GameObject m_ObjTraget;
	// スタミナ
	[SerializeField, DisplayName("スタミナバー")]private UISlider m_GaugeStamina;
	[SerializeField, DisplayName("スタミナ量")]private UILabel m_LabelStamina;
	[SerializeField, DisplayName("MAXスタミナ量")]private UILabel m_LabelStaminaMax;
	[SerializeField, DisplayName("スタミナ回復時間")]private TimeLimitTimer m_TimerStaminaRecover;
	// レベル
	[SerializeField, DisplayName("レベルバー")]private UISlider m_GaugeLevel;
	[SerializeField, DisplayName("現在のレベル")]private UILabel m_LabelLevel;
	// クラブ
	[SerializeField, DisplayName("クラブ名")]private UILabel m_LabelClubName;

	private System.Action m_FuncButtonBack = null;
	private System.Action m_FuncButtonHome = null;
	private System.Action m_SubTutorialOepn = null;
	private System.Action m_SubTutorialClose = null;
	private string m_HelpURL;
	private System.Action m_StaminaRecoverOpen = null;
	private System.Action m_StaminaRecoverClose = null;

	private GameObject m_ReturnObj;
	private GameObject m_HomeObj;
	private CaptionMenuButton m_MenuBtn;
	private GameObject m_HelpObj;
	private Badge m_Badge;
	private SubTutorialManager.EType m_SubTutorialType;

	private int m_HomePanelInitDepth;

	private ExpViewWindow m_ExpWindow;

	public string Title
	{
		// Returns an empty string rather than failing when no title label is assigned.
		get { return m_LabelTitle != null ? m_LabelTitle.text : string.Empty; }
		set
		{
			m_LabelTitle.SafeText(value);
		}
	}
	public System.Action FuncButtonBack
	{
		set{ m_FuncButtonBack = value; }
	}

	public System.Action FuncButtonHome
	{
		set { m_FuncButtonHome = value; }
	}

	public System.Action OnSubTutorialOpen
	{
		private get { return m_SubTutorialOepn; }
		set
		{
			// チュートリアル中ならそのままイベントが発火
			if (SubTutorialManager.IsExist && SubTutorialManager.Instance.IsPlaying() && value != null)
			{
				value();
			}
			m_SubTutorialOepn = value;
		}
	}
	public System.Action OnSubTutorialClose
	{
		private get { return m_SubTutorialClose; }
		set
		{
			// チュートリアル中ならそのまま渡す
			if (SubTutorialManager.IsExist && SubTutorialManager.Instance.IsPlaying())
			{
				// A running tutorial manager receives the close callback directly, so it fires
				// when that tutorial ends.
				SubTutorialManager.Instance.OnClose = value;
			}
			m_SubTutorialClose = value;
		}
	}

	public string HelpURL
	{
		get { return m_HelpURL; }
		set
		{
			m_HelpURL = value;
			// URL-based visibility applies only without a sub-tutorial type; otherwise
			// SetSubTutorialType keeps the help object shown.
			if (m_SubTutorialType == SubTutorialManager.EType.None)
				m_HelpObj.SafeActive(!string.IsNullOrEmpty(value));
		}
	}
	public string HelpTitle{get;set;}
	public System.Action OnStaminaRecoverOpen
	{
		private get{ return m_StaminaRecoverOpen; }
		set{ m_StaminaRecoverOpen = value; }
	}
	public System.Action OnStaminaRecoverClose
	{
		private get{ return m_StaminaRecoverClose; }
		set{ m_StaminaRecoverClose = value; }
	}

	public Cosmicball.StaminaData Stamina
	{
		set{
			if( value != null ){
				m_LabelStamina.SafeText(value.stamina.ToString());
				m_LabelStaminaMax.SafeText(
					CMNUtil.StrFormat(TextData.GetText("Caption", 420000), value.stamina_max.ToString()));
				// Gauge fill is the stamina ratio, e.g. 30 of 60 gives 0.5.
				m_GaugeStamina.value = ((float)value.stamina / (float)value.stamina_max);
				if( m_TimerStaminaRecover != null ){
					m_TimerStaminaRecover.gameObject.SafeActive(true);
					// The second argument tells the timer whether stamina is already full, e.g. 60
					// of 60 passes true.
					m_TimerStaminaRecover.SetData( value.recover_time,value.stamina >= value.stamina_max, value.recover_interval);
				}
			}
		}
	}

	public Cosmicball.LevelData Level
	{
		set{
			if( value != null ){
				m_LabelLevel.SafeText(value.level.ToString());
				// Fill is progress within the current level, e.g. exp 150 between exp_from 100 and
				// exp_to 200 gives 0.5; an exp_to of 0 shows a full bar.
				m_GaugeLevel.value = value.exp_to == 0
					? 1f
					: (float)(value.exp - value.exp_from) / (float)(value.exp_to - value.exp_from);
			}
		}
	}

	public string ClubName
	{
		set{ m_LabelClubName.SafeText(value); }
	}


	//=====================================================
	// メソッド
	//=====================================================

	/// <summary>
	/// Awakeです
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		// Stores the inspector depth so that RevertHomeButtonDepth can undo SetHomeButtonDepth.
		if (m_PanelHome != null)m_HomePanelInitDepth = m_PanelHome.depth;
	}

	/// <summary>
	/// リンクプレハブできとき
	/// </summary>
	/// <param name="param">リンクプレハブのポインタ</param>
	public void CreateLinkPrefab(LinkPrefab.SendParam param)
	{
		// Link prefabs are matched by GameObject name; an unrecognised name is ignored.
		if(param.gmo.name == "ReturnBtn"){
			m_ReturnObj = param.gmo;
		}else if(param.gmo.name == "HomeBtn"){
			m_HomeObj = param.gmo;
			// The home link prefab also supplies the menu button and the badge used by
			// SetMenuButtonOpen and SetBadge.
			m_MenuBtn = param.gmo.GetComponent<CaptionMenuButton>();
			m_Badge = param.gmo.GetComponentInChildren<Badge>();
		}else if(param.gmo.name == "HelpBtn"){
			m_HelpObj = param.gmo;
        }
        else if (param.gmo.name == "ExpWindow")
        {
            m_ExpWindow = param.gmo.GetComponent<ExpViewWindow>();
            if (m_ExpWindow != null)
            {
                // The EXP window stays hidden until OnPressButtonExp opens it.
                m_ExpWindow.gameObject.SafeActive(false);
            }
        }
    }

	/// <summary>
	/// サブチュートリアルタイプを設定
	/// </summary>
	public void SetSubTutorialType(SubTutorialManager.EType type, bool forcePlay = true)
	{
		m_SubTutorialType = type;
		// Any type other than None shows the help object, whatever HelpURL holds.
		m_HelpObj.SafeActive(type != SubTutorialManager.EType.None);

		// 強制再生指定で、見たことがないときは強制再生
		if (forcePlay
			&& type != SubTutorialManager.EType.None
			&& Cosmicball.RuntimeData.IsSubTutorialView(type) == false)
		{
			// A new play starts only when no sub-tutorial is running, so two cannot overlap.
			if (!(SubTutorialManager.IsExist && SubTutorialManager.Instance.IsPlaying()))
			{
				var subTutorial = SubTutorialManager.Load();
				StartCoroutine(subTutorial.Play(m_SubTutorialType));
			}
		}
	}

	/// <summary>
	/// バッジの表示
	/// </summary>
	public void SetBadge(bool _friend)
	{
		m_Badge.SetTextData(_friend, TextData.GetText("Menu", 800100));
	}

	/// <summary>
	/// ホームボタンのDepthを書き換え
	/// </summary>
	public void SetHomeButtonDepth(int depth)
	{
		if (m_PanelHome != null)
		{
			m_PanelHome.depth = depth;
		}
	}

	/// <summary>
	/// ホームのDepthを初期値に戻す
	/// </summary>
	public void RevertHomeButtonDepth()
	{
		if (m_PanelHome != null)
		{
			m_PanelHome.depth = m_HomePanelInitDepth;
		}
	}

	/// <summary>
	/// 表示時の機能
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 非表示時の機能
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 戻るボタンを表示します
	/// </summary>
	public void ReturnEnable()
	{
		m_ReturnObj.SafeActive(true);
	}

	/// <summary>
	/// 戻るボタンを非表示に
	/// </summary>
	public void ReturnDisable()
	{
		m_ReturnObj.SafeActive(false);
	}

	/// <summary>
	/// HOMEボタンが表示されているかを取得します
	/// </summary>
	/// <returns>HOMEボタンが表示しているならtrue</returns>
	public bool IsHomeEnable()
	{
		if(m_HomeObj == null)return false;
		return m_HomeObj.activeInHierarchy;
	}

	/// <summary>
	/// HOMEボタンを表示に
	/// </summary>
	public void HomeEnable()
	{
		m_HomeObj.SafeActive(true);
	}

	/// <summary>
	/// HOMEボタンを非表示に
	/// </summary>
	public void HomeDisable()
	{
		m_HomeObj.SafeActive(false);
	}

	/// <summary>
	/// 見出し全表示化
	/// </summary>
	public void TitleEnable()
	{
		// The whole header group toggles together, but only the title label is null-checked.
		if(m_LabelTitle != null){
			m_LabelTitle.gameObject.SafeActive(true);
			m_ObjBack.SafeActive(true);
			m_LabelStamina.gameObject.SafeActive(true);
			m_GaugeStamina.gameObject.SafeActive(true);
			m_GaugeLevel.gameObject.SafeActive(true);
			m_LabelLevel.gameObject.SafeActive(true);
		}
	}

	/// <summary>
	/// 見出し非表示化
	/// </summary>
	public void TitleDisable()
	{
		if(m_LabelTitle != null){
			m_LabelTitle.gameObject.SafeActive(false);
			m_ObjBack.SafeActive(false);
			m_LabelStamina.gameObject.SafeActive(false);
			m_GaugeStamina.gameObject.SafeActive(false);
			m_GaugeLevel.gameObject.SafeActive(false);
			m_LabelLevel.gameObject.SafeActive(false);
		}
	}

	public void SetMenuButtonOpen(bool flag)
	{
		if (m_MenuBtn != null)
			m_MenuBtn.SetOpen(flag);
	}

	private void SetNewSutamina()
	{
	}

	//=====================================================
	// コールバック
	//=====================================================

	/// <summary>
	/// 戻るボタンをクリックした時のコールバック
	/// </summary>
	public void OnClickButtonBack()
	{
		if(m_FuncButtonBack != null)m_FuncButtonBack();
	}

	/// <summary>
	/// HOMEボタンをクリックした時のコールバック
	/// </summary>
	public void OnClickButtonHome()
	{
		if(m_FuncButtonHome != null)m_FuncButtonHome();
	}

	/// <summary>
	/// ヘルプボタンをクリックした時のコールバック
	/// </summary>
	public void OnClickButtonHelp()
	{
		if (m_SubTutorialType == SubTutorialManager.EType.None)
		{
			// With no sub-tutorial, an empty HelpURL makes the click do nothing.
			if (!string.IsNullOrEmpty(HelpURL))
			{
				string title = !string.IsNullOrEmpty(HelpTitle)
					? HelpTitle
					: TextData.GetText("WebView", 600001);
				var app = SceneBase.Instance as AppScene;
				if (null != app)
					app.OpenWebView(HelpURL, title);
			}
			return;
		}

		// The open callback runs before the tutorial is loaded and played.
		if (OnSubTutorialOpen != null)
			OnSubTutorialOpen();

		var subTutorial = SubTutorialManager.Load();

		StartCoroutine(subTutorial.Play(m_SubTutorialType));

		// The close callback is attached to the loaded manager after play has been started.
		subTutorial.OnClose = OnSubTutorialClose;
	}

	/// <summary>
	/// スタミナ値が押された時のコールバック
	/// </summary>
	public void OnClickButtonStmina()
	{
		// Loads the current save first so the stored flag is toggled, then writes it back and
		// saves.
		SaveDataAccessor<SDUserData>.Load();
		var save = SaveDataAccessor<SDUserData>.Data;

		save.user.staminaAllRecover = !save.user.staminaAllRecover;

		SaveDataAccessor<SDUserData>.Data = save;
		SaveDataAccessor.Save(typeof(SDUserData));
	}

	/// <summary>
	/// スタミナ回復ボタンが押された時のコールバック
	/// </summary>
	public void OnClickButtonStminaRecover()
	{
		// リザルト画面ではスタミナ回復ダイアログ出さないように.
		var scene = SceneBase.Instance as AppScene;
		// The recovery dialog is suppressed while the scene is named Result.
		if (scene.name == "Result") return;
		AppUtil.OpenDialogStaminaRecover(OnStaminaRecoverOpen, OnStaminaRecoverClose);
	}

    public void OnPressButtonExp()
    {
        var scene = SceneBase.Instance as AppScene;

        if (m_ExpWindow != null)
        {
            //位置を計算して渡す
            var mpos = scene.Camera2D().ScreenToWorldPoint(Input.mousePosition);
            var conv = m_ObjTraget.transform.InverseTransformPoint(mpos);

            m_ExpWindow.Open();
            m_ExpWindow.SetData(conv);
        }
    }

    public void OnReleaseButtonExp()
    {
        if (m_ExpWindow != null)
        {
            // Closes on release; the false argument is passed through to ExpViewWindow.Close.
            m_ExpWindow.Close(false);
        }
    }
}
