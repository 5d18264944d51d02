namespace PROTOCOL.GAME
{
	public class GS_USEMAP_VALUE_GET_ACK
	{
		public long UserID;
		public int FrameSync;
		public int[] Param = new int[30];
	}
}
