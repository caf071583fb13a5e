/*
 * Holds the UnitDetailView found on a linked prefab and opens it on request.
 */
using UnityEngine;

using Cosmicball;

/**
 *	@brief	クラブハウスのおまけユニット詳細情報コントローラ
 */
public class ClubHouseUnitDetailController : ElveVia.CMNBehaviour 
{
	private UnitDetailView	m_View;

	/**
	 *	@brief	参照されているリンクプレハブの情報の受け取り
	 */
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// 画像表示
		UnitDetailView comp 	= param.gmo.GetComponent<UnitDetailView>();
		if (comp != null) {
			// Assigned only when the component exists, so a later linked object without one keeps
			// the earlier view.
			m_View = comp;
		}
	}

	public UnitDetailView View
	{
		get { return m_View; }
	}

	/**
	 *	@brief	ユニットを開く
	 */
	public void Open()
	{
		View.Open();
	}
}
