namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// The magic rows by kind, one table per battle type (siege, RTS, custom map). Add, Clear and
	/// Release act on the table the last SetInfoType chose; Get names its battle type.
	/// </summary>
	public class TableMagicInfo : NrTSingleton<TableMagicInfo>, ITable
	{
		GameDef.eBattleType infoType = GameDef.eBattleType.SIEGE;

		Dictionary<int, NrMagicInfo> siege_table = new Dictionary<int, NrMagicInfo>();
		Dictionary<int, NrMagicInfo> rts_table = new Dictionary<int, NrMagicInfo>();
		Dictionary<int, NrMagicInfo> usemap_table = new Dictionary<int, NrMagicInfo>();

		private TableMagicInfo()
		{
		}

		/// <summary>
		/// RTS and USEMAP have their own tables; every other type reads the siege table.
		/// </summary>
		public Dictionary<int, NrMagicInfo> GetTable(GameDef.eBattleType type)
		{
			if (type == GameDef.eBattleType.RTS)
				return rts_table;
			else if (type == GameDef.eBattleType.USEMAP)
				return usemap_table;
			else
				return siege_table;
		}

		public Dictionary<int, NrMagicInfo> GetTable(Simulator.SimBattleRoom.eType battleType)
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
			NrMagicInfo info = isr as NrMagicInfo;
			if (info != null)
				GetTable(infoType)[info.MAGICKIND] = info;
		}

		/// <summary>
		/// Null for a kind the battle type's table lacks.
		/// </summary>
		public NrMagicInfo Get(int kind, GameDef.eBattleType type)
		{
			NrMagicInfo info;
			if (!GetTable(type).TryGetValue(kind, out info))
				return null;

			return info;
		}

		public NrMagicInfo Get(int kind, Simulator.SimBattleRoom.eType battleType)
		{
			return Get(kind, GameDef.GetBattleType(battleType));
		}
	}
}
