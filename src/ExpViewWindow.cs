/*
 * Positions an experience popup horizontally from a given position and fills its label with the
 * player's current experience and the amount still needed for the next level.
 */
using UnityEngine;

public class ExpViewWindow : WindowBase
{
	// 表示ラベル
	[SerializeField]
	[DisplayName("表示ラベル")]
	CMNUILabel m_Label;

	// 背景スプライト
	[SerializeField]
	[DisplayName("背景スプライト")]
	UISprite m_SpriteBG;

	[SerializeField]
	[DisplayName("生成位置調整用")]
	float m_PosXMove;

	public void SetData(Vector3 _pos)
	{
		// f is half the background width; for _pos.x above -50 the popup shifts by three halves
		// instead of one, so width 200 at x 0 lands at -300 rather than -100 (before m_PosXMove).
		float f = m_SpriteBG.width / 2.0f;

		//positionを上手く取得できてないと思われるので、エッジ部分で生成した場合はポジションの調整を行う
		if(_pos.x > -50f)
		{
			transform.localPosition = new Vector3(_pos.x - f*3f + m_PosXMove, transform.localPosition.y, transform.localPosition.z);
		}
		else
		{
			transform.localPosition = new Vector3(_pos.x - f + m_PosXMove, transform.localPosition.y, transform.localPosition.z);
		}

		Cosmicball.LevelData level = Cosmicball.RuntimeData.Level;

		// An exp_to of 0 shows 0 remaining; exp 120 with exp_to 200 shows 80.
		int next_lv = level.exp_to == 0 ? 0 : level.exp_to - level.exp;

		m_Label.SafeText ( CMNUtil.StrFormat( 
		                                     	ElveVia.TextData.GetText("Caption", 421000),
		                                    	new string[]{level.exp.ToString(),next_lv.ToString()}) ); 
	}
}
