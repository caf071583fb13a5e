/*
 * Handles a thrown ball being blocked or cut by a unit standing between thrower and receiver, and
 * retargets the ball and units to match. DisturbedBallAerialFrame fills the shared position list
 * and rate from the thrower's and receiver's panels and the disturbing unit's position.
 * OverwriteBallOrbitInfo and SetDisturbUnitBehavior read those values, so they only make sense
 * after it. For pass cuts and rebounds, a unit's jump is scheduled as forced XZ and Y moves, and a
 * teammate is stored as the receiver of the deflected ball. GetRepelBallOrbitInfo reads that
 * receiver once and then clears it.
 */
using UnityEngine;
using Battle;
using ElveVia;

public class BattleBallCollision : CMNBehaviour
{
    Battle.DisturbType m_DisturbType;

    /// <summary>
    /// Packed unit id, read as team = value / 10 and unit index = value % 10, so 23 means team 2,
    /// unit 3; -1 means unset.
    /// </summary>
    int m_DisturbUnitClogsNo;

    /// <summary>
    /// Teammate chosen to receive the deflected ball; GetRepelBallOrbitInfo consumes it and sets it
    /// back to null.
    /// </summary>
    BattleUnit m_RepeledBallCatcher;

    /// <summary>
    /// Index 0 is the thrower's panel position, 1 is the point where the ball is met, and 2 is the
    /// receiver's panel position.
    /// </summary>
    Vector3[] m_BallPosList;

    /// <summary>
    /// Fraction of the thrower-to-receiver path where the disturbing unit stands, from 0 at the
    /// thrower to 1 at the receiver.
    /// </summary>
    float m_DisturbRate;

    int m_DisturbOccurPanelNo;

    void Start()
    {
        Reset();
    }

    /// <summary> 変数の初期化 </summary>
    void Reset()
    {
        m_DisturbType = Battle.DisturbType.NONE;
        m_DisturbUnitClogsNo = -1;
        m_RepeledBallCatcher = null;
        m_BallPosList = new Vector3[3];
        m_DisturbRate = 0;
        m_DisturbOccurPanelNo = 0;
    }

    public void OverwriteDisturbOccurPanelNo(ref int _disturbOccurPanelNo)
    {
        // Only shot blocks replace the panel number; in every other case, and when no valid panel
        // is stored, the caller's value is left unchanged.
        if( this.m_DisturbType != DisturbType.SHOT_BLOCK ) return;

        if( this.m_DisturbOccurPanelNo < 1 ){
            BattleDebug.LogError( "m_DisturbOccurPanelNo: " + m_DisturbOccurPanelNo );
            return;
        }

        _disturbOccurPanelNo = this.m_DisturbOccurPanelNo;
    }
    
    /// <summary> 投球の軌道を妨害ユニットの守備中に変更する </summary>
    /// <param name="_targetClogsNo"> target unit's clogsNo </param>
    /// <param name="_ballClosePoint"> ball close point </param>
    public void OverwriteBallOrbitInfo( ref int _targetClogsNo, ref Vector3 _ballClosePoint )
    {
        if( m_DisturbType == DisturbType.NONE ) return;

        _targetClogsNo = this.m_DisturbUnitClogsNo;

        // A shot block ends the ball at the computed meeting point, while a pass cut keeps the
        // receiver's panel as the close point.
        _ballClosePoint = ( m_DisturbType == DisturbType.SHOT_BLOCK ) ? m_BallPosList[1] : m_BallPosList[2];
    }

