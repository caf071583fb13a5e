/*
 * Drives the battle's aim camera: timed, eased moves between preset camera and target positions, a
 * timed shake around a saved rest position, and pass-throughs for camera clips, culling mask and
 * enabling cameras. The static entry points all reach the single Instance. MoveStart or FocusStart
 * records the start positions and sets m_IsMoving, and Update then calls DoMove every frame until
 * the move ends. A running move blocks new shakes, and starting a move cancels any shake and
 * returns the camera to its rest position first.
 */
using System.Collections;
using UnityEngine;

public class BattleCameraManager : ElveVia.CMNBehaviour< BattleCameraManager >
{
	[SerializeField]
	[DisplayName( "カメラ位置(0:普段 1:入力時 2:ユニットFocus時)" )]
	public Vector3[]	m_CameraPosList;

	[SerializeField]
	[DisplayName( "カメラ先(0:普段 1:入力時 2:未使用)" )]
	public Vector3[]	m_TargetPosList;

	[SerializeField]
	[DisplayName( "AIMカメラ" )]
	public DWAimCamera m_AimCamera;

	[SerializeField]
	[DisplayName( "ターゲットオフセット" )]
	public Vector3	m_AimCameraTargetOffset;

	private Camera	m_UnitCamera;

	/// <summary>
	/// Three slots: 0 holds the shake rest position, and 1 and 2 hold the camera and target start
	/// positions of the current move, indexed by the constants below.
	/// </summary>
	private Vector3[]	m_InitPosList;
	private bool		m_IsMoving;
	private float		m_MoveRate;
	private int			m_NextCameraType;

	private readonly int	INIT_POS_CAMERA_ROOT	= 1;
	private readonly int	INIT_POS_CAMERA_TARGET	= 2;

	private readonly int		INIT_POS_VIBRATION = 0;
	private float				m_VibrationRange = 0.15f;
	private IEnumerator			m_VibrationCoroutine = null;

	private float tmpFloat;

	public static Camera unitCamera { get { return Instance.m_UnitCamera; } }
	public static int nextCameraType { get { return Instance.m_NextCameraType; } }
	public static bool isMoving { get { return Instance.m_IsMoving; } }

	protected override void Awake()
	{
		m_UnitCamera = m_AimCamera.transform.FindChild( "CameraRoot/UnitCamera" ).transform.camera;

		m_InitPosList = new Vector3[ 3 ];

		base.Awake();

		// Only layers 17 and 21 are drawn: 131072 | 2097152 = 2228224. SetCullingMask reaches the
		// camera through Instance, and it is called here after base.Awake.
		int cullingMask = ( 1 << 17 ) | ( 1 << 21 );

		SetCullingMask( cullingMask );
	}

	private void Update()
	{
		if( m_IsMoving )
		{
			DoMove();
		}
	}

	///---------------------------------------------------
	/// カメラを振動させる。
	/// _range	> 0
	/// _sec	> 0	振動開始
	/// _sec	<= 0 振動停止
	///---------------------------------------------------
	public static void VibrationStart( float _range, float _sec )
	{
		if( Instance.m_IsMoving ) return;

		// カメラの位置を上書きしないように
		if( Instance.m_VibrationCoroutine == null )
		{
			// The rest position is recorded only when no shake is running, so restarting mid-shake
			// does not save a shaken position as the rest point.
			Instance.m_InitPosList[ Instance.INIT_POS_VIBRATION ] = Instance.m_AimCamera.cameraTransform.localPosition;
		}
		Instance.m_VibrationRange = Mathf.Max( 0.0f, _range );

		// 振動時間が設定されていない場合は停止。
		if( _sec <= 0.0f ) return;

		// This point is reached only with _sec > 0. With _sec <= 0 the call only updates the
		// range, and a running shake keeps going with the new value. Any running shake is stopped
		// and restored before the new one starts.
		Instance.KillCheckVibrationCoroutine();
		Instance.m_VibrationCoroutine = Instance.VibrationStartCoroutine( _sec );

		Instance.StartCoroutine( Instance.m_VibrationCoroutine );
	}
	
	// Coroutineが実行中なら
	private void KillCheckVibrationCoroutine()
	{
		if( m_VibrationCoroutine != null )
		{
			StopCoroutine( m_VibrationCoroutine );
			m_VibrationCoroutine = null;
			m_AimCamera.SetAimPos( m_InitPosList[ INIT_POS_VIBRATION ] );
		}
	}

