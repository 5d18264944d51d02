namespace PROTOCOL.GAME
{
	public class GS_ROULETTE_ACTION_REQ
	{
		public int type;
		public long uid;
		public int beforeTicketNum;
		public int afterTicketNum;
	}
}
