using System.Collections.Generic;

namespace Simulator
{
	/// <summary>
	/// Picks the kind of the next soldier a defence camp sends out, from the defence's reserve.
	/// A camp's own plan (its general first, then its unit kinds by their rates) is followed
	/// while the reserve has them; otherwise any kind left in the reserve goes, the smallest
	/// kind first. Each pick takes one unit from the reserve.
	/// </summary>
	public class CampUnitDeployerSim
	{
		private Dictionary<int, AC.ACInt32> reserve;
		private Dictionary<short, CampUnitDeplyer_CampInfoSim> camps = new Dictionary<short, CampUnitDeplyer_CampInfoSim>();
		private Dictionary<long, List<CampUnitData>> unitPlans;
		private Dictionary<long, CampGeneralData> generalPlans;
		private HashSet<long> generalSent = new HashSet<long>();
		private WellRandom.Random random;

		public CampUnitDeployerSim(Dictionary<int, AC.ACInt32> reserve, List<CampUnitDeplyer_CampInfoSim> campinfo,
			Dictionary<long, List<CampUnitData>> unitPlans, Dictionary<long, CampGeneralData> generalPlans, WellRandom.Random random)
		{
			this.reserve = reserve;
			this.unitPlans = unitPlans ?? new Dictionary<long, List<CampUnitData>>();
			this.generalPlans = generalPlans ?? new Dictionary<long, CampGeneralData>();
			this.random = random;
			for (int i = 0; i < campinfo.Count; ++i)
			{
				camps[campinfo[i].campid] = campinfo[i];
			}
		}

		/// <summary>The kind to send from the camp, or 0 when the reserve is empty.</summary>
		public int GetDeployUnit(long campid)
		{
			CampUnitDeplyer_CampInfoSim camp;
			if (camps.TryGetValue((short)campid, out camp))
			{
				CampGeneralData general;
				if (!generalSent.Contains(camp.buildingIdx) && generalPlans.TryGetValue(camp.buildingIdx, out general) && Take(general.generalkind))
				{
					generalSent.Add(camp.buildingIdx);
					return general.generalkind;
				}

				List<CampUnitData> plan;
				if (unitPlans.TryGetValue(camp.buildingIdx, out plan))
				{
					int kind = PickByRate(plan);
					if (kind > 0 && Take(kind))
					{
						return kind;
					}
				}
			}

			var kinds = new List<int>(reserve.Keys);
			kinds.Sort();
			for (int i = 0; i < kinds.Count; ++i)
			{
				if (Take(kinds[i]))
				{
					return kinds[i];
				}
			}
			return 0;
		}

		/// <summary>A kind of the plan still in the reserve, drawn by the plan's rates.</summary>
		private int PickByRate(List<CampUnitData> plan)
		{
			int total = 0;
			for (int i = 0; i < plan.Count; ++i)
			{
				if (Count(plan[i].kind) > 0)
				{
					total += plan[i].rate;
				}
			}
			if (total <= 0)
			{
				return 0;
			}
			int roll = random.Range(1, total);
			for (int i = 0; i < plan.Count; ++i)
			{
				if (Count(plan[i].kind) <= 0)
				{
					continue;
				}
				roll -= plan[i].rate;
				if (roll <= 0)
				{
					return plan[i].kind;
				}
			}
			return 0;
		}

		private int Count(int kind)
		{
			AC.ACInt32 n;
			return reserve.TryGetValue(kind, out n) ? n.value : 0;
		}

		private bool Take(int kind)
		{
			AC.ACInt32 n;
			if (!reserve.TryGetValue(kind, out n) || n.value <= 0)
			{
				return false;
			}
			n.Add(-1);
			reserve[kind] = n;
			return true;
		}
	}
}
