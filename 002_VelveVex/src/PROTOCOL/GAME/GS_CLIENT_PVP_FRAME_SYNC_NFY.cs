namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CLIENT_PVP_FRAME_SYNC_NFY reads it.
	/// </summary>
	public class GS_CLIENT_PVP_FRAME_SYNC_NFY
	{
		public int[] i32Ping = new int[4];
		public short i16EventCount;
		public int i32SrvFrame;
		public long[] i64UIDs = new long[4];
	}
}
