/*
 * Fills a unit dialog's name and level labels from a BattleUnit's unitParam.
 */
using System;

using UnityEngine;

public class BattleUnitDialogController : WindowBase
{
	// ユニット名
	[DisplayName("ユニット名")]
	[SerializeField]
	CMNUILabel m_uiName = null;
	// ユニットのレベル
	[DisplayName("レベル")]
	[SerializeField]
	CMNUILabel m_uiLevel = null;
	// ユニットの攻撃タイプ
	[DisplayName("タイプ")]
	[SerializeField]
	UISprite m_uiType = null;

	// 表示データの設定.
	public void SetData(BattleUnit unit)
	{
		m_uiName.SafeText(unit.unitParam.name);
		m_uiLevel.SafeText(unit.unitParam.level.ToString());
		// The type sprite name is "Type" followed by the unit type value.
		m_uiType.spriteName = "Type" + unit.unitParam.unitType;
	}
}
