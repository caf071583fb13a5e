/*
 * Fills a unit detail popup. SetData shows the unit, clears every skill gadget, then fills them in
 * order with the skills of non-empty slots, and SetPos places the popup. CreateLinkPrefab stores
 * each skill gadget at the index given in its link parameter.
 */
using UnityEngine;
using Cosmicball;
using ElveVia;

public class HomeStampUnitDetailController : AppWindowBase
{
	#region メンバー変数
	[DisplayName("ユニット")]
	[SerializeField]
	private UnitGadget m_Unit;					// ユニットガジェット.	

	[DisplayName("背景スプライト")]
	[SerializeField]
	private UISprite m_BackSprite;
	
	[SerializeField]
	[DisplayName("スキル")]
	private SkillGadget[] m_SkillGadget;		// スキル領域.
	#endregion

	/// <summary>
	/// データ設定
	/// </summary>
	public void SetData(UnitData _unit, Vector3 _pos)
	{
		m_Unit.SetData(_unit);

		// スキルボタン関連.
		int cnt = m_SkillGadget != null ? m_SkillGadget.Length : 0;

		for (int i = 0; i < cnt; ++i)
		{
			m_SkillGadget[i].SetData();
		}

		if (_unit != null)
		{
			int skillIndex = 0;

			if (_unit.slotArray != null)
			{
				foreach (SkillSlotData slot in _unit.slotArray)
				{
					if (slot != null)
					{
						if (slot.slot_type != (int)AppDefine.ESkillSlotType.None)
						{
							// Null and None slots are skipped without using a gadget, so skills
							// pack from index 0. The number of filled slots must not exceed the
							// gadget count.
							m_SkillGadget[skillIndex].SetData(slot.skill);
							skillIndex++;
						}
					}
				}
			}
		}

		// 位置の調整.
		SetPos(_pos);
	}

	public void SetPos(Vector3 _pos)
	{
		Vector2 pos = _pos;

		// Moves the popup half its background size toward the center. For _pos (200, -100) and
		// size (300, 160) the result is (50, -20), and z is set to 0.
		if (_pos.x >= 0)
			pos.x -= m_BackSprite.localSize.x / 2;
		else
			pos.x += m_BackSprite.localSize.x / 2;

		if (_pos.y >= 0)
			pos.y -= m_BackSprite.localSize.y / 2;
		else
			pos.y += m_BackSprite.localSize.y / 2;

		gameObject.transform.localPosition = new Vector3(pos.x, pos.y, 0f);
	}

	public void CreateLinkPrefab(LinkPrefab.SendParam param)
	{
		m_SkillGadget[param.number] = param.gmo.GetComponentInChildren<SkillGadget>();
	}
}
