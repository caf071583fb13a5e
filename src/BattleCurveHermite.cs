/*
 * Moves its object along a cubic Hermite curve between two end points with given tangents, timed
 * on BattleTime.currentBattleTime. SetCurveInfo turns the end points and tangents into polynomial
 * coefficients and starts the move. Update then eases the elapsed fraction by the chosen curve
 * type and evaluates the polynomial each frame until the eased value passes 1. Unlike the Bezier
 * mover it stays attached when it finishes, and moving reports whether a move is running.
 */
using Battle;
using UnityEngine;

/// <summary>
/// 指定座標と時間がわかっている時に、エルミート曲線で移動を行う。
/// </summary>
public class BattleCurveHermite : ElveVia.CMNBehaviour
{
	public bool			moving { get { return m_DoMove; } }
	private bool		m_DoMove;
	private Vector3[]	m_CoefList;
	private float		m_TakeSec;
	private float		m_StartSec;
	private float		m_Slope = 0.5f;
	private CurveType	m_CurveType;
	private float		tmpFloat;

	/// <summary>
	/// エルミート曲線の情報を上書きする
	/// 3次制御点を配置できます。
	/// </summary>
	/// <param name="_endPtList">両端の点の位置情報リスト</param>
	/// <param name="_tangentVecList">両端の点における傾きベクトルリスト</param>
	/// <param name="_takeSec">経過時間</param>
	public void SetCurveInfo( Vector3[] _endPtList, Vector3[] _tangentVecList, CurveType type, float _takeSec )
	{
		if( _endPtList.Length != 2 || _tangentVecList.Length != 2 ) BattleDebug.LogError( "Length : " + _endPtList.Length + " : " + _tangentVecList.Length );
		if( m_CoefList == null ) m_CoefList = new Vector3[ 4 ];
		m_CoefList[ 0 ] = _endPtList[ 0 ] * 1.0f;
		m_CoefList[ 1 ] = _tangentVecList[ 0 ] * 1.0f;
		// These four terms put the Hermite curve in power form, c0 + c1·t + c2·t² + c3·t³, which
		// gives the start point at t = 0 and the end point at t = 1.
		m_CoefList[ 2 ] = _tangentVecList[ 0 ] * ( -2.0f ) + _tangentVecList[ 1 ] * ( -1.0f ) + _endPtList[ 0 ] * ( -3.0f ) + _endPtList[ 1 ] * 3.0f;
		m_CoefList[ 3 ] = _tangentVecList[ 0 ] * 1.0f + _tangentVecList[ 1 ] * 1.0f + _endPtList[ 0 ] * 2.0f + _endPtList[ 1 ] * ( -2.0f );
		m_TakeSec = _takeSec;
		m_StartSec = BattleTime.currentBattleTime;
		m_CurveType = type;
		m_DoMove = true;
	}

	private void Start()
	{
		// The coefficient array is created here unless SetCurveInfo already created it before Start.
		if( m_CoefList == null )
		{
			m_CoefList = new Vector3[ 4 ];
			m_DoMove = false;
		}
	}

	private void Update()
	{
		if( !m_DoMove ) return;

		tmpFloat = ( BattleTime.currentBattleTime - m_StartSec ) / m_TakeSec;

		switch( m_CurveType )
		{
		case CurveType.LINEAR:
			break;
		case CurveType.QUADRATIC:
			tmpFloat *= tmpFloat;
			break;
		case CurveType.CUBIC:
			tmpFloat *= tmpFloat * tmpFloat;
			break;
		case CurveType.CUBIC_PRIME:
			// With m_Slope at 0.5 this becomes 2t³ - 3t² + 2t, so t = 0.5 gives 0.5 and t = 1
			// gives 1, and both ends stay in place.
			tmpFloat = ( 4.0f - 4.0f * m_Slope ) * Mathf.Pow( tmpFloat, 3 ) + ( 6.0f * m_Slope - 6.0f ) * Mathf.Pow( tmpFloat, 2 ) + ( 3.0f - 2.0f * m_Slope ) * tmpFloat;
			break;
		}

		if( 1.0f < tmpFloat )
		{
			m_DoMove	= false;
			tmpFloat	= 1.0f;
		}

		transform.position = m_CoefList[ 0 ] + m_CoefList[ 1 ] * tmpFloat + m_CoefList[ 2 ] * tmpFloat * tmpFloat + m_CoefList[ 3 ] * tmpFloat * tmpFloat * tmpFloat;
	}
}
