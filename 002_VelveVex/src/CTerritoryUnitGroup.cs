using System.Collections.Generic;

/// <summary>
/// All the player's units of one kind: their level and experience (a general's), the time its
/// treatment ends (0 when it is not being treated), and the units themselves, each placed in a
/// camp and shown on the territory scene by CreateUnitObject.
/// </summary>
public class CTerritoryUnitGroup
{
	public int kind;
	public int level;
	public int exp;

	private long m_lTreatmentCompleteSec = 0;
	private List<CTerritoryUnit> m_kUnits = new List<CTerritoryUnit>();

	public CTerritoryUnitGroup(int kind, int level, int exp)
	{
		this.kind = kind;
		this.level = level;
		this.exp = exp;
	}

	public int Count
	{
		get { return m_kUnits.Count; }
	}

	public void Add(CTerritoryUnit unit)
	{
		if (unit == null)
			return;

		m_kUnits.Add(unit);
	}

	/// <summary>
	/// Drops every unit; their scene objects go with them and they leave their camps.
	/// </summary>
	public void Clear()
	{
		foreach (CTerritoryUnit unit in m_kUnits)
		{
			unit.Destroy();
			CTerritoryBuilding camp = unit.GetCamp();
			if (camp != null && camp.GetCampData() != null)
			{
				camp.GetCampData().Remove(unit);
			}
			unit.ResetCamp();
		}
		m_kUnits.Clear();
	}

	public void Destory()
	{
		foreach (CTerritoryUnit unit in m_kUnits)
		{
			unit.Destroy();
			unit.ResetCamp();
		}
		m_kUnits.Clear();
	}

	public List<CTerritoryUnit> GetUnitList()
	{
		return m_kUnits;
	}

	public void SetLevel(int level)
	{
		this.level = level;
	}

	public void SetExp(int exp)
	{
		this.exp = exp;
	}

	public void SetTreatmentCompleteSec(long sec)
	{
		m_lTreatmentCompleteSec = sec;
	}

	public long GetTreatmentCompleteSec()
	{
		return m_lTreatmentCompleteSec;
	}

	public void ResetCamp()
	{
		foreach (CTerritoryUnit unit in m_kUnits)
		{
			unit.ResetCamp();
		}
	}

	/// <summary>
	/// Removes the units' scene objects; the units stay counted.
	/// </summary>
	public void ResetBaseObj()
	{
		foreach (CTerritoryUnit unit in m_kUnits)
		{
			unit.Destroy();
		}
	}

	/// <summary>
	/// Places the first unit of the group that has no camp yet in this camp and shows it there.
	/// False when every unit is placed already.
	/// </summary>
	public bool CreateUnitObject(CTerritoryBuilding camp)
	{
		foreach (CTerritoryUnit unit in m_kUnits)
		{
			if (unit.GetCamp() != null)
				continue;

			CreateUnitObject(unit, camp);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Places the unit in the camp and creates its scene object on a spot of the camp.
	/// </summary>
	public static void CreateUnitObject(CTerritoryUnit unit, CTerritoryBuilding camp)
	{
		camp.SetCampUnit(unit, false, false);

		float x = camp.cell.X;
		float y = camp.cell.Y;
		camp.GetCampUnitPos(out x, out y, unit);

		TBaseObj obj = TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, -1, (int)x, (int)y, unit.Kind, 0, 1, true, true, 1);
		unit.Create(obj);
	}

	/// <summary>
	/// The camp a new unit of this kind goes to: the first camp whose plan holds the kind and that
	/// has room for it, else the camp with the most room. When no camp has room, the first planned
	/// camp (else the first camp) is given and cap_full is set: the unit walks there and vanishes.
	/// </summary>
	public static CTerritoryBuilding GetCamp(List<CTerritoryBuilding> buildings, Dictionary<long, List<CampUnitData>> plans, int kind, ref bool cap_full)
	{
		cap_full = false;
		if (buildings == null || buildings.Count <= 0)
			return null;

		int space = 1;
		BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.Origin);
		if (info != null)
		{
			space = info.Space;
		}

		CTerritoryBuilding planned = null;
		CTerritoryBuilding roomiest = null;
		int roomiestCapacity = 0;
		foreach (CTerritoryBuilding building in buildings)
		{
			CTerritoryCampData data = building.GetCampData();
			int remained = (data != null) ? data.GetRemainedCapacity() : 0;

			if (IsPlanned(plans, building.IDX, kind))
			{
				if (remained >= space)
					return building;

				if (planned == null)
					planned = building;
			}

			if (remained >= space && remained > roomiestCapacity)
			{
				roomiest = building;
				roomiestCapacity = remained;
			}
		}

		if (roomiest != null)
			return roomiest;

		cap_full = true;
		return (planned != null) ? planned : buildings[0];
	}

	private static bool IsPlanned(Dictionary<long, List<CampUnitData>> plans, long campid, int kind)
	{
		if (plans == null)
			return false;

		List<CampUnitData> plan;
		if (!plans.TryGetValue(campid, out plan) || plan == null)
			return false;

		foreach (CampUnitData data in plan)
		{
			if (data.kind == kind && data.rate > 0)
				return true;
		}
		return false;
	}
}
