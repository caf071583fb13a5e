/*
 * Moves three background objects sideways by the scroll view's x movement each frame, scaled by
 * m_ScrollSpeed. Each object wraps by 2880 when it reaches ±1920, so the backgrounds repeat.
 * m_scrollPos keeps the previous scroll x between frames and, inside Update, briefly holds the
 * scaled change.
 */
using UnityEngine;

public class ScrollBGManager : ElveVia.CMNBehaviour
{
	// 親オブジェクト
	[SerializeField, DisplayName("Center")] private GameObject m_CenterObj = null;
	[SerializeField, DisplayName("Left")] private GameObject m_LeftObj = null;
	[SerializeField, DisplayName("Right")] private GameObject m_RightObj = null;
	[SerializeField, DisplayName("ScrollView")] private UIScrollView m_ScrollView = null;

	// 1回前のスクロールバーの位置の取得用
	private float m_scrollPos = 0;

	[SerializeField, DisplayName("ScrollSpeed")] private float m_ScrollSpeed = 1;


	private void Update()
	{
		// スクロール量の計算
		m_scrollPos = (m_ScrollView.transform.localPosition.x - m_scrollPos) * m_ScrollSpeed;


		// Centerの移動
		m_CenterObj.transform.localPosition += new Vector3(m_scrollPos, 0);

		// Centerの位置の調整
		if(m_CenterObj.transform.localPosition.x >= 1920)
		{
			// An object at 1920 jumps to -960. The same wrap rule is applied to all three objects.
			m_CenterObj.transform.localPosition = new Vector3(m_CenterObj.transform.localPosition.x - 2880,
			                                                  m_CenterObj.transform.localPosition.y);
		}
		if(m_CenterObj.transform.localPosition.x <= -1920)
		{
			m_CenterObj.transform.localPosition = new Vector3(m_CenterObj.transform.localPosition.x + 2880,
			                                                  m_CenterObj.transform.localPosition.y);
		}


		// Left移動
		m_LeftObj.transform.localPosition += new Vector3(m_scrollPos, 0);

		// Leftの位置の調整
		if(m_LeftObj.transform.localPosition.x >= 1920)
		{
			m_LeftObj.transform.localPosition = new Vector3(m_LeftObj.transform.localPosition.x - 2880,
			                                                  m_LeftObj.transform.localPosition.y);
		}
		if(m_LeftObj.transform.localPosition.x <= -1920)
		{
			m_LeftObj.transform.localPosition = new Vector3(m_LeftObj.transform.localPosition.x + 2880,
			                                                  m_LeftObj.transform.localPosition.y);
		}


		// Right移動
		m_RightObj.transform.localPosition += new Vector3(m_scrollPos, 0);

		// Rightの位置の調整
		if(m_RightObj.transform.localPosition.x >= 1920)
		{
			m_RightObj.transform.localPosition = new Vector3(m_RightObj.transform.localPosition.x - 2880,
			                                                  m_RightObj.transform.localPosition.y);
		}
		if(m_RightObj.transform.localPosition.x <= -1920)
		{
			m_RightObj.transform.localPosition = new Vector3(m_RightObj.transform.localPosition.x + 2880,
			                                                  m_RightObj.transform.localPosition.y);
		}

		// Must come last so that it stores the raw position for the next frame. On the first frame
		// the change is the full x, because the field starts at 0.
		m_scrollPos = m_ScrollView.transform.localPosition.x;
	}
}
