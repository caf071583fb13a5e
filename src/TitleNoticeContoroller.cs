/*
 * Title-screen notice that fills four labels from text data in SetData. Once the configured wait
 * has passed, it closes itself and runs the given callback once.
 */
using UnityEngine;

/// <summary>
/// タイトル時の注意喚起
/// </summary>
public class TitleNoticeContoroller : AppWindowBase
{
	[DisplayName("注意(タイトル)")]
	[SerializeField]
	private CMNUILabel m_LabelNoticeTitle;
	[DisplayName("注意(内容)")]
	[SerializeField]
	private CMNUILabel m_LabelNoticeText;

	[DisplayName("20歳未満(タイトル)")]
	[SerializeField]
	private CMNUILabel m_LabelMinorTitle;
	[DisplayName("20歳未満(内容)")]
	[SerializeField]
	private CMNUILabel m_LabelMinorText;

	/// <summary>
	/// 待機時間
	/// </summary>
	[DisplayName("待機秒数")]
	[SerializeField]
	private int m_WaitTime = 0;

	/// <summary>
	/// 実行時間
	/// </summary>
	private int m_SetTime = 0;

	/// <summary>
	/// 終了時間
	/// </summary>
	private int m_CountTime = 0;

	private System.Action m_EndFunc;

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// Whole-second arithmetic: a wait of 3 set at 10.7 stores 13, and work turns negative once
		// the truncated clock reads 14, i.e. 3.3 seconds later. The delay therefore falls between
		// m_WaitTime and m_WaitTime + 1 seconds.
		int work = m_CountTime - (int)Time.realtimeSinceStartup;
		if (work < 0 && m_EndFunc != null)
		{
			Close(false);
			m_EndFunc();
			// Cleared after the call so the close and the callback happen only once. Before
			// SetData, or with a null action, nothing happens here.
			m_EndFunc = null;
		}
	}

	/// <summary>
	/// データ初期化
	/// </summary>
	public void SetData( System.Action _aciton)
	{
		m_EndFunc = _aciton;
		m_SetTime = (int)Time.realtimeSinceStartup;
		m_CountTime = (int)Time.realtimeSinceStartup + m_WaitTime;

		m_LabelNoticeTitle.SafeText(ElveVia.TextData.GetText("Title" , 100001));
		m_LabelNoticeText.SafeText(ElveVia.TextData.GetText("Title" , 100002));
		m_LabelMinorTitle.SafeText(ElveVia.TextData.GetText("Title" , 100003));
		m_LabelMinorText.SafeText(ElveVia.TextData.GetText("Title" , 100004));
	}

}
