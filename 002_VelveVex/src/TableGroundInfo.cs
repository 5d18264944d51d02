using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// The grounds (maps) by their unique number, the row's GROUNDKIND.
/// </summary>
public class TableGroundInfo : NrTSingleton<TableGroundInfo>, ITable
{
	public Dictionary<int, NrGroundInfo> GroundTable = new Dictionary<int, NrGroundInfo>();

	private TableGroundInfo()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
		GroundTable.Clear();
	}

	/// <summary>
	/// A later row with the same GROUNDKIND replaces the earlier one.
	/// </summary>
	public void Add(ISetRow isr)
	{
		NrGroundInfo info = isr as NrGroundInfo;
		if (info != null)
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

		return info;
	}
}
