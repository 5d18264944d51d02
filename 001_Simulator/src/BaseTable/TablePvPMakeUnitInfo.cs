namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// The PvP make-unit rows by unit kind, one table per battle type (siege, RTS, custom map). Add, Clear and
	/// Release act on the table the last SetInfoType chose; Get names its battle type.
	/// </summary>
	public class TablePvPMakeUnitInfo : NrTSingleton<TablePvPMakeUnitInfo>, ITable
	{
		GameDef.eBattleType infoType = GameDef.eBattleType.SIEGE;

		Dictionary<int, NrPvPMakeUnitInfo> siege_table = new Dictionary<int, NrPvPMakeUnitInfo>();
		Dictionary<int, NrPvPMakeUnitInfo> rts_table = new Dictionary<int, NrPvPMakeUnitInfo>();
		Dictionary<int, NrPvPMakeUnitInfo> usemap_table = new Dictionary<int, NrPvPMakeUnitInfo>();

		private TablePvPMakeUnitInfo()
		{
		}

		/// <summary>
		/// RTS and USEMAP have their own tables; every other type reads the siege table.
		/// </summary>
		public Dictionary<int, NrPvPMakeUnitInfo> GetTable(GameDef.eBattleType type)
		{
			if (type == GameDef.eBattleType.RTS)
				return rts_table;
			else if (type == GameDef.eBattleType.USEMAP)
				return usemap_table;
			else
				return siege_table;
		}

		public Dictionary<int, NrPvPMakeUnitInfo> GetTable(Simulator.SimBattleRoom.eType battleType)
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
			NrPvPMakeUnitInfo info = isr as NrPvPMakeUnitInfo;
			if (info != null)
				GetTable(infoType)[info.unitKind] = info;
		}

		/// <summary>
		/// Null for a kind the battle type's table lacks.
		/// </summary>
		public NrPvPMakeUnitInfo Get(int kind, GameDef.eBattleType type)
		{
			NrPvPMakeUnitInfo info;
			if (!GetTable(type).TryGetValue(kind, out info))
				return null;

			return info;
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
