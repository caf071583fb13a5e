/*
 * Shows the after-battle screen about another player's club. SetData fills the texts and the
 * friend's captain icon and starts an intro animation, and Update reveals the window once that
 * animation stops. From the window the player can cancel or send a friend request; the request
 * locks input, and a successful reply opens a confirmation dialog whose button closes this screen.
 * Closing runs through EndRequestFriend, which closes the window and then runs the callback given
 * to SetData.
 */
using ElveVia;
using UnityEngine;
using Cosmicball;

/// <summary>
/// ○○さんとクラブを救いました　表示エフェクトコントローラ
/// </summary>
public class ResultFriendController : AppWindowBase
{
	[DisplayName("○○さんと修行しましたのアニメーション")]
	[SerializeField] private Animation m_AnimationFriend;

	[SerializeField]
	[DisplayName("○○さんと修行しましたのウィンドウ")]
	GameObject m_ObjectWindow;

    [SerializeField]
	[DisplayName("○○さんと修行しました テキスト指定")]
    private CMNUILabel m_LabelFriend;

	[DisplayName("ウィンドウのタイトル ラベル指定")]
	[SerializeField]
    private CMNUILabel m_LabelWindowTitle;

	[SerializeField]
	[DisplayName("フレンドのクラブ名 ラベル指定")]
    private CMNUILabel m_LabelClubname;

	[SerializeField]
	[DisplayName("ウィンドウのメッセージ ラベル指定")]
	private CMNUILabel m_LabelMessage;

	UnitGadget		m_UnitGadget		= null;

	CmnButton		m_ButtonCancel		= null;
	CmnButton		m_ButtonFriendRequest = null;

	/// <summary>
	/// アニメーション中かフラグ
	/// </summary>
	bool m_isPlayingAnimation = false;

	/// <summary>
	/// フレンドデータ
	/// </summary>
	Cosmicball.FriendData m_Friend = null;

	/// <summary>
	/// 終了時コールバック
	/// </summary>
	System.Action m_EndFunc = null;

