namespace PROTOCOL.GAME
{
	public class GS_RUNE_DELETE_SET_ACK
	{
		public int cash;
		public int exploit;
		public long[] rune_id = new long[6];
		public int delete_type;
	}
}
