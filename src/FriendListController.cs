/*
 * Drives a friend window with four tab panels: friends, incoming requests, search by friend ID,
 * and friend match. ReceiveLinkPrefab collects the tab buttons and the bulk-action buttons that
 * tab switches later show, hide and enable. The public SetData stores the server snapshot in
 * m_ServerData, rebuilds every list and selects a tab through OnClickButtonTab. Row buttons either
 * send a request directly or open a confirmation dialog; the dialogs keep their target in
 * m_SelectFriendData. Each request locks input, and each successful response copies the returned
 * arrays back into m_ServerData, reapplies skills and rebuilds the lists. Friend match runs
 * OnClickVsFriend, then DecideTeam, a confirmation, an entry request, and finally either a
 * helper-change dialog or the ToFriendMatch hand-off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>フレンド一覧</summary>
public class FriendListController : AppWindowBase
{
	// -------------------------------------------
	// serialize

	[BeginGroup("タブ")]
	[SerializeField, DisplayName("フレンド一覧"   )] private GameObject m_ObjFriend;	    // フレンド一覧
	/// <summary>
	/// OnClickButtonTab shows these four panels one at a time, comparing the tab number with each
	/// EFriendMode value.
	/// </summary>
	[SerializeField, DisplayName("申請"           )] private GameObject m_ObjRequest;	// 申請
	[SerializeField, DisplayName("検索"           )] private GameObject m_ObjSearch;	// 検索
	[SerializeField, EndGroup, DisplayName("フレンドマッチ"   )] private GameObject m_ObjVsMatch;	// フレンドマッチ

	/// <summary>
	/// The friend count label is rebuilt from text 700100 with friendNum and friendMaxNum each time
	/// the lists are refreshed; for example, 12 and 50 fill the two placeholders.
	/// </summary>
	[SerializeField, DisplayName("フレンド数"     )] private CMNUILabel m_LabelFriendNum;	// フレンド数
	/// <summary>
	/// The notice text is replaced on every tab switch, and the Search tab hides it completely.
	/// </summary>
	[SerializeField, DisplayName("注意文"     )] private CMNUILabel m_LabelNotice;	// 注意文
	/// <summary>
	/// The friend ID label is written only when the server sends a non-empty friendID; otherwise it
	/// keeps its prefab text.
	/// </summary>
	[SerializeField, DisplayName("自身のフレンドID")]private CMNUILabel m_LabelFriendID;
	
	/// <summary>
	/// The friend adapter and the friend-match adapter are both filled from
	/// m_ServerData.friendData, while the request adapter uses requestData.
	/// </summary>
	[SerializeField, DisplayName("FriendAdapter"  )] private ListItemAdapter m_AdapterFriend;		// フレンド一覧
	[SerializeField, DisplayName("RequestAdapter" )] private ListItemAdapter m_AdapterRequest;		// 申請
	[SerializeField, DisplayName("VsMatchAdapter"  )] private ListItemAdapter m_AdapterVsMatch;	// フレンドマッチ
	/// <summary>
	/// OnClickButtonTab toggles the friend and request empty markers, and CreateVsMatchList toggles
	/// the friend-match marker.
	/// </summary>
	[SerializeField, DisplayName("EmptyFriend"    )] private GameObject m_ObjEmptyFriend;
	[SerializeField, DisplayName("EmptyRequest"   )] private GameObject m_ObjEmptyRequest;
	[SerializeField, DisplayName("EmptyVsMatch"   )] private GameObject m_ObjEmptyVsMatch;	// フレンドマッチ

	// 検索
	[BeginGroup("検索")]
	[SerializeField, DisplayName("検索オブジェクト")] private GameObject m_ObjSearchInput;		// 検索
	/// <summary>
	/// The input panel and the result panel swap: a found search shows the result, and sending a
	/// request or closing the result brings the input back.
	/// </summary>
	[SerializeField, DisplayName("検索結果オブジェクト")] private GameObject m_ObjSearchResult;		// 検索結果
	[SerializeField, DisplayName("RequestSearch"  )] private ListItemAdapter m_AdapterSearch;
	/// <summary>
	/// SetData sets the keyboard type and clears this input, and OnClickSeach reads its value as
	/// the friend code.
	/// </summary>
	[SerializeField, DisplayName("入力制御"    )] private UIInput m_Input;		// 入力制御

	/// <summary>
	/// The input label is cleared whenever the Search or VsMatching tab is selected.
	/// </summary>
	[SerializeField, DisplayName("入力ラベル"    ), EndGroup] private UILabel m_LabelInput;		// 入力ラベル

	/// <summary>
	/// This is the shared snapshot that every list builder reads and that every successful friend
	/// response overwrites field by field.
	/// </summary>
	private FriendScene.FriendSeverData m_ServerData;
	private FriendScene.FriendCtrlParam m_CtrlParam;

	/// <summary>
	/// ReceiveLinkPrefab fills this list in arrival order, and the tab numbers are compared
	/// directly with (int)EFriendMode values, so the prefab numbering must match that enum.
	/// </summary>
	private List<TabButton>		m_ListTabButton = new List<TabButton>();
	/// <summary>
	/// This is a one-element array holding the row a pending dialog or approval refers to; the
	/// confirmation handlers and the approval-failure dialog read index 0.
	/// </summary>
	private Cosmicball.FriendData[] m_SelectFriendData;

	// ダイアログ
	private AppDialog m_DialogYesNo;
	/// <summary>
	/// Each dialog is created on first use and then reused. The yes/no dialog serves delete
	/// confirmation and the friend-limit error, and the close dialog serves every result and error
	/// message. Each open resets the caption, message and buttons.
	/// </summary>
	private AppDialog m_DialogClose;
	private AppDialog m_DialogDenial;
	private AppDialog m_DialogCheer;				// 労い確認ダイアログ

	// ボタンオブジェクト
	private GameObject m_ObjAllDenialButton;
	/// <summary>
	/// These button objects come from ReceiveLinkPrefab; OnClickButtonTab hides both bulk buttons
	/// and then shows the one the tab needs.
	/// </summary>
	private GameObject m_ObjAllCheerButton;
	private GameObject m_ObjBackButton;

	private FriendClubInfo	m_FriendClub;
	/// <summary>
	/// Each of these callbacks is assigned from outside, can only be read inside this class, and is
	/// null-checked before it is invoked.
	/// </summary>
	public System.Action ClickBattleLog { private get; set; }
	
	/// <summary>
	/// Invoked by OnClickVsFriend after the chosen opponent has been stored in m_VsFriendData.
	/// </summary>
	public System.Action<Cosmicball.FriendData> ClickVsFriend { private get; set; }
	/// <summary>
	/// Receives the entry response when a friend-match entry succeeds without a helper change.
	/// </summary>
	public System.Action<ResponseData_ColosseumEntryFriendMatch> ToFriendMatch { private get; set; }
	ResponseData_ColosseumEntryFriendMatch m_ResponceData;
	/// <summary>フレンド詳細要求</summary>
	public System.Action<Cosmicball.UnitData> ClickFriendUnitDetail { private get; set; }

    /// <summary>
    /// Created from a link prefab the first time a helper change has to be confirmed, and reused
    /// after that.
    /// </summary>
    CaptainConfirmDialog m_HelperChange;
    /// <summary>
    /// Called when the helper-change dialog returns any result other than 1.
    /// </summary>
    public System.Action HelperChangeClose { private get; set; }

	/// <summary>IFXでボタンの入れ替え</summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// The branch is chosen by GameObject name: known names are relabelled and some are stored;
		// any other object that carries a TabButton becomes a tab.
		if(param.gmo.name == "AllDenialButton")
		{
			m_ObjAllDenialButton = param.gmo;
			CmnButton button = m_ObjAllDenialButton.GetComponentInChildren<CmnButton>();
			// The label comes from the text table by category and ID.
			button.SetText(ElveVia.TextData.GetText("FriendList", 700303));

			// The click sound is swapped only when the button has a sound component and the sound
			// entry is found; otherwise the prefab sound stays.
			UIPlaySoundExtension playSound = param.gmo.GetComponentInChildren<UIPlaySoundExtension>();
			if(playSound != null)
			{
				ElveVia.SoundData sound = SoundSetting.SearchData( "se_008_cancel", ElveVia.SoundType.SE );
				if(sound != null)
				{
					playSound.audioName = sound.name;
				}
			}
		}
		else if(param.gmo.name == "AllCheerButton")
		{
			m_ObjAllCheerButton = param.gmo;
			CmnButton button = m_ObjAllCheerButton.GetComponentInChildren<CmnButton>();
			button.SetText(ElveVia.TextData.GetText("FriendList", 700203));

			UIPlaySoundExtension playSound = param.gmo.GetComponentInChildren<UIPlaySoundExtension>();
			if(playSound != null)
			{
				ElveVia.SoundData sound = SoundSetting.SearchData( "se_006_ok_light", ElveVia.SoundType.SE );
				if(sound != null)
				{
					playSound.audioName = sound.name;
				}
			}
		}
		else if(param.gmo.name == "BackButton")
		{
			// The back button is stored as well as relabelled.
			m_ObjBackButton = param.gmo;
			CMNUILabel label = m_ObjBackButton.GetComponentInChildren<CMNUILabel>();
			label.SafeText(ElveVia.TextData.GetText("System", 10132));
		}
		else if(param.gmo.name == "ButtonSearch")
		{
			// Passing true includes inactive labels, so every label under the search button gets
			// the same text whether it is shown or not.
			CMNUILabel[] labels = param.gmo.GetComponentsInChildren<CMNUILabel>(true);
			foreach(CMNUILabel label in labels)
			{
				label.SafeText(ElveVia.TextData.GetText("FriendList", 700401));
			}
		}
		else if(param.gmo.name == "BattleLogBtn")
		{
			CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
			label.SafeText(ElveVia.TextData.GetText("Colosseum", 40405));
		}
		else
		{
			// Objects that match no name and have no TabButton are ignored.
			TabButton tab = param.gmo.GetComponent<TabButton>();
			if( tab != null )
			{
				// The tab keeps param.number as its number, and clicking it calls OnClickButtonTab
				// with that number.
				tab.SetData( param.number, OnClickButtonTab, true );

				// Numbers outside 1 to 4 leave the title as an empty string.
				string text = string.Empty;
				switch( param.number )
				{
				case 1: text = ElveVia.TextData.GetText( "FriendList", 700000 ); break;
				case 2: text = ElveVia.TextData.GetText( "FriendList", 700001 ); break;
				case 3: text = ElveVia.TextData.GetText( "FriendList", 700002 ); break;
				case 4: text = ElveVia.TextData.GetText( "FriendList", 700003 ); break;
				}
				tab.SetTitle( text, text );
				m_ListTabButton.Add( tab );
			}
		}
	}
	
	/// <summary>フレンドMの情報設定</summary>
	public void SetData( FriendScene.FriendSeverData _sever, FriendScene.FriendCtrlParam _param, AppDefine.EFriendMode mode = AppDefine.EFriendMode.None)
	{
		// Sets the window caption; the second text is empty.
		SettingWidget(ElveVia.TextData.GetText("Caption", 400600), string.Empty);

		m_ServerData = _sever;
		m_CtrlParam = _param;

		// An explicit mode overrides the stored one. With None, the previous m_SelectedMode is
		// kept, so reopening after the Request tab stays on Request, and only a mode that is still
		// None falls back to Friend.
		if(mode != AppDefine.EFriendMode.None)
		{
			m_SelectedMode = mode;
		}
		
		if (m_SelectedMode == AppDefine.EFriendMode.None)
		{
			m_SelectedMode = AppDefine.EFriendMode.Friend;
		}
		
		// 「フレンド数」文字列設定
		m_LabelFriendNum.SafeText(CMNUtil.StrFormat(ElveVia.TextData.GetText("FriendList", 700100), m_ServerData.friendNum.ToString(), m_ServerData.friendMaxNum.ToString()));
		
		// フレンドリストを作成する
		CreateFriendList(true);
		// 申請リストを作成する
		CreateRequestList(true);
		// フレンドマッチリストを作成する
		CreateVsMatchList(true);
		
		// While the search input is visible, any old search result panel is hidden.
		if(m_ObjSearchInput.activeSelf)
		{
			m_ObjSearchResult.SafeActive(false);
		}
		
		if(m_Input != null)
		{
			// The input is reset to empty text and empty placeholder text on every SetData.
			m_Input.keyboardType = UIInput.KeyboardType.NamePhonePad;
			m_Input.value = string.Empty;
			m_Input.defaultText = string.Empty;
		}

		// The tab numbered 4 is shown only when friendMatchFlag is set, and the loop stops at the
		// first tab with that number.
		foreach(TabButton tab in m_ListTabButton)
		{
			if(tab.number == 4)
			{
				if(m_ServerData.friendMatchFlag)
				{
					tab.gameObject.SafeActive(true);
				}
				else
				{
					tab.gameObject.SafeActive(false);
				}
				break;
			}
		}

		if(!string.IsNullOrEmpty(m_ServerData.friendID))
		{
			m_LabelFriendID.SafeText(CMNUtil.StrFormat(ElveVia.TextData.GetText("FriendList", 700402), m_ServerData.friendID));
		}

		// 開く位置と選択ボタン・ラベルの設定
		foreach(TabButton tab in m_ListTabButton)
		{
			// The selected state is set only on the tab whose number equals the chosen mode.
			tab.value = ( tab.number == (int)m_SelectedMode );
		}

		
		// Panels, highlight, notice and bulk buttons all follow from this call, which also stores
		// the mode again.
		OnClickButtonTab((int)m_SelectedMode);
	}
	
	
	
	
	/// <summary>
	/// Used after server responses. It activates all four panels, rebuilds the lists, and then
	/// OnClickButtonTab hides every panel except the one for _mode.
	/// </summary>
	private void SetData(AppDefine.EFriendMode _mode)
	{
		// 「フレンド数」文字列設定
		m_LabelFriendNum.SafeText(CMNUtil.StrFormat(ElveVia.TextData.GetText("FriendList", 700100), m_ServerData.friendNum.ToString(), m_ServerData.friendMaxNum.ToString()));
		
		m_ObjFriend.SafeActive(true);
		m_ObjRequest.SafeActive(true);
		m_ObjSearch.SafeActive(true);
		m_ObjVsMatch.SafeActive(true);

		// フレンドリストを作成する
		CreateFriendList(true);
		// 申請リストを作成する
		CreateRequestList(true);
		// フレンドマッチリストを作成する
		CreateVsMatchList(true);

		
		// 開く位置と選択ボタン・ラベルの設定
		foreach(TabButton tab in m_ListTabButton)
		{
			// The highlight is applied here and again inside OnClickButtonTab with the same
			// values.
			tab.OnOffActiveChange( (tab.number == (int)_mode), false );
		}

		OnClickButtonTab((int)_mode);

		// 現在のモードを更新する
		m_SelectedMode = _mode;
	}
	
	// フレンドリストを作成する
	private void CreateFriendList(bool clear = false)
	{
		// With no adapter assigned, the whole build is skipped, including the clear.
		if(m_AdapterFriend != null)
		{
			if(clear)
			{
				m_AdapterFriend.Clear();
			}

			// A null array counts as zero rows. With zero rows nothing is created, and the empty
			// marker is handled by OnClickButtonTab.
			int num = (m_ServerData.friendData != null) ? m_ServerData.friendData.Length : 0;
			if(0 < num)
			{
				// Elements are filled in place without construction, which works only because the
				// language requires Data to be a value type for this to succeed; a reference type
				// would leave each element null.
				FriendListItem.Data[] data = new FriendListItem.Data[num];
				for(int ii = 0; ii < num; ii++)
				{
					data[ii].friendData = m_ServerData.friendData[ii];
					data[ii].friendMode = AppDefine.EFriendMode.Friend;
					
					// For a friend row, a tap opens unit detail, Yes asks to cheer, and No asks to
					// delete.
					data[ii].onClickItem = OnClickListItem;
					// データ更新用
					data[ii].onClickYes = OnClickCheer;
					data[ii].onClickNo  = OnClickDelete;
				}
				
				// The second argument is passed as null for every list in this class.
				m_AdapterFriend.Create(data, null);
			}
		}
	}
	
	// 申請リストを作成する
	private void CreateRequestList(bool clear = false)
	{
		if(m_AdapterRequest != null)
		{
			if(clear)
			{
				m_AdapterRequest.Clear();
			}
			
			// A null request array counts as zero rows, and nothing is created for it.
			int num = (m_ServerData.requestData != null) ? m_ServerData.requestData.Length : 0;
			if(0 < num)
			{
				FriendListItem.Data[] data = new FriendListItem.Data[num];
				for(int ii = 0; ii < num; ii++)
				{
					data[ii].friendData = m_ServerData.requestData[ii];
					data[ii].friendMode = AppDefine.EFriendMode.Request;

					data[ii].onClickItem = OnClickListItem;
					// データ更新用
					data[ii].onClickYes = OnClickApproval;
					data[ii].onClickNo  = OnClickDenial;
				}
				
				m_AdapterRequest.Create(data, null);
			}
		}
	}
	
	// フレンドマッチリストを作成する
	private void CreateVsMatchList(bool clear = false)
	{
		if(m_AdapterVsMatch == null)
		{
			return;
		}

		if(clear)
		{
			m_AdapterVsMatch.Clear();
		}

		// The friend-match list reuses friendData, so its rows are the same friends as the friend
		// tab.
		int num = (m_ServerData.friendData != null) ? m_ServerData.friendData.Length : 0;
		// Here the list itself toggles its empty marker: with zero friends the marker is shown and
		// no rows are built.
		if(num <= 0)
		{
			m_ObjEmptyVsMatch.SafeActive(true);
			return;
		}

		m_ObjEmptyVsMatch.SafeActive(false);
		FriendListItem.Data[] data = new FriendListItem.Data[num];
		for(int ii = 0; ii < num; ii++)
		{
			data[ii].friendData = m_ServerData.friendData[ii];
			// Only the Yes action is wired, and it selects the friend as the opponent.
			data[ii].onClickYes = OnClickVsFriend;
			data[ii].friendMode = AppDefine.EFriendMode.VsMatching;
		}

		m_AdapterVsMatch.Create(data, null);
	}
	
	// 検索リストを作成する
	private void CreateSearchList(Cosmicball.FriendData _data, Cosmicball.SkillData[] _skillArray, bool _clear = false)
    {
		// The skill array from the search response is turned into a dictionary and applied to the
		// found player's captain before the row is built.
		Dictionary<Cosmicball.SkillDataKey, Cosmicball.SkillData>	dicSkill = new Dictionary<Cosmicball.SkillDataKey, Cosmicball.SkillData>();
		Cosmicball.TeamUnitCollectionConverter.ConvertSkillData(ref dicSkill, _skillArray);
		if(_data.captain_unit != null)
		{
			Cosmicball.TeamUnitCollectionConverter.SetSkillToUnit(_data.captain_unit, dicSkill);
			// The friend flag is copied from the player's is_friend value, so a found player who
			// is already a friend shows as a friend unit.
			_data.captain_unit.is_friend_unit = _data.is_friend;
			_data.captain_unit.is_buff_unit = _data.support_has_been;
		}

        if (m_AdapterSearch != null)
        {
			if (_clear)
			{
				m_AdapterSearch.Clear();
			}
			
			if(_data != null)
			{
				// A search always shows a single row, and its Yes sends a friend request.
				FriendListItem.Data[] data = new FriendListItem.Data[1];
				data[0].friendData = _data;
				data[0].friendMode = AppDefine.EFriendMode.Search;
				
				data[0].onClickItem = OnClickListItem;
				// データ更新用
				data[0].onClickYes = OnClickRequest;
				
				m_AdapterSearch.Create(data, null);
			}
		}
	}
	
	/// <summary>[フレンドマッチボード]パーティ変更後の決定</summary>
	public void DecideTeam( Cosmicball.TeamData team )
	{
		// 未編成の場合はダイアログを出す
		if( team.IsBlankSlot )
		{
			OpenShortOfMemberDialog();
			return;
		}

		// 選択パーティを保存
		m_SelectTeam = team.team_id;

		// 確認ダイアログを開く
		OpenDialogConfirm();
	}
	
	/// <summary>戦績</summary>
	public void OnClickButtonBattleLog()
	{
		// Does nothing when no handler is assigned.
		if( ClickBattleLog != null )
		{
			ClickBattleLog();
		}
	}
	
	/// <summary>モード切り替え</summary>
	public void OnClickButtonTab(int _number)
	{
		// パネル開閉
		m_ObjFriend.SafeActive(_number == (int)AppDefine.EFriendMode.Friend);
		m_ObjRequest.SafeActive(_number == (int)AppDefine.EFriendMode.Request);
		m_ObjSearch.SafeActive(_number == (int)AppDefine.EFriendMode.Search);
		m_ObjVsMatch.SafeActive(_number == (int)AppDefine.EFriendMode.VsMatching);
		
		// 色
		foreach(TabButton tab in m_ListTabButton)
		{
			// Only the tab with the matching number is highlighted.
			tab.OnOffActiveChange( (tab.number == _number), false );
		}
		

		// Every switch starts from the same defaults, with the notice shown and both bulk buttons
		// hidden, and each case then shows what it needs.
		m_LabelNotice.gameObject.SafeActive(true);
		m_ObjAllDenialButton.SafeActive(false);
		m_ObjAllCheerButton.SafeActive(false);
		// モードによって拡張項目
		switch(_number)
		{
		case (int)AppDefine.EFriendMode.Friend:
			// On the Friend tab, cheer-all is enabled if at least one friend has supprot_possible
			// set. For example, three friends with one flagged enables it, and none flagged
			// disables it.
			m_LabelNotice.SafeText(ElveVia.TextData.GetText("FriendList", 700204));
			m_ObjAllCheerButton.SafeActive(true);
			CmnButton cheer = m_ObjAllCheerButton.GetComponentInChildren<CmnButton>();
			// If friendData is null or the button has no CmnButton, the enabled state and the
			// empty marker are left as they were.
			if(cheer != null && m_ServerData.friendData != null)
			{
				if(0 < m_ServerData.friendData.Length)
				{
					bool find = false;
					foreach(var friend in m_ServerData.friendData)
					{
						if(friend.supprot_possible)
						{
							find = true;
							break;
						}
					}
					if(find)
					{
						cheer.Enable();
					}
					else
					{
						cheer.Disable();
					}
					
					m_ObjEmptyFriend.SafeActive(false);
				}
				else
				{
					// An empty friend array disables cheer-all and shows the empty marker.
					cheer.Disable();
					m_ObjEmptyFriend.SafeActive(true);
				}
			}
			break;

		case (int)AppDefine.EFriendMode.Request:
			m_LabelNotice.SafeText(ElveVia.TextData.GetText("FriendList", 700304));
			m_ObjAllDenialButton.SafeActive(true);
			CmnButton decline = m_ObjAllDenialButton.GetComponentInChildren<CmnButton>();
			if(decline != null )
			{
				// Deny-all is enabled when at least one request exists; a null or empty array
				// disables it and shows the empty marker.
				int num = ( m_ServerData.requestData != null ) ? m_ServerData.requestData.Length : 0;
				if( 0 < num )
				{
					decline.Enable();
					m_ObjEmptyRequest.SafeActive(false);

				}
				else
				{
					decline.Disable();
					m_ObjEmptyRequest.SafeActive(true);
				}
			}
			break;
			
		case (int)AppDefine.EFriendMode.Search:
			// ラベルを非表示にする
			m_LabelNotice.gameObject.SafeActive(false);

			// 入力ラベルをリセット
			m_LabelInput.SafeText(string.Empty);
			break;
		case (int)AppDefine.EFriendMode.VsMatching:
			m_LabelNotice.SafeText(ElveVia.TextData.GetText("FriendList", 700206));
			m_LabelInput.SafeText(string.Empty);
			break;
		}
		
		// Any number is stored as the mode, even one that matches no case.
		m_SelectedMode = (AppDefine.EFriendMode)_number;
	}
	
	/// <summary>フレンドリストタップ</summary>
	public void OnClickListItem(Cosmicball.UnitData _data)
	{
		// フレンドの詳細情報要求
		if(ClickFriendUnitDetail != null)
		{
			// The tapped row's unit data is passed on unchanged.
			ClickFriendUnitDetail(_data);
		}
	}
	
	/// <summary>全労い</summary>
	public void OnClickAllCheer()
	{
		// Every friend's id is collected whatever their supprot_possible flag, and the request is
		// sent without a confirmation dialog; a null friend array sends an empty id array.
		List<int> ids = new List<int>();
		if(m_ServerData.friendData != null)
		{
			for(int ii = 0; ii < m_ServerData.friendData.Length; ii++)
			{
				ids.Add(m_ServerData.friendData[ii].friend_user_id);
			}
		}
		
		RequestCheer(ids.ToArray());
	}
	
	/// <summary>労い</summary>
	public void OnClickCheer(Cosmicball.FriendData _data)
	{
		// A null row is ignored, and no dialog opens.
		if(_data != null)
		{
			m_SelectFriendData = new Cosmicball.FriendData[1];
			m_SelectFriendData[0] = _data;

			OpenDialogCheerConfirmation(_data);
		}
	}
	
	/// <summary>労い確認</summary>
	private void OnClickCheerConfirmation(int result)
	{
		// Only YES sends the cheer, for the single stored friend; NO and any other result do
		// nothing.
		if(result == AppDialog.YES)
		{
			if(m_SelectFriendData != null && m_SelectFriendData[0] != null)
			{
				int[] ids = { m_SelectFriendData[0].friend_user_id };
				RequestCheer(ids);
			}
		}
		else if(result == AppDialog.NO)
		{
		}
	}


	/// <summary>フレンド削除</summary>
	public void OnClickDelete(Cosmicball.FriendData _data)
	{
		// The row is stored as given, with no null check before the dialog reads its club name.
		m_SelectFriendData = new Cosmicball.FriendData[1];
		m_SelectFriendData[0] = _data;
		
		OpenDialogDeleteConfirmation(_data);
	}
	
	/// <summary>フレンド削除確認</summary>
	private void OnClickDeleteConfirmation(int result)
	{
		// YES deletes the stored friend by friend_user_id; every other result does nothing.
		if(result == AppDialog.YES)
		{
			if(m_SelectFriendData != null && m_SelectFriendData[0] != null)
			{
				RequestDelete(m_SelectFriendData[0].friend_user_id);
			}
		}
		else if(result == AppDialog.NO)
		{
		}
	}
	
	/// <summary>全拒否</summary>
	public void OnClickAllDenial()
	{
		// The ids are collected when the dialog is answered, not when the button is pressed.
		OpenDialogAllDenialConfirmation();
	}
	
	/// <summary>フレンド間拒否確認</summary>
	private void OnClickAllDenialConfirmation(int result)
	{
		if(result == AppDialog.YES)
		{
			// Every current request id is gathered on YES, and a null request array sends an empty
			// id array.
			List<int> ids = new List<int>();
			if(m_ServerData.requestData != null)
			{
				for(int ii = 0; ii < m_ServerData.requestData.Length; ii++)
				{
					ids.Add(m_ServerData.requestData[ii].friend_user_id);
				}
			}
			
			RequestDenial(ids.ToArray());
		}
		else if(result == AppDialog.NO)
		{
		}
	}

	/// <summary>拒否</summary>
	public void OnClickDenial(Cosmicball.FriendData _data)
	{
		// The stored row becomes the target of OnClickDenialConfirmation.
		m_SelectFriendData = new Cosmicball.FriendData[1];
		m_SelectFriendData[0] = _data;
		
		OpenDialogDenialConfirmation(_data);
	}
	
	/// <summary>フレンド間拒否確認</summary>
	private void OnClickDenialConfirmation(int result)
	{
		if(result == AppDialog.YES)
		{
			if(m_SelectFriendData != null)
			{
				// A single-element id array is sent, the same request form as deny-all.
				int[] ids = { m_SelectFriendData[0].friend_user_id };
				RequestDenial(ids);
			}
		}
		else if(result == AppDialog.NO)
		{
		}
	}
	
	/// <summary>承認</summary>
	public void OnClickApproval(Cosmicball.FriendData _data)
	{
		// The stored row lets OpenDialogApprovalFailure show the club name if the server does not
		// return the new friend.
		if(_data != null)
		{
			m_SelectFriendData = new Cosmicball.FriendData[1];
			m_SelectFriendData[0] = _data;

			// 直接承認を行う
			RequestApproval(_data.friend_user_id);
		}
	}

	/// <summary>検索</summary>
	public void OnClickSeach()
	{
		// 検索文章なし
		if( string.IsNullOrEmpty(m_Input.value))
		{
			// Empty input shows the same dialog as a search that finds no one, and no request is
			// sent.
			OpenDialogSearchError();
			return;
		}

		RequestSearch(m_Input.value);
	}
	
	/// <summary>リクエスト</summary>
	public void OnClickRequest(Cosmicball.FriendData _data)
	{
		// 上限チェック
		if(m_ServerData.friendNum >= m_ServerData.friendMaxNum)
		{
			// A full friend list blocks the request; for example, 50 of 50 (or more) opens the
			// limit dialog and sends nothing.
			OpenDialogFriendNumError();
			return;
		}
		
		RequestRequest(_data.friend_user_id);
	}

	/// <summary>リザルト表示終了</summary>
	public void OnClickResultClose()
	{
		// The wait runs as a coroutine so it can poll the result animations frame by frame.
		StartCoroutine(WaitResultClose()); 
	}
	
	/// <summary>リザルト表示終了</summary>
	private IEnumerator WaitResultClose()
	{
		// Input stays locked until every PlayAnimationTrigger under the result panel has stopped;
		// only then are the panels swapped back.
		ElveVia.SceneBase scene = ElveVia.SceneBase.Instance;
		scene.LockInput();

		// In Unity GetComponentsInChildren returns an empty array, not null, so with no triggers
		// the loop exits on its first pass.
		PlayAnimationTrigger[] trigger = m_ObjSearchResult.GetComponentsInChildren<PlayAnimationTrigger>();
		if(trigger != null)
		{
			while(true)
			{
				bool finish = true;
				foreach(PlayAnimationTrigger t in trigger)
				{
					if(t.IsPlaying())
					{
						finish = false;
						break;
					}
				}
				
				if(finish)
				{
					break;
				}
				
				// Waits one frame before checking the animations again.
				yield return null;
			}
		}
		
		scene.UnLockInput();
		
		m_ObjSearchInput.SafeActive(true);
		m_ObjSearchResult.SafeActive(false);
	}
	
	/// <summary>フレンド選択</summary>
	private void OnClickVsFriend( Cosmicball.FriendData data)
	{
		// The opponent is stored before the callback so that DecideTeam, OpenDialogConfirm and
		// RequestEntryFriendMatch can read it later.
		m_VsFriendData = data;
		if( ClickVsFriend != null )
		{
			ClickVsFriend( data );
		}
	}
	
	
	/// <summary>労い確認のダイアログ表示</summary>
	private void OpenDialogAllCheerConfirmation(Cosmicball.FriendData _data)
	{
		if(m_DialogYesNo == null)
		{
			// オブジェクト生成
			GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogYesNo = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogYesNo", (parent != null) ? parent.transform : null);
		}
		
		if(m_DialogYesNo != null)
		{
			string caption = ElveVia.TextData.GetText("FriendList", 700230);
			string message = CMNUtil.StrFormat(ElveVia.TextData.GetText("FriendList", 700231), _data.club_name);
			string yes = ElveVia.TextData.GetText("System", 10101);
			string no = ElveVia.TextData.GetText("System", 10102);
			
			m_DialogYesNo.Open();
			m_DialogYesNo.SetData(caption, message, null);
			m_DialogYesNo.SetButtonText(yes, no);
			m_DialogYesNo.ButtonFunction = OnClickCheerConfirmation;
		}
	}

	/// <summary>労い確認のダイアログ表示</summary>
	private void OpenDialogCheerConfirmation(Cosmicball.FriendData _data)
	{
		// The cheer dialog has its own cached instance, and it is placed under Panel2D when that
		// exists or left without a parent otherwise.
		if(m_DialogCheer == null)
		{
			// オブジェクト生成
			GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogCheer = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "Dialog", (parent != null) ? parent.transform : null);
		}
		
		if(m_DialogCheer != null)
		{
			string caption = ElveVia.TextData.GetText("FriendList", 700230);
			string message = CMNUtil.StrFormat(ElveVia.TextData.GetText("FriendList", 700231), _data.club_name);
			string yes = ElveVia.TextData.GetText("System", 10101);
			string no = ElveVia.TextData.GetText("System", 10102);

			m_DialogCheer.SetData(caption, message, null);
			m_DialogCheer.SetButtonText(yes, no);
			m_DialogCheer.ButtonFunction = OnClickCheerConfirmation;
			// The button sound is overridden for this dialog, and Open is called only after the
			// content and handler are set.
			m_DialogCheer.SetButtonSE("se_005_moneyget");
			m_DialogCheer.Open();
		}
	}

	/// <summary>スタミナ完了ダイアログ</summary>
	private void OpenDialogCheerResult(Cosmicball.StaminaData _beforeStamina)
	{
		if(m_DialogClose == null)
		{
			// オブジェクト生成
			GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogClose = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogClose", (parent != null) ? parent.transform : null);
		}
		
		if(m_DialogClose != null)
		{
			string caption = ElveVia.TextData.GetText("FriendList", 700240);
			// Both stamina values use the "#,0" format, so 1234 shows as "1,234". The current
			// value comes from RuntimeData, which ResponseCheer updated just before this call.
			string message = CMNUtil.StrFormat(ElveVia.TextData.GetText("FriendList", 700241), _beforeStamina.stamina.ToString("#,0"), Cosmicball.RuntimeData.Stamina.stamina.ToString("#,0"));
			string close   = ElveVia.TextData.GetText("System", 10105);
			
			m_DialogClose.SetData(caption, message, null);
			// Only a close button is labelled; the second text is null.
			m_DialogClose.SetButtonText(close, null);
			m_DialogClose.Open();
		}
	}

	/// <summary>フレンド削除確認のダイアログ表示</summary>
	private void OpenDialogDeleteConfirmation(Cosmicball.FriendData _data)
	{
		// This yes/no dialog is shared with the friend-limit error, so ButtonFunction is
		// reassigned on each open and the latest assignment decides the handler.
		if(m_DialogYesNo == null)
		{
			// オブジェクト生成
			GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogYesNo = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogYesNo", (parent != null) ? parent.transform : null);
		}
		
		if(m_DialogYesNo != null)
		{
			string caption = ElveVia.TextData.GetText("FriendList", 700220);
			string message = CMNUtil.StrFormat(ElveVia.TextData.GetText("FriendList", 700221), _data.club_name);
			string yes = ElveVia.TextData.GetText("System", 10101);
			string no = ElveVia.TextData.GetText("System", 10102);
			
			m_DialogYesNo.Open();
			m_DialogYesNo.SetData(caption, message, null);
			m_DialogYesNo.SetButtonText(yes, no);
			m_DialogYesNo.ButtonFunction = OnClickDeleteConfirmation;
			m_DialogYesNo.SetButtonSE("se_006_ok_light");
		}
	}
	
	/// <summary>フレンド承認成功のダイアログ表示</summary>
	private void OpenDialogApprovalSuccess(Cosmicball.FriendData _data)
	{
		if(m_DialogClose == null)
		{
			// オブジェクト生成
			GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogClose = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogClose", (parent != null) ? parent.transform : null);
		}
		
		if(m_DialogClose != null)
		{
			string caption = ElveVia.TextData.GetText("FriendList", 700310);
			string message = CMNUtil.StrFormat(ElveVia.TextData.GetText("FriendList", 700311), _data.club_name);
			string close   = ElveVia.TextData.GetText("System", 10105);
			
			m_DialogClose.SetData(caption, message, null);
			m_DialogClose.SetButtonText(close, null);
			m_DialogClose.Open();
		}
	}
	
	/// <summary>フレンド承認失敗のダイアログ表示</summary>
	private void OpenDialogApprovalFailure()
	{
		if(m_DialogClose == null)
		{
			// オブジェクト生成
			GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogClose = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogClose", (parent != null) ? parent.transform : null);
		}
		
		if(m_DialogClose != null)
		{
			// The club name is empty when no row was stored.
			string clubName = string.Empty;
			if(m_SelectFriendData != null && m_SelectFriendData[0] != null)
			{
				clubName = m_SelectFriendData[0].club_name;
			}
			
			string caption = ElveVia.TextData.GetText("FriendList", 700320);
			string message = CMNUtil.StrFormat(ElveVia.TextData.GetText("FriendList", 700321), clubName);
			string close   = ElveVia.TextData.GetText("System", 10105);
			
			m_DialogClose.SetData(caption, message, null);
			m_DialogClose.SetButtonText(close, null);
			m_DialogClose.Open();
		}
	}

	/// <summary>フレンド間拒否確認のダイアログ表示</summary>
	private void OpenDialogDenialConfirmation(Cosmicball.FriendData _data)
	{
		// The denial dialog is shared by single and all denial, and the handler assigned on each
		// open decides which ids are sent.
		if(m_DialogDenial == null)
		{
			// オブジェクト生成
			GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogDenial = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogDenial", (parent != null) ? parent.transform : null);
		}
		
		if(m_DialogDenial != null)
		{
			string caption = ElveVia.TextData.GetText("FriendList", 700330);
			string message = CMNUtil.StrFormat(ElveVia.TextData.GetText("FriendList", 700331), _data.club_name);
			string yes = ElveVia.TextData.GetText("System", 10101);
			string no = ElveVia.TextData.GetText("System", 10102);
			
			m_DialogDenial.SetData(caption, message, null);
			m_DialogDenial.SetButtonText(yes, no);
			m_DialogDenial.ButtonFunction = OnClickDenialConfirmation;
			m_DialogDenial.SetButtonSE("se_006_ok_light");
			m_DialogDenial.Open();
		}
	}
	
	/// <summary>フレンド間拒否確認のダイアログ表示</summary>
	private void OpenDialogAllDenialConfirmation()
	{
		if(m_DialogDenial == null)
		{
			// オブジェクト生成
			GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogDenial = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogDenial", (parent != null) ? parent.transform : null);
		}
		
		if(m_DialogDenial != null)
		{
			// The all-denial message names no club, so it is used as-is without formatting.
			string caption = ElveVia.TextData.GetText("FriendList", 700340);
			string message = ElveVia.TextData.GetText("FriendList", 700341);
			string yes = ElveVia.TextData.GetText("System", 10101);
			string no = ElveVia.TextData.GetText("System", 10102);
			
			m_DialogDenial.SetData(caption, message, null);
			m_DialogDenial.SetButtonText(yes, no);
			m_DialogDenial.ButtonFunction = OnClickAllDenialConfirmation;
			m_DialogDenial.SetButtonSE("se_006_ok_light");
			m_DialogDenial.Open();
		}
	}
	
	/// <summary>フレンド申請成功のダイアログ表示</summary>
	private void OpenDialogRequestSuccess(Cosmicball.FriendData _data)
	{
		if(m_DialogClose == null)
		{
			// オブジェクト生成
			GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogClose = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogClose", (parent != null) ? parent.transform : null);
		}
		
		if(m_DialogClose != null)
		{
			string caption = ElveVia.TextData.GetText("FriendList", 700410);
			// The club name comes from the request response's requestFriendData, not from the
			// search row.
			string message = CMNUtil.StrFormat(ElveVia.TextData.GetText("FriendList", 700411), _data.club_name);
			string close   = ElveVia.TextData.GetText("System", 10105);
			
			m_DialogClose.SetData(caption, message, null);
			m_DialogClose.SetButtonText(close, null);
			m_DialogClose.Open();
		}
	}
	
	/// <summary>フレンド申請失敗のダイアログ表示</summary>
	private void OpenDialogRequestFailure()
	{
		if(m_DialogClose == null)
		{
			// オブジェクト生成
			GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogClose = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogClose", (parent != null) ? parent.transform : null);
		}
		
		if(m_DialogClose != null)
		{
			string caption = ElveVia.TextData.GetText("FriendList", 700420);
			string message = ElveVia.TextData.GetText("FriendList", 700421);
			string close   = ElveVia.TextData.GetText("System", 10105);
			
			m_DialogClose.SetData(caption, message, null);
			m_DialogClose.SetButtonText(close, null);
			m_DialogClose.Open();
		}
	}
	
	/// <summary>検索見つからない場合のダイアログ表示</summary>
	private void OpenDialogSearchError()
	{
		// This dialog is shown both for empty input and for a search that returns no player.
		if(m_DialogClose == null)
		{
			// オブジェクト生成
			GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
			m_DialogClose = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogClose", (parent != null) ? parent.transform : null);
		}
		
		if(m_DialogClose != null)
		{
			string caption = ElveVia.TextData.GetText("FriendList", 700430);
			string message = ElveVia.TextData.GetText("FriendList", 700431);
			string close   = ElveVia.TextData.GetText("System", 10105);
			
			m_DialogClose.SetData(caption, message, null);
			m_DialogClose.SetButtonText(close, null);
			m_DialogClose.Open();
		}
	}
	
	/// <summary>フレンド上限エラーのダイアログ表示</summary>
	private void OpenDialogFriendNumError()
	{
		// The message depends on how the cap compares with friendLimitMax. For example, a cap of
		// 50 below a limit of 100 shows text 700441 in the yes/no dialog, while a cap already at
		// the limit shows the System text in the close dialog.
		if(m_ServerData.friendMaxNum < m_ServerData.friendLimitMax)
		{
			if(m_DialogYesNo == null)
			{
				// オブジェクト生成
				GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
				m_DialogYesNo = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogYesNo", (parent != null) ? parent.transform : null);
			}
			
			if(m_DialogYesNo != null)
			{
				string caption = ElveVia.TextData.GetText("FriendList", 700440);
				string message = ElveVia.TextData.GetText("FriendList", 700441);
				string close   = ElveVia.TextData.GetText("System", 10105);
				
				m_DialogYesNo.Open();
				m_DialogYesNo.SetData(caption, message, null);
				m_DialogYesNo.SetButtonText(close, null);
				// Clearing the handler stops a handler from an earlier use, such as delete
				// confirmation, from running when this message is closed.
				m_DialogYesNo.ButtonFunction = null;
			}
		}
		else
		{
			if(m_DialogClose == null)
			{
				// オブジェクト生成
				GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
				m_DialogClose = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogClose", (parent != null) ? parent.transform : null);
			}
			
			if(m_DialogClose != null)
			{
				string caption = ElveVia.TextData.GetText("FriendList", 700440);
				string message = ElveVia.TextData.GetText("System", 11180);
				string close   = ElveVia.TextData.GetText("System", 10105);
				
				m_DialogClose.SetData(caption, message, null);
				m_DialogClose.SetButtonText(close, null);
				m_DialogClose.Open();
			}
		}
	}


	/// <summary>
	/// The dialog is fetched by name through GetDialog instead of a cached field; its message is
	/// left-aligned and a warning sound plays when it opens.
	/// </summary>
	AppDialog OpenShortOfMemberDialog()
	{
		GameObject panel2D = ElveVia.SceneBase.Instance.Panel2D();
		var dialog = AppDialog.GetDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "ShortOfMemberErro", (panel2D != null) ? panel2D.transform : null );
		
		string caption = ElveVia.TextData.GetText( "SingleMode", 90212 );
		string message = ElveVia.TextData.GetText( "SingleMode", 90213 );

		dialog.SetData( caption, message, null );
		dialog.SetAlignmentMessage1(NGUIText.Alignment.Left);
		dialog.Open();

		ElveVia.SEPlayer.PlayOneShot("se_062_warning");

		return dialog;
	}

	void OpenDialogConfirm()
	{
		GameObject panel2D = ElveVia.SceneBase.Instance.Panel2D();
		var dialog = AppDialog.GetDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "FriendMatchConfirm", (panel2D != null) ? panel2D.transform : null );

		string caption = ElveVia.TextData.GetText( "SingleMode", 90210 );
		// The message names the opponent stored in m_VsFriendData.
		string message = CMNUtil.StrFormat( ElveVia.TextData.GetText("Colosseum", 42000 ), m_VsFriendData.club_name );

		dialog.SetData( caption, message, null );
		// Only YES starts the entry request; any other result just closes the dialog.
		dialog.ButtonFunction = (int result) => {
			if(result == AppDialog.YES)
			{
				RequestEntryFriendMatch();
			}
		};
		dialog.Open();
	}

	/// <summary>
	/// Shows the helper before and after the change. A half-transparent black background is created
	/// on every open.
	/// </summary>
	private void OpenDialogHelperChange(Cosmicball.UnitData _beforeUnit, Cosmicball.UnitData _afterUnit)
	{
		if(m_HelperChange == null)
		{
			AppScene scene = ElveVia.SceneBase.Instance as AppScene;
			GameObject obj = scene.CreateLinkPrefab("[Dialog]FriendUnitChangeConfirm");
			m_HelperChange = obj.GetComponent<CaptainConfirmDialog>();
		}
		
		if(m_HelperChange != null)
		{
			m_HelperChange.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f));
			m_HelperChange.Open();
			m_HelperChange.ButtonFunction = OnClickDialogButtonHelper;
			m_HelperChange.SetData(_beforeUnit, _afterUnit, true);
        }
    }

	/// <summary>
	/// ヘルパー変更後の選択ボタン決定時に呼び出し
	/// </summary>
	/// <param name="result"></param>
	private void OnClickDialogButtonHelper(int result)
	{
		// A result of 1 sends the entry again, now using the HelperUnitId that
		// ResponseEntryFriendMatch replaced before opening this dialog.
		if(result == 1)
		{
			RequestEntryFriendMatch();
		}
		else
		{
			// Any other result returns control through HelperChangeClose.
			if(HelperChangeClose != null)
			{
				HelperChangeClose();
			}
		}
	}
	
	
	/// <summary>スキル設定</summary>
	private void SetUnitSkill(FriendScene.FriendSeverData _server, Cosmicball.SkillData[] _skillArray)
	{
		// With no skill array the captains are left untouched, including their friend and buff
		// flags.
		if(_skillArray == null)
		{
			return;
		}
		
		Dictionary<Cosmicball.SkillDataKey, Cosmicball.SkillData>	dicSkill = new Dictionary<Cosmicball.SkillDataKey, Cosmicball.SkillData>();
		Cosmicball.TeamUnitCollectionConverter.ConvertSkillData(ref dicSkill, _skillArray);
		// The skills are applied to the captains stored in m_ServerData, and rows without a
		// captain are skipped.
		if(m_ServerData.friendData != null)
		{
			for(int ii = 0; ii < m_ServerData.friendData.Length; ii++)
			{
				if(m_ServerData.friendData[ii].captain_unit == null)
				{
					continue;
				}
				Cosmicball.TeamUnitCollectionConverter.SetSkillToUnit(m_ServerData.friendData[ii].captain_unit, dicSkill);
				// Friend captains are marked as friend units, and is_buff_unit mirrors
				// support_has_been.
				m_ServerData.friendData[ii].captain_unit.is_friend_unit = true;
				m_ServerData.friendData[ii].captain_unit.is_buff_unit = m_ServerData.friendData[ii].support_has_been;
			}
		}
		
		if(m_ServerData.requestData != null)
		{
			for(int ii = 0; ii < m_ServerData.requestData.Length; ii++)
			{
				if(m_ServerData.requestData[ii].captain_unit == null)
				{
					continue;
				}
				Cosmicball.TeamUnitCollectionConverter.SetSkillToUnit(m_ServerData.requestData[ii].captain_unit, dicSkill);
				// Request captains are marked as not friend units.
				m_ServerData.requestData[ii].captain_unit.is_friend_unit = false;
				m_ServerData.requestData[ii].captain_unit.is_buff_unit = m_ServerData.requestData[ii].support_has_been;
			}
		}
	}
	
	
	// =========================================================
	// request/response

	public void RequestCheer(int[] _userIds)
	{
		// Input stays locked until ResponseCheer runs; the response handlers unlock input before
		// checking for success, so a failure only unlocks.
		ElveVia.SceneBase.Instance.LockInput();
		
		RequestData_FriendCheer sendData = new RequestData_FriendCheer();
		sendData.user_ids = _userIds;

		HttpRequestManager.Request(HttpRequestDefine.FRIEND_CHEER, sendData, this.ResponseCheer);
	}
	
	private void ResponseCheer(HttpMsgPackRequest response)
	{
		ElveVia.SceneBase.Instance.UnLockInput();
		
		if(response.isSuccess)
		{
			CMNDebug.Log("成功 friend/Cheer");
			ResponseData_FriendCheer responseData = response.GetResponseData<ResponseData_FriendCheer>();
		
			// データを反映
			Cosmicball.RuntimeData.GameMoney		= responseData.userData.game_money;
			Cosmicball.RuntimeData.RealMoney		= responseData.vmoney_data.vmoney_total;
			Cosmicball.RuntimeData.ExchangeMoney = responseData.userData.exchange_money;
			Cosmicball.RuntimeData.Stamina		= responseData.userData.stamina_data;
			Cosmicball.RuntimeData.Level			= responseData.userData.level_data;
			Cosmicball.RuntimeData.UserName		= responseData.userData.name;

			// フレンド一覧情報更新
			m_ServerData.friendData = responseData.friendData;
			m_ServerData.requestData = responseData.requestData;
			m_ServerData.friendNum = responseData.friendNum;
			m_ServerData.friendMaxNum = responseData.friendMaxNum;
			SetUnitSkill(m_ServerData, responseData.friendSkillArray);
			
			// リストを強制変更
			m_ObjRequest.SafeActive(true);
			CreateFriendList(true);
			OnClickButtonTab((int)AppDefine.EFriendMode.Friend);
			CreateRequestList(true);
			CreateVsMatchList(true);
			m_ObjRequest.SafeActive(false);
			
			// 「フレンド数」文字列設定
			m_LabelFriendNum.SafeText(CMNUtil.StrFormat(ElveVia.TextData.GetText("FriendList", 700100), m_ServerData.friendNum.ToString(), m_ServerData.friendMaxNum.ToString()));
			
			// リザルトのダイアログ表示
			OpenDialogCheerResult(responseData.stamina_before);

			//　Cosmicball.RuntimeDataに記憶しているデータを更新する
			Cosmicball.RuntimeData.RequestFriendNum = (m_ServerData.requestData != null) ? m_ServerData.requestData.Length : 0;
			SettingMenuWidget();
		}
	}

	public void RequestDelete(int _userId)
	{
		ElveVia.SceneBase.Instance.LockInput();
		
		RequestData_FriendDelete sendData = new RequestData_FriendDelete();
		sendData.op_user_id = _userId;

		HttpRequestManager.Request(HttpRequestDefine.FRIEND_DELETE, sendData, this.ResponseDelete);
	}
	
	private void ResponseDelete(HttpMsgPackRequest response)
	{
		ElveVia.SceneBase.Instance.UnLockInput();
		
		if(response.isSuccess)
		{
			CMNDebug.Log("成功 friend/Delete");
			ResponseData_FriendDelete responseData = response.GetResponseData<ResponseData_FriendDelete>();
		
			// フレンド・申請一覧情報更新
			m_ServerData.friendData = responseData.friendData;
			m_ServerData.requestData = responseData.requestData;
			m_ServerData.friendNum = responseData.friendNum;
			m_ServerData.friendMaxNum = responseData.friendMaxNum;
			SetUnitSkill(m_ServerData, responseData.friendSkillArray);

			// After a delete, the window returns to the Friend tab with rebuilt lists.
			SetData(AppDefine.EFriendMode.Friend);

			//　Cosmicball.RuntimeDataに記憶しているデータを更新する
			Cosmicball.RuntimeData.RequestFriendNum = (m_ServerData.requestData != null) ? m_ServerData.requestData.Length : 0;
			SettingMenuWidget();
		}
	}

	public void RequestApproval(int _userId)
	{
		ElveVia.SceneBase.Instance.LockInput();
		
		RequestData_FriendApproval sendData = new RequestData_FriendApproval();
		sendData.op_user_id = _userId;
		
		HttpRequestManager.Request(HttpRequestDefine.FRIEND_APPROVAL, sendData, this.ResponseApproval);
	}
	
	private void ResponseApproval(HttpMsgPackRequest response)
	{
		ElveVia.SceneBase.Instance.UnLockInput();
		
		if(response.isSuccess)
		{
			CMNDebug.Log("成功 friend/Approval");
			ResponseData_FriendApproval responseData = response.GetResponseData<ResponseData_FriendApproval>();
		
			// フレンド・申請一覧情報更新
			m_ServerData.friendData = responseData.friendData;
			m_ServerData.requestData = responseData.requestData;
			m_ServerData.friendNum = responseData.friendNum;
			m_ServerData.friendMaxNum = responseData.friendMaxNum;
			SetUnitSkill(m_ServerData, responseData.friendSkillArray);

			// The window stays on the Request tab. A successful response without newFriendData
			// still shows the failure dialog.
			SetData(AppDefine.EFriendMode.Request);

			if(responseData.newFriendData != null)
			{
				OpenDialogApprovalSuccess(responseData.newFriendData);
			}
			else
			{
				OpenDialogApprovalFailure();
			}

			//　Cosmicball.RuntimeDataに記憶しているデータを更新する
			Cosmicball.RuntimeData.RequestFriendNum = (m_ServerData.requestData != null) ? m_ServerData.requestData.Length : 0;
			SettingMenuWidget();
		}
	}

	public void RequestDenial(int[] _userIds)
	{
		ElveVia.SceneBase.Instance.LockInput();
		
		RequestData_FriendDenial sendData = new RequestData_FriendDenial();
		sendData.user_ids = _userIds;
		
		HttpRequestManager.Request(HttpRequestDefine.FRIEND_DENIAL, sendData, this.ResponseDenial);
	}
	
	private void ResponseDenial(HttpMsgPackRequest response)
	{
		ElveVia.SceneBase.Instance.UnLockInput();
		
		if(response.isSuccess)
		{
			CMNDebug.Log("成功 friend/Denial");
			ResponseData_FriendDenial responseData = response.GetResponseData<ResponseData_FriendDenial>();
		
			// フレンド・申請一覧情報更新
			m_ServerData.friendData = responseData.friendData;
			m_ServerData.requestData = responseData.requestData;
			m_ServerData.friendNum = responseData.friendNum;
			m_ServerData.friendMaxNum = responseData.friendMaxNum;
			SetUnitSkill(m_ServerData, responseData.friendSkillArray);

			// The lists are rebuilt on the Request tab after a single or bulk denial.
			SetData(AppDefine.EFriendMode.Request);
			
			//　Cosmicball.RuntimeDataに記憶しているデータを更新する
			Cosmicball.RuntimeData.RequestFriendNum = (m_ServerData.requestData != null) ? m_ServerData.requestData.Length : 0;
			SettingMenuWidget();
		}
	}

	public void RequestSearch(string _friendId)
	{
		ElveVia.SceneBase.Instance.LockInput();
		
		RequestData_FriendSearch sendData = new RequestData_FriendSearch();
		// The typed text is sent unchanged as the friend code.
		sendData.friend_code = _friendId;
		
		HttpRequestManager.Request(HttpRequestDefine.FRIEND_SEARCH, sendData, this.ResponseSearch);
	}
	
	private void ResponseSearch(HttpMsgPackRequest response)
	{
		ElveVia.SceneBase.Instance.UnLockInput();
		
		if(response.isSuccess)
		{
			CMNDebug.Log("成功 friend/Search");
			ResponseData_FriendSearch responseData = response.GetResponseData<ResponseData_FriendSearch>();

			// Input is cleared and the result panel shown only when a player is found; otherwise
			// the typed text stays and the not-found dialog opens.
			if(responseData.seachFriend != null)
			{
				// 入力を空にする
				m_Input.value = string.Empty;

				// 表示物の入れ替え
				m_ObjSearchInput.SafeActive(false);
				m_ObjSearchResult.SafeActive(true);

				// リストを作成する
				CreateSearchList(responseData.seachFriend, responseData.friendSkillArray, true);
			}
			else
			{
				OpenDialogSearchError();
			}
			
			//　Cosmicball.RuntimeDataに記憶しているデータを更新する
			Cosmicball.RuntimeData.RequestFriendNum = (m_ServerData.requestData != null) ? m_ServerData.requestData.Length : 0;
			SettingMenuWidget();
		}
	}

	public void RequestRequest(int _userId)
	{
		ElveVia.SceneBase.Instance.LockInput();
		
		RequestData_FriendRequest sendData = new RequestData_FriendRequest();
		sendData.op_user_id = _userId;
		
		HttpRequestManager.Request(HttpRequestDefine.FRIEND_REQUEST, sendData, this.ResponseRequest);
	}
	
	private void ResponseRequest(HttpMsgPackRequest response)
	{
		ElveVia.SceneBase.Instance.UnLockInput();
		
		if(response.isSuccess)
		{
			CMNDebug.Log("成功 friend/Request");
			ResponseData_FriendRequest responseData = response.GetResponseData<ResponseData_FriendRequest>();
		
			// フレンド・申請一覧情報更新
			m_ServerData.friendData = responseData.friendData;
			m_ServerData.requestData = responseData.requestData;
			m_ServerData.friendNum = responseData.friendNum;
			m_ServerData.friendMaxNum = responseData.friendMaxNum;
			SetUnitSkill(m_ServerData, responseData.friendSkillArray);

			// After a request is sent, the lists are rebuilt, the Search tab stays selected, and
			// the search input comes back in place of the result.
			SetData(AppDefine.EFriendMode.Search);

			// 表示物の入れ替え
			m_ObjSearchInput.SafeActive(true);
			m_ObjSearchResult.SafeActive(false);
			
			OpenDialogRequestSuccess(responseData.requestFriendData);
			
			//　Cosmicball.RuntimeDataに記憶しているデータを更新する
			Cosmicball.RuntimeData.RequestFriendNum = (m_ServerData.requestData != null) ? m_ServerData.requestData.Length : 0;
			SettingMenuWidget();
		}
	}
	
	/// <summary>
	/// Set by DecideTeam and sent as the team in RequestEntryFriendMatch.
	/// </summary>
	private int m_SelectTeam;
	/// <summary>
	/// Updated by OnClickButtonTab and by both SetData overloads, and reused when the public
	/// SetData receives None.
	/// </summary>
	AppDefine.EFriendMode m_SelectedMode;
	#region 確認処理
	/// <summary>
	/// Set by OnClickVsFriend; it supplies both the opponent id for the entry request and the club
	/// name in the confirmation.
	/// </summary>
	private Cosmicball.FriendData m_VsFriendData;
	/// <summary>フレンドM選択の取得</summary>
	public Cosmicball.FriendData VsFriendData
	{
		get{ return m_VsFriendData; }
	}
	
	/// <summary>フレンド確定コロシアム処理開始</summary>
	private void RequestEntryFriendMatch()
	{
		ElveVia.SceneBase.Instance.LockInput();
		
		// The entry combines the stored opponent and team with the helper user and unit ids
		// currently held in RuntimeData.
		RequestData_ColosseumEntryFriendMatch sendData = new RequestData_ColosseumEntryFriendMatch(
			m_VsFriendData.friend_user_id, m_SelectTeam, Cosmicball.RuntimeData.HelperUserId, Cosmicball.RuntimeData.HelperUnitId);
		HttpRequestManager.Request(HttpRequestDefine.COLOSSEUM_ENTRY_FRIEND_MATCH, sendData, this.ResponseEntryFriendMatch);
	}

	private void ResponseEntryFriendMatch(HttpMsgPackRequest response)
	{
		ElveVia.SceneBase.Instance.UnLockInput();

		// A failed HTTP call only unlocks input.
		if(! response.isSuccess)
		{
			return;
		}

		ResponseData_ColosseumEntryFriendMatch responseData 
					= response.GetResponseData<ResponseData_ColosseumEntryFriendMatch>();

		// The entry is ignored when the response body is missing or its own isSuccess flag is
		// false, even though the HTTP call succeeded.
		if(responseData != null && responseData.isSuccess)
		{
			// The battle id is stored before the branch, so both the helper-change path and the
			// direct hand-off keep it.
			Cosmicball.RuntimeData.CurrentBattleId = responseData.battle_id;
			
			// ヘルパーが変更になるのでその確認ダイアログを表示する
			if(responseData.helper_change_unit != null)
			{
				m_ResponceData = responseData;
				// The dialog receives the current HelperUnit before HelperUnitId and the team and
				// unit caches are switched to a helper copy of the new unit; confirming then
				// resends the entry with the new id.
				OpenDialogHelperChange( Cosmicball.RuntimeData.HelperUnit, responseData.helper_change_unit);
				Cosmicball.RuntimeData.HelperUnitId = responseData.helper_change_unit.unit_id;
				Cosmicball.TeamUnitCollectionConverter.ReplaceHelperUnit(
					Cosmicball.RuntimeData.dictTeamDataCache, Cosmicball.RuntimeData.dictUnitDataCache, 
					Cosmicball.UnitData.CreateHelperCopyData(responseData.helper_change_unit));
			}
			else
			{
				if( ToFriendMatch != null )
				{
					// Without a helper change, the entry response goes straight to the
					// ToFriendMatch handler.
					ToFriendMatch( responseData );
				}
			}
		}
	}
	#endregion
}
