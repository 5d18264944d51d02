using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// The PvP loading tip shown at a PvP grade: its atlas (under ArtResources/UI/Tip/) and text key.
/// Row layout: grade, SpriteName, tip.
/// </summary>
public class NrPvPGameTip : ISetRow
{
	public int	grade;
	public string	SpriteName = string.Empty;
	public string	tip = string.Empty;

	public NrPvPGameTip()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		int idx = 0;
		row.GetColumn(idx++, out grade);
		row.GetColumn(idx++, out SpriteName);
		row.GetColumn(idx++, out tip);
	}

}

/// <summary>
/// The PvP loading tips by grade.
/// </summary>
public class TablePvPGameTip : NrTSingleton<TablePvPGameTip>, ITable
{
	private Dictionary<int, NrPvPGameTip> m_kTable = new Dictionary<int, NrPvPGameTip>();

	private TablePvPGameTip()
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
		NrPvPGameTip info = isr as NrPvPGameTip;
		if (info != null)
			m_kTable[info.grade] = info;
	}

	/// <summary>
	/// Null for a PvP grade with no row.
	/// </summary>
	public NrPvPGameTip Get(int grade)
	{
		NrPvPGameTip info;
		if (!m_kTable.TryGetValue(grade, out info))
			return null;

		return info;
	}

}
