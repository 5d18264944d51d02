namespace PROTOCOL.GAME
{
	public class GS_ROULETTE_TICKET_BUY_REQ
	{
		public long uid;
		public int beforeCash;
		public int beforeTicketNum;
		public int afterCash;
		public int afterTicketNum;
		public int itemKind;
	}
}
