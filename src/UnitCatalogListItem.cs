/*
 * Each list item shows one unit in a UnitGadget, then passes the blank widgets (reason the unit
 * can't be picked) and the select widgets (pick number) to the delegate in Data.onShowItem. The
 * static Conduct methods are those delegates, one per screen, and each decides the blank and
 * select state from Data alone. The adapter holds a copy of every item's Data struct, and that
 * copy is the shared state: OnClickItem asks onClickItem for a new number, renumbers the other
 * picked items in parentAdapter, then writes its own copy back. Compare is a static sort function
 * driven by RuntimeData.UnitSort and RuntimeData.UnitOrder.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ElveVia;
using Cosmicball;

/// <summary>
/// ユニットカタログ(人材一覧)用ListItemクラス.
/// 見た目はモード毎の演出デリゲート(Conduct～)で切り替える.
/// </summary>
public class UnitCatalogListItem : ListItemGeneric<UnitCatalogListItem.Data>
{
	// リストに表示するアイテム一つが持つデータ
	public struct Data
	{
		// アイテムのデータ
		public UnitData data;
		// 編成中のチーム
		public TeamData team;
		// 編成中のスロット
		public int slot;
		// 選択中(合成先)のユニット
		public UnitData selUnit;
		// 編成データ辞書
		public Dictionary<int, TeamData> dictTeamData;
		// 選択状態か
		public bool selected;
		// 選択番号(1から)
		public int selectNumber;
		// UnitGadget の表示モード
		public UnitGadget.DispMode dispMode;
		// UnitGadget の MAX 表示
		public bool maxEnable;
		// 合成情報
		public UnitMixInformation mixInfo;

		// クリック処理時に返ってくるデリゲート(unit_id, 選択するか) 戻り値: 新しい選択番号 / -1:解除 / 0:変化なし
		public Func<int, bool, int> onClickItem;
		// 長押し処理時に返ってくるデリゲート(リストのインデックス)
		public Action<int> onLongPressItem;
		// 表示の演出デリゲート
		public OnItemShowDelegate onShowItem;
	}

	// 表示用デリゲート
	public delegate void OnItemShowDelegate(int index,
	                                        Data item,
	                                        GameObject objBlank,
	                                        CMNUILabel labelBlank,
	                                        GameObject objSelect = null,
	                                        CMNUILabel labelSelect = null);

	// リストアイテムで使うユニットのゲージ
	[DisplayName("UnitGadget")]
	[SerializeField]
	UnitGadget m_GadgetUnit;

	//選択
	[BeginGroup("選択")]
	[DisplayName("GameObject")]
	[SerializeField]
	GameObject m_ObjSelect;
	/// <summary>
	/// Shows selectNumber. SetSelect only writes it while the item is picked.
	/// </summary>
	[DisplayName("選択番号")]
	[SerializeField]
	[EndGroup]
	CMNUILabel m_LabelSelect;

	//ブランク(選べない理由)
	[BeginGroup("ブランク")]
	[DisplayName("GameObject")]
	[SerializeField]
	GameObject m_ObjBlank;
	/// <summary>
	/// Gets the text from GetTeamText. SetBlank only writes it while the item is blanked.
	/// </summary>
	[DisplayName("理由")]
	[SerializeField]
	[EndGroup]
	CMNUILabel m_LabelBlank;

	/// <summary>
	/// A reference set in the Inspector wins. The child search runs only when the field is empty.
	/// </summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		if (m_GadgetUnit == null)
		{
			m_GadgetUnit = param.gmo.GetComponentInChildren<UnitGadget>();
		}
	}

	/// <summary>
	/// The gadget is refreshed before the delegate runs. If onShowItem is null, the blank and
	/// select widgets are not touched and keep their earlier state.
	/// </summary>
	protected override void OnItemShow(int index, Data item)
	{
		if (m_GadgetUnit != null)
		{
			m_GadgetUnit.SetDispMode(item.dispMode, item.maxEnable);
			m_GadgetUnit.SetData(item.data, null, null, true);
		}

		if (item.onShowItem != null)
		{
			item.onShowItem(index, item, m_ObjBlank, m_LabelBlank, m_ObjSelect, m_LabelSelect);
		}
	}

	protected override void OnItemHide(int index, Data item)
	{
	}

	protected override void OnItemRelease(int index, Data item)
	{
	}

	#region 演出デリゲート

	/// <summary>
	/// 一覧: 選べないものは無く、選択中なら番号を出す.
	/// </summary>
	public static void ConductCatalog(int index, Data item, GameObject objBlank, CMNUILabel labelBlank, GameObject objSelect = null, CMNUILabel labelSelect = null)
	{
		// Passing false means the reason label is never written in the catalog.
		SetBlank(objBlank, labelBlank, false, string.Empty);
		SetSelect(objSelect, labelSelect, item);
	}

	/// <summary>
	/// 売却: 編成中・保護中・クラブアバターは売れない.
	/// </summary>
	public static void ConductSell(int index, Data item, GameObject objBlank, CMNUILabel labelBlank, GameObject objSelect = null, CMNUILabel labelSelect = null)
	{
		UnitData unit = item.data;
		// A null unit is never blanked, and GetTeamText(null) gives an empty reason.
		SetBlank(objBlank, labelBlank, unit != null && IsLocked(unit), GetTeamText(unit));
		SetSelect(objSelect, labelSelect, item);
	}

	/// <summary>
	/// 合成素材: 売却と同じ条件に加え、合成先そのものと効果のないユニットは選べない(選択中のものは外せる).
	/// </summary>
	public static void ConductMixMaterial(int index, Data item, GameObject objBlank, CMNUILabel labelBlank, GameObject objSelect = null, CMNUILabel labelSelect = null)
	{
		UnitData unit = item.data;
		bool blank = false;
		if (unit != null)
		{
			blank |= IsLocked(unit);
			// The base unit appears in its own material list, so it is matched by unit_id and
			// blanked.
			blank |= (item.selUnit != null && item.selUnit.unit_id == unit.unit_id);
			// Because of the !selected check, an already picked unit is never blanked by mixInfo,
			// so it can still be clicked to unpick it.
			blank |= (!item.selected && item.mixInfo != null && !item.mixInfo.IsEnableDestUnit(unit));
		}
		SetBlank(objBlank, labelBlank, blank, GetTeamText(unit));
		SetSelect(objSelect, labelSelect, item);
	}

	/// <summary>
	/// 合成のベース: 修行中・マネーマッチ中のユニットは選べない.
	/// </summary>
	public static void ConductMixBase(int index, Data item, GameObject objBlank, CMNUILabel labelBlank, GameObject objSelect = null, CMNUILabel labelSelect = null)
	{
		UnitData unit = item.data;
		// Any team_status other than Normal blanks the unit.
		SetBlank(objBlank, labelBlank, unit != null && unit.team_status != UnitData.EUnitTeamStatus.Normal, GetTeamText(unit));
		SetSelect(objSelect, labelSelect, item);
	}

	/// <summary>
	/// 限界突破のベース: 合成のベースの条件に加え、限界突破しきったユニットは選べない.
	/// </summary>
	public static void ConductLimitBreakBase(int index, Data item, GameObject objBlank, CMNUILabel labelBlank, GameObject objSelect = null, CMNUILabel labelSelect = null)
	{
		UnitData unit = item.data;
		// For example, a unit with Normal status but IsLimitBreakMax true is still blanked.
		bool blank = unit != null && (unit.team_status != UnitData.EUnitTeamStatus.Normal || unit.IsLimitBreakMax);
		SetBlank(objBlank, labelBlank, blank, GetTeamText(unit));
		SetSelect(objSelect, labelSelect, item);
	}

	/// <summary>
	/// 編成: 修行中・マネーマッチ中のチームにいるユニットは選べない. 今のスロットのユニットに印を付ける.
	/// </summary>
	public static void ConductEdit(int index, Data item, GameObject objBlank, CMNUILabel labelBlank, GameObject objSelect = null, CMNUILabel labelSelect = null)
	{
		UnitData unit = item.data;
		bool blank = false;
		// A unit whose team_id has no entry in dictTeamData, or whose entry is null, stays
		// selectable.
		if (unit != null && item.dictTeamData != null && item.dictTeamData.ContainsKey(unit.team_id))
		{
			TeamData unitTeam = item.dictTeamData[unit.team_id];
			blank = (unitTeam != null && (unitTeam.IsTraining || unitTeam.moneyMatchInfo != null));
		}
		SetBlank(objBlank, labelBlank, blank, GetTeamText(unit));

		// This marks the unit that sits in item.slot of the team being edited. The number label is
		// cleared because this mode shows no pick numbers.
		bool current = (unit != null && item.team != null && item.team.GetUnit(item.slot) == unit);
		objSelect.SafeActive(current);
		labelSelect.SafeText(string.Empty);
	}

	#endregion

	// 編成中・保護中・クラブアバターか
	static bool IsLocked(UnitData unit)
	{
		// Any one of the three is enough to lock the unit.
		return unit.IsTeam || unit.IsProtect || unit.is_club_avatar;
	}

	// 所属チームの表示(チームに入っていなければ空)
	static string GetTeamText(UnitData unit)
	{
		if (unit == null || !unit.IsTeam)
		{
			return string.Empty;
		}
		// The text id is 301000 plus team_id. For example, team_id 2 reads id 301002 from the
		// "Param" table.
		return TextData.GetText("Param", 301000 + unit.team_id);
	}

	static void SetBlank(GameObject objBlank, CMNUILabel labelBlank, bool blank, string reason)
	{
		// The label is written only when blanked, so a hidden label may keep old text.
		objBlank.SafeActive(blank);
		if (blank)
		{
			labelBlank.SafeText(reason);
		}
	}

	static void SetSelect(GameObject objSelect, CMNUILabel labelSelect, Data item)
	{
		// Both conditions are needed. The -1 that a click-to-unpick stores hides the widget even
		// if selected were left true.
		bool selected = item.selected && item.selectNumber > 0;
		objSelect.SafeActive(selected);
		if (selected)
		{
			labelSelect.SafeText(item.selectNumber.ToString());
		}
	}

	// itemが押された時に呼ばれる
	public void OnClickItem()
	{
		// ItemData returns a struct copy, so every change below must be written back to take
		// effect.
		Data data = ItemData;
		if (data.onClickItem == null || data.data == null)
		{
			return;
		}

		// 今と逆の選択状態を要求する.
		int num = data.onClickItem(data.data.unit_id, data.selected == false);
		// The callback returns -1 for unpicked, 0 for no change, and a positive value for the new
		// number. On 0 nothing is written.
		if (num < 0)
		{
			// 解除したものより後の番号を詰める.
			for (int i = 0, max = parentAdapter.ItemCount; i < max; ++i)
			{
				// Example: picks numbered 1, 2 and 3. Unpicking number 2 turns 3 into 2 and leaves
				// 1 alone. The comparison uses this item's number from before the loop.
				Data other = (Data)parentAdapter[i];
				if (other.selected && other.selectNumber > data.selectNumber)
				{
					other.selectNumber -= 1;
					parentAdapter[i] = other;
				}
			}
			// 上のループで自身も書き換わっている場合があるので取り直す.
			data = (Data)parentAdapter[itemIndex];
			// -1 together with selected false makes SetSelect hide the number on the next show.
			data.selected = false;
			data.selectNumber = -1;
			ItemData = data;
		}
		else if (num > 0)
		{
			// Reads the adapter's current copy rather than the one taken at the start.
			data = (Data)parentAdapter[itemIndex];
			data.selected = true;
			data.selectNumber = num;
			ItemData = data;
		}
	}

	// 長押しした時に呼ばれる
	public void OnLongPress()
	{
		Data data = ItemData;
		if (data.onLongPressItem != null)
		{
			data.onLongPressItem(itemIndex);
		}
	}

	/// <summary>
	/// 並び替え(RuntimeData.UnitSort の項目、RuntimeData.UnitOrder が true なら昇順).
	/// 同じ値ならアイテムID、ユニットIDの順で比べる. データのないものは後ろ.
	/// </summary>
	public static int Compare(Data x, Data y)
	{
		// Items without data sort after all others, and two of them compare equal. This return
		// skips the UnitOrder flip, so empty items stay last in both orders.
		if (x.data == null || y.data == null)
		{
			if (x.data == y.data) return 0;
			return (x.data == null) ? 1 : -1;
		}

		UnitData d1 = x.data;
		UnitData d2 = y.data;
		int a = 0;
		int b = 0;

		// A sort value not listed here leaves a and b at 0, so the order falls through to item_id
		// and then unit_id.
		switch ((ESortTypeParam)RuntimeData.UnitSort)
		{
			case ESortTypeParam.eType:			a = d1.job;				b = d2.job;				break;
			case ESortTypeParam.eRarity:		a = d1.rarity;			b = d2.rarity;			break;
			case ESortTypeParam.eLv:			a = d1.level;			b = d2.level;			break;
			case ESortTypeParam.eCost:			a = d1.cost;			b = d2.cost;			break;
			case ESortTypeParam.eHP:			a = d1.hp;				b = d2.hp;				break;
			case ESortTypeParam.eSTR:			a = d1.str;				b = d2.str;				break;
			case ESortTypeParam.eVIT:			a = d1.vit;				b = d2.vit;				break;
			case ESortTypeParam.eDEX:			a = d1.dex;				b = d2.dex;				break;
			case ESortTypeParam.eAGI:			a = d1.agi;				b = d2.agi;				break;
			case ESortTypeParam.eUniqueSkillLv:	a = GetUniqueSkillLevel(d1);	b = GetUniqueSkillLevel(d2);	break;
			case ESortTypeParam.eSell:			a = d1.sell_price;		b = d2.sell_price;		break;
			case ESortTypeParam.eRace:			a = d1.race;			b = d2.race;			break;
			case ESortTypeParam.eCharacterId:	a = d1.character_id;	b = d2.character_id;	break;
			// Date order uses unit_id as the value.
			case ESortTypeParam.eDate:			a = d1.unit_id;			b = d2.unit_id;			break;
		}

		// Example: two units of level 30 under eLv are then ordered by item_id. If item_id is also
		// equal, they are ordered by unit_id.
		if (a == b)
		{
			a = d1.item_id;
			b = d2.item_id;
			if (a == b)
			{
				a = d1.unit_id;
				b = d2.unit_id;
			}
		}

		int ret = a.CompareTo(b);
		// When UnitOrder is true, this gives ascending order. When false, the sign is flipped for
		// descending.
		return RuntimeData.UnitOrder ? ret : -ret;
	}

	static int GetUniqueSkillLevel(UnitData unit)
	{
		SkillSlotData slot = unit.GetUniquePassiveSkillSlot();
		// A unit without a unique passive slot sorts as skill level 0.
		return (slot != null) ? slot.skill_level : 0;
	}
}