    /// <summary>
    /// 妨害でボールがユニットに邪魔された時の処理
    /// 該当ユニットのジャンプ情報を登録する
    /// </summary>
    /// <param name="_pitcher"></param>
    /// <param name="_catcher"></param>
    /// <returns> ボールの空中フレーム数 </returns>
    public int DisturbedBallAerialFrame( BattleUnit _pitcher, BattleUnit _catcher )
    {
        if( this.m_DisturbType == DisturbType.NONE ){
            BattleDebug.LogError( "this.m_DisturbType == DisturbType.NONE" );
            return 0;
        }

        if( this.m_DisturbUnitClogsNo < 0 ){
            BattleDebug.LogError( "this.m_DisturbUnitClogsNo: " + this.m_DisturbUnitClogsNo );
            return 0;
        }

        // Shot blocks also need a panel number of at least 1, matching the check in
        // OverwriteDisturbOccurPanelNo.
        if( m_DisturbType == DisturbType.SHOT_BLOCK && m_DisturbOccurPanelNo < 1 ){
            BattleDebug.LogError( "this.m_DisturbOccurPanelNo: " + m_DisturbOccurPanelNo );
            return 0;
        }

        // 全てパネル座標ベースで計算する

        m_BallPosList[0] = BattleStageManager.GetBattlePanelPosition( _pitcher.M_TeamKey, _pitcher.M_HomePanel );
        m_BallPosList[2] = BattleStageManager.GetBattlePanelPosition( _catcher.M_TeamKey, _catcher.M_HomePanel );

        // パネル内に点が内包されている位置にユニットがいるという前提
        Vector3 unitPosition = BattleManager.GetUnit(m_DisturbUnitClogsNo / 10, m_DisturbUnitClogsNo % 10).unitPosition;

        // Selects which vector component the rate is measured along: 0 is x and 2 is z.
        int xyzType = -1; // 内野全転or外野?打者

        // Because && binds tighter than ||, this reads as "infield, or outfield on panel 12", and
        // both cases measure along x.
        if( _pitcher.infield || !_pitcher.infield && _pitcher.M_HomePanel == 12 ){
            xyzType = 0;
        }
        else if( !_pitcher.infield ){
            // Outfield throwers on panels 11 or 13 measure along z; any other outfield panel is
            // rejected below.
            if( _pitcher.M_HomePanel == 11 || _pitcher.M_HomePanel == 13 )
                xyzType = 2;
        }

        if( xyzType == -1 ){
            BattleDebug.LogError( "Invalid Unit: " + _pitcher.infield + " : " + _pitcher.M_HomePanel );
            return 0;
        }

        // Projects the unit onto the throw along one axis: with the thrower at x=0, the receiver
        // at x=10 and the unit at x=4, the rate is 0.4.
        m_DisturbRate = (unitPosition[xyzType] - m_BallPosList[0][xyzType]) 
                            / (m_BallPosList[2][xyzType] - m_BallPosList[0][xyzType]);

        // A unit outside the segment between thrower and receiver cannot disturb the throw, so
        // this returns 0 frames.
        if( this.m_DisturbRate < 0 || 1 < this.m_DisturbRate ){
            BattleDebug.LogError( "rate: " + m_DisturbRate );
            return 0;
        }

        // パスカットの場合
        // 最終的な所要時間は、rateが小さい場合の空中時間と、（30 - 地上時間)が大きくなった状態になる
        // rateの値を破棄して、妨害されたものと仮定したrateを採用する
        if( m_DisturbType == DisturbType.PASS_CUT ){
            // Keeps the divisor below away from zero; a rate of 0.05 becomes 0.1 and gives 300
            // frames.
            m_DisturbRate = Mathf.Clamp( m_DisturbRate, 0.1f, 0.9f );
        }

        // pass cutの場合、ballの空中時間 + unitのジャンプ時間 => 30
        // shot blockの場合、ballのスライド時間 + unitのスライド時間 => 10
        // ballの空中時間を計算
        // => ballCloseFrame / blockRate : (1 - blockRate) = 30 / : 10
        // => ballCloseFrame / 30 = blockFrame / rate
        //    (postion diff between pith and DU) = (location where he is) - (location where he was)

        m_BallPosList[1] = m_BallPosList[0] + m_DisturbRate * (m_BallPosList[2] - m_BallPosList[0]);

        switch( m_DisturbType )
        {
            case DisturbType.PASS_CUT:
                // Airborne frames grow as the meeting point nears the thrower: a rate of 0.4 gives
                // (int)(30 / 0.4) = 75, and a rate of 0.9 gives 33.
                return (int)( 30 / m_DisturbRate );

            case DisturbType.SHOT_BLOCK:
                // A shot block always takes a fixed 10 frames, the same length as the dash set up
                // in SetDisturbUnitBehavior.
                return 10;

            default:
                BattleDebug.LogError( "this.m_DisturbType: " + m_DisturbType );
                return 0;
        }
    }

