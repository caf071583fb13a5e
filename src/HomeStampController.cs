/*
 * Shows a stamp list window. SetData saves the background layer and depth, then builds one list
 * entry per attachment of the given StampData, each carrying CreateDialog as its callback. When an
 * item calls back, a shared reward dialog opens over a semi-transparent background. Closing that
 * dialog runs OnCloseDialogButton, which re-enables the close button and restores the saved layer
 * and depth. A unit detail popup is created once and reused. OnCloseButton closes the window and
 * then runs the stored action.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;


/// <summary>
/// ホームに表示するスタンプポップアップ
/// </summary>
public class HomeStampController : WindowBase
{
	[DisplayName("お知らせラベル")]
	[SerializeField]
	private CMNUILabel		m_NoticeLabel;					// お知らせラベル.

	[DisplayName("スタンプアイテムリスト")]
	[SerializeField]
	private ListItemAdapter	m_Adapter;						// 表示リストアイテム.

	//===================================
	// 内部状態
	//===================================

	// スタンプ報酬ポップアップ
	private HomeStampRewardDialog m_RewardDialog;
	private System.Action m_Action = null;

	//===================================
	// メンバ変数
	//===================================
	private HomeStampUnitDetailController m_UnitDetail;

	/// <summary>
	/// Set in CreateLinkPrefab. OnCloseDialogButton reads it, so that link must complete before any
	/// reward dialog closes.
	/// </summary>
	private GameObject m_CloseBtnObj;
	private int m_Layer;
	private int m_Depth;

	/// <summary>
	/// データ設定.
	/// </summary>
	public void SetData(StampData _stamp = null, System.Action _action = null)
	{
		// A null action keeps the one from an earlier call instead of clearing it.
		if( _action != null )
			m_Action = _action;

		// Saved here so OnCloseDialogButton can restore these values after a reward dialog closes.
		m_Layer = BGLayer;
		m_Depth = BGDepth; 

		CreateList(_stamp, true); 
		m_NoticeLabel.SafeText(TextData.GetText("Home", 60700));	// スタンプの注意文.
		RuntimeData.StampLook = true;
	}

	/// <summary>
	/// リスト更新依頼.
	/// </summary>
	private void CreateList(StampData _stamp, bool clear = false)
	{
		if( m_Adapter != null )
		{
			m_Adapter.Clear();

			// A null stamp or null attachment array gives a count of 0, so the adapter is cleared
			// and then filled with an empty list.
			int cnt = (_stamp != null && _stamp.attachment != null) ? _stamp.attachment.Length : 0;

			HomeStampItem.Data[] datas = new HomeStampItem.Data[cnt];
			for( int i = 0; i < cnt; ++i )
			{
				StampAttachmentData attach = _stamp.attachment[i];

				HomeStampItem.Data data = new HomeStampItem.Data();
				data.attachmentData = attach;
				data.createDialogDelegate = CreateDialog;
				datas[i] = data;
			}

			m_Adapter.Create<HomeStampItem.Data>(datas);
		}
	}

	/// <summary>
	/// ステータスのポップアップ生成し表示
	/// </summary>
	public void CreateUnitDetail(UnitData _unit, Vector3 _pos)
	{
		AppScene scene = SceneBase.Instance as AppScene;

		if (m_UnitDetail == null)
		{
			GameObject _gmo = scene.CreateLinkPrefab("[Dialog]StampUnitDetail");

			m_UnitDetail = _gmo.GetComponent<HomeStampUnitDetailController>();
		}

		// If the popup is already open or still closing, it is left as is and the new unit and
		// position are ignored.
		if (m_UnitDetail != null && !m_UnitDetail.IsOpen && !m_UnitDetail.IsClosing)
		{
			m_UnitDetail.Open();
			m_UnitDetail.SetData(_unit,_pos);
		}
	}

	/// <summary>
	/// ステータスのダイアログを閉じる
	/// </summary>
	public void CloseUnitDetail()
	{
		// Assumes CreateUnitDetail has already run, since m_UnitDetail is only created there.
		if (m_UnitDetail.IsOpen)
			m_UnitDetail.Close(false);
	}


	/// <summary>
	/// 報酬ポップアップ生成し表示
	/// </summary>
	private void CreateDialog(StampAttachmentData _item )
	{
		if (m_RewardDialog == null)
		{
			AppScene scene = SceneBase.Instance as AppScene;
			GameObject _gmo = scene.CreateLinkPrefab("[Dialog]StampReward");

			m_RewardDialog = _gmo.GetComponent<HomeStampRewardDialog>();
		}

		if (m_RewardDialog != null)
		{
			// バックグラウンド.
			m_RewardDialog.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
			m_RewardDialog.SetData(_item, OnCloseDialogButton);

			m_RewardDialog.Open();
		}
	}

	/// <summary>
	/// プレハブのリンクが完了した時の処理
	/// </summary>
	public void CreateLinkPrefab( LinkPrefab.SendParam param )
	{
		m_CloseBtnObj = param.gmo;
		CMNUILabel label = m_CloseBtnObj.GetComponentInChildren<CMNUILabel>();
		label.SafeText(TextData.GetText("System", 10105));

		BoxCollider collider = m_CloseBtnObj.GetComponentInChildren<BoxCollider>();
		// The close button stays disabled until OnCloseDialogButton runs after a reward dialog
		// closes.
		if (collider!=null)
			collider.enabled = false;
	}

	/// <summary>
	/// プレハブのリンクが完了した時の処理
	/// </summary>
	public void CreateRewardLinkPrefab( LinkPrefab.SendParam param )
	{
	}

	/// <summary>
	/// ポップアップ完了時の処理
	/// </summary>
	public void OnCloseDialogButton()
	{
		BoxCollider collider = m_CloseBtnObj.GetComponentInChildren<BoxCollider>();
		if (collider!=null)
			collider.enabled = true;

		// 背景のレイヤー設定に戻す.
		BGLayer = m_Layer;
		BGDepth = m_Depth;
	}

	/// <summary>
	/// 閉じるボタンが押された時の処理
	/// </summary>
	public void OnCloseButton()
	{
		Close(true);
		if( m_Action != null )
			m_Action();
	}
}
