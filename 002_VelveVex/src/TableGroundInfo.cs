using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// The ground table: the territory maps by their kind (the map unique).
/// </summary>
public class TableGroundInfo : NrTSingleton<TableGroundInfo>, ITable
{
	private Dictionary<int, NrGroundInfo> m_kGroundTable = new Dictionary<int, NrGroundInfo>();

	private TableGroundInfo()
	{
	}

	public Dictionary<int, NrGroundInfo> GroundTable
	{
		get { return m_kGroundTable; }
	}

	public void Clear()
	{
		m_kGroundTable.Clear();
	}

	public void Add(ISetRow isr)
	{
		NrGroundInfo info = isr as NrGroundInfo;
		if (info != null)
			m_kGroundTable[info.GROUNDKIND] = info;
	}

	/// <summary>
	/// Null for a map with no row.
	/// </summary>
	public NrGroundInfo Get(int groundKind)
	{
		NrGroundInfo info;
		if (!m_kGroundTable.TryGetValue(groundKind, out info))
			return null;
		return info;
	}
}
