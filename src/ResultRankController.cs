/*
 * Plays the rank result sequence. The point and rank panels slide in, and if the rank changed, a
 * tap fades out the old rank, plays an up or down effect and fades in the new rank icon. Progress
 * is held in m_RunMode: TweenEnd advances it when tweens finish, and OnClickScreen advances it on
 * taps. Taps in any mode other than RANK_WAIT and NEXT are ignored. ReceiveLinkPrefab must supply
 * the rank icon before SetData, which uses it at once, and the up and down objects before a rank
 * change plays.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ElveVia;

public class ResultRankController : AppWindowBase {

    const int MAX_UNIT_NUM = 6;

    // ポイントパーツ
    [SerializeField][DisplayName("ポイントオブジェクト")][BeginGroup("ポイント")]
    GameObject m_PointObj;

    // 現在のポイント
    [SerializeField][DisplayName("現在のポイントラベル")]
    CMNUILabel m_NowPointLabel;

    // 増加ポイント
    [SerializeField][DisplayName("増加ポイントラベル")]
    CMNUILabel m_UpPointLabel;

    // 減少ポイント
    [SerializeField][DisplayName("減少ポイントラベル")][EndGroup]
    CMNUILabel m_DownPointLabel;

    // ランクパーツ
    [SerializeField][DisplayName("ランクオブジェクト")][BeginGroup("ポイント")]
    GameObject m_RankObj;

    // ランクパーツ
    [SerializeField][DisplayName("ランクラベル")][EndGroup]
    CMNUILabel m_RankLabel;

    // スライドイン初期位置
    [SerializeField][DisplayName("スライドイン初期座標の加算値")]
    float m_AddSlideInPos;

    // ランクアニメーション
    [SerializeField][DisplayName("ランクアニメーション")]
    Animation m_AnimRank;

    // ランクアニメーション名
    [SerializeField][DisplayName("ランクアニメーション名")]
    string[] m_AnimRankName;

    // スライドインにかける秒
    [SerializeField][DisplayName("スライドインにかける秒数")]
    float m_SlideInTime = 0.3f;

    // フェードにかける秒
    [SerializeField][DisplayName("フェードにかける秒数")]
    float m_FadeTime = 0.3f;

    /// <summary>
    /// Modes run START, then either NEXT directly or RANK_WAIT, RANK_OUT, RANK_IN and NEXT; WAIT
    /// and START_END have no case in either switch.
    /// </summary>
    public enum RUN_MODE {
        WAIT,
        START,          // 開始
        START_END,      // 開始終了
        RANK_WAIT,      // ランクアップ前待機
        RANK_OUT,       // ランクスライドアウト
        RANK_IN,        // ランクスライドイン
        NEXT,           // 画面タッチ待ち
    };

    RUN_MODE m_RunMode;
    Action m_FuncButton = null;

    Cosmicball.ResultRankData m_RankData;
    DWLoadTexture m_RankIconTex;

    GameObject m_RankUpObj;
    GameObject m_RankDownObj;
    /// <summary>
    /// Set only when the ranks differ; true when current_rank is greater than before_rank.
    /// </summary>
    bool m_RankUp;


    public void ReceiveLinkPrefab( LinkPrefab.SendParam param ){
        // Linked prefabs are told apart by GameObject name; the up and down objects start hidden
        // and their scale tweens report to TweenEnd.
        if( param.gmo.name == "RankIcon" ){
            // ランクアイコン
            m_RankIconTex = param.gmo.GetComponentInChildren<DWLoadTexture>();
        }
        else if( param.gmo.name == "RankUP" ){
            // ランクアップ
            m_RankUpObj = param.gmo;
            TweenScale ts = m_RankUpObj.GetComponentInChildren<TweenScale>();
            if( ts != null ){
                ts.SetOnFinished( TweenEnd );
            }
            m_RankUpObj.SafeActive( false );
        }
        else if( param.gmo.name == "RankDown" ){
            // ランクダウン
            m_RankDownObj = param.gmo;
            TweenScale ts = m_RankDownObj.GetComponentInChildren<TweenScale>();
            if( ts != null ){
                ts.SetOnFinished( TweenEnd );
            }
            m_RankDownObj.SafeActive( false );
        }
    }

    public void SetData( Cosmicball.ResultRankData _rankData, Action _func ){
        SettingWidget( string.Empty, string.Empty );
        m_FuncButton = _func;
        m_RankData = _rankData;

        // ポイント表示
        m_NowPointLabel.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result", 71200 ), string.Format( "{0:#,0}", m_RankData.before_point ) ) );
        m_DownPointLabel.gameObject.SafeActive( false );
        m_UpPointLabel.gameObject.SafeActive( false );

        if( m_RankData.before_point < m_RankData.current_point ){
            // 増加
            m_UpPointLabel.gameObject.SafeActive( true );
            m_UpPointLabel.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result", 71200 ), string.Format( "{0:#,0}", m_RankData.current_point ) ) );
        }else{
            // 減少
            m_DownPointLabel.gameObject.SafeActive( true );
            m_DownPointLabel.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result", 71200 ), string.Format( "{0:#,0}", m_RankData.current_point ) ) );
        }

        // 座標初期化
        PosInit( m_PointObj );
        PosInit( m_RankObj );

        // 座標移動
        Vector3 pos = new Vector3( 0f, m_RankObj.transform.localPosition.y, 0f );
        TweenPosition tp = TweenPosition.Begin( m_RankObj, m_SlideInTime, pos );
        // Only the rank panel's tween calls TweenEnd, so the START step runs once even though two
        // tweens finish.
        tp.SetOnFinished( TweenEnd );
        pos = new Vector3( 0f, m_PointObj.transform.localPosition.y, 0f );
        tp = TweenPosition.Begin( m_PointObj, m_SlideInTime, pos );

        // ランクアイコン変更
        m_RankIconTex.ChangeTexture( AppUtil.GetPathRank( _rankData.before_rank ) );

        m_RunMode = RUN_MODE.START;
    }

    void PosInit( GameObject _object ){
        Vector3 pos = new Vector3( (480f + m_AddSlideInPos), _object.transform.localPosition.y, 0f );
        _object.transform.localPosition = pos;
    }

    public void TweenEnd(){
        // Shared by the slide-in tween, the fade-out tween and the up and down scale tweens; modes
        // without a case, such as RANK_IN, ignore the call.
        switch( m_RunMode ){
        case RUN_MODE.START:
            {
                m_RunMode = RUN_MODE.START_END;
                // ランクに変化があるか
                if( m_RankData.before_rank == m_RankData.current_rank ){
                    m_RunMode = RUN_MODE.NEXT;
                }else{
                    if( m_RankData.before_rank < m_RankData.current_rank ){
                        m_RankUp = true;
                    }

                    if( m_RankData.before_rank > m_RankData.current_rank ){
                        m_RankUp = false;
                    }
                    m_RunMode = RUN_MODE.RANK_WAIT;
                }
            }
            break;
        case RUN_MODE.RANK_OUT:
            {
                m_RunMode = RUN_MODE.RANK_IN;
                if( m_RankUp ){

                    SEPlayer.PlayOneShot( "jingle_003_league_up", 1f, 1f);

                    m_RankUpObj.SafeActive( true );
                    // Index 0 is the up clip and index 1 the down clip, so m_AnimRankName needs at
                    // least two entries.
                    m_AnimRank.Play( m_AnimRankName[0] );
                }else{
                    SEPlayer.PlayOneShot( "jingle_004_league_down", 1f, 1f);

                    m_AnimRank.Play( m_AnimRankName[1] );
                    m_RankDownObj.SafeActive( true );
                }
                // A zero-length tween makes the rank label opaque at once after its fade-out.
                TweenAlpha.Begin( m_RankLabel.gameObject, 0f, 1f );
                // The coroutine finishes this step and sets NEXT, so later TweenEnd calls in
                // RANK_IN change nothing.
                StartCoroutine( yieldAnimEnd() );
            }
            break;
        default:
            break;
        }
    }

    public IEnumerator yieldAnimEnd(){
        // Waits frame by frame for the rank clip to stop, then swaps in the current rank's icon,
        // fades it in and allows the closing tap.
        while( m_AnimRank.isPlaying ){
            yield return null;
        }
        m_RankIconTex.ChangeTexture( AppUtil.GetPathRank( m_RankData.current_rank ) );
        TweenAlpha.Begin( m_RankIconTex.gameObject, m_FadeTime, 1f );

        m_RunMode = RUN_MODE.NEXT;
    }

    /// <summary>
    /// 画面タップ
    /// </summary>
    public void OnClickScreen(){

        // A tap in NEXT leaves through the callback. A tap in RANK_WAIT starts fading the label
        // and icon, and that fade's finish calls TweenEnd in RANK_OUT.
        switch( m_RunMode ){
        case RUN_MODE.NEXT:
            {
                if( m_FuncButton != null )m_FuncButton();
            }
            break;
        case RUN_MODE.RANK_WAIT:
            {
                // ランクアップ演出
                m_RunMode = RUN_MODE.RANK_OUT;
                var tp = TweenAlpha.Begin( m_RankLabel.gameObject, m_FadeTime, 0f );
                for( int i=0; i<m_RankIconTex.m_uiTextures.Length; i++ ){
                    tp = TweenAlpha.Begin( m_RankIconTex.gameObject, m_FadeTime, 0f );
                }
                // TweenEnd is hooked to the last tween started here. That is the icon fade when
                // m_uiTextures has any entries, and otherwise the label fade.
                tp.SetOnFinished( TweenEnd );
            }
            break;
        }
    }
}
