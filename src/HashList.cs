using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A serialized list whose elements are told apart by their [HashListKey] field; enumerates its elements in order.
/// </summary>
[Serializable]
public class HashList<T> : IEnumerable<T>
{
	[SerializeField]
	private List<T> m_List = new List<T>();

	public IEnumerator<T> GetEnumerator()
	{
		return m_List.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
