namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// The animations of one unit kind and their lengths. Row layout: unit kind, then pairs of
	/// animation name ("Attack", "Idle" ...) and length in seconds until the row ends.
	/// </summary>
	public class NrCharAniInfo : ISetRow
	{
		public int unitkind = 0;

		private Dictionary<string, double> m_kAniTime = new Dictionary<string, double>();

		public NrCharAniInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out unitkind);

			while (idx + 1 < row.ColumnCount)
			{
				string name;
				double time;
				row.GetColumn(idx++, out name);
				row.GetColumn(idx++, out time);

				if (name.Length > 0)
					m_kAniTime[name] = time;
			}
		}

		/// <summary>
		/// The length of the named animation in seconds; 0 when the kind has no such animation.
		/// </summary>
		public double AniTime(string aniName)
		{
			double time;
			if (!m_kAniTime.TryGetValue(aniName, out time))
				return 0;

			return time;
		}

		public bool IsAnimation(string aniName)
		{
			return m_kAniTime.ContainsKey(aniName);
		}
	}

	/// <summary>
	/// The animation rows by unit kind; a later row for a kind replaces the earlier one.
	/// </summary>
	public class TableCharAniInfo : NrTSingleton<TableCharAniInfo>, ITable
	{
		private Dictionary<int, NrCharAniInfo> m_kTable = new Dictionary<int, NrCharAniInfo>();

		private TableCharAniInfo()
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
			NrCharAniInfo info = isr as NrCharAniInfo;
			if (info != null)
				Add(info.unitkind, info);
		}

		public void Add(int kind, NrCharAniInfo info)
		{
			m_kTable[kind] = info;
		}

		/// <summary>
		/// Null for a kind with no row.
		/// </summary>
		public NrCharAniInfo Get(int kind)
		{
			NrCharAniInfo info;
			if (!m_kTable.TryGetValue(kind, out info))
				return null;

			return info;
		}
	}
}
