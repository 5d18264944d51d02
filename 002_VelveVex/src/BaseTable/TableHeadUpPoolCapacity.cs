namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// How many copies of a head-up prefab (under the head-up folder) the pool makes ahead.
	/// Row layout: strName, iCapacity.
	/// </summary>
	public class NrTableHeadUpPoolCapacityInfo : ISetRow
	{
		public string	strName = string.Empty;
		public int	iCapacity;

		public NrTableHeadUpPoolCapacityInfo()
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
	/// The head-up pool capacities, in file order.
	/// </summary>
	public class TableHeadUpPoolCapacity : NrTSingleton<TableHeadUpPoolCapacity>, ITable
	{
		private List<NrTableHeadUpPoolCapacityInfo> m_kList = new List<NrTableHeadUpPoolCapacityInfo>();

		private TableHeadUpPoolCapacity()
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
			NrTableHeadUpPoolCapacityInfo info = isr as NrTableHeadUpPoolCapacityInfo;
			if (info != null)
				m_kList.Add(info);
		}

		public List<NrTableHeadUpPoolCapacityInfo> GetList()
		{
			return m_kList;
		}
	}
}
