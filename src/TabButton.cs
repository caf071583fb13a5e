/*
 * Wraps a UIToggle as a tab. It shows on/off title and count labels, a lock and a training marker,
 * and reports clicks with its number to a callback. The tab's collider is disabled while its
 * toggle is on, so the selected tab can't be clicked again. With changeOnOff, the on and off
 * objects also follow the toggle.
 */
using UnityEngine;

using System;

using ElveVia;

// タブボタン
public class TabButton : CMNBehaviour
{
	// Onのラベル
	[DisplayName( "見出し1" )][SerializeField] private CMNUILabel m_LabelTitle1;
	// Offのラベル
	[DisplayName( "見出し2" )][SerializeField] private CMNUILabel m_LabelTitle2;
	// Onのラベル
	[DisplayName( "数量1" )][SerializeField] private CMNUILabel m_LabelVolume1;
	// Offのラベル
	[DisplayName( "数量2" )][SerializeField] private CMNUILabel m_LabelVolume2;

	[DisplayName( "UIGrid1" )][SerializeField] private CMNUIGrid m_UiGrid1;
	[DisplayName( "UIGrid2" )][SerializeField] private CMNUIGrid m_UiGrid2;

	[DisplayName( "ロック" )][SerializeField] private GameObject	m_ObjLock;
	[DisplayName( "修行" )][SerializeField] private GameObject	m_ObjTraining;
	[SerializeField][DisplayName( "ON" )] private GameObject	m_ObjOn;
	[SerializeField][DisplayName( "OFF" )] private GameObject	m_ObjOff;

	/// <summary>
	/// Tab identifier passed to the callback in OnClick; set by SetData.
	/// </summary>
	public int number; 
	// ボタン
	private UIToggle		m_Toggle;
	// タブを切り替わった時に呼ぶアクション
	private Action<int>		m_FuncButton;

	private bool			locked;
	private bool			training;

	/** 
	 * value
	 */
	public bool value
	{
		// Reads false when no UIToggle is found, and writes are ignored then.
		get { return m_Toggle != null ? m_Toggle.value : false; }
		set { if( m_Toggle != null ) m_Toggle.value = value; }
	}

	public bool Locked
	{
		set
		{
			locked = value;
			// Each setter stores the flag and mirrors it onto its marker object; Awake clears
			// both.
			m_ObjLock.SafeActive( locked );
		}
		get
		{
			return locked;
		}
	}

	public bool Training
	{
		set
		{
			training = value;
			m_ObjTraining.SafeActive( training );
		}
		get
		{
			return training;
		}
	}
	
	/**
	 * 初期設定
	 */
	private void Awake()
	{
		m_Toggle = gameObject.GetComponent<UIToggle>();

		// ボタン変更時にやる処理
		EventDelegate buttonevent = new EventDelegate();
		buttonevent.target = this;
		buttonevent.methodName = "OnChange";
		// Awake already registers OnChange; SetData adds OnOffChange when it is requested.
		EventDelegate.Add( m_Toggle.onChange, buttonevent );

		Locked = false;
		Training = false;
	}

	/**
	 * 設定
	 */
	public void SetData( int no, Action<int> func, bool changeOnOff = false )
	{
		number = no;
		m_FuncButton = func;

		// ボタン変更時にやる処理
		if( m_Toggle == null || changeOnOff )
		{
			m_Toggle = gameObject.GetComponent<UIToggle>();

			EventDelegate buttonevent = new EventDelegate();
			buttonevent.target = this;
			buttonevent.methodName =  (changeOnOff) ? "OnOffChange" : "OnChange";
			EventDelegate.Add( m_Toggle.onChange, buttonevent );
		}
	}

	public void SetTitle( string title1, string title2 )
	{
		m_LabelTitle1.SafeText( title1 );
		m_LabelTitle2.SafeText( title2 );
	}

	public void SetVolume( int volume1, int volume2 )
	{
		if( m_LabelVolume1 != null )
		{
			// A count of zero or less hides its label, but its text is still set below, e.g.
			// volume1 0 leaves a hidden "0".
			if( volume1 <= 0 ) {
				m_LabelVolume1.gameObject.SafeActive( false );
			}
			else {
				m_LabelVolume1.gameObject.SafeActive( true );
			}
		}

		if( m_LabelVolume2 != null )
		{
			if( volume2 <= 0 ) {
				m_LabelVolume2.gameObject.SafeActive( false );
			}
			else {
				m_LabelVolume2.gameObject.SafeActive( true );
			}
		}

		if( m_UiGrid1 != null )
		{
			// The on root is briefly activated so the grid can lay out its children, then restored
			// to its previous active state; the off root below works the same way.
			bool b = m_ObjOn.activeSelf;
			m_ObjOn.SafeActive( true );
			m_UiGrid1.RefreshPosition();
			m_ObjOn.SafeActive( b );
		}

		if( m_UiGrid2 != null )
		{
			bool b = m_ObjOff.activeSelf;
			m_ObjOff.SafeActive( true );
			m_UiGrid2.RefreshPosition();
			m_ObjOff.SafeActive( b );
		}

		m_LabelVolume1.SafeText( volume1.ToString() );
		m_LabelVolume2.SafeText( volume2.ToString() );
	}
	public void SetVolumeStr( string str1, string str2 )
	{
		// Unlike SetVolume, string counts always show both labels.
		m_LabelVolume1.gameObject.SafeActive( true );
		m_LabelVolume2.gameObject.SafeActive( true );

		m_LabelVolume1.SafeText( str1 );
		m_LabelVolume2.SafeText( str2 );
	}

	/**
	 * ボタン変更時にやる処理
	 */
	void OnChange()
	{
		if( collider != null ) {
			// Example: toggle on gives collider off (selected tab not clickable); toggle off gives
			// collider on.
			collider.enabled = !m_Toggle.value;
		}
	}

	void OnOffChange()
	{
		if( collider != null ) {
			collider.enabled = !m_Toggle.value;
			// The on object shows while the collider is off, so it follows the selected state.
			m_ObjOn.SafeActive( !collider.enabled );
			m_ObjOff.SafeActive( collider.enabled );
		}
	}

	public void OnOffActiveChange()
	{
		m_ObjOn.SafeActive( !m_ObjOn.activeSelf );
		m_ObjOff.SafeActive( !m_ObjOff.activeSelf );
	}

	/// <summary>
	/// With _setCollider, the collider follows the same rule as OnChange, disabled while on.
	/// </summary>
	public void OnOffActiveChange( bool _on, bool _setCollider = false )
	{
		m_ObjOn.SafeActive( _on );
		m_ObjOff.SafeActive( !_on );

		if ( _setCollider && collider != null )
		{
			collider.enabled = !_on;
		}
	}


	void OnClick()
	{
		CMNDebug.Log( "TabButton " + number );
		if( m_FuncButton != null ) {
			m_FuncButton( number );
		}
	}
}
