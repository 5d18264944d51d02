namespace PROTOCOL.GAME
{
	public class GS_CLIENT_PING_CHECK_NFY
	{
		public int Ping;
		public long UID;
	}
}
