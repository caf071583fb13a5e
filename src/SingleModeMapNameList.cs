/*
 * List row that shows a map's name, coloured with the configured select colour when the item is
 * marked selected and white otherwise.
 */
using UnityEngine;
using Cosmicball;

public class SingleModeMapNameList : ListItemGeneric<SingleModeMapNameList.Data>
{
	public struct Data
	{
		public MapData mapData;
		public bool isSelect;
	}

//--------------------------------------------------

	[SerializeField] [DisplayNameAttribute( "表示するラベル" )]
	private CMNUILabel							m_LabelName;
	
	[SerializeField] [DisplayNameAttribute( "選択時のカラー" )]
	private Color								m_SelectColor;
	

	protected override void OnItemShow( int index, Data item )
	{
		// Without map data the label keeps whatever text and colour it already had.
		if ( item.mapData != null )
		{
			m_LabelName.SafeText( item.mapData.name );

			if( m_LabelName != null )
			{
				if( item.isSelect )
				{
					m_LabelName.color = m_SelectColor;
				}
				else
				{
					m_LabelName.color = Color.white;
				}
			}
		}
	}

	/// <summary>
	/// Hiding and releasing need no cleanup for this row.
	/// </summary>
	protected override void OnItemHide( int index, Data item )
	{
	}
	
	protected override void OnItemRelease( int index, Data item )
	{
	}	
	
}
