/*
 * Plays a rarity-specific animation over a unit's full-size texture and its shadow. Once the
 * animation stops, it invokes the end callback given to SetData and closes the window.
 */
using UnityEngine;

public class GachaNewUnitContoroller : AppWindowBase
{
	[SerializeField, DisplayName("影テクスチャ")]
	private UITexture m_TexShadow;
	[SerializeField, DisplayName("ユニットテクスチャ")]
	private UITexture m_TexUnit;
	[SerializeField, DisplayName("アニメーション")]
	private Animation m_Anim;
	[SerializeField, DisplayName("アイテムレアリティ")]
	private string[] m_AnimRarity;
	private int m_Number;

	public int Number { get { return m_Number; } set { m_Number = value; } }

	private System.Action m_FuncAnimEnd;
	private Cosmicball.UnitData m_UnitData;

	public void CreateLinkPrefab(LinkPrefab.SendParam param)
    {
    }

	public void Update()
	{
		// Polled every frame. Nothing happens until SetData has stored a callback, and a null unit
		// leaves the callback unset.
		if (!m_Anim.isPlaying && null != m_FuncAnimEnd)
		{
			m_FuncAnimEnd();
			Close(false);
		}
	}

    public void SetData(Cosmicball.UnitData _unit, System.Action _funcEnd)
	{
		if (null == _unit) { return; }
		m_UnitData = _unit;
		m_FuncAnimEnd = _funcEnd;
		AppUtil.ChangeCharaTexture(m_TexShadow, m_UnitData, AppDefine.ECharaTextureType.eFull);
		AppUtil.ChangeCharaTexture(m_TexUnit, m_UnitData, AppDefine.ECharaTextureType.eFull);
		// Rarity is one-based: rarity 1 plays m_AnimRarity[0], and a rarity of 0 or one above the
		// array length throws.
		m_Anim.Play(m_AnimRarity[_unit.rarity - 1]);
	}
}