    /// <summary>
    /// ballStateに応じて、妨害ユニットの挙動をセットする
    /// </summary>
    /// <param name="_ballState"></param>
    /// <returns> 挙動をセットできたらtrue </returns>
    public bool SetDisturbUnitBehavior( Battle.BallState _ballState, int _bufferFrame)
    {
        // Decodes the packed id, so this expects DisturbedBallAerialFrame to have succeeded first.
        BattleUnit distubingUnit = BattleManager.GetUnit( m_DisturbUnitClogsNo / 10, m_DisturbUnitClogsNo % 10 );

        Vector3 unitPosition = distubingUnit.unitPosition;

        Debug.DrawLine(m_BallPosList[1] + Vector3.up, unitPosition + Vector3.up, Color.blue, 3);
        Debug.DrawLine(m_BallPosList[0] + Vector3.up, m_BallPosList[2] + Vector3.up, Color.green, 3);

        switch( _ballState )
        {
            case BallState.PrNPass:
            case BallState.PrSPass:

                // A pass cut needs a teammate to receive the deflection; without an infield
                // teammate no jump is scheduled.
                GetRepeledBallCatcher( ref m_RepeledBallCatcher, distubingUnit );

                if( m_RepeledBallCatcher == null ){
                    BattleDebug.LogError("There is no infield unit!!");
                    return false;
                }

                float jumpHeightMax = BattleBall.Instance.GetThrowBallHeight( m_DisturbRate, _ballState );

                // Mirrors the unit's position through the meeting point, so it lands as far past
                // the ball as it started before it: a unit at (0,0,0) with the meeting point at
                // (1,0,2) lands at (2,0,4).
                Vector3 jumpLandingPos = unitPosition + 2 * (m_BallPosList[1] - unitPosition);
                Debug.DrawLine(jumpLandingPos + Vector3.up, m_BallPosList[1] + Vector3.up, Color.cyan, 3);
                
                distubingUnit.TurnBegin( m_BallPosList[1], _bufferFrame, BattleTime.currentBattleFrame);

                return SetUnitJumpInfo( distubingUnit, jumpHeightMax, jumpLandingPos, _bufferFrame, ForceMoveType.PASS_CUT );

            case BallState.PrNShot:
            case BallState.PrSShot:
                
                // Faces the direction from the meeting point back toward the thrower, offset from
                // the unit's own position.
                distubingUnit.TurnBegin(unitPosition
                                        +  m_BallPosList[0]
                                        -  m_BallPosList[1],
                                        _bufferFrame,
                                        BattleTime.currentBattleFrame);

                // Dashes to the meeting point over 10 frames starting now, matching the 10-frame
                // shot block.
                distubingUnit.AppointmentForceMoveXZ( BattleTime.currentBattleFrame, 10, m_BallPosList[1], ForceMoveType.SHOT_BLOCK_DASH);

                return true;

            default:
                BattleDebug.LogError("Invalid _ballState: " + _ballState);
                return false;
        }
    }

    /// <summary> ボールの状態を通常から妨害に差し替える</summary>
    public void OverwriteBallState( UnitState _unitState, UnitState _throwState, ref Battle.BallState _ballState )
    {
        switch( _unitState )
        {
            case UnitState.Shot1:
                _ballState = BallState.PrBlockedNShot;
                break;

            case UnitState.Shot2:
            case UnitState.Shot3:
            case UnitState.Shot4:
                _ballState = BallState.PrBlockedSShot;
                break;

            case UnitState.Pass1:
                _ballState = BallState.PrCuttedNPass;
                break;

            case UnitState.Pass2:
                _ballState = BallState.PrCuttedSPass;
                break;

            case UnitState.CutIn:
                // A cut-in takes its normal or special pass state from the state of the throw it
                // interrupts.
                _ballState = _throwState == UnitState.Pass1 ? BallState.PrCuttedNPass : BallState.PrCuttedSPass;
                break;

            // An unknown unit state leaves the ball state unchanged.
            default:
                BattleDebug.LogError( "無効なState : " + _unitState );
                break;
        }
    }

    /// <summary>
    /// 内野ユニットから跳ね返り先（現在位置から送球するユニット）を選出する
    /// </summary>
    /// <param name="_catchUnit"> catch unit </param>
    /// <param name="_jumpUnit"> jump unit </param>
    public void GetRepeledBallCatcher( ref BattleUnit _catchUnit, BattleUnit _jumpUnit )
    {
        _catchUnit = null;
        BattleUnit unit = null;

        // Scans unit indices 0 to 5 of the jumping unit's team and keeps the first infield unit
        // that is not the jumper itself; it stays null if there is none.
        for( int i = 0; i < 6; ++i ){

            unit = BattleManager.GetUnit( _jumpUnit.M_TeamKey, i );

            if( !unit.infield )              continue;
            if( _jumpUnit.M_UnitNo == unit.M_UnitNo )    continue;

            _catchUnit = unit;
            return;
        }
    }

