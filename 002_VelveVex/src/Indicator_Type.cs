/// <summary>
/// What a PvP minimap icon stands for, by the unit type of its object (GameDef.eUnitType).
/// </summary>
public enum Indicator_Type
{
	/// <summary>A building: it never moves, and an enemy one stays on the map as a ghost where it was seen.</summary>
	Tower = (int)GameDef.eUnitType.Building,
}
