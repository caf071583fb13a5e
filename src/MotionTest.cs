/*
 * Test scene for unit motions. Start spawns the prefab under this object and caches its Animator
 * and BattleUnitState. OnGUI then draws fixed-position buttons that trigger catch, shot and pass
 * motions through BattleUnitState, or flip the win, lose and doping Animator booleans. OnGUI
 * relies on the references that Start caches.
 */
using UnityEngine;

public class MotionTest : ElveVia.CMNBehaviour
{
    //============================================================
    // field

    /// <summary>
    /// 表示ユニット
    /// </summary>
    [DisplayName("表示ユニット")]
    [SerializeField]
    private GameObject m_UnitPrefab;

    /// <summary>
    /// ボール所持
    /// </summary>
    [DisplayName("ボール所持")]
    [SerializeField]
    private bool HaveBall = false;

    /// <summary>
    /// ダメージ滞空時間
    /// </summary>
    [DisplayName("ダメージ滞空時間")]
    [SerializeField]
    private bool DamageAerialLoop = false;

    /// <summary>
    /// ダメージ着地後のけぞり
    /// </summary>
    [DisplayName("ダメージ着地後のけぞり")]
    [SerializeField]
    private bool DamageLandingLoop = false;

    /// <summary>
    /// キャッチ開始
    /// </summary>
    [DisplayName("キャッチ開始")]
    [SerializeField]
    private bool CatchStart = false;

    /// <summary>
    /// キャッチループ時間
    /// </summary>
    [DisplayName("キャッチループ時間")]
    [SerializeField]
    private float CatchLoopTime = 0;

    /// <summary>
    /// ジャンプ開始
    /// </summary>
    [DisplayName("ジャンプ開始")]
    [SerializeField]
    private bool JumpSart = false;
        
    /// <summary>
    /// ジャンプループ時間
    /// </summary>
    [DisplayName("ジャンプループ時間")]
    [SerializeField]
    private bool JumpCatchLoop = false;

    /// <summary>
    /// ジャンプ落下時間
    /// </summary>
    [DisplayName("ジャンプ落下時間")]
    [SerializeField]
    private bool AerialFallLoop = false;

    /// <summary>
    /// ジャンプ上昇時間
    /// </summary>
    [DisplayName("ジャンプ上昇時間")]
    [SerializeField]
    private bool AerialRiseLoop = false;

    /// <summary>
    /// アニメーター
    /// </summary>
    [DisplayName("アニメーター")]
    [SerializeField]
    private Animator m_Animator;

    /// <summary>
    /// State
    /// </summary>
    [DisplayName("State")]
    [SerializeField]
    private BattleUnitState m_State;

    //============================================================
    // unity method

    private void Start()
    {
        // Spawned as a child placed 2 units along this object's local forward axis.
        GameObject go = Instantiate( m_UnitPrefab ) as GameObject;
        go.transform.parent = this.transform;
        go.transform.localPosition = Vector3.forward * 2.0f;

        // Both components must be on the prefab's root, since GetComponent does not search
        // children.
        m_Animator = go.GetComponent<Animator>();
        m_State = go.GetComponent<BattleUnitState>();
        // Called before any button can set motions; the argument here is null.
        m_State.Initialize( null );

    }

    /// <summary>
    /// Immediate-mode buttons at x 20, each 200 by 20 pixels and stacked in 20-pixel steps; a press
    /// acts in the same GUI pass.
    /// </summary>
    private void OnGUI()
    {
        // The two catch buttons differ in their first argument, 0 versus 100, and in their target
        // state.
        if( GUI.Button( new Rect( 20, 110 , 200, 20 ), "キャッチ(Loop無)" ) )
        {
            m_State.SetLoopMotionInfo( 0, Battle.UnitState.PrePassCatching );
        }

        if (GUI.Button(new Rect(20, 130, 200, 20), "キャッチ(Loop有)"))
        {
            m_State.SetLoopMotionInfo( 100, Battle.UnitState.PreShotCatching );
        }

        // The shot and pass buttons start a one-shot motion with 0 as the second argument.
        if (GUI.Button(new Rect(20, 190, 200, 20), "Shot1" ))
        {
            m_State.SetOneShotMotion(Battle.UnitState.Shot1, 0);
        }

        if (GUI.Button(new Rect(20, 210, 200, 20), "Shot2"))
        {
            m_State.SetOneShotMotion(Battle.UnitState.Shot2, 0);
        }

        if (GUI.Button(new Rect(20, 230, 200, 20), "Shot3"))
        {
            m_State.SetOneShotMotion(Battle.UnitState.Shot3, 0);
        }

        if (GUI.Button(new Rect(20, 250, 200, 20), "Shot4"))
        {
            m_State.SetOneShotMotion(Battle.UnitState.Shot4, 0);
        }

        if (GUI.Button(new Rect(20, 270, 200, 20), "Pass1"))
        {
            m_State.SetOneShotMotion(Battle.UnitState.Pass1, 0);
        }

        if (GUI.Button(new Rect(20, 290, 200, 20), "Pass2"))
        {
            m_State.SetOneShotMotion(Battle.UnitState.Pass2, 0);
        }

        // The label reads the current WinLoop value on each pass and a press inverts it, so
        // repeated presses toggle it on and off.
        if ( GUI.Button( new Rect( 20, 310, 200, 20 ), "勝利: " + m_Animator.GetBool("WinLoop") ) )
        {
            m_Animator.SetBool( "WinLoop", !m_Animator.GetBool( "WinLoop" ) );
        }
        if ( GUI.Button( new Rect( 20, 330, 200, 20 ), "敗北: " + m_Animator.GetBool("LoseLoop") ) )
        {
            m_Animator.SetBool("LoseLoop", !m_Animator.GetBool("LoseLoop"));
        }
        // Only sets Doping to true; nothing in this class sets it back to false.
        if (GUI.Button(new Rect(20, 350, 200, 20), "薬中" ))
        {
            m_Animator.SetBool("Doping", true );
        }

    }
}
