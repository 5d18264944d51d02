namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_WHISPER_RECEIVE_NFY reads it.
	/// </summary>
	public class GS_WHISPER_RECEIVE_NFY
	{
	}
}
