namespace BaseTable
{
	public partial class NrPvpUnitBasicInfo
	{
		/// <summary>
		/// The type column (m_i32Type) of the rows whose cost and level come from the PvP building
		/// table: buildings, and houses (after TablePvpUnitBasicInfo's types).
		/// </summary>
		public enum eUnitType
		{
			BUILDING = TablePvpUnitBasicInfo.eUnitType.UT_BUILDING,
			HOUSE = TablePvpUnitBasicInfo.eUnitType.WALL + 1,
		}
	}
}
