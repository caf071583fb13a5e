/*
 * Draws one mail row of the present box. It shows the subject and a message marker, and for
 * non-message mails it shows the first attachment through a RewardGadget together with its count.
 * The gadget is found only when its linked prefab reports in through CreateRewardLinkPrefab. Until
 * then m_Reward is null and the reward image is skipped.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;

/// <summary>
/// 受信箱(プレゼントボックス)のリストアイテム.
/// </summary>
public class HomePresentBoxItem : ListItemGeneric<HomePresentBoxItem.Data>
{
	/// <summary>
	/// リストのデータ
	/// </summary>
	public struct Data
	{
		public MailData data;									// メール
		public System.Action<HomePresentBoxItem> onClickFunction;	// 受取り(読む)ボタンのコールバック
	}

	[SerializeField, DisplayName("件名")]
	private CMNUILabel m_LabelSubject = null;
	[SerializeField, DisplayName("報酬数")]
	private CMNUILabel m_LabelNum = null;
	[SerializeField, DisplayName("メッセージのときに表示")]
	private GameObject m_ObjMessage = null;

	/// <summary>
	/// Null until CreateRewardLinkPrefab runs; every use below checks for null.
	/// </summary>
	private RewardGadget m_Reward;
	/// <summary>
	/// Taken from the data on each show, so a reused row reports the mail it currently shows.
	/// </summary>
	private System.Action<HomePresentBoxItem> m_ClickFunction;

	/// <summary>
	/// プレハブのリンクが完了した時の処理
	/// </summary>
	public void CreateRewardLinkPrefab(LinkPrefab.SendParam param)
	{
		m_Reward = param.gmo.GetComponentInChildren<RewardGadget>();
	}

	protected override void OnItemShow(int index, Data item)
	{
		m_ClickFunction = item.onClickFunction;

		MailData mail = item.data;
		if (mail == null)
		{
			// A missing mail hides the whole row instead of leaving old text on it.
			gameObject.SafeActive(false);
			return;
		}
		gameObject.SafeActive(true);

		m_LabelSubject.SafeText(mail.subject);

		// mail_type 2 はメッセージ: 添付物は出さない.
		bool isMessage = (mail.mail_type == 2);
		m_ObjMessage.SafeActive(isMessage);

		// Only the first attachment is looked at: an array of [null, X] counts as having no
		// attachment.
		bool hasAttachment = !isMessage && mail.attachment != null && mail.attachment.Length > 0 && mail.attachment[0] != null;
		if (m_Reward != null)
		{
			m_Reward.gameObject.SafeActive(hasAttachment);
		}
		if (m_LabelNum != null)
		{
			m_LabelNum.gameObject.SafeActive(hasAttachment);
		}
		if (!hasAttachment)
		{
			return;
		}

		PresentAttachmentData attachment = mail.attachment[0];
		if (attachment.unit_data != null)
		{
			// ユニットは立ち絵.
			if (m_Reward != null) m_Reward.SetData(attachment.unit_data, RewardGadget.ViewContent.Face, false);
			// Units show no count, so the label switched on above is hidden again.
			m_LabelNum.gameObject.SafeActive(false);
		}
		else
		{
			if (m_Reward != null) m_Reward.SetData(attachment, RewardGadget.ViewContent.Face, false);
			// Formats with grouped thousands: 1234567 shows as 1,234,567, and 0 shows as 0.
			m_LabelNum.SafeText(string.Format("{0:#,0}", attachment.num));
		}
	}

	protected override void OnItemHide(int index, Data item)
	{
	}

	protected override void OnItemRelease(int index, Data item)
	{
	}

	/// <summary>
	/// 受取り(読む)ボタン
	/// </summary>
	public void OnClickReceive()
	{
		if (m_ClickFunction != null)
		{
			// Passes the row itself so the handler can tell which mail was tapped.
			m_ClickFunction(this);
		}
	}
}
