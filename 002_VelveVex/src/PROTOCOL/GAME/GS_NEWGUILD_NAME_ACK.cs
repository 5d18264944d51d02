namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_NAME_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_NAME_ACK
	{
	}
}
