/*
 * Draws one two-point segment with a LineRenderer and scrolls its texture while active.
 * SetPosition is the single write path for endpoints: it caches the point, draws a slightly raised
 * copy and re-tiles the texture to the segment length. Update scrolls the texture and, while the
 * move or shrink state is set, feeds interpolated points back through SetPosition. SetMainTexture
 * chooses which public speed drives the scroll.
 */
using UnityEngine;

/// <summary>
/// キャッチモード時のライントレース
/// </summary>
[RequireComponent( typeof( LineRenderer ) )]
public class BattleLine : ElveVia.CMNBehaviour
{
    //------------------------------------------------------------------------------------
    // メンバ.
    //------------------------------------------------------------------------------------
    /// <summary> ライン </summary>
    private LineRenderer m_Line;
    /// <summary> 線の座標配列 </summary>
    private Vector3[] m_Pos;
    /// <summary> 有効なら各座標記憶 </summary>
    private bool m_Enable;
    /// <summary> テクスチャスケールを元に戻すための経過時間 </summary>
    private float m_TmpShrinkEndTime;
    /// <summary> 片端の縮退モードか否か </summary>
    private bool m_DoShrink;
	/// <summary> スクロール速度のタメ </summary>
	private float m_ScrollSpeed;
    /// <summary> 決定線の移動速度 </summary>
    public float m_LineSpeedValid;
    /// <summary> キャンセル線の移動速度 </summary>
    public float m_LineSpeedInvalid;

    /// <summary> 移動完了受付 </summary>
    private bool[] m_MoveEndPt;
    /// <summary> [][移動区切りの経過時間, 区切りまでの時間] </summary>
    private float[,] m_MoveSecInfo;
    /// <summary> [][移動前端点座標, 着地点端点座標] </summary>
    private Vector3[,] m_MovePosList;

    // ----------------------------------------------
    // 処理
    // ----------------------------------------------

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        m_Pos       = new Vector3[2];
	    m_Line      = this.GetComponent< LineRenderer >();
        m_MoveEndPt = new bool[2];
        m_MoveSecInfo = new float[2, 2];
        m_MovePosList = new Vector3[2, 2];
        m_Line.SetWidth( 0.125f, 0.05f );
    }
    
    /// <summary>
    /// 線引き情報をクリア
    /// </summary>
    public void ClearLine()
    {
        // Only the drawn points are zeroed; m_Pos keeps its last values, and clearing m_Enable
        // stops Update until the next SetPosition call turns it back on.
        m_Line.SetPosition( 0, Vector3.zero );
        m_Line.SetPosition( 1, Vector3.zero );
        m_Enable = false;
    }

    /// <summary>
    /// 移動受付情報リセット
    /// </summary>
    void ResetSegMoveInfo( int _which )
    {
        m_MoveEndPt[ _which ] = false;
        m_MoveSecInfo[ _which, 0 ] = 0.0f;
        m_MoveSecInfo[ _which, 1 ] = 0.0f;
        m_MovePosList[ _which, 0 ] = Vector3.zero;
        m_MovePosList[ _which, 1 ] = Vector3.zero;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        if ( !m_Enable )
            return;

		// 定速でスクロールさせる
		SetTextureOffset( Vector2.right * m_ScrollSpeed * Time.time * 0.5f );

        // 端点移動(ライン端点の飛び移動中は移動先登録の更新を止める)
        for ( int ptKey=0; ptKey<2; ptKey++ )
        {
            if ( m_MoveEndPt[ ptKey ] )
            {
                m_MoveSecInfo[ ptKey, 0 ] += Time.deltaTime;
                // Once elapsed time passes the stored duration, the endpoint snaps to its target
                // and its move data is cleared; until then it lies on the straight line between
                // them, e.g. 0.15 s into a 0.3 s move puts it halfway.
                if ( m_MoveSecInfo[ ptKey, 1 ] < m_MoveSecInfo[ ptKey, 0 ] )
                {
                    SetPosition( ptKey, m_MovePosList[ ptKey, 1 ] );
                    ResetSegMoveInfo( ptKey );
                }
                else
                {
                    SetPosition( ptKey, m_MovePosList[ ptKey, 0 ] + ( m_MovePosList[ ptKey, 1 ] - m_MovePosList[ ptKey, 0 ] ) * ( m_MoveSecInfo[ ptKey, 0 ] / m_MoveSecInfo[ ptKey, 1 ] ) );
                }
            }
        }

        if ( !m_DoShrink )
            return;

        // The shrink window closes once Time.time passes m_TmpShrinkEndTime. Until then end 1 is
        // recomputed from the stored ends, scaled by the seconds left. SetPosition stores that
        // result back into m_Pos[1], so each frame scales the previous frame's result.
        if ( m_TmpShrinkEndTime < Time.time )
        {
            m_DoShrink = false;
            return;
        }

        // 終端座標
	    SetPosition( 1, m_Pos[0] + ( m_Pos[ 1 ] - m_Pos[ 0 ] ) * ( m_TmpShrinkEndTime - Time.time ) );
    }

    /// <summary>
    /// メインテクスチャ指定
    /// </summary>
    /// <param name="_tex"></param>
    public void SetMainTexture( Texture _tex, bool _isValid )
    {
		m_Line.material.mainTexture = _tex;
        // Update reads this choice on later frames.
        m_ScrollSpeed = _isValid ? m_LineSpeedValid : m_LineSpeedInvalid;
    }

    /// <summary>
    /// 座標を設定
    /// </summary>
    public bool SetPosition( int _key, Vector3 _pos )
    {
        m_Enable = true;
        m_Pos[ _key ] = _pos;
        // The drawn point sits 0.1 above the stored one, while m_Pos keeps the ground value used
        // for lengths and interpolation.
        m_Line.SetPosition( _key, _pos + Vector3.up * 0.1f );
		
        // テクスチャ縮小率調整
        m_Line.material.SetTextureScale( "_MainTex", new Vector2( (m_Pos[1] - m_Pos[0]).magnitude * 1.0f/4.0f, 1.0f ) );
        // Tiling x is length divided by four, so an 8-unit segment repeats the texture twice; the
        // result is always true.
        return true;
    }

    /// <summary>
    /// テクスチャスケールの設定
    /// </summary>
    /// <param name="_scale"></param>
    void SetTextureScale( Vector2 _scale )
    {
        // Opens a one-second shrink window; the width falls as tiling grows: x=0 gives 0.2, x=5
        // gives 0.1.
        m_TmpShrinkEndTime = Time.time + 1.0f;

        m_Line.material.SetTextureScale( "_MainTex", _scale );
		m_Line.SetWidth( 1.0f/(_scale.x+5.0f), 1.0f/(_scale.x+5.0f) );
    }

    /// <summary>
    /// テクスチャオフセットの設定
    /// </summary>
    /// <param name="_offset"></param>
    void SetTextureOffset( Vector2 _offset )
    {
        // Mathf.Repeat keeps x in [0,1), e.g. 2.3 becomes 0.3.
        _offset.x = Mathf.Repeat( _offset.x, 1.0f );
        m_Line.material.SetTextureOffset( "_MainTex", _offset );
    }
}
