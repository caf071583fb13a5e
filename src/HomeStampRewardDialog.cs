/*
 * Shows the reward popup for one stamp attachment. SetData picks the title, message and reward
 * picture according to whether unitData, emblemData or neither is set, and stores the close
 * callback. OnCloseButton closes the window and then runs that callback. CreateRewardLinkPrefab
 * supplies the RewardGadget, so it must run before SetData.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;

/// <summary>
/// ホームに表示するスタンプ報酬ポップアップ
/// </summary>
public class HomeStampRewardDialog : WindowBase
{
	[DisplayName("タイトル")]
	[SerializeField]
	private CMNUILabel		m_TitleLabel;					// タイトルラベル.

	[DisplayName("内容テキスト")]
	[SerializeField]
	private CMNUILabel		m_MsgLabel;					// 内容ラベル.

	[DisplayName("注意文")]
	[SerializeField]
	private CMNUILabel		m_NoticeLabel;					// 注意文ラベル.

	//===================================
	// 内部状態
	//===================================
	private System.Action m_CloseAction;					// クローズ時処理
	private RewardGadget m_RewardGadget;

	public void CreateLinkPrefab(LinkPrefab.SendParam param)
	{
		// ボタン表示.
		CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
		label.SafeText(TextData.GetText("System", 10105));		// とじる.
	}

	/// <summary>
	/// プレハブのリンクが完了した時の処理
	/// </summary>
	public void CreateRewardLinkPrefab( LinkPrefab.SendParam param )
	{
		m_RewardGadget = param.gmo.GetComponentInChildren<RewardGadget>();
	}


	/// <summary>
	/// データ設定.
	/// </summary>
	public void SetData(StampAttachmentData _item, System.Action _action)
	{
		string titleText = TextData.GetText("Home", 60701);
		string msgText = string.Empty;

		if (_item.unitData != null)
		{
			// A count of 0 is shown as 1, as in the two branches below.
			int num = _item.unitData.num != 0 ? _item.unitData.num : 1;	// 今数がなぜか異常な数字来るのでチューニング.
			// The unit message takes three values (rarity name, unit name, count), while the other
			// two branches pass two (name, count). The count format groups digits, so 1234 becomes
			// 1,234 under a comma-grouping culture.
			msgText = CMNUtil.StrFormat(TextData.GetText("Home", 60703), string.Format("{0:#,0}", AppUtil.GetUnitRarityName(_item.unitData.rarity)), string.Format("{0:#,0}",_item.unitData.name), string.Format("{0:#,0}",num));

		}
		else if (_item.emblemData != null)
		{
			int num = _item.emblemData.num != 0 ? _item.emblemData.num : 1;	// 今数がなぜか異常な数字来るのでチューニング.
			msgText = CMNUtil.StrFormat(TextData.GetText("Home", 60702), string.Format("{0:#,0}",_item.emblemData.name), string.Format("{0:#,0}",num));
		}
		else
		{
			int num = _item.num != 0 ? _item.num : 1;	// 今数がなぜか異常な数字来るのでチューニング.
			msgText = CMNUtil.StrFormat(TextData.GetText("Home", 60702), string.Format("{0:#,0}",_item.name), string.Format("{0:#,0}",num));
		}


		string warnText = TextData.GetText("Home", 60704);

		m_TitleLabel.SafeText(titleText);
		m_MsgLabel.SafeText(msgText);
		m_NoticeLabel.SafeText(warnText);

		// Uses the same branch order as the message above, so the text and the picture describe
		// the same source.
		if (_item.unitData != null)
		{
			m_RewardGadget.SetData(_item.unitData, RewardGadget.ViewContent.Face, true);
		}
		else if (_item.emblemData != null)
		{
			m_RewardGadget.SetData(_item.emblemData, RewardGadget.ViewContent.Face, true);
		}
		else
		{
			m_RewardGadget.SetData(_item, RewardGadget.ViewContent.Face, true);
		}

		m_CloseAction = _action;

	}

	/// <summary>
	/// 閉じるボタンが押された時の処理
	/// </summary>
	public void OnCloseButton()
	{
		Close(true);
		// Needs SetData to have run with a non-null action. In the stamp window this action
		// restores the close button and the background layer.
		m_CloseAction();
	}
}
