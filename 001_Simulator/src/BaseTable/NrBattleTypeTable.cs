namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// Rows by kind, one table per battle type (siege, RTS, custom map). Add, Clear and Release act
	/// on the table the last SetInfoType chose; the lookups name their battle type. A later row
	/// with the same kind replaces the earlier one.
	/// </summary>
	public abstract class NrBattleTypeTable<TTable, TRow> : NrTSingleton<TTable>, ITable
		where TTable : class
		where TRow : class
	{
		protected GameDef.eBattleType infoType = GameDef.eBattleType.SIEGE;

		Dictionary<int, TRow> siege_table = new Dictionary<int, TRow>();
		Dictionary<int, TRow> rts_table = new Dictionary<int, TRow>();
		Dictionary<int, TRow> usemap_table = new Dictionary<int, TRow>();

		protected abstract int KindOf(TRow row);

		/// <summary>
		/// RTS and USEMAP have their own tables; every other type reads the siege table.
		/// </summary>
		public Dictionary<int, TRow> GetTable(GameDef.eBattleType type)
		{
			if (type == GameDef.eBattleType.RTS)
				return rts_table;
			else if (type == GameDef.eBattleType.USEMAP)
				return usemap_table;
			else
				return siege_table;
		}

		public Dictionary<int, TRow> GetTable(Simulator.SimBattleRoom.eType battleType)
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

		public void Add(ISetRow isr)
		{
			TRow info = isr as TRow;
			if (info != null)
				GetTable(infoType)[KindOf(info)] = info;
		}

		/// <summary>
		/// Null for a kind the battle type's table lacks.
		/// </summary>
		protected TRow Find(int kind, GameDef.eBattleType type)
		{
			TRow info;
			if (!GetTable(type).TryGetValue(kind, out info))
				return null;

			return info;
		}
	}
}
