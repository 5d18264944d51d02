namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// What a general says (keys of the "GeneralSpeak" text group) when called, on cool-down and on success.
	/// Row layout: kind, CallTextKey, CoolTimeTextKey, SuccessTextKey.
	/// </summary>
	public class NrGeneralSpeakInfo : ISetRow
	{
		public int	kind;
		public string	CallTextKey = string.Empty;
		public string	CoolTimeTextKey = string.Empty;
		public string	SuccessTextKey = string.Empty;

		public NrGeneralSpeakInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out kind);
			row.GetColumn(idx++, out CallTextKey);
			row.GetColumn(idx++, out CoolTimeTextKey);
			row.GetColumn(idx++, out SuccessTextKey);
		}

	}

	/// <summary>
	/// The general speech rows by general kind.
	/// </summary>
	public class TableGeneralSpeak : NrTSingleton<TableGeneralSpeak>, ITable
	{
		private Dictionary<int, NrGeneralSpeakInfo> m_kTable = new Dictionary<int, NrGeneralSpeakInfo>();

		private TableGeneralSpeak()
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
			NrGeneralSpeakInfo info = isr as NrGeneralSpeakInfo;
			if (info != null)
				m_kTable[info.kind] = info;
		}

		/// <summary>
		/// Null for a kind with no row.
		/// </summary>
		public NrGeneralSpeakInfo Get(int kind)
		{
			NrGeneralSpeakInfo info;
			if (!m_kTable.TryGetValue(kind, out info))
				return null;

			return info;
		}

	}
}
