/*
 * Runs scripted tutorial sequences by name: Play fetches a command list from TutorialSetting,
 * turns each entry into a nested ExecuteCommandData object and either runs it at once or waits for
 * its coroutine before building the next. Each command object calls back into the private Execute
 * or YieldExecute overload that matches its own type. Those overloads drive shared UI that Awake
 * builds once: the message window, the pointing arrow with its label, the click-wait rect mask and
 * the tap collider. Flags cleared by OnClick or set by the name-change server reply release the
 * loops that wait on the player, and Clear resets the shared UI when the sequence ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// チュートリアル制御
/// </summary>
public class TutorialManager : ElveVia.CMNBehaviour<TutorialManager>
{
	[DisplayName( "メッセージウィンドウプレハブ" )]
	[SerializeField, DisallowNullOrEmpty]
	private GameObject m_WindowPrefab;

	[SerializeField]
	[DisplayName( "クリック矢印プレハブ" )]
	[DisallowNullOrEmpty]
	private GameObject m_ArrowClickPrefab;

	[SerializeField]
	[DisplayName( "ここをタッチ用のプレハブ" )]
	[DisallowNullOrEmpty]
	private GameObject m_ArrowExplainPrefab;

	/// <summary>
	/// Enabled while Play runs. It is switched off during button-wait commands and in Clear, so
	/// taps can reach the real UI.
	/// </summary>
	[SerializeField]
	[DisplayName("タップして進む用コライダー")]
	private BoxCollider m_ClickMaskCollider;

	[DisplayName( "クリックマスクオブジェクト" )]
	[SerializeField]
	private GameObject m_ClickMaskObj;
	
	[SerializeField]
	[DisplayName("ボタンがクリックされるまで待つためのオブジェクト")]
	private GameObject m_ClickWaitPrefab;

	private GameObject	m_ArrowClick;
	private GameObject	m_ClickWait;
	private TutorialMessageWindow	m_CurrentWindow;
	/// <summary>
	/// True while MessageWindowProc waits for the player; OnClick sets it false, which lets the
	/// message command finish.
	/// </summary>
	private bool		m_WaitMessageReturn;
	private TutorialRectMask m_RectMask;
	/// <summary>
	/// Layer of the front panel, recorded in Awake and applied again to the click mask object each
	/// time Play starts.
	/// </summary>
	private int m_ClickMaskDefaultLayer;

	/// <summary>
	/// Loaded on first use by CreateCharacter and cached; m_ObjChara holds the single instance that
	/// the appear and disappear commands reuse.
	/// </summary>
	private GameObject	m_CharaPrefab;
	private GameObject	m_ObjChara;

	private GameObject m_ArrowExplain;
	private CMNUILabel m_LabelArrowExplain;

	private NameInputController m_NameInput;
	/// <summary>
	/// Polled by the name-change command. It becomes true after a successful server reply, or at
	/// once when the dialog prefab cannot be loaded.
	/// </summary>
	private bool m_NameInputComplete;

	public static TutorialManager Load()
	{
		TutorialManager mng = LoadInstance( "TutorialManager", "Prefabs/Common/Tutorial/CmnTutorialSystem" );
		return mng;
	}

	protected override void Awake()
	{
		base.Awake();

		GameObject panel = ElveVia.SceneBase.Instance.FrontPanel();

		// メッセージウィンドウインスタンス生成
		GameObject obj = CMNUtil.InstantiatePrefub(m_WindowPrefab, m_WindowPrefab.name, transform );
		m_CurrentWindow = obj.GetComponent<TutorialMessageWindow>();
		m_CurrentWindow.gameObject.SetLayer(panel.layer );
		// Changing the parent keeps the world transform, so the prefab's local position and scale
		// are copied again afterwards to place the object as authored.
		m_CurrentWindow.transform.parent = panel.transform;
		m_CurrentWindow.transform.localPosition = m_WindowPrefab.transform.localPosition;
		m_CurrentWindow.transform.localScale = m_WindowPrefab.transform.localScale;
		obj.SetActive( false );

		// クリック矢印インスタンス生成
		obj = CMNUtil.InstantiatePrefub(m_ArrowClickPrefab, m_ArrowClickPrefab.name, transform );
		m_ArrowClick = obj;
		m_ArrowClick.SetLayer(panel.layer );
		m_ArrowClick.transform.parent = panel.transform;
		m_ArrowClick.transform.localPosition = m_ArrowClickPrefab.transform.localPosition;
		m_ArrowClick.transform.localScale = m_ArrowClickPrefab.transform.localScale;

		// 説明用矢印インスタンス生成
		obj = CMNUtil.InstantiatePrefub(m_ArrowExplainPrefab, m_ArrowExplainPrefab.name, transform );
		m_ArrowExplain = obj;
		m_ArrowExplain.SetLayer(panel.layer );
		m_ArrowExplain.transform.parent = panel.transform;
		m_ArrowExplain.transform.localPosition = m_ArrowExplainPrefab.transform.localPosition;
		m_ArrowExplain.transform.localScale = m_ArrowExplainPrefab.transform.localScale;

		// The label inside the explain arrow; ArrowAppear reads its printed size to place the
		// text.
		m_LabelArrowExplain = m_ArrowExplain.GetComponentInChildren<CMNUILabel>();

		m_ArrowExplain.SetActive( false );

		// クリック待ちインスタンス生成
		obj = CMNUtil.InstantiatePrefub( m_ClickWaitPrefab, m_ClickWaitPrefab.name, transform );
		m_ClickWait = obj;
		m_ClickWait.SetLayer(panel.layer );
		m_ClickWait.transform.parent = panel.transform;
		m_ClickWait.transform.localPosition = m_ClickWaitPrefab.transform.localPosition;
		m_ClickWait.transform.localScale = m_ClickWaitPrefab.transform.localScale;
		// The rect mask on the click-wait object runs the highlight and button-wait coroutines
		// used by the Black commands.
		m_RectMask = m_ClickWait.GetComponent<TutorialRectMask>();

		UIPanel uipanel = m_ArrowClick.GetComponent<UIPanel>();
		if ( uipanel != null )
		{
			// A very large NGUI panel depth keeps the click arrow drawn above other panels.
			uipanel.depth = 9999999;
		}

		m_ArrowClick.SetActive( false );
		m_ClickWait.SetActive(false);
		m_ClickMaskDefaultLayer = panel.layer;
		m_ClickMaskCollider.gameObject.SetLayer( panel.layer );
		m_ClickMaskCollider.enabled = false;
	}

	public IEnumerator Play( string name )
	{
		// パネルに登録する
		transform.parent = ElveVia.SceneBase.Instance.transform;

		// If no data exists for this name, a warning is logged and the sequence stops before the
		// click mask is ever enabled.
		TutorialSetting.TutorialCommand[] commands = TutorialSetting.Instance.GetCommandData( name );
		if ( commands == null )
		{
			CMNDebug.LogWarning( "failed found tutorial data. name="+name );
			yield break;
		}

		// クリックマスク有効
		m_ClickMaskObj.SetLayer( m_ClickMaskDefaultLayer );
		// The mask object goes back to the panel layer recorded in Awake, and the collider stays
		// on for the whole sequence unless a command turns it off.
		m_ClickMaskCollider.enabled = true;

		// コマンド実行
		foreach ( TutorialSetting.TutorialCommand cmd in commands )
		{
			// Null means the command could not be built, for example an unknown type or unreadable
			// values. It is skipped and the later commands still run.
			ExecuteCommandData data = CreateExecuteCommandData( cmd );
			if ( data == null ) { continue; }

			// Commands run strictly in order: a yielding command finishes completely before the
			// next one is built.
			if ( data.needYield )
			{
				yield return StartCoroutine( data.YieldExecute( this ) );
			}
			else
			{
				data.Execute( this );
			}
		}

		// Clear hides the shared UI, and after that the collider is off once the sequence has
		// ended.
		Clear();

		// クリックマスク無効
		m_ClickMaskCollider.enabled = false;
	}

	/// <summary>
	/// Hides the window, click arrow, character and click-wait object, and puts the click mask back
	/// under this manager with unit scale. It can be called on its own as well as at the end of
	/// Play.
	/// </summary>
	public void Clear()
	{
		// メッセージウィンドウ削除
		m_CurrentWindow.gameObject.SetActive( false );
		
		// ここを押して！を削除
		m_ArrowClick.SetActive( false );

		if (m_ObjChara != null)
		{
			m_ObjChara.SetActive(false);
		}

		// クリックマスクを削除
		m_ClickMaskObj.transform.parent = this.transform;
		m_ClickMaskObj.transform.localScale = Vector3.one;
		m_ClickMaskCollider.enabled = false;
		m_ClickMaskObj.transform.parent = this.transform;

		m_ClickWait.SetActive(false);
	}

	/// <summary>
	/// A click while ShowMessage is still running only skips the text. MessageWindowProc sets the
	/// wait flag to true only after ShowMessage returns, so only a later click advances the
	/// tutorial.
	/// </summary>
	public void OnClick()
	{
		if (null != m_CurrentWindow)
		{
			m_CurrentWindow.Skip();
		}
        m_WaitMessageReturn = false;
	}

	/// <summary>
	/// コマンドデータを作成
	/// </summary>
	private ExecuteCommandData CreateExecuteCommandData( TutorialSetting.TutorialCommand cmd )
	{
		// The constructors run inside the try, so an unknown type and also a failed number parse
		// or a missing value land in the catch. The catch logs the type and all values joined by
		// spaces, then returns null. For example, type 5 reaches default and is reported as
		// unknown.
		ExecuteCommandData data = null;
		try
		{
			switch ( cmd.type )
			{
			case COMMAND_TYPE_WINDOW://			= 1;
				data = new ExecuteCommandData_Window( cmd );
				break;
			case COMMAND_TYPE_WINDOW_CLEAR://	= 2;
				data = new ExecuteCommandData_WindowClear( cmd );
				break;
			case COMMAND_TYPE_WINDOW_MOVE://	= 3;
				data = new ExecuteCommandData_WindowMove( cmd );
				break;
			case COMMAND_TYPE_WINDOW_AUTO://	= 4;
				data = new ExecuteCommandData_WindowAuto( cmd );
				break;
			case COMMAND_TYPE_WAIT://			= 10;
				data = new ExecuteCommandData_Wait( cmd );
				break;
			case COMMAND_TYPE_BLACK://			= 20;
				data = new ExecuteCommandData_Black( cmd );
				break;
			case COMMAND_TYPE_BLACK_BTN_WAIT://		= 21;
				data = new ExecuteCommandData_BlackBtnWait( cmd );
				break;
			case COMMAND_TYPE_BLACK_ATTENTION_ON://	= 22
				data = new ExecuteCommandData_BlackAttentionOn( cmd );
				break;
			case COMMAND_TYPE_BLACK_ATTENTION_OFF://	= 23
				data = new ExecuteCommandData_BlackAttentionOff( cmd );
				break;
			case COMMAND_TYPE_BG_GAME_SCREEN_OFF://	= 30;
				data = new ExecuteCommandData_BgOff( cmd );
				break;
			case COMMAND_TYPE_BG_GAME_SCREEN_ON://	= 32;
				data = new ExecuteCommandData_BgOn( cmd );
				break;
			case COMMAND_TYPE_CHARA_APPEAR://			= 40;
				data = new ExecuteCommandData_CharaAppear( cmd );
				break;
			case COMMAND_TYPE_CHARA_DISAPPEAR://		= 42;
				data = new ExecuteCommandData_CharaDisappear( cmd );
				break;
			case COMMAND_TYPE_POPUP_NAME_CHANGE://	= 50;
				data = new ExecuteCommandData_PopupNameChange( cmd );
				break;

			default:
				throw new System.Exception( "unknown command type." );
			}
		}
		catch ( System.Exception ex )
		{
			string str = string.Empty;
			foreach ( string s in cmd.values )
			{
				str = str + s + " "; 
			}
			CMNDebug.LogWarning( "type="+cmd.type + " values=" + str + "\n" + ex.Message + "\n" + ex.StackTrace );
		}

		return data;
	}

	//=========================================================================
	private IEnumerator YieldExecute( ExecuteCommandData_Window data )
	{
		// The command classes reach these overloads from their overrides; C# picks the overload
		// from the static type of this, so each class lands on its own handler.
		yield return StartCoroutine( MessageWindowProc( data ) );
	}

	private IEnumerator YieldExecute( ExecuteCommandData_WindowMove data )
	{
		yield return StartCoroutine( MessageWindowMove( data.positionY ) );
	}

	private IEnumerator YieldExecute( ExecuteCommandData_WindowAuto data )
	{
		yield return StartCoroutine( MessageWindowAutoProc( data ) );
	}

	private IEnumerator YieldExecute( ExecuteCommandData_Black data )
	{
		// Unlike the attention-on command, no button is looked up here: the mask is shown with a
		// null target.
		m_ClickWait.SetActive(true);
		yield return StartCoroutine( m_RectMask.AttentionTargetButton( null ) );
	}

	private IEnumerator YieldExecute( ExecuteCommandData_BlackBtnWait data )
	{
		// 押すボタンオブジェクトを見つける
		GameObject target = GameObject.Find( data.targetBtn );

		//クリックマスク無効
		m_ClickMaskCollider.enabled = false;

		// 指定したオブジェクトを強調
		if ( target != null )
		{
			// The collider was switched off just above so taps reach the real button. The arrow
			// and its label appear only when a GameObject with the given name was found.
			m_LabelArrowExplain.SafeText( data.explainStr );
			ArrowAppear( data.arrowDir );
		}
		else
		{
			ArrowDisappear();
		}

		m_ClickWait.SetActive( true );
		// Waits until the rect mask's WaitTargetButton finishes for the found target, which may be
		// null. It then hides the click-wait object, turns the collider back on and hides the
		// arrow.
		yield return StartCoroutine( m_RectMask.WaitTargetButton( target ) );
		m_ClickWait.SetActive(false );

		//クリックマスク有効
		m_ClickMaskCollider.enabled = true;

		ArrowDisappear();
	}

	private IEnumerator YieldExecute( ExecuteCommandData_BlackAttentionOn data )
	{
		// The arrow stays hidden while the highlight coroutine runs and is shown only after it
		// completes. This command does not wait for a press, and the click-wait object stays
		// active until an attention-off command or Clear.
		GameObject target = GameObject.Find( data.targetBtn );

		m_ClickWait.SetActive(true );
		ArrowDisappear();

		yield return StartCoroutine( m_RectMask.AttentionTargetButton( target ) );

		if ( target != null )
		{
			m_LabelArrowExplain.SafeText( data.explainStr );
			ArrowAppear( data.arrowDir );
		}
		else
		{
			ArrowDisappear();
		}
	}

	private IEnumerator YieldExecute( ExecuteCommandData_BgOff data )
	{
		// The yield return null makes each background switch take one frame before the next
		// command runs.
		ElveVia.SceneBase.Instance.Panel2D().SafeActive(false);
		yield return null;
	}

	private IEnumerator YieldExecute( ExecuteCommandData_BgOn data )
	{
		ElveVia.SceneBase.Instance.Panel2D().SafeActive(true);
		yield return null;
	}

	/// <summary>
	/// メッセージウィンドウ関連
	/// </summary>
	private IEnumerator MessageWindowProc( ExecuteCommandData_Window data )
	{
		// メッセージウィンドウ移動
		yield return StartCoroutine( MessageWindowMove( data.positionY ) );

		// メッセージウィンドウ表示
		yield return StartCoroutine( m_CurrentWindow.ShowMessage( data.displayName, data.resoruce, data.message, true ) );

		// メッセージ送りを待つ
		m_WaitMessageReturn = true;
		// Polled every frame until OnClick clears the flag; there is no timeout, so the sequence
		// stays here until the player taps.
		while( m_WaitMessageReturn )
		{
			yield return null;
		}

		// After the tap, a confirm sound plays and tap-to-advance is turned off on the window.
		ElveVia.SEPlayer.PlayOneShot( "se_006_ok_light", 1.0f, 1.0f );
		m_CurrentWindow.DisableTapNext();
	}

	private IEnumerator MessageWindowMove( float py )
	{
		Vector3 pos = m_CurrentWindow.transform.localPosition;
		// Moves of 10 units or less skip the animation and only snap into place below.
		float distance = Mathf.Abs(pos.y - py);

		if ( distance > 10.0f )
		{
			// 移動
			float startTime = Time.time;
			float posY = pos.y;
			while( ( Time.time - startTime ) < 0.2f )
			{
				// The factor is elapsed time times 5, clamped to 0..1, so the slide covers 0.2
				// seconds. Example: moving from y=100 to y=-200, after 0.1 s the factor is 0.5 and
				// y is -50.
				pos.y = Mathf.Lerp( posY, py, Mathf.Clamp( ( Time.time - startTime ) * 5.0f, 0.0f, 1.0f ) );
				m_CurrentWindow.transform.localPosition = pos;
				yield return null;
			}
		}

		// The final snap sets the exact target, because the last loop frame may stop short of
		// factor 1.
		pos.y = py;
		m_CurrentWindow.transform.localPosition = pos;
	}

	private IEnumerator MessageWindowAutoProc( ExecuteCommandData_WindowAuto data )
	{
		// メッセージウィンドウ移動
		yield return StartCoroutine( MessageWindowMove( data.positionY ) );

		// メッセージウィンドウ表示
		yield return StartCoroutine( m_CurrentWindow.ShowMessage( data.displayName, data.resoruce, data.message, false ) );

		// Unlike MessageWindowProc, nothing waits for a tap: the command ends as soon as
		// ShowMessage completes.
		m_CurrentWindow.DisableTapNext();
	}

	#region Character
	private IEnumerator YieldExecute( ExecuteCommandData_CharaAppear data )
	{
		// Created on the first appear only; later appears reuse the same instance.
		if (m_ObjChara == null)
		{
			m_ObjChara = CreateCharacter();
        }

        m_ObjChara.SafeActive(true);
		yield return null;
	}

	private IEnumerator YieldExecute( ExecuteCommandData_CharaDisappear data )
	{
		// The character is only deactivated, not destroyed, so the next appear shows the same
		// object again.
		m_ObjChara.SafeActive(false);
		yield return null;
	}
	#endregion Character

	/// <summary>
	/// 名前入力ダイアログデータ
	/// </summary>
	private IEnumerator YieldExecute( ExecuteCommandData_PopupNameChange data )
	{
		// Reset before CreateNameInput, because that method may set the flag to true at once when
		// the dialog prefab is missing.
		m_NameInputComplete = false;

		CreateNameInput();

		// Ends only when ResponseEditName stores a new name or the dialog could not be created;
		// failed requests reopen the dialog and the loop keeps waiting.
		while( !m_NameInputComplete )
		{
			yield return null;
		}
	}


	private void Execute( ExecuteCommandData_WindowClear data )
	{
		m_CurrentWindow.gameObject.SetActive( false );
	}

	private void Execute( ExecuteCommandData_BlackAttentionOff data )
	{
		m_ClickWait.SetActive( false );
		ArrowDisappear();
	}

	private IEnumerator YieldExecute( ExecuteCommandData_Wait data )
	{
		// waitSec comes from float.Parse of the command's first value, in seconds.
		yield return new WaitForSeconds( data.waitSec );
	}

	/// <summary>
	/// 矢印表示
	/// </summary>
	private void ArrowAppear( EArrowDirection dir )
	{
		// A direction that did not match up, down, left or right becomes None, which hides the
		// arrow and label instead of placing them.
		if( dir == EArrowDirection.None )
		{
			ArrowDisappear();
			return;
		}

		// ここをタッチ！矢印表示
        m_ArrowClick.SetActive(true);

        m_ArrowExplain.SafeActive(true);

		// 表示位置を調整
		Rect rect = m_RectMask.CurrentRect;

		Vector2		explainSize = Vector2.zero;

		Vector3 arrowPos = m_ArrowClick.transform.localPosition;
		Vector3 explainPos = m_ArrowExplain.transform.localPosition;

		if ( m_LabelArrowExplain != null )
		{
			explainSize = m_LabelArrowExplain.printedSize;
		}

		switch ( dir )
		{
		case EArrowDirection.Right:
			// 左側に表示
			arrowPos.x = rect.x - m_RectMask.width * 0.5f - 5.0f;
			arrowPos.y = rect.y + rect.height *0.5f - m_RectMask.height * 0.5f;

			explainPos = arrowPos;
			// The label goes 80 units further left, minus its own printed width, so its text ends
			// before the arrow.
			explainPos.x = explainPos.x - 80.0f - explainSize.x;

			m_ArrowClick.transform.rotation = Quaternion.FromToRotation( Vector3.up, Vector3.right );
			break;

		case EArrowDirection.Left:
			// 右側に表示
			arrowPos.x = rect.x + rect.width - m_RectMask.width * 0.5f + 5.0f;
			arrowPos.y = rect.y + rect.height *0.5f - m_RectMask.height * 0.5f;

			m_ArrowClick.transform.rotation = Quaternion.FromToRotation( Vector3.up, Vector3.left );

			explainPos = arrowPos;
			explainPos.x = explainPos.x + 80.0f;

			break;

		case EArrowDirection.Up:
			// 下側に表示
			arrowPos.x = rect.x + rect.width * 0.5f - m_RectMask.width * 0.5f;
			// Arrow points up and sits 5 units below the rect's centre bottom, with the label 80
			// units below the arrow.
			arrowPos.y = rect.y - m_RectMask.height * 0.5f - 5.0f;
			

			m_ArrowClick.transform.rotation = Quaternion.identity;

			explainPos = arrowPos;
			explainPos.y = explainPos.y - 80.0f;
            break;

		case EArrowDirection.Down:
			// 上側に表示
			arrowPos.x = rect.x + rect.width * 0.5f - m_RectMask.width * 0.5f;
			// Arrow points down and sits 5 units above the rect's top, with the label 80 units
			// above the arrow.
			arrowPos.y = rect.y + rect.height - m_RectMask.height * 0.5f + 5.0f;

			m_ArrowClick.transform.rotation = Quaternion.FromToRotation( Vector3.up, Vector3.down );

			explainPos = arrowPos;
			explainPos.y = explainPos.y + 80.0f;
			break;
		}

		m_ArrowClick.transform.localPosition = arrowPos;
		m_ArrowExplain.transform.localPosition = explainPos;


		// Any animation under the arrow is restarted and set to loop while the arrow is shown.
		Animation anim = m_ArrowClick.GetComponentInChildren<Animation>();
		if ( anim != null )
		{
			anim.Play();
			anim.wrapMode = WrapMode.Loop;
		}
	}

	/// <summary>
	/// 矢印消去
	/// </summary>
	private void ArrowDisappear()
	{
		// ここをタッチ！矢印隠す
		m_ArrowClick.SetActive(false);
		m_ArrowExplain.SafeActive(false);
	}


	/// <summary>
	/// キャラ生成
	/// </summary>
	private GameObject CreateCharacter()
	{
		// The prefab is loaded from Resources once and cached in m_CharaPrefab for later calls.
		if (m_CharaPrefab == null)
		{
			string path = "Prefabs/Common/Tutorial/TutorialChar";
			m_CharaPrefab = CMNResources.Load( path ) as GameObject;
		}

		GameObject go = GameObject.Instantiate(m_CharaPrefab) as GameObject;
		// Local position and scale are copied from the prefab after parenting, as Awake does for
		// the other UI.
		go.transform.parent = ElveVia.SceneBase.Instance.FrontPanel().transform;

		go.transform.localPosition = m_CharaPrefab.transform.localPosition;
		go.transform.localScale = m_CharaPrefab.transform.localScale;

		return go;
	}

    /// <summary>
    /// 名前入力生成
    /// </summary>
    private void CreateNameInput()
    {
		// The dialog is built once and reused; later calls, including retries after a failed
		// request, only reopen it with fresh text.
		if (m_NameInput == null)
        {
			string path = "Prefabs/Common/Tutorial/[Dialog]ClubNameInput";
			GameObject prefabNameInput = CMNResources.Load( path ) as GameObject;
            GameObject panel = ElveVia.SceneBase.Instance.FrontPanel();

			if ( prefabNameInput == null )
			{
				// A missing prefab ends the name-change command at once instead of waiting
				// forever.
				m_NameInputComplete = true;
				return;
			}

			GameObject go = GameObject.Instantiate( prefabNameInput ) as GameObject;
			go.SetLayer(panel.layer );
			go.transform.parent = panel.transform;

			go.transform.localPosition = prefabNameInput.transform.localPosition;
			go.transform.localScale = prefabNameInput.transform.localScale;

			m_NameInput = go.GetComponent<NameInputController>();
		}

        if (m_NameInput != null)
        {
            // OnClickNameInput is registered as the OK callback; the four strings come from the
            // text tables.
            m_NameInput.Open();
            m_NameInput.SetData(ElveVia.TextData.GetText("Title", 100600),
                ElveVia.TextData.GetText("ClubHouse", 32130), 
                ElveVia.TextData.GetText("ClubHouse", 32140),
                ElveVia.TextData.GetText("ClubHouse", 32150),
                OnClickNameInput);
        }
    }

	/// <summary>
	/// OK押下コールバック
	/// </summary>
    private void OnClickNameInput(string nameText)
    {
        // The typed name goes straight to the server request; nothing is checked here.
        RequestEditName(nameText);
    }

    /// <summary>
    /// サインアップコールバック
    /// </summary>
    private void SignupWithBaseNameCallback(string message)
    {
        // Called by name through the string given to LobiManager.SighUp, so renaming this method
        // breaks that callback. It uses the user name already saved by ResponseEditName.
        SDUserData data = SaveDataAccessor<SDUserData>.Data;
        LobiManager.ChangeName(this.gameObject.name, "ChangeNameCallback", data.user.userName);
    }

    /// <summary>
    /// ネームコール用コールバック
    /// </summary>
    private void ChangeNameCallback(string message)
    {

    }

    /// <summary>
    /// クラブ名変更（複数もOK)
    /// </summary>
    private void RequestEditName(string name)
    {
		// Input stays locked until ResponseEditName runs, which unlocks it first on every path.
		ElveVia.SceneBase.Instance.LockInput();
		RequestData_ClubHouseEditName requestData = new RequestData_ClubHouseEditName(name);
		HttpRequestManager.Request(HttpRequestDefine.CLUBHOUSE_EDIT_NAME, requestData, ResponseEditName);
    }


	/// <summary>
	/// レスポンス
	/// </summary>
	private void ResponseEditName(HttpMsgPackRequest response)
	{
		ElveVia.SceneBase.Instance.UnLockInput();

		// Both a failed transport and a failed result reopen the dialog, so the player can try
		// again while the command keeps waiting.
		if (response == null || response.isSuccess == false)
		{
			CreateNameInput();
			return;
		}

		ResponseData_ClubHouseEditName responseData = response.GetResponseData<ResponseData_ClubHouseEditName>();

		if (responseData == null || responseData.isSuccess == false)
		{
			CreateNameInput();
			return;
		}

		// The server-returned name, not the typed one, is written to runtime data and the save
		// file before the wait flag is released.
		Cosmicball.RuntimeData.UserName = responseData.name;
		SDUserData data = SaveDataAccessor<SDUserData>.Data;
		data.user.userName = responseData.name;
		SaveDataAccessor<SDUserData>.Data = data;
		SaveDataAccessor.Save(typeof(SDUserData));

		m_NameInputComplete = true;

		// The gameObject name and method name are passed as strings so LobiManager can report back
		// to SignupWithBaseNameCallback.
		LobiManager.SighUp(this.gameObject.name, "SignupWithBaseNameCallback", responseData.name);
	}
	public static void UpdateSaveDataTutorialNo( int no )
	{
		// Save data is reloaded before the compare, and it is written only when the stored number
		// differs.
		SaveDataAccessor<SDUserData>.Load();
		SDUserData data = SaveDataAccessor<SDUserData>.Data;
		if( data.user.tutorialNo != no )
		{
			data.user.tutorialNo = no;
			SaveDataAccessor<SDUserData>.Data = data;
			SaveDataAccessor.Save( typeof( SDUserData ) );
		}
	}

	///=============================================================================
	/// 実行コマンドデータ
	/// 
	public enum ETutorialStep
	{
		/// <summary>
		/// Each step carries an explicit number, so the gaps (2, 6 to 9) are part of the scheme and
		/// reordering members does not change any value.
		/// </summary>
		None			= 0,
		FirstPlay		= 1,
		FirstBattle		= 3,
		FirstResult		= 4,
		HomeExplain		= 5,
		AllComplete		= 10,
		SecondDownload	= 999,
	}

	/// <summary>
	/// Base of all command objects. needYield tells Play whether to run Execute directly or wait on
	/// YieldExecute; each subclass overrides the one it uses.
	/// </summary>
	private class ExecuteCommandData
	{
		public bool needYield
		{
			get; protected set;
		}

		public virtual void Execute( TutorialManager mng ) {}

		public virtual IEnumerator YieldExecute( TutorialManager mng ) { yield break; }
	
		protected EArrowDirection ConvertArrowDirection( string str )
		{
			// Matching is exact and case-sensitive, so any other text, such as "Up" or an empty
			// string, yields None.
			if ( str == "up" ) { return EArrowDirection.Up; }
			if ( str == "down" ) { return EArrowDirection.Down; }
			if ( str == "left" ) { return EArrowDirection.Left; }
			if ( str == "right" ) { return EArrowDirection.Right; }
			return EArrowDirection.None;
		}
	}

	private class ExecuteCommandData_Window : ExecuteCommandData
	{
		public ExecuteCommandData_Window( TutorialSetting.TutorialCommand command )
		{
			needYield = true;
			// Reads four values in order: position Y, resource, display name and message text.
			// Fewer than four values or a non-integer Y throws, and the command is dropped by
			// CreateExecuteCommandData.
			positionY = int.Parse( command.values[0] );
			resoruce = command.values[1];
			displayName = command.values[2];
			message = command.values[3];
		}

		public int positionY
		{
			get;
			private set;
		}

		public string resoruce
		{
			get;
			private set;
		}

		public string displayName
		{
			get;
			private set;
		}

		public string message
		{
			get;
			private set;
		}

		/// <summary>
		/// Passing this to mng.YieldExecute selects the overload for ExecuteCommandData_Window,
		/// which runs MessageWindowProc.
		/// </summary>
		public override IEnumerator YieldExecute( TutorialManager mng ) { yield return mng.StartCoroutine( mng.YieldExecute( this ) ); }
	}

	private class ExecuteCommandData_WindowClear : ExecuteCommandData
	{
		public ExecuteCommandData_WindowClear( TutorialSetting.TutorialCommand command )
		{
			// Runs synchronously through Execute, so Play moves on in the same frame.
			needYield = false;
		}

		public override void Execute( TutorialManager mng ) { mng.Execute( this ); }
	}

	private class ExecuteCommandData_WindowMove : ExecuteCommandData
	{
		public ExecuteCommandData_WindowMove( TutorialSetting.TutorialCommand command )
		{
			needYield = true;

			positionY = int.Parse( command.values[0] );
		}

		public int positionY
		{
			get;
			private set;
		}

		public override IEnumerator YieldExecute( TutorialManager mng ) { yield return mng.StartCoroutine( mng.YieldExecute( this ) ); }
	}

	private class ExecuteCommandData_WindowAuto : ExecuteCommandData
	{
		public ExecuteCommandData_WindowAuto( TutorialSetting.TutorialCommand command )
		{
			needYield = true;
			positionY = int.Parse( command.values[0] );
			resoruce = command.values[1];
			displayName = command.values[2];
			message = command.values[3];
		}

		public int positionY
		{
			get;
			private set;
		}

		public string resoruce
		{
			get;
			private set;
		}

		public string displayName
		{
			get;
			private set;
		}

		public string message
		{
			get;
			private set;
		}

		public override IEnumerator YieldExecute( TutorialManager mng ) { yield return mng.StartCoroutine( mng.YieldExecute( this ) ); }
	}

	private class ExecuteCommandData_Wait : ExecuteCommandData
	{
		public ExecuteCommandData_Wait( TutorialSetting.TutorialCommand command )
		{
			needYield = true;
			waitSec = float.Parse( command.values[0] );
		}

		public float waitSec
		{
			get;
			private set;
		}

		public override IEnumerator YieldExecute( TutorialManager mng ) { yield return mng.StartCoroutine( mng.YieldExecute( this ) ); }
	}

	private class ExecuteCommandData_Black : ExecuteCommandData
	{
		public ExecuteCommandData_Black( TutorialSetting.TutorialCommand command )
		{
			needYield = true;
		}

		public override IEnumerator YieldExecute( TutorialManager mng ) { yield return mng.StartCoroutine( mng.YieldExecute( this ) ); }
	}

	private class ExecuteCommandData_BlackBtnWait : ExecuteCommandData
	{
		public ExecuteCommandData_BlackBtnWait( TutorialSetting.TutorialCommand command )
		{
			needYield = true;
			targetBtn = command.values[0];

			arrowDir = ConvertArrowDirection( command.values[1] );

			explainStr = command.values[2];
		}

		public string targetBtn
		{
			get;
			private set;
		}

		public EArrowDirection arrowDir
		{
			get; private set;
		}

		public string explainStr
		{
			get; private set;
		}

		public override IEnumerator YieldExecute( TutorialManager mng ) { yield return mng.StartCoroutine( mng.YieldExecute( this ) ); }
	}

	private class ExecuteCommandData_BlackAttentionOn : ExecuteCommandData
	{
		public ExecuteCommandData_BlackAttentionOn( TutorialSetting.TutorialCommand command )
		{
			needYield = true;
			targetBtn = command.values[0];

			arrowDir = ConvertArrowDirection( command.values[1] );

			explainStr = command.values[2];
		}

		public string targetBtn
		{
			get;
			private set;
		}

		public EArrowDirection arrowDir
		{
			get; private set;
		}

		public string explainStr
		{
			get; private set;
		}

		public override IEnumerator YieldExecute( TutorialManager mng ) { yield return mng.StartCoroutine( mng.YieldExecute( this ) ); }
	}

	private class ExecuteCommandData_BlackAttentionOff : ExecuteCommandData
	{
		public ExecuteCommandData_BlackAttentionOff( TutorialSetting.TutorialCommand command )
		{
			needYield = false;
		}

		public override void Execute( TutorialManager mng ) { mng.Execute( this ); }
	}

	private class ExecuteCommandData_BgOff : ExecuteCommandData
	{
		public ExecuteCommandData_BgOff(TutorialSetting.TutorialCommand command)
		{
			needYield = true;
		}

		public override IEnumerator YieldExecute( TutorialManager mng ) { yield return mng.StartCoroutine( mng.YieldExecute( this ) ); }
	}

	private class ExecuteCommandData_BgOn : ExecuteCommandData
	{
		public ExecuteCommandData_BgOn(TutorialSetting.TutorialCommand command)
		{
			needYield = true;
		}

		public override IEnumerator YieldExecute( TutorialManager mng ) { yield return mng.StartCoroutine( mng.YieldExecute( this ) ); }
	}

	private class ExecuteCommandData_CharaAppear : ExecuteCommandData
	{
		public ExecuteCommandData_CharaAppear( TutorialSetting.TutorialCommand command )
		{
			needYield = true;
		}

		public override IEnumerator YieldExecute( TutorialManager mng ) { yield return mng.StartCoroutine( mng.YieldExecute( this ) ); }
	}

	private class ExecuteCommandData_CharaDisappear : ExecuteCommandData
	{
		public ExecuteCommandData_CharaDisappear( TutorialSetting.TutorialCommand command )
		{
			needYield = true;
		}

		public override IEnumerator YieldExecute( TutorialManager mng ) { yield return mng.StartCoroutine( mng.YieldExecute( this ) ); }
	}

	private class ExecuteCommandData_PopupNameChange : ExecuteCommandData
	{
		public ExecuteCommandData_PopupNameChange( TutorialSetting.TutorialCommand command )
		{
			needYield = true;
		}

		public override IEnumerator YieldExecute( TutorialManager mng ) { yield return mng.StartCoroutine( mng.YieldExecute( this ) ); }
	}

	//=========================================================================================================
	/// <summary>
	/// 矢印の向き
	/// </summary>
	private enum EArrowDirection
	{
		None		= 0,
		Up			= 1,
		Down		= 2,
		Left		= 3,
		Right		= 4,
	};

	/// <summary>
	/// These numbers must match the type field of the tutorial data, since CreateExecuteCommandData
	/// compares against them directly.
	/// </summary>
	private const int COMMAND_TYPE_WINDOW			= 1;
	private const int COMMAND_TYPE_WINDOW_CLEAR		= 2;
	private const int COMMAND_TYPE_WINDOW_MOVE		= 3;
	private const int COMMAND_TYPE_WINDOW_AUTO		= 4;
	private const int COMMAND_TYPE_WAIT				= 10;
	private const int COMMAND_TYPE_BLACK			= 20;
	private const int COMMAND_TYPE_BLACK_BTN_WAIT	= 21;
	private const int COMMAND_TYPE_BLACK_ATTENTION_ON		= 22;
	private const int COMMAND_TYPE_BLACK_ATTENTION_OFF		= 23;
	private const int COMMAND_TYPE_BG_GAME_SCREEN_OFF		= 30;
	private const int COMMAND_TYPE_BG_GAME_SCREEN_ON		= 32;
	private const int COMMAND_TYPE_CHARA_APPEAR				= 40;
	private const int COMMAND_TYPE_CHARA_DISAPPEAR			= 42;
	private const int COMMAND_TYPE_POPUP_NAME_CHANGE		= 50;
};
