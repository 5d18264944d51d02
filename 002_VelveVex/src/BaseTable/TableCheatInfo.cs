namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// A battle cheat (bonus) a player can buy.
	/// Row layout: kind.
	/// </summary>
	public class NrCheatInfo : ISetRow
	{
		public int	kind;

		public NrCheatInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out kind);
		}

	}

	/// <summary>
	/// The battle cheats by kind.
	/// </summary>
	public class TableCheatInfo : NrTSingleton<TableCheatInfo>, ITable
	{
		private Dictionary<int, NrCheatInfo> m_kTable = new Dictionary<int, NrCheatInfo>();

		private TableCheatInfo()
		{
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
			NrCheatInfo info = isr as NrCheatInfo;
			if (info != null)
				m_kTable[info.kind] = info;
		}

		/// <summary>
		/// Null for a cheat kind with no row.
		/// </summary>
		public NrCheatInfo Get(int kind)
		{
			NrCheatInfo info;
			if (!m_kTable.TryGetValue(kind, out info))
				return null;

			return info;
		}

	}
}
