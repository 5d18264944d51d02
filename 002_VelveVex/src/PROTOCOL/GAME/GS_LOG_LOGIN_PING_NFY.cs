namespace PROTOCOL.GAME
{
	public class GS_LOG_LOGIN_PING_NFY
	{
		public long i64Ping;
	}
}
