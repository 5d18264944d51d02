namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_USEMAP_COMMON_20_NFY reads it.
	/// </summary>
	public class GS_USEMAP_COMMON_20_NFY
	{
		public int[] data20 = new int[20];
		public int i32FrameNum;
		public int i32Type;
	}
}
