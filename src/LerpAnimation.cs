/*
 * Moves and scales this transform from its current state to a target over a given time, using
 * world or local position. SetData records the start values and enables the component. Update,
 * which runs only while enabled, advances the time and interpolates linearly. On completion it
 * snaps to the end, disables itself and fires OnAnimeEnd once. A length of zero or less jumps
 * straight to the end inside SetData.
 */
using UnityEngine;

using ElveVia;

public class LerpAnimation : ElveVia.CMNBehaviour 
{
	public delegate void AnimationEndFunc();

	public enum EMode
	{
		Absolute,	// 絶対座標
		Local,		// ローカル座標
	}

	private float m_AnimeTime;
	private float m_AnimeLength = -1;

	private Vector3 m_StartPos;
	private Vector3 m_EndPos;
	private Vector3 m_StartScale = Vector3.one;
	private Vector3 m_EndScale = Vector3.one;
	private EMode m_Mode;

	/// <summary>
	/// Cleared after each call, so the callback fires once per animation. Assign it before SetData,
	/// because a non-positive length fires it inside SetData.
	/// </summary>
	public AnimationEndFunc OnAnimeEnd { private get; set; }
    public void SetData(EMode mode, Vector3 endPos, Vector3 endScale, float animeLength, float delayTime = 0.0f)
	{
		m_Mode = mode;

		// アニメの時間が0以下なら最後の場所に移動しておく
		if ( animeLength <= 0 ) {
			transform.localScale = endScale;
			if (m_Mode == EMode.Absolute) {
				transform.position = endPos;
			} else {
				transform.localPosition = endPos;
			}
			enabled = false;

			if (OnAnimeEnd != null) {
				OnAnimeEnd();
			}
			OnAnimeEnd = null;

			return;
		}
	
		// 開始位置を格納しておく
		if (m_Mode == EMode.Absolute) {
			m_StartPos = transform.position;
		} else {
			m_StartPos = transform.localPosition;
		}
		// Scale is always local, whatever the mode.
		m_StartScale = transform.localScale;
		m_EndPos = endPos;
		m_EndScale = endScale;

		// アニメの動作量
		m_AnimeLength = animeLength;
		// A negative start time adds the delay. With delay 0.5 and length 2, movement begins after
		// 0.5 s and ends 2.5 s after SetData.
		m_AnimeTime = -delayTime;

		// アニメを起動する
		enabled = true;
	}

	public void Update()
	{
		m_AnimeTime += Time.deltaTime;

		// 完了判定
		if ( m_AnimeLength <= m_AnimeTime ) {
			if (m_Mode == EMode.Absolute) {
				transform.position = m_EndPos;
			} else {
				transform.localPosition = m_EndPos;
			}
			transform.localScale = m_EndScale;
			enabled = false;

			if (OnAnimeEnd != null) {
				OnAnimeEnd();
			}
			OnAnimeEnd = null;

			return;
		}

		if ( m_AnimeTime < 0 ) {
			return;
		}

		// For example, time 0.5 with length 2 gives rate 0.25, a quarter of the way from start to
		// end.
		float rate = m_AnimeTime / m_AnimeLength;

		if (m_Mode == EMode.Absolute) {
			transform.position = Vector3.Lerp(m_StartPos, m_EndPos, rate);
		} else {
			transform.localPosition = Vector3.Lerp(m_StartPos, m_EndPos, rate);
		}
		transform.localScale = Vector3.Lerp(m_StartScale, m_EndScale, rate);
	}
}
