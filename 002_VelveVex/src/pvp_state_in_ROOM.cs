/// <summary>
/// Function numbers of PVP_ButtonManager's press checks in the PvP room.
/// </summary>
public static class pvp_state_in_ROOM
{
	/// <summary>The popup with the information of one of the player's units.</summary>
	public const int POPUP_UNIT_INFO = 4;
}
