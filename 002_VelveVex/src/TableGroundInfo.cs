using System.Collections.Generic;
using ValtaNix;

/// <summary>
<<<<<<< HEAD
/// The grounds (maps) by their unique number, the row's GROUNDKIND.
/// </summary>
public class TableGroundInfo : NrTSingleton<TableGroundInfo>, ITable
{
	public Dictionary<int, NrGroundInfo> GroundTable = new Dictionary<int, NrGroundInfo>();
=======
/// The ground table: the territory maps by their kind (the map unique).
/// </summary>
public class TableGroundInfo : NrTSingleton<TableGroundInfo>, ITable
{
	private Dictionary<int, NrGroundInfo> m_kGroundTable = new Dictionary<int, NrGroundInfo>();
>>>>>>> main

	private TableGroundInfo()
	{
	}

<<<<<<< HEAD
	public bool Initialize()
	{
		return true;
=======
	public Dictionary<int, NrGroundInfo> GroundTable
	{
		get { return m_kGroundTable; }
>>>>>>> main
	}

	public void Clear()
	{
<<<<<<< HEAD
		GroundTable.Clear();
	}

	/// <summary>
	/// A later row with the same GROUNDKIND replaces the earlier one.
	/// </summary>
=======
		m_kGroundTable.Clear();
	}

>>>>>>> main
	public void Add(ISetRow isr)
	{
		NrGroundInfo info = isr as NrGroundInfo;
		if (info != null)
<<<<<<< HEAD
			GroundTable[info.GROUNDKIND] = info;
	}

	/// <summary>
	/// Null for a map unique number with no row.
	/// </summary>
	public NrGroundInfo Get(int mapUnique)
	{
		NrGroundInfo info;
		if (!GroundTable.TryGetValue(mapUnique, out info))
			return null;

=======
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
>>>>>>> main
		return info;
	}
}
