namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// The reward of one day of an attendance run. Row layout: attendance type, count (the day),
	/// reward_cash, reward_gold, reward_item_kind, reward_item_num, reward_exploit,
	/// reward_subtract_time and reward_term_worker (seconds), reward_boost_kind, text_type, text_idx,
	/// text_reward_type, text_reward_id. A day gives the first of these rewards that is above zero.
	/// </summary>
	public class NrAttendanceInfo : ISetRow
	{
		public int		attendance_type		= 0;
		public int		count				= 0;
		public int		reward_cash			= 0;
		public int		reward_gold			= 0;
		public int		reward_item_kind	= 0;
		public int		reward_item_num		= 0;
		public int		reward_exploit		= 0;
		public int		reward_subtract_time	= 0;
		public int		reward_term_worker	= 0;
		public int		reward_boost_kind	= 0;
		public string	text_type			= string.Empty;
		public string	text_idx			= string.Empty;
		public string	text_reward_type	= string.Empty;
		public string	text_reward_id		= string.Empty;

		public NrAttendanceInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out attendance_type);
			row.GetColumn(idx++, out count);
			row.GetColumn(idx++, out reward_cash);
			row.GetColumn(idx++, out reward_gold);
			row.GetColumn(idx++, out reward_item_kind);
			row.GetColumn(idx++, out reward_item_num);
			row.GetColumn(idx++, out reward_exploit);
			row.GetColumn(idx++, out reward_subtract_time);
			row.GetColumn(idx++, out reward_term_worker);
			row.GetColumn(idx++, out reward_boost_kind);
			row.GetColumn(idx++, out text_type);
			row.GetColumn(idx++, out text_idx);
			row.GetColumn(idx++, out text_reward_type);
			row.GetColumn(idx++, out text_reward_id);
		}
	}

	/// <summary>
	/// The attendance rewards by attendance type and day.
	/// </summary>
	public class TableAttendance : NrTSingleton<TableAttendance>, ITable
	{
		private Dictionary<int, SortedDictionary<int, NrAttendanceInfo>> m_kTable = new Dictionary<int, SortedDictionary<int, NrAttendanceInfo>>();

		private TableAttendance()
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
			NrAttendanceInfo info = isr as NrAttendanceInfo;
			if (info == null)
				return;

			SortedDictionary<int, NrAttendanceInfo> days;
			if (!m_kTable.TryGetValue(info.attendance_type, out days))
			{
				days = new SortedDictionary<int, NrAttendanceInfo>();
				m_kTable.Add(info.attendance_type, days);
			}

			days[info.count] = info;
		}

		/// <summary>
		/// Null when the type has no row for that day.
		/// </summary>
		public NrAttendanceInfo Get(int attendanceType, int count)
		{
			SortedDictionary<int, NrAttendanceInfo> days;
			NrAttendanceInfo info;
			if (!m_kTable.TryGetValue(attendanceType, out days) || !days.TryGetValue(count, out info))
				return null;

			return info;
		}

		/// <summary>
		/// The last day of the type's run; 0 when the type has no row.
		/// </summary>
		public int GetMaxAttendanceCount(int attendanceType)
		{
			SortedDictionary<int, NrAttendanceInfo> days;
			if (!m_kTable.TryGetValue(attendanceType, out days))
				return 0;

			int max = 0;
			foreach (int count in days.Keys)
				max = count;

			return max;
		}
	}
}
