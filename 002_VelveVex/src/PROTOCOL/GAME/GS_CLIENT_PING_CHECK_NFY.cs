namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CLIENT_PING_CHECK_NFY reads it.
	/// </summary>
	public class GS_CLIENT_PING_CHECK_NFY
	{
		public int Ping;
		public long UID;
	}
}
