/// <summary>
/// The grouping of a PvP room's players that CPvproom.CreatePvpRoom keeps as its player count
/// type. The code names only the team game; it takes the first value.
/// </summary>
public enum ePVP_GROUP : byte
{
	AT_TEAM = 0,
}
