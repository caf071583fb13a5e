/*
 * Scrolls and tiles a material's main texture. Each frame, the tiling follows the object's local
 * scale, and the offset moves along m_ScrollDir with battle time or Time.time. SetScroll swaps
 * between a scrolling material and a stopped one.
 */
using UnityEngine;
using ElveVia;

///UV動かすやつです.
public class TextureScroll : CMNBehaviour 
{
#region Debug以外からアクセスしちゃいけないやつら.
	#pragma warning disable 0414
	// スクロール時と停止時のマテリアル.
	public  Material[]	m_MatList;
	
	// スクロールの方向
	public Vector2		m_ScrollDir;
	[DisplayName("使用マテリアル番号")]
	[SerializeField] private int		m_ReferenceMatKey;
	// スケールをテクスチャのタイリングに反映します.
	private bool	m_IsTransforming = true;
	private Material 	m_Mat;
	private Transform	m_Transform;
	[DisplayName("バトル時間を使用")]
	[SerializeField] private bool m_UseBattleTime = true;
	[DisplayName("スクロールさせる")]
	[SerializeField] private bool	m_IsScroll = true;

	#pragma warning restore 0414
#endregion
	// 最初にします.
	private void Awake () 
	{
		m_Mat = renderer.materials[m_ReferenceMatKey];
		m_Transform = transform;
		// Scrolling always starts on, whatever the inspector value is.
		m_IsScroll = true;
	}

	// 更新.
	private void Update () 
	{
		// スケールに合わせてテクスチャのスケールを変更.
		if(m_IsTransforming)
		{
			// The scale loses its z part, so a scale of (2,3,1) tiles the texture 2 by 3.
			m_Mat.SetTextureScale ("_MainTex", m_Transform.localScale);
		}
		
		if(m_IsScroll)
		{
			if(m_UseBattleTime)
			{
				// The offset is direction times total elapsed time, not a per-frame sum; for
				// example, (0.1,0) at 5 seconds gives an offset of 0.5.
				m_Mat.SetTextureOffset("_MainTex", m_ScrollDir * BattleTime.currentBattleTime );
			}
			else
			{
				m_Mat.SetTextureOffset("_MainTex", m_ScrollDir * Time.time );
			}
		}
	}
	
	// スケール反映の設定.
	public void SetTransforming(bool _active)
	{
		m_IsTransforming = _active;
	}
	
	public void SetScroll(bool _active)
	{
		m_IsScroll = _active;
		// スクロール有無でマテリアルを切り替え.
		m_Mat = _active ? m_MatList[0] : m_MatList[1];
		renderer.material = m_Mat;
	}
}
