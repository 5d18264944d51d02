/// <summary>
/// Building kinds the build list names: the castle is the palace (GameDef.KIND_PALACE), whose level
/// the other buildings require.
/// </summary>
public enum eBuildingKind
{
	CASTLE = GameDef.KIND_PALACE,
}
