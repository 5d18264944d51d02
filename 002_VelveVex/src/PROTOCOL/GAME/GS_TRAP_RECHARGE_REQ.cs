namespace PROTOCOL.GAME
{
	public class GS_TRAP_RECHARGE_REQ
	{
		public long[] buildid = new long[30];
		public int cash_use;
	}
}
