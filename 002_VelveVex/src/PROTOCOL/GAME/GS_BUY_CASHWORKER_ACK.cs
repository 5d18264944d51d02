namespace PROTOCOL.GAME
{
	public class GS_BUY_CASHWORKER_ACK
	{
		public int result;
		public int cash;
		public long expireDate;
	}
}
