/*
 * Displays one stamp attachment in a scrolling list and plays its completion effect. OnItemShow
 * picks the reward picture and the count label according to which of unitData, emblemData or
 * neither is set. An attachment with status 1 plays the finish animation while input is locked.
 * The Finish coroutine then resets the status to 0, unlocks input and calls the delegate given in
 * Data, which opens the reward dialog.
 */
using UnityEngine;
using System.Collections;
using ElveVia;
using Cosmicball;

/// <summary>
/// スタンプ用のスクロールリストアイテム
/// </summary>
public class HomeStampItem : ListItemGeneric<HomeStampItem.Data>
{
	[SerializeField]
	[DisplayName( "終了オブジェクト" )]
	private GameObject		m_Finish;

	[SerializeField]
	[DisplayName( "完了アニメーション" )]
	private Animation		m_FinishAni;

	[SerializeField]
	[DisplayName( "報酬数" )]
	private CMNUILabel		m_NumLabel;

	public struct Data
	{
		public System.Action<StampAttachmentData>	createDialogDelegate;
		public StampAttachmentData					attachmentData;
	}

	private System.Action<StampAttachmentData> m_CreateDelegate;

	/// <summary>
	/// Assigned in CreateRewardLinkPrefab; OnItemShow needs it set before any entry is shown.
	/// </summary>
	private RewardGadget m_Reward;
	private StampAttachmentData m_Attachment;

	private int m_Number;
	public int Number
	{
		get { return m_Number; }
		set{ m_Number = value; }
	}

	//===============================
	// リスト
	//===============================
	// リストの1タイミングの更新通知.
	protected override void OnItemShow(int index, Data item)
	{
		// A null attachment returns before Enable, so the item keeps its current active state and
		// old data.
		if( item.attachmentData == null )
			return;

		Enable();

		m_CreateDelegate = item.createDialogDelegate;
		m_Attachment = item.attachmentData;

		if( m_Attachment.unitData != null )
		{
			m_NumLabel.gameObject.SafeActive(false);
			m_Reward.SetData(m_Attachment.unitData, RewardGadget.ViewContent.Face, true);	// 立ち絵.
		}
		else if( m_Attachment.emblemData != null )
		{
			// A count of 0 is shown as 1; any other value, such as 5, is shown unchanged.
			int num = m_Attachment.emblemData.num != 0 ? m_Attachment.emblemData.num : 1;	// 今数がなぜか異常な数字来るのでチューニング.

			m_NumLabel.gameObject.SafeActive(true);
			m_NumLabel.SafeText(num.ToString());	// 報酬数

			m_Reward.SetData(m_Attachment.emblemData, RewardGadget.ViewContent.Face, true);	// 立ち絵.
		}
		else
		{
			// This branch and the emblem branch show the count label; the unit branch hides it.
			m_NumLabel.gameObject.SafeActive(true);

			m_NumLabel.SafeText(m_Attachment.num.ToString());							// 報酬数表示.

			m_Reward.SetData(m_Attachment, RewardGadget.ViewContent.Face, true);			// 立ち絵.
		}

		// 完成アニメーション設定.
		m_Finish.SafeActive(m_Attachment.status == 0);

		if( m_Attachment.status == 1 )
		{
			m_Finish.SafeActive(true);
			m_FinishAni.Play();

			AppScene scene = SceneBase.Instance as AppScene;
			scene.LockInput();

			SEPlayer.Play( "se_003_levelup", 1.0f, 1.0f );

			// 終了を見てポップアップを出す.
			StartCoroutine(Finish());


		}
		else
		{
			m_FinishAni.Stop();
		}
	}

	protected override void OnItemHide(int index, Data item)		{}	// リストから外れた時に通知.
	protected override void OnItemRelease(int index, Data item)		{}	// リストの値をリセットした時に通知.
	
	/// <summary>
	/// 完了待ち処理
	/// </summary>
	private IEnumerator Finish()
	{
		while (m_FinishAni.isPlaying)
			yield return null;

		// Resetting to 0 means a later OnItemShow of the same attachment shows the finished state
		// without replaying the animation.
		m_Attachment.status = 0;

		AppScene scene = SceneBase.Instance as AppScene;
		scene.UnLockInput();

		SEPlayer.Play( "se_005_moneyget", 1.0f, 1.0f );

		// Called only after the animation has stopped and input is unlocked. In the stamp window
		// this is CreateDialog, which opens the reward popup.
		m_CreateDelegate(m_Attachment);
	}

	/// <summary>
	/// プレハブのリンクが完了した時の処理
	/// </summary>
	public void CreateRewardLinkPrefab( LinkPrefab.SendParam param )
	{
		m_Reward = param.gmo.GetComponentInChildren<RewardGadget>();
	}

	public int GetStatus()
	{
		return m_Attachment.status;
	}

	//===============================
	// イベント
	//===============================
	public void Enable()									{ gameObject.SetActive(true); }			// 有効.
	public void Disable()									{ gameObject.SetActive(false); }		// 無効.

	public void ClickButton()								{}		// ボタンを押した時に通知
	public void ReleaseButton()								{}		// ボタンを離した時に通知.

}
