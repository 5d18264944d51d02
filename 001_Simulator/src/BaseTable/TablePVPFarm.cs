namespace BaseTable
{
	using ValtaNix;

	/// <summary>
	/// The farm settings of a PvP battle. Row layout (the order PVPFarmLoader reads too): palace
	/// capacity, farm capacity, max capacity, gold per harvest, harvest time, general capacity.
	/// </summary>
	public class NrTablePVPFarm : ISetRow
	{
		public int		Palace_Capacity		= 0;
		public int		Farm_Capacity		= 0;
		public int		MaxCapacity			= 0;
		public int		Get_Gold			= 0;
		public float	Get_Goldtime		= 0f;
		public int		Capacity_General	= 0;

		public NrTablePVPFarm()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out Palace_Capacity);
			row.GetColumn(idx++, out Farm_Capacity);
			row.GetColumn(idx++, out MaxCapacity);
			row.GetColumn(idx++, out Get_Gold);
			row.GetColumn(idx++, out Get_Goldtime);
			row.GetColumn(idx++, out Capacity_General);
		}
	}

	/// <summary>
	/// Holds the one farm row; a later row replaces it.
	/// </summary>
	public class TablePVPFarm : NrTSingleton<TablePVPFarm>, ITable
	{
		private NrTablePVPFarm m_kFarm;

		private TablePVPFarm()
		{
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			m_kFarm = null;
		}

		public void Add(ISetRow isr)
		{
			NrTablePVPFarm info = isr as NrTablePVPFarm;
			if (info != null)
				m_kFarm = info;
		}

		/// <summary>
		/// Null until a row is loaded.
		/// </summary>
		public NrTablePVPFarm Get()
		{
			return m_kFarm;
		}
	}
}
