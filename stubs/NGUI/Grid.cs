// Stand-in for the NGUI toolkit: UIGrid, placing its children in cells.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its (active) children in cells of cellWidth x cellHeight: along x then down (Horizontal) or down then
/// along x (Vertical), maxPerLine to a line (0: one line), sorted as asked, the block aligned to the pivot.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical }
	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	/// <summary>Called after each Reposition.</summary>
	[NonSerialized] public OnReposition onReposition;
	[NonSerialized] protected bool mReposition = false;

	/// <summary>Set to reposition in the next Update (or at Start).</summary>
	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (mReposition) Reposition();
	}

	/// <summary>The children to place, in placing order.</summary>
	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		var list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; i++)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting != Sorting.None)
		{
			if (sorting == Sorting.Alphabetic) StableSort(list, SortByName);
			else if (sorting == Sorting.Horizontal) StableSort(list, SortHorizontal);
			else StableSort(list, SortVertical);
		}
		return list;
	}

	static void StableSort(List<Transform> list, Comparison<Transform> cmp)
	{
		var index = new Dictionary<Transform, int>();
		for (int i = 0; i < list.Count; i++) index[list[i]] = i;
		list.Sort((a, b) => { int r = cmp(a, b); return r != 0 ? r : index[a].CompareTo(index[b]); });
	}

	public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
	public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

	/// <summary>Places the children now.</summary>
	public virtual void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (arrangement == Arrangement.Horizontal) { maxX = Mathf.Max(maxX, x); maxY = Mathf.Max(maxY, y); }
			else { maxX = Mathf.Max(maxX, y); maxY = Mathf.Max(maxY, x); }
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (pivot != UIWidget.Pivot.TopLeft && list.Count > 0)
		{
			Vector2 po = UIWidget.NGUIMathPivot(pivot);
			float fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
			float fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
			foreach (Transform t in list)
			{
				Vector3 p = t.localPosition;
				t.localPosition = new Vector3(p.x - fx, p.y - fy, p.z);
			}
		}
		if (onReposition != null) onReposition();
	}
}
