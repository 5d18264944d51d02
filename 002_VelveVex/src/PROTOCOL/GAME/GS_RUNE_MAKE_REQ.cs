namespace PROTOCOL.GAME
{
	public class GS_RUNE_MAKE_REQ
	{
		public int[] rune_kind = new int[10];
		public int[] rune_level = new int[10];
	}
}
