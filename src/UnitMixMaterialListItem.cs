/*
 * Row for one material unit: the linked UnitGadget is captured when the prefab links and is filled
 * with the row's unit each time the row is shown. Hide and release do nothing.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;

public class UnitMixMaterialListItem : ListItemGeneric<UnitMixMaterialListItem.Data> {

	// リストアイテムデータ
	public struct Data {
		public UnitData unit;
	}

	// ユニットガジェット
	private UnitGadget m_GadgetUnit = null;

	public void ReceiveLinkPrefab(LinkPrefab.SendParam param) {
		
		// ユニットガジェットプレファブ
		param.SetComponentToObject<UnitGadget>( ref m_GadgetUnit );
	}

	protected override void OnItemShow(int index, Data item)
	{
		if (m_GadgetUnit != null) {

			m_GadgetUnit.SetData( item.unit, null, null, false );
		}
	}

	protected override void OnItemHide(int index, Data item)
	{
	}

	protected override void OnItemRelease(int index, Data item)
	{
	}
}
