using UnityEngine;

/// <summary>
/// Experience gauge: fills between the experience of the current level (from) and of the next (to); a next
/// level of 0 (the maximum is reached) shows it full. add is experience about to be gained, shown on the
/// second bar.
/// </summary>
public class ExpGauge : MonoBehaviour
{
	[DisplayName("経験値バー")]
	[SerializeField]
	private UIProgressBar m_Bar;

	[DisplayName("加算経験値バー")]
	[SerializeField]
	private UIProgressBar m_AddBar;

	public void SetData(int exp, int add, int from, int to)
	{
		if (m_Bar == null)
		{
			m_Bar = GetComponentInChildren<UIProgressBar>(true);
		}
		if (m_Bar != null)
		{
			m_Bar.value = Rate(exp, from, to);
		}
		if (m_AddBar != null)
		{
			m_AddBar.value = Rate(exp + add, from, to);
		}
	}

	private static float Rate(int exp, int from, int to)
	{
		if (to <= 0 || to <= from)
		{
			return 1f;
		}
		return Mathf.Clamp01((float)(exp - from) / (to - from));
	}
}
