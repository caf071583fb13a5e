/*
 * Counts a long value toward a target and writes it to every label, with optional comma grouping.
 * Setting CurrentValue or TargetValue during an animation works out the speed again through Play.
 * Update moves the value by speed times frame time. Stop snaps the value to the target and raises
 * OnAnimationStopped.
 */
using UnityEngine;

public class NumberRole : ElveVia.CMNBehaviour
{
	public enum FormatType
	{
		[DisplayName("無し")] Nothing,
		[DisplayName("カンマ区切り")] Comma,
	}

	[SerializeField, DisplayName("アニメーションさせるラベル")] private CMNUILabel[] m_Labels;
	[SerializeField, DisplayName("数値のフォーマット方法")] private FormatType m_FormatType;
	[SerializeField, DisplayName("1秒あたりの変化量"), IntClamp(1)] private int m_StepValue = 1000;
	[SerializeField, DisplayName("最大アニメーション秒"), FloatClamp(0.001f), Tooltip("ここで指定した秒数を超えてアニメーションする場合は\n1秒あたりの変化量が大きくなるよう調整されます")] private float m_MaxAnimationSec = 2f;

	public event System.Action OnAnimationStopped;

	readonly string[] VALUE_FORMAT = new string[]
	{
		string.Empty,
		"#,0",
	};

	private long m_CurrentValue;
	public long CurrentValue {
		get {return m_CurrentValue;}
		set
		{
			m_CurrentValue = value;
			// When idle, the label updates at once. Setting TargetValue while idle changes nothing
			// until Play is called.
			if (IsAnimation)
			{
				Play();
			}
			else
			{
				SetLabel(m_CurrentValue);
			}
		}
	}

	private long m_TargetValue;
	public long TargetValue {
		get {return m_TargetValue;}
		set
		{
			m_TargetValue = value;
			if (IsAnimation)
			{
				Play();
			}
		}
	}

	private bool m_IsAnimation;
	public bool IsAnimation { get { return m_IsAnimation; } }

	private double m_MoveSpeed;
	private double m_Fraction;

	/// <summary>
	/// Drops the subscribers so they are not kept alive.
	/// </summary>
	private void OnDestroy()
	{
		OnAnimationStopped = null;
	}

	private void Update()
	{
		if (m_IsAnimation)
		{
			// The fractional part is carried over between frames, so a small speed still advances.
			m_Fraction += m_MoveSpeed * Time.deltaTime;
			long step = (long)m_Fraction;
			m_Fraction -= step;
			m_CurrentValue += step;
			SetLabel(m_CurrentValue);

			// The sign of the speed gives the direction. If the value already equals the target at
			// Play, the speed is +m_StepValue and the animation stops on the first frame.
			if (0.0 < m_MoveSpeed)
			{
				if (m_CurrentValue >= m_TargetValue)
				{
					Stop();
				}
			}
			else
			{
				if (m_CurrentValue <= m_TargetValue)
				{
					Stop();
				}
			}
		}
	}

	public void Play()
	{
		m_IsAnimation = true;

		// 1秒あたりに変化する値を決定
		double diff = m_TargetValue - m_CurrentValue;
		// The speed is m_StepValue per second unless that would take longer than
		// m_MaxAnimationSec. For example, going from 0 to 10000 with a step of 1000 needs 10 s,
		// which is over a 2 s maximum, so the speed becomes 5000 per second.
		if (System.Math.Abs(diff / m_StepValue) > m_MaxAnimationSec)
		{
			m_MoveSpeed = diff / m_MaxAnimationSec;
		}
		else
		{
			m_MoveSpeed = m_StepValue;

			// 数値が大きくなるなら正の数にする
			if (m_TargetValue < m_CurrentValue)
			{
				m_MoveSpeed *= -1.0;
			}
		}
	}

	public void Stop()
	{
		if (m_IsAnimation)
		{
			m_CurrentValue = m_TargetValue;
			SetLabel(m_CurrentValue);

			m_IsAnimation = false;

			if (OnAnimationStopped != null)
			{
				OnAnimationStopped.Invoke();
			}
		}
	}

	private void SetLabel(long val)
	{
		// The format enum indexes VALUE_FORMAT, so 1234567 shows as "1234567" with Nothing and
		// "1,234,567" with Comma.
		string str = val.ToString(VALUE_FORMAT[(int)m_FormatType]);
		foreach (CMNUILabel label in m_Labels)
		{
			label.SafeText(str);
		}
	}
}
