namespace BaseTable
{
	using System.Collections.Generic;

	/// <summary>
	/// The PvP building rows by building kind, one table per battle type (siege, RTS, custom map).
	/// </summary>
	public class TablePvpBuildingInfo : NrBattleTypeTable<TablePvpBuildingInfo, NrPvpBuilding>
	{
		private TablePvpBuildingInfo()
		{
		}

		protected override int KindOf(NrPvpBuilding info)
		{
			return info.buildingkind;
		}

		public NrPvpBuilding Get(int kind, GameDef.eBattleType type)
		{
			return Find(kind, type);
		}

		public NrPvpBuilding Get(int kind, Simulator.SimBattleRoom.eType battleType)
		{
			return Get(kind, GameDef.GetBattleType(battleType));
		}

		/// <summary>
		/// The table the last SetInfoType chose.
		/// </summary>
		public Dictionary<int, NrPvpBuilding> GetTable()
		{
			return GetTable(infoType);
		}

		public int GetCount(Simulator.SimBattleRoom.eType battleType)
		{
			return GetTable(battleType).Count;
		}

		/// <summary>
		/// The buildings the nation can build (a row of nation 0 is every nation's), by sortnum.
		/// </summary>
		public List<NrPvpBuilding> GetBuildList(int nation, Simulator.SimBattleRoom.eType battleType)
		{
			List<NrPvpBuilding> list = new List<NrPvpBuilding>();
			foreach (NrPvpBuilding info in GetTable(battleType).Values)
			{
				if (info.nation == 0 || info.nation == nation)
					list.Add(info);
			}
			list.Sort((a, b) => a.sortnum.CompareTo(b.sortnum));

			return list;
		}
	}
}
