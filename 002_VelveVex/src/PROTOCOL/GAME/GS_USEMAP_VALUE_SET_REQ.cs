namespace PROTOCOL.GAME
{
	public class GS_USEMAP_VALUE_SET_REQ
	{
		public long UserID;
		public int MapKind;
		public int i32SoloClientFrame;
		public int[] Param = new int[30];
	}
}
