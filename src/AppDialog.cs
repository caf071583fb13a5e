/*
 * A reusable modal dialog that is looked up or built by name, laid out to fit its text, and
 * reports the pressed button through one callback. GetDialog checks the static registry of
 * dialogs. It builds a new one from a size-specific prefab through CreateDialog when the name is
 * unknown or the size changed, and otherwise only swaps its buttons. Callers then fill the text
 * with SetData or SetDataNotice, which call CalcSize. CalcSize first runs Reset to restore every
 * widget from the prefab, then resizes the frame and shifts each label by the height its text
 * needs. Clicks are gated until OnOpen lifts the gate, and each press disables all buttons,
 * invokes the callback with YES, NO or CLOSE, and closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//****************************************************
public class AppDialog : WindowBase
{
	/// <summary>
	/// Chooses which prefab CreateDialog loads. eL has no case of its own and goes through the
	/// default branch, which loads the large prefab. eEtc loads a prefab whose path under the
	/// dialog folder is the dialog's own name.
	/// </summary>
	public enum EDialogSize
	{
		eS = 0,
		eM,
		eL,
		eEtc,	//手作り
	}

	//ダイアログタイプ
	public enum EDialogType
	{
		/// <summary>
		/// Decides which buttons CreateButton builds and shows, and which ones SetButtonText and
		/// SetButtonSE address. eEtc has no case in those switches, so it leaves the current
		/// buttons as they are.
		/// </summary>
		eOk = 0,	//OK
		eClose,
		eYesNo,		//YES NO
		eYesNoClose,	//YES NO close
		eEtc,		//その他
	}

	/// <summary>
	/// Link-prefab key for the close button, shared by the eClose and eYesNoClose layouts.
	/// </summary>
	private const string CLOSE_BUTTON = "CmnButtonClose";

	/// <summary>
	/// Values handed to the ButtonFunction callback: OnClickButtonYes passes 1, OnClickButtonNo
	/// passes 0 and OnClickButtonClose passes 2.
	/// </summary>
	public const int YES = 1;
	public const int NO = 0;
	public const int CLOSE = 2;

	//-----------------------------------
	[DisplayName("タイトル")][SerializeField]
	private CMNUILabel	m_LabelTitle;
	[DisplayName("メッセージ1")][SerializeField]
	private CMNUILabel	m_LabelMessage1;
	[DisplayName("メッセージ2")][SerializeField]
	private CMNUILabel	m_LabelMessage2;
	[DisplayName("注意文ラベル")][SerializeField]
	private CMNUILabel	m_LabelMessageNotice;
	[DisplayName("ボタン親")][SerializeField]
	private GameObject	m_ButtonParent;
	[DisplayName("閉じるボタン親")][SerializeField]
	private GameObject	m_CloseButtonParent;	// OKの時の閉じるボタンの親位置調整用
	[DisplayName("背景")][SerializeField]
	private UISprite	m_BG;
	[DisplayName("フレーム")][SerializeField]
	private UISprite	m_Frame;

	/// <summary>
	/// Extra gap removed together with one line of font size when message 1 or message 2 is empty,
	/// so an empty message frees its line plus this spacing.
	/// </summary>
	[DisplayName("mess1 or mess2がない時のオフセット幅")]
	[SerializeField]
	private int m_MessOffset = 4;

	/// <summary>
	/// Works like m_MessOffset but for an empty notice label; with the default 8 and a font size of
	/// 20, the window loses 28 units of height.
	/// </summary>
	[DisplayName("警告文がない時のオフセット幅")]
	[SerializeField]
	private int m_NoticeOffset = 8;

	/// <summary>
	/// Upper bound for the background height in CalcSize; anything above it is cut off, and the
	/// message 2 scroll area shrinks by the same amount.
	/// </summary>
	[DisplayName("最大ウィンドウサイズ")]
	[SerializeField]
	private int m_MaxWindowSize = 600;
	/// <summary>
	/// When assigned, CalcSize moves this view instead of the message 2 label, and stretches its
	/// clip region, scroll bar and collider to the text height.
	/// </summary>
	[DisplayName("スクロールビュー[必ずメッセージ2の親]")]
	[SerializeField]
	private CMNUIScrollView	m_ScrollView;

	/// <summary>
	/// Set by the caller and invoked with YES, NO or CLOSE before the dialog closes; when null, the
	/// notification is skipped and the dialog still closes.
	/// </summary>
	private Action<int>	m_ButtonFunction;

	private EDialogSize	m_DialogSize;
	private EDialogType	m_DialogType;

	/// <summary>
	/// Button instances created on demand by CreateButton and kept, so switching the dialog type
	/// shows or hides them instead of creating copies.
	/// </summary>
	private GameObject	m_ObjButtonCenter	= null;
	private GameObject	m_ObjButtonLeft		= null;
	private GameObject	m_ObjButtonRight	= null;
	private GameObject	m_ObjButtonClose	= null;
	/// <summary>
	/// Component on the unmodified prefab, used by Reset as the template for every position and
	/// size that CalcSize changes.
	/// </summary>
	private AppDialog	m_Resources			= null;

	/// <summary>
	/// Button prefabs keyed by name or by their change name, filled by AwakeLinkPrefab and read by
	/// GetLinkPrefab.
	/// </summary>
	private Hashtable m_LinkPrefab = new Hashtable();

	/// <summary>
	/// Registry of dialog instances keyed by GameObject name and shared by all dialogs; GetDialog
	/// uses it to reuse a dialog of the same name.
	/// </summary>
	private static Dictionary<string, AppDialog>	m_AllDialog = new Dictionary<string, AppDialog>();

	/// <summary>
	/// Gate checked by the click handlers. It is cleared on creation, in Reset and on every press,
	/// and set again only by OnOpen.
	/// </summary>
	private bool m_ButtonPushEnable = true;

	private bool m_Scroll;

	//-----------------------------------
	public string	Title
	{
		// Getters return an empty string when the label is not assigned, and setters write through
		// SafeText.
		get { return m_LabelTitle != null ? m_LabelTitle.text : string.Empty; }
		set { m_LabelTitle.SafeText( value ); }
	}

	public string	Message
	{
		get { return m_LabelMessage1 != null ? m_LabelMessage1.text : string.Empty; }
		set { m_LabelMessage1.SafeText( value ); }
	}

	public string	Message2
	{
		get { return m_LabelMessage2 != null ? m_LabelMessage2.text : string.Empty; }
		set { m_LabelMessage2.SafeText( value ); }
	}

	public string	MessageNotice
	{
		get { return m_LabelMessageNotice != null ? m_LabelMessageNotice.text : string.Empty; }
		set { m_LabelMessageNotice.SafeText( value ); }
	}

	public Action<int>	ButtonFunction{ set { m_ButtonFunction = value; } }

	// 開いているダイアログの数を調べる
	public static int GetOpenAppDialogCount()
	{
		int			count		= 0;

		// Counts registered dialogs whose IsOpen is true; entries whose object was destroyed
		// compare equal to null under Unity's object equality and are skipped.
		foreach ( AppDialog value in m_AllDialog.Values ) {
			if (value != null && value.IsOpen) {
				count++;
			}
		}

		return count;
	}

	//-----------------------------------
	public override void	Start()
	{
		base.Start();
		// Registers under the GameObject name only when that name is free, so an entry GetDialog
		// has already placed under the name is kept.
		if (m_AllDialog.ContainsKey(gameObject.name) == false) {
			m_AllDialog.Add(gameObject.name, this);
		}
	}

	//-----------------------------------
	public void OnDestroy()
	{
		// Looks the entry up by the object's current name, so a dialog renamed by GetDialog is
		// removed under its new name.
		if (m_AllDialog.ContainsKey(gameObject.name)) {
			m_AllDialog.Remove(gameObject.name);
		}
	}

	//-----------------------------------
	// ボタン処理
	public void	OnClickButtonYes()
	{
		// Presses are ignored while the gate is closed, that is, from creation or Reset until
		// OnOpen, and after the first press.
		if (m_ButtonPushEnable) {
			// Turning off the gate and every button collider before the callback runs blocks a
			// second press on any button while the callback and Close run.
			SetButtonActive(false, false);
			if (m_ButtonFunction != null) {
				// The callback runs before Close(false), so the dialog is still open while it
				// executes.
				m_ButtonFunction(AppDialog.YES);
			}
			Close(false);
		}
	}
	//-----------------------------------
	public void	OnClickButtonNo()
	{
		if (m_ButtonPushEnable) {
			SetButtonActive(false, false);
			if (m_ButtonFunction != null) {
				m_ButtonFunction(AppDialog.NO);
			}
			Close(false);
		}
	}
	//-----------------------------------
	public void	OnClickButtonClose()
	{
		if (m_ButtonPushEnable) {
			SetButtonActive(false, false);
			if (m_ButtonFunction != null) {
				m_ButtonFunction(AppDialog.CLOSE);
			}
			Close(false);
		}
	}

	//-----------------------------------
	public void SetButtonActive(bool pushEnable, bool boxEnable)
	{
		// Sets the click gate and the collider state separately. CreateDialog and Reset pass
		// (false, true), so buttons keep their hit areas but clicks are ignored until OnOpen. A
		// press passes (false, false), which removes all hit areas.
		m_ButtonPushEnable = pushEnable;

		if (m_ObjButtonCenter != null) {
			BoxCollider	box = m_ObjButtonCenter.GetComponent<BoxCollider>();
			if (box != null) {
				box.enabled = boxEnable;
			}
		}
		if (m_ObjButtonLeft != null) {
			BoxCollider	box = m_ObjButtonLeft.GetComponent<BoxCollider>();
			if (box != null) {
				box.enabled = boxEnable;
			}
		}
		if (m_ObjButtonRight != null) {
			BoxCollider	box = m_ObjButtonRight.GetComponent<BoxCollider>();
			if (box != null) {
				box.enabled = boxEnable;
			}
		}
		if (m_ObjButtonClose != null) {
			BoxCollider	box = m_ObjButtonClose.GetComponent<BoxCollider>();
			if (box != null) {
				box.enabled = boxEnable;
			}
		}
	}

	//***********************************************
	// ダイアログを作成する大本
	public static AppDialog	GetDialog( EDialogSize sizeType, EDialogType type, string name, Transform trans = null)
	{
		AppDialog dialog = null;

		// An unknown name builds a new dialog, which adds itself to the registry in its own Start.
		if ( m_AllDialog.ContainsKey( name ) == false ) {
			dialog = CreateDialog( sizeType, type, name, trans );
		} else {

			dialog = m_AllDialog[name];
			// A size change needs another prefab, so a new dialog takes over the name in the
			// registry. The old object gets a _clone suffix to keep the names apart and stays in
			// the scene.
			if (dialog.m_DialogSize != sizeType) {
				m_AllDialog[name] = CreateDialog( sizeType, type, name, trans );
				dialog.gameObject.name = dialog.gameObject.name + "_clone";
				dialog = m_AllDialog[name];
			}
			else if (dialog.m_DialogType != type) {
				// The same size with a different type only rebuilds the buttons on the existing
				// instance.
				dialog.m_DialogType = type;
				dialog.CreateButton(type);
			}
		}

		//閉じるボタンがある場合は、ボタンの名前を閉じるに変更
		if (type == EDialogType.eOk || type == EDialogType.eClose) {
			// The single-button types get their label from the System text table; yes/no labels
			// are left to the caller through SetButtonText.
			dialog.SetButtonText( ElveVia.TextData.GetText("System", 10105));
		}

		return dialog;
	}

	//***********************************************
	// ダイアログを作成する大本
	public static AppDialog	CreateDialog( EDialogSize sizeType, EDialogType type, string name, Transform trans = null)
	{
		// Example: eM gives Prefabs/Dialog/[Dialog]Middle, while eEtc with name X gives
		// Prefabs/Dialog/X.
		string path		= "Prefabs/Dialog/";

		switch( sizeType ) {
		case EDialogSize.eS:
			path += "[Dialog]Small";
			break;

		case EDialogSize.eM:
			path += "[Dialog]Middle";
			break;

		case EDialogSize.eEtc:
			path += name;
			break;

		default:
			path += "[Dialog]Large";
			break;
		}

		// ダイアログの作成
		return CreateDialog( path, sizeType, type, name, trans );
	}

	//***********************************************
	public static AppDialog	CreateDialog( string path, EDialogSize sizeType, EDialogType type, string name, Transform trans = null)
	{
		AppDialog dialog	= null;

		// ダイアログの作成
		GameObject prefab	= CMNResources.Load( path ) as GameObject;
		if (prefab != null ) {
			GameObject obj	= (GameObject)Instantiate( prefab );
			if (obj != null ) {

				// The layer is copied from trans only when a parent is passed.
				obj.transform.parent	= trans;
				// The instance takes the requested name, which is the key Start uses for the
				// registry.
				obj.name				= name;
				if (trans != null) {
					obj.SetLayer( trans.gameObject.layer );
				}

				dialog					= obj.GetComponent<AppDialog>();
				if (dialog != null ) {
					// Each dialog gets its own half-transparent black background (alpha 0.5). The
					// background is moved to the parent's layer when a parent is given, and is
					// handed to the base window as BackGround.
					GameObject backGround	= AppUtil.CreateBackGround( new Color(0.0f, 0.0f, 0.0f, 0.5f), null );
					if (trans != null) {
						backGround.SetLayer( trans.gameObject.layer );
					}

					dialog.BackGround		= backGround;
					// Keeps the prefab's own component as the layout template for Reset.
					dialog.m_Resources		= prefab.GetComponent<AppDialog>();
				}
			}
		}

		if (dialog != null ) {
			// This setup runs only when the prefab loaded, was instantiated and carried an
			// AppDialog; otherwise the method returns null.
			dialog.m_DialogSize	= sizeType;
			dialog.m_DialogType	= type;

			// ボタンを作ります
			dialog.CreateButton(type);

			//ボタンを初期化
			dialog.SetButtonActive(false, true);

			// Buttons start with colliders on but clicks gated off by SetButtonActive(false,
			// true). OnOpen, installed here as the open callback, lifts the gate.
			dialog.OpenFunction = dialog.OnOpen;
		}

		return dialog;
	}

	//--------------------------------------------------------
	public void CreateButton(EDialogType type)
	{
		// ボタンを作ります
		switch (type) {
			// Each case creates missing buttons from the link prefabs, shows the ones the type
			// needs and hides the rest; eOk shows only the centre decide button.
			case EDialogType.eOk:
				if (m_ObjButtonCenter == null) {
					m_ObjButtonCenter = GetLinkPrefab( "CmnButtonDecide" ).Create();
				}
				m_ObjButtonCenter.SetActive( true );
				if (m_ObjButtonLeft  != null) { m_ObjButtonLeft.SetActive( false );  }
				if (m_ObjButtonRight != null) { m_ObjButtonRight.SetActive( false ); }
				if (m_ObjButtonClose != null) { m_ObjButtonClose.SetActive( false ); }
				break;

			case EDialogType.eClose:
				// SafeActive also tolerates buttons that were not created yet.
				m_ObjButtonLeft.SafeActive( false );
				m_ObjButtonRight.SafeActive( false );
				m_ObjButtonCenter.SafeActive( false );

				if (m_ObjButtonClose == null) {
					m_ObjButtonClose = GetLinkPrefab( CLOSE_BUTTON ).Create();
				}
				m_ObjButtonClose.SetActive( true );
				break;

			// Yes goes on the left and No on the right, while the centre and close buttons are
			// hidden.
			case EDialogType.eYesNo:
				if (m_ObjButtonCenter != null) {
					m_ObjButtonCenter.SetActive( false );
				}
				if (m_ObjButtonLeft == null) {
					m_ObjButtonLeft = GetLinkPrefab( "CmnButtonYes" ).Create();
				}
				m_ObjButtonLeft.SetActive( true );

				if (m_ObjButtonRight == null) {
					m_ObjButtonRight	= GetLinkPrefab( "CmnButtonNo" ).Create();
				}
				m_ObjButtonRight.SetActive( true );

				if (m_ObjButtonClose != null) { m_ObjButtonClose.SetActive( false ); }
				break;

			case EDialogType.eYesNoClose:
				// Same as eYesNo, except that the close button is shown as well.
				if (m_ObjButtonCenter != null) {
					m_ObjButtonCenter.SetActive( false );
				}
				if (m_ObjButtonLeft == null) {
					m_ObjButtonLeft = GetLinkPrefab( "CmnButtonYes" ).Create();
				}
				m_ObjButtonLeft.SetActive( true );

				if (m_ObjButtonRight == null) {
					m_ObjButtonRight = GetLinkPrefab( "CmnButtonNo" ).Create();
				}
				m_ObjButtonRight.SetActive( true );

				// Yes/No/Close shows the close button next to Yes and No.
				if (m_ObjButtonClose == null) {
					m_ObjButtonClose = GetLinkPrefab( CLOSE_BUTTON ).Create();
				}
				m_ObjButtonClose.SetActive( true );
				break;
		}
	}

	//-----------------------------------
	public void OnOpen()
	{
		// Reopens button input after the gate closed by creation, Reset or a previous press.
		m_ButtonPushEnable = true;
	}

	//-----------------------------------
	public void	SetData( string title, string mess, Transform trans = null)
	{
		// Unused labels are cleared so that CalcSize treats them as empty and collapses their
		// space.
		m_LabelTitle.SafeText( title );
		m_LabelMessage1.SafeText( mess );
		m_LabelMessage2.SafeText( string.Empty );
		m_LabelMessageNotice.SafeText( string.Empty );

		CalcSize();
	}

	//-----------------------------------
	public void	SetData( string title, string mess1, string mess2, Transform trans = null)
	{
		// Like the two-argument form, but with message 2 filled. CalcSize runs Reset, so
		// alignments set before this call go back to centre, and clicks stay gated until OnOpen.
		m_LabelTitle.SafeText( title );
		m_LabelMessage1.SafeText( mess1 );
		m_LabelMessage2.SafeText( mess2 );
		m_LabelMessageNotice.SafeText( string.Empty );

		CalcSize();
	}

	//-----------------------------------
	public void	SetDataNotice( string title, string mess, string messNotice, Transform trans = null)
	{
		m_LabelTitle.SafeText( title );
		m_LabelMessage1.SafeText( mess );
		m_LabelMessage2.SafeText( string.Empty );
		m_LabelMessageNotice.SafeText( messNotice );

		CalcSize();
	}

	//-----------------------------------
	public void	SetDataNotice( string title, string mess1, string mess2, string messNotice,
								Transform trans = null, bool scroll = false )
	{
		// Fills all four labels before CalcSize lays them out.
		m_LabelTitle.SafeText( title );
		m_LabelMessage1.SafeText( mess1 );
		m_LabelMessage2.SafeText( mess2 );
		m_LabelMessageNotice.SafeText( messNotice );

		m_Scroll = scroll;

		CalcSize();
	}

	//-----------------------------------
	// ボタンのテキストを入れる
	public void	SetButtonText( string button1Text, string button2Text = null)
	{
		// Targets follow the stored m_DialogType, so call this after the buttons exist. eOk labels
		// the centre button and eClose labels the close button. Both yes/no types give Yes the
		// first text and No the second, and the close button of eYesNoClose is not labelled here.
		switch (m_DialogType) {
			case EDialogType.eOk:
				if (m_ObjButtonCenter != null) {
					CMNUILabel label	= m_ObjButtonCenter.GetComponentInChildren<CMNUILabel>();
					if (label != null) {
						label.SafeText( button1Text );
					}
				}
				break;

			case EDialogType.eClose:
				if (m_ObjButtonClose != null) {
					CMNUILabel label	= m_ObjButtonClose.GetComponentInChildren<CMNUILabel>();
					if (label != null) {
						label.SafeText( button1Text );
					}
				}
				break;

			case EDialogType.eYesNo:
			case EDialogType.eYesNoClose:
				if (m_ObjButtonLeft != null) {
					var label	= m_ObjButtonLeft.GetComponentInChildren<CMNUILabel>();
					if (label != null) {
						label.SafeText( button1Text );
					}
				}
				if (m_ObjButtonRight != null) {
					var label = m_ObjButtonRight.GetComponentInChildren<CMNUILabel>();
					if (label != null) {
						label.SafeText( button2Text );
					}
				}
				break;
		}
	}
	//-----------------------------------
	public void SetButtonSE( string button1SeName, string button2SeName = null)
	{
		// Picks the same buttons as SetButtonText and gives each button's sound component the SE
		// found by name.
		switch (m_DialogType) {
		case EDialogType.eOk:
			if (m_ObjButtonCenter != null) {
				var sound	= m_ObjButtonCenter.GetComponentInChildren<UIPlaySoundExtension>();
				if (sound != null) {
					// A name not found as SE data leaves the button's current sound unchanged.
					ElveVia.SoundData	data = SoundSetting.SearchData( button1SeName, ElveVia.SoundType.SE );
					if (data != null) {
						sound.audioName	= data.name;
					}
				}
			}
			break;

		case EDialogType.eClose:
			if (m_ObjButtonClose != null) {
				var sound	= m_ObjButtonClose.GetComponentInChildren<UIPlaySoundExtension>();
				if (sound != null) {
					ElveVia.SoundData	data = SoundSetting.SearchData( button1SeName, ElveVia.SoundType.SE );
					if (data != null) {
						sound.audioName	= data.name;
					}
				}
			}
			break;

		case EDialogType.eYesNo:
		case EDialogType.eYesNoClose:
			if (m_ObjButtonLeft != null) {
				var sound	= m_ObjButtonLeft.GetComponentInChildren<UIPlaySoundExtension>();
				if (sound != null) {
					ElveVia.SoundData	data = SoundSetting.SearchData( button1SeName, ElveVia.SoundType.SE );
					if (data != null) {
						sound.audioName	= data.name;
					}
				}
			}
			if (m_ObjButtonRight != null) {
				var sound = m_ObjButtonRight.GetComponentInChildren<UIPlaySoundExtension>();
				if (sound != null) {
					ElveVia.SoundData	data = SoundSetting.SearchData( button2SeName, ElveVia.SoundType.SE );
					if (data != null) {
						sound.audioName	= data.name;
					}
				}
			}
			break;
		}
	}

	//-----------------------------------
	public void SetAlignment( NGUIText.Alignment alignment )
	{
		// Applies one alignment to all four labels; Reset calls this with Center, so each CalcSize
		// undoes any earlier alignment.
		m_LabelTitle.alignment          = alignment;
		m_LabelMessage1.alignment       = alignment;
		m_LabelMessage2.alignment       = alignment;
		m_LabelMessageNotice.alignment  = alignment;
	}

	//-----------------------------------
	public void SetAlignment( NGUIText.Alignment title,     NGUIText.Alignment mess1,
							  NGUIText.Alignment mess2,     NGUIText.Alignment notice )
	{
		m_LabelTitle.alignment          = title;
		m_LabelMessage1.alignment       = mess1;
		m_LabelMessage2.alignment       = mess2;
		m_LabelMessageNotice.alignment  = notice;
	}

	//-----------------------------------
	public void SetAlignmentTitle( NGUIText.Alignment alignment )
	{
		m_LabelTitle.alignment          = alignment;
	}

	//-----------------------------------
	public void SetAlignmentMessage1( NGUIText.Alignment alignment )
	{
		m_LabelMessage1.alignment       = alignment;
	}

	//-----------------------------------
	public void SetAlignmentMessage2( NGUIText.Alignment alignment )
	{
		m_LabelMessage2.alignment       = alignment;
	}

	//-----------------------------------
	public void SetAlignmentNotice( NGUIText.Alignment alignment )
	{
		m_LabelMessageNotice.alignment  = alignment;
	}

	//-----------------------------------
	public void	Reset()
	{
		//-----
		// アライメントの初期化
		SetAlignment( NGUIText.Alignment.Center );

		// Restores every position and size that CalcSize changes from the prefab template, so
		// repeated CalcSize calls start from the original layout instead of adding to the last
		// result.
		if (m_LabelTitle != null) {
			m_LabelTitle.transform.localPosition = m_Resources.m_LabelTitle.transform.localPosition;
		}
		if (m_LabelMessage1 != null) {
			m_LabelMessage1.transform.localPosition = m_Resources.m_LabelMessage1.transform.localPosition;
		}
		if (m_LabelMessage2 != null) {
			m_LabelMessage2.transform.localPosition = m_Resources.m_LabelMessage2.transform.localPosition;
		}
		if (m_LabelMessageNotice != null) {
			m_LabelMessageNotice.transform.localPosition = m_Resources.m_LabelMessageNotice.transform.localPosition;
		}
		if (m_BG != null) {
			m_BG.SetDimensions( m_Resources.m_BG.width, m_Resources.m_BG.height );
			m_BG.transform.localPosition = m_Resources.m_BG.transform.localPosition;
		}
		if (m_Frame != null) {
			m_Frame.SetDimensions( m_Resources.m_Frame.width, m_Resources.m_Frame.height );
			m_Frame.transform.localPosition = m_Resources.m_Frame.transform.localPosition;
		}
		if (m_ButtonParent != null) {
			m_ButtonParent.transform.localPosition = m_Resources.m_ButtonParent.transform.localPosition;
		}
		if (m_CloseButtonParent != null) {
			m_CloseButtonParent.transform.localPosition = m_Resources.m_CloseButtonParent.transform.localPosition;
		}

		// The scroll view's clip region, clip offset, scroll bar position, bar widget sizes and
		// thumb collider are restored too, since CalcSize stretches all of them.
		if (m_ScrollView != null) {
			m_ScrollView.transform.localPosition	= m_Resources.m_ScrollView.transform.localPosition;

			var s_panel	= m_Resources.m_ScrollView.GetComponent<UIPanel>();
			var panel	= m_ScrollView.GetComponent<UIPanel>();
			if (panel != null) {
				panel.baseClipRegion	= new Vector4(s_panel.baseClipRegion.x, s_panel.baseClipRegion.y, s_panel.baseClipRegion.z, s_panel.baseClipRegion.w);
				panel.clipOffset		= s_panel.clipOffset;
			}

			if (m_ScrollView.verticalScrollBar != null) {
				m_ScrollView.verticalScrollBar.transform.localPosition	= m_Resources.m_ScrollView.verticalScrollBar.transform.localPosition;
				if (m_ScrollView.verticalScrollBar.backgroundWidget != null) {
					m_ScrollView.verticalScrollBar.backgroundWidget.SetDimensions(
						m_Resources.m_ScrollView.verticalScrollBar.backgroundWidget.width,
						m_Resources.m_ScrollView.verticalScrollBar.backgroundWidget.height );
				}
				if (m_ScrollView.verticalScrollBar.foregroundWidget != null) {
					m_ScrollView.verticalScrollBar.foregroundWidget.SetDimensions(
						m_Resources.m_ScrollView.verticalScrollBar.foregroundWidget.width,
						m_Resources.m_ScrollView.verticalScrollBar.foregroundWidget.height );
				}
				if (m_ScrollView.verticalScrollBar.thumb != null) {
					var boxScroll	= m_ScrollView.verticalScrollBar.thumb.GetComponent<BoxCollider>();
					if (boxScroll != null) {
						var s_boxScroll	= m_Resources.m_ScrollView.verticalScrollBar.thumb.GetComponent<BoxCollider>();
						if (s_boxScroll != null) {
							boxScroll.size	= s_boxScroll.size;
						}
					}
				}
			}
		}

		//-----
		SetButtonActive(false, true);
	}

	//-----------------------------------
	public void CalcSize()
	{
		// Accumulates one height change and one vertical shift per element, then applies them to
		// the layout Reset restored. Growth is split in half: elements above the changed label
		// move up by half of it and those below move down by half, which keeps the block centred.
		float	calcHeight		= 0.0f;
		float	calcTitleY		= 0.0f;

		float	messageHeightTitle	= 0.0f;
		float	calcMessage1Y		= 0.0f;

		float	messageHeight1		= 0.0f;
		float	calcMessage2Y		= 0.0f;

		float	messageHeight2		= 0.0f;
		float	calcNoticeY			= 0.0f;

		float	messageHeightNotice	= 0.0f;
		float	calcButtonY			= 0.0f;

		float	scroolSize			= 0.0f;

		//-----
		Reset();

		//-----
		// 高さを再計算する
		messageHeightTitle	= m_LabelTitle.printedSize.y - m_LabelTitle.fontSize;
		// Height beyond one line is printedSize.y minus fontSize. A two-line title with font size
		// 20 printing 40 high gives 20, so the window grows by 20, the title moves up 10 and
		// everything below moves down 10. An empty title instead removes one font size and moves
		// the lower elements up by half of it; fontSize / 2 is integer division, so 25 gives 12.
		if (string.IsNullOrEmpty( m_LabelTitle.text )) {
			calcHeight		-= m_LabelTitle.fontSize;

			calcMessage1Y	+= m_LabelTitle.fontSize / 2;
			calcMessage2Y	+= m_LabelTitle.fontSize / 2;
			calcNoticeY		+= m_LabelTitle.fontSize / 2;
			calcButtonY		+= m_LabelTitle.fontSize / 2;
		}
		else {
			calcHeight		+= messageHeightTitle;

			calcTitleY		+= messageHeightTitle / 2;
			calcMessage1Y	-= messageHeightTitle / 2;
			calcMessage2Y	-= messageHeightTitle / 2;
			calcNoticeY		-= messageHeightTitle / 2;
			calcButtonY		-= messageHeightTitle / 2;
		}

		messageHeight1		= m_LabelMessage1.printedSize.y - m_LabelMessage1.fontSize;

		if (string.IsNullOrEmpty( m_LabelMessage1.text )) {
			// An empty message 1 removes one line plus m_MessOffset. With font size 24 and offset
			// 4, the window shrinks by 28, the title moves down 16 and the lower elements move up
			// 16, because the offset is added in full to the half line.
			calcHeight		-= m_LabelMessage1.fontSize + m_MessOffset;

			calcTitleY		-= m_LabelMessage1.fontSize / 2 + m_MessOffset;
			calcMessage2Y	+= m_LabelMessage1.fontSize / 2 + m_MessOffset;
			calcNoticeY		+= m_LabelMessage1.fontSize / 2 + m_MessOffset;
			calcButtonY		+= m_LabelMessage1.fontSize / 2 + m_MessOffset;
		}
		else {
			calcHeight		+= messageHeight1;

			calcTitleY		+= messageHeight1 / 2;
			calcMessage1Y	+= messageHeight1 / 2;
			calcMessage2Y	-= messageHeight1 / 2;
			calcNoticeY		-= messageHeight1 / 2;
			calcButtonY		-= messageHeight1 / 2;
		}

		messageHeight2		= m_LabelMessage2.printedSize.y - m_LabelMessage2.fontSize;

		// The scroll area starts as the full extra height of message 2, and is reduced later if
		// the window reaches its maximum.
		scroolSize			= messageHeight2;

		if (string.IsNullOrEmpty( m_LabelMessage2.text )) {
			calcHeight		-= m_LabelMessage2.fontSize + m_MessOffset;

			calcTitleY		-= m_LabelMessage2.fontSize / 2 + m_MessOffset;
			calcMessage1Y	-= m_LabelMessage2.fontSize / 2 + m_MessOffset;
			calcNoticeY		+= m_LabelMessage2.fontSize / 2 + m_MessOffset;
			calcButtonY		+= m_LabelMessage2.fontSize / 2 + m_MessOffset;
		}
		else {
			calcHeight		+= messageHeight2;

			calcTitleY		+= messageHeight2 / 2;
			calcMessage1Y	+= messageHeight2 / 2;
			calcMessage2Y	+= messageHeight2 / 2;
			calcNoticeY		-= messageHeight2 / 2;
			calcButtonY		-= messageHeight2 / 2;
		}

		messageHeightNotice	= m_LabelMessageNotice.printedSize.y - m_LabelMessageNotice.fontSize;
		if (string.IsNullOrEmpty( m_LabelMessageNotice.text )) {
			// An empty notice uses m_NoticeOffset instead of m_MessOffset. The notice is the
			// lowest label, so only the button row moves up while the labels above it move down.
			calcHeight		-= m_LabelMessageNotice.fontSize + m_NoticeOffset;

			calcTitleY		-= m_LabelMessageNotice.fontSize / 2 + m_NoticeOffset;
			calcMessage1Y	-= m_LabelMessageNotice.fontSize / 2 + m_NoticeOffset;
			calcMessage2Y	-= m_LabelMessageNotice.fontSize / 2 + m_NoticeOffset;
			calcButtonY		+= m_LabelMessageNotice.fontSize / 2 + m_NoticeOffset;
		}
		else {
			calcHeight		+= messageHeightNotice;

			calcTitleY		+= messageHeightNotice / 2;
			calcMessage1Y	+= messageHeightNotice / 2;
			calcMessage2Y	+= messageHeightNotice / 2;
			calcNoticeY		+= messageHeightNotice / 2;
			calcButtonY		-= messageHeightNotice / 2;
		}

		if (m_BG != null) {
			// Caps the background at m_MaxWindowSize. Example: height 400, growth 260 and maximum
			// 600 give an excess of 60. Growth drops to 200, the three upper labels move down 30,
			// the notice and buttons move up 30, and the message 2 scroll area shrinks by 60.
			if (m_BG.height + calcHeight > m_MaxWindowSize) {
				float movePosY = (m_BG.height + calcHeight - m_MaxWindowSize) / 2.0f;
				calcHeight -= m_BG.height + calcHeight - m_MaxWindowSize;
				calcTitleY -= movePosY;
				calcMessage1Y -= movePosY;
				calcMessage2Y -= movePosY;
				calcNoticeY += movePosY;
				calcButtonY += movePosY;
				scroolSize -= movePosY * 2.0f;
			}
			// The growth is cast to int, so the fractional part of the height is dropped.
			m_BG.SetDimensions( m_BG.width, m_BG.height + (int)calcHeight );
		}

		// The frame grows by the same amount unless it is the same sprite as the background, which
		// would otherwise be stretched twice.
		if (m_Frame != null && m_Frame != m_BG) {
			m_Frame.SetDimensions( m_Frame.width, m_Frame.height + (int)calcHeight );
		}
		//-----
		// 調整位置を計算して入れていく
		if (m_LabelTitle != null) {
			m_LabelTitle.transform.localPosition = new Vector3( m_LabelTitle.transform.localPosition.x,
																m_LabelTitle.transform.localPosition.y + calcTitleY,
																m_LabelTitle.transform.localPosition.z);
		}
		if (m_LabelMessage1 != null) {
			m_LabelMessage1.transform.localPosition = new Vector3( m_LabelMessage1.transform.localPosition.x,
																m_LabelMessage1.transform.localPosition.y + calcMessage1Y,
																m_LabelMessage1.transform.localPosition.z);
		}
		if (m_LabelMessage2 != null) {
			// With a scroll view, the view is moved instead of the message 2 label. Its clip
			// region keeps its top edge: the centre moves down by half of scroolSize while the
			// height grows by all of it.
			if (m_ScrollView)
			{
				m_ScrollView.transform.localPosition = new Vector3( m_ScrollView.transform.localPosition.x,
																	m_ScrollView.transform.localPosition.y + calcMessage2Y,
																	m_ScrollView.transform.localPosition.z);
                var panel = m_ScrollView.GetComponent<UIPanel>();
                if (panel != null)
                {
                    panel.baseClipRegion = new Vector4(panel.baseClipRegion.x, panel.baseClipRegion.y - scroolSize/2.0f, panel.baseClipRegion.z, panel.baseClipRegion.w + scroolSize);
                }

                // The label's collider grows by the full text height rather than the clipped
                // scroll size, so the whole text can be dragged. The label needs a BoxCollider
                // here, because the result is used without a null check.
                var box = m_LabelMessage2.GetComponent<BoxCollider>();
                box.center = new Vector3(box.center.x, box.center.y - messageHeight2 / 2.0f, box.center.z);
                box.size = new Vector3(box.size.x, box.size.y + messageHeight2, box.size.z);

				if (m_ScrollView.verticalScrollBar != null) {
					m_ScrollView.verticalScrollBar.transform.localPosition = new Vector3( m_ScrollView.verticalScrollBar.transform.localPosition.x,
																						   m_ScrollView.verticalScrollBar.transform.localPosition.y + calcMessage2Y,
																						   m_ScrollView.verticalScrollBar.transform.localPosition.z);
					if (m_ScrollView.verticalScrollBar.backgroundWidget != null) {
						// The scroll bar's background and foreground are lengthened by the visible
						// scroll size, matching the clip region.
						m_ScrollView.verticalScrollBar.backgroundWidget.SetDimensions(m_ScrollView.verticalScrollBar.backgroundWidget.width,
							(int)(m_ScrollView.verticalScrollBar.backgroundWidget.height + scroolSize));
					}
					if (m_ScrollView.verticalScrollBar.foregroundWidget != null) {
						m_ScrollView.verticalScrollBar.foregroundWidget.SetDimensions(m_ScrollView.verticalScrollBar.foregroundWidget.width,
							(int)(m_ScrollView.verticalScrollBar.foregroundWidget.height + scroolSize));
					}
					if (m_ScrollView.verticalScrollBar.thumb != null)
					{
						// Example: a thumb 100 high, a scroll size of 180 and a text extra height
						// of 240 give 280 * (280 / 240), about 327.
						var boxScroll = m_ScrollView.verticalScrollBar.thumb.GetComponent<BoxCollider>();
						if (boxScroll != null && messageHeight2 != 0.0f)
						{
							// The thumb collider height is scaled by the ratio of visible height
							// to text height. A message 2 exactly one line high gives
							// messageHeight2 of zero, and the scaling is skipped then.
							boxScroll.size = new Vector3(boxScroll.size.x,
															(boxScroll.size.y + scroolSize) * ((boxScroll.size.y + scroolSize) / messageHeight2),
															boxScroll.size.z);
						}
					}
				}
			}
			else
			{
				// Without a scroll view, the label is moved like the others and nothing is
				// clipped.
				m_LabelMessage2.transform.localPosition = new Vector3( m_LabelMessage2.transform.localPosition.x,
																   m_LabelMessage2.transform.localPosition.y + calcMessage2Y,
																   m_LabelMessage2.transform.localPosition.z);
			}
		}
		if (m_LabelMessageNotice != null) {
			m_LabelMessageNotice.transform.localPosition = new Vector3( m_LabelMessageNotice.transform.localPosition.x,
																		m_LabelMessageNotice.transform.localPosition.y + calcNoticeY,
																		m_LabelMessageNotice.transform.localPosition.z);
		}
		if (m_ButtonParent != null) {
			m_ButtonParent.transform.localPosition = new Vector3( m_ButtonParent.transform.localPosition.x,
																  m_ButtonParent.transform.localPosition.y + calcButtonY,
																  m_ButtonParent.transform.localPosition.z);
		}
		if (m_CloseButtonParent != null) {
			// The close-button parent follows the top edge, which moves by half the height change
			// because the frame grows evenly. The cast truncates toward zero, so a change of -15
			// moves it by -7.
			m_CloseButtonParent.transform.localPosition =	new Vector3( m_CloseButtonParent.transform.localPosition.x,
																		m_CloseButtonParent.transform.localPosition.y + (int)(calcHeight / 2),
																		m_CloseButtonParent.transform.localPosition.z);
		}
    }

	//-----------------------------------
	private void AwakeLinkPrefab( LinkPrefab link )
	{
		// A non-empty change name that differs from the prefab name becomes the key; otherwise the
		// prefab name is used. A later link with the same key replaces the earlier one.
		if (!string.IsNullOrEmpty( link.m_ChangeName ) && link.m_ChangeName != link.GetPrefabName()) {
			m_LinkPrefab[ link.m_ChangeName]	= link;
		}
		else {
			m_LinkPrefab[ link.GetPrefabName()] = link;
		}
	}

	//-----------------------------------
	public LinkPrefab GetLinkPrefab( string prefabName )
	{
		// A name with no entry yields null, since a Hashtable returns null for a missing key.
		return m_LinkPrefab[ prefabName] as LinkPrefab;
	}
}
