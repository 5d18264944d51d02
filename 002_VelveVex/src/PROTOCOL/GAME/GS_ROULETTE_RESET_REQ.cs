namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_ROULETTE_RESET_REQ.
	/// </summary>
	public class GS_ROULETTE_RESET_REQ
	{
		public long uid;
		public byte type;
		public int beforeCash;
		public int afterCash;
	}
}