	/// <summary>
	/// データ設定
	/// </summary>
	/// <param name="friend">フレンド情報</param>
	/// <param name="isTraining">修行中かフラグ</param>
	public void SetData(Cosmicball.FriendData friend, bool isTraining, System.Action endFunc)
	{
		// The callback is stored first so the early exit below can still report completion.
		m_EndFunc = endFunc;
		// Without a friend or a captain unit there is nothing to show, so the window closes
		// immediately.
		if( friend == null || friend.captain_unit == null )
		{
			EndRequestFriend();
			return;
		}

		this.m_Friend = friend;

		// 再生開始
		if (this.m_AnimationFriend != null)
		{
			this.m_AnimationFriend.gameObject.SetActive(true);
			this.m_AnimationFriend.Play();
		}
		m_isPlayingAnimation = true;

		this.m_LabelClubname.SafeText(friend.club_name);
		this.m_LabelWindowTitle.SafeText(ElveVia.TextData.GetText("Result", 71801));

		// isTraining selects the text pair: 71800 and 71802 when true, 71803 and 71804 otherwise;
		// the club name is inserted into the first text.
		if(isTraining)	// 「修行中」の場合は修行中
		{
			this.m_LabelFriend.SafeText(CMNUtil.StrFormat(ElveVia.TextData.GetText("Result", 71800), friend.club_name));
			this.m_LabelMessage.SafeText(ElveVia.TextData.GetText("Result", 71802));
		}
		else			// ある程度進行 = 救済した場合
		{
			this.m_LabelFriend.SafeText(CMNUtil.StrFormat(ElveVia.TextData.GetText("Result", 71803), friend.club_name));
			this.m_LabelMessage.SafeText(ElveVia.TextData.GetText("Result", 71804));
		}
		
		//キャラアイコン生成
		if (m_UnitGadget != null)
		{
			m_UnitGadget.SetGroupIconFlag(UnitGadget.EGroupIconFlag.Nothing);
			m_UnitGadget.SetData(friend.captain_unit);
		}

		// The window stays hidden until Update sees the intro animation end.
		m_ObjectWindow.SafeActive(false);
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected void Update()
	{
		// Unity's implicit bool check also stops this when the animation object is missing or
		// destroyed.
		if( !m_isPlayingAnimation || !this.m_AnimationFriend )
		{
			return;
		}

		// アニメーションが終わったらウィンドウ表示
		if( !this.m_AnimationFriend.isPlaying )
		{
			m_ObjectWindow.SafeActive(true);
			m_isPlayingAnimation = false;

			// アニメーションは非表示に
            this.m_AnimationFriend.gameObject.SetActive(false);
		}
	}

    #region Receive Link Prefab
	/// <summary>
	/// プレファブ受信処理
	/// </summary>
	/// <param name="param"></param>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Each linked prefab is matched by name; the first matching branch stores the component,
        // and the two buttons also get their captions.
        if (param.SetComponentToObjectWithNameCheck<UnitGadget>(ref m_UnitGadget, "UnitIcon", true))
        {

        }
        else if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_ButtonCancel, "ButtonCancel", true))
        {
            m_ButtonCancel.SafeText(TextData.GetText("System", 10103));
        }
        else if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_ButtonFriendRequest, "ButtonRequest", true))
        {
            m_ButtonFriendRequest.SafeText(TextData.GetText("FriendList", 700403));
        }
    }
    #endregion
	#region OnClickButton Action

	/// <summary>
	/// フレンド申請ボタンアクション
	/// </summary>
	public void OnClickFrinedRequest()
	{
		RequestFriendRequest(m_Friend.friend_user_id);
	}

	/// <summary>
	/// 終了ボタンアクション
	/// </summary>
	public void OnClickCancel()
	{
		EndRequestFriend();
	}

	#endregion
	#region OnClickButton Event

	/// <summary>
	/// フレンド申請終了
	/// </summary>
	private void EndRequestFriend()
	{
		Close(false);

		if(m_EndFunc != null)
			m_EndFunc();
	}

	/// <summary>
	/// フレンド申請成功通知ダイアログ表示
	/// </summary>
	private void OpenDialogRequestSuccess(Cosmicball.FriendData _data)
	{
		var parent = ElveVia.SceneBase.Instance.Panel2D();

        AppDialog _dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogFriendRequest", parent != null ? parent.transform : null);
        string _title     = TextData.GetText("FriendList", 700410);
        string _message   = CMNUtil.StrFormat(TextData.GetText("FriendList", 700411), _data.club_name);
        string _button    = TextData.GetText("System", 10105);
        _dialog.SetData(_title, _message, null);
        _dialog.SetButtonText(_button);
        // Closing the success dialog also ends this screen and fires the end callback.
        _dialog.ButtonFunction = (result) => 
        {
			EndRequestFriend();
        };
        
        _dialog.Open();
	}

	/// <summary>
	/// フレンド申請リクエストを送る
	/// </summary>
	/// <param name="userId">フレンドに申請を送るユーザーのID</param>
	private void RequestFriendRequest(int userId)
	{
		// Input stays locked until ResponseRequest runs, so no second request or cancel can start
		// while waiting.
		SceneBase.Instance.LockInput();

		RequestData_FriendRequest req = new RequestData_FriendRequest();
		req.op_user_id = userId;

		HttpRequestManager.Request(HttpRequestDefine.FRIEND_REQUEST, req, 
			ResponseRequest);
	}

	/// <summary>
	/// フレンド申請リクエストを送った結果受け取り
	/// </summary>
	/// <param name="response"></param>
	private void ResponseRequest(HttpMsgPackRequest response)
	{
		SceneBase.Instance.UnLockInput();

		// 不正なデータなので反映せず終了
		if ( response == null || response.isSuccess == false )
		{
			// On failure input is already unlocked and the window stays open, so the player can
			// retry or cancel.
			return;
		}

		// ダイアログを表示
		OpenDialogRequestSuccess(m_Friend);
	}

	#endregion
}
