namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// The PvP building rows by building kind, one table per battle type (siege, RTS, custom map). Add, Clear and
	/// Release act on the table the last SetInfoType chose; Get names its battle type.
	/// </summary>
	public class TablePvpBuildingInfo : NrTSingleton<TablePvpBuildingInfo>, ITable
	{
		GameDef.eBattleType infoType = GameDef.eBattleType.SIEGE;

		Dictionary<int, NrPvpBuilding> siege_table = new Dictionary<int, NrPvpBuilding>();
		Dictionary<int, NrPvpBuilding> rts_table = new Dictionary<int, NrPvpBuilding>();
		Dictionary<int, NrPvpBuilding> usemap_table = new Dictionary<int, NrPvpBuilding>();

		private TablePvpBuildingInfo()
		{
		}

		/// <summary>
		/// RTS and USEMAP have their own tables; every other type reads the siege table.
		/// </summary>
		public Dictionary<int, NrPvpBuilding> GetTable(GameDef.eBattleType type)
		{
			if (type == GameDef.eBattleType.RTS)
				return rts_table;
			else if (type == GameDef.eBattleType.USEMAP)
				return usemap_table;
			else
				return siege_table;
		}

		public Dictionary<int, NrPvpBuilding> GetTable(Simulator.SimBattleRoom.eType battleType)
		{
			return GetTable(GameDef.GetBattleType(battleType));
		}

		public void SetInfoType(GameDef.eBattleType battleType)
		{
			infoType = battleType;
		}

		public void SetInfoType(Simulator.SimBattleRoom.eType battleType)
		{
			infoType = GameDef.GetBattleType(battleType);
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			GetTable(infoType).Clear();
		}

		public void Release()
		{
			GetTable(infoType).Clear();
		}

		/// <summary>
		/// A later row with the same kind replaces the earlier one.
		/// </summary>
		public void Add(ISetRow isr)
		{
			NrPvpBuilding info = isr as NrPvpBuilding;
			if (info != null)
				GetTable(infoType)[info.buildingkind] = info;
		}

		/// <summary>
		/// Null for a kind the battle type's table lacks.
		/// </summary>
		public NrPvpBuilding Get(int kind, GameDef.eBattleType type)
		{
			NrPvpBuilding info;
			if (!GetTable(type).TryGetValue(kind, out info))
				return null;

			return info;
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
