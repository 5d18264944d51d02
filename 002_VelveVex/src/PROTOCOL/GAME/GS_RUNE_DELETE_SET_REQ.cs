namespace PROTOCOL.GAME
{
	public class GS_RUNE_DELETE_SET_REQ
	{
		public int delete_type;
		public long[] rune_id = new long[6];
	}
}
