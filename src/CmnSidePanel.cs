/*
 * Puts a single texture on up to four edge textures of a panel and skips any edge that is
 * unassigned.
 */
using ElveVia;
using UnityEngine;

public class CmnSidePanel : CMNBehaviour
{

	#region フィールド

	[SerializeField] [DisplayName("上")]
	private UITexture m_UpTexture;

	[SerializeField] [DisplayName("下")]
	private UITexture m_DownTexture;

	[SerializeField] [DisplayName("左")]
	private UITexture m_LeftTexture;

	[SerializeField] [DisplayName("右")]
	private UITexture m_RightTexture;

	#endregion

	#region メソッド

	/// <summary>
	/// Passing null sets the texture to null on every assigned edge.
	/// </summary>
	public void SetData( Texture tex )
	{
		if( m_UpTexture != null ) {
			m_UpTexture.mainTexture = tex;
		}

		if( m_DownTexture != null ) {
			m_DownTexture.mainTexture = tex;
		}

		if( m_LeftTexture != null ) {
			m_LeftTexture.mainTexture = tex;
		}

		if( m_RightTexture != null ) {
			m_RightTexture.mainTexture = tex;
		}
	}

	#endregion
}
