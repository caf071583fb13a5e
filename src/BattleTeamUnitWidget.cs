/*
 * Runs a side drawer that lists one team's battle units and keeps per-unit skill text colors
 * across redraws. The linked DrawerButton drives the slide and calls back into this IDrawerRoot:
 * SetDrawerPosition moves the panel and fades a black blocker, and OnChangeDrawerStatus locks
 * battle input and shows the blocker and listed objects while the drawer is open. SetData stores
 * the units, makes a zeroed color table of four skills per unit and fills the list. ConductCatalog
 * reapplies the stored colors each time an item is shown. In tutorial battles the drawer button is
 * disabled in Start and again in SetData.
 */
using Cosmicball;
using ElveVia;
using UnityEngine;

public class BattleTeamUnitWidget : AppMenuWidget, IDrawerRoot
{
#region 変数
	private const int SKILL_NUM = 4;
	
	[SerializeField][DisplayName("画面を隠すためのスプライト")]
	private UISprite		m_FrontSprite;
	[SerializeField][DisplayName("引き出しサイズX")]
	private float			m_OpenSizeX;
	[SerializeField][DisplayName("ListItemAdapter")]
	private ListItemAdapter	m_Adapter;
	
	[SerializeField][DisplayName("ドロアーが見えないときに非アクティブにするオブジェクト一覧")]
	private GameObject[]		m_ObjDeactiveList;
	
	private BattleUnit[]	m_UnitList;
	/// <summary>
	/// One row per unit and SKILL_NUM columns; SetData recreates it zeroed, so colors set earlier
	/// are lost on each SetData.
	/// </summary>
	private int[,]			m_SkillColorList;
	private BoxCollider		m_FrontCollision;
	private DrawerButton	m_DrawerButton;
	
	private UnitGadget.DispMode m_DispMode = UnitGadget.DispMode.Param1;
#endregion

#region public
	public override void Awake()
	{
		base.Awake();
		
		if (m_ObjDeactiveList != null)
		{
			foreach(GameObject obj in m_ObjDeactiveList)
			{
				obj.SafeActive(false);
			}
		}
	}
	
