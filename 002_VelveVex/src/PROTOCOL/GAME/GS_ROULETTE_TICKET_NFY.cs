namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_ROULETTE_TICKET_NFY reads it.
	/// </summary>
	public class GS_ROULETTE_TICKET_NFY
	{
		public int type;
		public int ticketNum;
		public int ticketDailyNum;
		public int ticketVipNum;
		public long ticketDailyTime;
		public long ticketVipTime;
		public int subType;
		public long uid;
	}
}
