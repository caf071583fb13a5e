using UnityEngine;

/// <summary>
/// Of a set of objects, shows the ones at the given indices and hides the others.
/// </summary>
public class ActiveGameObjectSelector
{
	private GameObject[] m_Objects;

	public static ActiveGameObjectSelector Create(params GameObject[] objects)
	{
		ActiveGameObjectSelector selector = new ActiveGameObjectSelector();
		selector.m_Objects = objects ?? new GameObject[0];
		return selector;
	}

	/// <summary>
	/// Shows the objects at these indices and hides the rest; none (or null) hides all.
	/// </summary>
	public void SetActiveIndex(params int[] indices)
	{
		for (int i = 0; i < m_Objects.Length; i++)
		{
			m_Objects[i].SafeActive(indices != null && System.Array.IndexOf(indices, i) >= 0);
		}
	}
}
