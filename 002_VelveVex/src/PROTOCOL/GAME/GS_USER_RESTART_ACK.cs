namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USER_RESTART_ACK reads it.
	/// </summary>
	public class GS_USER_RESTART_ACK
	{
		public int result;
	}
}
