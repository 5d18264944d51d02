using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the moat pieces of the scene and shapes each one after its neighbours: a piece looks at
/// the four pieces beside it (one piece size away on either axis) and shows the part of its
/// prefab that joins them (a lone piece, an end, a straight run, a corner, a T or a cross),
/// turned to face them.
/// </summary>
public class TMoatManager : MonoBehaviourSingleTon<TMoatManager>
{
	// Neighbour bits: +x, +z, -x, -z.
	private const int LINK_RIGHT = 1;
	private const int LINK_UP = 2;
	private const int LINK_LEFT = 4;
	private const int LINK_DOWN = 8;

	private static readonly string[] SHAPES = { "Single", "End", "Straight", "Corner", "Tee", "Cross" };

	private List<TBuildingObj> m_kMoatList = new List<TBuildingObj>();

	public void AddMoatList(TBuildingObj moat)
	{
		if (moat == null || m_kMoatList.Contains(moat))
			return;

		m_kMoatList.Add(moat);
	}

	public void ClearMoatList()
	{
		m_kMoatList.Clear();
	}

	public void Initialize()
	{
		UpdateMoatDirection();
	}

	/// <summary>
	/// Shapes every moat piece after the pieces beside it; pieces removed from the scene are
	/// dropped first.
	/// </summary>
	public void UpdateMoatDirection()
	{
		m_kMoatList.RemoveAll(moat => moat == null || moat.baseGO == null);

		Dictionary<long, TBuildingObj> byCell = new Dictionary<long, TBuildingObj>();
		foreach (TBuildingObj moat in m_kMoatList)
		{
			byCell[CellKey((int)moat.Pos.x, (int)moat.Pos.z)] = moat;
		}

		foreach (TBuildingObj moat in m_kMoatList)
		{
			int x = (int)moat.Pos.x;
			int z = (int)moat.Pos.z;
			int stepX = Mathf.Max(1, moat.sizeX);
			int stepZ = Mathf.Max(1, moat.sizeY);

			int links = 0;
			if (byCell.ContainsKey(CellKey(x + stepX, z))) links |= LINK_RIGHT;
			if (byCell.ContainsKey(CellKey(x, z + stepZ))) links |= LINK_UP;
			if (byCell.ContainsKey(CellKey(x - stepX, z))) links |= LINK_LEFT;
			if (byCell.ContainsKey(CellKey(x, z - stepZ))) links |= LINK_DOWN;

			string shape;
			float angle;
			GetShape(links, out shape, out angle);
			ShowShape(moat, shape, angle);
		}
	}

	private static long CellKey(int x, int z)
	{
		return ((long)x << 32) | (uint)z;
	}

	/// <summary>
	/// The shape that joins the linked sides, and its turn (degrees about y) from the shape's
	/// own facing: an end opens to +x, a straight run lies along x, a corner joins +x and +z, a
	/// T leaves -z open.
	/// </summary>
	public static void GetShape(int links, out string shape, out float angle)
	{
		int count = 0;
		for (int bit = 0; bit < 4; ++bit)
		{
			if ((links & (1 << bit)) != 0)
				++count;
		}

		angle = 0f;
		switch (count)
		{
		case 0:
			shape = "Single";
			break;
		case 1:
			shape = "End";
			angle = FirstSide(links) * -90f;
			break;
		case 2:
			if (links == (LINK_RIGHT | LINK_LEFT) || links == (LINK_UP | LINK_DOWN))
			{
				shape = "Straight";
				angle = (links == (LINK_RIGHT | LINK_LEFT)) ? 0f : -90f;
			}
			else
			{
				shape = "Corner";
				// The corner's first side, going round from +x, where the next side is linked too.
				int first = 0;
				for (int side = 0; side < 4; ++side)
				{
					if ((links & (1 << side)) != 0 && (links & (1 << ((side + 1) % 4))) != 0)
					{
						first = side;
						break;
					}
				}
				angle = first * -90f;
			}
			break;
		case 3:
			shape = "Tee";
			{
				// The open side turned from -z.
				int open = FirstSide(~links & 0xF);
				angle = ((open + 1) % 4) * -90f;
			}
			break;
		default:
			shape = "Cross";
			break;
		}
	}

	private static int FirstSide(int links)
	{
		for (int side = 0; side < 4; ++side)
		{
			if ((links & (1 << side)) != 0)
				return side;
		}
		return 0;
	}

	private static void ShowShape(TBuildingObj moat, string shape, float angle)
	{
		foreach (string name in SHAPES)
		{
			Transform part = NkUtil.GetChild(moat.baseGO.transform, name);
			if (part == null)
				continue;

			part.gameObject.SetActive(name == shape);
			if (name == shape)
			{
				part.localRotation = Quaternion.Euler(0f, angle, 0f);
			}
		}
	}

	public override void Release()
	{
		m_kMoatList.Clear();
		base.Release();
	}
}
