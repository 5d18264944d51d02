namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// One PvP rank grade: its tier, names and images.
	/// Row layout: grade, tier, text_type, text_key, tier_text_key, title_type, title_idx, text_nation, spritename, pot_image, tier_frame_name.
	/// </summary>
	public class NrPvPMMR : ISetRow
	{
		public int	grade;
		public int	tier;
		public string	text_type = string.Empty;
		public string	text_key = string.Empty;
		public string	tier_text_key = string.Empty;
		public string	title_type = string.Empty;
		public string	title_idx = string.Empty;
		public string	text_nation = string.Empty;
		public string	spritename = string.Empty;
		public string	pot_image = string.Empty;
		public string	tier_frame_name = string.Empty;

		public NrPvPMMR()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out grade);
			row.GetColumn(idx++, out tier);
			row.GetColumn(idx++, out text_type);
			row.GetColumn(idx++, out text_key);
			row.GetColumn(idx++, out tier_text_key);
			row.GetColumn(idx++, out title_type);
			row.GetColumn(idx++, out title_idx);
			row.GetColumn(idx++, out text_nation);
			row.GetColumn(idx++, out spritename);
			row.GetColumn(idx++, out pot_image);
			row.GetColumn(idx++, out tier_frame_name);
		}

	}

	/// <summary>
	/// The PvP rank grades by grade.
	/// </summary>
	public class TablePvPMMRInfo : NrTSingleton<TablePvPMMRInfo>, ITable
	{
		private Dictionary<int, NrPvPMMR> m_kTable = new Dictionary<int, NrPvPMMR>();

		private TablePvPMMRInfo()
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
			NrPvPMMR info = isr as NrPvPMMR;
			if (info != null)
				m_kTable[info.grade] = info;
		}

		/// <summary>
		/// Null for a grade with no row.
		/// </summary>
		public NrPvPMMR Get(int grade)
		{
			NrPvPMMR info;
			if (!m_kTable.TryGetValue(grade, out info))
				return null;

			return info;
		}

	}
}
