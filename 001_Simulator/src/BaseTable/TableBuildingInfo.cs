namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// The building rows of the three sets (siege, PvP, custom map), each by kind and level.
	/// Clear, Release and Add work on the set that useInfoType names, so it is set before each
	/// load; the Get calls name their set.
	/// </summary>
	public partial class TableBuildingInfo : NrTSingleton<TableBuildingInfo>, ITable
	{
		public NrBuildingInfoType useInfoType = NrBuildingInfoType.SIEGE;

		private Dictionary<int, SortedDictionary<int, NrBuildingInfo>>[] m_kTables = new Dictionary<int, SortedDictionary<int, NrBuildingInfo>>[]
		{
			new Dictionary<int, SortedDictionary<int, NrBuildingInfo>>(),
			new Dictionary<int, SortedDictionary<int, NrBuildingInfo>>(),
			new Dictionary<int, SortedDictionary<int, NrBuildingInfo>>(),
		};

		private TableBuildingInfo()
		{
		}

		private Dictionary<int, SortedDictionary<int, NrBuildingInfo>> GetTable(NrBuildingInfoType type)
		{
			return m_kTables[(int)type];
		}

		/// <summary>
		/// The camp buildings, which hold soldiers: kinds 9 and 41.
		/// </summary>
		public static bool IsCamp(int kind)
		{
			return kind == 9 || kind == 41;
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			GetTable(useInfoType).Clear();
		}

		public void Release()
		{
			GetTable(useInfoType).Clear();
		}

		/// <summary>
		/// A later row with the same kind and level replaces the earlier one.
		/// </summary>
		public void Add(ISetRow isr)
		{
			NrBuildingInfo info = isr as NrBuildingInfo;
			if (info == null)
				return;

			Dictionary<int, SortedDictionary<int, NrBuildingInfo>> table = GetTable(useInfoType);
			SortedDictionary<int, NrBuildingInfo> levels;
			if (!table.TryGetValue(info.Kind, out levels))
			{
				levels = new SortedDictionary<int, NrBuildingInfo>();
				table.Add(info.Kind, levels);
			}

			levels[info.Level] = info;
		}

		/// <summary>
		/// The row of that kind and level in the set; null when there is none.
		/// </summary>
		public NrBuildingInfo Get(int kind, int level, NrBuildingInfoType type = NrBuildingInfoType.SIEGE)
		{
			SortedDictionary<int, NrBuildingInfo> levels;
			NrBuildingInfo info;
			if (!GetTable(type).TryGetValue(kind, out levels) || !levels.TryGetValue(level, out info))
				return null;

			return info;
		}

		/// <summary>
		/// The lowest level row of that kind in the set; null when there is none.
		/// </summary>
		public NrBuildingInfo Get(int kind, NrBuildingInfoType type)
		{
			SortedDictionary<int, NrBuildingInfo> levels;
			if (!GetTable(type).TryGetValue(kind, out levels))
				return null;

			foreach (NrBuildingInfo info in levels.Values)
				return info;

			return null;
		}

		/// <summary>
		/// The highest level row of that kind in the set; null when there is none.
		/// </summary>
		public NrBuildingInfo Getmaxlevel(int kind, NrBuildingInfoType type)
		{
			SortedDictionary<int, NrBuildingInfo> levels;
			if (!GetTable(type).TryGetValue(kind, out levels))
				return null;

			NrBuildingInfo max = null;
			foreach (NrBuildingInfo info in levels.Values)
				max = info;

			return max;
		}

		/// <summary>
		/// The highest level of that kind in the set; 0 when it has none.
		/// </summary>
		public int GetBuildingMaxLevel(int kind, NrBuildingInfoType type)
		{
			NrBuildingInfo max = Getmaxlevel(kind, type);
			return max == null ? 0 : max.Level;
		}

		/// <summary>
		/// The kind whose code this is in the set; 0 when no kind has it.
		/// </summary>
		public int FindBuildingKIndByCode(string code, NrBuildingInfoType type)
		{
			foreach (KeyValuePair<int, SortedDictionary<int, NrBuildingInfo>> pair in GetTable(type))
			{
				foreach (NrBuildingInfo info in pair.Value.Values)
				{
					if (info.Code == code)
						return pair.Key;
					break;
				}
			}

			return 0;
		}
	}
}
