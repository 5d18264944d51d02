namespace PROTOCOL.GAME
{
	public class GS_ROULETTE_ACTION_REQ
	{
		public int type;
		public int uid;
		public int beforeTicketNum;
		public int afterTicketNum;
	}
}
