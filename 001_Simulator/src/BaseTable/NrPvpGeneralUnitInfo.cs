namespace BaseTable
{
	using ValtaNix;

	/// <summary>
	/// A unit kind that a general leads in PvP. Row layout: general kind, unit kind, sort order,
	/// default count.
	/// </summary>
	public class NrPvpGeneralUnitInfo : ISetRow
	{
		public int GeneralKind	= 0;
		public int privateKind	= 0;
		public int sort			= 0;
		public int defaultCount	= 0;

		public NrPvpGeneralUnitInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out GeneralKind);
			row.GetColumn(idx++, out privateKind);
			row.GetColumn(idx++, out sort);
			row.GetColumn(idx++, out defaultCount);
		}
	}
}
