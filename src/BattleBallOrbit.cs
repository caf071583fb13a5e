using UnityEngine;
using Battle;
using ElveVia;

/// <summary>
/// 入力したスタート、ゴールに対して、放物線を描く
/// 時系列で、UnitとBallがそれぞれ取得し、動作する
/// それぞれ整合性のとれるクラスで実装する
/// </summary>
public class BattleBallOrbit : CMNBehaviour
{
    /// <summary>
    /// 0はx 1はy 2はz成分のカーブを保持
    /// </summary>
    [SerializeField, DisplayName("x,y,x成分の座標")]
    private AnimationCurve[]    m_Coord = null;

    /// <summary>
    /// 加速度
    /// </summary>
    [SerializeField,DisplayName("加速度")]
    private AnimationCurve        m_Acceleration = null;
    /// <summary>
    /// ボールのすくうめのため、どのくらい星系を大きくするか(現在未使用）
    /// </summary>
    [SerializeField, DisplayName( "コライダーサイズ" )]
    private AnimationCurve m_CollSize = null;

    /// <summary>
    /// ボールを大きく見せるための拡大比率
    /// </summary>
    [DisplayName( "見た目のサイズ" )]
    [SerializeField]
    private AnimationCurve m_ShowSize = null;

    /// <summary>
    /// どのくらいの所要時間で行うか？
    /// </summary>
    [SerializeField, DisplayName("所要時間倍率")]
    private float                m_TimeScale;
    /// <summary>
    /// 放物線の始点と終点
    /// </summary>
    private Transform[]        m_endPoints = null;

    private Vector3            m_tmpPosition;    // 仮置き用

    private Vector3             m_tmpCord;

    /// <summary>
    /// 放物線の時間倍率
    /// </summary>
    public float M_TimeScale
    {
        get
        {
            return m_TimeScale;
        }
    }

    

    /// <summary>
    /// カーブから軌道を描く
    /// </summary>
    /// <param name="_t"> 0～1 % </param>
    public Vector3 GetNowPosition( float _t )
    {
        // m_Coord needs at least 3 curves, for x, y and z, or this index throws.
        for( int i = 0; i < 3; ++i )
        {
            // Each axis offset is rounded to 3 decimals, the same rounding used elsewhere in
            // battle calculations.
            m_tmpCord[i] = BattleUtil.ToHalfAdjust( m_Coord[i].Evaluate( _t ), 3 );
        }
        // The straight line between the endpoints is linearly interpolated and the curve offsets
        // are added on top. The curves should evaluate near zero at t=0 and t=1, or the ball will
        // not start and end on the points.
        return (1-_t) * m_endPoints[0].position + _t * m_endPoints[1].position + m_tmpCord;
    }

    

	// Use this for initialization
	void Start ()
    {
        
	}

    /// <summary>
    /// 始点と終点を設定する
    /// </summary>
    /// <param name="_start"></param>
    /// <param name="_finish"></param>
    public void Initialize(Transform _start,Transform _finish)
    {
        // A fresh array is made on each call, so re-initializing swaps both endpoints. Any
        // previously returned positions are unaffected.
        m_endPoints = new Transform[2];
        m_endPoints[0] = _start;

        m_endPoints[1] = _finish ;
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
