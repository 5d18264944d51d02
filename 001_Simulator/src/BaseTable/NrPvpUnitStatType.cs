namespace BaseTable
{
	/// <summary>
	/// Which part of a PvP unit's stat record a request carries; the basic stats are the only one
	/// so far.
	/// </summary>
	public enum NrPvpUnitStatType
	{
		NrPvp_UNIT_BASIC_STAT = 0,
	}
}
