/*
 * Builds and checks the chain of units a ball is passed through in a battle turn. The int list
 * m_Order holds each unit's clogsNo, starting from the ball owner, and is closed by an enemy
 * target (10 or more) or by 17 for a panel shot. SetNextUnit checks each touched unit against the
 * chain rules; on success it calls Add, which appends to the order and extends or moves points on
 * the BattleLineManager line, while rejections recolor the line's last segment. SetShotPanel
 * closes the chain with a panel target, and ClearLast and ClearOrder undo it. The cosmo and aura
 * methods treat the second-to-last entry as the pitcher.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BattleBallSequence : ElveVia.CMNBehaviour<BattleBallSequence>
{
    /// <summary>
    /// SetNextUnit and SetShotPanel return these values, and SetSegTexture maps a value to a
    /// texture for the last line segment.
    /// </summary>
    public enum SetResult
    {
        SetInitUnit,     // 起点ユニットを指定
        SetPassUnit,     // ユニットのつなぎ先を指定
        SetShotUnit,     // ユニットの打ち出し先を指定
        SetSpecialShot,  // スペシャルキャノン
        ErrorInitEnemy,          // 起点が敵ユニット
        ErrorRentalOver,         // コスモが足りない
        ErrorOpOutfield,         // 外野職につなごうとした
        ErrorCosmoSeal,          // コスモ封じ中
        ErrorSameUnitSet,        // 同じユニットを指定した
        ErrorReturnSameUnit,     // 一つ前に戻った
        ErrorInfieldPass,        // 内野手から内野手につなごうとした
        ErrorPassOver,           // パスでつなげる数を超えた
        ErrorAlreadyStart,       // 既に攻撃開始している
        ErrorIsNotOwner,         // ボールがユニットの手元にない
        ErrorDonPassUnit,        // ドンボールが使用不可なユニットを参照した
        ErrorTutorial,           // チュートリアルで指定外のユニットにつなげた
    };

    //-------------------------------------------------
    // ボール遷移

    [SerializeField][DisplayName("ボール遷移")                                ] private                      BattleLineManager m_BallTransitionLine;
    /// <summary>
    /// Passed units in order; entries below 10 are looked up as team 0 units, and a last entry of
    /// 10 or more means a target is set, which SetNextUnit reports as ErrorAlreadyStart.
    /// </summary>
    [SerializeField][DisplayName("ボール遷移順")                              ] private      List<int>                     m_Order;
    [SerializeField][DisplayName("ボール遷移.無効")                           ] private                             Texture m_BallTsTexInvalid;
    [SerializeField][DisplayName("ボール遷移.有効")                           ] private                             Texture m_BallTsTexValid;
    /// <summary>
    /// Panel index, clamped into 0..9 by SetLockOnPanelNo.
    /// </summary>
    private                                                                     int                                     m_LockOnPanelNo;
    /// <summary>
    /// Set true only when a shot target or panel closes the chain; each pass, undo or clear sets it
    /// back to false.
    /// </summary>
    private                                                                     bool                                    m_OrderIsValid;
    //-------------------------------------------------
    // スペシャルキャノンを演出するパーティクル
    private ParticleEffectManager.EffectData m_Effect1;
    /// <summary>
    /// Both aura effects started by PlayCosmoInjectEffect are held here so ClearEffect can stop
    /// them.
    /// </summary>
    private ParticleEffectManager.EffectData m_Effect2;

    //
    public static int lockOnPanelNo { get { return Instance.m_LockOnPanelNo;} }
    public static void SetLockOnPanelNo( int panelNo ) {
        // An out-of-range value is logged but still clamped, so 12 stores 9 and -3 stores 0.
        if( panelNo < 0 || 9 < panelNo ) {
            Debug.LogError( "不適切な引数です." );
        }
        Instance.m_LockOnPanelNo = Mathf.Clamp( panelNo, 0, 9 );
    }

    public static List<int> M_Order { get { return Instance.m_Order; } }
    public static bool OrderIsValid { get { return Instance.m_OrderIsValid;}}

    void Start ()
	{
    }
	
    /// 現在のピッチャーを取得

    public static BattleUnit GetCurrentPitcher()
    {
        if( Instance.m_Order == null ) { return null; }
        // Walks from the end so that the latest own unit passing BattleUtil.Included with 0 and 6
        // wins, skipping a trailing target entry such as 17.
        for( int i = (Instance.m_Order.Count - 1); 0 <= i; i-- )
        {
            if( BattleUtil.Included( Instance.m_Order[i], 0 ,6 ))
                return BattleManager.GetUnit( 0, Instance.m_Order[i] );
        }
        return null;
    }

    //-----------------------------------------------
    // Order 関連

    public static void ClearEffect() {
        if( Instance.m_Effect1 != null ) { Instance.m_Effect1.Stop(); }
        if( Instance.m_Effect2 != null ) { Instance.m_Effect2.Stop(); }
        Instance.m_Effect1 = null;
        Instance.m_Effect2 = null;
    }
    /// 一つ前に戻る
    public static bool ClearLast() {
        // Needs at least two entries, so the starting unit is never removed; the line and pass
        // connect info are left unchanged here.
        if(  Instance.m_Order == null || Instance.m_Order.Count < 2  ) {
            BattleDebug.LogError( "ClearLast" );
            return false;
        }
        Instance.m_OrderIsValid = false;
        Instance.m_Order.RemoveAt( Instance.m_Order.Count-1 );
        return true;
    }

    /// 全てクリア
    public static void ClearOrder()
    {
        Instance.m_BallTransitionLine.ClearLine();
        BattleBall.ResetPassConnectInfo();
        Instance.m_OrderIsValid = false;
        Instance.m_Order.Clear();

        ClearEffect();

        // Goes through the setter with 0, which is in range and logs nothing.
        SetLockOnPanelNo( 0 );
    }

    /// 打ち出し先の最終設定
    public static SetResult SetShotPanel( int _lockOnPanelNo, Vector3 targetPos )
    {
        // A panel shot needs a starting unit, so an empty chain is rejected with the same result
        // as an enemy chosen first.
        if( Instance.m_Order.Count == 0 ) {
            return SetResult.ErrorInitEnemy;
        }

        Instance.Add( null, targetPos );
        Instance.m_OrderIsValid = true;
        return SetResult.SetShotUnit;
    }


    /// スペシャルキャノンのコスモをインジェクトする
    public static Battle.InjectStatus InjectSpecialSkillShot()
    {
        if( Instance.m_Order == null || Instance.m_Order.Count < 2 ) {
            return Battle.InjectStatus.NG_NO_PITCHER;
        }
        
        // The last entry is the shot target, so the pitcher is the one before it; for order [2, 4,
        // 12] the pitcher is unit 4.
        BattleUnit pitcher = BattleManager.GetUnit( 0, Instance.m_Order[ Instance.m_Order.Count-2 ] );
        // Checks run in a fixed order (removed, sealed, already injected, too little cosmo, skill
        // unusable), so the first failing one sets the returned status and nothing is spent.
        if( pitcher.removed                       ) { return Battle.InjectStatus.NG_REMOVED; }
        if( pitcher.IsStatus( Battle.Status.Type.SEAL ) ) {
            { return Battle.InjectStatus.NG_SEAL; }
        }
         
        // 充填中?
        if( pitcher.injectFightingSpirit > 0 ) {
            {return Battle.InjectStatus.ALREADY_INJECTED; }
        }
        
        // 充填するコスモは足りているか?
        int InjectCosmo = pitcher.InjectCosmo();
        if( InjectCosmo <= 0 ) {
            {return Battle.InjectStatus.NG_COSMO_SHORTAGE; }
        }
            
        if( pitcher.IsStatus( Battle.Status.Type.UNUSABLE_SKILL ) ) {
            { return Battle.InjectStatus.NG_SEAL; }
        }

        // コスモを消費する
        int yourCosmoValue = BattleUiManager.GetCosmoValue( pitcher.M_TeamKey );
        // The team's cosmo is set to current minus cost; with 500 held and a cost of 200 it
        // becomes 300.
        BattleUiManager.PreserveChangeFightingSpirit( pitcher.M_TeamKey, yourCosmoValue - InjectCosmo, 0f, Battle.CosmoChangeType.NORMAL_SET );
        BattleUiManager.InjectSpecialCosmo( pitcher );
        return Battle.InjectStatus.NOW_INJECT;
    }

    /// スペシャルキャノンのコスモがあるか
    public static Battle.InjectStatus ExistCollectCosmo()
    {
        if( Instance.m_Order == null || Instance.m_Order.Count < 1 ) {
            return Battle.InjectStatus.NG_NO_PITCHER;
        }
        // Unlike InjectSpecialSkillShot this reads the last entry, so it works on a chain that has
        // no target yet.
        BattleUnit pitcher = BattleManager.GetUnit( 0, Instance.m_Order[ Instance.m_Order.Count-1 ] );
        return ( pitcher.injectFightingSpirit > 0 ) ? Battle.InjectStatus.ALREADY_INJECTED : Battle.InjectStatus.NOT_INJECTED;
    }
    /// スペシャルキャノンのコスモがあることを演出する

    public static void PlayCosmoInjectEffect()
    {
        if( Instance.m_Order == null || Instance.m_Order.Count < 2 ) {
            return;
        }
        BattleUnit pitcher = BattleManager.GetUnit( 0, Instance.m_Order[ Instance.m_Order.Count-2 ] );
        // Stopping earlier auras first keeps at most one pair attached and referenced.
        ClearEffect();
        Instance.m_Effect1 = BattleManager.Instance.PlayEffect( "ef_btl_aura01", pitcher.transform, Vector3.zero, Quaternion.identity, 0.0f );
        Instance.m_Effect2 = BattleManager.Instance.PlayEffect( "ef_btl_aura02", pitcher.transform, Vector3.zero, Quaternion.identity, 0.0f );
    }


    /// ユニットをOrderに追加
    public static  SetResult   SetNextUnit( BattleUnit _unit, int _turnStartFsValue ,int _currentFsValue = 0, Vector3 _touchPos = default(Vector3) )
    {
        // 打ち出し先
        if( _unit.M_TeamKey == 1 ) {
            // A team 1 unit is a shot target, and only infield targets are accepted.
            if( _unit.infield == false  ) {
                Instance.m_BallTransitionLine.SetSegTexture( Instance.m_BallTransitionLine.lineCount-1, Instance.m_BallTsTexInvalid,false );
                return SetResult.ErrorOpOutfield;
            }
            if( Instance.m_Order.Count == 0 ) {
                return SetResult.ErrorInitEnemy;
            }
            // A chain already closed by a target cannot take a second one.
            if( 10 <= Instance.m_Order[ Instance.m_Order.Count-1 ] ) {
                return SetResult.ErrorAlreadyStart;
            }

            Instance.Add( _unit, _touchPos );

            Instance.m_OrderIsValid = true;
            BattleManager.Instance.PlayEffect( "ef_btl_chain50", null, _unit.unitPosition,  Quaternion.identity, 0.0f  );

            return SetResult.SetShotUnit;
        }

        // パス遷移中(初動時)
        if( Instance.m_Order.Count == 0 ) {
            // The first entry must be the unit holding the ball.
            Instance.m_OrderIsValid = false;
            if( BattleBall.IsBallOwner( _unit.clogsNo ) == false  ) { return SetResult.ErrorIsNotOwner; }
            Instance.Add( _unit, _touchPos );
            BattleManager.Instance.PlayEffect( "ef_btl_chain", null, _unit.unitPosition,  Quaternion.identity, 0.0f  );
            return SetResult.SetInitUnit;
        }

        // コスモ不足
        if( _currentFsValue - 100 < BattleConst.FS_POINT_MIN * 100 ) {
            Instance.m_BallTransitionLine.SetSegTexture( Instance.m_BallTransitionLine.lineCount-1, Instance.m_BallTsTexInvalid, true );
            return SetResult.ErrorRentalOver;
        }

        // コスモ封じ中
        if( _turnStartFsValue < 0 ) {
            Instance.m_BallTransitionLine.SetSegTexture( Instance.m_BallTransitionLine.lineCount-1, Instance.m_BallTsTexInvalid, true  );
            return SetResult.ErrorCosmoSeal;
        }

        // Touching the unit already at the end changes nothing and keeps the segment valid.
        if( Instance.m_Order[ Instance.m_Order.Count-1 ] == _unit.clogsNo ) {
            Instance.m_BallTransitionLine.SetSegTexture( Instance.m_BallTransitionLine.lineCount-1, Instance.m_BallTsTexValid, true );
            return SetResult.ErrorSameUnitSet;
        }

        // 既に打ち出し先が指定されている == 攻撃開始
        if( 10 <= Instance.m_Order[ Instance.m_Order.Count-1 ] ) {
            return SetResult.ErrorAlreadyStart;
        }

        // 末尾から2番目と同じユニットであれば一つ前に戻る
        if( 1 < Instance.m_Order.Count
        &&  Instance.m_Order[Instance.m_Order.Count-2] == _unit.clogsNo ) {
            Instance.m_BallTransitionLine.SetSegTexture( Instance.m_BallTransitionLine.lineCount-1, Instance.m_BallTsTexValid, false );
            return SetResult.ErrorReturnSameUnit;
        }

        // ドンボールパス不可
        if( _unit.IsStatus( Battle.Status.Type.DON_PASS ) ) {
            Instance.m_BallTransitionLine.SetSegTexture( Instance.m_BallTransitionLine.lineCount-1, Instance.m_BallTsTexValid, false );
            return SetResult.ErrorDonPassUnit;
        }

        // 内野から内野へはつなげない
        if( _unit.infield )   {
            // %10 brings any entry down to a single digit before the team 0 lookup.
            int PrevClogsNo = Instance.m_Order[Instance.m_Order.Count-1];
            BattleUnit prevUnit = BattleManager.GetUnit( 0, PrevClogsNo%10 );
            if( prevUnit.infield ) {
                Instance.m_BallTransitionLine.SetSegTexture( Instance.m_BallTransitionLine.lineCount-1, Instance.m_BallTsTexInvalid, true  );
                return SetResult.ErrorInfieldPass;
            }
        }

        // Only the first pass plays chain02; every later pass plays chain03.
        switch( Instance.m_Order.Count ) {
        case 1  : BattleManager.Instance.PlayEffect( "ef_btl_chain02", null, _unit.unitPosition,  Quaternion.identity, 0.0f  ); break;
        case 2  : BattleManager.Instance.PlayEffect( "ef_btl_chain03", null, _unit.unitPosition,  Quaternion.identity, 0.0f  ); break;
        case 3  : BattleManager.Instance.PlayEffect( "ef_btl_chain03", null, _unit.unitPosition,  Quaternion.identity, 0.0f  ); break;
        default : BattleManager.Instance.PlayEffect( "ef_btl_chain03", null, _unit.unitPosition,  Quaternion.identity, 0.0f  ); break;
        }

        // The previous unit is read before Add, because Add changes which entry is last.
        BattleUnit prevClogs = BattleManager.GetUnit( 0, Instance.m_Order[Instance.m_Order.Count-1] );
        BattleBall.UpdatePassConnectInfo( prevClogs, _unit );
        // Pitch rises with chain length: 1 + Count/9, so Count 1 gives about 1.11 and Count 9
        // gives 2.
        ElveVia.SEPlayer.PlayOneShot("se_035_battle_line_connect", 1f, 1f + ( Instance.m_Order.Count / 9f ) );

        Instance.Add( _unit, _touchPos );
        Instance.m_OrderIsValid = false;

        return SetResult.SetPassUnit;
    }

    void Add( BattleUnit nextUnit, Vector3 _touchPos  ) {

        // 打ち出し先指定
        if( nextUnit == null ) {
            // An empty order is only logged; 17 is still appended.
            if( Instance.m_Order == null || Instance.m_Order.Count < 1  ) {
                Debug.LogError( "Instance.m_Order.Count:  "+ Instance.m_Order.Count );
            }
            Instance.m_Order.Add( 17 );
            // A panel target puts both ends of the point at the touch position, with no new line
            // segment.
            m_BallTransitionLine.SetPosition( Instance.m_Order.Count-1, _touchPos, _touchPos, true );
            m_BallTransitionLine.SetSegTexture( (m_BallTransitionLine.lineCount-1), m_BallTsTexValid, false );
            return;
        }

        Instance.m_Order.Add( nextUnit.clogsNo );

        // A negative y skips all line updates; the default touch position has y 0 and is not
        // skipped.
        if( _touchPos.y < 0f ) {
            return;
        }
        else
        if( Instance.m_Order.Count == 1 )
        {
            // The first unit gets points 0 and 1 at its own position, giving a zero-length segment
            // whose open end SetTouchingPosition later moves.
            m_BallTransitionLine.AddLine( 1 );
            m_BallTransitionLine.SetPosition( 0, nextUnit.unitPosition,  nextUnit.unitPosition, false );
            m_BallTransitionLine.SetPosition( 1, nextUnit.unitPosition,  nextUnit.unitPosition, false );
            m_BallTransitionLine.SetSegTexture( 0, m_BallTsTexValid, false );
        }
        else
        if( nextUnit.clogsNo < 10 ) {
            // An own unit adds a segment and retextures the two newest segments as valid.
            m_BallTransitionLine.AddLine( 1 );
            m_BallTransitionLine.SetPosition( Instance.m_Order.Count-1, _touchPos, nextUnit.unitPosition, true );
            m_BallTransitionLine.SetSegTexture( (m_BallTransitionLine.lineCount-2), m_BallTsTexValid, true );
            m_BallTransitionLine.SetSegTexture( (m_BallTransitionLine.lineCount-1), m_BallTsTexValid, true );
        }
        else {
            // A target of 10 or more adds no segment and reuses the existing open end.
            m_BallTransitionLine.SetPosition( Instance.m_Order.Count-1, _touchPos, nextUnit.unitPosition, true );
            m_BallTransitionLine.SetSegTexture( (m_BallTransitionLine.lineCount-1), m_BallTsTexValid, false );
        }
    }
    public static void SetSegTexture( SetResult result ) {
        switch(result) {
        // Only SetShotUnit and ErrorTutorial get the valid texture; every other result shows the
        // invalid one.
        case SetResult.SetShotUnit:
            Instance.m_BallTransitionLine.SetSegTexture( Instance.m_BallTransitionLine.lineCount-1, Instance.m_BallTsTexValid, true );
            break;
        // Tutorial の時の特殊処理
        case SetResult.ErrorTutorial:
            Instance.m_BallTransitionLine.SetSegTexture( Instance.m_BallTransitionLine.lineCount-1, Instance.m_BallTsTexValid, false );
            break;
        default:
            Instance.m_BallTransitionLine.SetSegTexture( Instance.m_BallTransitionLine.lineCount-1, Instance.m_BallTsTexInvalid, false );
            break;
        }
    }
    public static void SetTouchingPosition( Vector3 touchPos ) {
        // Index Count is the point after the last entry, so the open end of the line follows the
        // touch.
        Instance.m_BallTransitionLine.SetPosition( Instance.m_Order.Count, touchPos, touchPos, false );
    }
}
