using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// The experience a general needs to pass a level.
/// Row layout: level, exp.
/// </summary>
public class NrGeneralExpInfo : ISetRow
{
	public int	level;
	public int	exp;

	public NrGeneralExpInfo()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		int idx = 0;
		row.GetColumn(idx++, out level);
		row.GetColumn(idx++, out exp);
	}

}

/// <summary>
/// The general experience by level.
/// </summary>
public class TableGeneralExp : NrTSingleton<TableGeneralExp>, ITable
{
	private Dictionary<int, NrGeneralExpInfo> m_kTable = new Dictionary<int, NrGeneralExpInfo>();

	private TableGeneralExp()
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
		NrGeneralExpInfo info = isr as NrGeneralExpInfo;
		if (info != null)
			m_kTable[info.level] = info;
	}

	/// <summary>
	/// Null for a level with no row.
	/// </summary>
	public NrGeneralExpInfo Get(int level)
	{
		NrGeneralExpInfo info;
		if (!m_kTable.TryGetValue(level, out info))
			return null;

		return info;
	}

	/// <summary>
	/// The experience of that level; 0 for a level with no row.
	/// </summary>
	public int GetExp(int level)
	{
		NrGeneralExpInfo info = Get(level);
		return info == null ? 0 : info.exp;
	}
}