	private IEnumerator VibrationStartCoroutine( float _sec )
	{
		// The deadline uses real time, so Time.timeScale does not affect it, while the wobble
		// phases below use scaled Time.time.
		float vibrationCloseSec = Time.realtimeSinceStartup + _sec;

		while( true )
		{
			if( vibrationCloseSec < Time.realtimeSinceStartup ) break;

			// Each axis offset is a sine or cosine times the range, so a range of 0.15 keeps the
			// camera within 0.15 of the rest position on every axis.
			m_AimCamera.SetAimPos( m_InitPosList[ INIT_POS_VIBRATION ] +
					new Vector3(	Mathf.Cos( Time.time * 100.0f ),
									Mathf.Sin( Time.time * 50.0f ),
									Mathf.Cos( Time.time * 300.0f ) ) * m_VibrationRange );
			yield return null;
		}
		m_AimCamera.SetAimPos( m_InitPosList[ INIT_POS_VIBRATION ] );
		m_VibrationCoroutine = null;
	}

	// 次のカメラを始点から動かす。
	public static void MoveStart( int _cameraType )
	{
		Instance.KillCheckVibrationCoroutine();

		Instance.m_IsMoving = true;
		Instance.m_MoveRate = 0.0f;
		Instance.m_InitPosList[ Instance.INIT_POS_CAMERA_ROOT ] = Instance.m_AimCamera.cameraTransform.localPosition;
		Instance.m_InitPosList[ Instance.INIT_POS_CAMERA_TARGET ] = Instance.m_AimCamera.target.transform.localPosition;
		Instance.m_NextCameraType = _cameraType;
	}

	public static void FocusStart( Vector3 _focusPt )
	{
		Instance.KillCheckVibrationCoroutine();

		Instance.m_IsMoving = true;
		Instance.m_MoveRate = 0.0f;
		Instance.m_InitPosList[ Instance.INIT_POS_CAMERA_ROOT ] = Instance.m_AimCamera.cameraTransform.localPosition;
		Instance.m_InitPosList[ Instance.INIT_POS_CAMERA_TARGET ] = Instance.m_AimCamera.target.transform.localPosition;
		// The focus point overwrites slot 2 of the target list, and type 2 selects that slot
		// together with camera preset 2.
		Instance.m_TargetPosList[ 2 ] = _focusPt;
		Instance.m_NextCameraType = 2;
	}

	private void DoMove()
	{
		// The rate grows by 1.5 per second, so a move takes about 0.67 s. The cubic ease-out maps
		// rate 0.5 to 1 - 0.5^3 = 0.875 of the way.
		m_MoveRate += Time.deltaTime * 1.5f;
		// イージング開始
		tmpFloat = 1.0f - Mathf.Pow( 1.0f - m_MoveRate, 3.0f );
		// Once the rate passes 1 the move ends: the blend is pinned to exactly 1 and SetAim
		// receives false as its last argument on that final frame.
		if( 1.0f < m_MoveRate )
		{
			m_IsMoving	= false;
			m_MoveRate	= 0.0f;
			tmpFloat	= 1.0f;
		}
		m_AimCamera.SetAim(	Vector3.Lerp( m_InitPosList[ INIT_POS_CAMERA_ROOT ], m_CameraPosList[ m_NextCameraType ], tmpFloat ),
							Vector3.Lerp( m_InitPosList[ INIT_POS_CAMERA_TARGET ], m_TargetPosList[ m_NextCameraType ], tmpFloat ),
							m_UnitCamera.fieldOfView,
							m_IsMoving );
	}

	/// <summary>
	/// カメラのカリングマスクを設定する
	/// </summary>
	public static void SetCullingMask( int _cullingMask )
	{
		Instance.m_UnitCamera.cullingMask = _cullingMask;
	}

	/// <summary>
	/// カメラを再生する
	/// </summary>
	public static void PlayCamera( int no, Vector3 targetPos )
	{
		Instance.m_AimCamera.Play( no, Instance.EndCamera );
		Instance.m_AimCamera.fixOffsetPos = targetPos;

		if( Instance.m_IsMoving )
		{
			// Forcing the rate to 1 makes the next DoMove push it past 1, so a running move jumps
			// to its destination on that frame.
			Instance.m_MoveRate = 1.0f;
		}
	}

	public void EndCamera()
	{
		m_AimCamera.aimEnable = false;
	}

	/// <summary>
	/// アニメーションを設定する
	/// </summary>
	public static void SetCameraAnimation( int no, AnimationClip anim )
	{
		Instance.m_AimCamera.SetAnimationClip( no, anim );
	}

	public void Set3DCameraEnable( bool flag )
	{
		Camera[] cams = this.gameObject.GetComponentsInChildren<Camera>();

		if( cams != null )
		{
			foreach( var cam in cams )
			{
				if( cam != null )
				{
					cam.enabled = flag;
				}
			}
		}
	}
}
