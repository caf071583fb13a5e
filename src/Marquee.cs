/*
 * Scrolls a label sideways in a repeating cycle. It slides in from x = width to x = 0, waits, then
 * slides left until it is one scaled label width past the origin. Update runs the state machine
 * chosen in Start. deltaTime is the interpolation factor while moving and the elapsed seconds
 * while waiting, and NextMode zeroes it at each change of state. At the end of each pass
 * OnEndTextMove fires, and any queued text replaces the current one before the next pass.
 */
using UnityEngine;

public class Marquee : ElveVia.CMNBehaviour
{
	// 移動タイプ
	enum EMoveType
	{
		eInWaitOut,
	}

	// 移動状態
	enum EMoveMode
	{
		eIN,
		eWAIT,
		eOUT,
	}

	[SerializeField, DisplayName("移動タイプ")]
	private EMoveType m_MoveType;

	[SerializeField] private CMNUILabel label = null;
	private Transform m_LabelTransform = null;

	[SerializeField, DisplayName("イン移動速度"), Tooltip("値が小さいほど遅い")]
	private float first_speed = 5.0f;
	[SerializeField, DisplayName("アウト移動速度"), Tooltip("値が小さいほど遅い")]
	private float second_speed = 0.5f;

	[SerializeField, DisplayName("待機時間"), Tooltip("秒数指定")]
	private float waitTime = 0.5f;
	[SerializeField, DisplayName("表示幅")]
	private int width = 640;

	/// <summary>
	/// endPosition is the negative scaled label width. A label 300 wide at scale 1 gives -300.
	/// </summary>
	private int startPosition, pausePosition, endPosition;
	private bool isMove;
	private float deltaTime;
	private EMoveMode moveMode;
	private delegate void Move();
	private Move m_MoveFunction = null;

	public System.Action OnEndTextMove
	{
		private get;
		set;
	}

	protected void Awake()
	{
		m_LabelTransform = label.transform;
	}

	protected void Start()
	{

		// 移動タイプ判定
		switch(m_MoveType)
		{
			// 左入り->着地->停滞->左出し
			case EMoveType.eInWaitOut:
				
				m_MoveFunction = MoveInWaitOut;
				startPosition = width;
				pausePosition = 0;
				// Needs m_LabelTransform from Awake. The value is taken from the label width at
				// Start and worked out again whenever the text changes.
				endPosition = -(int)(m_LabelTransform.localScale.x * label.width);
				
				break;
		};

		isMove = true;
	}

	// 毎フレーム
	protected void Update()
	{
		// 移動できるか判定
		if(isMove &&
		   m_MoveFunction != null)
		{
			// 移動
			m_MoveFunction();
		}
	}

	// 有効
	public void Enable()
	{
		base.gameObject.SetActive(true);
	}

	// 無効
	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	// 左入り->着地->停滞->左出し
	void MoveInWaitOut()
	{
		switch(moveMode)
		{
			// 入り
			case EMoveMode.eIN:
				
				if(m_LabelTransform != null) 
				{
					// Lerp clamps its factor to 1, so the label stops exactly at pausePosition.
					// With first_speed 5 this happens after about 0.2 seconds.
					float position = Mathf.Lerp(startPosition, pausePosition, deltaTime);
					m_LabelTransform.SetLocalPositionX(position);
					
					// 停滞位置に到着したか
					if((int)m_LabelTransform.localPosition.x <= pausePosition)
					{
						NextMode(EMoveMode.eWAIT);
					}
				}
				
				// The factor grows after the label is placed, so the first frame of a pass puts it
				// exactly at startPosition.
				deltaTime += Time.deltaTime * first_speed;
				break;
				
				// 停滞
			case EMoveMode.eWAIT:
				
				// No speed is applied here, so waitTime is plain seconds of frame time.
				deltaTime += Time.deltaTime;
				if(deltaTime > waitTime)
				{
					NextMode(EMoveMode.eOUT);
				}
				
				break;
				
				// 移動
			case EMoveMode.eOUT:
				
				if(m_LabelTransform != null)
				{
					float position = Mathf.Lerp(pausePosition, endPosition, deltaTime);
					m_LabelTransform.SetLocalPositionX(position);
					
					// 画面外に出たか
					if((int)m_LabelTransform.localPosition.x <= endPosition)
					{
						if(OnEndTextMove != null)
						{
							OnEndTextMove();
						}
						// Reset returns to eIN with deltaTime 0, so the label jumps back to
						// startPosition on the next frame.
						Reset();
					}
				}
				
				// With second_speed 0.5 the exit takes about 2 seconds to reach factor 1.
				deltaTime += Time.deltaTime * second_speed;
				break;
		}
	}
	
	// 次の状態に進める
	void NextMode(EMoveMode mode)
	{
		deltaTime = 0;
		moveMode = mode;
	}
	
	// テキストを設定
	public void SetText(string text)
	{
		label.text = text;
		endPosition = - (int)(m_LabelTransform.localScale.x * label.width);
		NextMode(EMoveMode.eIN);
		// SetText restarts the pass at once and drops any queued text, so the queued text cannot
		// replace this one at the end of the pass.
		nextText = string.Empty;
	}

	private string nextText = string.Empty;

	public void SetNextText(string text)
	{
		nextText = text;
	}
	
	// 移動位置リセット
	private void Reset()
	{
		// Queued text is applied only when a pass ends. Its width sets the new exit point.
		if(!string.IsNullOrEmpty(nextText))
		{
			label.text = nextText;
			endPosition = - (int)(m_LabelTransform.localScale.x * label.width);
			nextText = string.Empty;
		}
		NextMode(EMoveMode.eIN);
	}

	/// <summary>
	/// True while a text is queued and has not yet been swapped in.
	/// </summary>
	public bool CheckNext()
	{
		return !string.IsNullOrEmpty(nextText);
	}
}
