/*
 * Holds the PvP contents menu entries read from table rows, ordered by their sort value. Each row
 * fills an NrPvpContentsInfo in column order, and TablePvpContents stores it under m_iSort.
 * GetInfoList therefore hands back the entries in ascending sort order.
 */
using System.Collections.Generic;

namespace BaseTable
{
	public partial class NrPvpContentsInfo : ValtaNix.ISetRow
	{
		public int m_iKind;
		public string m_strName;
		public string m_strImageName;
		public int m_iSort;
		public int m_iMode;
		public string m_strTitleType;
		public string m_strTitleIdx;
		public string m_strExplainType;
		public string m_strExplainIdx;

		public void SetData(ValtaNix.NDataReader.Row row) 
		{
			int iCol = 0;
			row.GetColumn(iCol++, out m_iKind);
			row.GetColumn(iCol++, out m_strName);
			row.GetColumn(iCol++, out m_strImageName);
			row.GetColumn(iCol++, out m_iSort);
			row.GetColumn(iCol++, out m_iMode);
			row.GetColumn(iCol++, out m_strTitleType);
			row.GetColumn(iCol++, out m_strTitleIdx);
			row.GetColumn(iCol++, out m_strExplainType);
			row.GetColumn(iCol++, out m_strExplainIdx);
		}

		public enum eContentsKind
		{
			CK_GUILD_BATTLE = 1,
			CK_SIEGE_GUILD_BATTLE = 2,	
			CK_MAX,
			// The contents menu names the same kinds in its own spelling.
			GUILD_BATTLE = CK_GUILD_BATTLE,
			GUILD_BATTLE2 = CK_SIEGE_GUILD_BATTLE,
		}

		public enum eContentsType
		{
			CT_SIEGE = 1,
			CT_RTS = 2,
			CT_MAX,
		}
	}

	public class TablePvpContents : NrTSingleton<TablePvpContents>, ValtaNix.ITable
	{
		/// <summary>
		/// Keyed by m_iSort, not m_iKind. It is a SortedDictionary, so enumeration runs from the
		/// smallest sort value up.
		/// </summary>
		public SortedDictionary<int, BaseTable.NrPvpContentsInfo> m_PVPContentsList = new SortedDictionary<int, BaseTable.NrPvpContentsInfo>();

		TablePvpContents() { }

		public bool Initialize() 
		{
			return true;
		}

		public void Clear()
		{
			m_PVPContentsList.Clear();
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			// Rows of any other type are logged and not stored.
			NrPvpContentsInfo info = isr as NrPvpContentsInfo;
			if (info != null)
			{
				Add(info);
			}
			else
			{
				MPLOG.LogError("NrFilteringInfo error!");
			}
		}

		public void Add(NrPvpContentsInfo info)
		{
			// The first row with a given sort value wins; a later row with the same value is
			// dropped without a log.
			if (!m_PVPContentsList.ContainsKey(info.m_iSort))
			{
				m_PVPContentsList.Add(info.m_iSort, info);
			}
		}

		public SortedDictionary<int, BaseTable.NrPvpContentsInfo> GetInfoList()
		{
			// This is the live collection, so changes made by a caller show up in the table.
			return m_PVPContentsList;
		}
	}
}
