/*
 * Fills an enemy team dialog. EnemyLinkPrefab registers unit gadgets as linked prefabs arrive and
 * keeps them ordered by number. SetData then writes the club's units into those gadgets in that
 * order and hands the club to the club gadget. SetData only fills gadgets registered before it
 * runs, so the link callbacks must come first.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveVia;
using Cosmicball;

public class SingleModeEnemyController : WindowBase {
	//--------------------------------------------------
	
	[DisplayNameAttribute( "ダイアログタイトル" )]
	[SerializeField] private CMNUILabel									m_TitleLabel;

	[DisplayNameAttribute("敵チーム情報")]
	[SerializeField] private ClubGadget									m_ClubGadget;

	ClubData							m_ClubData;

	UnitData							m_Unit;

	List<UnitGadget> m_ListUnitGadget = new List<UnitGadget>();

	//--------------------------------------------------
	
	public void EnemyLinkPrefab( LinkPrefab.SendParam param)
	{
		var unit = param.gmo.GetComponentInChildren<UnitGadget>();
		if( unit != null )
		{
			unit.Number = param.number;
			unit.AfterSetting = UnitGadgetAfterSetting;
			m_ListUnitGadget.Add( unit );
		}

		if (0 < m_ListUnitGadget.Count)
		{
			// Re-sorting after each add keeps list index u in SetData matched to slot number:
			// numbers arriving 2, 0, 1 end as 0, 1, 2.
			m_ListUnitGadget.Sort((a, b) =>
				{
					return a.Number - b.Number;
				});
		}
	}
	
	//--------------------------------------------------
	
	public void CloseLinkPrefab( LinkPrefab.SendParam param )
	{
		var titleLabel = param.gmo.GetComponentInChildren<CMNUILabel>();
		titleLabel.SafeText( TextData.GetText( "System" , 10105 ) );
	}
	
	//--------------------------------------------------
	
	public void SetData( ClubData data )
	{
		m_ClubData						= data;

		// ダイアログタイトルテキストのセットする
		m_TitleLabel.SafeText( TextData.GetText( "SingleMode" , 90203 ) );

		var team = data.team;
		int max = m_ListUnitGadget.Count;

		int umax = team.unitArray.Length;

		int u = 0;

		// Stops at the shorter of gadget count and unit array length; with 5 gadgets and 3 units,
		// slots 0 to 2 get units and the next loop clears slots 3 and 4.
		for( ; (u < max) && (u < umax); ++u )
		{
			m_Unit = team.GetUnit( u );

			if (m_Unit != null)
			{
				CMNDebug.Log(m_Unit.unit_id + " " + m_Unit.name);
			}

			m_ListUnitGadget[u].SetData(m_Unit, null, null, false);
		}

		for( ; u < max; ++u )
		{
			m_ListUnitGadget[u].SetData( null, null, null, false );
		}

		if( m_ClubGadget != null )
		{
			m_ClubGadget.SetData( m_ClubData );
		}
	}

	void UnitGadgetAfterSetting(object obj)
	{
		// An exact type match, so a subclass of GroupIcon is not cleared.
		if (obj.GetType() == typeof(UnitGadget.GroupIcon))
		{
			var groupIcon = (UnitGadget.GroupIcon)obj;
			groupIcon.Condition = string.Empty;
		}
	}
}
