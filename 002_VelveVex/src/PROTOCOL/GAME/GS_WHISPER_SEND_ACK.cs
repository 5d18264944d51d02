namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_WHISPER_SEND_ACK reads it.
	/// </summary>
	public class GS_WHISPER_SEND_ACK
	{
	}
}
