namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PRODUCTION_ALL_ACK reads it.
	/// </summary>
	public class GS_PRODUCTION_ALL_ACK
	{
		public int Result;
		public long[] BIDX = new long[10];
		public int[] CollectCount_Cur = new int[10];
		public long[] productionStartTime = new long[10];
		public int TotalResourceCnt;
	}
}
