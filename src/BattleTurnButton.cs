/*
 * Runs a turn button that shows an attack or a defense image, each in two variants: index 0 is the
 * active look and index 1 the inactive look. Turning the collider on or off swaps the visible
 * variant and carries over whether attack or defense was showing. If the window is closing, the
 * swap waits in a coroutine until closing ends.
 */
using System.Collections;

using UnityEngine;

using ElveVia;

public class BattleTurnButton : WindowBase
{
	public enum Turn
	{ 
		Attack,
		Defense,
	}

	[DisplayName("攻撃(0はon.1はoff)")]
	public GameObject[] m_ObjAttack;
	[DisplayName("防御(0はon.1はoff)")]
	public GameObject[] m_ObjDefense;

	private BoxCollider m_Collider;

	private int m_CurrentRefKey;

	public override void Awake()
	{
		base.Awake();
		
		m_Collider = gameObject.GetComponent<BoxCollider>();
		// Only variant 0 starts visible. m_CurrentRefKey defaults to 0, so Change works on that
		// variant first.
		m_ObjAttack[ 1 ].SafeActive( false );
		m_ObjDefense[ 1 ].SafeActive( false );
	}


	public void Close()
	{
		Close( false );
	}

	public void Change( Turn turn )
	{
		switch( turn )
		{
		case Turn.Attack:
			m_ObjAttack[ m_CurrentRefKey ].SafeActive( true );
			m_ObjDefense[ m_CurrentRefKey ].SafeActive( false );
			break;
			
		case Turn.Defense:
			m_ObjAttack[ m_CurrentRefKey ].SafeActive( false );
			m_ObjDefense[ m_CurrentRefKey ].SafeActive( true );
			break;
		}
	}

	public void SetDecideButtonCollider( bool _active )
	{
		if( m_Collider != null )
		{
			m_Collider.enabled = _active;
			
			SetButtonColor( _active );
		}
	}
	
	private void SetButtonColor( bool _activeColor )
	{
		// Returns early when the requested look already matches the current key (0 active, 1
		// inactive), so repeated calls do not swap twice.
		if( ( m_CurrentRefKey == 0 && _activeColor ) || ( m_CurrentRefKey != 0 && !_activeColor ) ) return;
		
		m_CurrentRefKey = _activeColor == true ? 0 : 1;
		
		if( IsClosing )
		{
			StartCoroutine( SwitchCoroutine( _activeColor ) );
		}
		else
		{
			Switch( _activeColor );
		}
	}
	
	private void Switch( bool _activeColor )
	{
		int key = _activeColor == true ? 0 : 1;
		// Each new variant copies the visibility of the old one before the old one is hidden, so
		// the attack or defense choice survives the colour change.
		m_ObjAttack[ key ].SafeActive( m_ObjAttack[ 1 - key ].activeSelf );
		m_ObjDefense[ key ].SafeActive( m_ObjDefense[ 1 - key ].activeSelf );
		
		m_ObjAttack[ 1 - key ].SetActive( false );
		m_ObjDefense[ 1 - key ].SetActive( false );
	}
	
	private IEnumerator SwitchCoroutine( bool _activeColor )
	{
		while( true )
		{
			// Checks once per frame and swaps only after IsClosing turns false.
			if( !IsClosing ) break;
			
			yield return null;
		}
		
		Switch( _activeColor );
	}
}
