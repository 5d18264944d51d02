using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// The loading tip shown at a town hall level: its atlas (under ArtResources/UI/Tip/) and text key.
/// Row layout: level, SpriteName, tip.
/// </summary>
public class NrGameTip : ISetRow
{
	public int	level;
	public string	SpriteName = string.Empty;
	public string	tip = string.Empty;

	public NrGameTip()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		int idx = 0;
		row.GetColumn(idx++, out level);
		row.GetColumn(idx++, out SpriteName);
		row.GetColumn(idx++, out tip);
	}

}

/// <summary>
/// The loading tips by town hall level.
/// </summary>
public class TableGameTip : NrTSingleton<TableGameTip>, ITable
{
	private Dictionary<int, NrGameTip> m_kTable = new Dictionary<int, NrGameTip>();

	private TableGameTip()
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
		NrGameTip info = isr as NrGameTip;
		if (info != null)
			m_kTable[info.level] = info;
	}

	/// <summary>
	/// Null for a town hall level with no row.
	/// </summary>
	public NrGameTip Get(int level)
	{
		NrGameTip info;
		if (!m_kTable.TryGetValue(level, out info))
			return null;

		return info;
	}

}
