using System;
using UnityEngine;

/// <summary>
/// Sort and filter dialog of the lists (units, limit break, emblems, training). SetData shows the current
/// filter (one toggle per filter bit), sort key (one toggle per key) and order; the decide button reports them
/// back as (filter bits, ascending, sort key) and closes the dialog.
/// </summary>
public class CmnSortController : WindowBase
{
	public enum ESortType
	{
		Unit,
		LimitBreak,
		Emblem,
		Training,
	}

	/// <summary>
	/// Emblem filter: the emblem list has only "all".
	/// </summary>
	public enum EMblemSortFilter
	{
		All,
	}

	/// <summary>
	/// Emblem sort keys (RuntimeData.EmblemSort).
	/// </summary>
	public enum EMblemSortUioc
	{
		Complete_Upper,
	}

	[DisplayName("フィルター")]
	[SerializeField]
	private UIToggle[] m_ToggleFilter = new UIToggle[0];

	[DisplayName("ソート")]
	[SerializeField]
	private UIToggle[] m_ToggleSort = new UIToggle[0];

	[DisplayName("昇順")]
	[SerializeField]
	private UIToggle m_ToggleOrder;

	private ESortType m_SortType;
	private bool m_Order;
	private bool[] m_Filter = new bool[0];
	private bool[] m_SortList = new bool[0];
	private Action<int, bool, int> m_DecideFunction;

	public void SetData(ESortType type, bool order, bool[] filter, bool[] sortList, Action<int, bool, int> decideFunction)
	{
		m_SortType = type;
		m_Order = order;
		m_Filter = filter ?? new bool[0];
		m_SortList = sortList ?? new bool[0];
		m_DecideFunction = decideFunction;

		for (int i = 0; i < m_ToggleFilter.Length; i++)
		{
			m_ToggleFilter[i].gameObject.SafeActive(i < m_Filter.Length);
			if (i < m_Filter.Length)
			{
				m_ToggleFilter[i].value = m_Filter[i];
			}
		}
		for (int i = 0; i < m_ToggleSort.Length; i++)
		{
			m_ToggleSort[i].gameObject.SafeActive(i < m_SortList.Length);
			if (i < m_SortList.Length)
			{
				m_ToggleSort[i].value = m_SortList[i];
			}
		}
		if (m_ToggleOrder != null)
		{
			m_ToggleOrder.value = order;
		}
	}

	/// <summary>
	/// [UI Button] 決定.[OnClick]
	/// </summary>
	public void OnClickButtonDecide()
	{
		for (int i = 0; i < m_Filter.Length && i < m_ToggleFilter.Length; i++)
		{
			m_Filter[i] = m_ToggleFilter[i].value;
		}
		for (int i = 0; i < m_SortList.Length && i < m_ToggleSort.Length; i++)
		{
			m_SortList[i] = m_ToggleSort[i].value;
		}
		if (m_ToggleOrder != null)
		{
			m_Order = m_ToggleOrder.value;
		}

		int filter = 0;
		for (int i = 0; i < m_Filter.Length; i++)
		{
			if (m_Filter[i])
			{
				filter |= 1 << i;
			}
		}
		int sort = Math.Max(Array.IndexOf(m_SortList, true), 0);

		Close(false);
		if (m_DecideFunction != null)
		{
			m_DecideFunction(filter, m_Order, sort);
		}
	}

	/// <summary>
	/// [UI Button] 閉じる.[OnClick]
	/// </summary>
	public void OnClickButtonClose()
	{
		Close(false);
	}

	/// <summary>
	/// The unit filter bits (ESortTypeFilter) as one flag per bit.
	/// </summary>
	public static bool[] GetUnitSortParamFilter(int filter)
	{
		return Bits(filter, typeof(ESortTypeFilter));
	}

	/// <summary>
	/// The unit sort key (ESortTypeParam) as one flag per key.
	/// </summary>
	public static bool[] GetUnitSortParamSortList(int sort)
	{
		return One(sort, typeof(ESortTypeParam));
	}

	public static bool[] GetTrainingSortParamFilter(int filter)
	{
		return Bits(filter, typeof(ESortTypeFilter_Training));
	}

	public static bool[] GetTrainingSortParamSortList(int sort)
	{
		return One(sort, typeof(ESortTypeParam_Training));
	}

	public static bool[] GetEmblemSortParamFilter(EMblemSortFilter filter)
	{
		return One((int)filter, typeof(EMblemSortFilter));
	}

	public static bool[] GetEmblemSortParamSortList(int sort)
	{
		return One(sort, typeof(ESortTypeParam_Emblem));
	}

	/// <summary>
	/// One flag per bit of the flag enum (its values other than 0).
	/// </summary>
	private static bool[] Bits(int value, Type flags)
	{
		int count = 0;
		foreach (object v in Enum.GetValues(flags))
		{
			if (Convert.ToInt32(v) != 0)
			{
				count++;
			}
		}
		bool[] list = new bool[count];
		for (int i = 0; i < count; i++)
		{
			list[i] = (value & (1 << i)) != 0;
		}
		return list;
	}

	/// <summary>
	/// One flag per value of the enum, set for the given one.
	/// </summary>
	private static bool[] One(int value, Type keys)
	{
		bool[] list = new bool[Enum.GetValues(keys).Length];
		if (value >= 0 && value < list.Length)
		{
			list[value] = true;
		}
		return list;
	}
}
