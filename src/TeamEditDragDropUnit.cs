/*
 * A team-edit unit icon that shows a unit through the first UnitGadget found among its children
 * and reports drag, press, click and long-press events to callbacks set by its owner. When a drag
 * starts, a translucent copy (the ghost) is left at the original place, and the dragged icon is
 * raised two panel depths. A long press stops the drag and locks out further drag and click
 * handling until the press is released. Each frame Update pushes m_Alpha to the panel and
 * re-applies the unit data if its condition value changed.
 */
using UnityEngine;

public class TeamEditDragDropUnit : UIDragDropItem
{
	public delegate void DragUnitEventFunction( TeamEditDragDropUnit unit );

	/// <summary>
	/// Callbacks can only be set from outside; each is called with this icon and skipped when null.
	/// </summary>
	public DragUnitEventFunction	DragStartFunction		{ private get; set; }
	public DragUnitEventFunction	DragReleaseFunction		{ private get; set; }
	public DragUnitEventFunction	DragMoveFunction		{ private get; set; }
	public DragUnitEventFunction	PressFunction			{ private get; set; }
	public DragUnitEventFunction	ClickFunction			{ private get; set; }
	public DragUnitEventFunction	LongPressFunctin		{ private get; set; }

	private UnitGadget					m_UnitGadget		= null;
	private UIPanel						m_UiPanel			= null;
	/// <summary>
	/// Read from the panel in Start; the depth is raised by one during a move animation and by two
	/// while dragging, and OnMoveAnimationEnd restores it.
	/// </summary>
	private int							m_PanelDepth		= 0;
	/// <summary>
	/// Scale taken in Awake; it is the target scale for move animations and the base of the pulse
	/// in ChangeAnimation.
	/// </summary>
	private Vector3						m_Size				= Vector3.zero;

	private LerpAnimation				m_LerpAnimation		= null;
	private GameObject					m_GhostObj			= null;

	[SerializeField]			[DisplayName( "選択中のときに表示するオブジェクト" )] private GameObject		m_SelectObj = null;
	[DisplayName( "選択中のときに表示するオブジェクト" )]		[SerializeField]private GameObject		m_HelperObj = null;
	public float						m_Alpha				= 1.0f;				// 外部から設定する

	private bool						m_EnableDrag		= false;
	/// <summary>
	/// Set by OnLongPress and cleared on press release or enable; while it is set, drag start,
	/// move, end and click are ignored.
	/// </summary>
	private bool						m_LockLongPress		= false;
	/// <summary>
	/// Condition of the last data passed to SetData, compared in Update.
	/// </summary>
	private int							m_PrevUnitCondition = 0;
	private UnitGadget.EGroupIconFlag	m_IconFlag;


	#region unity methods

	protected void Awake()
	{
		// This flag set has NoViewInfoFlag but no Level or Condition; SetConditionVisible replaces
		// it entirely.
		m_IconFlag = UnitGadget.EGroupIconFlag.Rarity | UnitGadget.EGroupIconFlag.Job | UnitGadget.EGroupIconFlag.Element | UnitGadget.EGroupIconFlag.NoViewInfoFlag;

		m_Alpha = 1.0f;

		m_EnableDrag = true;

		m_Size = transform.localScale;
	}

	protected override void Start()
	{
		base.Start();

		m_LockLongPress = false;

		m_UiPanel = GetComponent<UIPanel>();
		// Needs a UIPanel on this object, because Update, SetMoveAnimation and OnDragStart use
		// m_UiPanel without a null check.
		m_PanelDepth = m_UiPanel.depth;
	}

	protected override void Update()
	{
		base.Update();

		// 状態が保存されていて解除された場合再設定
		{
			Cosmicball.UnitData data = GetUnitData();
			// Stored 0 and data now 2 calls SetData, which stores 2, so the refresh runs once per
			// change.
			if( data != null && data.condition != m_PrevUnitCondition )
			{
				SetData( data );
			}
		}

		m_UiPanel.alpha = m_Alpha;
	}

	protected void OnEnable()
	{
		m_LockLongPress = false;
	}

