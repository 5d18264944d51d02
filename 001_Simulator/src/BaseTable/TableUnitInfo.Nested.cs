namespace BaseTable
{
	public partial class TableUnitInfo
	{
		/// <summary>
		/// The type column of the unit rows (NrUnitInfo.Type), as GameDef.eUnitType numbers it.
		/// </summary>
		public enum eUnitType
		{
			SOLIDER = GameDef.eUnitType.Soldier,
			GENERAL = GameDef.eUnitType.General,
			STRUCTURE = GameDef.eUnitType.Building,
			PLUNDER_UNIT = GameDef.eUnitType.Mechanic,
		}
	}
}
