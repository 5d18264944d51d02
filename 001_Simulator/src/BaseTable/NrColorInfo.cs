namespace BaseTable
{
	using ValtaNix;

	/// <summary>
	/// One named colour of a colour category (buildings, characters, HP bars, nicknames).
	/// Row layout: category (TableColorInfo.eColorType), name ("BLUE", "RED" ...), R, G, B, A
	/// (each 0 to 1).
	/// </summary>
	public class NrColorInfo : ISetRow
	{
		public struct tColorInfo
		{
			public float R;
			public float G;
			public float B;
			public float A;
		}

		public int			m_iKind			= 0;
		public string		m_strColorName	= string.Empty;
		public tColorInfo	m_tColorInfo	= new tColorInfo();

		public NrColorInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out m_iKind);
			row.GetColumn(idx++, out m_strColorName);
			row.GetColumn(idx++, out m_tColorInfo.R);
			row.GetColumn(idx++, out m_tColorInfo.G);
			row.GetColumn(idx++, out m_tColorInfo.B);
			row.GetColumn(idx++, out m_tColorInfo.A);
		}
	}
}
