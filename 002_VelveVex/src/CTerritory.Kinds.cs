/// <summary>
/// The kinds and unit types the territory's upgrade screens tell apart.
/// </summary>
internal partial class CTerritory
{
    // Buildings that upgrade units: the school its soldiers, the workshop its machines.
    public enum eBuildingKind
    {
        KIND_SCHOOL = GameDef.KIND_SCHOOL,
        KIND_WORKSHOP = GameDef.KIND_WORKSHOP,
    }

    // The unit table's Type of the units each of those buildings upgrades.
    public enum eUnitInfoType
    {
        SCHOOL_UNIT = GameDef.eUnitType.Soldier,
        WORKSHOP_UNIT = GameDef.eUnitType.Mechanic,
    }

    // The marionette, the one enchanted unit whose skill is a one-shot (doll) attack.
    public enum eUnitKind
    {
        INCHANT_1_NUM_0 = GameDef.KIND_MARIONETTE,
    }
}
