/*
 * Tints NGUI widgets with a colour, choosing targets by TargetType: every widget under an object,
 * one given widget, or a widget or subtree found by name below this object. SetData resolves the
 * targets into m_WidgetList and applies m_Color. Update reapplies the colour whenever m_Color
 * changes, which with ExecuteInEditMode includes editor edits. ChangeColor applies an entry from
 * m_ChangeColors and, on its first call, saves each widget's colour so ChangeColorDefault can
 * restore it. SetColor and the Start/Update paths do nothing while m_ColorEnable is false;
 * ChangeColor and ChangeColorDefault do not check that flag.
 */
using UnityEngine;
using ElveVia;

[ExecuteInEditMode]
public class UIChangeColorTint : CMNBehaviour
{
    //-------------------------------------------------
	// ターゲットタイプ
	//-------------------------------------------------
	public enum TargetType
	{
		/// <summary>
		/// All uses m_objTarget and everything under it; Widget uses m_wdTarget only; Name uses the
		/// UIWidget on the object found by m_strTarget; NameChild uses all widgets under that found
		/// object.
		/// </summary>
		All = 0,
	    Widget, 
	    Name,
	    NameChild,
	}
    
    [DisplayName("ターゲットオブジェクト(子以降全てが対象)")]
	[SerializeField]
	GameObject m_objTarget = null;

	//-------------------------------------------------
    [DisplayName("ターゲットWidget")]
	[SerializeField]
	UIWidget m_wdTarget = null;
    
    //-------------------------------------------------
    [DisplayName("カラー有効/無効")]
	[SerializeField]
	bool m_ColorEnable = false;
    
	[SerializeField]
	[DisplayName("カラー変更")]
    public Color[] m_ChangeColors;
    
	private UIWidget[] m_WidgetList = null;
	/// <summary>
	/// Colours captured by the first ChangeColor, indexed like m_WidgetList. This is null until
	/// then and is cleared by SetData.
	/// </summary>
	private Color[] m_DefaultChangeColors = null;
	
    //-------------------------------------------------
    /// <summary>
	/// ターゲットタイプ
	/// </summary>
	[SerializeField]
	[DisplayName("ターゲットタイプ")]
    public TargetType		m_TargetType	= TargetType.Widget;
    
    
    [DisplayName("ターゲットオブジェクト名")]
	[SerializeField]
	string m_strTarget = string.Empty;

	[SerializeField]
	[DisplayName("RGB変更")]
	bool m_RGBEnable = true;

	[SerializeField]
	[DisplayName("アルファ変更")]
	bool m_AEnable = true;
	
	[DisplayName("カラー指定")]
	[SerializeField]
	Color m_Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    
	/// <summary>
	/// Last colour applied by Update. Awake seeds it from m_Color, so the first Update does not
	/// reapply what Start already set.
	/// </summary>
	Color						m_OldColor		= Color.white;

	//-------------------------------------------------
	public void Awake()
	{
		m_OldColor = m_Color;
	}
	
    //-------------------------------------------------
	public void Start()
	{
		if (m_ColorEnable == true)
		{
			SetData();
		}
	}
    
    //-------------------------------------------------
	public void Update()
	{
		if (m_ColorEnable == true)
		{
			if (m_OldColor != m_Color)
			{
				SetColor();
				m_OldColor = m_Color;
			}
		}
	}
	
