/*
 * Starts the cut-in animation, then for each unit index fills the matching texture slot with that
 * unit's cut-in and alpha textures and the matching label with that index's skill name, skipping
 * missing or null slots.
 */
using UnityEngine;
using System;

public class BattleCutInController : DWAnimation {

	[SerializeField]
	[DisplayName("テクスチャ")]
	UITextureAlphaBlend[] m_Textures;

	[DisplayName("必殺技ラベル")]
	[SerializeField]
	CMNUILabel[] m_Labels;

	public void SetData(BattleUnit[] unitList, BattleSpecialSkillData[] skillList, Func<bool> func=null ) {
		PlayAnimationExpire(false, func );

		for ( int i=0; i < unitList.Length; i++ ) {
			if ( i < m_Textures.Length && m_Textures[i] != null ) {
				m_Textures[i].mainTexture = unitList[i].cutInTexture;
				m_Textures[i].alphaTexture = unitList[i].cutInTexture_alpha;
			}
			if ( i < m_Labels.Length && m_Labels[i] != null ) {
				// skillList is read by the unit index, so it must be at least as long as unitList.
				m_Labels[i].SafeText( skillList[i].skill_name );
			}
		}
	}
}
