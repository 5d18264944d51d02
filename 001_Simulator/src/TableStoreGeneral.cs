/*
 * Maps a general's kind to its store entry: the exploit and cash it costs and the bonus exploit it
 * grants. Rows arrive through the public Add and are served by kind through Get.
 */
using System.Collections.Generic;

public class NrStoreGeneral : ValtaNix.ISetRow
{
	public int	KIND;
	public string	COMMENT;
	public int NEED_EXPLOIT;
	public int NEED_CASH;
	public int BONUS_EXPLOIT;

	/// <summary>What a general is bought with, sent as the request's byType: cash, or honour (exploit).</summary>
	public enum GENERAL_BUY_TYPE : byte
	{
		CASH = 0,
		HONOR = 1,
	}

	public void SetData(ValtaNix.NDataReader.Row row)
	{
		int iCol = 0;

		row.GetColumn(iCol++, out KIND);
		row.GetColumn(iCol++, out COMMENT);
		row.GetColumn(iCol++, out NEED_EXPLOIT);
		row.GetColumn(iCol++, out NEED_CASH);
		row.GetColumn(iCol++, out BONUS_EXPLOIT);
	}
}

public class TableStoreGeneral : NrTSingleton<TableStoreGeneral>, ValtaNix.ITable
{
	public Dictionary<int, NrStoreGeneral> m_StoreGeneralInfoList = new Dictionary<int, NrStoreGeneral>();

	TableStoreGeneral() { }

	public bool Initialize() 
	{
		return true;
	}

	public void Clear()
	{
		m_StoreGeneralInfoList.Clear();
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrStoreGeneral info = isr as NrStoreGeneral;
		if (info != null)
		{
			Add(info);
		}
		else
		{
			MPLOG.LogError("NrStoreGeneral cast error!");
		}
	}

	private void Add(NrStoreGeneral info)
	{
		// The first row for a kind is kept and a repeated kind is dropped silently, unlike the
		// tables here that use Dictionary.Add and throw.
		if (!m_StoreGeneralInfoList.ContainsKey(info.KIND))
		{
			m_StoreGeneralInfoList.Add(info.KIND, info);
		}
	}

	public NrStoreGeneral Get(int iKind)
	{
		if (m_StoreGeneralInfoList.ContainsKey(iKind))
		{
			// Null when the kind is not in the table.
			return (NrStoreGeneral)m_StoreGeneralInfoList[iKind];
		}
		else return null;
	}
}
