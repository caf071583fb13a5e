/*
 * Singleton that holds inspector-set animation curves for pass and shot ball paths. Only the pass
 * height curve can be read from outside, through a static accessor on Instance.
 */
using UnityEngine;

public class BattleCurve : ElveVia.CMNBehaviour< BattleCurve >
{
	// パスの縦曲線。カーブによって、パスのボールの縦の高さが決まる。
	[SerializeField]
	[DisplayName( "Pass Vertical" )]
	private AnimationCurve		m_PassBallHeight; 

	// 山形ビジェ曲線。縦軸は横カーブで、横軸は時間軸。
	[SerializeField]
	[DisplayName( "Shot Horizontal" )]
	private AnimationCurve[]	m_ShotHorizontal; 

	// 山形ビジェ曲線。縦軸は縦カーブで、横軸は時間軸。
	[SerializeField]
	[DisplayName( "Shot Vertical" )]
	private AnimationCurve[]	m_ShotVertical; 

	// 山形ビジェ曲線。縦軸は分岐カーブで、横軸は時間軸。
	[SerializeField]
	[DisplayName( "Shot Division" )]
	private AnimationCurve[]	m_ShotDivision;

	public static AnimationCurve M_PassBallHeight { get { return Instance.m_PassBallHeight; } }
}
