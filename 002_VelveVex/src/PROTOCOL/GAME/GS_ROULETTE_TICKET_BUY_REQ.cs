namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_ROULETTE_TICKET_BUY_REQ.
	/// </summary>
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
