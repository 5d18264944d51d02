/*
 * Maps UI names to a type number; rows are added one by one through Add and looked up by name with
 * Get.
 */
using System.Collections.Generic;

namespace BaseTable
{
	public class NrUIInfo : ValtaNix.ISetRow
	{
		public string strName;
		public int iType;

		public void SetData(ValtaNix.NDataReader.Row row) 
		{
			int iCol = 0;

			row.GetColumn(iCol++, out strName);
			row.GetColumn(iCol++, out iType);
		}
	}

	public class TableUIInfo : NrTSingleton<TableUIInfo>, ValtaNix.ITable
	{
		public Dictionary<string, BaseTable.NrUIInfo> m_UIInfoList = new Dictionary<string, BaseTable.NrUIInfo>();

		TableUIInfo() { }

		public bool Initialize() 
		{
			return true;
		}

		public void Clear()
		{
			m_UIInfoList.Clear();
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrUIInfo info = isr as NrUIInfo;
			if (info != null)
			{
				Add(info.strName, info);
			}
			else
			{
				MPLOG.LogError("NrUIInfo cast error!");
			}
		}

		public void Add(string strName, NrUIInfo info)
		{
			// Dictionary.Add throws ArgumentException if the name is already present, so two rows
			// with one name stop the load at the second.
			m_UIInfoList.Add(strName, info);
		}

		public NrUIInfo Get(string strName)
		{
			// Unknown names give null.
			if (m_UIInfoList.ContainsKey(strName) == false) return null;

			return m_UIInfoList[strName];
		}
	}
}
