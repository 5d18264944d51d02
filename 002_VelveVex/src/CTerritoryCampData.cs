using System.Collections.Generic;

/// <summary>
/// The units placed in one camp of the territory (a camp building, or the beacon card camp) and
/// the room the camp has: each unit takes its kind's Space out of the camp's capacity.
/// </summary>
public class CTerritoryCampData
{
	private int m_iCapacity;

	public List<CTerritoryUnit> units = new List<CTerritoryUnit>();

	public CTerritoryCampData(int capacity)
	{
		m_iCapacity = capacity;
	}

	public void Add(CTerritoryUnit unit)
	{
		units.Add(unit);
	}

	public void Remove(CTerritoryUnit unit)
	{
		units.Remove(unit);
	}

	public void Clear()
	{
		units.Clear();
	}

	/// <summary>
	/// The capacity not yet taken by the placed units (a unit whose kind is not in the table takes 1).
	/// </summary>
	public int GetRemainedCapacity()
	{
		int used = 0;
		foreach (CTerritoryUnit unit in units)
		{
			int space = 1;
			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit.Kind, BaseTable.NrUnitInfoType.Origin);
			if (info != null)
			{
				space = info.Space;
			}
			used += space;
		}
		return m_iCapacity - used;
	}
}
