namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_PLUNDER_RANKING_GET_REQ: the siege
	/// ranking of the player's group (byChangeCheck 1: the reply says whether to show the player's
	/// rank change).
	/// </summary>
	public class GS_PLUNDER_RANKING_GET_REQ
	{
		public byte byChangeCheck;
	}
}
