// Stand-in for NGUI's UIGrid: lays its children out in rows of cells.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom
	}

	public Arrangement arrangement = Arrangement.Horizontal;

	public Sorting sorting = Sorting.None;

	/// <summary>
	/// Cells per row (per column when vertical); 0 puts every child on one line.
	/// </summary>
	public int maxPerLine;

	public float cellWidth = 200f;

	public float cellHeight = 200f;

	public bool hideInactive;

	/// <summary>
	/// Set to lay the children out on the next frame.
	/// </summary>
	public bool repositionNow;

	/// <summary>
	/// The order of the children when sorting is Custom.
	/// </summary>
	public Comparison<Transform> onCustomSort;

	private void Start()
	{
		Reposition();
	}

	private void Update()
	{
		if (repositionNow)
		{
			Reposition();
		}
	}

	/// <summary>
	/// The children in layout order: inactive ones left out when hideInactive, then sorted.
	/// </summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		switch (sorting)
		{
		case Sorting.Alphabetic:
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			break;
		case Sorting.Horizontal:
			list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
			break;
		case Sorting.Vertical:
			list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
			break;
		case Sorting.Custom:
			if (onCustomSort != null)
			{
				list.Sort(onCustomSort);
			}
			break;
		}
		return list;
	}

	/// <summary>
	/// Puts the children on the grid: each at (column * cellWidth, -row * cellHeight), starting a
	/// new line after maxPerLine cells.
	/// </summary>
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		int x = 0;
		int y = 0;
		for (int i = 0; i < list.Count; i++)
		{
			Transform t = list[i];
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
