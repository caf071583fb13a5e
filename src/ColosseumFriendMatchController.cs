/*
 * Holds inspector references for a friend list, a friend-count label and a notice label, with no
 * behaviour of its own.
 */
using UnityEngine;
using ElveVia;

public class ColosseumFriendMatchController : AppWindowBase
{
	[DisplayName("フレンドリスト")]	[SerializeField] private ListItemAdapter	m_Adapter;
	[DisplayName("フレンド数")]		[SerializeField] private CMNUILabel			m_LabelFriendNum;
	[DisplayName("注意文")]			[SerializeField] private CMNUILabel			m_LabelNotice;
}
