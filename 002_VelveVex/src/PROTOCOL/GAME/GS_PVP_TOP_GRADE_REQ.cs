namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PVP_TOP_GRADE_REQ: the players of
	/// the top PvP grade.
	/// </summary>
	public class GS_PVP_TOP_GRADE_REQ
	{
	}
}
