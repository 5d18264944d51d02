namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_RELOGIN_ACK reads it.
	/// </summary>
	public class GS_RELOGIN_ACK
	{
		public PROTOCOL.eLOGIN_RESULT Result;
	}
}
