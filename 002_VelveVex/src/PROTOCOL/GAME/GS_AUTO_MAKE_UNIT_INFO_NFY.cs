namespace PROTOCOL.GAME
{
	public class GS_AUTO_MAKE_UNIT_INFO_NFY
	{
		public int[] unitkind = new int[10];
		public int[] unitnum = new int[10];
		public int mode;
	}
}
