/*
 * Base for app screens that prepares the shared caption, menu, user info, marquee and team menu
 * widgets for each page. Awake makes sure the window has a UIPanel. A subclass then calls
 * SettingWidget with a title and marquee text. That method applies m_WidgetConfig, resets each
 * widget it finds and finishes with SettingMenuWidget. The caption's back and menu buttons go to
 * DefaultBackButton and DefaultHomeButton, which act through the shared SceneBase instance and
 * MenuWidget.
 */
using ElveVia;
using UnityEngine;
using Cosmicball;

public class AppWindowBase : WindowBase {
	[DisplayName("表示Widgetの設定")]
	[SerializeField]
	protected WidgetEngine.Config m_WidgetConfig;

	/// <summary>
	/// スタート前処理
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		// A missing panel is logged with the object's name and then created, so later code can
		// rely on myPanel not being null.
		if (myPanel == null)
		{ // ※ないと画面崩れ時に原因が分からない
			CMNDebug.LogWarning("Missing Panel: " + transform.name);
			myPanel = gameObject.AddComponent<UIPanel>();
		}
	}

	/// <summary>
	/// Widgetの設定
	/// </summary>
	/// <param name="caption_title"> ページタイトル </param>
	protected virtual void SettingWidget(string caption_title = "", string marquee_text = "")
	{
		WidgetEngine.Setting(m_WidgetConfig);

		// キャプション
		var caption = WidgetEngine.GetWidget<CaptionWidget>();
		if ( caption != null )
		{ // NOTE:(2015.10.17)一部のページで必要ないのとバック処理が特殊なページがあるのでコールバックを使用する
			// Callbacks and help settings are put back to these defaults on every call. Anything a
			// page wants different must be assigned after this method returns, or it is
			// overwritten here.
			caption.FuncButtonBack			= DefaultBackButton;
			caption.FuncButtonHome			= DefaultHomeButton;
			caption.OnSubTutorialOpen		= null;
			caption.OnSubTutorialClose		= null;
			caption.OnStaminaRecoverOpen		= null;
			caption.OnStaminaRecoverClose	= null;

			caption.TitleEnable();
			// Cleared here, then set again from request and gacha data by SettingMenuWidget at the
			// end of this method.
			caption.SetBadge(false);
			caption.HelpURL = null;
			caption.HelpTitle = null;

			// ページ名設定
			if ( string.IsNullOrEmpty(caption_title) )
			{ // デフォルトはゲームオブジェクト名
				// A null or empty title falls back to the GameObject name, e.g. an object named
				// ShopWindow shows ShopWindow.
				caption.Title = gameObject.name;
			}
			else
			{
				caption.Title = caption_title;
			}
		}

		// メニュー
		var menu = WidgetEngine.GetWidget<MenuWidget>();
		if ( menu != null )
		{
			menu.OnMenuClose = null;
			menu.OnMenuOpen = null;
		}

		// ユーザー情報
		var user_info = WidgetEngine.GetWidget<UserInfoWidget>();
		if ( user_info != null )
		{
			user_info.GameMoney = RuntimeData.GameMoney;
			user_info.RealMoney = RuntimeData.RealMoney;
			user_info.ExchangeMoney = RuntimeData.ExchangeMoney;
		}

		// お知らせ
		var marquee = WidgetEngine.GetWidget<MarqueeWidget>();
		if ( marquee != null )
		{
			CMNDebug.Log("marquee_text "+marquee_text);

			// Null or empty text hides the marquee; otherwise the marquee is enabled before its
			// text is set.
			if ( string.IsNullOrEmpty(marquee_text) )
			{
				marquee.Disable();
			}
			else
			{
				marquee.Enable();
				marquee.Text = marquee_text;
			}
		}
		else
		{
			CMNDebug.Log("missing MarqueeWidget");
		}

		// チームメニュー
		var teamMenu = WidgetEngine.GetWidget<TeamMenuWidget>();
		if ( teamMenu != null )
		{ // NOTE:(2016.02.10) 常設するためチームメニューが出現するページでは設定する必要がある
			teamMenu.OnClickTeamAction = null;
			teamMenu.OnClickTrainingTeamAction = null;
			teamMenu.OnClickMoneyMatchTeamAction = null;
			teamMenu.BeforeGotoTrainingResult = null;
			teamMenu.OnUnlockTeam = null;
			teamMenu.CloseDrawerWithNoAnimation();
		}

		// Runs last, so its badge result replaces the SetBadge(false) above.
		SettingMenuWidget();
	}

	/// <summary>
	/// Menu設定
	/// </summary>
	virtual protected void SettingMenuWidget()
	{
		// NOTE:(2016.02.16)常設するためMenuが出現するページでは設定する必要がある
		var request_num = RuntimeData.RequestFriendNum;
		var free_gacha = RuntimeData.FreeGacha;
		var banner_datas = RuntimeData.MenuBannerData;

		var caption = WidgetEngine.GetWidget<CaptionWidget>();
		if ( caption != null )
		{
			// The badge shows when any friend request is pending or a free gacha is available. 0
			// requests with free_gacha true gives true; 0 requests with false gives false.
			caption.SetBadge( request_num!= 0 || free_gacha );
		}
		var menu = WidgetEngine.GetWidget<MenuWidget>();
		if ( menu != null )
		{
			menu.SetData(request_num, free_gacha, banner_datas);
		}
	}

	/// <summary>
	/// CaptionWidget backボタンの設定
	/// </summary>
	protected void DefaultBackButton()
	{
		// Does nothing when no scene instance exists.
		if ( SceneBase.Instance != null )
		{
			SceneBase.Instance.ChangeBackHistory();
		}
	}

	/// <summary>
	/// CaptionWidget home(雪だるま)ボタンの設定
	/// </summary>
	protected void DefaultReturnHomeButton()
	{
		if ( SceneBase.Instance != null )
		{
			SceneBase.Instance.ChangeScene("Home",null,true);
		}
	}

	/// <summary>
	/// CaptionWidget Menu(電球)ボタンの設定
	/// </summary>
	protected void DefaultHomeButton()
	{
		MenuWidget menu = WidgetEngine.GetWidget<MenuWidget>();

		if ( menu != null )
		{
			// Toggles the menu. An open menu closes with the cancel sound; a closed one opens with
			// the OK sound, and StartUnlockInputCheck follows Open.
			if ( menu.IsEnable())
			{
				SEPlayer.PlayOneShot(SoundName.SE.se_008_cancel);
				menu.CloseMenu();
			}
			else
			{
				// Input is locked only when the current scene is an AppScene; other scene types
				// open the menu without locking.
				AppScene scene = SceneBase.Instance as AppScene;
				if(scene != null)
				{
					scene.LockInput();
				}

				SEPlayer.PlayOneShot(SoundName.SE.se_006_ok_light);
				menu.Open();
				menu.StartUnlockInputCheck();
			}
		}
	}
}
