namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CASTLE_EXTEND_ACK reads it.
	/// </summary>
	public class GS_CASTLE_EXTEND_ACK
	{
		public int Result;
		public long[] CASTLEGATE_BIDX = new long[10];
		public short[] CASTLEGATE_CELLX = new short[10];
		public short[] CASTLEGATE_CELLY = new short[10];
		public short CASTLEIDX;
		public int TotalTreeCnt;
	}
}
