namespace PROTOCOL.GAME
{
	public class GS_RUNE_DELETE_SET_ACK
	{
		public int cash;
		public int exploit;
		public int[] rune_id = new int[6];
		public int delete_type;
	}
}
