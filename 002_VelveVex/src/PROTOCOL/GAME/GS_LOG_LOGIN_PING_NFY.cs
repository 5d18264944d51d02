namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_LOG_LOGIN_PING_NFY.
	/// </summary>
	public class GS_LOG_LOGIN_PING_NFY
	{
		public long i64Ping;
	}
}
