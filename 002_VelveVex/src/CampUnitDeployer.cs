using System.Collections.Generic;

/// <summary>
/// Tells which unit goes next into a camp when the territory's defenders are laid out, after the
/// player's camp plan: first the general posted to the camp, then, of the kinds the camp's plan
/// names, the one furthest behind its share (deployed count over rate). A camp without a plan
/// takes the kind most units are left of that no other camp's plan or posting claims; a camp
/// whose planned kinds have run out takes nothing more (-1). The units left (kind to count) are
/// the caller's and it counts them down as it places them; the deployer counts what it handed
/// each camp.
/// </summary>
public class CampUnitDeployer
{
	private Dictionary<int, int> m_kUnits;
	private Dictionary<long, CampUnitDeplyer_CampInfo> m_kCamps = new Dictionary<long, CampUnitDeplyer_CampInfo>();
	private Dictionary<long, List<CampUnitData>> m_kPlans;
	private Dictionary<long, CampGeneralData> m_kGenerals;
	private Dictionary<long, Dictionary<int, int>> m_kDeployed = new Dictionary<long, Dictionary<int, int>>();
	private HashSet<int> m_kClaimed = new HashSet<int>();
	private HashSet<int> m_kGeneralsPlaced = new HashSet<int>();

	public CampUnitDeployer(Dictionary<int, int> units, List<CampUnitDeplyer_CampInfo> camps, Dictionary<long, List<CampUnitData>> plans, Dictionary<long, CampGeneralData> generals)
	{
		m_kUnits = units;
		m_kPlans = plans ?? new Dictionary<long, List<CampUnitData>>();
		m_kGenerals = generals ?? new Dictionary<long, CampGeneralData>();
		foreach (CampUnitDeplyer_CampInfo camp in camps)
		{
			m_kCamps[camp.idx] = camp;
		}

		// Kinds a camp of this layout plans for or has posted are kept for it.
		foreach (KeyValuePair<long, List<CampUnitData>> plan in m_kPlans)
		{
			if (!m_kCamps.ContainsKey(plan.Key))
				continue;
			foreach (CampUnitData data in plan.Value)
			{
				if (data.rate > 0)
					m_kClaimed.Add(data.kind);
			}
		}
		foreach (KeyValuePair<long, CampGeneralData> general in m_kGenerals)
		{
			if (m_kCamps.ContainsKey(general.Key))
				m_kClaimed.Add(general.Value.generalkind);
		}
	}

	public int GetDeployUnit(long campIDX)
	{
		if (!m_kCamps.ContainsKey(campIDX))
			return -1;

		CampGeneralData general;
		if (m_kGenerals.TryGetValue(campIDX, out general) && !m_kGeneralsPlaced.Contains(general.generalkind) && IsLeft(general.generalkind))
		{
			m_kGeneralsPlaced.Add(general.generalkind);
			return Deploy(campIDX, general.generalkind);
		}

		List<CampUnitData> plan;
		if (m_kPlans.TryGetValue(campIDX, out plan) && HasRate(plan))
		{
			int best = -1;
			float bestLag = float.MaxValue;
			int bestRate = 0;
			foreach (CampUnitData data in plan)
			{
				if (data.rate <= 0 || !IsLeft(data.kind))
					continue;
				float lag = GetDeployed(campIDX, data.kind) / (float)data.rate;
				if (lag < bestLag || (lag == bestLag && data.rate > bestRate))
				{
					best = data.kind;
					bestLag = lag;
					bestRate = data.rate;
				}
			}
			return (best == -1) ? -1 : Deploy(campIDX, best);
		}

		int kind = -1;
		int most = 0;
		foreach (KeyValuePair<int, int> unit in m_kUnits)
		{
			if (unit.Value <= 0 || m_kClaimed.Contains(unit.Key))
				continue;
			if (unit.Value > most)
			{
				kind = unit.Key;
				most = unit.Value;
			}
		}
		return (kind == -1) ? -1 : Deploy(campIDX, kind);
	}

	private static bool HasRate(List<CampUnitData> plan)
	{
		foreach (CampUnitData data in plan)
		{
			if (data.rate > 0)
				return true;
		}
		return false;
	}

	private bool IsLeft(int kind)
	{
		int count;
		return m_kUnits.TryGetValue(kind, out count) && count > 0;
	}

	private int GetDeployed(long campIDX, int kind)
	{
		Dictionary<int, int> deployed;
		int count;
		if (m_kDeployed.TryGetValue(campIDX, out deployed) && deployed.TryGetValue(kind, out count))
			return count;
		return 0;
	}

	private int Deploy(long campIDX, int kind)
	{
		Dictionary<int, int> deployed;
		if (!m_kDeployed.TryGetValue(campIDX, out deployed))
		{
			deployed = new Dictionary<int, int>();
			m_kDeployed.Add(campIDX, deployed);
		}
		deployed[kind] = GetDeployed(campIDX, kind) + 1;
		return kind;
	}
}
