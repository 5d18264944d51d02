namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_BATTLEFIELD_RANKING_REQ: the PvP
	/// ranking of the player's bracket.
	/// </summary>
	public class GS_PVP_BATTLEFIELD_RANKING_REQ
	{
	}
}