    /// <summary> ボールの跳ね返り先のユニットを選出し、そのユニットにジャンプ情報を登録する </summary>
    /// <param name="_recieveStartPos"></param>
    /// <param name="_recieveTeamKey"></param>
    /// <param name="_recievePanelNo"></param>
    /// <param name="_reciever"></param>
    /// <param name="_bufferFrame"></param>
    /// <param name="jumpHeightMax"></param>
    /// <returns> ボールの空中フレーム数 </returns>
    public int SetReboundUnit( Vector3 _recieveStartPos, int _recieveTeamKey, int _recievePanelNo, BattleUnit _reciever,
                              int _bufferFrame, ref float jumpHeightMax)
    {
        BattleUnit reciever = _reciever;
        int[] correction = BattleUtil.GetReboundCorrection( _recievePanelNo );
        BattleUnit repeler = BattleUtil.GetOpTeamReboundUnitcandidate( _recieveTeamKey, _recievePanelNo, correction );
        BattleUnit jumpUnit = repeler;

        // With no opposing candidate, the receiver itself jumps.
        if( repeler == null ){
            jumpUnit = reciever;
        }

        // A fixed rate of 0.5 doubles the offset, so the landing point mirrors the unit through
        // the start position, and the result is 30 / 0.5 = 60 frames.
        float rate = 0.5f;

        // Overwrites the caller's height so the caller and the scheduled jump use the same 2.2.
        jumpHeightMax = 2.2f;

        Vector3 jumpLandingPos = BattleUtil.ProjectToXzPlane3(jumpUnit.unitPosition + (_recieveStartPos - jumpUnit.unitPosition) / rate);

        GetRepeledBallCatcher( ref m_RepeledBallCatcher, jumpUnit );

        // The jump's success flag is ignored, and 60 frames is returned either way.
        SetUnitJumpInfo(jumpUnit, jumpHeightMax, jumpLandingPos, _bufferFrame, ForceMoveType.REBOUND );

        return (int)(30 / rate);
    }

    /// <summary>
    /// Schedules a jump of the given peak height, timed so the peak falls 30 frames after the
    /// buffer, and always returns true.
    /// </summary>
    bool SetUnitJumpInfo( 
        BattleUnit _jumpUnit, float _jumpHeightMax, Vector3 _jumpLandingPos, int _bufferFrame, Battle.ForceMoveType _moveType )
    {
        // 最高到達位置      0.008f * h^2
        // ジャンプのフレーム数   h   = 8.54f  単位hで到達
        int jumpStaffFrame = (int)Mathf.Sqrt(_jumpHeightMax / 0.008f);

        // Rise and fall take equal frames: a height of 2.2 gives sqrt(275) ≈ 16.6, truncated to
        // 16, so 32 frames in all.
        int jumpAllFrame = jumpStaffFrame * 2;

        int jumpFallFrame = jumpStaffFrame;

        // 反射後8.54f＋任意のフレームジャンプ
        // jumpAndMove
        int startFrame = BattleTime.currentBattleFrame + _bufferFrame + 30-  jumpStaffFrame;   //< 跳ね返りボールとのタイミングを合わせる
        // With a height of 2.2 the start is now + buffer + 14; it is pushed to at least now + 5 so
        // the 5-frame lead of the XZ move below never starts in the past.
        if (startFrame < BattleTime.currentBattleFrame + 5)
        {
            // 処理が間に合わないようならずらす
            startFrame = BattleTime.currentBattleFrame + 5;
        }

        // Horizontal motion starts 5 frames before takeoff and lasts 5 + jump frames + 10 - 1,
        // which is 46 frames for a 32-frame jump.
        _jumpUnit.AppointmentForceMoveXZ(startFrame - 5,
                                        5 + jumpAllFrame + 10 - 1,
                                        _jumpLandingPos,
                                        _moveType);

        _jumpUnit.AppointmentForceMoveY(startFrame,
                                        jumpAllFrame,
                                        _jumpHeightMax,
                                        jumpFallFrame,
                                        Battle.AerialStatus.JUMP_PREPARE);

        return true;
    }

    public void GetRepelBallOrbitInfo( Vector3 _repelBallStartPos, ref int _targetUnitClogsNo, ref int _ballAerialFrame )
    {
        // Without a stored receiver, both reference values keep what the caller passed in.
        if( m_RepeledBallCatcher == null )
        {
            BattleDebug.LogError( "this.m_RepeledBallCatcher == null" );
            return;
        }

        // Packs the receiver as team * 10 + unit number, the same encoding decoded elsewhere in
        // this class.
        _targetUnitClogsNo = m_RepeledBallCatcher.M_TeamKey * 10 + m_RepeledBallCatcher.M_UnitNo;

        // Flight time is the distance, rounded to 3 places, multiplied by the normal pass's ball
        // speed value.
        _ballAerialFrame = (int)(BattleUtil.ToHalfAdjust( 
            (_repelBallStartPos - m_RepeledBallCatcher.unitPosition).magnitude, 3) * BattleUtil.GetBallSpeed(UnitState.Pass1));

        // Clears the receiver so each deflection is handed out only once.
        m_RepeledBallCatcher = null;
    }
}
