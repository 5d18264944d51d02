using System.Collections.Generic;
using Simulator;

/// <summary>
/// A side of a battle: the units of the battle in progress that fight on it, and the units held
/// in reserve for it. ePlayer tells which player a side is: the first player's buildings show
/// their health in green, the other's in red.
/// </summary>
public class BattleAlly
{
	public enum ePlayer
	{
		Player1,
		Player2
	}

	private BattleRoom.eAlly m_eAlly;
	private Dictionary<int, ReserveUnitInfo> m_kReserve = new Dictionary<int, ReserveUnitInfo>();
	private Dictionary<int, int> m_kReserveFull = new Dictionary<int, int>();

	public BattleAlly(BattleRoom.eAlly eAlly)
	{
		m_eAlly = eAlly;
	}

	/// <summary>
	/// A new list of this side's living units each call, so a caller may add to it.
	/// </summary>
	public List<BattleUnit> GetList()
	{
		List<BattleUnit> list = new List<BattleUnit>();
		if (SimBattleStage.battleRoom == null)
		{
			return list;
		}
		List<BattleUnit> all = SimBattleStage.battleRoom.GetAllUnitList();
		for (int i = 0; i < all.Count; i++)
		{
			if (all[i].Dead == false && all[i].Ally == m_eAlly)
			{
				list.Add(all[i]);
			}
		}
		return list;
	}

	public Dictionary<int, ReserveUnitInfo> Reserve
	{
		get { return m_kReserve; }
	}

	/// <summary>
	/// Reserving a kind again adds to its count.
	/// </summary>
	public void AddReserve(ReserveUnitInfo info)
	{
		ReserveUnitInfo cur;
		if (m_kReserve.TryGetValue(info.kind, out cur))
		{
			cur.count += info.count;
			m_kReserveFull[info.kind] += info.count;
			return;
		}
		ReserveUnitInfo copy = new ReserveUnitInfo(info.kind, info.level, info.count, info.ReserveUnitType);
		copy.SetSupportUnitType(info.GetSupportUnitType());
		m_kReserve.Add(info.kind, copy);
		m_kReserveFull.Add(info.kind, info.count);
	}

	/// <summary>
	/// Every reserved kind goes back to the count it was reserved with.
	/// </summary>
	public void Refill()
	{
		foreach (KeyValuePair<int, int> pair in m_kReserveFull)
		{
			m_kReserve[pair.Key].count = pair.Value;
		}
	}

	public void Clear()
	{
		m_kReserve.Clear();
		m_kReserveFull.Clear();
	}
}
