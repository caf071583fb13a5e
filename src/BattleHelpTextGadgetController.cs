using UnityEngine;

/// <summary>
/// バトルヘルプテキストガジェットコントローラ.
/// </summary>
public class BattleHelpTextGadgetController : WindowBase
{
	/// <summary>
	/// ヘルプテキスト.
	/// </summary>
	[DisplayName("ヘルプテキスト")][SerializeField] private Marquee m_uiText;
	
	/// <summary>
	/// テキスト情報.
	/// </summary>
	private string[]	m_TextList;
	/// <summary>
	/// 待ち用のテキスト（何か流れている些中に新しいテキストが来たとき入れ替えるために入れておく)
	/// </summary>
	private string[]	m_WaitTextList;
	/// <summary>
	/// タイマー.
	/// </summary>
	private float		m_WaitTimer;
	/// <summary>
	/// 待ち時間.
	/// </summary>
	private float		m_WaitSec;
	/// <summary>
	/// テキストの数.
	/// </summary>
	private int			m_TextCount = 0;
	/// <summary>
	/// 表示が終わったら自動的に終了するようにする.
	/// </summary>
	private bool		m_AutoCloseEnable;

	/// <summary>
	/// 表示が終わったら自動的に終了するかのプロパティ.
	/// </summary>
	public bool AutoCloseEnable
	{
		get
		{
			return m_AutoCloseEnable;
		}
		set
		{
			m_AutoCloseEnable = value;
		}
	}
	
	/// <summary>
	/// データセット.
	/// </summary>
	/// <param name="textList">テキストリスト.</param>
	/// <param name="autoCloseEnable">自動クローズ有無.</param>
	public void SetData(string[] textList,bool autoCloseEnable=true)
	{
		// While a delayed open is pending, the text is only queued; Update swaps it in.
		if(m_WaitSec > 0)
		{
			m_WaitTextList = textList;
		}else{
			m_TextList	= textList;
			// textList must hold at least one entry.
			m_uiText.SetText(m_TextList[0]);
			m_TextCount = 0;
		}
		AutoCloseEnable = autoCloseEnable;
	}
	
	public void Update()
	{
		//閉じ中なら何もしない
		if(m_Closing)
			return;
		
		// While a delay is pending nothing runs; when the window opens, the queued list, if any,
		// takes the place of the current one, which then starts from the first line.
		if(m_WaitSec > 0)
		{
			//経過時間が残り時間を超えたら表示を開始させる.
			if(Time.time > m_WaitTimer + m_WaitSec){
				m_WaitSec =0;
				UIPanel panel = gameObject.GetComponent<UIPanel>();
				panel.enabled = true;
				Open();
				if(m_WaitTextList != null)
				{
					m_TextList	= m_WaitTextList;
					m_WaitTextList	= null;
				}
				m_uiText.SetText(m_TextList[0]);
				m_TextCount = 0;
			}
			else
			{
				return;
			}
		}
		
		// When the current line finishes, the controller moves on; after the last line it wraps to
		// the start, or closes if auto close is set.
		if(m_uiText.CheckNext()==false)
		{
			m_TextCount++;
			
			//テキストが最後まで行ったら初期化してクローズに入る
			if(m_TextCount >= m_TextList.Length)
			{
				m_TextCount = 0;
				if(m_AutoCloseEnable)
				{
					Close(false);
					return;
				}
			}
			if(m_TextCount < m_TextList.Length)
			{
				m_uiText.SetNextText(m_TextList[m_TextCount]);
			}
		}
	}

	/// <summary>
	/// オープン.
	/// </summary>
	/// <param name="waitSec">待ちタイマー.</param>
	public void Open(float waitSec)
	{
		m_WaitTimer = Time.time;
		m_WaitSec = waitSec;
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		if(m_WaitSec <= 0)
		{
			panel.enabled = true;
			Open();
		}else{
			//待合中にクローズ状態なら最初からやり直し.
			if(m_Closing)
			{
				// If the window is still closing, the panel is disabled when the close ends
				// instead of the window reopening.
				CloseFunction = ClosePanel;
				return;
			}
			panel.enabled = false;
			// The object is kept active with its panel disabled, so Update can still count down
			// the delay.
			gameObject.SetActive(true);//ビジブルがfalseになって孤児になるので.
		}
	}

	private bool ClosePanel()
	{
		//クローズになったらPanelのenabledをfalseにする.
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		panel.enabled = false;
		return false;
	}
	
	/// <summary>
	/// クローズ.
	/// </summary>
	/// <param name="deleteEnable">Delete enable.</param>
	public override void Close (bool deleteEnable = false)
	{
		// クローズのタイマーにかかるように.
		m_WaitSec = 0;
		base.Close(false);
	}
}
