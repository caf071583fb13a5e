/*
 * Shows only the chosen objects of a fixed list, by position: Create stores the list, and each
 * SetActiveIndex call sets every non-null entry on or off.
 */
using UnityEngine;

/// <summary>
/// 並べたオブジェクトのうち、指定した番号のものだけを表示する.
/// </summary>
public class ActiveGameObjectSelector
{
	private GameObject[] m_Objects;

	private ActiveGameObjectSelector(GameObject[] objects)
	{
		m_Objects = objects ?? new GameObject[0];
	}

	/// <summary>
	/// 切り替え対象を並び順(番号)で登録する. null の要素は無視される.
	/// </summary>
	public static ActiveGameObjectSelector Create(params GameObject[] objects)
	{
		return new ActiveGameObjectSelector(objects);
	}

	/// <summary>
	/// 指定番号のオブジェクトだけを表示し、それ以外は非表示にする.
	/// null や空の指定はすべて非表示.
	/// </summary>
	public void SetActiveIndex(params int[] indices)
	{
		for (int i = 0; i < m_Objects.Length; ++i)
		{
			if (m_Objects[i] == null)
			{
				continue;
			}
			// An index listed twice or out of range changes nothing; null indices hide all.
			bool active = (indices != null) && System.Array.IndexOf(indices, i) >= 0;
			m_Objects[i].SetActive(active);
		}
	}
}
