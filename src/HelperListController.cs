/*
 * Shows friends' captain units as helper candidates for a friend match. SetData is the entry
 * point. It records the row cap and the excluded friend, then either fetches candidates from
 * colosseum/InitFriendMatch or rebuilds from the friends already held. RequestFriend sends the
 * request and ResponseFriend handles the reply: it prepares each captain unit and stores the array
 * in m_FriendData. CreateList filters that array into list items. Taps and long presses on items
 * come back through OnClickHelper and OnLongItem to the two callbacks the owner sets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

/// <summary>
/// 助っ人(フレンドのキャプテンユニット)の選択画面.
/// 選ぶと RuntimeData に助っ人が設定され(FriendListItem)、OnSelectHelper が呼ばれる.
/// </summary>
public class HelperListController : AppWindowBase
{
	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter = null;
	[SerializeField, DisplayName("助っ人がいない時に表示")]
	private GameObject m_ObjEmpty = null;

	// 受け取ったフレンド
	private FriendData[] m_FriendData = null;

	/// <summary>
	/// Upper bound on rows; a value of zero or less leaves the list empty and shows the empty
	/// marker.
	/// </summary>
	private int m_FriendNum = 0;
	/// <summary>
	/// Compared with friend_user_id in CreateList; zero turns the exclusion off.
	/// </summary>
	private int m_SelectFriendID = 0;

	/// <summary>
	/// 助っ人を選んだ時
	/// </summary>
	public Action OnSelectHelper { private get; set; }

	/// <summary>
	/// 助っ人のユニットを長押しした時(詳細表示)
	/// </summary>
	public Action<UnitData> OnViewHelper { private get; set; }

	/// <summary>
	/// friendNum: 並べる助っ人の最大数  sortieTeamMaxNum: 使っていない  selectFriendID: 対戦相手など助っ人に出さないフレンド(0 で無し)
	/// init なら助っ人の選択を消してフレンドを取り直す.
	/// </summary>
	public void SetData(int friendNum, int sortieTeamMaxNum, int selectFriendID, bool init)
	{
		SettingWidget(string.Empty, string.Empty);

		m_FriendNum = friendNum;
		m_SelectFriendID = selectFriendID;

		// Clearing here means a fresh open never keeps a helper chosen earlier, even if the
		// request below later fails.
		if (init)
		{
			RuntimeData.HelperUserId = 0;
			RuntimeData.HelperUnitId = 0;
			RuntimeData.HelperUnit = null;
		}

		// Without init, the friends already received are refiltered with the new cap and
		// exclusion, and no request is sent.
		if (init || m_FriendData == null)
		{
			RequestFriend();
		}
		else
		{
			CreateList();
		}
	}

	/// <summary>
	/// リスト作成
	/// </summary>
	private void CreateList()
	{
		List<FriendListItem.Data> list = new List<FriendListItem.Data>();
		if (m_FriendData != null)
		{
			foreach (FriendData friend in m_FriendData)
			{
				// The cap is checked before the skips, so it counts only rows actually added: with
				// cap 2 and friends [A, one with no captain, B, C], A and B are shown.
				if (list.Count >= m_FriendNum)
				{
					break;
				}
				if (friend == null || friend.captain_unit == null)
				{
					continue;
				}
				if (m_SelectFriendID != 0 && friend.friend_user_id == m_SelectFriendID)
				{
					continue;
				}

				FriendListItem.Data data = new FriendListItem.Data();
				data.friendData = friend;
				data.friendMode = AppDefine.EFriendMode.Helper;
				data.onClickHelper = OnClickHelper;
				data.onLongItem = OnLongItem;
				list.Add(data);
			}
		}

		if (m_Adapter != null)
		{
			// The old rows are cleared before the new array is handed over, so switching filters
			// never leaves stale rows.
			m_Adapter.Clear();
			m_Adapter.Create(list.ToArray());
		}
		// The empty marker shows exactly when no row was made, which includes the case where no
		// friends were received at all.
		m_ObjEmpty.SafeActive(list.Count <= 0);
	}

	private void OnClickHelper()
	{
		if (OnSelectHelper != null)
		{
			OnSelectHelper();
		}
	}

	private void OnLongItem(UnitData unit)
	{
		// Long presses that carry no unit are ignored.
		if (OnViewHelper != null && unit != null)
		{
			OnViewHelper(unit);
		}
	}

	/// <summary>
	/// フレンド(助っ人候補)の取得
	/// </summary>
	private void RequestFriend()
	{
		// Input stays locked until ResponseFriend runs.
		SceneBase.Instance.LockInput();
		RequestData_ColosseumInitFriendMatch reqData = new RequestData_ColosseumInitFriendMatch();
		HttpRequestManager.Request(HttpRequestDefine.COLOSSEUM_INIT_FRIEND_MATCH, reqData, ResponseFriend);
	}

	private void ResponseFriend(HttpMsgPackRequest response)
	{
		// Input is unlocked before any check, so failures release it too; on failure m_FriendData
		// and the list stay as they were.
		SceneBase.Instance.UnLockInput();
		if (!response.isSuccess)
		{
			return;
		}

		ResponseData_ColosseumInitFriendMatch resData = response.GetResponseData<ResponseData_ColosseumInitFriendMatch>();
		if (resData == null || !resData.isSuccess)
		{
			return;
		}

		// キャプテンユニットにフレンドのスキルを付け、応援済みならバフ付きにする.
		Dictionary<SkillDataKey, SkillData> dictSkill = new Dictionary<SkillDataKey, SkillData>();
		// Skills from friendSkillArray are attached to every captain unit before the list is
		// built, so the units passed to OnViewHelper already carry them.
		TeamUnitCollectionConverter.ConvertSkillData(ref dictSkill, resData.friendSkillArray);
		m_FriendData = resData.friendData;
		if (m_FriendData != null)
		{
			foreach (FriendData friend in m_FriendData)
			{
				if (friend == null || friend.captain_unit == null) continue;
				TeamUnitCollectionConverter.SetSkillToUnit(friend.captain_unit, dictSkill);
				friend.captain_unit.is_friend_unit = true;
				// The buff flag follows whether this friend has already been supported.
				friend.captain_unit.is_buff_unit = friend.support_has_been;
			}
		}

		CreateList();
	}
}
