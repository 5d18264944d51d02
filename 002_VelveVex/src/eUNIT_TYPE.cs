/// <summary>
/// The Type column of a unit row as the battle's reserve checks read it: a general.
/// </summary>
public enum eUNIT_TYPE
{
	UNIT_GENERAL = (int)GameDef.eUnitType.General,
}
