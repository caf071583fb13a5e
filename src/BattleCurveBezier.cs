/*
 * Moves its object along a quadratic Bezier curve through three points over a set time measured
 * with Time.time. At the end it snaps the object to the last point and removes this component.
 */
using UnityEngine;

/// <summary>
/// 指定座標と時間がわかっている時に、ビジェ曲線で移動を行う。
/// </summary>
public class BattleCurveBezier : ElveVia.CMNBehaviour
{
	private bool		m_DoMove		= false;
	private Vector3[]	m_PtList;
	private float		m_TakeSec		= 0.0f;
	private float		m_StartSec		= 0.0f;
	private float		tmpFloat;

	/// <summary>
	/// ビジェ曲線の情報を上書きする
	/// 3次制御点を配置できます。
	/// </summary>
	public void SetCurveInfo( Vector3[] _PtList, float _takeSec )
	{
		if( _PtList.Length != 3 ) BattleDebug.LogError( "_PtList.Length : " + _PtList.Length );
		m_PtList	= new Vector3[]{ _PtList[ 0 ], _PtList[ 1 ], _PtList[ 2 ] };
		m_TakeSec	= _takeSec;
		m_StartSec	= Time.time;
		m_DoMove	= true;
	}

	private void Update()
	{
		if( !m_DoMove ) return;

		tmpFloat = ( Time.time - m_StartSec ) / m_TakeSec;

		if( 1.0f < tmpFloat )
		{
			m_DoMove	= false;
			tmpFloat	= 1.0f;
		}

		// These are the standard quadratic Bezier weights (1-t)², 2(1-t)t and t²; at t = 0.5 the
		// position is 0.25·p0 + 0.5·p1 + 0.25·p2.
		transform.position = m_PtList[ 0 ] * ( 1.0f - tmpFloat ) * ( 1.0f - tmpFloat ) +
								m_PtList[ 1 ] * ( 1.0f - tmpFloat ) * tmpFloat * 2.0f +
								m_PtList[ 2 ] * tmpFloat * tmpFloat;

		if( tmpFloat < 1.0f ) return;
		if( !m_DoMove )
		{
			transform.position = m_PtList[ 2 ];
			Destroy( this );
		}
	}
}
