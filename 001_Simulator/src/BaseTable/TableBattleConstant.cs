namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// One named battle constant. Row layout: code, value.
	/// </summary>
	public class NrBattleConstant : ISetRow
	{
		public string	Code	= string.Empty;
		public float	Value	= 0f;

		public NrBattleConstant()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out Code);
			row.GetColumn(idx++, out Value);
		}
	}

	/// <summary>
	/// The battle constants by code ("PVP_DEMOLISH_TIME", "RUNES_BAG_MAX_SLOTCOUNT" ...). A later
	/// row with the same code replaces the earlier one.
	/// </summary>
	public class TableBattleConstant : NrTSingleton<TableBattleConstant>, ITable
	{
		private Dictionary<string, NrBattleConstant> m_kConstants = new Dictionary<string, NrBattleConstant>();

		private TableBattleConstant()
		{
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			m_kConstants.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrBattleConstant info = isr as NrBattleConstant;
			if (info != null)
				m_kConstants[info.Code] = info;
		}

		/// <summary>
		/// Null for an unknown code.
		/// </summary>
		public NrBattleConstant Get(string code)
		{
			NrBattleConstant info;
			if (!m_kConstants.TryGetValue(code, out info))
				return null;

			return info;
		}

		/// <summary>
		/// The value as a whole number (the fraction is dropped); 0 for an unknown code.
		/// </summary>
		public long GetValue(string code)
		{
			NrBattleConstant info = Get(code);
			if (info == null)
				return 0;

			return (long)info.Value;
		}
	}
}
