using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// A protection (shield) item: how many days it protects and what it costs in cash.
/// Row layout: kind, protecttime_day, cost_cash.
/// </summary>
public class NrTableProtectInfo : ISetRow
{
	public int	kind;
	public int	protecttime_day;
	public int	cost_cash;

	public NrTableProtectInfo()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		int idx = 0;
		row.GetColumn(idx++, out kind);
		row.GetColumn(idx++, out protecttime_day);
		row.GetColumn(idx++, out cost_cash);
	}

}

/// <summary>
/// The protection items by kind.
/// </summary>
public class TableProtect : NrTSingleton<TableProtect>, ITable
{
	private Dictionary<int, NrTableProtectInfo> m_kTable = new Dictionary<int, NrTableProtectInfo>();

	private TableProtect()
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
		NrTableProtectInfo info = isr as NrTableProtectInfo;
		if (info != null)
			m_kTable[info.kind] = info;
	}

	/// <summary>
	/// Null for a kind with no row.
	/// </summary>
	public NrTableProtectInfo Get(int kind)
	{
		NrTableProtectInfo info;
		if (!m_kTable.TryGetValue(kind, out info))
			return null;

		return info;
	}

}
