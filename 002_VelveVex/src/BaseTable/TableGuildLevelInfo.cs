namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// The total experience a guild needs to reach a level.
	/// Row layout: LEVEL, TOTAL_EXP.
	/// </summary>
	public class NrGuildLevelInfo : ISetRow
	{
		public int	LEVEL;
		public long	TOTAL_EXP;

		public NrGuildLevelInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out LEVEL);
			row.GetColumn(idx++, out TOTAL_EXP);
		}

	}

	/// <summary>
	/// The guild levels by level.
	/// </summary>
	public class TableGuildLevelInfo : NrTSingleton<TableGuildLevelInfo>, ITable
	{
		private Dictionary<int, NrGuildLevelInfo> m_kTable = new Dictionary<int, NrGuildLevelInfo>();

		private TableGuildLevelInfo()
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
			NrGuildLevelInfo info = isr as NrGuildLevelInfo;
			if (info != null)
				m_kTable[info.LEVEL] = info;
		}

		/// <summary>
		/// Null for a guild level with no row.
		/// </summary>
		public NrGuildLevelInfo Get(int LEVEL)
		{
			NrGuildLevelInfo info;
			if (!m_kTable.TryGetValue(LEVEL, out info))
				return null;

			return info;
		}

		/// <summary>
		/// The highest level with a row; 0 when there is none.
		/// </summary>
		public int GetMaxLevel()
		{
			int max = 0;
			foreach (int level in m_kTable.Keys)
			{
				if (level > max)
					max = level;
			}

			return max;
		}
	}
}
