namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// The battle cheats a battle type on a map allows. Row layout: type ("NORMAL", "QUEST",
	/// "USEMAP"), map unique name, then how often each cheat kind may be used (cheat kind 0, 1,
	/// ...) until the row ends.
	/// </summary>
	public class NrCheatSet : ISetRow
	{
		public class CheatSetOption
		{
			public int CHEAT_REPEAT;
		}

		public string			TYPE		= string.Empty;
		public string			MAP_UNIQUE	= string.Empty;
		public CheatSetOption[]	CHEAT_SET	= new CheatSetOption[0];

		public NrCheatSet()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out TYPE);
			row.GetColumn(idx++, out MAP_UNIQUE);

			List<CheatSetOption> options = new List<CheatSetOption>();
			while (idx < row.ColumnCount)
			{
				CheatSetOption option = new CheatSetOption();
				row.GetColumn(idx++, out option.CHEAT_REPEAT);
				options.Add(option);
			}
			CHEAT_SET = options.ToArray();
		}
	}

	/// <summary>
	/// The cheat sets by battle type and map; a later row for the same pair replaces the earlier
	/// one.
	/// </summary>
	public class TableCheatSet : NrTSingleton<TableCheatSet>, ITable
	{
		private Dictionary<string, NrCheatSet> m_kTable = new Dictionary<string, NrCheatSet>();

		private TableCheatSet()
		{
		}

		private static string Key(string type, string mapUnique)
		{
			return type + "\t" + mapUnique;
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			m_kTable.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrCheatSet info = isr as NrCheatSet;
			if (info != null)
				m_kTable[Key(info.TYPE, info.MAP_UNIQUE)] = info;
		}

		/// <summary>
		/// Null when the battle type has no set for the map.
		/// </summary>
		public NrCheatSet Get(string type, string mapUnique)
		{
			NrCheatSet info;
			if (!m_kTable.TryGetValue(Key(type, mapUnique), out info))
				return null;

			return info;
		}
	}
}
