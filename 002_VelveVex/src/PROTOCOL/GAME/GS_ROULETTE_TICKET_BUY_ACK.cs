namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ROULETTE_TICKET_BUY_ACK reads it.
	/// </summary>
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
