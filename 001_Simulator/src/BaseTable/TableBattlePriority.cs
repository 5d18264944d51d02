namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// The battle priority rows by attacker kind, one table per battle type (siege, RTS, custom map). Add, Clear and
	/// Release act on the table the last SetInfoType chose; Get names its battle type.
	/// </summary>
	public class TableBattlePriority : NrTSingleton<TableBattlePriority>, ITable
	{
		GameDef.eBattleType infoType = GameDef.eBattleType.SIEGE;

		Dictionary<int, NrBattlePriorityInfo> siege_table = new Dictionary<int, NrBattlePriorityInfo>();
		Dictionary<int, NrBattlePriorityInfo> rts_table = new Dictionary<int, NrBattlePriorityInfo>();
		Dictionary<int, NrBattlePriorityInfo> usemap_table = new Dictionary<int, NrBattlePriorityInfo>();

		private TableBattlePriority()
		{
		}

		/// <summary>
		/// RTS and USEMAP have their own tables; every other type reads the siege table.
		/// </summary>
		public Dictionary<int, NrBattlePriorityInfo> GetTable(GameDef.eBattleType type)
		{
			if (type == GameDef.eBattleType.RTS)
				return rts_table;
			else if (type == GameDef.eBattleType.USEMAP)
				return usemap_table;
			else
				return siege_table;
		}

		public Dictionary<int, NrBattlePriorityInfo> GetTable(Simulator.SimBattleRoom.eType battleType)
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
			NrBattlePriorityInfo info = isr as NrBattlePriorityInfo;
			if (info != null)
				GetTable(infoType)[info.kind] = info;
		}

		/// <summary>
		/// Null for a kind the battle type's table lacks.
		/// </summary>
		public NrBattlePriorityInfo GetPriorityInfo(int kind, GameDef.eBattleType type)
		{
			NrBattlePriorityInfo info;
			if (!GetTable(type).TryGetValue(kind, out info))
				return null;

			return info;
		}

		public NrBattlePriorityInfo GetPriorityInfo(int kind, Simulator.SimBattleRoom.eType battleType)
		{
			return GetPriorityInfo(kind, GameDef.GetBattleType(battleType));
		}

		/// <summary>
		/// How much an attacker of srcKind prefers a target of dstKind; 0 when either has no row.
		/// </summary>
		public int GetPriority(int srcKind, int dstKind, Simulator.SimBattleRoom.eType battleType)
		{
			NrBattlePriorityInfo info = GetPriorityInfo(srcKind, battleType);
			if (info == null)
				return 0;

			return info.GetPriority(dstKind);
		}
	}
}
