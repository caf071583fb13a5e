/*
 * Owns a pool of BattleLine segments forming a polyline: segment i runs from vertex i to vertex
 * i+1 of m_VtxList. As built by ClearLine and AddLine, that list holds one more entry than
 * lineCount. SetPosition moves a vertex either at once or through a short glide that Update runs.
 * Pooled segments beyond lineCount are kept for reuse, not destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ライン管理クラス
/// </summary>
public class BattleLineManager : ElveVia.CMNBehaviour< BattleManager >
{
    //------------------------------------------------------------------------------------
    // メンバ.
    //------------------------------------------------------------------------------------
    /// <summary> ライン数 </summary>
    public int lineCount
    {
        get { return this.m_LineCount; }
    }

    /// <summary> ラインプレファブ </summary>
    [ SerializeField ]
    [ DisplayName( "Lineプレハブ" ) ]
    private GameObject m_LinePrefab;
    /// <summary> ラインリスト </summary>
    private List< BattleLine > m_LineList;
    /// <summary> ライン数 </summary>
    private int m_LineCount;
    /// <summary> 座標調整対象キー(マイナスの時は調整不要) </summary>
    private int m_DoAdjustKey;
    /// <summary> 座標調整終了時刻 </summary>
    private float m_AdjustEndTime;
    /// <summary> 入力タッチ座標を記録するためのタメ </summary>
    private Vector3 m_TouchPos;

    /// <summary> ラインのバックアップリスト </summary>
    private List<Vector3> m_VtxList;

    // ----------------------------------------------
    // 処理
    // ----------------------------------------------
    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        // ラインリストを初期化
        this.m_LineList = new List< BattleLine >();



        // lineCount is still zero here, so no segment is touched; this only sets the idle adjust
        // key and the single-vertex list.
        this.ClearLine();
    }

    /// <summary>
    /// 線引き情報をクリア
    /// </summary>
    public void ClearLine()
    {
        // 各ラインをクリアする
        for ( int i = 0; i < this.lineCount; i++ )
        {
            this.m_LineList[ i ].ClearLine();
        }

        // ライン数をリセット
        this.m_LineCount = 0;
        this.m_DoAdjustKey = -1;

        // ラインのバックアップのクリア
        this.m_VtxList = new List<Vector3>();
        this.m_VtxList.Add( Vector3.zero );
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        if ( this.m_DoAdjustKey < 0 )
            return;

        // The blend weight is 1 - m_AdjustEndTime + Time.time. Since the end time lies 0.1 s after
        // the request, the weight starts at 0.9 and reaches 1.0 when the window ends. The vertex
        // therefore begins 90% of the way from the touch point to the actual point, and Lerp
        // clamps any overshoot.
        Vector3 adjPos = Vector3.Lerp( this.m_TouchPos, this.m_VtxList[ m_DoAdjustKey ], 1.0f - this.m_AdjustEndTime + Time.time );

        // A vertex is shared by the end of the segment before it and the start of the one after
        // it; vertex 0 has no previous segment and the last vertex no next one.
        if ( 0 < this.m_DoAdjustKey )
        {
            this.m_LineList[ m_DoAdjustKey - 1 ].SetPosition( 1, adjPos );
        }
        if ( this.m_DoAdjustKey < lineCount )
        {
            this.m_LineList[ m_DoAdjustKey ].SetPosition( 0, adjPos );
        }

        if ( Time.time < m_AdjustEndTime )
            return;

        this.m_AdjustEndTime = 0.0f;
        this.m_DoAdjustKey = -1;
    }

    /// <summary>
    /// ライン数リセット
    /// </summary>
    public void ResetLineCount()
    {
        // Only the count is reset; the pool and m_VtxList keep their contents.
        this.m_LineCount = 0;
    }

    /// <summary>
    /// ライン追加
    /// </summary>
    public void AddLine( int _num )
    {
        this.m_LineCount += _num;
        while ( true )
        {
            if ( this.lineCount <= this.m_LineList.Count )
                break;
            this.m_LineList.Add( ( Instantiate( m_LinePrefab ) as GameObject ).GetComponent< BattleLine >() );

            int cnt = this.m_LineList.Count - 1;
            this.m_LineList[ cnt ].transform.parent = this.transform;
            this.m_LineList[ cnt ].transform.localScale = Vector3.one;
            this.m_LineList[ cnt ].name = cnt.ToString();
        }

        // 広げた座標を固定
        for ( int lineId=this.lineCount-_num; lineId<this.lineCount; lineId++ )
        {
            this.m_LineList[ lineId ].SetPosition( 1, this.m_VtxList[ lineId ] );
            this.m_LineList[ lineId ].SetPosition( 0, this.m_VtxList[ lineId ] );
            this.m_VtxList.Add( this.m_VtxList[ lineId ] );
        }
    }

    /// <summary>
    /// ラインの座標を変更
    /// </summary>
    /// <param name="_key"></param>
    /// <param name="_pos"></param>
    public void SetPosition( int _key, Vector3 _touchPos, Vector3 _actualPos, bool _doAdjust )
    {
        // _key is a vertex index, valid from 0 to m_VtxList.Count-1; anything else is logged and
        // ignored.
        if ( this.m_VtxList.Count <= _key )
        {
            BattleDebug.LogError( "m_VtxList:" + this.m_VtxList.Count + "  _key:" + _key );
            return;
        }
        this.m_VtxList[ _key ] = _actualPos;

        // With _doAdjust, drawing is deferred to Update's 0.1 s glide. A glide still running for a
        // positive key is first finished by snapping its vertex to its stored actual point.
        if ( _doAdjust )
        {
            // 前回指定されていた座標の調整処理
            if ( 0 < this.m_DoAdjustKey )
            {
                this.m_LineList[ m_DoAdjustKey - 1 ].SetPosition( 1, this.m_VtxList[ m_DoAdjustKey ] );
                if ( this.m_DoAdjustKey < lineCount )
                {
                    this.m_LineList[ m_DoAdjustKey ].SetPosition( 0, this.m_VtxList[ m_DoAdjustKey ] );
                }
            }

            this.m_TouchPos    = _touchPos;
            this.m_DoAdjustKey = _key;
            this.m_AdjustEndTime = Time.time + 0.1f;

            return;
        }

        if ( _key == 0 )
        {
            this.m_LineList[ 0 ].SetPosition( 0, _touchPos );
        }
        else
        {
            this.m_LineList[ _key - 1 ].SetPosition( 1, _touchPos );
        }
    }

    /// <summary>
    /// ライン区間の座標を設定
    /// </summary>
    /// <param name="_key"></param>
    /// <param name="_whitch"></param>
    /// <param name="_pt"></param>
    public void SetSegment( int _key, int _which, Vector3 _pt )
    {
        // _key here is a segment index, unlike SetPosition's vertex index.
        this.m_LineList[ _key ].SetPosition( _which, _pt );
    }

    /// <summary>
    /// ライン区間のテクスチャを設定
    /// </summary>
    /// <param name="_key"></param>
    /// <param name="_tex"></param>
    public void SetSegTexture( int _key, Texture _tex, bool _isValid )
    {
        this.m_LineList[ _key ].SetMainTexture( _tex, _isValid );
    }
}
