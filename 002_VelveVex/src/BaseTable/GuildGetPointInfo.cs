namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// A kind of action that earns guild points.
	/// Row layout: kind.
	/// </summary>
	public class NrGuildGetPointInfo : ISetRow
	{
		public int	kind;

		public NrGuildGetPointInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out kind);
		}

	}

	/// <summary>
	/// The guild point rows by kind.
	/// </summary>
	public class GuildGetPointInfo : NrTSingleton<GuildGetPointInfo>, ITable
	{
		private Dictionary<int, NrGuildGetPointInfo> m_kTable = new Dictionary<int, NrGuildGetPointInfo>();

		private GuildGetPointInfo()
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
			NrGuildGetPointInfo info = isr as NrGuildGetPointInfo;
			if (info != null)
				m_kTable[info.kind] = info;
		}

		/// <summary>
		/// Null for a kind with no row.
		/// </summary>
		public NrGuildGetPointInfo Get(int kind)
		{
			NrGuildGetPointInfo info;
			if (!m_kTable.TryGetValue(kind, out info))
				return null;

			return info;
		}

	}
}
