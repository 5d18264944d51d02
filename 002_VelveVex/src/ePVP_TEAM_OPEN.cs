/// <summary>
/// Whether a PvP room's team is open to others. An invited room is created open.
/// </summary>
public enum ePVP_TEAM_OPEN : byte
{
	OPEN = 0,
}
