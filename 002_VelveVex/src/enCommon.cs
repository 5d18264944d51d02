/// <summary>
/// Sizes shared with the game server.
/// </summary>
public enum enCommon
{
    // The length of the UsedUnit* arrays of the battle result packets.
    DEFENSER_USED_UNIT_KIND_NUM = 30,
}