    //-------------------------------------------------
	/// <summary>
	/// ターゲットの設定
	/// </summary>
	public void SetData()
	{
		// Both caches are reset together, so saved default colours are never paired with a
		// different widget list.
		m_WidgetList = null;
		m_DefaultChangeColors = null;
		switch (m_TargetType)
		{
			//-------------------------------------------------------
			case TargetType.All:
				{
					if (m_objTarget != null)
					{
						// Includes inactive children as well as any UIWidget on m_objTarget
						// itself.
						m_WidgetList = m_objTarget.GetComponentsInChildren<UIWidget>(true);
						SetColor();
					}
					break;
				}
			//-------------------------------------------------------
			case TargetType.Widget:
				{
					if (m_wdTarget != null)
					{
						m_WidgetList = new UIWidget[1];
						m_WidgetList[0] = m_wdTarget;
						SetColor();
					}
					break;
				}
			//-------------------------------------------------------
			case TargetType.Name:
				{
					if ( string.IsNullOrEmpty( m_strTarget ) == false )
					{
						int nSearcheGroupNo = 0;
						// The search starts from this object's transform. Only a UIWidget directly
						// on the found object is used; children are ignored here, unlike
						// NameChild.
						GameObject objTarget = CMNUtil.SearchGroup( m_strTarget, transform, ref nSearcheGroupNo, 0 );
						if (objTarget != null)
						{
							UIWidget widget = objTarget.GetComponent<UIWidget>();
							if (widget != null)
							{
								m_WidgetList = new UIWidget[1];
								m_WidgetList[0] = widget;
								SetColor();
							}
						}
					}
					break;
				}
			//-------------------------------------------------------
			case TargetType.NameChild:
				{
					if ( string.IsNullOrEmpty( m_strTarget ) == false )
					{
						int nSearcheGroupNo = 0;
						GameObject objTarget = CMNUtil.SearchGroup( m_strTarget, transform, ref nSearcheGroupNo, 0 );
						if (objTarget != null)
						{
							m_WidgetList = objTarget.GetComponentsInChildren<UIWidget>(true);
							SetColor();
						}
					}
					break;
				}
		}
	}
	
    
    //-------------------------------------------------
	// Tintカラーの設定
	//-------------------------------------------------
	public void SetColor()
	{
		if (m_ColorEnable == true)
		{
			if (m_WidgetList != null)
			{
				foreach (UIWidget widget in m_WidgetList)
				{
					if (m_RGBEnable == true)
					{
						// Two separate writes: the RGB write keeps the widget's alpha, and the
						// alpha write keeps its RGB. With both flags on, the result equals
						// m_Color.
						widget.color = new Color(m_Color.r, m_Color.g, m_Color.b, widget.color.a);
					}
					if (m_AEnable == true)
					{
						widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, m_Color.a);
					}
				}
			}
		}
	}
	
    //-------------------------------------------------
	// カラー変更
	// no = 0〜
	//-------------------------------------------------
	public void ChangeColor(int no)
	{
		// An index past the end of m_ChangeColors is ignored.
		if (m_ChangeColors == null || no >= m_ChangeColors.Length)
		{
			return;
		}
		if (m_WidgetList == null)
		{
			// Resolves targets lazily. This also applies m_Color first, but only if m_ColorEnable
			// is set.
			SetData();
		}
		if (m_WidgetList != null)
		{
		    // Defaults are captured only on the first change after SetData, so later calls keep
		    // the colours from before that first change. Example: a white widget changed to red,
		    // then to blue, goes back to white on ChangeColorDefault.
		    bool isFirstChange = false;
		    
			if (m_DefaultChangeColors == null)
			{
			    isFirstChange = true;
			    
				m_DefaultChangeColors = new Color[m_WidgetList.Length];
			}
			int nCount = 0;
			foreach (UIWidget widget in m_WidgetList)
			{
			    if( isFirstChange )
			    {
			        m_DefaultChangeColors[nCount] = widget.color;
    				
    				++nCount;
			    }
				
				if (m_RGBEnable == true)
				{
					widget.color = new Color(m_ChangeColors[no].r, m_ChangeColors[no].g, m_ChangeColors[no].b, widget.color.a);
				}
				if (m_AEnable == true)
				{
					widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, m_ChangeColors[no].a);
				}
			}
		}
	}
	
    //-------------------------------------------------
	// 保持カラー変更
	//-------------------------------------------------
	public void ChangeColorDefault()
	{
		// Does nothing until ChangeColor has captured defaults. The defaults are kept afterwards,
		// so restoring can be repeated.
		if ( null == m_DefaultChangeColors)
		{
			return;
		}
		
		if (m_WidgetList == null)
		{
			SetData();
		}
		if (m_WidgetList != null)
		{
			// Restores each widget by its position in the list, matching the order in which the
			// colours were captured.
			int nCount = 0;
			foreach (UIWidget widget in m_WidgetList)
			{
				if (m_RGBEnable == true)
				{
					widget.color = new Color(m_DefaultChangeColors[nCount].r, m_DefaultChangeColors[nCount].g, m_DefaultChangeColors[nCount].b, widget.color.a);
				}
				if (m_AEnable == true)
				{
					widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, m_DefaultChangeColors[nCount].a);
				}

				++nCount;
			}
		}
	}
}
