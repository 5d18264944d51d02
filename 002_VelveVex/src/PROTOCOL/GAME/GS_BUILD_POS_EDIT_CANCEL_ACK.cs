namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BUILD_POS_EDIT_CANCEL_ACK reads it.
	/// </summary>
	public class GS_BUILD_POS_EDIT_CANCEL_ACK
	{
		public int Result;
		public long[] BIDX = new long[250];
		public short[] CellX = new short[250];
		public short[] CellY = new short[250];
		public int[] SubKind = new int[250];
	}
}
