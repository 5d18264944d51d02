namespace BaseTable
{
	using System.Collections.Generic;

	/// <summary>
	/// The PvP make-unit rows by unit kind, one table per battle type (siege, RTS, custom map).
	/// </summary>
	public class TablePvPMakeUnitInfo : NrBattleTypeTable<TablePvPMakeUnitInfo, NrPvPMakeUnitInfo>
	{
		private TablePvPMakeUnitInfo()
		{
		}

		protected override int KindOf(NrPvPMakeUnitInfo info)
		{
			return info.unitKind;
		}

		public NrPvPMakeUnitInfo Get(int kind, GameDef.eBattleType type)
		{
			return Find(kind, type);
		}

		public NrPvPMakeUnitInfo Get(int kind, Simulator.SimBattleRoom.eType battleType)
		{
			return Get(kind, GameDef.GetBattleType(battleType));
		}

		public Dictionary<int, NrPvPMakeUnitInfo> GetUnitList(GameDef.eBattleType type)
		{
			return GetTable(type);
		}

		public Dictionary<int, NrPvPMakeUnitInfo> GetUnitList(Simulator.SimBattleRoom.eType battleType)
		{
			return GetTable(battleType);
		}

		/// <summary>
		/// The kind of the order-th unit (from 1, by sortnum) that the building makes for the
		/// nation (a row of nation 0 is every nation's); -1 when there are fewer.
		/// </summary>
		public int GetKind(int order, int nation, int buildingKind, Simulator.SimBattleRoom.eType battleType)
		{
			List<NrPvPMakeUnitInfo> list = new List<NrPvPMakeUnitInfo>();
			foreach (NrPvPMakeUnitInfo info in GetTable(battleType).Values)
			{
				if (info.buildingkind == buildingKind && (info.nation == 0 || info.nation == nation))
					list.Add(info);
			}
			list.Sort((a, b) => a.sortnum.CompareTo(b.sortnum));

			if (order < 1 || order > list.Count)
				return -1;

			return list[order - 1].unitKind;
		}
	}
}
