namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// How many copies of an object the pool makes ahead.
	/// Row layout: strName, iCapacity.
	/// </summary>
	public class NrTableObjectPoolCapacityInfo : ISetRow
	{
		public string	strName = string.Empty;
		public int	iCapacity;

		public NrTableObjectPoolCapacityInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out strName);
			row.GetColumn(idx++, out iCapacity);
		}

	}

	/// <summary>
	/// The object pool capacities, in file order.
	/// </summary>
	public class TableObjectPoolCapacity : NrTSingleton<TableObjectPoolCapacity>, ITable
	{
		private List<NrTableObjectPoolCapacityInfo> m_kList = new List<NrTableObjectPoolCapacityInfo>();

		private TableObjectPoolCapacity()
		{
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			m_kList.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrTableObjectPoolCapacityInfo info = isr as NrTableObjectPoolCapacityInfo;
			if (info != null)
				m_kList.Add(info);
		}

		public List<NrTableObjectPoolCapacityInfo> GetList()
		{
			return m_kList;
		}
	}
}
