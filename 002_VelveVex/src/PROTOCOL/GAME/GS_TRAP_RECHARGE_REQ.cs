namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_TRAP_RECHARGE_REQ.
	/// </summary>
	public class GS_TRAP_RECHARGE_REQ
	{
		public long[] buildid = new long[30];
		public int cash_use;
	}
}
