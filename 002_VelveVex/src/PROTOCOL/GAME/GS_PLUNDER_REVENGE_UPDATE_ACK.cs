namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PLUNDER_REVENGE_UPDATE_ACK reads it.
	/// </summary>
	public class GS_PLUNDER_REVENGE_UPDATE_ACK
	{
	}
}
