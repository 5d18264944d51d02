namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// Whom a unit kind prefers to attack. Row layout: kind, name (not read), then pairs of target
	/// kind and priority until the row ends.
	/// </summary>
	public class NrBattlePriorityInfo : ISetRow
	{
		public int kind;

		private Dictionary<int, int> m_kPriority = new Dictionary<int, int>();

		public NrBattlePriorityInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out kind);
			++idx; // NAME

			while (idx + 1 < row.ColumnCount)
			{
				int targetKind;
				int priority;
				row.GetColumn(idx++, out targetKind);
				row.GetColumn(idx++, out priority);

				m_kPriority[targetKind] = priority;
			}
		}

		/// <summary>
		/// The priority of that target kind; 0 when the row does not name it.
		/// </summary>
		public int GetPriority(int targetKind)
		{
			int priority;
			if (!m_kPriority.TryGetValue(targetKind, out priority))
				return 0;

			return priority;
		}
	}
}
