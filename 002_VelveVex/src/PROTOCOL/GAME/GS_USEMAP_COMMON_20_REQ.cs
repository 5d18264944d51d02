namespace PROTOCOL.GAME
{
	public class GS_USEMAP_COMMON_20_REQ
	{
		public int i32Type;
		public int[] data20 = new int[20];
	}
}
