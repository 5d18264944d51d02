namespace PROTOCOL.GAME
{
	public class GS_PING_REQ
	{
		public long param;
	}
}
