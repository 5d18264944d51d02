using System.Collections.Generic;

namespace Simulator
{
	/// <summary>
	/// Picks the kind of the next unit a beacon sends out: one of the kinds still in the beacon
	/// reserve, drawn by how many of each are left. The reserve itself is charged when the unit
	/// is handed out (BattlePlayer.DelReservedBeaconUnit).
	/// </summary>
	public class BeaconUnitDeployerSim
	{
		private Dictionary<int, AC.ACInt32> reserve;

		public BeaconUnitDeployerSim(Dictionary<int, AC.ACInt32> reserve)
		{
			this.reserve = reserve;
		}

		/// <summary>The kind to send, or 0 when the reserve is empty.</summary>
		public int GetDeployUnit(WellRandom.Random random)
		{
			var kinds = new List<int>(reserve.Keys);
			kinds.Sort();
			int total = 0;
			for (int i = 0; i < kinds.Count; ++i)
			{
				total += System.Math.Max(0, reserve[kinds[i]].value);
			}
			if (total <= 0)
			{
				return 0;
			}
			int roll = random.Range(1, total);
			for (int i = 0; i < kinds.Count; ++i)
			{
				roll -= System.Math.Max(0, reserve[kinds[i]].value);
				if (roll <= 0)
				{
					return kinds[i];
				}
			}
			return 0;
		}
	}
}
