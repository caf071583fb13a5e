/*
 * Simulates a loose ball after it is knocked away, as a singleton reached through Instance.
 * SetOrbit records a launch and picks gravity by ball state, and GetLoseBallPos evaluates the
 * resulting parabola against battle frames. The ball then reaches a unit either by a
 * vanish-and-reappear teleport or by a ground spin followed by a Hermite-curve pass. The orbit
 * fields must be cleared by Reset before SetOrbit accepts a new launch. Units are numbered team
 * key times ten plus a slot from 0 to 5, and a receiver chosen at launch waits in
 * m_TeleportBallOwnerId until a handoff uses it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class BattleLoseBall : ElveVia.CMNBehaviour< BattleLoseBall >
{
    //------------------------------------------------------------------------------------
    // メンバ.
    //------------------------------------------------------------------------------------
    /// <summary> 落下時の重力 </summary>
	private float m_LoseBallG;
    /// <summary> 弾かれ方向ベクトル(yは初速度) </summary>
    public static Vector3 repelDirection { get { return Instance.m_RepelDirection; } }
    /// <summary>
    /// GetLoseBallPos multiplies the horizontal part by flight seconds as a ground velocity and
    /// uses y as the initial upward speed.
    /// </summary>
    private Vector3 m_RepelDirection;
    /// <summary> 弾かれ座標のタメ </summary>
    private Vector3 m_StartPos;
    /// <summary> 計算開始時刻 </summary>
    private int m_StartFrame;
    /// <summary> 計算終了時刻 </summary>
    private int m_CloseFrame;
    /// <summary> 落下キャッチ判定終了時刻 </summary>
    private int m_LoseBallCloseFrame;
    /// <summary> ルーズボールの状態 </summary>
    private Battle.BallState m_LoseBallState;
    /// <summary> 今回のターンでバウンドした回数 </summary>
    private int m_BoundCount;

    /// <summary> ルーズボールを受け取るユニットのID </summary>
    private int m_TeleportBallOwnerId = -1;
    private const int HIT_BALL_BOUND_NUM = 3;
    /// <summary>
    /// Flight seconds from launch until the height returns to the start level, set in SetOrbit.
    /// </summary>
    private float contactToPanelTime;

    private Vector3 m_RecieveStartTeamKey;
    private Vector3 m_RecieveStartPanelNo;


    // ----------------------------------------------
    // 処理
    // ----------------------------------------------

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// 落下軌道の指定
    /// </summary>
    /// <param name="_state"></param>
    /// <param name="_repelDirection"></param>
    /// <param name="_startPosCalc"></param>
    /// <param name="_delay"></param>
    /// <param name="_setLoseBallCloseFrame"></param>
    public static bool SetOrbit( Battle.BallState _state, Vector3 _repelDirection, Vector3 _startPosCalc, int _delay, bool _setLoseBallCloseFrame, Battle.LoseBallType _type )
    {
        // A launch is accepted only when every field Reset clears is at its cleared value;
        // otherwise the call logs, clears them and returns false, so the caller has to try again.
        if ( Instance.m_LoseBallG            != 0.0f    ||
             Instance.m_LoseBallState        != Battle.BallState.Null ||
             Instance.m_RepelDirection       != Vector3.zero ||
             Instance.m_StartPos             != Vector3.zero ||
             Instance.m_StartFrame           != 0 )
        {
            BattleDebug.LogError( "初期化されていませんでした." );
            Reset();
            return false;
        }
        // ----------------------------------------------
        // 弾かれた直後の挙動
        // ----------------------------------------------
        Instance.m_LoseBallState = _state;
        // Gravity depends on the state; an unlisted state is logged and falls back to -9.81.
        switch ( Instance.m_LoseBallState )
        {
            case Battle.BallState.HitBallFalling:       Instance.m_LoseBallG = -20.0f; break;
            case Battle.BallState.RecieveAerial:        Instance.m_LoseBallG = -10.0f; break;
            case Battle.BallState.InBounding:           Instance.m_LoseBallG = -20.0f; break;
            case Battle.BallState.LastBounding:         Instance.m_LoseBallG = -15.0f; break;
            case Battle.BallState.SpinAerial:           Instance.m_LoseBallG = -15.0f; break;
            default:
                BattleDebug.LogError( "おかしなStateです. " + Instance.m_LoseBallState );
                Instance.m_LoseBallG = -9.81f; 
                break;
        }

        Instance.m_RepelDirection = _repelDirection;
        // The start is dropped onto the ground plane and raised 0.16, the same height the spin
        // sequence later pins the ball to.
        Instance.m_StartPos = BattleUtil.ProjectToXzPlane3( _startPosCalc ) + Vector3.up * 0.16000001f;
        // Subtracting _delay backdates the launch, so the ball appears that many frames into its
        // flight.
        Instance.m_StartFrame = BattleTime.currentBattleFrame - _delay;
        BattleBall.ChangeBallState( _state );

        // Only these two states choose a receiver up front; a receiver id still pending is logged
        // and then overwritten.
        if ( Instance.m_LoseBallState == Battle.BallState.HitBallFalling || Instance.m_LoseBallState == Battle.BallState.SpinAerial )
        {
            if ( 0 <= Instance.m_TeleportBallOwnerId )
            {
                BattleDebug.LogError( "Instance.m_TeleportBallOwnerId: " + Instance.m_TeleportBallOwnerId );
            }
            // ルーズボールを受け取るユニットを決定する
            Instance.m_TeleportBallOwnerId = Instance.GetTereportBallTargetUnitClogsId( _type );
        }

        // 接地までの時間
        Instance.contactToPanelTime = -2.0f * Instance.m_RepelDirection.y / Instance.m_LoseBallG;
        // -2*vy/g is when the height returns to zero: with vy 6.5 and g -15 it is about 0.867 s.
        // The value is then passed through ToHalfAdjust with 2 digits.
        Instance.contactToPanelTime = BattleUtil.ToHalfAdjust( Instance.contactToPanelTime, 2 );

        // 接地フレームを設定
        Instance.m_CloseFrame     = Instance.m_StartFrame + (int)( Instance.contactToPanelTime / BattleTime.updateTime );
        // The close frame counts whole frames of that flight, truncated by the int cast. When
        // requested, the catch window spans four times as many frames from the same start.
        if ( _setLoseBallCloseFrame )
        {
            // 落下キャッチ判定終了フレームを設定
            Instance.m_LoseBallCloseFrame = Instance.m_StartFrame + (int)( Instance.contactToPanelTime / BattleTime.updateTime * 4.0f );
        }
        return true;
    }

    /// <summary>
    /// ボールの落下先キャラクターを取得
    /// </summary>
    int GetTereportBallTargetUnitClogsId( Battle.LoseBallType _type )
    {
        // Tutorials take a scripted receiver for the current turn instead of the selection below.
        if ( BattleData.isTutorial )
        {
            return TutorialBattle.LoseBallGetUnitClogsNo( BattlePhase.turnNum );
        }
        // 候補キャラクターを抽出
        List< BattleUnit > validUnitList = new List< BattleUnit >();
        
        // The team key is the tens digit of the owner's number.
        int turnTeamKey = BattleBall.ownershipUnitClogsNo / 10;
        bool isOutField = false;
        bool isDeathWarrant = false;

        // Hits and curbs switch to the other team while the owner team's succession phase is below
        // 2, and empty shots always switch. The special hit and curb types and both empty shots
        // keep only infield units. The death-warrant type keeps the team and keeps only outfield
        // units.
        switch ( _type )
        {
            case Battle.LoseBallType.SHOT_HIT_NR:
            case Battle.LoseBallType.CURB_NR:
            {
                // 相手チーム
                if ( BattlePhase.GetSuccessionPhase( turnTeamKey ) < 2 )
                {
                    // 攻守交替するか否か
                    turnTeamKey = 1 - turnTeamKey;
                }
                break;
            }
            
            case Battle.LoseBallType.SHOT_HIT_SP:
            case Battle.LoseBallType.CURB_SP:
            {
                isOutField = true;
                if ( BattlePhase.GetSuccessionPhase( turnTeamKey ) < 2 )
                {
                    // 攻守交替するか否か
                    turnTeamKey = 1 - turnTeamKey;
                }
                break;
            }

            case Battle.LoseBallType.EMPTY_SHOT_NR:
            {
                // 相手チーム
                turnTeamKey = 1 - turnTeamKey;
                isOutField = true;
                break;
            }

            case Battle.LoseBallType.EMPTY_SHOT_SP:
            {
                // 相手チーム
                turnTeamKey = 1 - turnTeamKey;
                isOutField = true;
                break;
            }

            // Battle start returns the owner directly and skips all filtering.
            case Battle.LoseBallType.BATTLE_START:
            {
                // オープニングはボール所有者が受け取る
                return BattleBall.ownershipUnitClogsNo;
            }

            case Battle.LoseBallType.DEATH_WARRANT:
            {
                // 必ず外野手が取る
                isDeathWarrant = true;
                break;
            }

            default:
            {
                break;
            }
        }

        BattleUnit[] units = BattleManager.GetUnitList( turnTeamKey );
        // Slots 0 to 5 of the chosen team are scanned, and removed units never qualify.
        for ( int clogsId=0; clogsId<6; clogsId++ )
        {
            if ( units[ clogsId ].removed )
                continue;

            // ボール所有者本人は除外する
            if ( ( _type == Battle.LoseBallType.CURB_NR || _type == Battle.LoseBallType.BATTLE_START || _type == Battle.LoseBallType.CURB_SP || _type == Battle.LoseBallType.SHOT_HIT_SP ) && ( BattleBall.ownershipUnitClogsNo == turnTeamKey * 10 + clogsId ) )
                continue;

            // With isOutField set, only infield units stay candidates.
            if ( isOutField )
            {
                // 内野に居ないものは除外
                if ( !units[clogsId].infield )
                {
                    continue;
                }
            }

            // ドンパスの者は除外する
            if ( units[ clogsId ].infield && units[ clogsId ].IsStatus( Battle.Status.Type.DON_PASS ) )
                continue;

            // The death-warrant filter drops infield units, units already carrying that status,
            // and units whose remaining turn count for it is 1.
            if ( isDeathWarrant )
            {
                // 内野に居るものは除外
                if ( units[clogsId].infield || units[clogsId].IsStatus( Battle.Status.Type.DEATH_WARRANT ) || units[clogsId].statusLimitTurnList[ (int)Battle.Status.Type.DEATH_WARRANT ] == 1 )
                {
                    continue;
                }
            }

            validUnitList.Add( units[ clogsId ] );
        }

        // 候補がいない場合
        if ( validUnitList.Count == 0 )
        {
            // 外野手から選ぶ
            for ( int clogsId=0; clogsId<6; clogsId++ )
            {
                // The fallback takes every non-removed outfield unit of the same team and ignores
                // the type-specific filters.
                if ( units[ clogsId ].removed )
                    continue;
                if ( units[clogsId].infield )
                {
                    continue;
                }
                validUnitList.Add( units[ clogsId ] );
            }

            // 候補が本当にいないのか確認
            if ( validUnitList.Count == 0 )
            {
                BattleDebug.LogError( "ルーズボールを受け取るユニット候補が一人も居ません." );
            }
        }

        // One candidate is drawn through GetRandomValue with 0 and the list count, and its unit
        // number is returned.
        return validUnitList[ BattleUtil.GetRandomValue( 0, validUnitList.Count ) ].clogsNo;
    }

    /// <summary>
    /// ルーズボールの位置を取得
    /// </summary>
    /// <returns></returns>
    public static Vector3 GetLoseBallPos()
    {
        // 経過時間
        float t = 0;

        // t is flight seconds: the share of frames elapsed from start to close frame, times
        // contactToPanelTime, so t equals contactToPanelTime at the close frame. Off the default
        // speed, the frame count comes from currentBattleFrameSec instead.
        if ( BattleTime.timeScale == BattleManager.DefaultGameSpeed )
        {
            t = (float)( BattleTime.currentBattleFrame - Instance.m_StartFrame ) / (float)( Instance.m_CloseFrame - Instance.m_StartFrame ) * Instance.contactToPanelTime;
        }
        else
        {
            t = (float)( BattleTime.currentBattleFrameSec - Instance.m_StartFrame ) / (float)( Instance.m_CloseFrame - Instance.m_StartFrame ) * Instance.contactToPanelTime;
        }

        // 座標
        Vector3 pos = Vector3.zero;
        switch ( Instance.m_LoseBallState )
        {
            case Battle.BallState.HitBallFalling:
            {
                break;
            }

            // Adds a circling offset at 25 radians per second of Time.time, with a radius that
            // grows with t but stops at 0.1.
            case Battle.BallState.RecieveAerial:
            {
                // 弾かれたボールの挙動
                pos += new Vector3( Mathf.Cos( Time.time * 25.0f ), 0.0f, Mathf.Sin( Time.time * 25.0f ) ) * Mathf.Min( 0.1f, t );
                break;
            }

            case Battle.BallState.InBounding:
            {
                break;
            }

            case Battle.BallState.LastBounding:
            {
                // 放物線で経過時間を補正: y=-0.5f*(t-1)**2+0.5f
                float hZ = t - 1.0f;
                // t becomes -0.5(t-1)^2+0.5: t 0 gives 0, t 1 gives the peak 0.5 and t 2 gives 0
                // again. The position therefore advances for the first second and then retraces,
                // and the formula never exceeds the 0.5 cap.
                t = hZ * hZ * ( -0.5f ) + 0.5f;
                if ( 0.5f < t )
                {
                    t = 0.5f;
                }
                break;
            }

            case Battle.BallState.SpinAerial:
            {
                // 追加処理なし
                break;
            }
            
            default:
                BattleDebug.LogError( "おかしなStateです. " + Instance.m_LoseBallState );
                break;
        }

        // Height is vy*t + g*t²/2 above the start, plus horizontal velocity times t. For example,
        // vy 6.5, g -15 and t 0.433 give the apex about 1.41 up.
        pos += Instance.m_StartPos + Vector3.up * ( Instance.m_RepelDirection.y * t + Instance.m_LoseBallG * t * t / 2.0f ) + BattleUtil.ProjectToXzPlane3( Instance.m_RepelDirection ) * t;

        return pos;
    }

    /// <summary>
    /// ゴールに瞬間移動
    /// </summary>
    public static void TeleportToCloseUnit( bool _toPreservedUnit )
    {
        // A receiver chosen by SetOrbit is used first and then cleared; without one the call logs
        // and falls through to the nearest-unit search.
        if ( _toPreservedUnit )
        {
            if ( 0 <= Instance.m_TeleportBallOwnerId )
            {
                Instance.StartCoroutine( Instance.Teleport( Instance.m_TeleportBallOwnerId ) );
                Instance.m_TeleportBallOwnerId = -1;
                return;
            }
            BattleDebug.LogError( "Instance.m_TeleportBallOwnerId: " + Instance.m_TeleportBallOwnerId );
        }

        // 近い側を探す
        int ballPlace = BattleUtil.GetPanelTeamKey( BattleBall.BallShow.position );
        // A landing outside both teams' panels is logged and treated as team 0's side.
        if ( ballPlace < 0 )
        {
            BattleDebug.LogError( "TODO ヒットルーズボールが地面に着く瞬間,どちらのチームのパネルにも属さない場所に着地しました." );
            ballPlace = 0;
        }

        int[] targetUnitClogsNos = new int[ 7 ];
        for ( int i=0; i<6; i++ )
        {
            // Candidates are the six slots of the team opposite the landing panel, plus the
            // current owner in the seventh entry, and the closest of these gets the ball.
            targetUnitClogsNos[ i ] = ( 1 - ballPlace ) * 10 + i;
        }
        // ユニットのターン開始によって入れ替わったオーナーを参照されても良いようにする
        targetUnitClogsNos[ 6 ] = BattleBall.ownershipUnitClogsNo;
        int closeUnitClogsNo = BattleBall.GetCloseUnitClogsNo( targetUnitClogsNos );

        Instance.StartCoroutine( Instance.Teleport( closeUnitClogsNo ) );
    }

    /// <summary>
    /// ヒット時の挙動計算
    /// </summary>
    public void HitLoseBallSpin( Battle.LoseBallType _type )
    {
        Vector3 ballSpinPos = Vector3.zero;

        // Running as a coroutine on the instance lets the sequence span many frames.
        StartCoroutine( Instance.HitLoseBallSpin( ballSpinPos, _type ) );
    }

    /// <summary>
    /// ヒット時の挙動計算の実装
    /// </summary>
    IEnumerator HitLoseBallSpin( Vector3 ballSpinPos, Battle.LoseBallType _type )
    {
        // The airborne phase lasts until 27 battle frames from now, then the ground spin lasts 25
        // more.
        int groundSpinStartFrame = BattleTime.currentBattleFrame + 27;
        int groundSpinCloseFrame = groundSpinStartFrame + 25;

        // パスにかける時間
        float spinPassSec = 0.5f;

        Vector3 repelDir = Vector3.up * 6.5f;
        // A straight-up launch at 6.5 in the SpinAerial state, which also stores the receiver in
        // m_TeleportBallOwnerId; its flight takes about 0.867 s with gravity -15.
        SetOrbit( Battle.BallState.SpinAerial, repelDir, BattleBall.BallShow.position, 0, false, _type );
        
        // バトル開始時は演出を再生する
        if ( _type == Battle.LoseBallType.BATTLE_START )
        {
            ElveVia.CMNBehaviour< BattleManager >.Instance.PlayEffect( "ef_btl_respawn00", null, Vector3.zero, Quaternion.identity, 0.0f );
            ElveVia.SEPlayer.PlayOneShot( "se_016_battle_flyngball2", 1.0f, 1.0f );
        }
        // 軌道情報のセットアップ完了後, 丁度スピンの開始フレームまで待ってから
        while ( BattleTime.currentBattleFrame <= groundSpinStartFrame )
        {
            // Up to the spin start frame, the ball follows the orbit each frame while its core
            // tumbles.
            BattleBall.BallShow.position = GetLoseBallPos();
            BattleBall.BallCore.Rotate( Vector3.one * 10.0f, Space.Self );
            yield return null;
        }

        // Ground phase: the ball is pinned at height 0.16 and its core rotation cleared. The orbit
        // fields are reset so a later SetOrbit is accepted.
        BattleBall.ChangeBallState( Battle.BallState.SpinGround );
        TransformExtension.SetPositionY( BattleBall.BallShow, 0.16000001f );
        BattleBall.BallCore.localRotation = Quaternion.identity;
        Reset();

        ParticleEffectManager.EffectData spinEffect = ElveVia.CMNBehaviour< BattleManager >.Instance.PlayEffect( "ef_btl_LooseBall", null, BattleUtil.ProjectToXzPlane3( BattleBall.BallShow.localPosition ), Quaternion.identity, 0.0f );

        // 地面でスピンさせる
        Vector3 spinBasePos = BattleBall.BallCore.position;
        while ( BattleTime.currentBattleFrame <= groundSpinCloseFrame )
        {
            // The core jitters within 0.025 of its base point while turning 100 degrees per frame
            // about its own up axis.
            BattleBall.BallCore.position = spinBasePos + new Vector3( Mathf.Cos( Time.time * 100.0f ), 0.0f, Mathf.Cos( Time.time * 300.0f ) ) * 0.025f;
            BattleBall.BallCore.Rotate( Vector3.up * 100.0f, Space.Self );
            yield return null;
        }
        // Restoring the base point makes the pass start from the resting ball.
        BattleBall.BallCore.position = spinBasePos;

        spinEffect.Stop();
        BattleBall.BallCore.rotation = Quaternion.identity;
        BattleBall.ChangeBallState( Battle.BallState.SpinPass );
        // The receiver number splits into team (tens) and slot (ones).
        BattleUnit catchUnit = BattleManager.GetUnit( m_TeleportBallOwnerId / 10, m_TeleportBallOwnerId % 10 );
        ElveVia.SEPlayer.PlayOneShot( "se_015_battle_flyngball1", 1.0f, 1.0f );

        Vector3[] endPtList = new Vector3[2];
        Vector3[] tangentVecList = new Vector3[2];
        endPtList[ 0 ] = BattleBall.BallShow.position;
        endPtList[ 1 ] = catchUnit.ballGrabTf.position;
        // The pass leaves forward and upward, and arrives sideways with its sign set by team and
        // slightly downward. For outfield receivers the arrival x is mirrored.
        tangentVecList[ 0 ] = Vector3.forward * 12.0f + Vector3.up * 6.0f;
        tangentVecList[ 1 ] = ( catchUnit.M_TeamKey == 0 ? -1.0f : 1.0f ) * Vector3.right * 20.0f - Vector3.up * 6.0f;
        if ( !catchUnit.infield )
        {
            // 外野のときは向きを反転
            tangentVecList[ 1 ].x *= -1.0f;
        }

        BattleCurveHermite curveHermite = base.gameObject.GetComponent< BattleCurveHermite >();
        // The curve runs 0.5 s from the ball to the receiver's grab point. The receiver turns
        // toward the point opposite the arrival tangent's ground part, and the coroutine waits
        // while the curve reports moving.
        curveHermite.SetCurveInfo( endPtList, tangentVecList, Battle.CurveType.CUBIC_PRIME, spinPassSec );
        catchUnit.TurnBegin( catchUnit.unitPosition - BattleUtil.ProjectToXzPlane3( tangentVecList[ 1 ] ), 4, BattleTime.currentBattleFrame );
        while ( curveHermite.moving )
        {
            yield return null;
        }

        // 瞬間移動キャッチ地点から再開
        BattleBall.ChangeOwnership( m_TeleportBallOwnerId, false );
        catchUnit.SetIdleState( true );
        BattleBall.ChangeBallState( Battle.BallState.SpinCatched );
        m_TeleportBallOwnerId = -1;

        // キャッチ後に少し押し戻す
        ElveVia.SEPlayer.Play( "se_017_battle_catch_path", 1.0f, 1.0f, false );
        // The receiver is pushed 0.3 along the arrival direction projected on the ground, with 15
        // as ForceMoveBegin's first argument.
        catchUnit.ForceMoveBegin( 15, catchUnit.unitPosition + BattleUtil.ProjectToXzPlane3( tangentVecList[ 1 ] ).normalized * 0.3f, Battle.ForceMoveType.LOSE_BALL_CATCH_BACK );
    }

    /// <summary>
    /// ボールの瞬間移動
    /// </summary>
    IEnumerator Teleport( int _closeUnitClogsNo )
    {
        // The ball is hidden with a vanish effect for 0.6 divided by the default game speed in
        // seconds, then handed to the new owner. It reappears with an appear effect, and its
        // throw-frame info is reset.
        BattleBall.ChangeBallState( Battle.BallState.InTeleporting );
        ElveVia.CMNBehaviour< BattleManager >.Instance.PlayEffect( "ef_btl_ball_vanish", null, BattleBall.BallShow.position, Quaternion.identity, 0.0f );
        BattleBall.RendererEnable( false );
        BattleBall.SetTrailEnabled( false );
        yield return new WaitForSeconds( 0.6f / BattleManager.DefaultGameSpeed );
        BattleBall.ChangeOwnership( _closeUnitClogsNo, true );
        // One frame passes between the ownership change and reading BallShow.position for the
        // appear effect.
        yield return 0;
        ElveVia.CMNBehaviour< BattleManager >.Instance.PlayEffect( "ef_btl_ball_appear", null, BattleBall.BallShow.position, Quaternion.identity, 0.0f );
        BattleBall.RendererEnable( true );
        BattleBall.SetTrailEnabled( true );
        BattleBall.ResetBallThrowFrameInfo();
    }

    //----------------------------------------------
    // 予約された処理
    //----------------------------------------------
    /// <summary>
    /// ルーズボール軌道を再利用してよいか確認
    /// </summary>
    /// <returns>true: 再セットしてよし</returns>
    public static bool ResetCheck()
    {
        // A close frame of 0, set by LoseBallClose or a previous success, passes on any
        // non-negative frame; otherwise reuse waits until the catch window ends.
        if ( Instance.m_LoseBallCloseFrame <= BattleTime.currentBattleFrame )
        {
            Reset();
            Instance.m_LoseBallCloseFrame = 0;
            return true;
        }

        return false;
    }

    /// <summary>
    /// ルーズボールスピン位置へのセットを許可
    /// </summary>
    public static void LoseBallClose()
    {
        // Zeroing the close frame lets the next ResetCheck succeed.
        Instance.m_LoseBallCloseFrame = 0;
    }

    /// <summary>
    /// 一応取り次げるようにルーズボールリセットを強制公開
    /// </summary>
    public static void ForceReset()
    {
        Reset();
    }

    /// <summary>
    /// 初期値代入
    /// </summary>
	private static void Reset()
    {
        // Clears exactly the fields SetOrbit checks; the close frames, contact time and receiver
        // id keep their values.
        Instance.m_LoseBallG          = 0.0f;
        Instance.m_LoseBallState      = Battle.BallState.Null;
        Instance.m_RepelDirection     = Vector3.zero;
        Instance.m_StartPos           = Vector3.zero;
        Instance.m_StartFrame         = 0;
    }
}
