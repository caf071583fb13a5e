/*
 * Shows the unit chosen as the limit-break base: name, rarity, max level before and after
 * breaking, and break count. When no unit is chosen, it shows only a tap-to-select prompt. SetData
 * switches between these two states, and CurrentUnit lets callers read back which unit is shown.
 */
using UnityEngine;

using ElveVia;
using Cosmicball;

/// <summary>
/// ユニット限界突破のベースユニット表示部分.
/// </summary>
public class UnitLimitBreakMixBaseContents : CMNBehaviour
{
	[SerializeField]
	[DisplayName("ユニット名")]
	private CMNUILabel m_LabelName = null;

	[SerializeField]
	[DisplayName("ユニットレアリティ")]
	private UISprite m_SpriteRarity = null;

	[SerializeField]
	[DisplayName("最大レベル(突破前→突破後)")]
	private CMNUILabel m_LabelLevelMax = null;

	[SerializeField]
	[DisplayName("限界突破回数")]
	private CMNUILabel m_LabelLimitBreakNum = null;

	[SerializeField][DisplayName("タップして選択")]
	private CMNUILabel m_LabelTapToSelect = null;

	[SerializeField][DisplayName("ステータス表示部分")]
	private GameObject m_ObjectStatusGroup = null;

	private UnitData m_CurrentUnit = null;
	private UnitGadget m_UnitGadget = null;

	public UnitData CurrentUnit
	{
		get { return m_CurrentUnit; }
	}

	public void Start()
	{
		// The prompt text is set even when a unit is already shown.
		m_LabelTapToSelect.SafeText(TextData.GetText("Param", 301207));
		// SetData がまだならタップの案内だけを出す.
		if (m_CurrentUnit == null)
		{
			// Start only forces the empty state when no unit is set, so a SetData that ran before
			// Start is kept.
			m_ObjectStatusGroup.SafeActive(false);
			m_LabelTapToSelect.gameObject.SafeActive(true);
		}
	}

	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// Takes the gadget only from a link whose object is named "UnitIcon".
		param.SetComponentToObjectWithNameCheck<UnitGadget>(ref m_UnitGadget, "UnitIcon", true);
	}

	/// <summary>
	/// ベースユニットを設定する. null なら未選択の表示.
	/// </summary>
	public void SetData(UnitData src)
	{
		m_CurrentUnit = src;

		if (src == null)
		{
			m_ObjectStatusGroup.SafeActive(false);
			m_LabelTapToSelect.gameObject.SafeActive(true);
			return;
		}

		m_ObjectStatusGroup.SafeActive(true);
		m_LabelTapToSelect.gameObject.SafeActive(false);

		if (m_UnitGadget != null)
		{
			m_UnitGadget.SetGroupIconFlag(UnitGadget.EGroupIconFlag.Rarity | UnitGadget.EGroupIconFlag.Level);
			m_UnitGadget.SetData(src, null, null, false);
		}

		m_LabelName.SafeText(src.name);
		if (m_SpriteRarity != null)
		{
			m_SpriteRarity.spriteName = src.RaritySpriteName;
		}

		// 最大レベル: 突破しきっていれば今の値のまま.
		int after = src.IsLimitBreakMax ? src.level_limitbreak_max : src.level_limitbreak_next;
		m_LabelLevelMax.SafeText(CMNUtil.StrFormat(TextData.GetText("ClubHouse", 33013), src.level_limitbreak_max.ToString(), after.ToString()));

		// Example: 2 breaks out of 4 shows "2/4".
		m_LabelLimitBreakNum.SafeText(src.limitbreak_num.ToString() + "/" + src.limitbreak_max.ToString());
	}
}