	public override void Start()
	{
	   base.Start();
	   
		if(m_FrontSprite != null)
		{
			// Reparenting the blocker keeps it in place while SetDrawerPosition slides this
			// transform.
			m_FrontSprite.transform.parent = transform.parent;
			// Assumes the blocker sprite has a BoxCollider, which OnChangeDrawerStatus and
			// CheckOpenDrawer use.
			m_FrontCollision = m_FrontSprite.GetComponent<BoxCollider>();
			m_FrontSprite.enabled = false;
			m_FrontCollision.enabled = false;
		}
		
		if(BattleData.isTutorial && m_DrawerButton != null)
		{
			m_DrawerButton.Disable();	
		}
	} 
	
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// Only a linked object with a DrawerButton is configured; it gets this widget as root and
		// m_OpenSizeX as its open distance.
		if (param.SetComponentToObject(ref m_DrawerButton ))
		{
			m_DrawerButton.SetDrawerRoot(this);
			m_DrawerButton.SetMaxOpenX(m_OpenSizeX);
			m_DrawerButton.SetDrawerAlpaMax(0.01f);
			m_DrawerButton.SetBadge(0);
			m_DrawerButton.ArrowDoubleOpen = true;
		}
	}
	
	// ドロアー引き出しを非アニメーションで閉じる
	public void CloseDrawerWithNoAnimation()
	{
		if (m_DrawerButton != null)
		{
			m_DrawerButton.SetParentPosition(0);
		}
	}
	
	public void OpenDrawer()
	{
		if (m_DrawerButton != null)
		{
			m_DrawerButton.OpenDrawer();
		}
	}
	
	public void CloseDrawer()
	{
		if (m_DrawerButton != null)
		{
			m_DrawerButton.CloseDrawer();
		}
	}
	
	public void SetDrawerPosition( float x, float boardAlpha )
	{
		// Only x is kept; y and z become 0.
		transform.localPosition = x * Vector3.right;
		if(m_FrontSprite != null)
		{
			// Multiplying black by alpha keeps RGB at 0 and sets alpha to boardAlpha, so 0.5 gives
			// a half-transparent blocker.
			m_FrontSprite.color = Color.black * boardAlpha;
		}
	}
	
	public Vector3 GetLocalPosition()
	{
		return transform.localPosition;
	}
	
	// アニメーションが始まるときのイベント
	public void OnChangeDrawerStatus( bool isOpen )
	{
		// Input lock, blocker, collider and listed objects all follow the open state together and
		// are reset the same way on close.
		BattleInput.SetLock(isOpen);
		m_FrontSprite.enabled				= isOpen;
		m_FrontCollision.enabled			= isOpen;
		
		if (m_ObjDeactiveList != null)
		{
			foreach(GameObject obj in m_ObjDeactiveList)
			{
				obj.SafeActive(isOpen);
			}
		}
	}
	
	// アニメーションが終わった時のイベント	
	public void OnDrawerFullOpen()
	{
	}
	
	public bool CheckOpenDrawer()
	{
		// The blocker collider serves as the open flag, since OnChangeDrawerStatus enables it
		// exactly while the drawer is open.
		return m_FrontCollision.enabled;
	}
	
	public void SetData(BattleUnit[] unitList)
	{
		if(BattleData.isTutorial && m_DrawerButton != null)
		{
			m_DrawerButton.Disable();
		}
		
		m_UnitList = unitList;
		if( m_UnitList != null ) 
		{
			// Six units, for example, give a 6x4 table with every color 0.
			m_SkillColorList = new int[ m_UnitList.Length, SKILL_NUM ];
		}
		else
		{
			m_SkillColorList = null;
		}
		CreateList(true);
	}
	
	private void CreateList(bool btnEnable, bool clear = false)
	{
		if (m_Adapter == null)
		{
			return;	
		}
		
		if( clear )
		{
			m_Adapter.Clear();
		}
		
		if( null != m_UnitList )
		{
			int count = m_UnitList.Length;
			
			UnitCatalogListItem.Data[] data_array = new UnitCatalogListItem.Data[ count ];
	        for (int i = 0; i < count; i++)
	        {
				UnitData unitData = m_UnitList[i].ConvertUnitData();
				
		        data_array[i].onShowItem = ConductCatalog;
				data_array[i].data = unitData;
				data_array[i].selected = false;
				data_array[i].selectNumber = 0;
				data_array[i].dispMode = m_DispMode;
				// maxEnable is set only for units whose team key is 0.
				data_array[i].maxEnable = (m_UnitList[i].M_TeamKey == 0 )? true : false; 
				
				data_array[i].onClickItem = null;
				data_array[i].onLongPressItem = null;
	        }
	        m_Adapter.Create(data_array);
			m_Adapter.LookScroll( 0, false );
		}
	}
	
	public void ConductCatalog( int index, UnitCatalogListItem.Data item, GameObject objBlank, CMNUILabel labelBlank, GameObject objSelect = null, CMNUILabel labelSelect = null )
	{
		// 各スキルの色設定
		for( int i = 0; i < SKILL_NUM; ++ i )
		{
			// Only rows inside the table are reapplied, and SetSkillColor also writes the value
			// back into the same cell.
			if( m_SkillColorList != null && m_SkillColorList.GetLength(0) > index )
			{
				SetSkillColor( index, i, m_SkillColorList[index, i] );	
			}
		}
		UnitCatalogListItem.ConductCatalog( index, item, objBlank, labelBlank, objSelect, labelSelect );
	}
	
	// スキルの文字色設定
	public void SetSkillColor( int unit_index, int skill_index, int color_index )
	{
		if( m_Adapter != null )
		{
			// The color goes to the item object if the adapter has one at that index; the stored
			// value is kept either way for later redraws.
			UnityEngine.Transform tran = m_Adapter.GetObject( unit_index );
			
			if( tran != null )
			{
				UnitGadget	tempGadget = tran.GetComponent< UnitGadget >();
				if( null != tempGadget )
				{
					tempGadget.SetSkillColor( skill_index, color_index );
				}
			}
		}
		// Out-of-range indexes only skip storing and are not reported.
		if( m_SkillColorList != null && m_SkillColorList.GetLength(0) > unit_index && SKILL_NUM > skill_index )
		{
			m_SkillColorList[unit_index, skill_index] = color_index;
		}
	}
	
	// スキルの文字色取得
	public int GetSkillColor( int unit_index, int skill_index )
	{
		// Any index outside the table, or a missing table, reads as 0.
		if( m_SkillColorList != null && m_SkillColorList.GetLength(0) > unit_index && SKILL_NUM > skill_index )
		{
			return m_SkillColorList[unit_index, skill_index];
		}
		return 0;
	}

	// ユニットのギャジェットの表示タイプ変更イベント
	private void OnChangeUnitGadgetDispMode(object value)
	{
		m_DispMode = (UnitGadget.DispMode)(int)value;
		
		if (m_Adapter != null)
		{
			for (int i = 0, count = m_Adapter.ItemCount; i < count; ++i)
			{
				// Written back through the indexer so the adapter keeps the new mode.
				UnitCatalogListItem.Data data = (UnitCatalogListItem.Data)m_Adapter[i];
				data.dispMode = m_DispMode;
				m_Adapter[i] = data;
			}
		}
	}
	
	public void OnClickButtonChange()
	{
		int teamKey = 0;
		if( m_UnitList != null )
		{
			// The first unit's team key decides the cycle, so a non-null list must not be empty
			// here.
			teamKey = m_UnitList[0].M_TeamKey;
		}
		
		// Team key 0 cycles Param1 → Param2 → Param3 → Skill, while other teams skip Param3.
		if( teamKey == 0 )
		{
			switch(m_DispMode)
			{
			case UnitGadget.DispMode.Param1:
				m_DispMode = UnitGadget.DispMode.Param2;
				break;
			case UnitGadget.DispMode.Param2:
				m_DispMode = UnitGadget.DispMode.Param3;
				break;
			case UnitGadget.DispMode.Param3:
				m_DispMode = UnitGadget.DispMode.Skill;
				break;
			case UnitGadget.DispMode.Skill:
				m_DispMode = UnitGadget.DispMode.Param1;
				break;
			}
		}
		else
		{
			switch(m_DispMode)
			{
			case UnitGadget.DispMode.Param1:
				m_DispMode = UnitGadget.DispMode.Param2;
				break;
			case UnitGadget.DispMode.Param2:
				m_DispMode = UnitGadget.DispMode.Skill;
				break;
			case UnitGadget.DispMode.Skill:
				m_DispMode = UnitGadget.DispMode.Param1;
				break;
			}
		}
		
		OnChangeUnitGadgetDispMode(m_DispMode);
	}
#endregion
}
