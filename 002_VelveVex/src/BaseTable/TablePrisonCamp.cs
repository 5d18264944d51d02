namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// How many prisoners the prison camps hold at a total camp level.
	/// Row layout: level, capacity.
	/// </summary>
	public class NrPrisonCamp : ISetRow
	{
		public int	level;
		public int	capacity;

		public NrPrisonCamp()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out level);
			row.GetColumn(idx++, out capacity);
		}

	}

	/// <summary>
	/// The prison capacity by total prison camp level.
	/// </summary>
	public class TablePrisonCamp : NrTSingleton<TablePrisonCamp>, ITable
	{
		private Dictionary<int, NrPrisonCamp> m_kTable = new Dictionary<int, NrPrisonCamp>();

		private TablePrisonCamp()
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
			NrPrisonCamp info = isr as NrPrisonCamp;
			if (info != null)
				m_kTable[info.level] = info;
		}

		/// <summary>
		/// Null for a level with no row.
		/// </summary>
		public NrPrisonCamp Get(int level)
		{
			NrPrisonCamp info;
			if (!m_kTable.TryGetValue(level, out info))
				return null;

			return info;
		}

		/// <summary>
		/// The capacity at that total level; 0 for a level with no row.
		/// </summary>
		public int GetCapacity(int level)
		{
			NrPrisonCamp info = Get(level);
			return info == null ? 0 : info.capacity;
		}
	}
}
