namespace PROTOCOL.GAME
{
	public class GS_ROULETTE_TICKET_BUY_ACK
	{
		public int type;
		public int result;
		public int nowCash;
		public int ticketNum;
		public int ticketDailyNum;
		public int ticketVipNum;
		public long ticketDailyTime;
		public long ticketVipTime;
		public long uid;
	}
}
