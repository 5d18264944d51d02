namespace PROTOCOL.GAME
{
	public class GS_CASTLE_EXTEND_ACK
	{
		public int Result;
		public long[] CASTLEGATE_BIDX = new long[10];
		public int[] CASTLEGATE_CELLX = new int[10];
		public int[] CASTLEGATE_CELLY = new int[10];
		public long CASTLEIDX;
		public int TotalTreeCnt;
	}
}
