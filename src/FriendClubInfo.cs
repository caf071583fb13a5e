/*
 * Fills one friend-list entry with a friend's club name, friend ID, rank text, rank icon, time
 * since last login and a row of unit gadgets. ReceiveLinkPrefab runs once per linked child object:
 * it labels the close button, keeps the rank icon and collects unit gadgets in ascending Number
 * order. SetData needs those calls to have finished, because it only fills the icon and gadgets
 * already collected. It assigns the friend's unit_list entries to gadgets by index and clears the
 * rest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

/// <summary>
/// フレンドリストのフレンドクラブ情報表示クラス
/// </summary>
public class FriendClubInfo : WindowBase
{
	// クラブ名
	[DisplayName("クラブ名")]
	[SerializeField]
	private CMNUILabel	m_LabelName;

	// 最終プレイ時間
	[DisplayName("最終プレイ時間")]
	[SerializeField]
	private CMNUILabel	m_LabelTime;

	// フレンドID
	[DisplayName("フレンドID")]
	[SerializeField]
	private CMNUILabel	m_LabelId;

	// ランク名
	[DisplayName("ランク名")]
	[SerializeField]
	private CMNUILabel	m_LabelRank;

	// ランクアイコン
	private DWLoadTexture	m_RankIcon;

	// ユニットガジェットコンポーネントリスト
	private List<UnitGadget> m_ListUnitGadget = new List<UnitGadget>();
	
	/// <summary>
	/// Each linked child is handled by its GameObject name. Any child not named CloseBtn or
	/// RankIcon is treated as a possible unit slot, and one without a UnitGadget adds nothing.
	/// </summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// クローズボタン
		if ( param.gmo.gameObject.name == "CloseBtn" )
		{
			CMNUILabel l = param.gmo.GetComponentInChildren<CMNUILabel>();
			l.SafeText( TextData.GetText( "System", 10105 ) );
		}
		// ランクアイコン
		else if ( param.gmo.name == "RankIcon" )
		{
			m_RankIcon = param.gmo.GetComponentInChildren<DWLoadTexture>();
		}
		else
		{
			// 複合ガジェット
			UnitGadget unit = param.gmo.GetComponentInChildren<UnitGadget>();
			
			if ( unit != null )
			{
				unit.Number = param.number;
				// Gives every collected gadget the UnitAfterSetting callback, so its per-unit
				// details are hidden in this view.
				unit.AfterSetting = UnitAfterSetting;
				
				m_ListUnitGadget.Add( unit );
			}
			
			if ( m_ListUnitGadget.Count > 0 )
			{
				// Sorting by Number after each add keeps the list ordered however the links
				// arrive. For example, numbers arriving as 2, 0, 1 end as 0, 1, 2, so unit_list[0]
				// goes to the lowest-numbered slot.
				m_ListUnitGadget.Sort( ( a, b ) => { return a.Number - b.Number; } );
			}
		}
	}
	
	/// <summary>
	/// 項目の設定
	/// </summary>
	/// <param name="data"> フレンドデータ </param>
	public void SetData( FriendData data )
	{
		// クラブ名
		m_LabelName.SafeText( data.club_name );

		// フレンドID
		m_LabelId.SafeText( data.friend_code );

		// ランク名
		m_LabelRank.SafeText( data.rank_name );

		// ランクアイコン取得
		if( m_RankIcon != null )
		{
			m_RankIcon.ChangeTexture( AppUtil.GetPathRank( data.rank ) );
		}

		// 経過時間
		TimeSpan diff = DateTime.Now - DateTime.Parse( data.last_login_datetime );
		// The elapsed time above comes from DateTime.Parse on last_login_datetime, which must
		// parse in the current culture. The difference from local now is cut to whole minutes, so
		// 90.7 minutes becomes 90 before GetTimeText formats it.
		m_LabelTime.SafeText( CMNUtil.StrFormat( TextData.GetText( "FriendList", 700200 ), AppUtil.GetTimeText( (int)diff.TotalMinutes ) ) );

		// ユニット
		// 全ユニットを空にする
		for ( int i = 0; i < m_ListUnitGadget.Count; ++i )
		{
			// Resets every gadget to empty before the fill, so no unit from an earlier friend
			// stays on screen.
			m_ListUnitGadget[i].SetData();
		}
		
		int i_2;
		int listCount = m_ListUnitGadget.Count;
		int dataCount = data.unit_list.Length;

		// Only as many gadgets as both counts allow receive data. With 5 gadgets and 3 units,
		// slots 0 to 2 are filled, and with 3 gadgets and 5 units, units 3 and 4 are dropped.
		for ( i_2 = 0; i_2 < listCount && i_2 < dataCount; ++i_2 )
		{
			var wkUnitData = data.unit_list[i_2];

			m_ListUnitGadget[i_2].SetData( wkUnitData );
		}
		
		// ユニットデータが無い場合
		for ( ; i_2 < listCount; ++i_2 )
		{
			// i_2 carries on from where the fill loop stopped, so only the slots that got no unit
			// are emptied here.
			if ( m_ListUnitGadget[i_2] != null )
			{
				m_ListUnitGadget[i_2].SetData();
			}
		}
	}

	/// <summary>
	/// Acts only when the payload's runtime type is exactly GroupIcon, hiding its condition,
	/// favorite, rarity, level, cost and job parts. Any other payload is ignored.
	/// </summary>
	private void UnitAfterSetting(object obj)
	{
		Type t = obj.GetType();

		// お気に入り判定
		if ( t == typeof(UnitGadget.GroupIcon) )
		{
			UnitGadget.GroupIcon icon = ( UnitGadget.GroupIcon )obj;
			icon.spriteCondition.gameObject.SafeActive(false);
			icon.favoriteIcon.SafeActive(false);
			
			icon.rarity.gameObject.SafeActive(false);
			icon.groupLevel.gameObject.SafeActive(false);
			icon.groupCost.gameObject.SafeActive(false);
			icon.spriteJob.gameObject.SafeActive(false);
		}
	}

	/// <summary>
	/// 閉じるボタン押下
	/// </summary>
	public void OnClickClose()
	{
		Close( false );
	}
}
