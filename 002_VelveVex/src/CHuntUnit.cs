using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of wild creatures roaming the territory, which the hunter can be sent to hunt. The
/// server names it by its group index; GroupInfo holds the monsters the hunt fights. On the
/// territory scene it is shown as one creature of its kind, placed on a hunt spot of the map
/// and roaming over natural ground (check_cell).
/// </summary>
public class CHuntUnit
{
	private int m_iGroupIDX;
	private int m_iKind;
	private PROTOCOL.COMMON.HUNT_GROUP_INFO m_kGroupInfo;
	private TerritoryAIBehavior m_kAI = null;

	public TUnitObj baseObj = null;

	public CHuntUnit(int idx, int kind, PROTOCOL.COMMON.HUNT_GROUP_INFO info)
	{
		m_iGroupIDX = idx;
		m_iKind = kind;
		m_kGroupInfo = info;
	}

	public int GroupIDX
	{
		get { return m_iGroupIDX; }
	}

	public PROTOCOL.COMMON.HUNT_GROUP_INFO GroupInfo
	{
		get { return m_kGroupInfo; }
	}

	/// <summary>
	/// Shows the creature on a random hunt spot (spot 0 is never used; with no spot it stands at
	/// the map centre) and starts its roaming.
	/// </summary>
	public void CreateObject()
	{
		DeleteObject();

		int x = TerritoryMap.CELL_NUM / 2;
		int y = TerritoryMap.CELL_NUM / 2;
		List<Vector3> huntMap = NrTSingleton<TerritoryMap>.Instance.HuntMap;
		if (huntMap.Count > 1)
		{
			Vector3 spot = huntMap[Random.Range(1, huntMap.Count)];
			x = (int)spot.x;
			y = (int)spot.z;
		}

		baseObj = TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, -1, x, y, m_iKind, 0, 1, true, true, 1) as TUnitObj;
		if (baseObj == null)
			return;

		if (baseObj.baseGO != null)
		{
			HuntUnitController controller = baseObj.baseGO.GetComponent<HuntUnitController>();
			if (controller == null)
			{
				controller = baseObj.baseGO.AddComponent<HuntUnitController>();
			}
			controller.unit = this;
		}

		m_kAI = new TerritoryAIBehavior();
		m_kAI.CreateHuntUnitAI(this);
	}

	public void DeleteObject()
	{
		if (m_kAI != null)
		{
			m_kAI.DeleteAI();
			m_kAI = null;
		}

		if (baseObj != null)
		{
			if (baseObj.baseGO != null)
			{
				HuntUnitController controller = baseObj.baseGO.GetComponent<HuntUnitController>();
				if (controller != null)
				{
					controller.unit = null;
				}
			}
			baseObj.Remove();
			baseObj = null;
		}
	}

	public void Update()
	{
		if (m_kAI != null)
		{
			m_kAI.Update();
		}
	}

	/// <summary>
	/// Whether the cell at world (x, y) is natural ground: on the map, outside the castle and its
	/// walls, with nothing built on it and no water.
	/// </summary>
	public bool check_cell(float x, float y)
	{
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell((int)x, (int)y);
		if (cell == null)
			return false;

		if (cell.Block || cell.IsATB(MapCell.eCELLATB.CELLATB_WATER))
			return false;

		return cell.IsBattleOutside();
	}
}
