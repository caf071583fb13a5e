/*
 * Input window for a transfer code. SetData fills labels from the text table, stores the yes/no
 * callbacks and resets the input. CheckInput keeps the yes buttons disabled while the input is
 * empty. OK passes the typed text to the yes callback without closing; close calls the no callback
 * and then closes the window.
 */
using UnityEngine;
using System;

using ElveVia;

/**
 * 引継ぎコード入力ウィンドウ
 */
public class TransferCodeInputController : WindowBase
{

    /********************************
	 * 	メンバー変数
	 ********************************/

	// タイトルラベル
	[SerializeField] [DisplayName( "タイトルラベル" )]
	private UILabel m_TitleLabel;

	// メッセージラベル
	[SerializeField] [DisplayName( "メッセージラベル" )]
	private UILabel m_MessageLabel;

	// (ボタンの)挑戦ラベル
	[SerializeField][DisplayName("ボタンラベル(はい)")]
	private UILabel m_YesButtonLabel;

	// (ボタンの)もどるラベル
	[SerializeField] [DisplayName( "ボタンラベル(いいえ)" )]
	private UILabel m_NoButtonLabel;

	// エラーテキスト
	[SerializeField] [DisplayName( "エラーテキスト" )]
	private UILabel m_ErrorTextLabel;

	// 入力
	[SerializeField] [DisplayName( "入力" )]
	private UIInput m_Input;

	// おそう式ボタン
	[SerializeField] [DisplayName( "ボタン(はい)" )]
	private GameObject m_YesButtonObj;

    // はいを決定するイベント
	private Action<string> m_YesFunc;

    // いいえを決定するイベント
	private Action m_NoFunc;

	// (ボタンの)挑戦ボタン
    private CmnButton m_ButtonYes;

	// (ボタンの)もどるボタン
    private CmnButton m_ButtonNo;

	// おそう式ボタンの配列
	private UIButton[] m_YesButtonArray;

	public void SetData( Action<string> _yesFunc, Action _noFunc )
	{
		m_TitleLabel.SafeText( TextData.GetText( "Title", 100300 ) );
		m_MessageLabel.SafeText( TextData.GetText( "Title", 100301 ) );
		m_YesButtonLabel.SafeText( TextData.GetText( "Title", 100303 ) );
		m_NoButtonLabel.SafeText( TextData.GetText( "System", 10105 ) );
		m_ErrorTextLabel.SafeText( TextData.GetText( "Title", 100306 ) );

		// メンバー変数に入れる
		m_YesFunc = _yesFunc;
		m_NoFunc = _noFunc;


		// All UIButton components on the yes object are cached once and then enabled or disabled
		// together by CheckInput.
		if( m_YesButtonObj != null && m_YesButtonArray == null )
		{
			m_YesButtonArray = m_YesButtonObj.GetComponents<UIButton>();
		}

		// 入力状態
		EventDelegate checkInput = new EventDelegate();
		checkInput.target = this;
		checkInput.methodName = "CheckInput";
		// Every input change re-runs CheckInput, and the direct call at the end disables the yes
		// buttons for the now-empty input.
		m_Input.onChange.Add( checkInput );
		m_Input.keyboardType = UIInput.KeyboardType.NamePhonePad;
		m_Input.value = string.Empty;
		m_Input.defaultText = string.Empty;
		CheckInput();
	}

	/**
	 * 作成時に受け取る
	 */
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		// Each spawned prefab is matched against the OK name first; only when that fails is it
		// tried as the No button, so one call sets at most one button.
		if( param.SetComponentToObjectWithNameCheck<CmnButton>( ref m_ButtonYes, "ButtonOk", true ) )
		{
			m_ButtonYes.Text = TextData.GetText( "Title", 100304 );
		}
		else if( param.SetComponentToObjectWithNameCheck<CmnButton>( ref m_ButtonNo, "ButtonNo", true ) )
		{
			m_ButtonNo.Text = TextData.GetText( "Title", 100305 );
		}
	}

	public void CheckInput()
	{
		// Before SetData has cached the buttons this does nothing. Any non-empty value, even
		// spaces, enables them.
		if( m_YesButtonArray != null ) 
		{
			bool buttonEnable;
			if( m_Input.value.Length > 0 )
			{
				buttonEnable = true;
			}
			else {
				buttonEnable = false;
			}

			foreach( var arry in m_YesButtonArray )
			{
				arry.isEnabled = buttonEnable;
			}
		}
	}

	public void SetError( bool _flg )
	{
		if( _flg ) {
			// True shows one error text, false restores the default text that SetData also shows.
			m_ErrorTextLabel.SafeText( TextData.GetText( "Title", 100302 ) );
		}
		else {
			m_ErrorTextLabel.SafeText( TextData.GetText( "Title", 100306 ) );
		}
	}

	/**
	 * 挑戦ボタンがクリックされた
	 */
	public void OnClickOK()
	{
		if ( m_YesFunc != null ) {
			// The window stays open here; closing after a valid code is left to the yes callback.
			m_YesFunc( m_Input.value );
		}
	}

	/**
	 * 戻るボタンがクリックされた
	 */
	public void OnClickClose()
	{
		if ( m_NoFunc != null ) {
			m_NoFunc();
		}

		Close( false );
	}
}
