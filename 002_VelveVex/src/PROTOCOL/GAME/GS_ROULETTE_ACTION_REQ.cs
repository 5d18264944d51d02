namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_ROULETTE_ACTION_REQ.
	/// </summary>
	public class GS_ROULETTE_ACTION_REQ
	{
		public byte type;
		public long uid;
		public int beforeTicketNum;
		public int afterTicketNum;
	}
}
