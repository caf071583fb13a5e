/*
 * Shows the chosen material units for a fusion and what it will cost. SetData clears and refills
 * the list adapter and switches between the tap-to-select prompt and the filled list. It turns the
 * cost red when the player's game money is short. Reset is SetData with nulls. The controller
 * reads the list, the ids and the cost from here.
 */
using UnityEngine;
using ElveVia;
using System.Collections.Generic;
using Cosmicball;

public class UnitMixMaterialContents : CMNBehaviour
{
	[SerializeField]
	[DisplayName("ユニット素材リスト")]
	private ListItemAdapter m_Adapter = null;

	[SerializeField]
	[DisplayName("タップで選択")]
	private CMNUILabel m_LabelTapSelect = null;

	[SerializeField]
	[DisplayName("タップで選択のボックスコライダー")]
	private BoxCollider m_ColliderBox = null;

	[SerializeField]
	[DisplayName("消費金額")]
	private CMNUILabel m_LabelUseMoney = null;

	[SerializeField]
	[DisplayName("注意事項")]
	private CMNUILabel m_LabelNote = null;

	[SerializeField]
	[DisplayName("必要マニー")]
	private CMNUILabel m_LabelMoneyTitle = null;

	// 素材ユニットリスト
	private List<UnitData> m_UnitList;

	// 必要数値文字のカラー
	private Color m_ColorMoneyOrigin = Color.white;


	protected void Awake () {
		if (m_LabelUseMoney != null) {
			// The label's inspector color is saved so it can be restored after being turned red.
			m_ColorMoneyOrigin = m_LabelUseMoney.color;
		}
	}

	// Use this for initialization
	protected void Start () {
		m_LabelTapSelect.text = TextData.GetText("Param", 301206);
		m_LabelMoneyTitle.text = TextData.GetText("Param", 301204);
		m_LabelNote.text = TextData.GetText("Param", 301205);
		m_LabelUseMoney.text = "0";
	}

	// 素材ユニットリスト
	public List<UnitData> DestUnitList {
		get {
			return m_UnitList;
		}
	}
	
	// 選択した素材ユニットのidリスト
	public List<int> GetSelectUnitIdList() {

		List<int> list = new List<int>();
		if (m_UnitList == null) {
			return list;
		}

		foreach (UnitData data in m_UnitList) {
			if (data != null) {
				list.Add(data.unit_id);
			}
		}
		return list;
	}
	
	// リセット
	public void Reset() {
		SetData(null, null);
	}
	
	// データ設定
	public void SetData(UnitData srcUnit, List<UnitData> unitList) {

		m_Adapter.Clear ();
		m_UnitList = unitList;
		// A null or an empty list both show the prompt, re-enable its collider for tapping, and
		// show a cost of 0.
		if (unitList == null || unitList.Count <= 0) {
			m_LabelTapSelect.enabled = true;
			if (m_ColliderBox != null) {
				m_ColliderBox.enabled = true;
			}
			m_LabelUseMoney.color = m_ColorMoneyOrigin;
			m_LabelUseMoney.text = "0";
			
		} else {
			m_LabelTapSelect.enabled = false;
			if (m_ColliderBox != null) {
				m_ColliderBox.enabled = false;
			}

			// Data is a struct, so items[i].unit writes straight into the array element.
			UnitMixMaterialListItem.Data[] items = new UnitMixMaterialListItem.Data[unitList.Count];
			for (int i = 0; i < items.Length; i++) {
				items[i].unit = unitList[i];
			}
			m_Adapter.Create( items, null );

			int useMoney = GetUseMoney(srcUnit, unitList);
			if (m_LabelUseMoney != null) {
				if (RuntimeData.GameMoney < useMoney) {
					m_LabelUseMoney.color = Color.red;
				} else {
					m_LabelUseMoney.color = m_ColorMoneyOrigin;
				}
				
				m_LabelUseMoney.text = useMoney.ToString();
			}
		}
	}
	
	// マニー消費量
	public int GetUseMoney(UnitData srcUnit, List<UnitData> unitList) {

		if (srcUnit == null || unitList == null) {
			return 0;
		}

		// Cost is the base unit's mix_cost for each material, e.g. 300 × 4 = 1200, and null
		// entries still count. A null base or list gives 0.
		return srcUnit.mix_cost * unitList.Count;
	}
}
