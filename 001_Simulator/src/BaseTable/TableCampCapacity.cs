namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// What a camp (or beacon) building holds at one level. Row layout: kind, level, capacity,
	/// defense number, recharge time (seconds), drop limit.
	/// </summary>
	public class NrTableCampCapacityInfo : ISetRow
	{
		public int		kind			= 0;
		public int		level			= 0;
		public int		capacity		= 0;
		public int		defense_num		= 0;
		public float	recharge_time	= 0f;
		public int		drop_limit		= 0;

		public NrTableCampCapacityInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out kind);
			row.GetColumn(idx++, out level);
			row.GetColumn(idx++, out capacity);
			row.GetColumn(idx++, out defense_num);
			row.GetColumn(idx++, out recharge_time);
			row.GetColumn(idx++, out drop_limit);
		}
	}

	/// <summary>
	/// Camp capacities by kind and level. The Get* values are 0 for a kind and level with no row.
	/// </summary>
	public class TableCampCapacity : NrTSingleton<TableCampCapacity>, ITable
	{
		private Dictionary<long, NrTableCampCapacityInfo> m_kTable = new Dictionary<long, NrTableCampCapacityInfo>();

		private TableCampCapacity()
		{
		}

		private static long Key(int kind, int level)
		{
			return ((long)kind << 32) | (uint)level;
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
			NrTableCampCapacityInfo info = isr as NrTableCampCapacityInfo;
			if (info != null)
				m_kTable[Key(info.kind, info.level)] = info;
		}

		/// <summary>
		/// Null for a kind and level with no row.
		/// </summary>
		public NrTableCampCapacityInfo Get(int kind, int level)
		{
			NrTableCampCapacityInfo info;
			if (!m_kTable.TryGetValue(Key(kind, level), out info))
				return null;

			return info;
		}

		public int GetCapacity(int kind, int level)
		{
			NrTableCampCapacityInfo info = Get(kind, level);
			return info == null ? 0 : info.capacity;
		}

		public int GetDefenseNum(int kind, int level)
		{
			NrTableCampCapacityInfo info = Get(kind, level);
			return info == null ? 0 : info.defense_num;
		}

		public float GetRechargeTime(int kind, int level)
		{
			NrTableCampCapacityInfo info = Get(kind, level);
			return info == null ? 0f : info.recharge_time;
		}

		public int GetDropLimit(int kind, int level)
		{
			NrTableCampCapacityInfo info = Get(kind, level);
			return info == null ? 0 : info.drop_limit;
		}
	}
}
