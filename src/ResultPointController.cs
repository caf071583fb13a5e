/*
 * Shows rating points and season points before and after a match, and on tap either finishes or
 * opens a reward window. SetData stores the rank data and callback, writes both before values, and
 * hides all four change labels. It then shows one up or down label per point type. OnClickScreen
 * reads the same stored data, so SetData must run first. The callback given to SetData is the exit
 * both for a tap with no rewards and for the reward window's return.
 */
using UnityEngine;
using System;
using ElveVia;


public class ResultPointController : AppWindowBase {

    //レーティングポイント用
    // 現在のポイント
    [SerializeField][DisplayName("現在のポイントラベル")][BeginGroup("レーティングポイント")]
    CMNUILabel m_LabelNowPoint;

    // 増加ポイント
    [SerializeField][DisplayName("増加ポイントラベル")]
    CMNUILabel m_LabelUpPoint;

    // 減少ポイント
    [SerializeField][DisplayName("減少ポイントラベル")][EndGroup]
    CMNUILabel m_LabelDownPoint;

    // シーズンポイント用
    // 現在のポイント
    [SerializeField][DisplayName("現在のポイントラベル")][BeginGroup("シーズンポイント")]
    CMNUILabel m_LabelSeasonNowPoint;

    // 増加ポイント
    [SerializeField][DisplayName("増加ポイントラベル")]
    CMNUILabel m_LabelSeasonUpPoint;

    // 減少ポイント
    [SerializeField][DisplayName("減少ポイントラベル")][EndGroup]
    CMNUILabel m_LabelSeasonDownPoint;

    /// <summary>
    /// Called when the player is done with this screen, either directly or through
    /// OnClickButtonReward.
    /// </summary>
    Action m_FuncButton = null;

    Cosmicball.ResultRankData m_RankData;
    /// <summary>
    /// Created on the first tap that has rewards and reused on later taps.
    /// </summary>
    ResultRewardController m_CtrlReward;


    public void SetData( Cosmicball.ResultRankData _rankData, Action _func ){
        SettingWidget( string.Empty, string.Empty );
        m_FuncButton = _func;
        m_RankData = _rankData;

        // ポイント表示
        // レーティング
        m_LabelNowPoint.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result", 71200 ), string.Format( "{0:#,0}", m_RankData.before_point ) ) );
        m_LabelSeasonNowPoint.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result", 71200 ), string.Format( "{0:#,0}", m_RankData.before_point_total ) ) );
        m_LabelDownPoint.gameObject.SafeActive( false );
        m_LabelUpPoint.gameObject.SafeActive( false );
        m_LabelSeasonDownPoint.gameObject.SafeActive( false );
        m_LabelSeasonUpPoint.gameObject.SafeActive( false );

        // レーティング
        if( m_RankData.before_point < m_RankData.current_point ){
            // 増加
            m_LabelUpPoint.gameObject.SafeActive( true );
            m_LabelUpPoint.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result", 71200 ), string.Format( "{0:#,0}", m_RankData.current_point ) ) );
        }
        else{
            // 減少
            m_LabelDownPoint.gameObject.SafeActive( true );
            m_LabelDownPoint.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result", 71200 ), string.Format( "{0:#,0}", m_RankData.current_point ) ) );
        }

        // Season totals follow the same rule on their own, so one point type can rise while the
        // other does not.
        if( m_RankData.before_point_total < m_RankData.current_point_total ){
            // 増加
            m_LabelSeasonUpPoint.gameObject.SafeActive( true );
            m_LabelSeasonUpPoint.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result", 71200 ), string.Format( "{0:#,0}", m_RankData.current_point_total ) ) );
        }
        else{
            // 減少
            m_LabelSeasonDownPoint.gameObject.SafeActive( true );
            m_LabelSeasonDownPoint.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result", 71200 ), string.Format( "{0:#,0}", m_RankData.current_point_total ) ) );
        }
    }

    /// <summary>
    /// 画面タップ
    /// </summary>
    public void OnClickScreen(){
        // A null or empty reward list skips the reward window and ends the screen at once.
        if( m_RankData.reward_list == null || m_RankData.reward_list.Length == 0 ){
            if( m_FuncButton != null )m_FuncButton();
        }
        else{
            if( m_CtrlReward == null ){
                // prefab取得
                AppScene app = SceneBase.Instance as AppScene;
                GameObject gmo = app.CreateLinkPrefab( "ResultReward" );
                m_CtrlReward = gmo.GetComponent<ResultRewardController>();
            }

            if( m_CtrlReward != null ){
                m_CtrlReward.Open();
                m_CtrlReward.BackGround = AppUtil.CreateBackGround( new Color( 0, 0, 0, 0.5f ) );
                // The reward window's return button calls OnClickButtonReward, which forwards to
                // the stored callback.
                m_CtrlReward.SetData( m_RankData.reward_list, OnClickButtonReward, AppDefine.EResultReasonType.RatingPointReward, true );
            }
        }
    }

    void OnClickButtonReward(){
        if( m_FuncButton != null )m_FuncButton();
    }
}
