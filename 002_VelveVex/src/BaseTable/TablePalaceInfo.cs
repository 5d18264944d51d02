namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// How many buildings of a kind a palace level allows, and what the palace needs built before
	/// it can be raised from that level.
	/// Row layout: building kind, palace level, max count, NeedFarmNum, NeedWarehouseNum.
	/// </summary>
	public class NrPalaceInfo : ISetRow
	{
		public int	BuildingKind		= 0;
		public int	PalaceLevel			= 0;
		public int	MaxCount			= 0;
		public int	NeedFarmNum			= 0;
		public int	NeedWarehouseNum	= 0;

		public NrPalaceInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out BuildingKind);
			row.GetColumn(idx++, out PalaceLevel);
			row.GetColumn(idx++, out MaxCount);
			row.GetColumn(idx++, out NeedFarmNum);
			row.GetColumn(idx++, out NeedWarehouseNum);
		}
	}

	/// <summary>
	/// The palace rows by building kind and palace level.
	/// </summary>
	public class TablePalaceInfo : NrTSingleton<TablePalaceInfo>, ITable
	{
		private Dictionary<int, SortedDictionary<int, NrPalaceInfo>> m_kTable = new Dictionary<int, SortedDictionary<int, NrPalaceInfo>>();

		private TablePalaceInfo()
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
			NrPalaceInfo info = isr as NrPalaceInfo;
			if (info == null)
				return;

			SortedDictionary<int, NrPalaceInfo> levels;
			if (!m_kTable.TryGetValue(info.BuildingKind, out levels))
			{
				levels = new SortedDictionary<int, NrPalaceInfo>();
				m_kTable.Add(info.BuildingKind, levels);
			}

			levels[info.PalaceLevel] = info;
		}

		/// <summary>
		/// Null when the kind has no row at that palace level.
		/// </summary>
		public NrPalaceInfo Get(int buildingKind, int palaceLevel)
		{
			SortedDictionary<int, NrPalaceInfo> levels;
			NrPalaceInfo info;
			if (!m_kTable.TryGetValue(buildingKind, out levels) || !levels.TryGetValue(palaceLevel, out info))
				return null;

			return info;
		}

		/// <summary>
		/// How many buildings of the kind the palace level allows; 0 without a row.
		/// </summary>
		public int MaxCount(int buildingKind, int palaceLevel)
		{
			NrPalaceInfo info = Get(buildingKind, palaceLevel);
			return info == null ? 0 : info.MaxCount;
		}

		/// <summary>
		/// The lowest palace level that allows the kind at all; 0 when none does.
		/// </summary>
		public int GetPalaceLevelForBuild(int buildingKind)
		{
			SortedDictionary<int, NrPalaceInfo> levels;
			if (!m_kTable.TryGetValue(buildingKind, out levels))
				return 0;

			foreach (NrPalaceInfo info in levels.Values)
			{
				if (info.MaxCount > 0)
					return info.PalaceLevel;
			}

			return 0;
		}
	}
}
