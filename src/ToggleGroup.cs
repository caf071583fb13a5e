/*
 * Holds an on/off flag shown by swapping two objects and forwards button clicks to a callback.
 * Clicking doesn't change the flag; the caller decides and calls SetValue.
 */
using UnityEngine;

using System;


using ElveVia;

// チェック付きトグルボタン
public class ToggleGroup : CMNBehaviour
{
	[SerializeField][DisplayName( "ON時のテキスト" )] private UILabel m_LabelOn;
	[SerializeField][DisplayName( "OFF時のテキスト" )] private UILabel m_LabelOff;

	[SerializeField][DisplayName( "ONボタン" )] private UIButton m_ButtonOn;
	[SerializeField][DisplayName( "OFFボタン" )] private UIButton m_ButtonOff;
	[SerializeField][DisplayName( "ON" )] private GameObject m_OnObj;
	[SerializeField][DisplayName( "OFF" )] private GameObject m_OffObj;

	// クリック時の動作
	private Action		m_FuncClick;
	//フラグ
	private	bool		m_Flag;

	/**
	 * フラグ
	 */
	public bool value
	{
		get { return m_Flag; }
	}

	/** 
	 * 設定
	 */
	public void SetData( Action _aciton )
	{
		m_FuncClick = _aciton;
	}

	public void SetText( string _text, string _text2 = "" )
	{
		m_LabelOn.SafeText( _text );

		// With no second text, both labels show the first one.
		if( string.IsNullOrEmpty( _text2 ) ) {
			m_LabelOff.SafeText( _text );
		}
		else {
			m_LabelOff.SafeText( _text2 );
		}

	}

	/**
	 * フラグ設定
	 */
	public void SetValue( bool _value )
	{
		m_Flag = _value;
		m_OnObj.SafeActive( _value );
		m_OffObj.SafeActive( !_value );
	}

	/**
	 * 有効
	 */
	public void SetEnable( bool _enable )
	{
		// Both buttons are enabled or disabled together whatever the current flag.
		m_ButtonOn.isEnabled = _enable;
		m_ButtonOff.isEnabled = _enable;
	}

	/**
	 * もう一つのクリックが押された
	 */
	public void OnClickButton()
	{
		// Only the callback from SetData runs here; m_Flag and the on/off objects stay as they
		// were.
		if( m_FuncClick != null )
		{
			m_FuncClick();
		}
	}

}
