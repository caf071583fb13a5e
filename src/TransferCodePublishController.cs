/*
 * Window that shows a transfer code split into three groups of four characters, with close and
 * copy buttons. CreateLinkPrefab labels the spawned buttons and keeps their colliders. SetData
 * turns the colliders on, and close turns them off before running OnCloseAction and closing. Copy
 * puts the shown text on the clipboard and opens a reused notice dialog, and the messages are
 * hidden while the window animates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ElveVia;

/**
 * 引継ぎコード発行ウィンドウ
 */
public class TransferCodePublishController : AppWindowBase
{

    /********************************
	 * 	メンバー変数
	 ********************************/

	// タイトルラベル
	[SerializeField] [DisplayName( "タイトルラベル" )]
	private CMNUILabel m_TitleLabel;

	// 上部メッセージラベル
	[SerializeField] [DisplayName( "メッセージラベル上部" )]
	private CMNUILabel m_LabelTopMessage;

	// 下部メッセージラベル
	[SerializeField] [DisplayName( "メッセージラベル下部" )]
	private CMNUILabel m_LabelBottomMessage;

	// 引継ぎコード表示ラベル
	[SerializeField] [DisplayName( "コード表示ラベル" )]
	private CMNUILabel m_CodeLavel;

	/// <summary>
	/// Created on the first copy and reused on later copies.
	/// </summary>
	private AppDialog m_Dialog;

	//触れなくすると表示を消すためコライダー全取得用
	private BoxCollider m_ColliderClose;
	private BoxCollider m_ColliderCopy;

	// 閉じる時の処理
	public Action OnCloseAction { private get; set; }

	// 桁区切りする場所
	private const int SPLIT_NUM = 4;


	public void CreateLinkPrefab( LinkPrefab.SendParam param )
	{
		var label = param.gmo.GetComponentInChildren<CMNUILabel>();
		switch( param.gmo.name )
		{
			// Buttons are recognised by object name; other names are ignored and leave no collider
			// cached.
			case "ButtonClose":
				if( label != null ) {
					label.text = TextData.GetText( "System", 10105 );
				}
				m_ColliderClose = param.gmo.GetComponent<BoxCollider>();
				break;

			case "ButtonCopy":
				if( label != null ) {
					label.text = TextData.GetText( "System", 10128 );
				}
				m_ColliderCopy = param.gmo.GetComponent<BoxCollider>();
				break;
		}
	}

	public override void Start()
	{
		base.Start();

		// ScrollViewだったらスクロール位置一番上に表示
		var scroll = GetComponentInChildren<UIScrollView>();
		if( null != scroll )
		{
			scroll.ResetPosition();	
		}
	}

	public void Update()
	{
		// m_Opening and m_Closing come from the base window; the messages are hidden for the whole
		// open and close animation.
		bool flg = ( m_Opening || m_Closing );
		m_LabelTopMessage.gameObject.SafeActive( !flg );
		m_LabelBottomMessage.gameObject.SafeActive( !flg );
	}

	public void SetData( string _title, string _mess1, string _mess2, string _code )
	{
		m_TitleLabel.SafeText( _title );
		m_LabelTopMessage.SafeText( _mess1 );
		m_LabelBottomMessage.SafeText( _mess2 );

		SetEnableCollider();

		// 桁区切りにわける
		List<string> retlist = SubStringAtCount( _code, SPLIT_NUM ); 
		// Exactly three chunks need a code of 9 to 12 characters, e.g. "ABCD1234EFGH" gives ABCD,
		// 1234, EFGH. A 13-character code gives four chunks and returns here, leaving the code
		// label unchanged while the title and messages are already set.
		if( retlist.Count != 3 )
		{
			// 3つに分けられないのはおかしい
			CMNDebug.LogError( "引継ぎコードの分割に失敗しました" );
			return;
		}
		string str1 = retlist[ 0 ];
		string str2 = retlist[ 1 ];
		string str3 = retlist[ 2 ];

		m_CodeLavel.SafeText( CMNUtil.StrFormat(
			TextData.GetText( "Home", 60402 ), // {0}-{1}-{2}
			str1, str2, str3
		) );
	}

	private void SetEnableCollider()
	{
		if( m_ColliderClose != null )
		{
			m_ColliderClose.enabled = true;
		}
		if( m_ColliderCopy != null )
		{
			m_ColliderCopy.enabled = true;
		}
	}

	private void SetDisableCollider()
	{
		if( m_ColliderClose != null )
		{
			m_ColliderClose.enabled = false;
		}
		if( m_ColliderCopy != null )
		{
			m_ColliderCopy.enabled = false;
		}
	}

	/**
	 * 閉じる処理
	 */
	public void OnClickClose()
	{
		// Colliders are turned off first so the buttons can't be pressed again while the window
		// closes.
		SetDisableCollider();

		// 閉じる時にやる処理があったら
		if( OnCloseAction != null )
		{
			OnCloseAction();
		}

		Close( false );
	}

	/**
	 * copy処理
	 */
	public void OnClickCopy()
	{
		// クリップボードに書く
		NativeAccessor.Clipboard = m_CodeLavel.text;

		// The copied text is the label's formatted text, including whatever separators the format
		// string adds.
		CreateDialog();
	}

	private void CreateDialog()
	{
		if( m_Dialog == null )
		{
			var base2d = SceneBase.Instance.Panel2D();
			m_Dialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "CopyDialog", base2d != null ? base2d.transform : null );
		}
		if( m_Dialog != null )
		{
			var title = TextData.GetText( "Title", 100412 );
			var mess  = TextData.GetText( "Title", 100413 );
			m_Dialog.SetData( title, mess, null );
			m_Dialog.SetButtonText( TextData.GetText( "System", 10105 ), null );
			m_Dialog.Open();
		}
	}

	/**
     * 指定文字列文で文字列を区切り、配列に
     */
    private List<string> SubStringAtCount( string _text, int _count )
    {
        List<string> retlist = new List<string>();

		// Runs ceil(length / count) times, e.g. 10 characters with count 4 gives 3 passes: "ABCD",
		// "EFGH", then the 2-character remainder "IJ". An empty string gives an empty list.
		for( int i = 0 ; i < Math.Ceiling( (double)_text.Length / (double)_count ) ; i++ )
		{
			// スタートの場所
			int startpoint = _count * i;

			// 文字列数よりスタートの場所が大きいまたは同じなら終わる
			if( startpoint >= _text.Length ) {
				break;
			}

			// 文字列数より(スタートの場所+文字列の長さ)が大きかったら(足りないので)残りを文字列にする
			if( ( startpoint + _count ) > _text.Length ) {
				
				// リストに追加
				retlist.Add( _text.Substring( startpoint ) );

			}
			else {

				// リストに追加
				retlist.Add( _text.Substring( startpoint, _count ) );
			}
		}
        return retlist;
    }
}
