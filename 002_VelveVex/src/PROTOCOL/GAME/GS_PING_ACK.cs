namespace PROTOCOL.GAME
{
	public class GS_PING_ACK
	{
		public int param;
	}
}
