/*
 * Shows at most one of two marker objects, the new object or the complete object, chosen by the
 * view mode passed to SetData.
 */
using UnityEngine;
using ElveVia;

public class SingleModeAreaNewComplate : CMNBehaviour {

//--------------------------------------------------

	[SerializeField][DisplayNameAttribute( "ＮＥＷオブジェクト" )]
	private GameObject						m_NewObj;
	
	[DisplayNameAttribute( "Complateオブジェクト" )]
	[SerializeField] private GameObject		m_ComplateObj;
	
	//--------------------------------------------------
	
	public enum EViewMode
	{
		NONE,

		NEW,
		
		COMPLATE,
	};
	
	EViewMode									m_ViewMode;
	
//--------------------------------------------------

	// データセットする
	public void SetData( EViewMode viewMode )
	{
		m_ViewMode = viewMode;
		
		// NONE hides both objects; a value outside the three cases stores the mode but leaves both
		// objects as they were.
		switch( m_ViewMode )
		{
			case EViewMode.NONE:	m_NewObj.SafeActive( false );	m_ComplateObj.SafeActive( false );	break;
			case EViewMode.NEW:		m_NewObj.SafeActive( true );	m_ComplateObj.SafeActive( false );	break;
			case EViewMode.COMPLATE:m_NewObj.SafeActive( false );	m_ComplateObj.SafeActive( true );	break;
		}
	}
}
