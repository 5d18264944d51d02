namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_GAMESETTING_SET_ACK reads it.
	/// </summary>
	public class GS_GAMESETTING_SET_ACK
	{
	}
}