	#endregion


	#region public methods

	public void SetAlphaAnimation( bool flag )
	{
		if( m_UiPanel != null )
		{
			if( flag )
			{
				animation.Play( "DragUnitAlpha" );
			}
			else
			{
				// Stopping leaves m_Alpha at whatever value it had, so it is reset to fully
				// opaque.
				animation.Stop();
				m_Alpha = 1.0f;
			}
		}
	}

	public void SetDragEnable( bool flag )
	{
		m_EnableDrag = flag;
	}

	public Cosmicball.UnitData GetUnitData()
	{
		m_UnitGadget = GetUnitGadgetComponent();
		if( m_UnitGadget == null )
		{
			return null;
		}
		return m_UnitGadget.GetUnitData();
	}

	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		Debug.LogWarning( param.gmo.name );
		// An object named "HelperIcon" becomes the helper marker; any other object only fills the
		// gadget if none is cached yet.
		if( param.gmo.name == "HelperIcon" )
		{
			m_HelperObj = param.gmo;
		}
		else if( m_UnitGadget == null )
		{
			m_UnitGadget = param.gmo.GetComponent<UnitGadget>();
		}
	}

	/// <summary>
	/// 位置を設定
	/// </summary>
	public void SetPosition( Vector3 pos )
	{
		transform.position = pos;
	}

	/// <summary>
	/// 指定位置に移動するアニメーションを再生
	/// </summary>
	public void SetMoveAnimation( Vector3 pos, float spendTime, float delayTime = 0.0f )
	{
		if( m_LerpAnimation == null )
		{
			m_LerpAnimation = gameObject.AddComponent<LerpAnimation>();
		}
		// The depth is raised only if it is not already raised, so repeated calls do not stack it.
		if( m_UiPanel.depth == m_PanelDepth )
		{
			m_UiPanel.depth = m_PanelDepth + 1;
		}
		m_LerpAnimation.OnAnimeEnd = OnMoveAnimationEnd;
		m_LerpAnimation.SetData( LerpAnimation.EMode.Absolute, pos, m_Size, spendTime, delayTime );
	}

	public void ChangeAnimation( float delay )
	{
		if( m_LerpAnimation == null )
		{
			m_LerpAnimation = gameObject.AddComponent<LerpAnimation>();
		}
		// A pulse: after the delay the icon grows to 1.2 times m_Size over 0.05, then this
		// callback shrinks it back to m_Size over 0.1. For example, a scale of 1 goes to 1.2 and
		// back to 1.
		m_LerpAnimation.OnAnimeEnd = () =>
		{
			m_LerpAnimation.SetData( LerpAnimation.EMode.Absolute, transform.position, m_Size, 0.1f, 0.0f );
		};
		m_LerpAnimation.SetData( LerpAnimation.EMode.Absolute, transform.position, m_Size * 1.2f, 0.05f, delay );
	}

	public void SetDragColliderFlag( bool flag )
	{
		if( mCollider != null )
		{
			mCollider.enabled = flag;
		}
	}

	#endregion


	#region unity's dragdrop methods

	protected override void OnDragStart()
	{
		if( m_LockLongPress )
		{
			return;
		}
		if( !m_EnableDrag )
		{
			return;
		}
		base.OnDragStart();
		if( DragStartFunction != null )
		{
			DragStartFunction( this );
		}

		// ゴーストの作成
		if( m_GhostObj == null )
		{
			// The copy includes this component, so it runs its own Update and draws itself with
			// its own alpha.
			m_GhostObj = Instantiate( gameObject ) as GameObject;
		}
		m_GhostObj.transform.parent = transform.parent;			// 親の設定
		m_GhostObj.transform.position = transform.position;		// ポジションを同じにする
		m_GhostObj.transform.localScale = Vector3.one;			// サイズはデフォルト
		// Without the collider, the copy no longer catches touches.
		Destroy( m_GhostObj.GetComponent<BoxCollider>() );		// ゴーストのコリジョンの破棄
		TeamEditDragDropUnit dragUnit = m_GhostObj.GetComponent<TeamEditDragDropUnit>();
		if( dragUnit != null )
		{
			// The copy shows the same unit at 40% opacity and follows this icon's condition
			// visibility.
			dragUnit.m_Alpha = 0.4f;
			dragUnit.SetData( GetUnitData() );
			dragUnit.SetConditionVisible( ( ( m_IconFlag & UnitGadget.EGroupIconFlag.Condition ) != 0 ) ? true : false );
		}
		m_UiPanel.depth = m_PanelDepth + 2;
	}

	protected override void OnDrag( Vector2 delta )
	{
		if( !m_EnableDrag )
		{
			return;
		}
		if( m_LockLongPress )
		{
			return;
		}
		base.OnDrag( delta );
		if( DragMoveFunction != null )
		{
			DragMoveFunction( this );
		}
	}
	
	protected override void OnDragEnd()
	{
		if( m_LockLongPress )
		{
			return;
		}
		base.OnDragEnd();
		if( DragReleaseFunction != null )
		{
			DragReleaseFunction( this );
		}
		if( m_GhostObj != null )
		{
			// Once destroyed, the reference compares as null, so the next drag creates a new copy.
			Destroy( m_GhostObj );
		}
	}

	protected override void OnPress( bool isPress )
	{
		// PressFunction is still called when dragging is disabled; only the base drag handling is
		// skipped.
		if( m_EnableDrag )
		{
			base.OnPress( isPress );
		}
		if( PressFunction != null && isPress )
		{
			PressFunction( this );
		}
		if( !isPress )
		{
			m_LockLongPress = false;
		}
	}

	protected void OnClick()
	{
		if( m_LockLongPress )
		{
			return;
		}
		if( ClickFunction != null )
		{
			ClickFunction( this );
		}
	}

	protected void OnLongPress()
	{
		if( LongPressFunctin != null )
		{
			// This runs only when a handler is set. It stops the drag in progress before locking.
			StopDragging( gameObject );
			m_LockLongPress = true;
			LongPressFunctin( this );
		}
	}

	#endregion


	#region public methods

	public void SetData( Cosmicball.UnitData data )
	{
		// Null data leaves the icon unchanged; otherwise the icon flags are applied before the
		// data.
		if( data == null )
		{
			return;
		}
		m_UnitGadget = GetUnitGadgetComponent();
		if( m_UnitGadget != null )
		{
			m_UnitGadget.SetGroupIconFlag( m_IconFlag );

			// データ設定
			m_UnitGadget.SetData(
				UnitGadget.Behavior.Icon,
				data,
				null,
				null,
				false
				);
		}
		if( data != null )
		{
			m_PrevUnitCondition = data.condition;
		}

		//-----------------------------
		// IsHelper
		//-----------------------------
		m_HelperObj.SafeActive( data.IsHelper );
	}

	public void SetConditionVisible( bool flag )
	{
		// The flag set is rebuilt from scratch, swapping Awake's NoViewInfoFlag for Level.
		m_IconFlag = UnitGadget.EGroupIconFlag.Rarity | UnitGadget.EGroupIconFlag.Job | UnitGadget.EGroupIconFlag.Element | UnitGadget.EGroupIconFlag.Level;
		if( flag )
		{
			m_IconFlag |= UnitGadget.EGroupIconFlag.Condition;
		}
		if( m_UnitGadget != null )
		{
			m_UnitGadget.SetGroupIconFlag( m_IconFlag );
		}
	}

	public void SetSelectFlag( bool flag )
	{
		m_SelectObj.SafeActive( flag );
	}

	#endregion


	#region private methods

	private UnitGadget GetUnitGadgetComponent()
	{
		if( m_UnitGadget == null )
		{
			// Inactive children are included, and the first match found is used.
			UnitGadget[] components = GetComponentsInChildren<UnitGadget>( true );
			if( components != null && components.Length > 0 )
			{
				m_UnitGadget = components[ 0 ];
			}
		}

		return m_UnitGadget;
	}

	private void OnMoveAnimationEnd()
	{
		m_UiPanel.depth = m_PanelDepth;
	}

	#endregion
}
