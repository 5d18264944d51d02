/// <summary>
/// Indices of the "interface" text table that TeamManager shows: the names of the four teams.
/// </summary>
public enum eTEXTID
{
	BATTLE_TEAM_FIRST = 2001,
	BATTLE_TEAM_SECOND = 2002,
	BATTLE_TEAM_THIRD = 2003,
	BATTLE_TEAM_FOURTH = 2004,
}
