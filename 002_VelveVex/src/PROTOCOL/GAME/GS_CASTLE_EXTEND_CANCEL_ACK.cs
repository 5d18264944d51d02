namespace PROTOCOL.GAME
{
	public class GS_CASTLE_EXTEND_CANCEL_ACK
	{
		public int Result;
		public short CastleIDX;
		public long[] BIDX = new long[250];
		public short[] CellX = new short[250];
		public short[] CellY = new short[250];
	}
}
