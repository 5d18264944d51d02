namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PING_ACK reads it.
	/// </summary>
	public class GS_PING_ACK
	{
		public long param;
	}
}
