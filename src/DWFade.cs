using System;
using UnityEngine;

/// <summary>
/// Screen fade: FadeOut darkens the screen (covers it with the fade colour), FadeIn clears it again, each over
/// m_FadeTime seconds (real time), then calls the given callback. The cover is the widget on this object or
/// below it.
/// </summary>
public class DWFade : MonoBehaviour
{
	[DisplayName("フェード時間(秒)")]
	[SerializeField]
	private float m_FadeTime = 0.5f;

	private UIWidget m_Widget;
	private Color m_Color = Color.black;
	private float m_From;
	private float m_To;
	private float m_Time;
	private float m_Duration;
	private Action m_Callback;
	private bool m_Fading = false;

	private UIWidget Widget
	{
		get
		{
			if (m_Widget == null)
			{
				m_Widget = GetComponentInChildren<UIWidget>(true);
			}
			return m_Widget;
		}
	}

	private float Alpha
	{
		get { return Widget != null ? Widget.alpha : m_Color.a; }
		set
		{
			m_Color.a = value;
			if (Widget != null)
			{
				Widget.color = m_Color;
			}
		}
	}

	/// <summary>
	/// Darkens the screen over time seconds (0: at once).
	/// </summary>
	public void FadeOut(float time)
	{
		StartFade(1f, time, null);
	}

	public void FadeOut(Action callback)
	{
		StartFade(1f, m_FadeTime, callback);
	}

	public void FadeIn(Action callback)
	{
		StartFade(0f, m_FadeTime, callback);
	}

	/// <summary>
	/// Colour of the cover (its alpha stays as the fade has it).
	/// </summary>
	public void SetColor(Color color)
	{
		float alpha = Alpha;
		m_Color = color;
		Alpha = alpha;
	}

	private void StartFade(float to, float time, Action callback)
	{
		m_From = Alpha;
		m_To = to;
		m_Time = 0f;
		m_Duration = time;
		m_Callback = callback;
		m_Fading = true;
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			EndFade();
		}
	}

	private void Update()
	{
		if (!m_Fading)
		{
			return;
		}
		m_Time += Time.unscaledDeltaTime;
		if (m_Time >= m_Duration)
		{
			EndFade();
		}
		else
		{
			Alpha = Mathf.Lerp(m_From, m_To, m_Time / m_Duration);
		}
	}

	private void EndFade()
	{
		m_Fading = false;
		Alpha = m_To;
		Action callback = m_Callback;
		m_Callback = null;
		if (callback != null)
		{
			callback();
		}
	}
}
