/*
 * Holds text-filtering rows grouped by kind. NrFilteringInfo reads kind, filtering data and change
 * data from columns 0 to 2. TableFiltering.Add appends each row to the list for its kind and
 * creates that list on first use. GetList(int) returns the stored list itself and GetList()
 * returns the whole dictionary, so callers see any later Add and Clear.
 */
using ValtaNix;
using System.Collections.Generic;

namespace BaseTable
{
	public class NrFilteringInfo : ISetRow
	{
		public int iKind;
		public string strFilteringData;
		public string strChangeData;
		
		public NrFilteringInfo()
		{
		
		}

		public void SetData(NDataReader.Row row)
		{
			int iNumber = 0;
			
			row.GetColumn(iNumber++, out iKind);
			row.GetColumn(iNumber++, out strFilteringData);
			row.GetColumn(iNumber++, out strChangeData);
		}
	}

	public class TableFiltering : NrTSingleton<TableFiltering>, ITable
	{
		public enum eFilteringKind
		{
			FK_BAN = 0,
			FK_SPECIALLETTERS,			
			FK_MAX
		};

		public Dictionary<int, List<NrFilteringInfo>> m_FilteringList;

		TableFiltering()
		{
			m_FilteringList = new Dictionary<int, List<NrFilteringInfo>>();
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			m_FilteringList.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrFilteringInfo Info = isr as NrFilteringInfo;

			if (null != Info)
			{
				Add(Info);
			}
			else
			{
				MPLOG.LogError("NrFilteringInfo error!");

				return;
			}
		}

		public void Add(NrFilteringInfo info)
		{			
			if (m_FilteringList.ContainsKey(info.iKind) == true)
			{				
				m_FilteringList[info.iKind].Add(info);
			}
			else
			{
				List<NrFilteringInfo> list = new List<NrFilteringInfo>();
				list.Add(info);
				m_FilteringList.Add(info.iKind, list);
			}
		}

		public List<NrFilteringInfo> GetList(int iKind)
		{
			// A kind with no rows throws KeyNotFoundException; no null or empty list is returned.
			return m_FilteringList[iKind];
		}

		public Dictionary<int, List<NrFilteringInfo>> GetList()
		{
			return m_FilteringList;
		}
	}
}
