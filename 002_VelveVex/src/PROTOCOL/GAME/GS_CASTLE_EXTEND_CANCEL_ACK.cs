namespace PROTOCOL.GAME
{
	public class GS_CASTLE_EXTEND_CANCEL_ACK
	{
		public int Result;
		public long CastleIDX;
		public long[] BIDX = new long[250];
		public int[] CellX = new int[250];
		public int[] CellY = new int[250];
	}
}
