namespace PROTOCOL.GAME
{
	public class GS_TRAP_RECHARGE_REQ
	{
		public int[] buildid = new int[10];
		public int cash_use;
	}
}
