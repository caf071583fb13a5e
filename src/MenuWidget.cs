/*
 * Builds and drives a slide-out menu window whose buttons, badges and banners come from linked
 * prefabs. Each prefab reports back through a CreateLink* callback, which sets its text and sprite
 * and records its badge or banner texture in a list sorted by number. SetData then refreshes those
 * badges and rebuilds the banner list through the adapter. Each navigation button, and each banner
 * click, routes through ClickMenuButton, so an optional OnMenuButtonClick handler can defer the
 * scene change. Opening raises the caption's home button above this panel, and disabling the
 * window restores it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuWidget : WindowBase {
	//================================================================
	//共通パーツ
	//================================================================
	[BeginGroup("Information")]
	[DisplayName("親[GameObject]"), SerializeField]
	private GameObject m_ObjInfo;
	[DisplayName("タイトル[Label]"), SerializeField, EndGroup]
	private CMNUILabel m_LabelTitle;
	[BeginGroup("Menu"), EndGroup]
	[DisplayName("親[GameObject]"), SerializeField]
	private GameObject m_ObjMenu;
	[DisplayName("ListItemAdapter"), SerializeField]
	private ListItemAdapter m_Adapter;

	/// <summary>
	/// Friend request count shown on the friend badge; 0 leaves that badge disabled.
	/// </summary>
	private int m_RequestFriend;
	private bool m_FreeGacha;
	/// <summary>
	/// Both lists are kept sorted by Number, so an entry's list index equals its menu number only
	/// when every lower number has also been registered.
	/// </summary>
	private List<DWLoadTexture> m_ListBanner = new List<DWLoadTexture>();
	private List<Badge> m_ListBadge = new List<Badge>();

	//ボタン一覧
	enum EMenu : int
	{
		/// <summary>
		/// These values are matched against param.number in CreateLinkPrefab and used directly as
		/// indexes into m_ListBadge, so their order must match the prefab numbering.
		/// </summary>
		eSingle,
		eBattle,
		eTrainig,
		eShop,
		eScout,
		eClubHouse,
		eFriend,
		eVarious,
		eHome
	};
	//================================================================
	// プロパティ
	//================================================================
	public System.Action OnMenuOpen { private get; set; }
	public System.Action<bool> OnMenuClose { private get; set; }
	/// <summary>
	/// Receives the navigation action and decides when, or whether, to run it; when unset,
	/// ClickMenuButton runs the action immediately.
	/// </summary>
	public System.Action<System.Action> OnMenuButtonClick { private get; set; }

	//================================================================
	// メソッド
	//================================================================
	public override void Awake()
	{
		// 各サブコンポーネント初期化
		base.Awake();

		// Lets the base class invoke AfterOpen through OpenFunction.
		OpenFunction = AfterOpen;
	}

	/// <summary>
	/// Callback for each linked menu button prefab; param.number selects the button, and the object
	/// is renamed so it can be told apart from the other buttons.
	/// </summary>
	public void CreateLinkPrefab(LinkPrefab.SendParam param)
	{
		Transform tra = param.gmo.transform.FindName("Item");
		if(tra != null)
		{
			CMNUILabel label = tra.GetComponentInChildren<CMNUILabel>();
			UISprite sprite = tra.GetComponentInChildren<UISprite>();
			// Any number outside the enum's range leaves the label, sprite and name unchanged, but
			// the badge is still recorded below.
			switch(param.number)
			{
				case (int)EMenu.eSingle:
					label.text = ElveVia.TextData.GetText("Menu", 800000);
					sprite.spriteName = "Icon_Singletour";
					param.gmo.name = "[Button]SingleMode";
					break;
				case (int)EMenu.eBattle:
					label.SafeText(ElveVia.TextData.GetText("Menu", 800001));
					sprite.spriteName = "Icon_BattleArena";
					param.gmo.name = "[Button]Colosseum";
					break;
				case (int)EMenu.eTrainig:
					label.SafeText(ElveVia.TextData.GetText("Menu", 800002));
					sprite.spriteName = "Icon_Training";
					param.gmo.name = "[Button]Training";
					break;
				case (int)EMenu.eShop:
					label.SafeText(ElveVia.TextData.GetText("Menu", 800003));
					sprite.spriteName = "Icon_Shop";
					param.gmo.name = "[Button]Shop";
					break;
				case (int)EMenu.eScout:
					label.SafeText(ElveVia.TextData.GetText("Menu", 800004));
					sprite.spriteName = "Icon_Scout";
					param.gmo.name = "[Button]Gacha";
					break;
				case (int)EMenu.eClubHouse:
					label.SafeText(ElveVia.TextData.GetText("Menu", 800005));
					sprite.spriteName = "Icon_Culbhouse";
					param.gmo.name = "[Button]ClubHouse";
					break;
				case (int)EMenu.eFriend:
					label.SafeText(ElveVia.TextData.GetText("Menu", 800006));
					sprite.spriteName = "Icon_Friend";
					param.gmo.name = "[Button]Friend";
					break;
				case (int)EMenu.eVarious:
					label.SafeText(ElveVia.TextData.GetText("Menu", 800007));
					sprite.spriteName = "Icon_Other";
					param.gmo.name = "[Button]Other";
					break;
				case (int)EMenu.eHome:
					label.SafeText(ElveVia.TextData.GetText("Menu", 800008));
					sprite.spriteName = "Icon_Home";
					param.gmo.name = "[Button]Home";
					break;
				default:
					break;
			}
		}
		Badge badge = param.gmo.GetComponentInChildren<Badge>();
		if (badge != null)
		{
			badge.Number = param.number;
			m_ListBadge.Add(badge);
		}
		// Sorting after every add keeps the list ordered regardless of callback order; badges
		// arriving as 3, 0, 1 end up ordered 0, 1, 3.
		if (m_ListBadge.Count > 0)
		{
			m_ListBadge.Sort((Badge a, Badge b) => {
				return a.Number - b.Number;
			});
		}
	}

	/// <summary>
	/// Only the two known object names get a label; the official button also has its animation
	/// components switched off so it stays still.
	/// </summary>
	public void CreateLinkLobiPrefab(LinkPrefab.SendParam param)
	{
		CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
		if(param.gmo.name == "LobiButton")
		{
			label.SafeText(ElveVia.TextData.GetText("Menu", 800010));
		}
		else if(param.gmo.name == "LobiOfficialButton")
		{
			label.SafeText(ElveVia.TextData.GetText("Menu", 800009));
			Animation anim = param.gmo.GetComponent<Animation>();
			if(anim != null)
			{
				anim.enabled = false;
			}
			PlayAnimationTrigger anima = param.gmo.GetComponent<PlayAnimationTrigger>();
			if(anima != null)
			{
				anima.enabled = false;
			}
		}
	}

	/// <summary>
	/// Same pattern as the badges: each banner texture is numbered by its prefab and the list is
	/// re-sorted after each add.
	/// </summary>
	public void CreateLinkBannerPrefab(LinkPrefab.SendParam param)
	{
		DWLoadTexture dwlt = param.gmo.GetComponentInChildren<DWLoadTexture>();
		if(dwlt != null)
		{
			dwlt.Number = param.number;
			m_ListBanner.Add(dwlt);
		}
		if(m_ListBanner.Count > 0)
		{
			m_ListBanner.Sort((DWLoadTexture a, DWLoadTexture b) => {
				return a.Number - b.Number;
			});
		}
	}

	/// <summary>
	/// Hides every registered banner texture, rebuilds the banner list, clears all badges, and then
	/// re-enables only the friend and free scout badges that the new values call for.
	/// </summary>
	public void SetData(int friend = 0, bool freeGacha = false, Cosmicball.HomeBannerData[] banner = null)
	{
		if(m_RequestFriend != friend)
		{
			m_RequestFriend = friend;
		}
		if(m_FreeGacha != freeGacha)
		{
			m_FreeGacha = freeGacha;
		}
		if(m_ListBanner != null)
		{
			for(int i = 0; i < m_ListBanner.Count; i++)
			{
				m_ListBanner[i].gameObject.SafeActive(false);
			}
		}
		CreateBannerList(banner);
		if(m_ListBadge != null)
		{
			for(int i = 0; i < m_ListBadge.Count; i++)
			{
				m_ListBadge[i].Disable();
			}
		}
		// Indexes by menu number, so this needs badges registered for numbers 0 through 6; eScout
		// below needs 0 through 4.
		if(m_RequestFriend != 0)
		{
			m_ListBadge[(int)EMenu.eFriend].SetData(m_RequestFriend, m_RequestFriend);
		}
		if(m_FreeGacha)
		{
			m_ListBadge[(int)EMenu.eScout].SetTextData(m_FreeGacha, ElveVia.TextData.GetText("Menu", 800101));
		}
	}

	/// <summary>
	/// Clears the adapter first, so each call replaces the previous banners; a null or empty array
	/// hides the information group instead.
	/// </summary>
	public void CreateBannerList(Cosmicball.HomeBannerData[] banner)
	{
		if(m_Adapter != null)
		{
			m_Adapter.Clear();
			int itemCount = banner != null ? banner.Length : 0;
			if(itemCount > 0) //データがあるとき
			{
				m_ObjInfo.SafeActive(true);
				m_LabelTitle.SafeText(ElveVia.TextData.GetText("Home", 60100));
				CmnBannerListItem.Data[] dat = new CmnBannerListItem.Data[itemCount];
				for(int i = 0; i < itemCount; i++)
				{
					dat[i].data = null;
					dat[i].selected = false;
					// selectNumber records the banner's position in the incoming array.
					dat[i].selectNumber = i;
					dat[i].bannerResource = banner[i].resource;
					dat[i].sceneName = banner[i].scene_name;
					dat[i].menuID = banner[i].menu_id;
					dat[i].eventID = banner[i].event_id;
					// Banner clicks take the same deferral path as the menu buttons.
					dat[i].funkClickForMenu = ClickMenuButton;
				}
				m_Adapter.Create(dat);
			}
			else
			{
				m_ObjInfo.SafeActive(false);
			}
		}
	}

	public bool IsEnable()
	{
		return gameObject.activeSelf;
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs on every activation, including each Enable call.
	/// </summary>
	protected void OnEnable()
	{
		if(OnMenuOpen != null)
		{
			OnMenuOpen();
		}
	}

	/// <summary>
	/// Undoes the caption changes made by AfterOpen and UnlockInputCheck, so the menu button reads
	/// as open again and the home button returns to its own depth.
	/// </summary>
	protected void OnDisable()
	{
		var caption = WidgetEngine.GetWidget<CaptionWidget>();
		if (caption != null)
		{
			caption.SetMenuButtonOpen(true);
			caption.RevertHomeButtonDepth();
		}
	}

	private void ClickMenuButton(System.Action act)
	{
		if(OnMenuButtonClick == null)
		{
			// 遷移しようとしたらメニューを閉じる設定はされていない場合
			act(); 
		}
		else
		{
			OnMenuButtonClick(act);
		}
	}

	/// <summary>
	/// Closes the base window before notifying listeners; scene buttons pass true and the
	/// background tap passes false.
	/// </summary>
	public void CloseMenu(bool isChangeScene = false)
	{
		base.Close(false);

		if(OnMenuClose != null)
		{
			OnMenuClose(isChangeScene);
		}
	}

	public void StartUnlockInputCheck()
	{
		StartCoroutine(UnlockInputCheck());
	}

	/// <summary>
	/// Without an animation component, input is unlocked at once and the caption is left unchanged;
	/// otherwise it polls once per frame until playback ends.
	/// </summary>
	private IEnumerator UnlockInputCheck()
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		if(animation == null)
		{
			scene.UnLockInput();
			yield break;
		}

		while(animation.isPlaying)
		{
			yield return null;
		}

		var caption = WidgetEngine.GetWidget<CaptionWidget>();
		if (caption != null)
		{
			caption.SetMenuButtonOpen(false);
		}

		scene.UnLockInput();
	}

	/// <summary>
	/// Puts the caption's home button one step above this panel, for example panel depth 10 gives
	/// 11, so it stays usable over the menu.
	/// </summary>
	private void AfterOpen()
	{
		if(myPanel == null)
		{
			return;
		}

		var caption = WidgetEngine.GetWidget<CaptionWidget>();
		if(caption == null)
		{
			return;
		}
		caption.SetHomeButtonDepth(myPanel.depth + 1);
	}

	public void OnClickButtonSingle()
	{
		ClickMenuButton(ToSingleMode);
	}

	/// <summary>
	/// Each scene method requests the scene change first and then closes the menu, flagging the
	/// close as a scene change.
	/// </summary>
	private void ToSingleMode()
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.ChangeScene("SingleMode");
		CloseMenu(true);
	}

	public void OnClickButtonBattle()
	{
		ClickMenuButton(ToBattleAreana);
	}

	private void ToBattleAreana()
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.ChangeScene("Colosseum");
		CloseMenu(true);
	}

	public void OnClickButtonTraing()
	{
		ClickMenuButton(ToTraining);
	}

	private void ToTraining()
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.ChangeScene("Training");
		CloseMenu(true);
	}

	public void OnClickButtonShop()
	{
		ClickMenuButton(ToShop);
	}

	private void ToShop()
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.ChangeScene("Shop");
		CloseMenu(true);
	}

	public void OnClickButtonScout()
	{
		ClickMenuButton(ToScout);
	}

	private void ToScout()
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.ChangeScene("Gacha");
		CloseMenu(true);
	}

	public void OnClickButtonClubHouse()
	{
		ClickMenuButton(ToClubHouse);
	}

	private void ToClubHouse()
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.ChangeScene("ClubHouse");
		CloseMenu(true);
	}

	public void OnClickButtonFriend()
	{
		ClickMenuButton(ToFriend);
	}

	private void ToFriend()
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.ChangeScene("Friend");
		CloseMenu(true);
	}

	public void OnClickButtonVarious()
	{
		ClickMenuButton(ToEtcMenu);
	}

	private void ToEtcMenu()
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.ChangeScene("EtcMenu");
		CloseMenu(true);
	}

	public void OnClickButtonHome()
	{
		ClickMenuButton(ToHome);
	}

	private void ToHome()
	{
		var scene = ElveVia.SceneBase.Instance as AppScene;
		scene.ChangeScene("Home");
		CloseMenu(true);
	}

	public void OnClickButtonLobiOfficial()
	{
		LobiManager.OpenOfficialCommunity("cosmicball", "cosmicball://");
	}

	public void OnClickButtonLobiMovieList()
	{
		ToLobiMovieList();
	}

	private void ToLobiMovieList()
	{
		LobiManager.RecPresentLobiPlay();
	}

	/// <summary>
	/// A background tap closes the menu without changing the scene.
	/// </summary>
	public void OnClickBG()
	{
		CloseMenu(false);
	}
}
