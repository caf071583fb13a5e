/*
 * Moves the arrow to the given local x and y, keeping its z, and sets the label text through
 * SafeText.
 */
using UnityEngine;
using ElveVia;

public class TutorialTextArrow : CMNBehaviour
{
	#region Serialize Private Members
	
	/// <summary>
	/// 表示用のラベルオブジェクト
	/// </summary>
	[DisplayName("ラベル")]
	[SerializeField]
	private UILabel m_LabelText;
	
	#endregion
	
	public void SetData(int posX, int posY, string text)
	{
		var pos = transform.localPosition;
		pos.x = posX;
		pos.y = posY;
		transform.localPosition = pos;

		m_LabelText.SafeText(text);
	}
}
