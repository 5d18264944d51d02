namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// A battle buff kind.
	/// Row layout: kind.
	/// </summary>
	public class NrBattleBuffInfo : ISetRow
	{
		public int	kind;

		public NrBattleBuffInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out kind);
		}

	}

	/// <summary>
	/// The battle buffs by kind.
	/// </summary>
	public class TableBattleBuff : NrTSingleton<TableBattleBuff>, ITable
	{
		private Dictionary<int, NrBattleBuffInfo> m_kTable = new Dictionary<int, NrBattleBuffInfo>();

		private TableBattleBuff()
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
			NrBattleBuffInfo info = isr as NrBattleBuffInfo;
			if (info != null)
				m_kTable[info.kind] = info;
		}

		/// <summary>
		/// Null for a buff kind with no row.
		/// </summary>
		public NrBattleBuffInfo Get(int kind)
		{
			NrBattleBuffInfo info;
			if (!m_kTable.TryGetValue(kind, out info))
				return null;

			return info;
		}

	}
}
