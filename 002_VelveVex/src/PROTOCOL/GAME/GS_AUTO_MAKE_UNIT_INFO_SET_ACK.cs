namespace PROTOCOL.GAME
{
	public class GS_AUTO_MAKE_UNIT_INFO_SET_ACK
	{
		public int result;
		public int[] unitkind = new int[10];
		public int[] unitnum = new int[10];
	}
}
