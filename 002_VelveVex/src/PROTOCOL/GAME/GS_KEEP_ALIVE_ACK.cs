namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_KEEP_ALIVE_ACK reads it.
	/// </summary>
	public class GS_KEEP_ALIVE_ACK
	{
		public int dummy;
	}
}
