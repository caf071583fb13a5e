/*
 * Keeps a battle clock counted in fixed steps of m_UpdateTime seconds, driven by real time from
 * startup minus time spent paused. Each unpaused Update rebuilds the frame count, fractional frame
 * and milliseconds from the start mark. A requested time scale takes effect at the end of the next
 * unpaused Update, which rebases the start mark and keeps the totals reached so far. Frame and
 * millisecond offsets are added to the getters only while frameOffset is non-zero.
 */
using UnityEngine;
using ElveVia;

public class BattleTime : CMNBehaviour<BattleTime> {
	[SerializeField, DisplayName("更新間隔(秒)")]
	private float m_UpdateTime = 0.03f;

	[SerializeField, DisplayName("経過フレーム数")]
	private int m_FrameCounter;

	private float m_currentBattleFrameSec;
	private float m_TimeScale;
	private float m_RequestTimeScale;
	private float m_StartTime;
	private float m_CurrentBattleTimeMSec;
	private float m_ElapsedBattleTimeMSec;
	private int m_ElapsedFrame;
	private float m_TimeMSecOffset;
	private int m_FrameOffset;

	private bool m_Pause;
	private float m_PauseStartTime;
	private float m_PauseTime;

	public static float updateTime {
		get { return instance.m_UpdateTime; }
	}
	public static float timeScale {
		// The setter only records a request; Update applies it later.
		get { return instance.m_RequestTimeScale; }
		set { instance.m_RequestTimeScale = value; }
	}
	public static float currentBattleTimeMSec {
		get {
			if (instance.m_FrameOffset == 0) return instance.m_CurrentBattleTimeMSec;
			return instance.m_CurrentBattleTimeMSec + instance.m_TimeMSecOffset;
		}
	}
	public static float currentBattleTime {
		get {
			if (instance.m_FrameOffset == 0) return instance.m_CurrentBattleTimeMSec / 1000f;
			return (instance.m_CurrentBattleTimeMSec + instance.m_TimeMSecOffset) / 1000f;
		}
	}
	public static int currentBattleFrame {
		get {
			if (instance.m_FrameOffset == 0) return instance.m_FrameCounter;
			return instance.m_FrameCounter + instance.m_FrameOffset;
		}
	}
	public static float currentBattleFrameSec {
		get { return instance.m_currentBattleFrameSec; }
	}
	public static int frameOffset {
		get { return instance.m_FrameOffset; }
		set {
			instance.m_FrameOffset = value;
			// The millisecond offset uses the time scale in effect when the offset is set: 10
			// frames at 0.03 s and scale 1 give 300 ms.
			instance.m_TimeMSecOffset = ((float)value) * instance.m_UpdateTime * instance.m_TimeScale * 1000;
		}
	}
	public static bool pause {
		get { return instance.m_Pause; }
		set {
			bool oldPause = instance.m_Pause;
			instance.m_Pause = value;
			// The XOR means only real transitions act: pausing records the real time, and resuming
			// adds the paused span to m_PauseTime, so repeated sets of the same value change
			// nothing.
			if (oldPause ^ value)
			{
				if (value) {
					instance.m_PauseStartTime = Time.realtimeSinceStartup;
				} else {
					instance.m_PauseTime += Time.realtimeSinceStartup - instance.m_PauseStartTime;
				}
			}
		}
	}
	public static bool isStop {
		get { return instance.m_Pause; }
	}

	protected void Start ()
	{
		ResetTime(Time.realtimeSinceStartup);
	}

	private void Update()
	{
		// While paused the counters stay frozen, because nothing below runs.
		if (m_Pause) return;

		float currentTime = Time.realtimeSinceStartup;
		float frameTime = currentTime - m_StartTime - m_PauseTime;

		m_currentBattleFrameSec = frameTime / m_UpdateTime * m_TimeScale + (float)m_ElapsedFrame;
		// The count is floored and builds on the frames reached before the last scale change: 0.3
		// s of real time at 0.03 s per step gives 10 frames at scale 1, and 20 at scale 2.
		m_FrameCounter = (int)(frameTime / m_UpdateTime  * m_TimeScale) + m_ElapsedFrame;
		// Milliseconds count frames at the unscaled step length, so those 20 frames at scale 2
		// give 600 ms of battle time for 0.3 s of real time.
		m_CurrentBattleTimeMSec = (float)(m_FrameCounter - m_ElapsedFrame) * m_UpdateTime * 1000f + m_ElapsedBattleTimeMSec;
		if (m_TimeScale != m_RequestTimeScale) {	// TimeScaleの変更要求が来た
			m_TimeScale = m_RequestTimeScale;
			// 変更直前までの時間を覚えておく
			m_ElapsedFrame = m_FrameCounter;
			m_ElapsedBattleTimeMSec = m_CurrentBattleTimeMSec;
			// タイミング調整
			m_StartTime = currentTime;
			m_PauseTime = 0f;
		}
	}

	public void ResetTime(float startTime)
	{
		// A negative start time means now.
		if (startTime < 0f) startTime = Time.realtimeSinceStartup;
		m_TimeScale = 1f;
		m_RequestTimeScale = 1f;
		m_StartTime = startTime;
		m_CurrentBattleTimeMSec = 0f;
		m_ElapsedBattleTimeMSec = 0f;
		m_FrameCounter = 0;
		m_ElapsedFrame = 0;
		m_TimeMSecOffset = 0;
		m_FrameOffset = 0;
		m_Pause = false;
		m_PauseStartTime = 0;
		m_PauseTime = 0;
	}
}
