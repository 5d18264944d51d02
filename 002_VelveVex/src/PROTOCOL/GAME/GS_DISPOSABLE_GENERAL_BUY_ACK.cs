namespace PROTOCOL.GAME
{
	public class GS_DISPOSABLE_GENERAL_BUY_ACK
	{
		public int result;
		public int cash;
		public int count;
	}
}
