namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_TOP_RANKING_REQ: the top PvP
	/// ranking.
	/// </summary>
	public class GS_PVP_TOP_RANKING_REQ
	{
	}
}
