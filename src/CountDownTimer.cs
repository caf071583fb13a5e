using System;
using UnityEngine;

/// <summary>
/// Counts seconds down in real time: SetCount starts it, m_CountEvent is called each second that passes and
/// m_EndEvent once when it reaches 0. Reset stops it.
/// </summary>
public class CountDownTimer : MonoBehaviour
{
	public Action m_CountEvent;
	public Action m_EndEvent;

	private bool m_Counting = false;
	private float m_EndTime = 0f;
	private int m_LastCount = 0;

	/// <summary>
	/// Starts counting down from sec seconds.
	/// </summary>
	public void SetCount(int sec)
	{
		m_EndTime = Time.realtimeSinceStartup + sec;
		m_LastCount = Math.Max(sec, 0);
		m_Counting = true;
	}

	/// <summary>
	/// Stops counting; the count is 0 until the next SetCount.
	/// </summary>
	public void Reset()
	{
		m_Counting = false;
		m_EndTime = 0f;
		m_LastCount = 0;
	}

	/// <summary>
	/// Whole seconds left (rounded up).
	/// </summary>
	public int GetCount()
	{
		if (!m_Counting)
		{
			return m_LastCount;
		}
		return Math.Max(Mathf.CeilToInt(m_EndTime - Time.realtimeSinceStartup), 0);
	}

	/// <summary>
	/// The time left as hours:minutes:seconds.
	/// </summary>
	public string GetCountString()
	{
		return CMNUtil.StrTimeCountHMS(GetCount());
	}

	private void Update()
	{
		if (!m_Counting)
		{
			return;
		}
		int count = GetCount();
		if (count == m_LastCount)
		{
			return;
		}
		m_LastCount = count;
		if (m_CountEvent != null)
		{
			m_CountEvent();
		}
		if (count <= 0)
		{
			m_Counting = false;
			if (m_EndEvent != null)
			{
				m_EndEvent();
			}
		}
	}
}
