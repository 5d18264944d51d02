/// <summary>
/// Type column of the unit table (NrUnitInfo.Type), as GameDef.eUnitType numbers it.
/// </summary>
public enum E_BASE_UNIT_TYPE
{
	E_BASE_UNIT_TYPE_BUILDING = 3,
}
