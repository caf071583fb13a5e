/*
 * Shows a queue of notice messages one after another, sliding each in, holding it and sliding it
 * out with a single legacy animation clip. SetData turns numeric codes into texts and starts the
 * first message. Update then runs a small state machine over AnimationAction each time the clip
 * stops playing. The same "NoticeIn" clip is played forward to show a message and backward to hide
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoticeWidget : WindowBase {

	public enum AnimationAction
	{
		Wait,
		Up,
		Stop,
		Down,
	};

	[DisplayName("テキストラベル"), SerializeField]
	private CMNUILabel m_TextLabel;

	[DisplayName("アニメーション"), SerializeField]
	private Animation m_Animation;

	private List<string> m_LabelList;
	private bool m_Performance = false;
	private int m_ActionPattern = 0;
	private int m_NowLabelListNum = 0;
	private int m_StartTime;
	// 経過時刻(秒)
	private int m_TimeElapsed = 0;

	public override void Awake()
	{
		// 各サブコンポーネント初期化
		base.Awake();
		// Init turns the label on, so it is hidden again here until SetData supplies text.
		Init();
		m_TextLabel.gameObject.SafeActive(false);
	}


	/// <summary>
	/// Rewinds the clip to its start at normal speed and resets the queue position and the state.
	/// </summary>
	public void Init()
	{

		m_Animation["NoticeIn"].time = 0.0f;
		m_Animation["NoticeIn"].speed = 1.0f;
		m_Animation.Stop();
		m_ActionPattern = 0;
		m_NowLabelListNum = 0;
		m_TimeElapsed = 0;

		m_Performance = false;
		m_TextLabel.gameObject.SafeActive(true);
	}

	public void SetData(int[] _noticeData)
	{
		Init();

		if (_noticeData == null || _noticeData.Length == 0)
		{
			return;
		}

		m_LabelList = new List<string>();
		int itemCount = _noticeData != null ? _noticeData.Length : 0;

		for (int i = 0; i < itemCount; i++)
		{
			// とりあえず設定されたものの表示を可能にする表示
			string text = string.Empty;

			// Only codes 1 and 2 map to text; any other code adds an empty string, which still
			// gets its own slide cycle.
			if (_noticeData[i] == 1)
			{ 
				text = ElveVia.TextData.GetText("Home", 61000);
			}
			if (_noticeData[i] == 2)
			{ 
				text = ElveVia.TextData.GetText("Home", 61001);
			}

			m_LabelList.Add(text);
		}

		if (m_LabelList[m_NowLabelListNum] != null )
		{
			m_TextLabel.text = m_LabelList[m_NowLabelListNum];
			m_Performance = true;
			m_ActionPattern = (int)AnimationAction.Up;
			m_Animation.Play();

			ElveVia.SEPlayer.PlayOneShot("se_001_notice");
		}
	}

	void Update()
	{
		if (m_Performance == false)
		{
			return;
		}

		if (m_Animation.isPlaying == false)
		{

			switch (m_ActionPattern)
			{
				case (int) AnimationAction.Wait :
					break;
				case (int)AnimationAction.Up :

					m_ActionPattern = (int)AnimationAction.Stop;

					float time = m_Animation["NoticeIn"].length;
					m_Animation["NoticeIn"].time = time;
					// Parks the clip at its end with negative speed so the next Play runs it in
					// reverse to slide the notice out.
					m_Animation["NoticeIn"].speed = -1;
					m_StartTime = (int)Time.realtimeSinceStartup;
					break;
				case (int)AnimationAction.Stop :

					int time2 = (int)Time.realtimeSinceStartup;
					// Both times are truncated to whole seconds, so the hold can be shorter than 2
					// seconds; a start at 10.9 and a check at 12.0 give 12 - 10 = 2.
					m_TimeElapsed = time2 - m_StartTime;

					if (m_TimeElapsed >= 2)
					{
						m_ActionPattern = (int)AnimationAction.Down;
						m_Animation.Play();
					}
					break;
				case (int)AnimationAction.Down :

					m_ActionPattern = (int)AnimationAction.Wait;
					// Restores forward playback before the next message or before the queue ends.
					m_Animation["NoticeIn"].time = 0.0f;
					m_Animation["NoticeIn"].speed = 1.0f;

					if (m_NowLabelListNum < m_LabelList.Count - 1)
					{
						m_NowLabelListNum++;

						m_TextLabel.text = m_LabelList[m_NowLabelListNum];
						m_ActionPattern = (int)AnimationAction.Up;
						m_Animation.Play();

						ElveVia.SEPlayer.PlayOneShot("se_001_notice");
					}
					else
					{
						m_Performance = false;
					}

					break;
			}
		}
	}


	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
