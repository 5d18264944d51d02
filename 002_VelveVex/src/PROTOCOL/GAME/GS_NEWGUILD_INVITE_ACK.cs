namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NEWGUILD_INVITE_ACK reads it.
	/// </summary>
	public class GS_NEWGUILD_INVITE_ACK
	{
	}
}
