namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_TRAP_RECHARGE_ACK reads it.
	/// </summary>
	public class GS_TRAP_RECHARGE_ACK
	{
		public int result;
		public long[] buildid = new long[30];
		public int[] subkind = new int[30];
		public int rice_cur;
		public int cash_cur;
	}
}
