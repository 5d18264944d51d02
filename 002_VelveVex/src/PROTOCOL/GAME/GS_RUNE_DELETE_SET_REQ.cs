namespace PROTOCOL.GAME
{
	public class GS_RUNE_DELETE_SET_REQ
	{
		public int delete_type;
		public int[] rune_id = new int[10];
	}
}
